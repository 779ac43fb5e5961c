/*
 * Runs one parking level from loading to teardown: it builds the game root window, HUD, dialogs
 * and input controller, then wires them to the level model and store events and turns their
 * signals into pauses, life changes, camera moves and level transitions. The order is OnLoad, then
 * OnEnter, which calls EnterLevel when the model is in LevelState.None, then OnUpdate each frame,
 * then LeaveLevel and OnUnload. Handlers share mutable state: the lives count, the last shown
 * dialog, camera-animation fields, a list of actions deferred until after the model update, and a
 * flag that tells a failed purchase to resume play. Pausing and resuming always go through
 * PauseGame and ResumeGame, which also stop and restart the car's engine sound.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Ixrivan.Engine.Animation;
using Ixrivan.Engine.Components;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Ixrivan.Engine.Services.Controller;
using ParkingMania.Services;
using ParkingMania.Services.Data;
using ParkingMania.Services.Facebook;
using ParkingMania.Services.GameContent;
using ParkingMania.Services.Particles;
using ParkingMania.Services.Store;
using ParkingMania.Services.Leaderboards;
using ParkingMania.Model;
using Microsoft.Xna.Framework;
using Ixrivan.Engine.Services.Input;
using Ixrivan.Engine;
using Ixrivan.Engine.Tools;
using Microsoft.Xna.Framework.Input;
using ParkingMania.Gui.Hints;
using ParkingMania.Menu.GameWindows;
using ParkingMania.Menu.MenuWindows;
using ParkingMania.Parts;
using ParkingMania.Services.Ads;
using ParkingMania.Services.Controls;
using ParkingMania.Services.Friends;
using ParkingMania.States.Game;

namespace ParkingMania.States
{
    public class GameController : Controller
    {
        /// <summary>
        /// Lives granted by one ThreeLives purchase, passed to AddLives, so the maximum-lives clamp
        /// can still cut it down.
        /// </summary>
        private const int EXTRA_LIVES_COUNT = 3;
        /// <summary>
        /// Threshold compared against _crashesWithoutGoldenCarBoughtNum in EnterLevel; once that
        /// counter reaches it, the golden car offer is shown and the counter goes back to zero.
        /// </summary>
        private const int RESTARTS_NUM_BEFORE_BUY_GOLDEN_CAR = 3;

        private RootWindow _gameRoot;
        private LevelModel _levelModel;
        private GameHudBarWindow _hudBarWindow;
        InputHandler _keyHandlerMenu;

        private FinesManager _finesManager = new FinesManager();
        private CarInputController _carInputController;
        private CameraController _cameraController;

        /// <summary>
        /// Start time, duration and endpoints shared by both camera fly-overs (magnifying glass and
        /// moving to another car); _EaseInOutCameraCallback reads them each frame, so starting one
        /// animation overwrites the other's values.
        /// </summary>
        private TimeSpan _cameraAnimStartTime;
        private TimeSpan _cameraAnimDuration;
        private Vector2 _cameraAnimStartPos;
        private Vector2 _cameraAnimEndPos;

        private bool _isRankAdvanced = false;

        /// <summary>
        /// Set by a traffic-car collision and consumed when the crash sign closes; that car is
        /// removed only then, not at the moment of impact.
        /// </summary>
        private Bunch _trafficCarToRemoveAtEndOfCrashAnim = null;

        /// <summary>
        /// Set by a stationary-car collision and cleared when the level state becomes None; a level
        /// above 100 finished with it still false earns the hard-level achievement.
        /// </summary>
        private bool _isCollidedWithCarOnLevel = false;

        private GamePauseMenuWindow _gamePauseMenuWindow;
        private LevelCompleteWindow _levelCompleteWindow;
        private LevelLostMenuWindow _levelLostDialog;

        /// <summary>
        /// Dialog that the restart and exit "No" buttons show again; ResumeGame sets it to null.
        /// </summary>
        private Window _lastDialog;

        private Button _pauseBtn;

        /// <summary>
        /// Full-screen window shown modally during camera animations so that taps do not reach the
        /// game or the HUD while the camera is moving.
        /// </summary>
        private Window _blockerWnd;

        private HintsWindow _hintsWindow;

        /// <summary>
        /// Queue of end-of-level info windows (rank advance, beaten friends, achievements, level
        /// packs) filled while the level is played or finished and shown after the level-complete
        /// animations end.
        /// </summary>
        private InfoWindowsQueue _finalGameWindow;

        /// <summary>
        /// Actions run once at the end of OnUpdate, after the model update, and then cleared.
        /// </summary>
        private List<Action> _postUpdateActions = new List<Action>();

        /// <summary>
        /// Set by purchase flows that paused the game; a successful purchase clears it, and a
        /// failed one resumes play only if it is still set.
        /// </summary>
        private bool _isNeedToResumeGameAfterPurchaseFailed;

        private int _carLivesCount;
        /// <summary>
        /// Writes go through this setter so the HUD bar refreshes with the new lives value; the HUD
        /// itself reads the backing field through a lambda.
        /// </summary>
        private int CarLivesCount
        {
            get
            {
                return _carLivesCount;
            }
            set
            {
                _carLivesCount = value;

                if(_hudBarWindow != null)
                    _hudBarWindow.Update();
            }
        }

        /// <summary>
        /// True when the level just finished was LOTD; it makes NextLevel jump to the first
        /// unpassed level and can trigger the notification-permission prompt.
        /// </summary>
        private bool _isLOTDFinished = false;

        private BuyGoldenCarWindow _buyGoldenCarWindow;

        private YesNoMenuWindowWithCaution _restartDialog;
        private YesNoMenuWindowWithCaution _exitDialog;
        private YesNoMenuWindowWithCaution _skipDialog;

        private BuyLifesDialog _buyLifeDialog;
        private BuyLifesDialog _buyThreeLifesDialog;

        /// <summary>
        /// Counts restarts (not crashes) of non-LOTD levels while the golden car is not bought;
        /// neither LeaveLevel nor OnUnload resets it, so it carries across restarts of this
        /// controller instance.
        /// </summary>
        private int _crashesWithoutGoldenCarBoughtNum = 0;

        /// <summary>
        /// Rank captured in EnterLevel and compared with the current rank at level finish to detect
        /// a rank advance.
        /// </summary>
        private Rank _rankAtTheBeginning;

        private CrashSignWindow _crashSignWnd;

        ParticlesSparks _particlesSparks;
        WeatherForecast _weatherForecast;
        Weather _weather;

        private MagGlassHandler _magGlassHandler;

        /// <summary>
        /// Registers this controller under the name "game".
        /// </summary>
        public GameController() : base("game")
        {
        }

        /// <summary>
        /// Builds everything that lives as long as the controller rather than a single level.
        /// Atlases are loaded before any window is created, the model is created before the HUD
        /// because the HUD takes it, and the HUD is created before the car input controller because
        /// the input controller takes the pause button's corner and the bar height.
        /// </summary>
        protected override bool OnLoad()
        {
            Trace.WriteLine("[LEVELGAMECONTROLLER] OnLoad started");

            //Clean up before level loading
            GC.Collect();

            // SOUNDS: Preload game sounds
            Sounds.PreloadGameSounds();

            //Loading atlases
            GE.AtlasManager.LoadAtlas("content/atlases/game_common_atlas.xml");
            GE.AtlasManager.LoadAtlas("content/atlases/gameatlas.xml");

            //Creating Window Stuff for Lvl:
            // GAME ROOT -----------------------------------
            _gameRoot = new RootWindow("game");
            // The game root uses the menu size, not the screen size, as its coordinate space; the
            // blocker window and FlipWindow measure against the same menu width.
            _gameRoot.Size = PlatformPreferences.MenuSize;


            IEnumerable<AnimationBase> animations = AnimationXmlLoader.Load("content/gui/gameanimations.xml");
            // Animations from the XML file go into shared storage so that windows created later
            // can find them.
            GE.AnimationStorage.AddRange(animations);

            _levelModel = new LevelModel();

            // Loads the level content through the data service; OnUnload clears it again.
            CreateGameData();

            CreatePauseMenu();

            CreateRestartDialog();
            CreateExitDialog();
            CreateSkipDialog();
            CreateLevelLostDialog();

            CreateCrashDialog();

            CreateBuyLivesDialogs();

            CreateBuyGoldenCarDialog();

            // Must run before the car input controller is built, because that constructor reads
            // _pauseBtn and _hudBarWindow.
            CreateGameHud();

            // CAR INPUT CONTROLLER -----------------------------------
            _carInputController = new CarInputController(_levelModel, _gameRoot,
                new Vector2(_pauseBtn.Right, _pauseBtn.Bottom), _hudBarWindow.Bar.Height);

            // HUD align
            _hudBarWindow.BringToFront();
            // The HUD bar and pause button are raised again after the input controller has been
            // built with the game root, so the HUD ends up above the other children.
            _pauseBtn.BringToFront();

            // Listen for purchases
            StoreService.Instance.PurchaseReceived += PurchaseReceived;
            // Store events are subscribed for the whole controller lifetime, not per level, and
            // OnUnload unsubscribes them.
            StoreService.Instance.OnTransactionFailed += StoreTransactionFailed;

            ParkingManiaGame.Instance.Deactivated += _OnGameDeactivated;

            // Binds Keys.Help to a handler that clicks the pause button; OnUnload removes it
            // through the returned handle.
            _keyHandlerMenu = GE.InputService.AddHandler("Game_Android_Menu_key", Keys.Help, _OnAndroidMenuKeyChanged);

            // Update UI values to the current level
            UpdateGameHud();

            // The weather forecast lives as long as the controller, while EnterLevel generates a
            // new Weather for each level.
            _weatherForecast = new WeatherForecast();

            _magGlassHandler = new MagGlassHandler();
            // The magnifying-glass handler reports either the result of a use or a request to buy;
            // both paths first pause the game in _OnMagGlassButtonClicked.
            _magGlassHandler.MagGlassUsed += _OnMagGlassUsed;
            _magGlassHandler.BuyMagGlass += _OnBuyMagGlass;

            Trace.WriteLine("[LEVELGAMECONTROLLER] OnLoad finished");
            // Returning true reports a successful load to the base Controller.
            return true;
        }

        /// <summary>
        /// Tears down in the reverse of OnLoad. LeaveLevel runs first, while the model, dialogs and
        /// input controller it unsubscribes from still exist, and after that the long-lived
        /// windows, event subscriptions, atlases, sounds and cached images are released.
        /// </summary>
        protected override void OnUnload()
        {
            Trace.WriteLine("[LEVELGAMECONTROLLER] OnUnload started");

            LeaveLevel();

            _carInputController.Dispose();
            _carInputController = null;

            // UNLOAD ATLASES
            GE.AtlasManager.UnloadAtlas("content/atlases/game_common_atlas.xml");
            GE.AtlasManager.UnloadAtlas("content/atlases/gameatlas.xml");

            // Cleaning of the UIXmlLoader templates
            GE.UiXmlLoader.ClearTemplates();

            // Cleaning of the animations (it handles animations of elements that were leaved, that is why it must be unloaded before root windows destroying)
            GE.AnimationManager.StopAllAnimations();

            // The crash sign window is subscribed in OnLoad, so its handler is removed here rather
            // than in LeaveLevel.
            _crashSignWnd.WindowClosed -= _OnCrashSignWindowClosed;
            _crashSignWnd = null;

            ParkingManiaGame.Instance.Deactivated -= _OnGameDeactivated;

            StoreService.Instance.OnTransactionFailed -= StoreTransactionFailed;
            StoreService.Instance.PurchaseReceived -= PurchaseReceived;

            GE.InputService.RemoveHandler(_keyHandlerMenu);

            // Matches the subscription made in CreateBuyLivesDialogs during OnLoad.
            AdService.Instance.SupersonicAdWatched -= _OnSupersonicAdWatched;

            _hudBarWindow.Dispose();
            _hudBarWindow = null;

            _blockerWnd = null;
            _lastDialog = null;

            _gamePauseMenuWindow.Dispose();
            _gamePauseMenuWindow = null;

            _levelLostDialog = null;

            _hintsWindow = null;

            _buyLifeDialog = null;
            _buyThreeLifesDialog = null;

            _buyGoldenCarWindow = null;

            _gameRoot = null;

            // Pairs with CreateGameData, which loaded this content in OnLoad.
            DataService.Instance.LevelContent.Clear();

            // Drops deferred actions that did not run yet, such as a level finish queued during
            // the last update.
            _postUpdateActions.Clear();

            _levelModel = null;

            _magGlassHandler.MagGlassUsed -= _OnMagGlassUsed;
            _magGlassHandler.BuyMagGlass -= _OnBuyMagGlass;
            _magGlassHandler.Dispose();
            _magGlassHandler = null;

            // Clean up audio
            SoundService.Instance.UnloadAll();

            // Removing all cached resources of images. Forcing them to be loaded next time from the disk
            GE.ImageManager.UnloadAll();

            Trace.WriteLine("[LEVELGAMECONTROLLER] OnUnload finished");
        }

        /// <summary>
        /// Starts one level: it builds the per-level windows, subscribes every per-level event,
        /// sets lives to the maximum, initialises the model with the input controller and then
        /// resumes it. Optional help or offer dialogs that pause the game again open after that.
        /// LeaveLevel undoes the subscriptions in the same groups.
        /// </summary>
        private void EnterLevel()
        {
            Trace.WriteLine("GameController.EnterLevel");

            // GAME HUD MENU -----------------------------------
            _hintsWindow = new HintsWindow(() => _levelModel.CurrentPlayerCarBunch.GetPart<Vehicle>().IsEnabled);
            // The lambda gives the hints window a live check of whether the player's vehicle part
            // is enabled; it is read later, not at construction.
            _gameRoot.AddChild(_hintsWindow);

            // GAME EXIT HUD MENU -----------------------------------
            _finalGameWindow = new InfoWindowsQueue("gameFinalQueue");
            // A fresh queue is made each level, so rank, friend, achievement and pack entries do
            // not carry over from the previous level.
            _finalGameWindow.WindowClosed += _FinalQueueFinished;

            _levelCompleteWindow = new LevelCompleteWindow();
            // The chain at the end of a level is: the level-complete animations finish, the final
            // info queue is shown, and when the queue closes, _FinalQueueFinished reveals the
            // level-complete buttons.
            _levelCompleteWindow.AnimationsFinished += () =>
            {
                _ShowFinalWindow();
            };
            _levelCompleteWindow.WindowClosed += w =>
            {
                GE.UiSystem.HideModal(w);
            };
            _levelCompleteWindow.MenuButtonClicked += ExitSureButtonClicked;
            // Restart from the level-complete window goes straight to RestartLevel, with no
            // confirmation dialog.
            _levelCompleteWindow.RestartButtonClicked += w => RestartLevel();
            _levelCompleteWindow.NextButtonClicked += NextLevelButtonClicked;

            _pauseBtn.Clicked += PauseButtonClicked;

            _restartDialog.YesClicked += ResetSureButtonClicked;
            _restartDialog.NoClicked += ResetBackButtonClicked;

            _exitDialog.YesClicked += ExitSureButtonClicked;
            _exitDialog.NoClicked += ExitBackButtonClicked;

            // Confirming the skip dialog takes the same path as the Next button;
            // NextLevelButtonClicked hides the window only if it is the current modal.
            _skipDialog.YesClicked += NextLevelButtonClicked;
            _skipDialog.NoClicked += SkipBackButtonClicked;

            _hudBarWindow.BuyLivesButtonClicked += OnHudBarBuyLivesButtonClicked;

            _carInputController.MagGlassButtonClicked += _OnMagGlassButtonClicked;

            //GAME PAUSE MENU -----------------------------------
            _gamePauseMenuWindow.ResumeClicked += ContinueButtonClicked;
            _gamePauseMenuWindow.RestartClicked += ResetButtonClicked;
            _gamePauseMenuWindow.MenuClicked += ExitButtonClicked;

            // GAME LOST DIALOG -----------------------------------
            _levelLostDialog.SkipClicked += NextLevelButtonClicked;
            _levelLostDialog.RestartClicked += ResetSureButtonClicked;
            _levelLostDialog.MenuClicked += ExitSureButtonClicked;
            // Lives bought from the level-lost dialog go through the three-lives confirmation
            // dialog.
            _levelLostDialog.BuyLivesClicked += BuyThreeLivesButtonClicked;
            _levelLostDialog.BuyGoldenCarClicked += BuyGoldenCarButtonClicked;


            //INPUT -----------------------------------
            _carInputController.IsActive = true;

            //EVENTS -----------------------------------
            _levelModel.NewObjective += OnNewObjective;
            _levelModel.ObjectiveComplete += OnObjectiveComplete;
            // The fines manager is initialised from the model before FineReceived is subscribed;
            // fines reach _OnFineReceived, which may take a life or forgive them.
            _finesManager.Init(_levelModel);
            _finesManager.FineReceived += _OnFineReceived; ;
            _levelModel.BonusCollected += OnBonusCollected;
            _levelModel.StateChanged += LevelStateChangedHandler;
            _levelModel.PlayerMovedToCar += _OnPlayerMovedToCar;
            _levelModel.BonusCarCollected += OnBonusCarCollected;
            _levelModel.RanRedLight += OnRanRedLight;
            _levelModel.CarCollidedWithBounds += OnCarCollidedWithBounds;
            _levelModel.CarCollidedWithStationaryCar += OnCarCollidedWithStationaryCar;
            _levelModel.CarCollidedWithTrafficCar += OnCarCollidedWithTrafficCar;
            GCS.AchievementService.OnAchievementUnlocked += AchievementUnlocked;
            GCS.LevelPackService.PackOpened += LevelPackOpened;

            //SOUND/MUSIC -----------------------------------
            PlayMusic();

            // GAME LOGIC -----------------------------------

            // Initialize car lives:
            CarLivesCount = DataService.Instance.MaximumCarLives;

            // The model must be initialised before the input reset, the resume, and access to
            // CurrentPlayerCar, and before the camera controller is built from it below.
            _levelModel.Init(_carInputController);
            _carInputController.Reset();
            _levelModel.Resume();
            _levelModel.CurrentPlayerCar.IsEnabled = true;

            // CAMERA -----------------------------------
            _cameraController = new CameraController(_levelModel);
            

            //ADVANCING RANK
            _rankAtTheBeginning = GCS.RankService.CurrentRank;

            // Reset the (local) Life product, in case the previous level ended in a game over.
            var life = StoreService.Instance.GetLocalInAppById(ProductId.Life) as InAppLife;
            // The per-level count of bought lives goes back to zero for every new level, whether
            // started by restart, next level or a return from the menu.
            life.NumLivesBoughtInCurrentLevel = 0;

            // After the third restart in a row without the golden car (counter 3, threshold 3),
            // the counter is reset and the offer opens, pausing the game; LOTD levels never show
            // it.
            if(_crashesWithoutGoldenCarBoughtNum >= RESTARTS_NUM_BEFORE_BUY_GOLDEN_CAR && ! DataService.Instance.IsLOTDLevel)
            {
                _crashesWithoutGoldenCarBoughtNum = 0;
                ShowGoldenCarMenu();
            }

            // On level 1 the help window opens right away; the ResumeGame call first hides any
            // modal that may be up, such as the golden car offer, before the help pauses the game
            // again.
            if(DataService.Instance.CurrentLevel == 1)
            {
                ResumeGame();

                _ShowHelpMenu();
            }

            // The first-launch flag is cleared before the help is shown, so the LOTD help chain
            // appears only once.
            if(DataService.Instance.IsLOTDLevel && DataService.Instance.Preferences.IsFirstLaunchLOTD)
            {
                DataService.Instance.Preferences.IsFirstLaunchLOTD = false;

                _ShowLOTDHelp();
            }

            DataService.Instance.GameStats.LevelsPlayed ++;

            _particlesSparks = new ParticlesSparks();
            _particlesSparks.Init(_levelModel);

            // A new weather is generated and initialised against this level's model each time a
            // level is entered; LeaveLevel disposes it.
            _weatherForecast.Generate();
            _weather = _weatherForecast.GetWeather();
            _weather.Init(_levelModel);

            _isLOTDFinished = false;

            // Registered by name, so LeaveLevel can remove it by that name without keeping a
            // handle.
            GE.InputService.AddHandler("flipControls", Keys.F, _FlipControls);

            Trace.WriteLine("GameController.EnterLevel done");
        }

        /// <summary>
        /// Undoes EnterLevel. The check on LevelState.None lets it be called from both RestartLevel
        /// and OnUnload without tearing down twice, as long as the model's state is None once it
        /// has left.
        /// </summary>
        private void LeaveLevel()
        {
            if(_levelModel.State == LevelState.None)
                return;

            Trace.WriteLine("GameController.LeaveLevel");

            GE.InputService.RemoveHandler("flipControls");

            // A level left before it reached Finished is still reported through
            // RegisterSPLevelComplete, with success false, zero award, stars and fines, and the
            // coins collected so far (for example 10 total and 4 left gives 6).
            if(_levelModel.State != LevelState.Finished)
                FuseEvents.RegisterSPLevelComplete(DataService.Instance.CurrentLevel, 0, false, _levelModel.CoinsTotalCount - _levelModel.CoinsLeftCount, 0, 0);

            _particlesSparks.Dispose();
            _particlesSparks = null;

            _weather.Dispose();
            _weather = null;

            _finesManager.Dispose();

            _finalGameWindow.WindowClosed -= _FinalQueueFinished;
            _finalGameWindow = null;

            // Stops the crash sign only; the crash sign window itself stays alive for the next
            // level and is released in OnUnload.
            _crashSignWnd.Stop();

            _trafficCarToRemoveAtEndOfCrashAnim = null;

            _levelModel.NewObjective -= OnNewObjective;
            _levelModel.ObjectiveComplete -= OnObjectiveComplete;
            _levelModel.BonusCollected -= OnBonusCollected;
            _levelModel.StateChanged -= LevelStateChangedHandler;
            _levelModel.PlayerMovedToCar -= _OnPlayerMovedToCar;
            _levelModel.BonusCarCollected -= OnBonusCarCollected;
            _levelModel.RanRedLight -= OnRanRedLight;
            _levelModel.CarCollidedWithBounds -= OnCarCollidedWithBounds;
            _levelModel.CarCollidedWithStationaryCar -= OnCarCollidedWithStationaryCar;
            _levelModel.CarCollidedWithTrafficCar -= OnCarCollidedWithTrafficCar;
            // The model is disposed only after all of its event handlers have been removed.
            _levelModel.Dispose();

            // Input is made inactive, not disposed, because the input controller is reused by the
            // next EnterLevel and is disposed only in OnUnload.
            _carInputController.IsActive = false;

            _cameraController.Dispose();
            _cameraController = null;

            _pauseBtn.Clicked -= PauseButtonClicked;

            _restartDialog.YesClicked -= ResetSureButtonClicked;
            _restartDialog.NoClicked -= ResetBackButtonClicked;

            _exitDialog.YesClicked -= ExitSureButtonClicked;
            _exitDialog.NoClicked -= ExitBackButtonClicked;

            _skipDialog.YesClicked -= NextLevelButtonClicked;
            _skipDialog.NoClicked -= SkipBackButtonClicked;

            _hudBarWindow.BuyLivesButtonClicked -= OnHudBarBuyLivesButtonClicked;

            _carInputController.MagGlassButtonClicked -= _OnMagGlassButtonClicked;

            _gamePauseMenuWindow.ResumeClicked -= ContinueButtonClicked;
            _gamePauseMenuWindow.RestartClicked -= ResetButtonClicked;
            _gamePauseMenuWindow.MenuClicked -= ExitButtonClicked;

            _levelLostDialog.SkipClicked -= NextLevelButtonClicked;
            _levelLostDialog.RestartClicked -= ResetSureButtonClicked;
            _levelLostDialog.MenuClicked -= ExitSureButtonClicked;
            _levelLostDialog.BuyLivesClicked -= BuyThreeLivesButtonClicked;
            _levelLostDialog.BuyGoldenCarClicked -= BuyGoldenCarButtonClicked;

            GCS.LevelPackService.PackOpened -= LevelPackOpened;
            GCS.AchievementService.OnAchievementUnlocked -= AchievementUnlocked;

            // The hints window is disposed and then detached from the game root, so the next
            // EnterLevel can add a fresh one.
            _hintsWindow.Dispose();
            _hintsWindow.Parent = null;
            _hintsWindow = null;

            _levelCompleteWindow = null;

            // SOUNDS: Stop all sounds on leaving level
            SoundService.Instance.StopAll();

            Trace.WriteLine("GameController.LeaveLevel done");
        }

        /// <summary>
        /// Runs each time this controller becomes active. It always adds the root, but starts a
        /// level only when the model is in LevelState.None, so a level still in progress is not
        /// entered twice.
        /// </summary>
        protected override void OnEnter()
        {
            // Adding to Root
            GE.UiSystem.AddRoot(_gameRoot);

            if(_levelModel.State == LevelState.None)
                EnterLevel();
        }

        protected override void OnLeave()
        {
            GE.UiSystem.RemoveRoot(_gameRoot);
        }

        /// <summary>
        /// While the model is paused the input controller gets a zero elapsed time, so time-driven
        /// input does not build up behind a modal. The model is updated next, and deferred actions
        /// run last.
        /// </summary>
        protected override void OnUpdate(GameTime gameTime)
        {
            _carInputController.Update(_levelModel.IsPaused ? TimeSpan.Zero : gameTime.ElapsedGameTime);
            _levelModel.Update(gameTime);

            // Runs after the model update so that handlers like _OnLevelFinished can change
            // collections the update was iterating. The list is cleared after every action has
            // run.
            _postUpdateActions.ForEach(a => a());
            _postUpdateActions.Clear();
        }

        // This method called after update cycle
        // Should contain implementation of all drawing actions (background drawing, debug drawing, etc..)
        protected override void OnRender(GameTime gameTime)
        {
        }

        #region GuiMethods
        /// <summary>
        /// Setup Hud GUI elements
        /// </summary>
        private void CreateGameHud()
        {
            _pauseBtn = new Button("game_common/menu_button_pause_off", "game_common/menu_button_pause_on", "pauseBtn");
            // The pause button sits at the top-left of the menu space; its right and bottom edges
            // are later passed to the car input controller.
            _pauseBtn.Position = new Vector2(15.0f, 0.0f);
            _gameRoot.AddChild(_pauseBtn);

            // The HUD gets the lives value through a lambda over the backing field, which is why
            // the CarLivesCount setter only has to ask the HUD to refresh.
            _hudBarWindow = new GameHudBarWindow(_gameRoot, _pauseBtn, () => _carLivesCount, _levelModel);

            // Sent to the back at creation; OnLoad raises it again once the input controller
            // exists.
            _hudBarWindow.SendToBack();

            _blockerWnd = new Window("_blockerWnd");
            // Covers the whole menu area and starts hidden; camera animations show it modally.
            _blockerWnd.Size = new Vector2(PlatformPreferences.MenuWidth, PlatformPreferences.MenuHeight);
            _blockerWnd.Hide();
        }

        private void CreatePauseMenu()
        {
            _gamePauseMenuWindow = new GamePauseMenuWindow();
        }

        private void CreateRestartDialog()
        {
            _restartDialog = new YesNoMenuWindowWithCaution("Level progress will be lost. Restart the game?");
        }

        private void CreateLevelLostDialog()
        {
            _levelLostDialog = new LevelLostMenuWindow();
        }

        private void CreateExitDialog()
        {
            _exitDialog = new YesNoMenuWindowWithCaution("Level progress will be lost. Exit to menu?");
        }

        private void CreateSkipDialog()
        {
            _skipDialog = new YesNoMenuWindowWithCaution("Level progress will be lost. Skip the level?");
        }

        private void CreateCrashDialog()
        {
            _crashSignWnd = new CrashSignWindow();
            // Subscribed once per controller lifetime; OnUnload removes it.
            _crashSignWnd.WindowClosed += _OnCrashSignWindowClosed;
        }

        /// <summary>
        /// Opens the crash sign only when the game is not already paused and the sign is not
        /// already attached, so a second collision during the animation or behind another dialog
        /// does nothing. Input is switched off and reset before the game is paused, and the
        /// animation starts last.
        /// </summary>
        private void _ShowCrashSign()
        {
            if(! _levelModel.IsPaused && _crashSignWnd.Parent == null)
            {
                _carInputController.IsActive = false;
                _carInputController.Reset();

                _crashSignWnd.Parent = _gameRoot;
                _crashSignWnd.Show();
                PauseGame();
                _crashSignWnd.Animate();
            }
        }

        /// <summary>
        /// Called when the crash sign closes. It re-enables input, decides how vulnerable the car
        /// is, detaches the sign, and then either shows the level-lost dialog or resumes play.
        /// </summary>
        private void _OnCrashSignWindowClosed(Window window)
        {
            _carInputController.IsActive = true;

            // After a traffic crash, that traffic car is removed only now and MakeInvulnerable
            // gets true; any other crash passes false.
            if(_trafficCarToRemoveAtEndOfCrashAnim != null)
            {
                _levelModel.TrafficService.RemoveCar(_trafficCarToRemoveAtEndOfCrashAnim);
                _trafficCarToRemoveAtEndOfCrashAnim = null;

                _levelModel.CurrentPlayerCar.MakeInvulnerable(true);
            }
            else
                _levelModel.CurrentPlayerCar.MakeInvulnerable(false);
            
            _crashSignWnd.Hide();
            _crashSignWnd.Parent = null;

            // With no lives left the level-lost dialog becomes the modal and _lastDialog, and the
            // game stays paused.
            if(_carLivesCount == 0)
            {
                _lastDialog = _levelLostDialog;
                GE.UiSystem.ShowModal(_levelLostDialog);
            }
            else
                ResumeGame();
        }

        private void CreateBuyLivesDialogs()
        {
            // The single-life dialog opens from the HUD bar, and the three-lives dialog opens from
            // the level-lost dialog.
            _buyLifeDialog = new BuyLifesDialog("buyLifeDlg", "Purchase a car life?", ProductId.Life);
            _buyLifeDialog.YesClicked += BuyLifeDialogYesClicked;
            _buyLifeDialog.NoClicked += BuyLifeDialogNoClicked;

            _buyThreeLifesDialog = new BuyLifesDialog("buyThreeLifeDlg", "Purchase 3 car lives and resume game?", ProductId.ThreeLives);
            _buyThreeLifesDialog.YesClicked += BuyThreeLivesYesButtonClicked;
            _buyThreeLifesDialog.NoClicked += BuyThreeLivesNoButtonClicked;

            // This ad-watched event is subscribed here once per controller lifetime and is removed
            // in OnUnload.
            AdService.Instance.SupersonicAdWatched += _OnSupersonicAdWatched;
        }

        private void CreateBuyGoldenCarDialog()
        {
            // The golden car window is built against the game root; ShowGoldenCarMenu shows it
            // modally.
            _buyGoldenCarWindow = new BuyGoldenCarWindow(_gameRoot);
            _buyGoldenCarWindow.BuyButtonClicked += _OnBuyGoldenCarButtonClicked;
            _buyGoldenCarWindow.CancelButtonClicked += _OnCancelBuyGoldenCarButtonClicked;
        }

        private void UpdateGameHud()
        {
            _hudBarWindow.Update();
        }
        #endregion

        #region SoundMethods

        private void PlayMusic()
        {
            // Each level entry asks the music service for the next gameplay track.
            MusicService.Instance.PlayNextGameplayMusic();
        }

        #endregion

        private void BuyGoldenCarButtonClicked(Window window)
        {
            // This path from the level-lost dialog does not set
            // _isNeedToResumeGameAfterPurchaseFailed, so a failed purchase here leaves the game
            // paused behind the dialog.
            StoreService.Instance.RequestPayment(ProductId.GoldenCar); 
        }

        private void GoldenCarMenuLaterButtonClicked(Window window)
        {
        }

        /// <summary>
        /// Pauses first and then shows a new help window modally; closing it resumes the game.
        /// </summary>
        private void _ShowHelpMenu()
        {
            PauseGame();

            var hw = new HelpWindow(false);
            hw.HelpWindowClosed += _HideHelpMenu;
            GE.UiSystem.ShowModal(hw);
        }

        private void _HideHelpMenu(Window window)
        {
            var hw = window as HelpWindow;
            // The window is unsubscribed before it is hidden, so this handler is not left on the
            // window.
            hw.HelpWindowClosed -= _HideHelpMenu;

            GE.UiSystem.HideModal(hw);
            hw = null;

            ResumeGame();
        }

        /// <summary>
        /// Picks the first LOTD help to show: the golden car help if that car is not bought,
        /// otherwise the magnifying glass help if the glass is not bought, otherwise nothing.
        /// </summary>
        private void _ShowLOTDHelp()
        {
            if(! DataService.Instance.Store.GoldenCarBought)
                _ShowGoldenCarHelp();
            else if(! DataService.Instance.Store.MagnifyingGlassBought)
                _ShowMagGlassHelp();
        }

        private void _ShowGoldenCarHelp()
        {
            PauseGame();

            // The help window is placed using the golden car image position on the HUD bar.
            var w = new GoldenCarHelpWindow(_hudBarWindow.GoldenCarImagePosition);
            w.WindowClosed += _HideGoldenCarHelp;
            GE.UiSystem.ShowModal(w);
        }

        private void _HideGoldenCarHelp(Window window)
        {
            var w = window as GoldenCarHelpWindow;
            w.WindowClosed -= _HideGoldenCarHelp;

            GE.UiSystem.HideModal(w);
            w = null;

            ResumeGame();

            // Closing the golden car help can lead straight into the magnifying glass help, so
            // both can appear in turn on the first LOTD launch.
            if(! DataService.Instance.Store.MagnifyingGlassBought)
                _ShowMagGlassHelp();
        }

        private void _ShowMagGlassHelp()
        {
            PauseGame();

            // Placed at the magnifying glass button's position on the input controller.
            var w = new MagnifyingHelpMenu(_carInputController.MagGlassBtn.Position);
            w.WindowClosed += _HideMagGlassHelp;
            GE.UiSystem.ShowModal(w);
        }

        private void _HideMagGlassHelp(Window window)
        {
            var w = window as MagnifyingHelpMenu;
            w.WindowClosed -= _HideMagGlassHelp;

            GE.UiSystem.HideModal(w);
            w = null;

            ResumeGame();

            // After the game resumes, closing this help also runs a magnifying glass use, so the
            // camera flies to the nearest coin right away.
            _UseMagGlass();
        }

        /// <summary>
        /// Shows the offer only if the window exists; the game is paused once the modal is up.
        /// </summary>
        private void ShowGoldenCarMenu()
        {
            if(_buyGoldenCarWindow != null)
            {
                GE.UiSystem.ShowModal(_buyGoldenCarWindow);
                PauseGame();
            }
        }

        private void _OnBuyGoldenCarButtonClicked(BuyGoldenCarWindow window)
        {
            GE.UiSystem.HideModal(window);

            // Set before the payment request so that a failed transaction resumes play;
            // PurchaseReceived clears it on success.
            _isNeedToResumeGameAfterPurchaseFailed = true;

            StoreService.Instance.RequestPayment(ProductId.GoldenCar);
        }

        /// <summary>
        /// Cancel only hides the offer and resumes; the restart counter was already reset when the
        /// offer was shown.
        /// </summary>
        private void _OnCancelBuyGoldenCarButtonClicked(BuyGoldenCarWindow window)
        {
            GE.UiSystem.HideModal(window);
            ResumeGame();
        }

        private void _OnMagGlassButtonClicked(Window window)
        {
            // The game is paused before the handler decides; _OnMagGlassUsed or a purchase result
            // resumes it.
            PauseGame();

            _magGlassHandler.Handle();
        }

        /// <summary>
        /// The game resumes before the camera animation, and _UseMagGlass then pauses it again for
        /// the duration of the fly-over.
        /// </summary>
        private void _OnMagGlassUsed(bool isUsed)
        {
            ResumeGame();

            if(isUsed)
                _UseMagGlass();
        }

        private void _OnBuyMagGlass()
        {
            _isNeedToResumeGameAfterPurchaseFailed = true;

            // A local payment request; PurchaseReceived handles MagnifyingGlassLocal by running
            // _OnMagGlassUsed(true).
            StoreService.Instance.RequestLocalPayment(ProductId.MagnifyingGlassLocal);
        }

        /// <summary>
        /// Flies the camera to the nearest visible coin and back. It does nothing when no such coin
        /// exists, because the game was already resumed by the caller. Timeline with the constants:
        /// 0–2 s to the coin, 2–4 s held there (progress is clamped at 1), 4–6 s back, then at 6 s
        /// the callback is cleared, the blocker is hidden and the game resumes.
        /// </summary>
        private void _UseMagGlass()
        {
            var bonus = _FindNearestBonus();
            if(bonus == null)
                return;

            PauseGame();
            GE.UiSystem.ShowModal(_blockerWnd);

            // Show camera animation
            _cameraController.CustomCameraCallback = _EaseInOutCameraCallback;

            var startCamPos = _levelModel.GameScene.Camera.Position;
            var endCamPos   = bonus.Position;

            var ANIM_DURATION     = TimeSpan.FromSeconds(2);
            var DELAY_ON_BONUS    = TimeSpan.FromSeconds(2);

            _cameraAnimStartTime = ParkingManiaGame.Instance.GameTime.TotalGameTime;
            _cameraAnimDuration  = ANIM_DURATION;

            _cameraAnimStartPos = startCamPos;
            _cameraAnimEndPos   = endCamPos;

            // The return trip reuses the same fields with start and end swapped and the clock
            // restarted, so the callback needs no second method.
            GE.SchedulerService.CallAfter(ANIM_DURATION + DELAY_ON_BONUS, () =>
            {
                _cameraAnimStartTime = ParkingManiaGame.Instance.GameTime.TotalGameTime;
                _cameraAnimDuration  = ANIM_DURATION;

                _cameraAnimStartPos = endCamPos;
                _cameraAnimEndPos = startCamPos;

                GE.SchedulerService.CallAfter(ANIM_DURATION, () =>
                {
                    _cameraController.CustomCameraCallback = null;
                    GE.UiSystem.HideModal(_blockerWnd);
                    ResumeGame();
                });
            });
        }

        /// <summary>
        /// Returns the visible money bonus closest to the camera, or null when there are no visual
        /// bonuses or none of them is a visible coin. Bonuses without a BonusVisual part are
        /// skipped up front.
        /// </summary>
        private BonusVisual _FindNearestBonus()
        {
            var visualBonuses = _levelModel.Bonuses.Where(b => b.GetPart(typeof(BonusVisual)) != null)
                                                   .Select(b => b.GetPart<BonusVisual>()).ToList();
            if(visualBonuses.Count == 0)
                return null;

            BonusVisual nearestBonus = null;

            // Nearest bonus is the nearest visible coin
            var minDist = 0f;
            // Seeds minDist with the distance to the first visible money bonus. The second loop
            // then only accepts visible coins at or inside that distance.
            foreach(var bonus in visualBonuses)
            {
                if(bonus.IsBonusMoney && bonus.IsVisible)
                {
                    var dist = bonus.Position - _levelModel.GameScene.Camera.Position;
                    minDist = dist.Length();
                    break;
                }
            }

            // Because the comparison is <=, the seeded coin itself qualifies. With distances 50
            // (seed), 30 and 40 the result is the 30 one. When two coins tie, the one found later
            // in the list wins.
            foreach(var bonus in visualBonuses)
            {
                if(! bonus.IsBonusMoney || ! bonus.IsVisible)
                    continue;

                var dist = (bonus.Position - _levelModel.GameScene.Camera.Position).Length();
                if(dist <= minDist)
                {
                    minDist = dist;
                    nearestBonus = bonus;
                }
            }

            return nearestBonus;
        }

        private void BuyThreeLivesButtonClicked(Window window)
        {
            // Only opens the confirmation; the game is already paused behind the level-lost
            // dialog.
            GE.UiSystem.ShowModal(_buyThreeLifesDialog);
        }

        private void BuyThreeLivesYesButtonClicked(Window window)
        {
            // The three-lives request does not set _isNeedToResumeGameAfterPurchaseFailed, so a
            // failed payment keeps the game paused.
            GE.UiSystem.HideModal(window);

            BuyThreeLives();
        }

        private void BuyThreeLivesNoButtonClicked(Window window)
        {
            GE.UiSystem.HideModal(window);
        }

        private void BuyThreeLives()
        {
            StoreService.Instance.RequestLocalPayment(ProductId.ThreeLives);
        }

        /// <summary>
        /// Adds EXTRA_LIVES_COUNT lives, limited by the maximum, passes false to MakeInvulnerable
        /// on the player car if there is one, and resumes, which also hides the current modal, such
        /// as the level-lost dialog.
        /// </summary>
        private void ThreeLivesBought()
        {
            AddLives(EXTRA_LIVES_COUNT);

            if(_levelModel.CurrentPlayerCar != null)
                _levelModel.CurrentPlayerCar.MakeInvulnerable(false);

            ResumeGame();
        }

        /// <summary>
        /// Opens the single-life dialog and pauses the game; the Yes or No buttons decide how play
        /// resumes.
        /// </summary>
        private void OnHudBarBuyLivesButtonClicked()
        {
            GE.UiSystem.ShowModal(_buyLifeDialog);
            PauseGame();
        }

        /// <summary>
        /// Called when the player confirms buying a life
        /// </summary>
        private void BuyLifeDialogYesClicked(Window window)
        {
            // The dialog is hidden before the payment request, and the flag makes a failed payment
            // resume play.
            GE.UiSystem.HideModal(window);
            _isNeedToResumeGameAfterPurchaseFailed = true;
            BuyLife();
        }

        private void BuyLifeDialogNoClicked(Window window)
        {
            GE.UiSystem.HideModal(window);
            ResumeGame();
        }

        private void BuyLife()
        {
            StoreService.Instance.RequestLocalPayment(ProductId.Life);
        }

        /// <summary>
        /// Adds one life, limited by the maximum, and counts it in the Life product's per-level
        /// counter, which EnterLevel resets. It does not resume; callers do that.
        /// </summary>
        private void LifeBought()
        {
            AddLives(1);

            // Life bought, increment LivesBoughtInCurrentLevel:
            var life = StoreService.Instance.GetLocalInAppById(ProductId.Life) as InAppLife;
            life.NumLivesBoughtInCurrentLevel += 1;

            if(_levelModel.CurrentPlayerCar != null)
                _levelModel.CurrentPlayerCar.MakeInvulnerable(false);
        }

        /// <summary>
        /// Refreshes the objectives shown in the pause menu and queues a hint; a completed
        /// objective uses EnqueueHintAndShow instead of only queueing.
        /// </summary>
        private void OnNewObjective(int objectivesFinishedCount)
        {
            _gamePauseMenuWindow.UpdateObjectives(_levelModel);
            EnqueueHint(Hint.CreateNewObjectiveHint(objectivesFinishedCount));
        }

        private void OnObjectiveComplete(int objectivesFinishedCount)
        {
            _gamePauseMenuWindow.UpdateObjectives(_levelModel);
            EnqueueHintAndShow(Hint.CreateObjectiveCompleteHint(objectivesFinishedCount));
        }

        private void EnqueueHint(Hint hint)
        {
            _hintsWindow.EnqueueHint(hint);
        }

        private void EnqueueHintAndShow(Hint hint)
        {
            _hintsWindow.EnqueueHintAndShow(hint);
        }

        /// <summary>
        /// The stat is incremented before the achievement check, so the check sees the new total
        /// (for example 99 becomes 100).
        /// </summary>
        private void OnBonusCollected()
        {
            // Save the number of coins collected this session
            GCS.AchievementService.CheckAchievement(AchievementType.CoinsCollected, ++ DataService.Instance.GameStats.CoinsCollected);
        }

        /// <summary>
        /// Hides whatever modal the game root has, clears _lastDialog, restarts the engine sound
        /// when a player car exists, and resumes the model. Every resume path goes through it, so
        /// calling it with a dialog still open closes that dialog.
        /// </summary>
        private void ResumeGame()
        {
            if(_gameRoot.GetModalWindow() != null)
                GE.UiSystem.HideModal(_gameRoot.GetModalWindow());
            _lastDialog = null;

            if(_levelModel.CurrentPlayerCar != null)
                _levelModel.CurrentPlayerCar.PlayEngineSound();

            _levelModel.Resume();
        }

        /// <summary>
        /// Only Crash, Finished and None are handled; any other state change is ignored here.
        /// </summary>
        private void LevelStateChangedHandler(LevelState oldState, LevelState newState)
        {
            switch(newState)
            {
                case LevelState.Crash:
                    LevelCrashed();
                    break;

                case LevelState.Finished:
                    LevelFinished();
                    break;

                case LevelState.None:
                    _isCollidedWithCarOnLevel = false;
                    break;
            }
        }

        /// <summary>
        /// The collision sound plays only when the game is not paused; _ShowCrashSign itself also
        /// does nothing while paused.
        /// </summary>
        private void LevelCrashed()
        {
            if(! _levelModel.IsPaused)
                SoundService.Instance.PlaySound("collision_2");
            
            _ShowCrashSign();
        }

        /// <summary>
        /// Pauses at once but defers the end-of-level work to the end of the current OnUpdate.
        /// </summary>
        private void LevelFinished()
        {
            PauseGame();

            // Process level finish actions AFTER update cycle, to prevent collections modification while updating game parts
            _postUpdateActions.Add(_OnLevelFinished);
        }

        /// <summary>
        /// Works out stars and medal from the model and the remaining lives, records the level,
        /// checks packs, achievements, rank and friends, submits scores and shows the
        /// level-complete window. It then grants the award and saves the user data. It runs once
        /// per finish, from the post-update list.
        /// </summary>
        private void _OnLevelFinished()
        {
            var awardedStars = LevelFinishUtils.GetParkingStarsCount(_levelModel, _carLivesCount);
            var isMedalAwarded = LevelFinishUtils.IsMedalAwarded(_levelModel, _carLivesCount);

            // Friend lists are taken before and after the level is recorded; TakeWhile keeps only
            // the entries that come before the current user's entry.
            List<Friend> friendsWithLevels     = FriendService.Instance.GetPlayersWithLevelsCompleted().TakeWhile(f => ! f.IsCurrentUser).ToList();
            List<Friend> friendsWithScoreMedal = FriendService.Instance.GetPlayersWithMedals         ().TakeWhile(f => ! f.IsCurrentUser).ToList();

            // Adding this level as a 'completed'
            DataService.Instance.Levels.AddOneLevel(new LevelData(DataService.Instance.CurrentLevel, awardedStars, isMedalAwarded));
            
            List<Friend> newFriendsWithLevels     = FriendService.Instance.GetPlayersWithLevelsCompleted().TakeWhile(f => ! f.IsCurrentUser).ToList();
            List<Friend> newFriendsWithScoreMedal = FriendService.Instance.GetPlayersWithMedals         ().TakeWhile(f => ! f.IsCurrentUser).ToList();

            // Levels Achievs/Packs
            GCS.LevelPackService.CheckPacksWithCondition(LevelPackCondition.ConditionType.Levels, DataService.Instance.Levels.CompletedLevelsNumber);
            _CheckLevelFinishingAchievs();

            // Rank advancing
            _isRankAdvanced = _rankAtTheBeginning != GCS.RankService.CurrentRank;
            if(_isRankAdvanced)
            {
                // A rank advance is queued in the final window and checked against rank-based
                // packs and achievements; the rank objective is checked whether or not the rank
                // changed.
                _finalGameWindow.AddRankAdvance(_rankAtTheBeginning, GCS.RankService.CurrentRank);
                
                GCS.LevelPackService.CheckPacksWithCondition(LevelPackCondition.ConditionType.Ranks, GCS.RankService.CurrentRank.RankNum);
                GCS.AchievementService.CheckAchievement(AchievementType.RankEarned, GCS.RankService.CurrentRank.RankNum);
            }
            GCS.ObjectiveService.CheckObjective(ObjectiveType.RankEarned, GCS.RankService.CurrentRank.RankNum);

            //Facebook
            if(isMedalAwarded)
                FacebookPublish.PublishScore(DataService.Instance.CurrentMedals);
            FacebookPublish.PublishLevelCompleted(DataService.Instance.CurrentLevel, isMedalAwarded);

            // Friends
            if(newFriendsWithLevels.Count < friendsWithLevels.Count)
            {
                var fr  = friendsWithLevels[newFriendsWithLevels.Count];
                var pos = newFriendsWithLevels.Count + 1;
                _finalGameWindow.AddFriendBeaten(fr, pos, FriendBeatenReason.Levels); 
            }

            if(newFriendsWithScoreMedal.Count < friendsWithScoreMedal.Count)
            {
                var fr  = friendsWithScoreMedal[newFriendsWithScoreMedal.Count];
                var pos = newFriendsWithScoreMedal.Count + 1;
                _finalGameWindow.AddFriendBeaten(fr, pos, FriendBeatenReason.Medals);
            }

            // Leaderboards
            LeaderboardService.Instance.SubmitAllScores();


            // Final window with stats
            var info = new LevelCompleteInfo(_levelModel, _finesManager, awardedStars, isMedalAwarded);
            // The window is set up and shown before GiveAward, so the shown info is built from
            // values taken before the award is applied.
            _levelCompleteWindow.Setup(info);

            _lastDialog = _levelCompleteWindow;
            GE.UiSystem.ShowModal(_levelCompleteWindow);

            info.GiveAward();

            // The reported award leaves out the LOTD part, which is reported on its own, divided
            // by the store's coins multiplier.
            FuseEvents.RegisterSPLevelComplete(DataService.Instance.CurrentLevel, info.AwardTotal - info.AwardLOTD, true, info.CoinsCollected, awardedStars, info.FineTotal);
            DataService.Instance.GameStats.CoinsSpentOnFines += info.FineTotal;
            if(info.AwardLOTD > 0)
            {
                FuseEvents.RegisterDailyChallengeCompletion(DataService.Instance.CurrentLevel, info.AwardLOTD / DataService.Instance.Store.CoinsMultiplier);
                GCS.AchievementService.CheckAchievement(AchievementType.LevelOfTheDayCompleted, GCS.LevelOfThDayService.LevelsFinishedNum);
            }

            // Record stats
            DataService.Instance.GameStats.LevelsCompleted ++;
            DataService.Instance.GameStats.TotalLOTDBonus += info.AwardLOTD;

            // The LOTD flag is copied into _isLOTDFinished and then cleared, so NextLevel and the
            // notification prompt still know that this finish was LOTD.
            _isLOTDFinished = DataService.Instance.IsLOTDLevel;
            DataService.Instance.IsLOTDLevel = false;

            // Saved last, after every stat and level change above.
            DataService.Instance.SaveUserData("_OnLevelFinished");
        }

        private void _ShowFinalWindow()
        {
            GE.UiSystem.ShowModal(_finalGameWindow);
        }

        /// <summary>
        /// Hides the final queue and then finishes with one of three follow-ups. After an LOTD
        /// finish, when notification permission was never asked and is not granted, the asked flag
        /// is set first and the permission window opens. Otherwise, if the app still needs rating,
        /// the rate window opens. Otherwise the level-complete buttons appear right away; each
        /// window also shows them when it closes.
        /// </summary>
        private void _FinalQueueFinished(Window window)
        {
            GE.UiSystem.HideModal(_finalGameWindow);
            
            var cls = LocalNotifications.Instance;

            if(_isLOTDFinished && ! cls.DidAskNotificationPermission && ! cls.HasPermission)
            {
                cls.DidAskNotificationPermission = true;
                // Both windows open 250 ms later through the scheduler rather than in the same
                // call that hid the queue.
                GE.SchedulerService.CallAfter(TimeSpan.FromMilliseconds(250), _ShowLocalNotifsWindow);
            }
            else if(DataService.Instance.Preferences.IsNeedRateApp)
            {
                GE.SchedulerService.CallAfter(TimeSpan.FromMilliseconds(250), _ShowRateGameMenu);
            }
            else
                _levelCompleteWindow.ShowButtons();
        }

        private void _ShowLocalNotifsWindow()
        {
            var w = new NotifsWindow();
            w.AnyButtonClicked += _OnLocalNotifsWindowButtonClicked;
            GE.UiSystem.ShowModal(w);
        }

        private void _OnLocalNotifsWindowButtonClicked(YesNoMenuWindowWithCaution window)
        {
            GE.UiSystem.HideModal(window);

            _levelCompleteWindow.ShowButtons();
        }

        private void _ShowRateGameMenu()
        {
            var w = new RateGameMenu();
            w.WindowClosed += _RateGameMenuClosed;
            GE.UiSystem.ShowModal(w);
        }

        private void _RateGameMenuClosed(Window window)
        {
            var w = window as ClosableModalWindow;
            GE.UiSystem.HideModal(w);

            _levelCompleteWindow.ShowButtons();
        }

        /// <summary>
        /// Checks the level-count achievement and objective, then counts 5-star and completed night
        /// levels over all level data, not only this level, and passes each count to its
        /// achievement.
        /// </summary>
        private void _CheckLevelFinishingAchievs()
        {
            GCS.AchievementService.CheckAchievement(AchievementType.LevelsCompleted, DataService.Instance.Levels.CompletedLevelsNumber);
            GCS.ObjectiveService.CheckObjective    (ObjectiveType.LevelPassed,        DataService.Instance.Levels.CompletedLevelsNumber);

            // Counting total number of 5-star levels available (not necessarily the number of 5-star levels played)
            int count5StarLevels = 0;
            foreach(LevelData data in DataService.Instance.Levels.AllLevels)
            {
                if(data.Stars == 5)
                    count5StarLevels++;
            }
            GCS.AchievementService.CheckAchievement(AchievementType.FiveStarLevelsCompleted, count5StarLevels);

            // No collisions achievement
            if(! _isCollidedWithCarOnLevel && DataService.Instance.CurrentLevel > 100)
                GCS.AchievementService.CheckAchievement(AchievementType.HardLevelCompleted, 1);

            // All night levels achievement
            int nightLevelCompletedCount = 0;
            foreach(LevelData ld in DataService.Instance.Levels.AllLevels)
            {
                if(ld.IsCompleted && ld.IsNight)
                    nightLevelCompletedCount++;
            }
            GCS.AchievementService.CheckAchievement(AchievementType.NightLevelsFinished, nightLevelCompletedCount);
        }

        private void NextLevelButtonClicked(Window window)
        {
            // Hides the window only if it is the current modal, because this handler is shared by
            // the skip dialog, the level-lost dialog and the level-complete window.
            if(_gameRoot.GetModalWindow() == window)
                GE.UiSystem.HideModal(window);

            NextLevel();
        }

        /// <summary>
        /// Does nothing while the game is paused, so the pause menu cannot stack over another
        /// dialog. Otherwise the pause menu becomes the modal and _lastDialog before the game is
        /// paused.
        /// </summary>
        private void PauseButtonClicked(Window window)
        {
            if(_levelModel.IsPaused)
                return;

            _lastDialog = _gamePauseMenuWindow;
            GE.UiSystem.ShowModal(_gamePauseMenuWindow);
            PauseGame();
        }

        /// <summary>
        /// Acts on key release only and always reports the key as handled; clicking the button goes
        /// through PauseButtonClicked, including its paused check.
        /// </summary>
        bool _OnAndroidMenuKeyChanged(Keys key, bool isPressed)
        {
            if(! isPressed)
            {
                _pauseBtn.Click();
            }

            return true;
        }

        private void ContinueButtonClicked(GamePauseMenuWindow window)
        {
            GE.UiSystem.HideModal(window);
            ResumeGame();
        }

        /// <summary>
        /// Resets input so no held control stays active, stops the engine sound if a player car
        /// exists, then pauses the model.
        /// </summary>
        private void PauseGame()
        {
            _carInputController.Reset();

            if(_levelModel.CurrentPlayerCar != null)
                _levelModel.CurrentPlayerCar.StopEngineSound();

            _levelModel.Pause();
        }

        /// <summary>
        /// The pause menu is swapped for the restart confirmation; _lastDialog still points at the
        /// pause menu, so "No" returns there.
        /// </summary>
        private void ResetButtonClicked(GamePauseMenuWindow window)
        {
            GE.UiSystem.HideModal(window);
            GE.UiSystem.ShowModal(_restartDialog);
            PauseGame();
        }

        /// <summary>
        /// Hides the confirmation and shows _lastDialog again; PauseGame keeps the model paused.
        /// </summary>
        private void ResetBackButtonClicked(Window window)
        {
            GE.UiSystem.HideModal(_gameRoot.GetModalWindow());
            GE.UiSystem.ShowModal(_lastDialog);
            PauseGame();
        }

        private void SkipButtonClicked(Window window)
        {
            GE.UiSystem.HideModal(_gameRoot.GetModalWindow());
            GE.UiSystem.ShowModal(_skipDialog);
            PauseGame();
        }

        /// <summary>
        /// Hides the current modal and restarts; this handler serves both the restart confirmation
        /// and the level-lost dialog.
        /// </summary>
        private void ResetSureButtonClicked(Window window)
        {
            GE.UiSystem.HideModal(_gameRoot.GetModalWindow());
            RestartLevel();
        }

        private void ExitButtonClicked(GamePauseMenuWindow window)
        {
            GE.UiSystem.HideModal(window);
            GE.UiSystem.ShowModal(_exitDialog);
            PauseGame();
        }

        private void ExitBackButtonClicked(Window window)
        {
            GE.UiSystem.HideModal(_gameRoot.GetModalWindow());
            GE.UiSystem.ShowModal(_lastDialog);
            PauseGame();
        }

        /// <summary>
        /// Used by the exit confirmation, the level-lost dialog and the level-complete window; a
        /// modal is hidden only if one is present.
        /// </summary>
        private void ExitSureButtonClicked(Window window)
        {
            if(_gameRoot.GetModalWindow() != null)
                GE.UiSystem.HideModal(_gameRoot.GetModalWindow());

            ExitToMenu();
        }

        /// <summary>
        /// A "No" on skip returns to the pause menu directly rather than to _lastDialog.
        /// </summary>
        private void SkipBackButtonClicked(Window window)
        {
            GE.UiSystem.HideModal(_gameRoot.GetModalWindow());
            GE.UiSystem.ShowModal(_gamePauseMenuWindow);
            PauseGame();
        }

        private void CreateGameData() 
        {
            DataService.Instance.LoadLevelContent();
        }

        /// <summary>
        /// Mirrors a window horizontally in menu space: with a menu width of 800, a window at X 100
        /// and width 200 moves to X 500.
        /// </summary>
        private void FlipWindow(Window wnd)
        {
            float right =  wnd.X + wnd.Width;
            right = PlatformPreferences.MenuWidth - right;

            wnd.Position = new Vector2(right, wnd.Y);
        }

        private void LevelPackOpened(LevelPack lp)
        {
            _finalGameWindow.AddLevelPack(lp);
        }

        /// <summary>
        /// Handles store purchases that affect the running level; level and coin packs need no
        /// game-side action here. For golden car, life and magnifying glass the resume flag is
        /// cleared so a later failure does not resume again.
        /// </summary>
        public void PurchaseReceived(ProductId id)
        {
            switch(id)
            {
                case ProductId.GoldenCar:
                    // A golden car bought with no lives left also grants one life before resuming,
                    // so play can continue from the level-lost state.
                    _isNeedToResumeGameAfterPurchaseFailed = false;
                    if(_carLivesCount == 0)
                        AddLives(1);
                    ResumeGame();
                    break;

                case ProductId.Life:
                    _isNeedToResumeGameAfterPurchaseFailed = false;
                    LifeBought();
                    ResumeGame();
                    break;

                case ProductId.ThreeLives:
                    // ThreeLivesBought resumes on its own.
                    ThreeLivesBought();
                    break;

                case ProductId.MagnifyingGlassLocal:
                    _isNeedToResumeGameAfterPurchaseFailed = false;
                    _OnMagGlassUsed(true);
                    break;

                case ProductId.LevelPack1:
                case ProductId.LevelPack2:
                case ProductId.LevelPack3:
                case ProductId.CoinPack1:
                case ProductId.CoinPack2:
                case ProductId.CoinPack3:
                case ProductId.CoinPack4:
                    break;
            }
        }

        /// <summary>
        /// Shows a localised "Purchase error" alert for every listed error except None, then
        /// resumes play only if the purchase came from a flow that set the flag, clearing it first.
        /// </summary>
        private void StoreTransactionFailed(StoreError error)
        {
            switch(error)
            {
                case StoreError.ClientInvalid:
                case StoreError.PaymentInvalid:
                case StoreError.PaymentNotAllowed:
                case StoreError.ProductNotAvailable:
                case StoreError.Unknown:
                    PlatformCommandsService.Instance.ShowAlert(GE.LocalizationService.GetTranslation("Purchase error"), false);
                    break;
                case StoreError.None:
                    break;
            }

            if(_isNeedToResumeGameAfterPurchaseFailed)
            {
                _isNeedToResumeGameAfterPurchaseFailed = false;
                ResumeGame();
            }
        }

        /// <summary>
        /// Picks the next level number, then reloads this same controller through the loading
        /// controller after an ad; LeaveLevel is not called here, so it is left to the unload path.
        /// </summary>
        private void NextLevel()
        {
            // After the level of the day, continue from the first unpassed level
            if(_isLOTDFinished)
                DataService.Instance.CurrentLevel = GCS.LevelPackService.FirstUnpassedLevel;
            else
                DataService.Instance.CurrentLevel = GCS.LevelPackService.FindNextLevel();

            // Points the loading controller back at this controller so the new level is played by
            // the same instance.
            ParkingManiaGame.Instance.LoadingController.NextController = this;

            AdService.Instance.ShowAdThenChangeState(AdShowReason.NextLevel, ParkingManiaGame.Instance.LoadingController, true);
        }

        /// <summary>
        /// Counts the restart for the golden car offer, then leaves the level and this controller
        /// before handing over to the loading controller, which brings this instance back after an
        /// ad.
        /// </summary>
        private void RestartLevel()
        {
            // Only restarts of non-LOTD levels without the golden car are counted.
            if(! DataService.Instance.Store.GoldenCarBought && ! DataService.Instance.IsLOTDLevel)
                _crashesWithoutGoldenCarBoughtNum ++;

            LeaveLevel();
            Leave();

            ParkingManiaGame.Instance.LoadingController.NextController = this;

            AdService.Instance.ShowAdThenChangeState(AdShowReason.RestartLevel, ParkingManiaGame.Instance.LoadingController, false);
        }

        private void ExitToMenu()
        {
            // Tells the menu to open on the levels screen when the player returns from a level.
            DataService.Instance.IsNeedToShowLevelsMenu = true;

            ParkingManiaGame.Instance.LoadingController.NextController = ParkingManiaGame.Instance.MenuController;

            AdService.Instance.ShowAdThenChangeState(AdShowReason.ExitToMenu, ParkingManiaGame.Instance.LoadingController, true);
        }

        /// <summary>
        /// Ignores the camera position it is given and returns the eased position for the current
        /// game time. Progress is elapsed over duration, clamped to 0–1: 1 s into a 2 s animation
        /// gives 0.5, and 3 s in stays at 1, which holds the camera at the end point.
        /// </summary>
        private Vector2 _EaseInOutCameraCallback(Vector2 currentCameraPos)
        {
            var currentTime = ParkingManiaGame.Instance.GameTime.TotalGameTime;

            var progress = (float)((currentTime - _cameraAnimStartTime).TotalSeconds / _cameraAnimDuration.TotalSeconds);

            var cameraPos = Interpolation.EaseInOut(_cameraAnimStartPos, _cameraAnimEndPos, MathHelper.Clamp(progress, 0.0f, 1.0f));

            return cameraPos;
        }

        /// <summary>
        /// An unlocked achievement is submitted, shown as a hint during play and queued in the
        /// final window.
        /// </summary>
        private void AchievementUnlocked(Achievement achiev)
        {
            LeaderboardService.Instance.SubmitAchievement(achiev);

            var hint = Hint.CreateAchievementHint(achiev.Title);
            EnqueueHint(hint);
            _finalGameWindow.AddAchievement(achiev);
        }

        /// <summary>
        /// Pans the camera to the car the player moved to over 1.5 s, with the blocker up and the
        /// car disabled, then hands the camera back and re-enables the car. Nothing happens while
        /// the model tick count is zero, which covers the placement made before the first update.
        /// </summary>
        private void _OnPlayerMovedToCar()
        {
            if(_levelModel.ModelTicksCount == 0)
                return;

            GE.UiSystem.ShowModal(_blockerWnd);

            _levelModel.CurrentPlayerCar.IsEnabled = false;

            // Show camera animation
            _cameraController.CustomCameraCallback = _EaseInOutCameraCallback;

            var startCamPos = _levelModel.GameScene.Camera.Position;
            var endCamPos   = _levelModel.CurrentPlayerCar.Placement.Position;

            TimeSpan animationDuration = TimeSpan.FromSeconds(1.5);

            _cameraAnimStartTime = ParkingManiaGame.Instance.GameTime.TotalGameTime;
            _cameraAnimDuration  = animationDuration;

            _cameraAnimStartPos = startCamPos;
            _cameraAnimEndPos   = endCamPos;

            GE.SchedulerService.CallAfter(animationDuration, () =>
            {
                _cameraController.CustomCameraCallback = null;

                GE.UiSystem.HideModal(_blockerWnd);

                _levelModel.CurrentPlayerCar.IsEnabled = true;
            });
        }

        /// <summary>
        /// A collected bonus car adds one life, limited by the maximum.
        /// </summary>
        private void OnBonusCarCollected()
        {
            AddLives(1);
        }

        private void OnRanRedLight()
        {
            SoundService.Instance.PlaySound("moto2");
        }

        private void OnCarCollidedWithBounds()
        {
            SoundService.Instance.PlaySound("hit1");
            // Hitting the level bounds resets the standard throttle in the input controller and
            // plays a hit sound; no life or fine is handled here.
            _carInputController.ResetStandardThrottle();
        }

        /// <summary>
        /// The traffic car is stored before the crash sign opens; if the sign does not open because
        /// the game is paused, the stored car stays set until a later crash sign close or
        /// LeaveLevel.
        /// </summary>
        private void OnCarCollidedWithTrafficCar(Bunch trafficCar)
        {
            _trafficCarToRemoveAtEndOfCrashAnim = trafficCar;
            if(! _levelModel.IsPaused)
                SoundService.Instance.PlaySound("collision_2"); 
            
            _ShowCrashSign();
        }

        private void OnCarCollidedWithStationaryCar()
        {
            _isCollidedWithCarOnLevel = true;
            // The achievement is checked with the running stat for stationary-car collisions; this
            // method does not change that stat.
            GCS.AchievementService.CheckAchievement(AchievementType.CollideWithNonMovingCars, DataService.Instance.GameStats.StaticCarCollisions);
            _carInputController.ResetStandardThrottle();
            SoundService.Instance.PlaySound("collision_1");
        }

        /// <summary>
        /// Each fine first tries to take a life. The fine is forgiven if no life was taken, or if
        /// the remaining lives are still at least the default. With a default of 3: 4 lives drop to
        /// 3, and since 3 &gt;= 3 the fine is forgiven; 3 lives drop to 2, and the fine stands.
        /// </summary>
        private void _OnFineReceived(FineCause cause)
        {
            // Try to remove one live:
            bool isCarDamageFineApplied = TryRemoveLife();
            // Forgive the fine if lives count before taking it is greater than default number of lives:
            if( ! isCarDamageFineApplied || CarLivesCount >= DataService.Instance.DefaultCarLives)
                _finesManager.ForgiveFine(cause);

            // After car or traffic damage, MakeInvulnerable gets true only for car damage with
            // lives left; traffic damage or no lives left pass false.
            if((cause == FineCause.CarDamage || cause == FineCause.TrafficDamage))
            {
                bool makeInvulnerableForSomeTime = _carLivesCount > 0 && cause == FineCause.CarDamage;
                _levelModel.CurrentPlayerCar.MakeInvulnerable(makeInvulnerableForSomeTime);
            }
        }

        /// <summary>
        /// Limits the lives to add to the room left under the maximum: with a maximum of 5 and 4
        /// lives, adding 3 gives 1. It does nothing when the count is zero or negative or there is
        /// no room, and each life added forgives one pending fine.
        /// </summary>
        private void AddLives(int count)
        {
            count = MathHelper.Clamp(count, 0, DataService.Instance.MaximumCarLives - _carLivesCount);
            if(count <= 0)
                return;

            CarLivesCount += count;
            for(int i = 0; i < count; i ++)
                _finesManager.ForgiveAnyFine();
        }

        /// <summary>
        /// Plays the loss sound even when no life is taken, then returns whether a life was
        /// removed. It does nothing with zero lives, and it keeps the last life when the golden car
        /// is on the level.
        /// </summary>
        private bool TryRemoveLife()
        {
            SoundService.Instance.PlaySound("reslose");

            if(_carLivesCount >= 1)
            {
                // Crash with golden car should remove coins, not lives. 
                if(_carLivesCount == 1 && DataService.Instance.IsGoldenCarOnLevel)
                    return false;

                CarLivesCount --;

                // If first time losing the life (without buying another one)
                if(DataService.Instance.Preferences.IsFirstTimeLoosingLife && _carLivesCount < 5)
                {
                    DataService.Instance.Preferences.IsFirstTimeLoosingLife = false;
                    
                    _ShowBuyLifeHelp();
                }

                // Losing the last life crashes the level; the model's state change then brings up
                // the crash sign through LevelStateChangedHandler.
                if(_carLivesCount == 0)
                    _levelModel.CrashLevel();

                Vibrator.Instance.Vibrate();
                return true;
            }

            return false;
        }

        private void _ShowBuyLifeHelp()
        {
            PauseGame();

            // Placed at the HUD's buy-life button.
            var w = new BuyLifeHelpWindow(_hudBarWindow.BuyLifeButton);
            w.WindowClosed += _HideBuyLifeHelp;
            GE.UiSystem.ShowModal(w);
        }

        private void _HideBuyLifeHelp(Window window)
        {
            var w = window as BuyLifeHelpWindow;
            w.WindowClosed -= _HideBuyLifeHelp;

            GE.UiSystem.HideModal(w);
            w = null;

            // Closing this help grants a life through LifeBought, which also counts it as bought
            // in this level, and then resumes play.
            LifeBought();

            ResumeGame();
        }

        /// <summary>
        /// A watched ad adds one life and passes false to MakeInvulnerable on the player car if
        /// there is one. If the level-lost or buy-life dialog is the current modal it is hidden and
        /// play resumes; otherwise the game's pause state is left as it is.
        /// </summary>
        private void _OnSupersonicAdWatched()
        {
            AddLives(1);

            var resumeNeeded = false;
            if(GE.UiSystem.CurrentRoot.IsModalWindow(_levelLostDialog))
            {
                GE.UiSystem.HideModal(_levelLostDialog);
                resumeNeeded = true;
            }
            else if(GE.UiSystem.CurrentRoot.IsModalWindow(_buyLifeDialog))
            {
                GE.UiSystem.HideModal(_buyLifeDialog);
                resumeNeeded = true;
            }

            if(_levelModel.CurrentPlayerCar != null)
                _levelModel.CurrentPlayerCar.MakeInvulnerable(false);

            if(resumeNeeded)
                ResumeGame();
        }

        /// <summary>
        /// When the game is deactivated during active play, the pause menu is opened through the
        /// same path as the button, with a null window.
        /// </summary>
        private void _OnGameDeactivated(Object sender, EventArgs e)
        {
            if(_levelModel.State == LevelState.Active)
                PauseButtonClicked(null);
        }

        /// <summary>
        /// On key press only, toggles the flipped-controls preference and has the input controller
        /// apply it at once; the release is ignored but still reported as handled.
        /// </summary>
        private bool _FlipControls(Keys key, bool isPressed)
        {
            if(! isPressed)
                return true;

            var p = DataService.Instance.Preferences;
            p.ControlsFlipped = ! p.ControlsFlipped;

            _carInputController.ApplyPreferences();

            return true;
        }
    }
}

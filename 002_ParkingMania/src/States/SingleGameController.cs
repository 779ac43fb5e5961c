/*
 * Runs one parking level as a game-state controller. OnLoad builds the atlases, dialogs, HUD and
 * car input controller once, OnEnter starts a level through EnterLevel when none is active, and
 * OnUpdate advances car input and the level model each frame, then runs any deferred actions.
 * EnterLevel and LeaveLevel are a matched pair that subscribe and unsubscribe the model, dialog
 * and service events, so a handler added in one needs its twin in the other. Pauses and resumes go
 * through PauseGame and ResumeGame around each modal, camera pan and store call. Lives sit in
 * _carLivesCount; fines, bonus cars, purchases, free lives and rewarded ads change it, and
 * reaching zero crashes the level.
 */
using System;
using Ixrivan.Engine;
using Ixrivan.Engine.Animation;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Services;
using Ixrivan.Engine.Services.Controller;
using Ixrivan.Engine.Services.Input;
using Ixrivan.Engine.Services.Render2D;
using Ixrivan.Engine.Tools;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using ParkingMania.Gui.Hints;
using ParkingMania.Menu.GameWindows;
using ParkingMania.Menu.MenuWindows;
using ParkingMania.Model;
using ParkingMania.Parts;
using ParkingMania.Services;
using ParkingMania.Services.Controls;
using ParkingMania.Services.Data;
using ParkingMania.Services.GameContent;
using ParkingMania.Services.Leaderboards;
using ParkingMania.Services.Particles;
using ParkingMania.Services.Store;
using ParkingMania.States.Game;
using ParkingMania.Utils;

using Ixrivan.Engine.Components;
using System.Linq;
using System.Collections.Generic;
using ParkingMania.Services.Ads;
using SoundService = ParkingMania.Services.SoundService;

namespace ParkingMania.States
{
    /// <summary>
    /// Created once with the controller name "game". Its level objects are rebuilt on every
    /// EnterLevel, while windows, dialogs and the car input controller live from OnLoad to
    /// OnUnload.
    /// </summary>
    public class SingleGameController : Controller
    {
        #region Variables
        private Ixrivan.Engine.Gui.RootWindow _gameRoot;
        private LevelModel _levelModel;
        private GameHudBarWindow _hudBarWindow;

        private InputHandler _keyHandlerMenu;

        private CarInputController _carInputController;
        private CameraController _cameraController;
        /// <summary>
        /// Created with the controller, not per level. EnterLevel calls Init with each new level
        /// model and LeaveLevel disposes it, so the same instance serves successive levels.
        /// </summary>
        private FinesManager _finesManager = new FinesManager();
        /// <summary>
        /// These four fields are read by _EaseInOutCameraCallback each frame while it is the
        /// camera's custom callback. Both the magnifier pan and the move-to-car pan overwrite them
        /// before installing the callback.
        /// </summary>
        private TimeSpan _cameraAnimStartTime;
        private TimeSpan _cameraAnimDuration;
        private Vector2 _cameraAnimStartPos;
        private Vector2 _cameraAnimEndPos;
        /// <summary>
        /// Set per parking by _OnBeforeCarParked's random roll. While true, a car switch is
        /// postponed through _isNeedChangeCar until the ticket's flight ends.
        /// </summary>
        private bool _isNeedToShowTicket = false;
        private bool _isNeedChangeCar = false;
        private FlyingTicket _flyingTicket;
        /// <summary>
        /// Percent chance that a parked car drops a ticket. It is reset to MIN at level start and
        /// grows by STEP on each parking up to MAX, so the rolls run 10, 15, 20, 20 and so on.
        /// </summary>
        private int _ticketDropChance;
        private const int TICKET_DROP_CHANCE_STEP = 5;
        private const int MAX_TICKET_DROP_CHANCE = 20;
        private const int MIN_TICKET_DROP_CHANCE = 10;
        private bool _isRankAdvanced;
        /// <summary>
        /// Holds the traffic car hit in the last crash until the crash sign closes, so the car
        /// stays in the scene during the animation and is removed afterwards.
        /// </summary>
        private Bunch _trafficCarToRemoveAtEndOfCrashAnim;

        /// <summary>
        /// Set on any stationary-car collision and cleared when the level state returns to None. It
        /// gates the hard-level achievement in _CheckLevelFinishingAchievs.
        /// </summary>
        private bool _isCollidedWithCarOnLevel;

        //Dialogs
        private GamePauseMenuWindow _gamePauseMenuWindow;
        private LevelCompleteWindow _levelCompleteWindow;
        private LevelLostMenuWindow _levelLostDialog;
        /// <summary>
        /// The dialog to return to when a restart or exit confirmation is declined. It is set when
        /// the pause menu, level-lost or level-complete dialog is shown and cleared by ResumeGame.
        /// </summary>
        private Window _lastDialog;
        /// <summary>
        /// Full-screen, input-swallowing modal, sized to the menu area and hidden at creation. It
        /// is shown as a modal during camera pans and ticket flights so the player cannot act until
        /// they end.
        /// </summary>
        private Ixrivan.Engine.Gui.Window _blockerWnd;

        private int _carLivesCount;
        private const int EXTRA_LIVES_COUNT = 3;

        /// <summary>
        /// Set before a payment request whose failure should let play continue.
        /// StoreTransactionFailed resumes only when it is set, and a successful Life or magnifier
        /// purchase clears it.
        /// </summary>
        private bool _isNeedToResumeGameAfterPurchaseFailed;

        private HintsWindow _hintsWindow;

        private InfoWindowsQueue _finalGameWindow;

        /// <summary>
        /// One-shot request for ResumeGame to hide the current modal on the game root. It is set
        /// when a purchase or reward arrives while a dialog is still open.
        /// </summary>
        private bool _isNeedToHideModal;
        /// <summary>
        /// Captured in _OnLevelFinished before the level-of-the-day flag is cleared. It steers
        /// NextLevel to the first unpassed level and allows the notification-permission prompt.
        /// </summary>
        private bool _isLOTDFinished;

        private YesNoMenuWindowWithCaution _restartDialog;
        private YesNoMenuWindowWithCaution _exitDialog;
        private YesNoMenuWindowWithCaution _skipDialog;
        private BuyLifesDialog _buyLifeDialog;
        private BuyLifesDialog _buyThreeLifesDialog;
        private FreeLivesSpendWindow _freeLivesSpendWindow;

        /// <summary>
        /// Snapshot of the rank when the level starts. _OnLevelFinished compares it by reference to
        /// the current rank to detect an advance.
        /// </summary>
        private Rank _rankAtTheBeginning;

        private CrashSignWindow _crashSignWnd;

        private ParticlesSparks _particlesSparks;

        private WeatherForecast _weatherForecast;
        private Weather _weather;

        private MagGlassHandler _magGlassHandler;
        #endregion

        /// <summary>
        /// All life changes go through this property so the HUD refreshes. The HUD reads the raw
        /// field through the lambda given in CreateGameHud, and the null check covers writes made
        /// before the HUD exists or after unload.
        /// </summary>
        private int CarLivesCount
        {
            get { return _carLivesCount; }
            set
            {
                _carLivesCount = value;
                if (_hudBarWindow != null)
                {
                    _hudBarWindow.Update();
                }
            }
        }

        /// <summary>
        /// Callbacks to run once, after the car input and level model have updated in the current
        /// frame. LevelFinished uses it so the result screens are built outside the StateChanged
        /// handler.
        /// </summary>
        private List<Action> _postUpdateActions = new List<Action>();

        private ILogger _logger;

        public SingleGameController()
            : base("game")
        {
            _logger = LoggingService.GetLogger<SingleGameController>();
        }
        #region Controller Callbacks
        /// <summary>
        /// The creation order matters. The dialogs must exist before EnterLevel wires their events,
        /// and the HUD must exist before the car input controller, because the controller is placed
        /// from the pause button's corner and the bar height.
        /// </summary>
        protected override bool OnLoad()
        {
            _logger.Log("OnLoad started");

            // Forces a collection before the level's assets load.
            GC.Collect();

            ParkingMania.Services.Data.Sounds.PreloadGameSounds();

            GE.AtlasManager.LoadAtlas("content/atlases/game_common_atlas.xml");
            GE.AtlasManager.LoadAtlas("content/atlases/gameatlas.xml");

            _gameRoot = new RootWindow("game");
            _gameRoot.Size = PlatformPreferences.MenuSize;
            var animations = AnimationXmlLoader.Load("content/gui/gameanimations.xml");
            GE.AnimationStorage.AddRange(animations);

            _levelModel = new LevelModel();
            CreateGameData();
            CreatePauseMenu();
            CreateRestartDialog();
            CreateExitDialog();
            CreateSkipDialog();
            CreateLevelLostDialog();

            CreateCrashDialog();

            CreateBuyLivesDialogs();
            CreateGameHud();

            var bgButtonPos = new Vector2(_hudBarWindow.PauseButton.Right, _hudBarWindow.PauseButton.Bottom);
            _carInputController = new CarInputController(_levelModel, _gameRoot, bgButtonPos, _hudBarWindow.Bar.Height);

            // The car input controller adds its windows to the game root, so the HUD is raised
            // afterwards to stay above them.
            _hudBarWindow.BringToFront();

            StoreService.Instance.PurchaseReceived += PurchaseReceived;
            StoreService.Instance.OnTransactionFailed += StoreTransactionFailed;

            ParkingManiaGame.Instance.Deactivated += _OnGameDeactivated;

            // Wires the platform Help key to the pause flow for the whole lifetime of the
            // controller. OnUnload removes it through the returned handler.
            _keyHandlerMenu = GE.InputService.AddHandler("Game_Android_Menu_key", Keys.Help, _OnAndroidMenuKeyChanged);

            GCS.DailyTasksService.DailyTaskProgressed += _OnDailyTaskProgressed;

            UpdateGameHud();

            _weatherForecast = new WeatherForecast();

            _magGlassHandler = new MagGlassHandler();
            _magGlassHandler.MagGlassUsed += _OnMagGlassUsed;
            _magGlassHandler.BuyMagGlass += _OnBuyMagGlass;

            _logger.Log("OnLoad finished");

            return true;
        }

        /// <summary>
        /// LeaveLevel runs first, while the level model, dialogs and car input controller still
        /// exist, because it unsubscribes from all of them. Only then are the shared windows,
        /// atlases, sounds and images released.
        /// </summary>
        protected override void OnUnload()
        {
            _logger.Log("OnUnload started");

            LeaveLevel();

            _carInputController.Dispose();
            _carInputController = null;

            GE.AtlasManager.UnloadAtlas("content/atlases/game_common_atlas.xml");
            GE.AtlasManager.UnloadAtlas("content/atlases/gameatlas.xml");

            GE.UiXmlLoader.ClearTemplates();
            GE.AnimationManager.StopAllAnimations();

            _crashSignWnd.WindowClosed -= _OnCrashSignWindowClosed;
            _crashSignWnd = null;

            ParkingManiaGame.Instance.Deactivated -= _OnGameDeactivated;

            StoreService.Instance.OnTransactionFailed -= StoreTransactionFailed;
            StoreService.Instance.PurchaseReceived -= PurchaseReceived;

            GE.InputService.RemoveHandler(_keyHandlerMenu);
            GCS.DailyTasksService.DailyTaskProgressed -= _OnDailyTaskProgressed;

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
            _freeLivesSpendWindow = null;


            _gameRoot = null;

            // Clears the level content that CreateGameData loaded in OnLoad.
            DataService.Instance.LevelContent.Clear();
            _postUpdateActions.Clear();
            _levelModel = null;

            _magGlassHandler.MagGlassUsed -= _OnMagGlassUsed;
            _magGlassHandler.BuyMagGlass -= _OnBuyMagGlass;
            _magGlassHandler.Dispose();
            _magGlassHandler = null;

            SoundService.Instance.UnloadAll();
            GE.ImageManager.UnloadAll();

            _logger.Log("OnUnload finished");
        }

        /// <summary>
        /// Wires a fresh level. It creates the per-level windows, subscribes every dialog, HUD,
        /// model and service event, and sets lives to the maximum before the model's Init so the
        /// HUD starts full. It then runs first-level or level-of-the-day help, generates weather
        /// and registers the flip-controls key. LeaveLevel undoes each subscription here, with the
        /// level-complete window's handlers going away with the window itself.
        /// </summary>
        private void EnterLevel()
        {
            _logger.Log("EnterLevel");

            // The hints window shows hints only while the player's current car has an enabled
            // Vehicle part, so hints stay hidden while the car is disabled during the move-to-car
            // pan.
            _hintsWindow = new HintsWindow(() =>
            {
                return _levelModel.CurrentPlayerCarBunch.GetPart<Parts.Vehicle>().IsEnabled;
            });
            _gameRoot.AddChild(_hintsWindow);

            _finalGameWindow = new InfoWindowsQueue("gameFinalQueue");
            _finalGameWindow.WindowClosed += _FinalQueueFinished;

            _levelCompleteWindow = new LevelCompleteWindow();
            _levelCompleteWindow.AnimationsFinished += () =>
            {
                _ShowFinalWindow();
            };
            // The level-complete window is shared by several flows, so each button routes to the
            // same handlers as the pause and level-lost dialogs.
            _levelCompleteWindow.WindowClosed += w => GE.UiSystem.HideModal(w);
            _levelCompleteWindow.MenuButtonClicked += ExitSureButtonClicked;
            _levelCompleteWindow.RestartButtonClicked += a => RestartLevel();
            _levelCompleteWindow.NextButtonClicked += NextLevelButtonClicked;

            _restartDialog.YesClicked += ResetSureButtonClicked;
            _restartDialog.NoClicked += ResetBackButtonClicked;
            _exitDialog.YesClicked += ExitSureButtonClicked;
            _exitDialog.NoClicked += ExitBackButtonClicked;
            // Confirming a skip loads the next level exactly like the level-complete Next button.
            _skipDialog.YesClicked += NextLevelButtonClicked;
            _skipDialog.NoClicked += SkipBackButtonClicked;

            _hudBarWindow.BuyLivesButtonClicked += OnHudBarBuyLivesButtonClicked;
            _hudBarWindow.PauseButtonClicked += _OnPauseButtonClicked;
            _carInputController.MagGlassButtonClicked += _OnMagGlassButtonClicked;

            _gamePauseMenuWindow.ResumeClicked += ContinueButtonClicked;
            _gamePauseMenuWindow.RestartClicked += ResetButtonClicked;
            _gamePauseMenuWindow.MenuClicked += ExitButtonClicked;

            _levelLostDialog.SkipClicked += NextLevelButtonClicked;
            _levelLostDialog.RestartClicked += ResetSureButtonClicked;
            _levelLostDialog.MenuClicked += ExitSureButtonClicked;
            _levelLostDialog.BuyLivesClicked += BuyThreeLivesButtonClicked;
            _levelLostDialog.BuyOneLifeClicked += _OnLevelLostBuyOneLifeClicked;

            _carInputController.IsActive = true;

            _levelModel.NewObjective += OnNewObjective;
            _levelModel.ObjectiveComplete += OnObjectiveComplete;

            _finesManager.Init(_levelModel);
            _finesManager.FineReceived += _OnFineReceived;

            _levelModel.BonusCollected += OnBonusCollected;
            _levelModel.StateChanged += LevelStateChangedHandler;
            _levelModel.PlayerMovedToCar += _OnPlayerMovedToCar;
            _levelModel.BonusCarCollected += OnBonusCarCollected;
            _levelModel.BeforeCarParked += _OnBeforeCarParked;
            _levelModel.AfterCarParked += _OnAfterCarParked;
            _levelModel.RanRedLight += OnRanRedLight;
            _levelModel.CarCollidedWithBounds += OnCarCollidedWithBounds;
            _levelModel.CarCollidedWithStationaryCar += OnCarCollidedWithStationaryCar;
            _levelModel.CarCollidedWithTrafficCar += OnCarCollidedWithTrafficCar;

            GCS.AchievementService.AchievementUnlocked += _OnAchievementUnlocked;

            PlayMusic();

            // Done before the model's Init so any fine or HUD update during initialisation sees a
            // full set of lives.
            CarLivesCount = DataService.Instance.MaximumCarLives;
            _levelModel.Init(_carInputController);

            _flyingTicket = new FlyingTicket();
            _flyingTicket.Init();
            _flyingTicket.FlightFinished += _OnFlightFinished;

            _ticketDropChance = MIN_TICKET_DROP_CHANCE;

            _carInputController.Reset();
            _levelModel.Resume();

            _levelModel.CurrentPlayerCar.IsEnabled = true;

            _cameraController = new CameraController(_levelModel);

            _rankAtTheBeginning = GCS.RankService.CurrentRank;

            // On level 1, the game is resumed first so that _ShowHelpMenu's pause and its later
            // ResumeGame pair up cleanly around the help modal.
            if (DataService.Instance.CurrentLevel == 1)
            {
                ResumeGame();
                _ShowHelpMenu();
            }

            // Clearing the preference before showing the help means it appears only on the first
            // level-of-the-day launch, even if the help is interrupted.
            if (DataService.Instance.IsLOTDLevel && DataService.Instance.Preferences.IsFirstLaunchLOTD)
            {
                DataService.Instance.Preferences.IsFirstLaunchLOTD = false;
                _ShowLOTDHelp();
            }

            DataService.Instance.GameStats.LevelsPlayed++;

            _particlesSparks = new ParticlesSparks();
            _particlesSparks.Init(_levelModel);

            _weatherForecast.Generate();
            _weather = _weatherForecast.GetWeather();
            _weather.Init(_levelModel);

            _isLOTDFinished = false;

            // Registered under a name rather than a handler reference, so LeaveLevel can remove it
            // with the same string.
            GE.InputService.AddHandler("flipControls", Keys.F, _FlipControls);

            _logger.Log("EnterLevel done");
        }

        /// <summary>
        /// Mirror of EnterLevel. The guard on LevelState.None makes a repeat call do nothing once
        /// the level has been left, which matters because RestartLevel and OnUnload both call it.
        /// </summary>
        private void LeaveLevel()
        {
            if (_levelModel.State == LevelState.None)
            {
                return;
            }
            _logger.Log("LeaveLevel");
            GE.InputService.RemoveHandler("flipControls");

            _particlesSparks.Dispose();
            _particlesSparks = null;

            _weather.Dispose();
            _weather = null;

            _finesManager.Dispose();

            _finalGameWindow.WindowClosed -= _FinalQueueFinished;
            _finalGameWindow = null;

            // Stops a running crash-sign animation and drops the pending traffic car, so a crash
            // from the old level cannot remove a car or change lives in the next one.
            _crashSignWnd.Stop();
            _trafficCarToRemoveAtEndOfCrashAnim = null;

            _levelModel.NewObjective -= OnNewObjective;
            _levelModel.ObjectiveComplete -= OnObjectiveComplete;
            _levelModel.BonusCollected -= OnBonusCollected;
            _levelModel.StateChanged -= LevelStateChangedHandler;
            _levelModel.PlayerMovedToCar -= _OnPlayerMovedToCar;
            _levelModel.BonusCarCollected -= OnBonusCarCollected;
            _levelModel.BeforeCarParked -= _OnBeforeCarParked;
            _levelModel.AfterCarParked -= _OnAfterCarParked;
            _levelModel.RanRedLight -= OnRanRedLight;
            _levelModel.CarCollidedWithBounds -= OnCarCollidedWithBounds;
            _levelModel.CarCollidedWithStationaryCar -= OnCarCollidedWithStationaryCar;
            _levelModel.CarCollidedWithTrafficCar -= OnCarCollidedWithTrafficCar;

            _levelModel.Dispose();
            _carInputController.IsActive = false;
            _cameraController.Dispose();
            _cameraController = null;

            _restartDialog.YesClicked -= ResetSureButtonClicked;
            _restartDialog.NoClicked -= ResetBackButtonClicked;
            _exitDialog.YesClicked -= ExitSureButtonClicked;
            _exitDialog.NoClicked -= ExitBackButtonClicked;
            _skipDialog.YesClicked -= NextLevelButtonClicked;
            _skipDialog.NoClicked -= SkipBackButtonClicked;

            _hudBarWindow.BuyLivesButtonClicked -= OnHudBarBuyLivesButtonClicked;
            _hudBarWindow.PauseButtonClicked -= _OnPauseButtonClicked;
            _carInputController.MagGlassButtonClicked -= _OnMagGlassButtonClicked;

            _gamePauseMenuWindow.ResumeClicked -= ContinueButtonClicked;
            _gamePauseMenuWindow.RestartClicked -= ResetButtonClicked;
            _gamePauseMenuWindow.MenuClicked -= ExitButtonClicked;

            _levelLostDialog.SkipClicked -= NextLevelButtonClicked;
            _levelLostDialog.RestartClicked -= ResetSureButtonClicked;
            _levelLostDialog.MenuClicked -= ExitSureButtonClicked;
            _levelLostDialog.BuyLivesClicked -= BuyThreeLivesButtonClicked;
            _levelLostDialog.BuyOneLifeClicked -= _OnLevelLostBuyOneLifeClicked;

            GCS.AchievementService.AchievementUnlocked -= _OnAchievementUnlocked;

            _flyingTicket.Dispose();
            // The flight-finished handler is detached after Dispose. If disposing raises that
            // event, _OnFlightFinished still runs once.
            _flyingTicket.FlightFinished -= _OnFlightFinished;
            _flyingTicket = null;

            _isNeedChangeCar = false;
            _isNeedToShowTicket = false;

            _hintsWindow.Dispose();
            _hintsWindow.Parent = null;
            _hintsWindow = null;

            _levelCompleteWindow = null;

            // Discards daily-task progress counted during this level. A completed level has
            // already reported through OnLevelCompleted.
            GCS.DailyTasksService.WipeProgressOnLevel();

            SoundService.Instance.StopAll();

            _logger.Log("LeaveLevel done");
        }

        /// <summary>
        /// The root is attached on every enter. A new level starts only when the model is in state
        /// None, which is the case after OnLoad or after LeaveLevel, so re-entering a live level
        /// keeps its state.
        /// </summary>
        protected override void OnEnter()
        {
            GE.UiSystem.AddRoot(_gameRoot);
            if (_levelModel.State == LevelState.None)
            {
                EnterLevel();
            }
        }

        protected override void OnLeave()
        {
            GE.UiSystem.RemoveRoot(_gameRoot);
        }

        /// <summary>
        /// While paused the car input controller receives zero elapsed time, so input-driven motion
        /// stops, but the model still gets the real game time and decides for itself what pausing
        /// means. Deferred actions run after both updates and the list is then cleared, so an
        /// action added during this pass runs in the same frame.
        /// </summary>
        protected override void OnUpdate(GameTime gameTime)
        {
            _carInputController.Update((_levelModel.IsPaused) ? TimeSpan.Zero : gameTime.ElapsedGameTime);
            _levelModel.Update(gameTime);

            _postUpdateActions.ForEach(a => a());
            _postUpdateActions.Clear();
        }

        protected override void OnRender(GameTime gameTime)
        {
        }

        #endregion
        #region Crasher Callbacks

        #endregion
        #region ServiceCreators

        /// <summary>
        /// The HUD reads lives through a lambda over the raw field and the camera through a lambda,
        /// so it always shows current values without holding the scene. Sending it to the back is
        /// undone later in OnLoad by BringToFront.
        /// </summary>
        private void CreateGameHud()
        {
            _hudBarWindow = new GameHudBarWindow(_gameRoot, () => _carLivesCount, _levelModel, () => _levelModel.GameScene.Camera);
            _hudBarWindow.SendToBack();

            _blockerWnd = new Window("_blockerWnd");
            _blockerWnd.Size = new Vector2(PlatformPreferences.MenuWidth, PlatformPreferences.MenuHeight);
            _blockerWnd.Hide();
        }

        private void CreatePauseMenu()
        {
            _gamePauseMenuWindow = new GamePauseMenuWindow();
        }

        private void CreateRestartDialog()
        {
            _restartDialog = MenuPresets.CreateRestartDialog();
        }

        private void CreateLevelLostDialog()
        {
            _levelLostDialog = new LevelLostMenuWindow();
        }

        private void CreateExitDialog()
        {
            _exitDialog = MenuPresets.CreateExitDialog();
        }

        private void CreateSkipDialog()
        {
            _skipDialog = MenuPresets.CreateSkipDialog();
        }

        private void CreateCrashDialog()
        {
            _crashSignWnd = new CrashSignWindow();
            _crashSignWnd.WindowClosed += _OnCrashSignWindowClosed;
        }

        /// <summary>
        /// Runs only when the game is not already paused and the sign is not already shown, so a
        /// traffic crash and a Crash state change in the same moment show one sign. Input is
        /// disabled and reset before pausing so no held control continues when play resumes.
        /// </summary>
        private void _ShowCrashSign()
        {
            if (!_levelModel.IsPaused && _crashSignWnd.Parent == null)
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
        /// The crash sign's close decides what happens next. After a traffic crash the hit car is
        /// removed and the player car gets MakeInvulnerable(true); otherwise
        /// MakeInvulnerable(false). With no lives left the level-lost dialog becomes the modal and
        /// play stays paused; otherwise the game resumes.
        /// </summary>
        private void _OnCrashSignWindowClosed(Window window)
        {
            _carInputController.IsActive = true;
            if (_trafficCarToRemoveAtEndOfCrashAnim != null)
            {
                _levelModel.TrafficService.RemoveCar(_trafficCarToRemoveAtEndOfCrashAnim);
                _trafficCarToRemoveAtEndOfCrashAnim = null;
                _levelModel.CurrentPlayerCar.MakeInvulnerable(true);
            }
            else
            {
                _levelModel.CurrentPlayerCar.MakeInvulnerable(false);
            }
            _crashSignWnd.Hide();
            _crashSignWnd.Parent = null;

            if (_carLivesCount == 0)
            {
                _lastDialog = _levelLostDialog;
                GE.UiSystem.ShowModal(_levelLostDialog);
            }
            else
            {
                ResumeGame();
            }
        }

        /// <summary>
        /// The one-life dialog also offers a rewarded ad; the three-lives dialog offers only
        /// purchase or cancel.
        /// </summary>
        private void CreateBuyLivesDialogs()
        {
            _buyLifeDialog = MenuPresets.CreateBuyOneLiveDialog();
            _buyLifeDialog.YesClicked += BuyLifeDialogYesClicked;
            _buyLifeDialog.NoClicked += BuyLifeDialogNoClicked;
            _buyLifeDialog.AdsClicked += _OnBuyLifeDialogAdsClicked;

            _buyThreeLifesDialog = MenuPresets.CreateBuyThreeLifesDialog();
            _buyThreeLifesDialog.YesClicked += BuyThreeLivesYesButtonClicked;
            _buyThreeLifesDialog.NoClicked += BuyThreeLivesNoButtonClicked;

            _freeLivesSpendWindow = new FreeLivesSpendWindow();
            _freeLivesSpendWindow.WindowClosed += _OnFreeLivesSpendWindowClosed;
        }
        #endregion
        #region GameController Logic
        private void UpdateGameHud()
        {
            _hudBarWindow.Update();
        }

        private void PlayMusic()
        {
        }

        /// <summary>
        /// Pauses behind a modal HelpWindow; _HideHelpMenu detaches itself, hides the modal and
        /// resumes.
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
            hw.HelpWindowClosed -= _HideHelpMenu;
            GE.UiSystem.HideModal(hw);
            hw = null;
            ResumeGame();
        }

        /// <summary>
        /// The level-of-the-day help is a chain: golden-car help, then magnifier help, then a live
        /// magnifier pan that shows the player the feature in action.
        /// </summary>
        private void _ShowLOTDHelp()
        {
            _ShowGoldenCarHelp();
        }

        private void _ShowGoldenCarHelp()
        {
            PauseGame();
            var hw = new GoldenCarHelpWindow(_hudBarWindow.GoldenCarImagePosition);
            hw.WindowClosed += _HideGoldenCarHelp;
            GE.UiSystem.ShowModal(hw);
        }

        /// <summary>
        /// Resumes before starting the next help window, which pauses again, so each help window
        /// owns one pause and resume pair.
        /// </summary>
        private void _HideGoldenCarHelp(Window window)
        {
            var hw = window as GoldenCarHelpWindow;
            hw.WindowClosed -= _HideGoldenCarHelp;
            GE.UiSystem.HideModal(hw);
            ResumeGame();
            _ShowMagGlassHelp();
        }

        private void _ShowMagGlassHelp()
        {
            PauseGame();
            var helpWindow = new MagnifyingGlassHelpMenu(_carInputController.MagGlassBtn.Position);
            helpWindow.WindowClosed += _HideMagGlassHelp;
            GE.UiSystem.ShowModal(helpWindow);
        }

        private void _HideMagGlassHelp(Window window)
        {
            var helpWindow = window as MagnifyingGlassHelpMenu;
            helpWindow.WindowClosed -= _HideMagGlassHelp;
            GE.UiSystem.HideModal(helpWindow);
            ResumeGame();
            _UseMagGlass();
        }

        /// <summary>
        /// Pauses first, then lets the magnifier handler decide. It either raises MagGlassUsed,
        /// which resumes and pans when used, or BuyMagGlass to start a purchase.
        /// </summary>
        private void _OnMagGlassButtonClicked(Window window)
        {
            PauseGame();
            _magGlassHandler.Handle();
        }

        private void _OnMagGlassUsed(bool isUsed)
        {
            ResumeGame();
            if (isUsed)
            {
                _UseMagGlass();
            }
        }

        /// <summary>
        /// The flag lets a failed or refused purchase resume play; a successful one arrives in
        /// PurchaseReceived as MagnifyingGlassLocal and is treated as a used magnifier.
        /// </summary>
        private void _OnBuyMagGlass()
        {
            _isNeedToResumeGameAfterPurchaseFailed = true;
            StoreService.Instance.RequestLocalPayment(ProductId.MagnifyingGlassLocal);
        }

        /// <summary>
        /// Pans the camera to the nearest visible money bonus and back, with the game paused and
        /// the blocker modal shown throughout. The outward pan takes 2 s, the camera holds 2 s, and
        /// the second scheduled call fires at 4 s to start the 2 s return. The final call at 6 s
        /// removes the custom camera callback, hides the blocker and resumes. When no target exists
        /// nothing is paused, so the caller's resume stands.
        /// </summary>
        private void _UseMagGlass()
        {
            var target = _FindNearestBonus();
            if (target == null)
            {
                return;
            }

            PauseGame();
            GE.UiSystem.ShowModal(_blockerWnd);

            _cameraController.CustomCameraCallback = _EaseInOutCameraCallback;

            var animStart = _levelModel.GameScene.Camera.Position;
            var animEnd = target.Position;
            var ANIM_DURATION = TimeSpan.FromSeconds(2d);
            var ANIM_STAY_TIME = TimeSpan.FromSeconds(2d);

            _cameraAnimStartTime = ParkingManiaGame.Instance.GameTime.TotalGameTime;
            _cameraAnimDuration = ANIM_DURATION;
            _cameraAnimStartPos = animStart;
            _cameraAnimEndPos = animEnd;

            // The return pan reuses the same callback by swapping start and end and restarting the
            // clock, so the camera eases back from the bonus to where it began.
            GE.SchedulerService.CallAfter(ANIM_DURATION + ANIM_STAY_TIME, () =>
            {
                _cameraAnimStartTime = ParkingManiaGame.Instance.GameTime.TotalGameTime;
                _cameraAnimDuration = ANIM_DURATION;
                _cameraAnimStartPos = animEnd;
                _cameraAnimEndPos = animStart;

                GE.SchedulerService.CallAfter(ANIM_DURATION, () =>
                {
                    _cameraController.CustomCameraCallback = null;
                    GE.UiSystem.HideModal(_blockerWnd);
                    ResumeGame();
                });
            });
        }

        private BonusVisual _FindNearestBonus()
        {
            // Only bonuses carrying a BonusVisual part can be targeted, since the position and
            // visibility come from that part.
            var bonuses = _levelModel.Bonuses.Where(b => b.GetPart(typeof(BonusVisual)) != null).
                Select(b => b.GetPart<BonusVisual>()).ToList();
            if (bonuses.Count == 0)
            {
                return null;
            }

            BonusVisual nearestBonus = null;
            float nearestBonusDistance = 0f;

            // The first visible money bonus found seeds the distance bound.
            foreach (var bonus in bonuses)
            {
                if (bonus.IsBonusMoney && bonus.IsVisible)
                {
                    nearestBonusDistance = (bonus.Position - _levelModel.GameScene.Camera.Position).Length();
                    break;
                }
            }

            // A closer visible money bonus replaces the current choice. If no visible money bonus
            // exists, the result stays null and the magnifier does nothing.
            foreach (var bonus in bonuses)
            {
                if (bonus.IsBonusMoney && bonus.IsVisible)
                {
                    var distance = (bonus.Position - _levelModel.GameScene.Camera.Position).Length();
                    // Using <= means that, among bonuses at equal distance, the last one in list
                    // order wins.
                    if (distance <= nearestBonusDistance)
                    {
                        nearestBonusDistance = distance;
                        nearestBonus = bonus;
                    }
                }
            }

            return nearestBonus;
        }

        /// <summary>
        /// Free lives are spent before any store purchase is offered. With enough free lives the
        /// count is deducted at once and the spend window confirms it; otherwise the given buy
        /// dialog is shown. For example, with 2 free lives, a request for 3 shows the three-lives
        /// dialog and deducts nothing.
        /// </summary>
        private void _TrySpendFreeLives(Window buyLivesDlg, int count)
        {
            if (DataService.Instance.FreeLivesCount >= count)
            {
                DataService.Instance.FreeLivesCount -= count;
                _freeLivesSpendWindow.Setup(count);
                GE.UiSystem.ShowModal(_freeLivesSpendWindow);
            }
            else
            {
                GE.UiSystem.ShowModal(buyLivesDlg);
            }
        }

        /// <summary>
        /// The spend window's count picks the grant path, so one life goes through LifeBought and
        /// any other count through ThreeLivesBought. The game resumes here in both cases, which
        /// also covers a level-lost dialog still on screen only when ThreeLivesBought has flagged
        /// it for hiding.
        /// </summary>
        private void _OnFreeLivesSpendWindowClosed(Window window)
        {
            GE.UiSystem.HideModal(_freeLivesSpendWindow);
            if (_freeLivesSpendWindow.LivesCount == 1)
            {
                LifeBought();
            }
            else
            {
                ThreeLivesBought();
            }

            ResumeGame();
        }

        private void BuyThreeLivesButtonClicked(Window window)
        {
            _TrySpendFreeLives(_buyThreeLifesDialog, EXTRA_LIVES_COUNT);
        }

        private void _OnLevelLostBuyOneLifeClicked(Window window)
        {
            _WatchAdForLife();
        }

        /// <summary>
        /// Only hides the dialog and requests payment; the lives arrive later through
        /// PurchaseReceived, and a failure does not resume, because this path starts from the
        /// level-lost dialog.
        /// </summary>
        private void BuyThreeLivesYesButtonClicked(Window window)
        {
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
        /// Adds lives through AddLives, so the count is capped at the maximum, and reports 3 to
        /// daily tasks regardless of the cap. It then flags the open modal, typically the
        /// level-lost dialog, to be hidden by ResumeGame.
        /// </summary>
        private void ThreeLivesBought()
        {
            AddLives(3);
            GCS.DailyTasksService.OnLivesBought(3);
            if (_levelModel.CurrentPlayerCar != null)
            {
                _levelModel.CurrentPlayerCar.MakeInvulnerable(false);
            }

            _isNeedToHideModal = true;
            ResumeGame();
        }

        /// <summary>
        /// Pauses before any dialog appears; each dialog path then resumes on close, cancel,
        /// purchase or failure.
        /// </summary>
        private void OnHudBarBuyLivesButtonClicked()
        {
            PauseGame();

            _TrySpendFreeLives(_buyLifeDialog, 1);
        }

        private void BuyLifeDialogYesClicked(Window window)
        {
            GE.UiSystem.HideModal(window);
            _isNeedToResumeGameAfterPurchaseFailed = true;
            BuyLife();
        }

        private void BuyLifeDialogNoClicked(Window window)
        {
            GE.UiSystem.HideModal(window);
            ResumeGame();
        }

        private void _OnBuyLifeDialogAdsClicked(Window window)
        {
            _WatchAdForLife();
        }

        /// <summary>
        /// The life is granted only when the ad reports it was watched to the end; an ad closed
        /// early gives nothing and leaves the current dialog open.
        /// </summary>
        private void _WatchAdForLife()
        {
            AdHandler.ShowAdRewarded(AdZone.Rewarded, (zone, tillTheEnd) =>
            {
                if (tillTheEnd)
                {
                    _OnRewardedVideoWatched();
                }
            });
        }

        private void BuyLife()
        {
            StoreService.Instance.RequestLocalPayment(ProductId.Life);
        }

        /// <summary>
        /// Called for store purchases, free-life spends and the buy-life help.
        /// MakeInvulnerable(false) is guarded because the player may be between cars.
        /// </summary>
        private void LifeBought()
        {
            AddLives(1);
            GCS.DailyTasksService.OnLivesBought(1);
            if (_levelModel.CurrentPlayerCar != null)
            {
                _levelModel.CurrentPlayerCar.MakeInvulnerable(false);
            }
        }

        /// <summary>
        /// Both objective handlers refresh the pause menu's objective list. A new objective is only
        /// queued as a hint, while a completed one is queued and shown at once.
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

        private void _OnDailyTaskProgressed(DailyTask task)
        {
            EnqueueHintAndShow(Hint.CreateProgressHint(task));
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
        /// The lifetime coin stat is incremented before the achievement check so the check sees the
        /// new total. Daily tasks get the coins taken on this level, total minus left, e.g. 12
        /// total with 9 left reports 3.
        /// </summary>
        private void OnBonusCollected()
        {
            GCS.AchievementService.CheckAchievement(AchievementType.CoinsCollected, ++DataService.Instance.GameStats.CoinsCollected);
            GCS.DailyTasksService.OnCoinsCollected(_levelModel.CoinsTotalCount - _levelModel.CoinsLeftCount);
        }

        /// <summary>
        /// Hides the modal on the game root only when a purchase or reward path asked for it, so an
        /// ordinary resume after a dialog's own HideModal does not close a second window. Clearing
        /// _lastDialog ends any back-navigation target, and the engine sound restarts before the
        /// model resumes.
        /// </summary>
        private void ResumeGame()
        {
            _logger.Log("Resume game");
            if (_gameRoot.GetModalWindow(false) != null && _isNeedToHideModal)
            {
                GE.UiSystem.HideModal(_gameRoot.GetModalWindow(false));
                _isNeedToHideModal = false;
            }

            _lastDialog = null;
            if (_levelModel.CurrentPlayerCar != null)
            {
                _levelModel.CurrentPlayerCar.PlayEngineSound();
            }
            _levelModel.Resume();
        }

        private void LevelStateChangedHandler(LevelState oldState, LevelState newState)
        {
            switch (newState)
            {
                case LevelState.Crash:
                    LevelCrashed();
                    break;
                case LevelState.Finished:
                    LevelFinished();
                    break;
                // Returning to None means a level has ended or not yet started, so the collision
                // flag for the hard-level achievement is reset.
                case LevelState.None:
                    _isCollidedWithCarOnLevel = false;
                    break;
            }
        }

        /// <summary>
        /// The collision sound plays only when the game is running. The crash sign is still
        /// requested, and _ShowCrashSign applies its own paused check.
        /// </summary>
        private void LevelCrashed()
        {
            if (!_levelModel.IsPaused)
            {
                SoundService.Instance.PlaySound("collision_2", false);
            }
            _ShowCrashSign();
        }

        /// <summary>
        /// Pauses immediately but defers the result work to after the frame's update, so scoring
        /// and saving never run inside the model's StateChanged dispatch.
        /// </summary>
        private void LevelFinished()
        {
            PauseGame();
            _postUpdateActions.Add(_OnLevelFinished);
        }

        /// <summary>
        /// Builds the result of a finished level. Stars and the medal depend on the model and the
        /// lives left, and they are stored before the achievements and leaderboard scores that read
        /// them. The complete window is set up and shown before GiveAward applies the rewards. The
        /// level-of-the-day flag is copied into _isLOTDFinished before it is cleared, and user data
        /// is saved last so it includes every counter changed above.
        /// </summary>
        private void _OnLevelFinished()
        {
            int stars = LevelFinishUtils.GetParkingStarsCount(_levelModel, _carLivesCount);
            bool isMedal = LevelFinishUtils.IsMedalAwarded(_levelModel, _carLivesCount);

            DataService.Instance.Levels.AddOneLevel(new LevelData(DataService.Instance.CurrentLevel, stars, isMedal));
            _CheckLevelFinishingAchievs();

            // RankService is expected to return a new object when the rank changes, so a reference
            // comparison detects an advance since the level began.
            _isRankAdvanced = !ReferenceEquals(GCS.RankService.CurrentRank, _rankAtTheBeginning);
            if (_isRankAdvanced)
            {
                _finalGameWindow.AddRankAdvance(_rankAtTheBeginning, GCS.RankService.CurrentRank);
                GCS.AchievementService.CheckAchievement(AchievementType.RankEarned, GCS.RankService.CurrentRank.RankNum);
            }
            GCS.ObjectiveService.CheckObjective(ObjectiveType.RankEarned, GCS.RankService.CurrentRank.RankNum);

            LeaderboardService.Instance.SubmitAllScores();

            var levelInfo = new LevelCompleteInfo(_levelModel, _finesManager, stars, isMedal);
            GCS.DailyTasksService.OnLevelCompleted(levelInfo);

            _levelCompleteWindow.Setup(levelInfo);
            // Assigns _lastDialog in the same expression so that declining a later confirmation
            // can return to this window.
            GE.UiSystem.ShowModal(_lastDialog = _levelCompleteWindow);

            levelInfo.GiveAward();
            DataService.Instance.GameStats.CoinsSpentOnFines += levelInfo.FineTotal;

            if (levelInfo.AwardLOTD > 0)
            {
                GCS.AchievementService.CheckAchievement(AchievementType.LevelOfTheDayCompleted, GCS.LevelOfThDayService.LevelsFinishedNum);
            }

            DataService.Instance.GameStats.LevelsCompleted++;
            DataService.Instance.GameStats.TotalLOTDBonus += levelInfo.AwardLOTD;

            _isLOTDFinished = DataService.Instance.IsLOTDLevel;
            DataService.Instance.IsLOTDLevel = false;
            DataService.Instance.SaveUserData("_OnLevelFinished");
        }

        private void _ShowFinalWindow()
        {
            GE.UiSystem.ShowModal(_finalGameWindow);
        }

        /// <summary>
        /// Runs after the queued rank and achievement windows close. At most one follow-up appears,
        /// each after 250 ms: the notification-permission prompt only after a level-of-the-day win
        /// when permission was never asked and is not held, otherwise the rate prompt if wanted.
        /// Every path ends by revealing the level-complete window's buttons.
        /// </summary>
        private void _FinalQueueFinished(Window window)
        {
            GE.UiSystem.HideModal(_finalGameWindow);

            var ln = LocalNotifications.Instance;
            if (_isLOTDFinished && !ln.DidAskNotificationPermission && !ln.HasPermission)
            {
                // Marked as asked before the window shows, so the prompt appears at most once even
                // if it is dismissed without an answer.
                ln.DidAskNotificationPermission = true;
                GE.SchedulerService.CallAfter(TimeSpan.FromMilliseconds(250d), _ShowLocalNotifsWindow);
            }
            else if (DataService.Instance.Preferences.IsNeedRateApp)
            {
                GE.SchedulerService.CallAfter(TimeSpan.FromMilliseconds(250d), _ShowRateGameMenu);
            }
            else
            {
                _levelCompleteWindow.ShowButtons();
            }
        }

        private void _ShowLocalNotifsWindow()
        {
            var window = new NotifsWindow();
            window.AnyButtonClicked += _OnLocalNotifsWindowButtonClicked;
            GE.UiSystem.ShowModal(window);
        }

        private void _OnLocalNotifsWindowButtonClicked(YesNoMenuWindowWithCaution window)
        {
            GE.UiSystem.HideModal(window);
            _levelCompleteWindow.ShowButtons();
        }

        private void _ShowRateGameMenu()
        {
            var menu = new RateGameMenu();
            menu.WindowClosed += _RateGameMenuClosed;
            GE.UiSystem.ShowModal(menu);
        }

        private void _RateGameMenuClosed(Window window)
        {
            var menu = window as RateGameMenu;
            GE.UiSystem.HideModal(menu);
            _levelCompleteWindow.ShowButtons();
        }

        /// <summary>
        /// Recounts from all stored level data on each finish rather than tracking increments, so
        /// the achievement values always match saved progress. The hard-level achievement needs a
        /// level number above 100 with no stationary-car collision on it.
        /// </summary>
        private void _CheckLevelFinishingAchievs()
        {
            GCS.AchievementService.CheckAchievement(AchievementType.LevelsCompleted, DataService.Instance.Levels.CompletedLevelsNumber);
            GCS.ObjectiveService.CheckObjective(ObjectiveType.LevelPassed, DataService.Instance.Levels.CompletedLevelsNumber);

            int num = 0;
            foreach (var data in DataService.Instance.Levels.AllLevels)
            {
                if (data.Stars == 5)
                {
                    num++;
                }
            }
            GCS.AchievementService.CheckAchievement(AchievementType.FiveStarLevelsCompleted, num);

            if (!_isCollidedWithCarOnLevel && DataService.Instance.CurrentLevel > 100)
            {
                GCS.AchievementService.CheckAchievement(AchievementType.HardLevelCompleted, 1);
            }

            num = 0;
            foreach(var data in DataService.Instance.Levels.AllLevels)
            {
                if (data.IsCompleted && data.IsNight)
                {
                    num++;
                }
            }
            GCS.AchievementService.CheckAchievement(AchievementType.NightLevelsFinished, num);
        }

        /// <summary>
        /// Shared by the level-complete Next button, the skip confirmation and the level-lost Skip
        /// button. The window is hidden only if it is still the top modal on the game root, so a
        /// window already closed is not hidden twice.
        /// </summary>
        private void NextLevelButtonClicked(Window window)
        {
            if (_gameRoot.GetModalWindow(false) == window)
            {
                GE.UiSystem.HideModal(window);
            }
            NextLevel();
        }

        /// <summary>
        /// Ignored while already paused, which keeps the pause menu from opening over another
        /// dialog or over a camera pan.
        /// </summary>
        private void _OnPauseButtonClicked()
        {
            if (_levelModel.IsPaused)
            {
                return;
            }

            _lastDialog = _gamePauseMenuWindow;
            GE.UiSystem.ShowModal(_gamePauseMenuWindow);

            PauseGame();
        }

        /// <summary>
        /// Acts on key release only and always reports the key as handled.
        /// </summary>
        private bool _OnAndroidMenuKeyChanged(Keys key, bool isPressed)
        {
            if (!isPressed)
            {
                _OnPauseButtonClicked();
            }
            return true;
        }

        private void ContinueButtonClicked(GamePauseMenuWindow window)
        {
            GE.UiSystem.HideModal(window);
            ResumeGame();
        }

        /// <summary>
        /// Input is reset first so any held steering or throttle is dropped, and the engine sound
        /// stops before the model pauses. The null check covers moments with no current player car.
        /// </summary>
        private void PauseGame()
        {
            _logger.Log("Pause game");
            _carInputController.Reset();
            if (_levelModel.CurrentPlayerCar != null)
            {
                _levelModel.CurrentPlayerCar.StopEngineSound();
            }
            _levelModel.Pause();
        }

        /// <summary>
        /// The pause menu is replaced by the restart confirmation. PauseGame is called again even
        /// though play is already paused, to keep input reset.
        /// </summary>
        private void ResetButtonClicked(GamePauseMenuWindow window)
        {
            GE.UiSystem.HideModal(window);
            GE.UiSystem.ShowModal(_restartDialog);

            PauseGame();
        }

        /// <summary>
        /// Declining the confirmation closes it and reopens the dialog that led to it, held in
        /// _lastDialog.
        /// </summary>
        private void ResetBackButtonClicked(Window window)
        {
            GE.UiSystem.HideModal(_gameRoot.GetModalWindow(false));
            GE.UiSystem.ShowModal(_lastDialog);

            PauseGame();
        }

        private void SkipButtonClicked(Window window)
        {
            GE.UiSystem.HideModal(_gameRoot.GetModalWindow(false));
            GE.UiSystem.ShowModal(_skipDialog);

            PauseGame();
        }

        private void ResetSureButtonClicked(Window window)
        {
            GE.UiSystem.HideModal(_gameRoot.GetModalWindow(false));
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
            GE.UiSystem.HideModal(_gameRoot.GetModalWindow(false));
            GE.UiSystem.ShowModal(_lastDialog);

            PauseGame();
        }

        /// <summary>
        /// Shared by the exit confirmation, the level-complete Menu button and the level-lost Menu
        /// button, so the current modal is hidden only when one exists.
        /// </summary>
        private void ExitSureButtonClicked(Window window)
        {
            if (_gameRoot.GetModalWindow(false) != null)
            {
                GE.UiSystem.HideModal(_gameRoot.GetModalWindow(false));
            }
            ExitToMenu();
        }

        /// <summary>
        /// The skip confirmation always returns to the pause menu rather than to _lastDialog.
        /// </summary>
        private void SkipBackButtonClicked(Window window)
        {
            GE.UiSystem.HideModal(_gameRoot.GetModalWindow(false));
            GE.UiSystem.ShowModal(_gamePauseMenuWindow);

            PauseGame();
        }

        private void CreateGameData()
        {
            DataService.Instance.LoadLevelContent();
        }

        private void FlipWindow(Window wnd)
        {
            var x = wnd.X + wnd.Width;
            x = PlatformPreferences.MenuWidth - x;
            wnd.Position = new Vector2(x, wnd.Y);
        }


        /// <summary>
        /// Store success handler. A single life resumes play directly, three lives resume through
        /// ThreeLivesBought, and the magnifier purchase acts as a used magnifier, which resumes and
        /// pans. The flag is cleared only where it was set, so a later failure does not resume a
        /// second time.
        /// </summary>
        public void PurchaseReceived(ProductId id)
        {
            switch (id)
            {
                case ProductId.Life:
                    _isNeedToResumeGameAfterPurchaseFailed = false;
                    LifeBought();
                    ResumeGame();
                    break;
                case ProductId.ThreeLives:
                    ThreeLivesBought();
                    break;
                case ProductId.MagnifyingGlassLocal:
                    _isNeedToResumeGameAfterPurchaseFailed = false;
                    _OnMagGlassUsed(true);
                    break;
            }
        }

        /// <summary>
        /// The listed errors show a localized alert; other StoreError values show nothing. In
        /// either case play resumes only if the request that failed had asked for it.
        /// </summary>
        private void StoreTransactionFailed(StoreError error)
        {
            switch (error)
            {
                case StoreError.ClientInvalid:
                case StoreError.PaymentInvalid:
                case StoreError.PaymentNotAllowed:
                case StoreError.ProductNotAvailable:
                case StoreError.Unknown:
                    PlatformCommandsService.Instance.ShowAlert(GE.LocalizationService.GetTranslation("Purchase error"), false);
                    break;
            }

            if (_isNeedToResumeGameAfterPurchaseFailed)
            {
                _isNeedToResumeGameAfterPurchaseFailed = false;
                ResumeGame();
            }
        }

        /// <summary>
        /// After a level-of-the-day win the player goes back to the first unpassed campaign level;
        /// otherwise to the next level from the levels service. The loading controller's target is
        /// set before the ad so the scheduled change goes back into this controller.
        /// </summary>
        private void NextLevel()
        {
            if (_isLOTDFinished)
            {
                DataService.Instance.CurrentLevel = GCS.LevelsService.FirstUnpassedLevel;
            }
            else
            {
                DataService.Instance.CurrentLevel = GCS.LevelsService.FindNextLevel();
            }
            ParkingManiaGame.Instance.LoadingController.NextController = this;

            AdHandler.ShowAd(() => GE.ControllerService.ScheduleChange(ParkingManiaGame.Instance.LoadingController));
        }

        /// <summary>
        /// Everything runs inside the ad callback, so the old level stays intact until the ad ends.
        /// The level is left and the controller left explicitly, which makes OnEnter see state None
        /// and start the level again after loading.
        /// </summary>
        private void RestartLevel()
        {
            AdHandler.ShowAd(() =>
            {
                LeaveLevel();
                Leave();
                ParkingManiaGame.Instance.LoadingController.NextController = this;
                GE.ControllerService.ScheduleChange(ParkingManiaGame.Instance.LoadingController, false);
            });
        }

        /// <summary>
        /// Sets a flag for the menu to open on the level list, then loads the menu controller
        /// through the loading screen after an ad.
        /// </summary>
        private void ExitToMenu()
        {
            DataService.Instance.IsNeedToShowLevelsMenu = true;
            ParkingManiaGame.Instance.LoadingController.NextController = ParkingManiaGame.Instance.MenuController;

            AdHandler.ShowAd(() => GE.ControllerService.ScheduleChange(ParkingManiaGame.Instance.LoadingController));
        }

        /// <summary>
        /// Each unlock is both hinted during play and added to the final queue shown after the
        /// level-complete animations.
        /// </summary>
        private void _OnAchievementUnlocked(Achievement achiev)
        {
            var hint = Hint.CreateAchievementHint(achiev.Title);
            EnqueueHint(hint);

            _finalGameWindow.AddAchievement(achiev);
        }

        /// <summary>
        /// Ignores the camera's current position and eases from the stored start to the stored end
        /// by elapsed time. For example, 1 s into a 2 s pan gives phase 0.5, and the clamp holds
        /// the camera at the end once the time passes the duration.
        /// </summary>
        private Vector2 _EaseInOutCameraCallback(Vector2 currentCameraPos)
        {
            var animPhase = (float) ((ParkingManiaGame.Instance.GameTime.TotalGameTime - _cameraAnimStartTime).TotalSeconds /
                                    _cameraAnimDuration.TotalSeconds);
            return Interpolation.EaseInOut(_cameraAnimStartPos, _cameraAnimEndPos, MathHelper.Clamp(animPhase, 0f, 1f));
        }

        /// <summary>
        /// When a ticket is about to fly, the switch is postponed and the camera frozen;
        /// _OnFlightFinished calls back here when it lands. Otherwise, once the model has ticked at
        /// least once, the camera pans for 1.5 s to the new car with the car disabled and the
        /// blocker shown. A move made before the first tick jumps without a pan.
        /// </summary>
        private void _OnPlayerMovedToCar()
        {
            if (_isNeedToShowTicket)
            {
                _isNeedChangeCar = true;
                _cameraController.IsFreezed = true;
            }
            else if (_levelModel.ModelTicksCount != 0)
            {
                GE.UiSystem.ShowModal(_blockerWnd);

                _levelModel.CurrentPlayerCar.IsEnabled = false;

                _cameraController.CustomCameraCallback = _EaseInOutCameraCallback;

                var duration = TimeSpan.FromSeconds(1.5d);
                _cameraAnimStartTime = ParkingManiaGame.Instance.GameTime.TotalGameTime;
                _cameraAnimDuration = duration;
                _cameraAnimStartPos = _levelModel.GameScene.Camera.Position;
                _cameraAnimEndPos = _levelModel.CurrentPlayerCar.Placement.Position;

                GE.SchedulerService.CallAfter(duration, () =>
                {
                    _cameraController.CustomCameraCallback = null;
                    GE.UiSystem.HideModal(_blockerWnd);

                    _levelModel.CurrentPlayerCar.IsEnabled = true;
                });
            }
        }

        /// <summary>
        /// Rolls for a ticket before parking completes, then raises the chance for the next
        /// parking. The ticket is always placed at the car, but it only flies when the roll
        /// succeeded.
        /// </summary>
        private void _OnBeforeCarParked(Vehicle car)
        {
            _isNeedToShowTicket = Rand.Next(100) < _ticketDropChance;
            _ticketDropChance += TICKET_DROP_CHANCE_STEP;
            if (_ticketDropChance > MAX_TICKET_DROP_CHANCE)
            {
                _ticketDropChance = MAX_TICKET_DROP_CHANCE;
            }

            _flyingTicket.Setup(car.Placement.Position);
            GCS.DailyTasksService.OnCarParked(car.CarData);
        }

        /// <summary>
        /// The blocker stays up until the flight ends, so no input reaches the level during the
        /// ticket animation.
        /// </summary>
        private void _OnAfterCarParked()
        {
            if (_isNeedToShowTicket)
            {
                GE.UiSystem.ShowModal(_blockerWnd);
                _flyingTicket.StartFlying();
            }
        }

        /// <summary>
        /// Clearing the ticket flag before replaying a deferred car switch is needed, because
        /// _OnPlayerMovedToCar would otherwise postpone it again.
        /// </summary>
        private void _OnFlightFinished()
        {
            _isNeedToShowTicket = false;
            _cameraController.IsFreezed = false;
            GE.UiSystem.HideModal(_blockerWnd);

            if (_isNeedChangeCar)
            {
                _isNeedChangeCar = false;
                _OnPlayerMovedToCar();
            }
        }

        private void OnBonusCarCollected()
        {
            AddLives(1);
        }

        #region Crashes

        private void OnRanRedLight()
        {
            SoundService.Instance.PlaySound("moto2", false);
        }

        /// <summary>
        /// Hitting level bounds resets throttle and plays a sound but costs no life here; any fine
        /// arrives separately through _OnFineReceived.
        /// </summary>
        private void OnCarCollidedWithBounds()
        {
            SoundService.Instance.PlaySound("hit1", false);
            _carInputController.ResetStandardThrottle();
        }

        /// <summary>
        /// Stores the hit car so _OnCrashSignWindowClosed can remove it after the sign's animation.
        /// </summary>
        private void OnCarCollidedWithTrafficCar(Bunch trafficCar)
        {
            _trafficCarToRemoveAtEndOfCrashAnim = trafficCar;
            if (!_levelModel.IsPaused)
            {
                SoundService.Instance.PlaySound("collision_2", false);
            }
            _ShowCrashSign();
        }

        /// <summary>
        /// The achievement reads the stored collision count as it stands; this method does not
        /// increment it.
        /// </summary>
        private void OnCarCollidedWithStationaryCar()
        {
            _isCollidedWithCarOnLevel = true;
            GCS.AchievementService.CheckAchievement(AchievementType.CollideWithNonMovingCars, DataService.Instance.GameStats.StaticCarCollisions);
            _carInputController.ResetStandardThrottle();
            SoundService.Instance.PlaySound("collision_1", false);
        }
        #endregion

        /// <summary>
        /// A fine is forgiven when no life could be taken, or when the player still has at least
        /// the default number of lives after losing one. For example, if the default were 5, going
        /// from 6 to 5 lives costs a life but no fine. Car and traffic damage make the car
        /// invulnerable, blinking only for car damage while lives remain.
        /// </summary>
        private void _OnFineReceived(FineCause cause)
        {
            if (!TryRemoveLife() || CarLivesCount >= DataService.Instance.DefaultCarLives)
            {
                _finesManager.ForgiveFine(cause);
            }
            if (cause == FineCause.CarDamage || cause == FineCause.TrafficDamage)
            {
                bool makeBlinking = _carLivesCount > 0 && cause == FineCause.CarDamage;
                _levelModel.CurrentPlayerCar.MakeInvulnerable(makeBlinking);
            }
        }

        /// <summary>
        /// Clamps the gain to the room left under the maximum. With a maximum of 5 and 4 lives,
        /// adding 3 adds only 1, and with no room it returns without changes. One pending fine is
        /// forgiven for each life actually added.
        /// </summary>
        private void AddLives(int count)
        {
            count = MathHelper.Clamp(count, 0, DataService.Instance.MaximumCarLives - _carLivesCount);
            if (count <= 0)
            {
                return;
            }
            CarLivesCount += count;
            for (int i = 0; i < count; i++)
            {
                _finesManager.ForgiveAnyFine();
            }
        }

        /// <summary>
        /// The life-lost sound plays on every call, even when no life is taken. With a golden car
        /// on the level the last life cannot be taken, and the false result makes the caller
        /// forgive the fine. Dropping to zero crashes the level through the model, and the state
        /// change then leads to the crash sign and the level-lost dialog.
        /// </summary>
        private bool TryRemoveLife()
        {
            SoundService.Instance.PlaySound("reslose", false);
            if (_carLivesCount >= 1)
            {
                if (_carLivesCount == 1 && DataService.Instance.IsGoldenCarOnLevel)
                {
                    return false;
                }
                CarLivesCount--;

                // Shown once, the first time the count drops below 5. Closing it goes through
                // _HideBuyLifeHelp, which grants one life back.
                if (DataService.Instance.Preferences.IsFirstTimeLoosingLife && _carLivesCount < 5)
                {
                    DataService.Instance.Preferences.IsFirstTimeLoosingLife = false;
                    _ShowBuyLifeHelp();
                }

                if (_carLivesCount == 0)
                {
                    _levelModel.CrashLevel();
                }
                Vibrator.Instance.Vibrate();

                return true;
            }
            return false;
        }

        private void _ShowBuyLifeHelp()
        {
            PauseGame();
            var helpWindow = new BuyLifeHelpWindow(_hudBarWindow.BuyLifeButton.Position);
            helpWindow.WindowClosed += _HideBuyLifeHelp;
            GE.UiSystem.ShowModal(helpWindow);
        }

        private void _HideBuyLifeHelp(Window window)
        {
            var helpWindow = window as BuyLifeHelpWindow;
            helpWindow.WindowClosed -= _HideBuyLifeHelp;
            GE.UiSystem.HideModal(helpWindow);
            LifeBought();
            ResumeGame();
        }

        /// <summary>
        /// The life is added before anything else, so a level-lost dialog being closed leaves the
        /// player with a life. Play resumes, and the open dialog is hidden, only when the
        /// level-lost or buy-life dialog is the modal; from elsewhere the reward only adds the
        /// life.
        /// </summary>
        private void _OnRewardedVideoWatched()
        {
            AddLives(1);

            bool isNeedResumeGame = false;
            if (_gameRoot.IsModalWindow(_levelLostDialog) || _gameRoot.IsModalWindow(_buyLifeDialog))
            {
                _isNeedToHideModal = true;
                isNeedResumeGame = true;
            }

            if (_levelModel.CurrentPlayerCar != null)
            {
                _levelModel.CurrentPlayerCar.MakeInvulnerable(false);
            }

            if (isNeedResumeGame)
            {
                ResumeGame();
            }
        }

        /// <summary>
        /// Losing focus opens the pause menu only during active play, so the finish, crash or lost
        /// screens are not covered by it.
        /// </summary>
        private void _OnGameDeactivated(object sender, EventArgs e)
        {
            if (_levelModel.State == LevelState.Active)
            {
                _OnPauseButtonClicked();
            }
        }

        /// <summary>
        /// Acts on key press, toggling the saved controls-flip preference and reapplying it to the
        /// car input controller at once.
        /// </summary>
        private bool _FlipControls(Keys key, bool isPressed)
        {
            if (!isPressed)
            {
                return true;
            }

            var prefs = DataService.Instance.Preferences;
            prefs.ControlsFlipped = !prefs.ControlsFlipped;
            _carInputController.ApplyPreferences();
            return true;
        }
        #endregion
    }
}

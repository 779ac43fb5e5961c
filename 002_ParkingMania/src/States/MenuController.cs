/*
 * Runs the menu state. On load it builds every menu window under one root, wires their navigation
 * events and keeps a stack of windows whose top entry is the one on screen. Next pushes a window
 * and Back pops one, so the main menu pushed at load sits at the bottom. Enter, leave and update
 * forward to each window in list order. One-time start-of-session work waits until a frame has
 * rendered: render sets a flag that a later update checks. Starting a level and changing the
 * locale both go through the loading controller.
 */
using System;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Services.Localization;
using Ixrivan.Engine.Tools;
using Microsoft.Xna.Framework;
using Ixrivan.Engine.Services.Controller;
using ParkingMania.Menu.MenuWindows;
using ParkingMania.Services;
using Ixrivan.Engine;
using System.Diagnostics;
using ParkingMania.Services.Leaderboards;
using System.Threading.Tasks;
using Ixrivan.Engine.Animation;
using System.Collections.Generic;
using ParkingMania.Menu.Blockers;
using ParkingMania.Services.Store;
using ParkingMania.Services.Ads;
using ParkingMania.Services.Synchronization;
using ParkingMania.Services.Data;

namespace ParkingMania.States
{
    public class MenuController : Controller
    {
        /// <summary>
        /// Parent of every menu window; it is added to the UI system on enter and removed on leave.
        /// </summary>
        RootWindow _root;
        /// <summary>
        /// The top entry is the visible window; Back pops and then peeks, so it needs at least two
        /// entries.
        /// </summary>
        Stack <Window> _wndStack;
        /// <summary>
        /// Every window in creation order; loading, entering, leaving, updating and unloading all
        /// walk this list.
        /// </summary>
        List <MenuWindow> _menuWnds;

        MainMenuWindow _mainMenuWindow;
        LevelsMenuWindow _levelsMenuWnd;
        ControlsMenuWindow _controlsMenuWnd;
        LanguageMenuWindow _languageMenuWnd;
        CreditsMenuWindow _creditsMenuWnd;
        BankMenuWindow _bankMenuWnd;
        StoreMenuWindow _storeMenuWnd;
        StatsMenuWindow _statsMenuWnd;
		OptionsMenuWindow _optionsMenuWindow;

        /// <summary>
        /// Set by OnRender; together with the next flag it makes the post-render action run once
        /// per load.
        /// </summary>
        bool _didRender = false;
        bool _needPerformFirstRenderAction = false;
        /// <summary>
        /// Set only by the field initializer and cleared after first use, so the modal, sign-in and
        /// ad steps run on the first load of this instance only.
        /// </summary>
        bool _isFirstRenderAndFirstLoad = true;

        /// <summary>
        /// Mirrors the base controller's IsEntered, so it is true only while this state is active.
        /// </summary>
        public bool CanChangeFacebookProfileData
        {
            get { return IsEntered; }
        }

        /// <summary>
        /// Creates empty collections so the fields are not null before the first load; OnLoad
        /// replaces them with fresh ones.
        /// </summary>
        public MenuController ()
            : base ("menu")
        {
            _wndStack = new Stack<Window>();
            _menuWnds = new List<MenuWindow> ();
        }
        
        /// <summary>
        /// Returns false as soon as any window fails its own load, leaving the stack, sync, event
        /// hooks and music unset.
        /// </summary>
        protected override bool OnLoad ()
        {
            Trace.WriteLine("[MENUCONTROLLER] OnLoad started");

            Fuse.Instance.UpdateGameConfiguration();

            _wndStack = new Stack<Window> ();
            _menuWnds = new List<MenuWindow> ();

            // Paired with UnloadAtlas on the same path in OnUnload.
            GE.AtlasManager.LoadAtlas ("content/atlases/menuatlas.xml");

            _root = new RootWindow ("menu");
            _root.Size = PlatformPreferences.MenuSize;

            var animations = AnimationXmlLoader.Load ("content/gui/menuanimations.xml");
            GE.AnimationStorage.AddRange (animations);

            _mainMenuWindow = new MainMenuWindow();
            _mainMenuWindow.NextMenuButtonClicked += OnMenuNextButtonClicked;
			_mainMenuWindow.StartGame += OnMainMenuStartGame;
            _menuWnds.Add(_mainMenuWindow);

            _levelsMenuWnd = new LevelsMenuWindow ();
            _levelsMenuWnd.BackMenuButtonClicked += OnMenuBackButtonClicked;
            _levelsMenuWnd.NextMenuButtonClicked += OnMenuNextButtonClicked;
            _levelsMenuWnd.StartSingleplayerGame += OnStartSingleplayerGame;
            _menuWnds.Add (_levelsMenuWnd);

            _controlsMenuWnd = new ControlsMenuWindow ();
            _controlsMenuWnd.BackMenuButtonClicked += OnMenuBackButtonClicked;
            _controlsMenuWnd.NextMenuButtonClicked += OnMenuNextButtonClicked;
            _menuWnds.Add (_controlsMenuWnd);

            _bankMenuWnd = new BankMenuWindow ();
            _bankMenuWnd.BackMenuButtonClicked += OnMenuBackButtonClicked;
            _bankMenuWnd.NextMenuButtonClicked += OnMenuNextButtonClicked;
            _menuWnds.Add (_bankMenuWnd);

            _storeMenuWnd = new StoreMenuWindow ();
            _storeMenuWnd.BackMenuButtonClicked += OnMenuBackButtonClicked;
            _storeMenuWnd.NextMenuButtonClicked += OnMenuNextButtonClicked;
            _menuWnds.Add (_storeMenuWnd);

            _languageMenuWnd = new LanguageMenuWindow ();
            _languageMenuWnd.BackMenuButtonClicked += OnMenuBackButtonClicked;
            _languageMenuWnd.NextMenuButtonClicked += OnMenuNextButtonClicked;
            _menuWnds.Add (_languageMenuWnd);

            _creditsMenuWnd = new CreditsMenuWindow ();
            _creditsMenuWnd.BackMenuButtonClicked += OnMenuBackButtonClicked;
            _creditsMenuWnd.NextMenuButtonClicked += OnMenuNextButtonClicked;
            _menuWnds.Add (_creditsMenuWnd);

            _statsMenuWnd = new StatsMenuWindow ();
            _statsMenuWnd.BackMenuButtonClicked += OnMenuBackButtonClicked;
            // Stats subscribes only to Back, so it cannot push further windows through this
            // controller.
            _menuWnds.Add (_statsMenuWnd);
			
			_optionsMenuWindow = new OptionsMenuWindow ();
			_optionsMenuWindow.NextMenuButtonClicked += OnMenuNextButtonClicked;
			_optionsMenuWindow.BackMenuButtonClicked += OnMenuBackButtonClicked;
			_menuWnds.Add (_optionsMenuWindow);

            // All windows are attached to the root before any is loaded, so each one is already a
            // child of the root when its OnLoad runs.
            foreach (var window in _menuWnds)
            {
                _root.AddChild (window);
            }

            foreach (var window in _menuWnds)
            {
                if (!window.OnLoad ())
                    return false;
            }

            // The main menu starts as the only stack entry and is the one window shown.
            _wndStack.Push (_mainMenuWindow);
            _wndStack.Peek ().Show ();

            SyncService.Instance.SyncAll();

            // OnUnload removes these same handlers, so loads and unloads must alternate to keep
            // one subscription each.
            StoreService.Instance.OnTransactionFailed += StoreTransactionFailed;
            GE.LocalizationService.OnLocaleChanged += OnLocaleChanged;
            _didRender = false;
            // Arms the one-shot action, which fires on the first update after the next render.
            _needPerformFirstRenderAction = true;


            MusicService.Instance.PlayMusic ("sounds/music/main_theme");
			

            Trace.WriteLine("[MENUCONTROLLER] OnLoad finished");
            return true;
        }
        
        /// <summary>
        /// Detaches every handler OnLoad attached before dropping the named references; only the
        /// main, bank, store and options windows are disposed here.
        /// </summary>
        protected override void OnUnload ()
        {
            Trace.WriteLine("[MENUCONTROLLER] OnUnload started");
			
			_mainMenuWindow.StartGame -= OnMainMenuStartGame;
            _mainMenuWindow.NextMenuButtonClicked -= OnMenuNextButtonClicked;
            _mainMenuWindow.Dispose ();
            _mainMenuWindow = null;
            
            _levelsMenuWnd.BackMenuButtonClicked -= OnMenuBackButtonClicked;
            _levelsMenuWnd.NextMenuButtonClicked -= OnMenuNextButtonClicked;
            _levelsMenuWnd.StartSingleplayerGame -= OnStartSingleplayerGame;
            _levelsMenuWnd = null;
            
            _controlsMenuWnd.BackMenuButtonClicked -= OnMenuBackButtonClicked;
            _controlsMenuWnd.NextMenuButtonClicked -= OnMenuNextButtonClicked;
            _controlsMenuWnd = null;
            
            _bankMenuWnd.BackMenuButtonClicked -= OnMenuBackButtonClicked;
            _bankMenuWnd.NextMenuButtonClicked -= OnMenuNextButtonClicked;
            _bankMenuWnd.Dispose();
            _bankMenuWnd = null;
            
            _storeMenuWnd.BackMenuButtonClicked -= OnMenuBackButtonClicked;
            _storeMenuWnd.NextMenuButtonClicked -= OnMenuNextButtonClicked;
            _storeMenuWnd.Dispose();
            _storeMenuWnd = null;
            
            _languageMenuWnd.BackMenuButtonClicked -= OnMenuBackButtonClicked;
            _languageMenuWnd.NextMenuButtonClicked -= OnMenuNextButtonClicked;
            _languageMenuWnd = null;
            
            _creditsMenuWnd.BackMenuButtonClicked -= OnMenuBackButtonClicked;
            _creditsMenuWnd.NextMenuButtonClicked -= OnMenuNextButtonClicked;
            _creditsMenuWnd = null;
            
            _statsMenuWnd.BackMenuButtonClicked -= OnMenuBackButtonClicked;
            _statsMenuWnd = null;
			
			_optionsMenuWindow.NextMenuButtonClicked -= OnMenuNextButtonClicked;
			_optionsMenuWindow.BackMenuButtonClicked -= OnMenuBackButtonClicked;
			_optionsMenuWindow.Dispose();
			_optionsMenuWindow = null;
			
			// The named fields were nulled above, but this list still references every window, so
			// each one still receives OnUnload here.
			for (var i = 0; i < _menuWnds.Count; ++i)
			{
				_menuWnds[i].OnUnload();
				_menuWnds[i] = null;
			}
			_menuWnds.Clear();
			_wndStack.Clear();
			
            _menuWnds = null;
            _wndStack = null;
            
            StoreService.Instance.OnTransactionFailed -= StoreTransactionFailed;
            GE.LocalizationService.OnLocaleChanged -= OnLocaleChanged;

            _root.ClearChildren ();
            _root = null;

            // Clears templates held by the shared UI loader and releases the menu atlas loaded in
            // OnLoad.
            GE.UiXmlLoader.ClearTemplates ();
            GE.AtlasManager.UnloadAtlas ("content/atlases/menuatlas.xml");
            SoundService.Instance.StopAll ();
			
            Trace.WriteLine ("[MENUCONTROLLER] OnUnload finished");
        }
        
        /// <summary>
        /// Attaches the root, then lets each window enter before any navigation happens.
        /// </summary>
        protected override void OnEnter ()
        {
            Trace.WriteLine("[MENUCONTROLLER] OnEnter started");
            GE.UiSystem.AddRoot (_root);
            foreach (var window in _menuWnds)
            {
                window.OnEnter ();
            }

            // When DataService asks for the levels menu, the child named levelsMenu is pushed at
            // once and the request is cleared, so later entries open on the main menu.
            if (DataService.Instance.IsNeedToShowLevelsMenu)
            {
                OnMenuNextButtonClicked(_root["levelsMenu"]);
                DataService.Instance.IsNeedToShowLevelsMenu = false;    
            }
            
            Trace.WriteLine("[MENUCONTROLLER] OnEnter finished");
        }
        
        /// <summary>
        /// Reverse of OnEnter: windows leave first, then the root is removed from the UI system.
        /// </summary>
        protected override void OnLeave ()
        {
            foreach (var window in _menuWnds)
            {
                window.OnLeave ();
            }
            GE.UiSystem.RemoveRoot (_root);
        }
        
        /// <summary>
        /// As async void, the base and window updates run synchronously; if the post-update work
        /// awaits, this frame returns and that work resumes later without being waited on.
        /// </summary>
        protected override async void OnUpdate (GameTime gameTime)
        {
            base.OnUpdate (gameTime);
            foreach (var window in _menuWnds)
            {
                window.OnUpdate (gameTime);
            }
            await _OnPostUpdate ();
        }
		
		async Task _OnPostUpdate()
		{
			// Both flags must be true: one is armed at load, the other is set once a frame has
			// been drawn.
			if (_needPerformFirstRenderAction && _didRender)
				{
					// Cleared before awaiting, so updates arriving while the action is still
					// pending do not start it a second time.
					_needPerformFirstRenderAction = false;
					await _ActionToDoAfterFirstRender ();
				}
		}
		
        /// <summary>
        /// Only records that a frame was drawn; the one-time action is triggered from update, not
        /// from here.
        /// </summary>
        protected override void OnRender (GameTime gameTime)
        {
            _didRender = true;
        }

        /// <summary>
        /// StartSession runs after every load; the modal, sign-in, ad and notification steps run
        /// only the first time.
        /// </summary>
        async Task _ActionToDoAfterFirstRender ()
        {
            Fuse.Instance.StartSession ();
            if (_isFirstRenderAndFirstLoad)
            {
                _isFirstRenderAndFirstLoad = false;
                if (SorryWindow.NeedShow)
                {
                    var wnd = new SorryWindow();
                    // Turns the window's close event into an awaitable task, so sign-in and the ad
                    // wait until the user closes the modal.
                    var tcs = new TaskCompletionSource<object>();
                    wnd.WindowClosed += w =>
                    {
                        GE.UiSystem.HideModal(wnd);
                        tcs.SetResult(null);
                    };
                    GE.UiSystem.ShowModal(wnd, false);
                    await tcs.Task;
                }
                // Each step awaits the previous one: leaderboard sign-in, then the start-of-game
                // ad, then notifications.
                await LeaderboardService.Instance.AuthenticateWithUI();
                await AdService.Instance.ShowAdIfReady(AdShowReason.GameStart);
                Fuse.Instance.DisplayNotifications ();
            }
        }

        /// <summary>
        /// Sends the game to the loading controller with this menu as its next state, so the menu
        /// is left and entered again after the locale changes; the store blocker is set before the
        /// switch.
        /// </summary>
        void OnLocaleChanged()
        {
            ParkingManiaGame.Instance.LoadingController.NextController = ParkingManiaGame.Instance.MenuController;
            StoreService.Instance.SetBlocker(new InAppUIBlocker());
			ControllerService.Change(ParkingManiaGame.Instance.LoadingController, true);
        }

        /// <summary>
        /// Hides and removes the top window, then shows the one beneath it; with one entry the
        /// stack is empty after Pop, and Peek throws InvalidOperationException.
        /// </summary>
        void OnMenuBackButtonClicked()
        {
            _wndStack.Pop ().Hide ();
            _wndStack.Peek ().Show (); 
        }
        
        /// <summary>
        /// The current top must be hidden before pushing, because once the new window is pushed
        /// Peek returns it instead.
        /// </summary>
        void OnMenuNextButtonClicked (Window nextWindow)
        {
            _wndStack.Peek ().Hide ();
            nextWindow.Show ();
            _wndStack.Push (nextWindow);
        } 
        
        /// <summary>
        /// Stores the chosen level, points the loading controller at the game state, then lets the
        /// ad service show an ad before switching to loading.
        /// </summary>
        void OnStartSingleplayerGame (int levelIndex)
        {
            DataService.Instance.CurrentLevel = levelIndex;
            ParkingManiaGame.Instance.LoadingController.NextController = ParkingManiaGame.Instance.GameController;
			AdService.Instance.ShowAdThenChangeState(AdShowReason.EnterToLevel, ParkingManiaGame.Instance.LoadingController, true);
        }

        /// <summary>
        /// Ignores the index sent by the main menu and always starts level 1.
        /// </summary>
        void OnMainMenuStartGame (int levelIndex)
        {
            OnStartSingleplayerGame (1);
        }

        void StoreTransactionFailed (StoreError error)
        {
            // A cancelled payment or StoreError.None shows nothing; any other error shows a
            // localized "Purchase error" alert.
            switch (error)
            {
                case StoreError.PaymentCancelled:
                case StoreError.None:
                    break;
                default:
                    PlatformCommandsService.Instance.ShowAlert (
                        GE.LocalizationService.GetTranslation ("Purchase error"),
                        false,
                        "OK", "Cancel");
                    break;
            }
        }
    }
} // ParkingMania.States

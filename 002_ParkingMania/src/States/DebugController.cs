/*
 * Builds one menu root, fills it with every menu screen and a long series of dialogs and popups,
 * and lets the user page through them one at a time. OnLoad creates the windows in a fixed order
 * in _windows. The first eleven are menu windows that also get load, enter, leave and update calls
 * from this controller; the rest are only attached and hidden. A debug modal drives paging: its
 * next and prev events move _index and swap the visible window, an inside click hides it, and exit
 * switches to the game's menu controller. A "Manage" button reopens the modal, and OnEnter relies
 * on the root that OnLoad built.
 */
using System.Collections.Generic;
using System.Linq;
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Ixrivan.Engine.Services.Controller;
using Ixrivan.Engine.Tools;
using Microsoft.Xna.Framework;
using ParkingMania.Menu.MenuWindows;
using ParkingMania.Services;
using static ParkingMania.Services.GameContent.GCS;
using ParkingMania.Services.Store;


namespace ParkingMania.States
{

	public class DebugController : Controller
	{

		private RootWindow _root;
		private MainMenuWindow _mainMenuWindow;
		private LevelsMenuWindow _levelsMenuWnd;
		private ControlsMenuWindow _controlsMenuWnd;
		private LanguageMenuWindow _languageMenuWnd;
		private CreditsMenuWindow _creditsMenuWnd;
		private StatsMenuWindow _statsMenuWnd;
		private OptionsMenuWindow _optionsMenuWindow;
		private StickerBookMenuWindow _stickerBookMenuWindow;
		private StickerShopMenuWindow _stickerShopMenuWindow;
		private SignInRewardsMenuWindow _signInRewardsMenuWindow;
		private DailyTasksMenuWindow _dailyTasksMenuWindow;
		/// <summary>
		/// Menu windows that get OnLoad, OnEnter, OnLeave, OnUpdate and OnUnload calls from this
		/// controller; they are also the leading entries of _windows.
		/// </summary>
		private List<MenuWindow> _menuWnds = new List<MenuWindow>();

		private DebugMenuModalWindow _modal;
		private SlicedButton _manage;
		/// <summary>
		/// Every browsable window in paging order; the position of a window here is what _index and
		/// the title count refer to.
		/// </summary>
		private List<Window> _windows = new List<Window>();
		/// <summary>
		/// Position in _windows of the single shown window; the next and prev handlers keep it
		/// within 0 to Count - 1.
		/// </summary>
		private int _index;

		public DebugController() : base("debug")
		{
		}

		protected override bool OnLoad()
		{
			// The same four atlas paths are unloaded in OnUnload, so a path added here also needs
			// to be added there.
			GE.AtlasManager.LoadAtlas("content/atlases/menuatlas.xml");
			GE.AtlasManager.LoadAtlas("content/atlases/stickers_atlas.xml");
			GE.AtlasManager.LoadAtlas("content/atlases/gameatlas.xml");
			GE.AtlasManager.LoadAtlas("content/atlases/game_common_atlas.xml");
			_root = new RootWindow("menu");
			_root.Size = PlatformPreferences.MenuSize;

			var animations = AnimationXmlLoader.Load("content/gui/menuanimations.xml");
			GE.AnimationStorage.AddRange(animations);

			_mainMenuWindow = new MainMenuWindow();
			_menuWnds.Add(_mainMenuWindow);

			_levelsMenuWnd = new LevelsMenuWindow();
			_menuWnds.Add(_levelsMenuWnd);

			_controlsMenuWnd  = new ControlsMenuWindow();
			_menuWnds.Add(_controlsMenuWnd);

			_languageMenuWnd = new LanguageMenuWindow();
			_menuWnds.Add(_languageMenuWnd);

			_creditsMenuWnd = new CreditsMenuWindow();
			_menuWnds.Add(_creditsMenuWnd);

			_statsMenuWnd = new StatsMenuWindow();
			_menuWnds.Add(_statsMenuWnd);

			_optionsMenuWindow = new OptionsMenuWindow();
			_menuWnds.Add(_optionsMenuWindow);

			_stickerBookMenuWindow = new StickerBookMenuWindow();
			_menuWnds.Add(_stickerBookMenuWindow);

			_stickerShopMenuWindow = new StickerShopMenuWindow();
			_menuWnds.Add(_stickerShopMenuWindow);

			_signInRewardsMenuWindow = new SignInRewardsMenuWindow();
			_menuWnds.Add(_signInRewardsMenuWindow);

			_dailyTasksMenuWindow = new DailyTasksMenuWindow();
			_menuWnds.Add(_dailyTasksMenuWindow);

			// Each window is attached and listed before its own OnLoad runs; if one fails, OnLoad
			// returns false at once, and neither the remaining windows nor any dialog below is
			// created.
			foreach (var wnd in _menuWnds)
			{
				_root.AddChild(wnd);
				_windows.Add(wnd);
				if (!wnd.OnLoad())
				{
					return false;
				}
			}

			_AddWindow(new InAppUIBlockerWindow());
			_AddWindow(MenuPresets.CreateRestartDialog());
			_AddWindow(MenuPresets.CreateSkipDialog());
			_AddWindow(MenuPresets.CreateExitDialog());

			var ranksSample = new InfoWindowsQueue("testRanksQueue");
			// The bound Count - 1 pairs each rank with the next one: 4 ranks give the advances
			// 0→1, 1→2 and 2→3, while 0 or 1 ranks add nothing.
			for (var i = 0; i < RankService.Ranks.Count - 1; i++)
			{
				ranksSample.AddRankAdvance(RankService.Ranks[i], RankService.Ranks[i + 1]);
			}
			_AddWindow(ranksSample);
			var achsSample = new InfoWindowsQueue("testAchsQueue");
			foreach (var ach in AchievementService.Achievements)
			{
				achsSample.AddAchievement(ach);
			}
			_AddWindow(achsSample);
			_AddWindow(new MagnifyingGlassHelpMenu(new Vector2(100f, 100f)));
			_AddWindow(new LevelLostMenuWindow());
			_AddWindow(new GoldenCarHelpWindow(new Vector2(100f, 100f)));
			_AddWindow(new GamePauseMenuWindow());
			var freeLifesDialog = new FreeLivesSpendWindow();
			freeLifesDialog.Setup(10);
			_AddWindow(freeLifesDialog);
			_AddWindow(new BuyLifeHelpWindow(new Vector2(100f, 100f)));
			_AddWindow(MenuPresets.CreateBuyOneLiveDialog());
			_AddWindow(MenuPresets.CreateBuyThreeLifesDialog());
			_AddWindow(new BuyMagGlassDialog("magGlassDialog", "Use magnifying glass to find a coin?", ProductId.MagnifyingGlassLocal));
			_AddWindow(MenuPresets.CreateHelpStickerbookWindow());
			_AddWindow(MenuPresets.CreateDailyTasksHelpWindow());
			var notEnoughTickets = new NotEnoughTicketsWindow();
			notEnoughTickets.Setup(5);
			_AddWindow(notEnoughTickets);
			_AddWindow(new RewardGivenWindow(true));
			_AddWindow(new RateGameMenu());
			_AddWindow(new HelpWindow(true));
			_AddWindow(new LoadingWindow());
			_AddWindow(new NotifsWindow());
			_AddWindow(new QuitGameWindow());

			// The modal must exist before _SetTitle below, which writes to its Title.
			_modal = new DebugMenuModalWindow();
			_modal.IsVisible = false;
			_modal.NextClicked += _OnNextClicked;
			_modal.PrevClicked += _OnPrevClicked;
			_modal.InsideClicked += () => _HideModal();
			_modal.ExitClicked += () =>
			{
				GE.ControllerService.Change(ParkingManiaGame.Instance.MenuController, true);
			};

			_index = 0;
			_SetTitle();
			// Menu windows are not hidden by _AddWindow, so this hides them all; then only the
			// main menu, at index 0, is shown, matching _index = 0.
			foreach (var w in _windows)
			{
				w.IsVisible = false;
			}
			_windows[0].Show();

			_manage = new SlicedButton(MenuPresets.SlicedButtonName,
				MenuPresets.BlueButtonNormalColor, MenuPresets.BlueButtonPressedColor,
				new Vector2(80f, 80f), MenuPresets.SlicedButtonOffset,
				"Manage", MenuPresets.Font18, "");
			// Added to the root after all browsable windows; the paging handlers also call
			// BringToFront so that a newly shown window does not cover it.
			_manage.SetPosition(20f, _root.Height / 2f, WindowHAlign.Left, WindowVAlign.Center);
			_manage.Clicked += (s) =>
			{
				_ShowModal();
			};
			_root.AddChild(_manage);

			return true;
		}

		protected override void OnUnload()
		{
			// Four menu windows are disposed here, on top of the OnUnload call that every entry of
			// _menuWnds gets in the loop below.
			_mainMenuWindow.Dispose();
			_mainMenuWindow = null;
			_levelsMenuWnd = null;
			_controlsMenuWnd = null;
			_languageMenuWnd = null;
			_creditsMenuWnd = null;
			_statsMenuWnd = null;
			_optionsMenuWindow.Dispose();
			_optionsMenuWindow = null;
			_stickerBookMenuWindow = null;
			_stickerShopMenuWindow.Dispose();
			_stickerShopMenuWindow = null;
			_signInRewardsMenuWindow = null;
			_dailyTasksMenuWindow.Dispose();
			_dailyTasksMenuWindow = null;
			var _pressedKeys = new LinkedList<int>();
			for (var i = 0; i < _menuWnds.Count; i++)
			{
				_menuWnds[i].OnUnload();
				_menuWnds[i] = null;
			}
			_menuWnds.Clear();
			_menuWnds = null;
			_windows.Clear();
			_windows = null;
			// The root children are cleared before the root reference is dropped, and the atlases
			// are released after the windows that use them are gone.
			_root.ClearChildren();
			_root = null;
			GE.UiXmlLoader.ClearTemplates();
			GE.AtlasManager.UnloadAtlas("content/atlases/menuatlas.xml");
			GE.AtlasManager.UnloadAtlas("content/atlases/stickers_atlas.xml");
			GE.AtlasManager.UnloadAtlas("content/atlases/gameatlas.xml");
			GE.AtlasManager.UnloadAtlas("content/atlases/game_common_atlas.xml");
			_modal = null;
			ParkingMania.Services.SoundService.Instance.StopAll();
			GE.AnimationManager.StopAllAnimations();
		}

		protected override void OnEnter()
		{
			// Registers the root built in OnLoad and opens the modal at once, so the paging
			// controls are visible as soon as the controller becomes active.
			GE.UiSystem.AddRoot(_root);
			foreach (var window in _menuWnds)
			{
				window.OnEnter();
			}
			_ShowModal();
			StoreService.Instance.RequestPrices();
		}

		protected override void OnLeave()
		{
			foreach (var window in _menuWnds)
			{
				window.OnLeave();
			}
			// Reverses OnEnter: the menu windows leave first, then the root is removed from the UI
			// system.
			GE.UiSystem.RemoveRoot(_root);
		}

		protected override void OnUpdate(GameTime gameTime)
		{
			// Only the windows in _menuWnds get an update call here; windows added through
			// _AddWindow get none from this controller.
			base.OnUpdate(gameTime);
			foreach (var window in _menuWnds)
			{
				window.OnUpdate(gameTime);
			}
		}

		/// <summary>
		/// Left empty: this controller draws nothing itself.
		/// </summary>
		protected override void OnRender(GameTime gameTime)
		{
		}

		private void _OnNextClicked()
		{
			// At the last window this does nothing: with 30 windows, _index stays at 29.
			if (_index + 1 == _windows.Count)
				return;

			_windows[_index].Hide();
			_windows[++_index].Show();
			_manage.BringToFront();
			_SetTitle();
		}

		private void _OnPrevClicked()
		{
			// At the first window this does nothing, so _index never goes below 0.
			if (_index == 0)
				return;

			_windows[_index].Hide();
			_windows[--_index].Show();
			_manage.BringToFront();
			_SetTitle();
		}

		private void _SetTitle()
		{
			// The count is 1-based: with _index 2 of 30 windows, the title reads the window's name
			// followed by " (3 / 30)".
			_modal.Title = string.Format(_windows[_index].Name + " ({0} / {1})", _index + 1, _windows.Count);
		}

		private void _ShowModal()
		{
			// Prevents asking the UI system to show the modal again while it is open, for example
			// when Manage is clicked with the modal already up.
			if (_modal.IsVisible)
				return;

			GE.UiSystem.ShowModal(_modal, false);
		}

		private void _HideModal()
		{
			GE.UiSystem.HideModal(_modal);
		}

		private void _AddWindow(Window window)
		{
			// Unlike the menu windows, a window added here gets no OnLoad call and is hidden until
			// paging reaches it.
			_root.AddChild(window);
			_windows.Add(window);
			window.IsVisible = false;
		}
	}
}

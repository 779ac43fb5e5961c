/*
 * Builds and runs the game's main menu screen: a layered background, a bottom row of Play, store
 * and service buttons, a Google+ popup, a special-offer button and modal, a quit dialog, and an
 * optional debug button. The constructor builds every child once; OnLoad then subscribes to store
 * and leaderboard service events, and Dispose must later unsubscribe them and release the children
 * and the background texture. Clicks either navigate through RaiseNextMenuButtonClicked, show
 * modals through GE.UiSystem, or toggle the popup. The popup animates its buttons out of the
 * Google+ button and back. GuiMenuItems exposes the buttons as a grid.
 */
using System;
using System.Collections.Generic;

using Ixrivan.Engine;
using Ixrivan.Engine.Animation;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

using ParkingMania.Services;
using ParkingMania.Services.Data;
using ParkingMania.Services.Leaderboards;
using ParkingMania.Services.Store;


using Android.App;

using System.IO;
using Microsoft.Xna.Framework;

namespace ParkingMania.Menu.MenuWindows
{
    public class MainMenuWindow : MenuWindow, IDisposable
    {
        /// <summary>
        /// Full-menu-sized overlay holding the popup buttons; it is hidden except while the popup
        /// is open or animating.
        /// </summary>
        private Window _optionsGooglePlusWindow;
        /// <summary>
        /// Popup buttons grouped as columns; the buttons in each column are stacked upward from the
        /// orange stripe, and the columns are laid left to right.
        /// </summary>
        private List<List<Window>> _optionsGooglePlusColumns = new List<List<Window>>();
        private Button _specialOfferButton;
        private SpecialOfferWindow _specialOfferWindow;
        private SmallButton _gameCenterButton;
        private Window _orangeStripe;
        private Button _playBtn;
        private FbSyncIndicator _fbSyncIndicator;
        /// <summary>
        /// Gap in pixels used both for screen-edge margins and between stacked popup buttons.
        /// </summary>
        private const int OPTIONS_BUTTON_OFFSET = 10;
        /// <summary>
        /// Length of each popup show or hide animation; the scheduled callbacks wait this long plus
        /// 50 ms.
        /// </summary>
        static readonly float OPTIONS_ANIM_DURATION_MS = 200;
        private Button _storeBtn;
        /// <summary>
        /// Position of the Google+ button, where popup buttons collapse to when hidden and start
        /// from when shown.
        /// </summary>
        private Vector2 _optionsGooglePlusHidePos;
        /// <summary>
        /// Static, so once the like button is clicked it stays hidden in every later instance of
        /// this menu in the same process.
        /// </summary>
        private static bool _isFbLikeButtonVisible = true;
        private SmallButton _fbLikeBtn;
        private Button _optionsButton;
        private SmallButton _socialButton;
        private Button _optionsGooglePlusButton;
        private QuitGameWindow _quitWindow;
        private SocialWindow _socialWindow;
        private FbLoginButton _fbLoginButton;
        private Button _debugBtn;
        private DebugMenuWindow _debugMenuWnd;
        private AtlasImage _bkgImage;

        /// <summary>
        /// Initialized with an empty handler so it can be raised without a null check;
        /// _PlayButtonClicked raises it with 1.
        /// </summary>
        public event Action<int> StartGame = progress => {};

        public MainMenuWindow()
            : base("mainMenu")
        {
            Window wnd = new Window();
            // The root child and this window share the menu size, so Width and Height below are
            // the menu dimensions.
            Size = wnd.Size = PlatformPreferences.MenuSize;

            AddChild(wnd);

#region Create background
            // The stripe sits at the bottom edge, and its Y becomes the anchor for the background,
            // the person image and the popup buttons.
            _orangeStripe = new TileWindow("menu/menu_background_tile_down", "");
            _orangeStripe.SetPosition(Width / 2.0f, Height, WindowHAlign.Center, WindowVAlign.Bottom);
            wnd.AddChild(_orangeStripe);

            Image bkg = new Image();
            // The stream only needs to live while the image is decoded; the resulting texture is
            // kept in _bkgImage so Dispose can release it.
            using(var stream = TitleContainer.OpenStream(System.IO.Path.Combine("content", HolidayService.Instance.BackgroundImage)))
                bkg.Picture = _bkgImage= GE.ImageManager.FromStream(ParkingManiaGame.Instance.GraphicsDevice, stream);

            bkg.FixedSize = new Vector2(1280, 700);
            // Bottom-anchored one pixel below the stripe's top, so the background meets the stripe
            // without a gap.
            bkg.SetPosition(Width / 2.0f, _orangeStripe.Y + 1, WindowHAlign.Center, WindowVAlign.Bottom);
            wnd.AddChild(bkg);

			// Left-aligned at the horizontal center, so the image occupies the right half of the
			// screen.
			Image personImage = new Image(HolidayService.Instance.GirlImage,"girl");
            personImage.SetPosition(Width / 2.0f, _orangeStripe.Y + 1, WindowHAlign.Left, WindowVAlign.Bottom);
            // Clamped so a tall image never starts above the top edge; it then overflows downward
            // instead.
            if (personImage.Y < 0) personImage.Y = 0;
            wnd.AddChild(personImage);

            // The Christmas variant uses a larger background, hides the stripe, and anchors both
            // images to the menu bottom instead of the stripe.
            if (HolidayService.Instance.IsXmas)
            {   
                bkg.FixedSize = new Vector2(1754, 800); 
                _orangeStripe.IsVisible = false;

                bkg.SetPosition(Width / 2.0f, PlatformPreferences.MenuHeight, WindowHAlign.Center, WindowVAlign.Bottom);
                personImage.SetPosition(Width / 2.0f, PlatformPreferences.MenuHeight, WindowHAlign.Left, WindowVAlign.Bottom);
            }

#endregion

            // Order matters: _CreateMainMenu sets _optionsGooglePlusHidePos, which
            // _CreateOptionsGooglePlusMenu reads, and the SendToBack calls below need the popup
            // window and special offer button to exist.
            _CreateMainMenu(wnd);
            _CreateSpecialOfferMenu();
            _CreateOptionsGooglePlusMenu(wnd);
			_CreateQuitWindow();
#region Send windows to the back
            // Each call moves its window behind the others, so the final back-to-front order is
            // bkg, special offer button, popup window, person image, stripe, then all remaining
            // buttons.
            _orangeStripe.SendToBack();
            personImage.SendToBack();
            _optionsGooglePlusWindow.SendToBack();
            _specialOfferButton.SendToBack();
            bkg.SendToBack();
#endregion

#region Window events
            Shown += _OnShown;
            Hidden += _OnHidden;
#endregion
        }

        #region Public API

        /// <summary>
        /// Subscribes to singleton services, which keeps this window referenced until Dispose
        /// unsubscribes. The immediate call syncs button visibility with the current authentication
        /// state.
        /// </summary>
        public override bool OnLoad()
        {
            StoreService.Instance.PurchaseReceived += _PurchaseReceived;
            StoreService.Instance.ProductInfoReceived += _ProductInfoReceived;
            LeaderboardService.Instance.AuthenticationChanged += _OnAuthenticationChanged;
            _OnAuthenticationChanged();

            return true;
        }

        public override void OnUnload()
        {
           
        }

        /// <summary>
        /// Undoes OnLoad's subscriptions and releases owned children; the background texture is
        /// disposed last, after ClearChildren has detached the image that draws it.
        /// </summary>
        public void Dispose()
        {
            if (_debugMenuWnd != null)
            {
                _debugMenuWnd.Dispose();
                _debugMenuWnd = null;
            }
            StoreService.Instance.PurchaseReceived -= _PurchaseReceived;
            StoreService.Instance.ProductInfoReceived -= _ProductInfoReceived;
            LeaderboardService.Instance.AuthenticationChanged -= _OnAuthenticationChanged;

            _fbSyncIndicator.Dispose();
            _fbSyncIndicator = null;

            _socialWindow.Dispose();

            // Only created when the social window is unavailable and Facebook is available, so it
            // may be null.
            if (_fbLoginButton != null)
                _fbLoginButton.Dispose();


            ClearChildren();
            _specialOfferWindow = null;
            _optionsGooglePlusWindow = null;

            _bkgImage.Dispose();
        }

        public override void OnEnter()
        {
        }

        public override void OnLeave()
        {
        }

        public override void OnUpdate(GameTime gameTime)
        {
        }
        #endregion

        #region Private methods

        private void _CreateMainMenu(Window wnd)
        {
#region Play button
            _playBtn = new Button("common/menu_button_blue_bg_off", "common/menu_button_blue_bg_on", "Play", "supafont_28.fnt", "playBtn");
            // Bottom-right corner, with a 5 px right margin and a 7 px bottom margin.
            _playBtn.Position = new Vector2(PlatformPreferences.MenuWidth - _playBtn.Width - 5, PlatformPreferences.MenuHeight - _playBtn.Height - 7);
            _playBtn.Clicked += _PlayButtonClicked;
            _playBtn.Parent = wnd;
#endregion

#region FB sync indicator
            _fbSyncIndicator = new FbSyncIndicator();
            _fbSyncIndicator.SetPosition(Width - OPTIONS_BUTTON_OFFSET, Height - 10, WindowHAlign.Right, WindowVAlign.Bottom);
            _fbSyncIndicator.Parent = wnd;
#endregion

#region Store button
            _storeBtn = new Button("menu/button_store_off", "menu/button_store_on", "storeBtn");
            Image storeImage = new Image("menu/menu_button_icon_store", "store_image");
            storeImage.SetPosition(_storeBtn.Size / 2, WindowHAlign.Center, WindowVAlign.Center);
            storeImage.Parent = _storeBtn;
            // Right-aligned 5 px left of Play, sharing Play's top edge.
            _storeBtn.SetPosition((_playBtn.X - 5) , _playBtn.Y, WindowHAlign.Right, WindowVAlign.Top);
            _storeBtn.Clicked += _StoreButtonClicked;
            _storeBtn.Parent = wnd;
#endregion

#region "Like FB" button

            _fbLikeBtn = new SmallButton("likeBtn", "menu/menu_button_icon_FBlike");
			// Right edge aligned with Play and its bottom 14 px above Play's top.
			_fbLikeBtn.SetPosition(_playBtn.Right, _playBtn.Y - 14, WindowHAlign.Right, WindowVAlign.Bottom);
			
            _fbLikeBtn.Clicked += _FbLikeButtonClicked;
            _fbLikeBtn.IsVisible = _isFbLikeButtonVisible;
            _fbLikeBtn.Parent = wnd;

#endregion

#region Options button
            // Left-to-right cursor for the bottom row; it advances by a button's width plus 5 only
            // when that button is shown, so hidden buttons leave no gap.
            float x = 5;
            _optionsButton = new SmallButton("optionsBtn", "menu/menu_button_icon_options");
            _optionsButton.Position = new Vector2(x, _playBtn.Y);
            _optionsButton.Clicked += _OptionsButtonClicked;
            _optionsButton.Parent = wnd;
            x = _optionsButton.Right + 5;
#endregion

#region "Social" button
            _socialWindow = new SocialWindow();
            _socialWindow.WindowClosed += _OnSocialWindowClosed;

            _socialButton = new SmallButton("socialButton", "menu/menu_button_icon_social");
            _socialButton.Position = new Vector2(x, _playBtn.Y);
            _socialButton.Clicked += _OnSocialButtonClicked;
            _socialButton.Parent = wnd;
            // When the social window is unavailable, its slot goes to a login button if Facebook
            // is available, or is skipped entirely.
            if (SocialWindow.IsAvailable)
                x = _socialButton.Right + 5;
            else
            {
                _socialButton.IsVisible = false;

                if (ServicesAvailability.IsFacebookAvailable)
                {
                    _fbLoginButton = new FbLoginButton(true, FbLoginButton.ButtonShape.Square);
                    _fbLoginButton.Position = new Vector2(x, _playBtn.Y);
                    _fbLoginButton.Parent = wnd;
                    x = _fbLoginButton.Right + 5;
                }
            }
#endregion

#region GameCenter button
            _gameCenterButton = new SmallButton("_gameCenterButton", "menu/menu_button_icon_leaderboards");
            // Visibility set here may later change in _OnAuthenticationChanged, which does not
            // move other buttons.
            _gameCenterButton.Position = new Vector2(x, _optionsButton.Y);
            _gameCenterButton.Clicked += _GameCenterButtonClicked;
            if (ServicesAvailability.IsGameCenterAvailable)
            {
                _gameCenterButton.IsVisible = true;
                x = _gameCenterButton.Right + 5;
            }
            else
            {
                _gameCenterButton.IsVisible = false;
            }
            _gameCenterButton.Parent = wnd;
#endregion

#region Google+ button
            _optionsGooglePlusButton = new SmallButton("optionsBtn", "menu/menu_button_icon_g+");
            _optionsGooglePlusButton.Position = new Vector2(x, _optionsButton.Y);
            _optionsGooglePlusButton.Clicked += _OptionsGooglePlusButtonClicked;
            // Captured before x advances, so the popup collapses into this button even when it is
            // hidden.
            _optionsGooglePlusHidePos = _optionsGooglePlusButton.Position;
            if (ServicesAvailability.IsGoogleGamesAvailable)
            {
                _optionsGooglePlusButton.IsVisible = true;
                x = _optionsGooglePlusButton.Right + 5;
            }
            else
            {
                _optionsGooglePlusButton.IsVisible = false;
            }
            _optionsGooglePlusButton.Parent = wnd;
#endregion

#region Special offer button
            _specialOfferButton = new Button("menu/special_offer_button", "menu/special_offer_button_pressed", "specialOfferBtn");
            // Top-left corner: the same X as the options button and OPTIONS_BUTTON_OFFSET from the
            // top.
            _specialOfferButton.Position = new Vector2(_optionsButton.Position.X, OPTIONS_BUTTON_OFFSET);
            _specialOfferButton.Clicked += _SpecialOfferButtonClicked;
            _specialOfferButton.IsVisible = DataService.Instance.Store.IsSpecialOfferEnabled;
            _specialOfferButton.Parent = wnd;
#endregion

#region Debug button

            // The debug window is created only here, so _debugMenuWnd and _debugBtn stay null when
            // the flag is off.
            if (DebugDefines.DEBUG_MENU_ENABLED)
            {
                _debugBtn = new Button("common/menu_button_blue_bg_off", "common/menu_button_blue_bg_on", "DEBUG", "supafont_28.fnt", "debugBtn");
                _debugBtn.Position = new Vector2(PlatformPreferences.MenuWidth - _debugBtn.Width, 0);
                _debugBtn.Alpha = 0.5f;
                _debugBtn.Clicked += _DebugButtonClicked;
                _debugBtn.Parent = wnd;

                _debugMenuWnd = new DebugMenuWindow(true);
                _debugMenuWnd.WindowClosed += _OnDebugMenuWndClosed;
            }
#endregion
        }

        private void _CreateSpecialOfferMenu()
        {
            _specialOfferWindow = new SpecialOfferWindow();
            _specialOfferWindow.WindowClosed += _SpecialOfferClosed;
            _specialOfferWindow.BuyButtonClicked += _BuyAllButtonClicked;
        }

        private void _CreateOptionsGooglePlusMenu(Window wnd)
        {


            // Covers the whole menu at the origin, so positions from _RepositionOptionsButtons
            // stay in the same coordinates as the main buttons.
            _optionsGooglePlusWindow = new Window("optionsGooglePlusWnd");
            _optionsGooglePlusWindow.Size = PlatformPreferences.MenuSize;
            _optionsGooglePlusWindow.Position = Vector2.Zero;

            var achievementsGPlusBtn = new SmallButton("achievementsG+Btn", "menu/menu_button_icon_g+_achievements");
            achievementsGPlusBtn.Clicked += _AchievementsGooglePlusButtonClicked;
            var leaderboardsGPlusBtn = new SmallButton("leaderboardsG+Btn", "menu/menu_button_icon_g+_leaderboards");
            leaderboardsGPlusBtn.Clicked += _LeaderboardsGooglePlusButtonClicked;

            _optionsGooglePlusColumns.Add(new List<Window>(new[] {
                achievementsGPlusBtn, leaderboardsGPlusBtn
            }));

            // Computes each button's target position into its Tag; because the window is still
            // hidden, the buttons are then parked at the hide position.
            _RepositionOptionsButtons(_optionsGooglePlusWindow, _optionsGooglePlusColumns, _optionsGooglePlusHidePos);
            foreach (List<Window> column in _optionsGooglePlusColumns)
            {
                foreach (Window btnWnd in column)
                {
                    btnWnd.Position = _optionsGooglePlusHidePos;
                    _optionsGooglePlusWindow.AddChild(btnWnd);
                }
            }

            _optionsGooglePlusWindow.IsVisible = false;
            wnd.AddChild(_optionsGooglePlusWindow);
        }

       /// <summary>
       /// Lays out visible popup buttons and stores each target in btn.Tag as a
       /// Tuple&lt;Vector2&gt;, which _ShowOptions reads back. The window's visibility is saved,
       /// forced on during layout and restored. If it was hidden, every button is parked at hidePos
       /// after its target is recorded. Invisible buttons get no target, so any Tag they have is
       /// not overwritten.
       /// </summary>
       private void _RepositionOptionsButtons(Window optionsWindow, List<List<Window>> optionsColumns, Vector2 hidePos)
        {
            bool isOptionsVisible = optionsWindow.IsVisible;
			optionsWindow.IsVisible = true;

            // Example: with the stripe at Y=600, the first button's bottom sits at 590, and each
            // next button's bottom sits 10 px above the previous top.
            float nextY = _orangeStripe.Y - OPTIONS_BUTTON_OFFSET;
            float x = hidePos.X;
            for (int i = 0; i < optionsColumns.Count; i++)
            {
                List<Window> column = optionsColumns[i];
                // A column's X comes from x at the column start, and x only advances past visible
                // buttons, so the next column starts 10 px right of the last placed button.
                float nextX = x;
				float yOffset = nextY;
                for (int j = 0; j < column.Count; j++)
                {
                    Window btn = column[j];

                    if (btn.IsVisible)
                    {
                        btn.SetPosition(nextX, yOffset, WindowHAlign.Left, WindowVAlign.Bottom);
						btn.Tag = Tuple.Create(btn.Position);

						yOffset = btn.Y - OPTIONS_BUTTON_OFFSET;
						x = btn.Right + OPTIONS_BUTTON_OFFSET;
                    }
                    if (!isOptionsVisible)
                        btn.Position = hidePos;
                }
            }
            optionsWindow.IsVisible = isOptionsVisible;
        }

		private void _CreateQuitWindow()
        {
            _quitWindow = new QuitGameWindow();
			
            _quitWindow.YesClicked += (w) =>	
			{
				if( Platform.IsAndroid )
				{
					((Activity)Game.Activity).Finish();
				}
				else
				{
					GE.UiSystem.HideModal(w);
	                 ParkingManiaGame.Instance.Exit();
				}
			};
            _quitWindow.NoClicked += (w) => GE.UiSystem.HideModal(w);
            BackMenuButtonClicked += () => GE.UiSystem.ShowModal(_quitWindow);
        }
       

        /// <summary>
        /// Only on the very first launch, and only with no completed levels, does Play start level
        /// 1 directly. The first-launch flag is cleared either way, and every other case opens the
        /// levels menu.
        /// </summary>
        private void _PlayButtonClicked(Window window)
        {
            if (DataService.Instance.Preferences.IsFirstLaunch)
            {
                DataService.Instance.Preferences.IsFirstLaunch = false;

                if (DataService.Instance.GameStats.LevelsCompleted == 0)
                {
                    DataService.Instance.IsLOTDLevel = false;

                    // Disable LOTD offers
                    PopTheOffer.Instance.IsVisible = false;
                    StartGame(1);
                    return;
                }
            }

            RaiseNextMenuButtonClicked(Parent["levelsMenu"]);
        }

        private void _StoreButtonClicked(Window window)
        {
            RaiseNextMenuButtonClicked(Parent["storeMenu"]);
        }

        private void _FbLikeButtonClicked(ButtonBase button)
        {
            _isFbLikeButtonVisible = false;
            button.IsVisible = false;
            // Hidden for good through the static flag before the external page opens.
            PlatformCommandsService.Instance.OpenUrl("http://facebook.com/parkingmaniagame");
        }

		
        private void _OptionsButtonClicked(ButtonBase button)
        {
            // Click() runs the toggle handler, which collapses the open popup before navigating
            // away; the same pattern appears in the social and game center handlers.
            if (_optionsGooglePlusWindow.IsVisible)
                _optionsGooglePlusButton.Click();
			
            RaiseNextMenuButtonClicked(Parent["optionsMenu"]);
        }

        private void _OnSocialWindowClosed(SocialWindow window)
        {
            GE.UiSystem.HideModal(window);
            // Restores the offer overlay that _OnSocialButtonClicked hid while the modal was up.
            PopTheOffer.Instance.IsVisible = true;
        }
        private void _OnSocialButtonClicked(ButtonBase button)
        {
            if (_optionsGooglePlusWindow.IsVisible)
                _optionsGooglePlusButton.Click();
            PopTheOffer.Instance.IsVisible = false;
            GE.UiSystem.ShowModal(_socialWindow);
        }

        private void _GameCenterButtonClicked(ButtonBase button)
        {
            if (_optionsGooglePlusWindow.IsVisible)
                _optionsGooglePlusButton.Click();

            LeaderboardService.Instance.ShowLeaderboard();
        }

        /// <summary>
        /// Toggles the popup. The show and hide paths disable this button until their scheduled
        /// callback runs, so it cannot be toggled again mid-animation.
        /// </summary>
        private void _OptionsGooglePlusButtonClicked(ButtonBase button)
        {
            if (_optionsGooglePlusWindow.IsVisible)
                _HideOptionsGooglePlus();
            else
                _ShowOptionsGooglePlus();
        }

        private void _AchievementsGooglePlusButtonClicked(ButtonBase button)
        {
            _HideOptionsGooglePlus();
            LeaderboardService.Instance.ShowAchievements();
        }

        private void _LeaderboardsGooglePlusButtonClicked(ButtonBase button)
        {
            _HideOptionsGooglePlus();
            LeaderboardService.Instance.ShowLeaderboard();
        }

        private void _SpecialOfferButtonClicked(Window window)
        {
            GE.UiSystem.ShowModal(_specialOfferWindow);
        }

        private void _SpecialOfferClosed(Window window)
        {
            GE.UiSystem.HideModal(_specialOfferWindow);
        }

        private void _BuyAllButtonClicked()
        {
            GE.UiSystem.HideModal(_specialOfferWindow);      
            // The modal is closed before payment is requested; _PurchaseReceived later refreshes
            // the offer button.
            StoreService.Instance.RequestPayment(ProductId.All);
        }

        private void _DebugButtonClicked(Window window)
        {
            GE.UiSystem.ShowModal(_debugMenuWnd);
        }

        private void _OnDebugMenuWndClosed(Window window)
        {
            GE.UiSystem.HideModal(_debugMenuWnd);
        }

		
        private void _ShowOptionsGooglePlus()
        {
            _ShowOptions(_optionsGooglePlusButton, _optionsGooglePlusWindow, _optionsGooglePlusColumns, _optionsGooglePlusHidePos);
        }
		
	   /// <summary>
	   /// Recomputes targets while hidden, which parks every button at hidePos, then shows the
	   /// window and animates each button with a stored target from hidePos to that target over 200
	   /// ms.
	   /// </summary>
	   private void _ShowOptions(Button optionsButton, Window optionsWindow, List<List<Window>> columns, Vector2 hidePos)
        {
			_RepositionOptionsButtons(optionsWindow, columns, hidePos);
            optionsWindow.IsVisible = true;
			

            // Re-enabled by the scheduled callback, not by the animation itself.
            optionsButton.IsEnabled = false;
            foreach(List<Window> column in columns)
            {
                foreach(Window btn in column)
                {
                    Tuple<Vector2> pos = btn.Tag as Tuple<Vector2>;
                    if (pos != null)
                        btn.Position = hidePos;
                }
            }

            foreach (List<Window> column in columns)
            {
                foreach (Window btn in column)
                {
                    Tuple<Vector2> pos = btn.Tag as Tuple<Vector2>;
                    Action<Vector2> cb = null; // to create delegate that can remove itself
                    // Buttons without a Tag were never laid out, so they stay at hidePos and are
                    // not animated.
                    if (pos != null)
                        GE.AnimationManager.Play<Vector2>(new KeyFrameAnimation<Vector2>(TimeSpan.FromMilliseconds(OPTIONS_ANIM_DURATION_MS),
                            new Vector2LinearKeyFrame(pos.Item1, KeyTime.FromPercent(100), InterpolationType.InOut)),
                            btn.Position, cb=(val)=>{btn.Position = val;});
                }
            }

            // Enable button after animation is finished and reposition buttons
            GE.SchedulerService.CallAfter(TimeSpan.FromMilliseconds(OPTIONS_ANIM_DURATION_MS + 50), () =>
                {
                    // Runs 250 ms after start, after the 200 ms animation ends. The window is
                    // visible now, so re-laying out snaps buttons to exact targets instead of
                    // parking them.
                    optionsButton.IsEnabled = true;
                    _RepositionOptionsButtons(optionsWindow, columns, hidePos);
                }
            );
        }

        private void _HideOptionsGooglePlus()
        {
            _HideOptions(_optionsGooglePlusButton, _optionsGooglePlusWindow, _optionsGooglePlusColumns, _optionsGooglePlusHidePos);
        }

        /// <summary>
        /// Animates every button, including ones never laid out, from its current spot to the hide
        /// position, then hides the window after 250 ms.
        /// </summary>
        private void _HideOptions(Button optionsButton, Window optionsWindow, List<List<Window>> optionsColumns, Vector2 optionsHidePos)
        {
            // It's visible to animate buttons even when button is invisible
            optionsWindow.IsVisible = true;
            // Keeps the toggle button from reopening the popup while the hide animation runs; the
            // callback below re-enables it.
            optionsButton.IsEnabled = false;

            foreach(List<Window> column in optionsColumns)
            {
                foreach(Window btn in column)
                {
                    Action<Vector2> cb = null; // to create delegate that can remove itself
                    GE.AnimationManager.Play<Vector2>(new KeyFrameAnimation<Vector2>(TimeSpan.FromMilliseconds(OPTIONS_ANIM_DURATION_MS),
                        new Vector2LinearKeyFrame(optionsHidePos, KeyTime.FromPercent(100), InterpolationType.Out)),
                            btn.Position, cb=(val)=>{btn.Position = val;});
                }
            }

            // Hide options after animation
            GE.SchedulerService.CallAfter(TimeSpan.FromMilliseconds(OPTIONS_ANIM_DURATION_MS + 50), () =>
               {
                    // The window stays visible until here so the collapsing buttons can be seen
                    // moving.
                    optionsButton.IsEnabled = true;
                    optionsWindow.IsVisible = false;
                }
            );
        }

        private void _PurchaseReceived(ProductId id)
        {
            // Closes the offer modal only if it is currently open, then re-reads whether the offer
            // still applies so a purchase can remove the button.
            if (GE.UiSystem.CurrentRoot.IsModalWindow(_specialOfferWindow))
                GE.UiSystem.HideModal(_specialOfferWindow);

            _specialOfferButton.IsVisible = DataService.Instance.Store.IsSpecialOfferEnabled;
        }

        private void _ProductInfoReceived(ProductInfo info)
        {
            // Only the bundle product's price is shown in the offer window; other product infos
            // are ignored.
            if( info.ProductId != ProductId.All )
                return;
            _specialOfferWindow.UpdatePrice(info.FormattedPriceString);
        }

        private void _OnShown(Window window)
        {
            PopTheOffer.Instance.IsVisible = true;
        }

        private void _OnHidden(Window window)
        {
            PopTheOffer.Instance.IsVisible = false;
        }

        /// <summary>
        /// Only the button for the active leaderboard backend follows authentication; the other
        /// keeps whatever visibility _CreateMainMenu gave it.
        /// </summary>
        private void _OnAuthenticationChanged()
        {
            if (LeaderboardService.Instance.IsGameCenter)
                _gameCenterButton.IsVisible = LeaderboardService.Instance.IsAuthenticated;
            else if (LeaderboardService.Instance.IsGoogleGames)
                _optionsGooglePlusButton.IsVisible = LeaderboardService.Instance.IsAuthenticated;
        }

        public override Window GuiMenuItem { get { return _playBtn; } }
        /// <summary>
        /// Builds a grid with one column per bottom-row button; the bottom row is row4, and unused
        /// cells stay null. Example with 6 bottom buttons: row1 has the special offer at index 0
        /// and debug at index 5, row3 has the like button at index 5, and the popup's achievements
        /// and leaderboards buttons sit at index 3 in rows 3 and 2, matching the Google+ button's
        /// index in the bottom row.
        /// </summary>
        public override Window[][] GuiMenuItems
        {
            get
            {
                var optionRow = new List<Window>();

                optionRow.Add(_optionsButton);
                if (_socialButton.IsVisible)
                    optionRow.Add(_socialButton);
                else
                    optionRow.Add(_fbLoginButton);

                optionRow.Add(_gameCenterButton);
                
                optionRow.Add(_optionsGooglePlusButton);
                optionRow.Add(_storeBtn);
                optionRow.Add(_playBtn);

                var row1 = new Window[optionRow.Count];
                // Stays null when the debug menu is disabled.
                row1[row1.Length - 1] = _debugBtn;

                var row2 = new Window[optionRow.Count];

                var row3 = new Window[optionRow.Count];
                row3[row3.Length - 1] = _fbLikeBtn;

                var row4 = optionRow.ToArray();
                row1[0] = _specialOfferButton;

                // Leaderboards is stacked above achievements in the popup, so it takes the higher
                // row.
                row2[3] = _optionsGooglePlusColumns[0][1];
                row3[3] = _optionsGooglePlusColumns[0][0];
                return new[] { row1, row2, row3, row4 };
            }
        }
       

#endregion

    }
}

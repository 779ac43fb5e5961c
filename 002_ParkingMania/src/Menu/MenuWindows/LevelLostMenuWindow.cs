/*
 * Builds a full-menu overlay for a failed level. A dimmed background sits under a title, an
 * explanation, a middle row of three offer buttons and a bottom row with Menu, Skip and Restart.
 * Every button click is passed on as an event that carries this window, so the code that listens
 * decides what happens next. The free-life button begins hidden. While the window is shown it
 * listens for changes in ad availability, and on each change it rechecks whether that button
 * should appear, then re-centres the middle row. The back key does the same as Restart.
 */
using System;
using System.Collections.Generic;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;
using Color = Microsoft.Xna.Framework.Color;
using ParkingMania.Services;
using ParkingMania.Services.Ads;
using ParkingMania.Services.Data;
using System.Linq;

namespace ParkingMania.Menu.MenuWindows {
    class LevelLostMenuWindow : Window, IGuiMenu, IBackKeyHandler {
        public LevelLostMenuWindow() :
            base("LevelLostMenuWindow") {
            // Size must be set before the background copies it on the lines below.
            Size = Ixrivan.Engine.PlatformPreferences.MenuSize;

            var bg = new UiRectangle();
            bg.Alpha = 0.8f;
            bg.Color = Color.Black;
            bg.Size = Size;
            AddChild(bg);

            var failedLabel = new Label("supafont_48.fnt", "Level failed");
            failedLabel.SetPosition(Ixrivan.Engine.PlatformPreferences.MenuWidth / 2, 50, WindowHAlign.Center, WindowVAlign.Top);
            failedLabel.SetTextAlignment(HorizontalAlignment.Center, VerticalAlignment.Middle);
            AddChild(failedLabel);

            var failedAdditionalLabel = new Label("supafont_32.fnt", "Purchase 3 car lives right now to continue playing or purchase a Golden car to never fail a level anymore");
            failedAdditionalLabel.IsMultiline = true;
            failedAdditionalLabel.Size = new Vector2(800, 100);
            failedAdditionalLabel.SetTextAlignment(HorizontalAlignment.Center, VerticalAlignment.Middle);
            failedAdditionalLabel.SetPosition(Ixrivan.Engine.PlatformPreferences.MenuWidth / 2, 150, WindowHAlign.Center, WindowVAlign.Top);
            AddChild(failedAdditionalLabel);

            // The caption is empty because the icon and the label are added as children of the
            // button.
            _buyLivesBtn = new Button("common/menu_button_green_bg_off", "common/menu_button_green_bg_on", "");
            var buyLivesBtnImg1 = new Image("game/icon_car_silver", "icon");
            buyLivesBtnImg1.SetPosition(15, _buyLivesBtn.Height / 2.0f, WindowHAlign.Left, WindowVAlign.Middle);
            _buyLivesBtn.AddChild(buyLivesBtnImg1);
            var buyLivesBtnLbl = new Label("supafont_23.fnt", "3 Lives");
            buyLivesBtnLbl.SetPosition(buyLivesBtnImg1.Right + 5, _buyLivesBtn.Height / 2.0f, WindowHAlign.Left, WindowVAlign.Middle);
            buyLivesBtnLbl.IsMultiline = true;
            // The label's width runs from its own X to the button's right edge, so wrapped text
            // stays inside the button.
            buyLivesBtnLbl.Size = new Vector2(_buyLivesBtn.Width - buyLivesBtnLbl.X, 0);
            buyLivesBtnLbl.SetTextAlignment(HorizontalAlignment.Left, VerticalAlignment.Middle);
            _buyLivesBtn.AddChild(buyLivesBtnLbl);
            _buyLivesBtn.Clicked += _BuyLivesButtonClicked;
            AddChild(_buyLivesBtn);

            _buyGoldenCarBtn = new Button("common/menu_button_green_bg_off", "common/menu_button_green_bg_on", "");
            var buyGoldenCarBtnImg1 = new Image("game/icon_car_gold", "icon");
            buyGoldenCarBtnImg1.SetPosition(15, _buyGoldenCarBtn.Height / 2.0f, WindowHAlign.Left, WindowVAlign.Middle);
            _buyGoldenCarBtn.AddChild(buyGoldenCarBtnImg1);
            var buyGoldenCarBtnLbl = new Label("supafont_23.fnt", "Golden Car");
            buyGoldenCarBtnLbl.SetPosition(buyGoldenCarBtnImg1.Right + 5, _buyGoldenCarBtn.Height / 2.0f, WindowHAlign.Left, WindowVAlign.Middle);
            buyGoldenCarBtnLbl.IsMultiline = true;
            buyGoldenCarBtnLbl.Size = new Vector2(_buyGoldenCarBtn.Width - buyGoldenCarBtnLbl.X, 0);
            buyGoldenCarBtnLbl.SetTextAlignment(HorizontalAlignment.Left, VerticalAlignment.Middle);
            _buyGoldenCarBtn.AddChild(buyGoldenCarBtnLbl);
            _buyGoldenCarBtn.Clicked += _BuyGoldenCarButtonClicked;
            AddChild(_buyGoldenCarBtn);

            _oneLifeForAdBtn = new Button("common/menu_button_green_bg_off", "common/menu_button_green_bg_on", "_oneLifeForAdBtn");
            var oneLifeForAdBtnImg1 = new Image("game/label_free", "iconFree");
            // The badge's top-right corner is placed at the button's Right and Y as they are now,
            // before the row layout moves the button.
            oneLifeForAdBtnImg1.SetPosition(_oneLifeForAdBtn.Right, _oneLifeForAdBtn.Y, WindowHAlign.Right, WindowVAlign.Top);
            _oneLifeForAdBtn.AddChild(oneLifeForAdBtnImg1);
            var oneLifeForAdBtnImg2 = new Image("game/icon_watch", "icon");
            oneLifeForAdBtnImg2.SetPosition(24, _oneLifeForAdBtn.Height / 2.0f - 6, WindowHAlign.Left, WindowVAlign.Middle);
            _oneLifeForAdBtn.AddChild(oneLifeForAdBtnImg2);
            var oneLifeForAdBtnLbl = new Label("supafont_23.fnt", "1 Life");
            oneLifeForAdBtnLbl.SetPosition(oneLifeForAdBtnImg2.Right + 5, _oneLifeForAdBtn.Height / 2.0f, WindowHAlign.Left, WindowVAlign.Middle);
            oneLifeForAdBtnLbl.IsMultiline = true;
            // The label also stops half a badge-width short, so its text keeps clear of the badge
            // that overlaps the right edge.
            oneLifeForAdBtnLbl.Size = new Vector2(_oneLifeForAdBtn.Width - oneLifeForAdBtnImg1.Width * 0.5f - oneLifeForAdBtnLbl.X, 0);
            oneLifeForAdBtnLbl.SetTextAlignment(HorizontalAlignment.Left, VerticalAlignment.Middle);
            _oneLifeForAdBtn.AddChild(oneLifeForAdBtnLbl);
            _oneLifeForAdBtn.Clicked += _OnOneLifeForAdButtonClicked;
            // The button stays hidden until _CheckAdVisibility shows it once the window is shown.
            _oneLifeForAdBtn.IsVisible = false;
            AddChild(_oneLifeForAdBtn);

            // The free-life button is hidden here, so only two buttons are laid out. With widths W
            // they span 2W+10 and start at MenuWidth/2 - W - 5.
            _HorAlignMiddleRowButtons();

            // The 50 equals the 20 and 30 pixel gaps set below, so the block of labels and buttons
            // can be centred vertically.
            float contHeight = _buyLivesBtn.Height + _buyGoldenCarBtn.Height + failedLabel.Height + failedAdditionalLabel.Height + 50;

            failedLabel.Y = Ixrivan.Engine.PlatformPreferences.MenuHeight / 2 - contHeight / 2;
            failedAdditionalLabel.Y = failedLabel.Bottom + 20;
            // All three middle buttons share one Y, the hidden one included, so showing it later
            // needs only a new X layout.
            _oneLifeForAdBtn.Y = _buyLivesBtn.Y = _buyGoldenCarBtn.Y = (int)(failedAdditionalLabel.Bottom + 30);

            _skipButton = new Button("common/menu_button_blue_bg_off", "common/menu_button_blue_bg_on", "Skip", "supafont_28.fnt");
            // Skip is centred and its bottom sits 5 pixels above the window's bottom; Menu and
            // Restart take their Y from it.
            _skipButton.SetPosition(Width / 2, Height - 5, WindowHAlign.Center, WindowVAlign.Bottom);
            _skipButton.Clicked += _SkipButtonClicked;
            AddChild(_skipButton);

            _menuBtn = new Button("common/menu_button_blue_bg_off", "common/menu_button_blue_bg_on", "Menu", "supafont_28.fnt");
            // Menu and Restart sit 10 pixels inside a centred band 960 wide. For a MenuWidth of
            // 1280, Menu's left edge is at 170 and Restart's right edge is at 1110.
            _menuBtn.Position = new Vector2((Ixrivan.Engine.PlatformPreferences.MenuWidth - 960) / 2 + 10, _skipButton.Y);
            _menuBtn.Clicked += _MenuButtonClicked;
            AddChild(_menuBtn);

            _restartBtn = new Button("common/menu_button_green_bg_off", "common/menu_button_green_bg_on", "Restart", "supafont_28.fnt");
            _restartBtn.SetPosition((Ixrivan.Engine.PlatformPreferences.MenuWidth + 960) / 2 - 10, _skipButton.Y, WindowHAlign.Right, WindowVAlign.Top);
            _restartBtn.Clicked += _RestartButtonClicked;
            AddChild(_restartBtn);

            // Shown subscribes to the ad service and Hidden unsubscribes, so the two handlers
            // always come as a pair.
            Shown += _OnShown;
            Hidden += _OnHidden;
        }

        /// <summary>
        /// Each event starts with an empty delegate, so raising it with no subscriber does not
        /// throw.
        /// </summary>
        public event Action<LevelLostMenuWindow> SkipClicked = delegate { };

        public event Action<LevelLostMenuWindow> RestartClicked = delegate { };

        public event Action<LevelLostMenuWindow> MenuClicked = delegate { };

        public event Action<LevelLostMenuWindow> BuyLivesClicked = delegate { };

        public event Action<LevelLostMenuWindow> BuyGoldenCarClicked = delegate { };

        /// <summary>
        /// Raised by the free-life button, for a controller that shows the rewarded ad itself.
        /// </summary>
        public event Action<LevelLostMenuWindow> BuyOneLifeClicked = delegate { };

		/// <summary>
		/// Buttons come out in left-to-right order. The free-life button is yielded first, and only
		/// while it is visible.
		/// </summary>
		IEnumerable<Button> GetMiddleRowVisibleButtons() 
        {
            if (_oneLifeForAdBtn.IsVisible)
                yield return _oneLifeForAdBtn;

            yield return _buyLivesBtn;

            yield return _buyGoldenCarBtn;
        }

        void _HorAlignMiddleRowButtons()
        {
            // The width is the sum of the button widths plus a 10-pixel gap between each pair.
            // Three buttons 300 wide give 900 + 20 = 920, which starts the row at MenuWidth/2 -
            // 460.
            float buttonsWidth = GetMiddleRowVisibleButtons().Sum(b => b.Width) + 10 * (GetMiddleRowVisibleButtons().Count() - 1);

            float prevX = Ixrivan.Engine.PlatformPreferences.MenuWidth / 2 - buttonsWidth / 2;
            foreach (var button in GetMiddleRowVisibleButtons()) {
                button.X = prevX;
                // Each next button starts 10 pixels after the right edge of the one just placed.
                prevX = button.Right + 10;
            }
        }

		void _OnShown(Window window) 
        {
            AdService.Instance.SupersonicIsAvailableChanged += _CheckAdVisibility;
            // The check runs once right away, so the button is correct on show even if no
            // availability event follows.
            _CheckAdVisibility();
        }

		void _OnHidden(Window window) 
        {
            // Removing the handler stops the singleton's event from keeping a reference to this
            // window and updating it while it is hidden.
            AdService.Instance.SupersonicIsAvailableChanged -= _CheckAdVisibility;
        }

		void _SkipButtonClicked(ButtonBase button)
        {
            SkipClicked(this);
        }

		void _RestartButtonClicked(ButtonBase button)
        {
            RestartClicked(this);
        }

        void _MenuButtonClicked(ButtonBase button)
        {
            MenuClicked(this);
        }

        void _BuyLivesButtonClicked(ButtonBase button)
        {
            BuyLivesClicked(this);
        }

        void _BuyGoldenCarButtonClicked(ButtonBase button)
        {
            BuyGoldenCarClicked(this);
        }

        bool IBackKeyHandler.OnBackKeyPressed()
        {
            // The handler ignores its argument, so null is passed.
            _RestartButtonClicked(null);
            return true;
        }

		void _CheckAdVisibility() 
        {
			// The button is shown only when an ad is available and the config holds
			// supersonic_3lives with exactly the value "1". A missing key or any other value keeps
			// it hidden.
			bool yesButtonVisible = false;
            if (AdService.Instance.IsSupersonicAdsAvailable)  
            {
                string enabled;
                if (Fuse.Instance.GameConfig.TryGetValue(Fuse.GameConfigParam.supersonic_3lives, out enabled))
                {
                    if (enabled == "1")
                        yesButtonVisible = true;
                }
			}

			_oneLifeForAdBtn.IsVisible = yesButtonVisible;
            // Re-centring is needed because the number of buttons in the row may have changed.
            _HorAlignMiddleRowButtons();
		}

		void _OnOneLifeForAdButtonClicked(ButtonBase button)
        {
            // Listeners are told before the ad is requested, and this window starts the ad itself.
            BuyOneLifeClicked(this);
			AdService.Instance.ShowSupersonicAd();
        }

		/// <summary>
		/// A new jagged array is built on each get. The top row lists the free-life button even
		/// while it is hidden.
		/// </summary>
		Window[][] IGuiMenu.GuiMenuItems 
        {
            get {
                return new Window[][] {
                    new Button[] { _oneLifeForAdBtn, _buyLivesBtn, _buyGoldenCarBtn, },
                    new Button[] { _menuBtn, _skipButton, _restartBtn }
				}; }
        }

		Window IGuiMenuBase.GuiMenuItem {
			// Restart is reported as the single menu item, matching what the back key does.
			get { return _restartBtn; }
		}

		Button _oneLifeForAdBtn;
		Button _buyLivesBtn;
		Button _buyGoldenCarBtn;
		Button _menuBtn;
		Button _skipButton;
        Button _restartBtn;
    }
}

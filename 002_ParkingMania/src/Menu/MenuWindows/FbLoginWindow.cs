/*
 * Builds a modal prompt asking the player to connect to Facebook: a centered plate with a title, a
 * wrapped message and two buttons side by side. Pressing Connect raises LoginButtonClicked and
 * then closes the window, while pressing No or the back key only closes it. While the window is
 * shown it hides the PopTheOffer service, then puts back that service's earlier visibility when
 * the window is hidden. The two buttons are also exposed as one row of GUI menu items, with
 * Connect as the single default item.
 */
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;
using System;

namespace ParkingMania.Menu.MenuWindows
{
    public class FbLoginWindow : ClosableModalWindow, IGuiMenu, IGuiMenuBase, IBackKeyHandler
    {
        public event Action LoginButtonClicked
        {
            add { _LoginButtonClicked += value; }
            remove { _LoginButtonClicked -= value; }
        }

        /// <summary>
        /// Starts as an empty delegate, so _LoginButtonClicked() can be called without a null check
        /// even when nobody has subscribed.
        /// </summary>
        private Action _LoginButtonClicked = () => { };

        /// <summary>
        /// Written in _OnShown before PopTheOffer is hidden, and read back in _OnHidden, so the
        /// hide restores whatever state the show found.
        /// </summary>
        private bool _popTheOfferWasVisible;

        private Button _cancelBtn;
        private Button _connectBtn;

        public FbLoginWindow() : base("FbLoginWindow", bkgAlpha: 0.8f)
        {
            Window window;

            window = new Image("common/bg_square_1", "plate");
            window.Position = new Vector2(Width / 2f - window.Width / 2f, Height / 2f - window.Height / 2f);
            base.AddChild(window);
            Image mWindow = (Image)window;

            Label mTitle = new Label("supafont_28.fnt", "Connect to Facebook?");
            mTitle.Color = Color.Black;
            mTitle.SetPosition(mWindow.Width / 2f, 20f, WindowHAlign.Center, WindowVAlign.Top);
            mWindow.AddChild(mTitle);

            Label mMessage = new Label("supafont_23.fnt", "Connect to Facebook to compete with Facebook friends on a weekly leaderboard, post leaderboard scores and achievements, invite Facebook friends to play and share progress. You can turn off Facebook sharing at any time in the game options.");
            mMessage.Color = Color.Black;
            mMessage.IsMultiline = true;
            mMessage.SetTextAlignment(HorizontalAlignment.Center, VerticalAlignment.Center);
            mMessage.Size = new Vector2(mWindow.Width - 30f, 0f);
            // Centers the message vertically in the band between the title's bottom and y = 268 on
            // the plate; for example, a title bottom of 60 gives (268 - 60) / 2 + 60 = 164.
            mMessage.SetPosition(mWindow.Width / 2f, (268f - mTitle.Bottom) / 2f + mTitle.Bottom, WindowHAlign.Center, WindowVAlign.Center);
            mWindow.AddChild(mMessage);

            _cancelBtn = new Button("common/menu_button_blue_bg_off", "common/menu_button_blue_bg_on", "No", "supafont_28.fnt", "");
            // No sits 10 pixels left of the plate's horizontal center and Connect 10 pixels right
            // of it, with both 15 pixels above the plate's bottom edge.
            _cancelBtn.Position = new Vector2(mWindow.Width / 2f - _cancelBtn.Width - 10, mWindow.Height - _cancelBtn.Height - 15f);
            _cancelBtn.Clicked += OnCancelButtonClicked;
            mWindow.AddChild(_cancelBtn);

            _connectBtn = new Button("common/menu_button_green_bg_off", "common/menu_button_green_bg_on", "Connect", "supafont_28.fnt", "");
            _connectBtn.Position = new Vector2(mWindow.Width / 2f + 10, mWindow.Height - _connectBtn.Height - 15f);
            _connectBtn.Clicked += OnConnectButtonClicked;
            mWindow.AddChild(_connectBtn);

            Shown += _OnShown;
            Hidden += _OnHidden;
        }

        private void _OnShown(Window window)
        {
            // Pop the offer could be visible while facebook widget is shown
            _popTheOfferWasVisible = Services.PopTheOffer.Instance.IsVisible;
            Services.PopTheOffer.Instance.IsVisible = false;
        }

        private void _OnHidden(Window window)
        {
            // Pop the offer could be visible while facebook widget is shown
            Services.PopTheOffer.Instance.IsVisible = _popTheOfferWasVisible;
        }

        public void ShowModal()
        {
            GE.UiSystem.ShowModal(this, false);
        }

        private void OnConnectButtonClicked(ButtonBase button)
        {
            // Subscribers run before the close is raised, so they see the window still open.
            _LoginButtonClicked();


            RaiseWindowClosed(this);
        }

        private void OnCancelButtonClicked(ButtonBase button)
        {
            RaiseWindowClosed(this);
        }

        bool IBackKeyHandler.OnBackKeyPressed()
        {
            // The back key behaves exactly like No; returning true reports the key as handled.
            OnCancelButtonClicked(null);

            return true;
        }

        Window[][] IGuiMenu.GuiMenuItems
        {
            get
            {
                // Builds a new single row on each read, holding No then Connect in their
                // left-to-right order.
                return new Window[][]
                {
                    new Button[]
                    {
                        _cancelBtn,
                        _connectBtn
                    }
                };
            }
        }

        Window IGuiMenuBase.GuiMenuItem
        {
            // Connect, not No, is returned as the single menu item.
            get { return _connectBtn; }
        }
    }
}

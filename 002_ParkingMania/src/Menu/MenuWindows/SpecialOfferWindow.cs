/*
 * Offers a discounted bundle in a modal window. A plate holds an icon, a title, a message and a
 * Buy button; the message differs between paid and free versions. The window performs no purchase
 * itself: Buy clicks are passed on to BuyButtonClicked subscribers, and UpdatePrice lets the
 * caller replace the button caption. The back button and the back key both close the window. The
 * Buy button is the only GUI menu item.
 */
using static Ixrivan.Engine.GE;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;
using ParkingMania.Services;
using Ixrivan.Engine;

namespace ParkingMania.Menu.MenuWindows
{
    class SpecialOfferWindow : ClosableModalWindow, IGuiMenu, IBackKeyHandler
    {
        public event System.Action BuyButtonClicked
        {
            add { _onBuyButtonClicked += value; }
            remove { _onBuyButtonClicked -= value; }
        }

        /// <summary>
        /// Starts as an empty delegate, so a Buy click with no subscribers does nothing.
        /// </summary>
        private System.Action _onBuyButtonClicked = delegate { };
        private Button _buyBtn;

        public SpecialOfferWindow()
            : base("specialOfferWnd", 0.8f)
        {
            var backButton = new Button("common/menu_button_back_off", "common/menu_button_back_on", "");
            backButton.Clicked += _BackButtonClicked;
            AddChild(backButton);

            var window = new Image("common/bg_square_1", "plate");
            window.SetPosition(this.Width / 2, this.Height / 2, WindowHAlign.Center, WindowVAlign.Center);
            AddChild(window);

            var close = new Image("menu/shop_icon_allin1", "corner");
            // The icon is added to the plate with no position set, so it keeps its default
            // placement.
            window.AddChild(close);

            var specialLbl = new Label("supafont_32.fnt", "Special offer");
            specialLbl.Color = Color.Black;
            // The title and the message share a left edge at x 173 in plate coordinates.
            specialLbl.SetPosition(173, 42, WindowHAlign.Left, WindowVAlign.Top);
            window.AddChild(specialLbl);

            var messageLbl = new Label();
            messageLbl.Font = "supafont_23.fnt";
            // The free version offers three packs plus ad removal; the paid version offers two
            // packs and the golden car.
            if (!Version.IsPaid)
            {
                messageLbl.Text = "All 3 level packs with 150 new levels plus golden car and remove ads for free.";
            }
            else
            {
                messageLbl.Text = "Purchase 2 levels packs (100 levels) and a golden car with a great discount.";
            }
            messageLbl.Color = new Color(125, 134, 143);
            messageLbl.IsMultiline = true;
            // A fixed width of 470 makes the multiline text wrap.
            messageLbl.Size = new Vector2(470.0f, 0.0f);
            messageLbl.SetPosition(173.0f, 120.0f, WindowHAlign.Left, WindowVAlign.Top);
            window.AddChild(messageLbl);

            _buyBtn = new Button("common/menu_button_blue_bg_off", "common/menu_button_blue_bg_on", "Buy", "supafont_23.fnt", "");
            // The Buy button is centred horizontally, with its bottom edge 15 units above the
            // plate's bottom.
            _buyBtn.SetPosition(window.Width / 2, window.Height - 15, WindowHAlign.Center, WindowVAlign.Bottom);
            _buyBtn.Clicked += _BuyButtonClicked;
            window.AddChild(_buyBtn);
        }

        public void UpdatePrice(string str)
        {
            // Replaces the initial "Buy" caption, for example with a price string supplied by the
            // caller.
            this._buyBtn.Text = str;
        }

        private void _BackButtonClicked(ButtonBase button)
        {
            RaiseWindowClosed(this);
        }

        private void _BuyButtonClicked(ButtonBase button)
        {
            _onBuyButtonClicked();
        }

        bool IBackKeyHandler.OnBackKeyPressed()
        {
            // Passes null because the handler ignores its argument; returning true marks the back
            // key as handled.
            _BackButtonClicked(null);

            return true;
        }

        Window[][] IGuiMenu.GuiMenuItems
        {
            // One row holding only the Buy button.
            get { return new[] { new[] { _buyBtn } }; }
        }

        Window IGuiMenuBase.GuiMenuItem
        {
            get { return _buyBtn; }
        }

    }
}

/*
 * Builds a modal prompt offering the golden car: a dimmed backdrop over the whole menu area, a
 * centered plate holding an icon, two text labels, and Cancel and Buy buttons. The window is
 * created hidden. Private handlers pass button clicks on to the public BuyButtonClicked and
 * CancelButtonClicked events, handing over the window itself. The back key takes the cancel path.
 * The IGuiMenu members expose both buttons as one navigation row, with Cancel as the default item.
 */
using System;
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace ParkingMania.Menu.MenuWindows
{
    public class BuyGoldenCarWindow : Window, IGuiMenu, IBackKeyHandler
    {
        private Button _cancelBtn;
        private Button _buyBtn;

		/// <summary>
		/// Both events start with an empty delegate, so raising them needs no null check when
		/// nothing has subscribed.
		/// </summary>
		public event Action<BuyGoldenCarWindow> BuyButtonClicked = delegate { };
		public event Action<BuyGoldenCarWindow> CancelButtonClicked = delegate { };

        public BuyGoldenCarWindow(RootWindow root)
        {
            Size = PlatformPreferences.MenuSize;
            Name = "buyGoldenCarWindow";
            IsVisible = false;

            var rect = new UiRectangle();
            rect.Alpha = 0.8f;
            rect.Color = Color.Black;
        	// The backdrop takes the full window size so it dims everything behind the dialog.
        	rect.Size = Size;
			AddChild(rect);

            var plate = new Image("common/bg_square_1", "plateBkgImage");
            // Center anchoring puts the plate's center, not its corner, at the window's midpoint.
            plate.SetPosition(Width/2, Height/2, WindowHAlign.Center, WindowVAlign.Center);
        	AddChild(plate);

			var image = new Image("common/shop_icon_goldcar", "corner");
			image.Position = new Vector2(50, 50);
			plate.AddChild(image);

			// question message
			var question = new Label("supafont_25.fnt", "Would you like to buy the Golden Car?");
			question.IsMultiline = true;
			question.Color = Color.Black;
			// The question starts 20 units right of the icon and 10 below its top, so it reads
			// beside the icon.
			question.Position = new Vector2(image.Right + 20, image.Y + 10);
			plate.AddChild(question);

			// health bonus
			var health = new Label("supafont_23.fnt", "You will not lose you last life while in a level");
			health.Color = Color.Black;
			health.IsMultiline = true;
			// Fixing the width gives the multiline label its wrap width: the plate space right of
			// the icon, less a 40-unit margin.
			health.Size = new Vector2(plate.Width - image.Right - 40, 0);
			health.SetPosition(new Vector2(question.X, question.Bottom + 30), WindowHAlign.Left, WindowVAlign.Top);
			plate.AddChild(health);

            _cancelBtn = new Button("common/menu_button_blue_bg_off", "common/menu_button_blue_bg_on", "Cancel", "supafont_28.fnt");
            // Each button is centered on a quarter point of the plate and sits 15 units above its
            // bottom. For example, a plate 400 wide and a button 120 wide give Cancel x = 100 - 60
            // = 40 and Buy x = 300 - 60 = 240.
            _cancelBtn.Position = new Vector2(
                plate.Width/4 - _cancelBtn.Width/2, plate.Height - _cancelBtn.Height - 15);
            _cancelBtn.Clicked += _CancelButtonClicked;
            plate.AddChild(_cancelBtn);
            
            _buyBtn = new Button("common/menu_button_green_bg_off", "common/menu_button_green_bg_on", "Buy", "supafont_28.fnt");
            _buyBtn.Position = new Vector2(
                plate.Width * 3/4 - _buyBtn.Width/2, plate.Height - _buyBtn.Height - 15);
            _buyBtn.Clicked += _BuyButtonClicked;
            plate.AddChild(_buyBtn);
        }
        
        void _BuyButtonClicked(Window button)
        {
            BuyButtonClicked(this);
        }

        void _CancelButtonClicked(Window button)
        {
            CancelButtonClicked(this);
        }

		bool IBackKeyHandler.OnBackKeyPressed()
		{
			// The back key raises the cancel event directly, bypassing the button, and returns
			// true to report the key as handled.
			CancelButtonClicked(this);
			return true;
		}
		
		#region IGuiMenu implementation
		Window[][] IGuiMenu.GuiMenuItems
		{
			get
			{
				// There is a single row, Cancel then Buy, matching their left-to-right order on
				// screen.
				return new[]
				{
					new[] { (Window)_cancelBtn, (Window)_buyBtn },
				};
			}
		}

		Window IGuiMenuBase.GuiMenuItem
		{
			get
			{
				// Cancel is the default item, so Buy is never the starting selection.
				return _cancelBtn;
			}
		}
		#endregion
    }
}

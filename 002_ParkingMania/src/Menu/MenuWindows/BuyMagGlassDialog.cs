/*
 * Shows a purchase prompt for one store product, with a single centered price button and a close
 * button. The price label starts blank and is refreshed from StoreService each time the dialog is
 * shown. Clicks become YesClicked and NoClicked, and the back key acts as a click on the close
 * button.
 */
using System;
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using ParkingMania.Services.Store;

namespace ParkingMania.Menu.MenuWindows
{
    public class BuyMagGlassDialog : Window, IGuiMenu, IBackKeyHandler
    {
		/// <summary>
		/// The product id is stored so the price can be looked up again on every show.
		/// </summary>
		private ProductId _id;
		
        private LocalPriceLabel _priceLabel;
        private Button _yesButton;
        private Button _noButton;

		private Image _plate;
		
		public event Action<Window> YesClicked = delegate {};
		public event Action<Window> NoClicked = delegate {};

        public BuyMagGlassDialog(string name, string question, ProductId id) : base(name)
        {
            Size = new Vector2(PlatformPreferences.MenuWidth, PlatformPreferences.MenuHeight);

            var rect = new UiRectangle("bg");
            rect.Color = Color.Black;
            rect.Alpha = 0.8f;
            rect.Size = Size;
            AddChild(rect);

            _plate = new Image("common/bg_square_1", "plate");
            _plate.Position = new Vector2(PlatformPreferences.MenuWidth/2 - _plate.Width/2, PlatformPreferences.MenuHeight/2 - _plate.Height/2);
            AddChild(_plate);
            
			var messageLabel = new Label("supafont_32.fnt", question);
            messageLabel.IsMultiline = true;
            messageLabel.Width = _plate.Width - 20;
			messageLabel.SetTextAlignment(HorizontalAlignment.Center, VerticalAlignment.Center);
            messageLabel.Color = Color.Black;
            messageLabel.Position = new Vector2(_plate.Width/2 - messageLabel.Width/2, _plate.Height/3 - messageLabel.Height/2);
            _plate.AddChild(messageLabel);


            // The caption is empty because the price label added as a child of this button
            // supplies the text.
            _yesButton = new Button("common/menu_button_green_bg_off", "common/menu_button_green_bg_on", "");
            // Yes is centered horizontally, 15 units above the plate's bottom. For example, a
            // plate 400 wide and a button 120 wide give x = 200 - 60 = 140.
            _yesButton.Position = new Vector2(
                _plate.Width/2 - _yesButton.Width/2, _plate.Height - _yesButton.Height - 15);
            _yesButton.Clicked += _YesButtonClicked;
            _plate.AddChild(_yesButton);
			
            _noButton = new Button("common/but_close", "common/but_close", "noBtn");
            // The close button's center sits 30 units in from the plate's top-right corner.
            _noButton.SetPosition(_plate.Width - 30, 30, WindowHAlign.Center, WindowVAlign.Center);
            _noButton.Clicked += _NoButtonClicked;
            _plate.AddChild(_noButton);
			
            _id = id;
            
            // A single space holds the place until _OnShown fills in the real price.
            _priceLabel = new LocalPriceLabel("supafont_32.fnt", " ");
            _priceLabel.Name = "priceLabel";
            _priceLabel.Color = Color.White;
            _priceLabel.SetPosition(_yesButton.Width/2, _yesButton.Height/2, WindowHAlign.Center, WindowVAlign.Center);
            _yesButton.AddChild(_priceLabel);
            
            Shown += _OnShown;
        }

		private void _OnShown(Window window)
		{
			_priceLabel.UpdatePrice(StoreService.Instance.GetPriceString(_id));
			// The label is re-centered after the update because the new price text can change its
			// size, and center alignment depends on that size.
			_priceLabel.SetPosition(_yesButton.Width/2, _yesButton.Height/2, WindowHAlign.Center, WindowVAlign.Center);
		}

        protected void _YesButtonClicked(ButtonBase button)
        {
            YesClicked(this);
        }

        protected void _NoButtonClicked(ButtonBase button)
        {
            NoClicked(this);
        }

		bool IBackKeyHandler.OnBackKeyPressed()
		{
			// Clicking the close button routes the back key through the same handler, which raises
			// NoClicked, and returns true to report the key as handled.
			_noButton.Click();
			return true;
		}
		
        #region IGuiMenu implementation

		Window[][] IGuiMenu.GuiMenuItems
		{
			get
			{
				// There is one row with only the price button; the close button is not part of
				// menu navigation.
				return new[]
				{
					new[] {(Window)_yesButton },
				};
			}
		}

		Window IGuiMenuBase.GuiMenuItem
		{
			get
			{
				// The price button is the default item.
				return _yesButton;
			}
		}
		#endregion
    }
}

/*
 * Shows a purchase prompt for one store product: a price button, a close button and, for the life
 * product only, an optional watch-ad button. The price comes from StoreService each time the
 * dialog is shown, because the label is built with a blank placeholder. While shown, the dialog
 * listens for AdService availability changes so it can show or hide the ad button and move the
 * price button to match. The subscription is dropped on hide, so a hidden dialog stops reacting.
 * Clicks become the YesClicked, NoClicked and AdsClicked events, and the back key acts as a click
 * on the close button.
 */
using System;
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using ParkingMania.Services;
using ParkingMania.Services.Store;
using ParkingMania.Services.Ads;

namespace ParkingMania.Menu.MenuWindows
{
	public class BuyLifesDialog : Window, IGuiMenu, IBackKeyHandler
	{
		/// <summary>
		/// The product decides which price is fetched and whether the ad button may appear.
		/// </summary>
		private ProductId _id;

		private LocalPriceLabel _priceLabel;
		private Button _adsBtn;
		private Button _yesButton;
		private Button _noButton;

		private Image _plate;
		
		public event Action<Window> YesClicked = delegate {};
		public event Action<Window> NoClicked = delegate {};
		/// <summary>
		/// Raised when the watch-ad button is clicked, so the game controller can run its own
		/// rewarded-ad flow for the life.
		/// </summary>
		public event Action<Window> AdsClicked = delegate {};

		public BuyLifesDialog(string name, string question, ProductId id) : base(name)
		{
			Size = new Vector2(PlatformPreferences.MenuWidth, PlatformPreferences.MenuHeight);

			var rect = new UiRectangle("bg");
			rect.Color = Color.Black;
			rect.Alpha = 0.8f;
			rect.Size = Size;
			AddChild(rect);

			_plate = new Image("common/bg_square_1", "plate");
			// The top-left corner is half the menu size minus half the plate size, which centers
			// the plate.
			_plate.Position = new Vector2(PlatformPreferences.MenuWidth/2 - _plate.Width/2, PlatformPreferences.MenuHeight/2 - _plate.Height/2);
			AddChild(_plate);
			
			var messageLabel = new Label("supafont_32.fnt", question);
			messageLabel.IsMultiline = true;
			messageLabel.Width = _plate.Width - 20;
			messageLabel.SetTextAlignment(HorizontalAlignment.Center, VerticalAlignment.Center);
			messageLabel.Color = Color.Black;
			// The message is centered horizontally, with its center one third of the way down the
			// plate, leaving the lower part for the buttons.
			messageLabel.Position = new Vector2(_plate.Width/2 - messageLabel.Width/2, _plate.Height/3 - messageLabel.Height/2);
			_plate.AddChild(messageLabel);

			// The caption is empty because the price label added as a child of this button
			// supplies the text.
			_yesButton = new Button("common/menu_button_green_bg_off", "common/menu_button_green_bg_on", "");
			_yesButton.Position = new Vector2(
				_plate.Width/4 - _yesButton.Width/2, _plate.Height - _yesButton.Height - 15);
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

			_adsBtn = new Button("common/menu_button_green_bg_off", "common/menu_button_green_bg_on", "Watch ad", "supafont_28.fnt");
			_adsBtn.Position = new Vector2(
				_plate.Width*3/4 - _adsBtn.Width/2, _plate.Height - _adsBtn.Height - 15);
			_adsBtn.Clicked += _OnAdsButtonClicked;
			_plate.AddChild(_adsBtn);
			
			Shown += _OnShown;
			Hidden += _OnHidden;
		}

		private void _OnShown(Window window)
		{
			_priceLabel.UpdatePrice(StoreService.Instance.GetPriceString(_id));
			// The label is re-centered after the update because the new price text can change its
			// size, and center alignment depends on that size.
			_priceLabel.SetPosition(_yesButton.Width/2, _yesButton.Height/2, WindowHAlign.Center, WindowVAlign.Center);
			// This handler is paired with the removal in _OnHidden, so repeated show and hide
			// cycles do not stack handlers.
			AdService.Instance.SupersonicIsAvailableChanged += _CheckAdVisibility;
			// The check runs once now because the event only fires when availability changes.
			_CheckAdVisibility();
		}

		private void _OnHidden(Window window)
		{
			AdService.Instance.SupersonicIsAvailableChanged -= _CheckAdVisibility;
		}

		private void _CheckAdVisibility()
		{
			// The ad button shows only when the product is Life, ads are available and the config
			// value is exactly "1". Any other value keeps it hidden.
			var isVisible = false;
			if (_id == ProductId.Life)
			{
				if (AdService.Instance.IsSupersonicAdsAvailable)
				{
					string data;
					Fuse.Instance.GameConfig.TryGetValue(Fuse.GameConfigParam.supersonic_1life, out data);
					if (data == "1")
					{
						isVisible = true;
					}
				}
			}
			_adsBtn.IsVisible = isVisible;
			// With the ad button shown, Yes goes on the left quarter point and the ad button on
			// the right one. Otherwise Yes alone is centered. Both layouts are set on every check
			// because an earlier call may have moved Yes.
			if (isVisible)
			{
				_yesButton.Position = new Vector2(
					_plate.Width/4 - _yesButton.Width/2, _plate.Height - _yesButton.Height - 15);
				_adsBtn.Position = new Vector2(
					_plate.Width*3/4 - _adsBtn.Width/2, _plate.Height - _adsBtn.Height - 15);
			}
			else
			{
				_yesButton.SetX(_plate.Width/2, WindowHAlign.Center);
			}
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
			// NoClicked.
			_noButton.Click();
			return true;
		}
		
		private void _OnAdsButtonClicked(Window window)
		{
			// The ad is started first, then AdsClicked lets subscribers react to the same click.
			AdService.Instance.ShowSupersonicAd();
			AdsClicked(this);
		}
		
		#region IGuiMenu implementation

		Window[][] IGuiMenu.GuiMenuItems
		{
			get
			{
				return new[]
				{
					new[] {(Window)_yesButton, _adsBtn },
				};
			}
		}

		Window IGuiMenuBase.GuiMenuItem
		{
			get
			{
				return _yesButton;
			}
		}
		#endregion
	}
}

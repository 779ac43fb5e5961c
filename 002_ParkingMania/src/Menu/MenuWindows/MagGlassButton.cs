/*
 * Builds a scaled-down search button with a small badge in its top-right corner whose text
 * reflects the magnifying-glass state from DataService. The constructor lays out the badge and
 * then calls Refresh, which callers run again whenever that state changes.
 */
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;
using ParkingMania.Services.Data;

namespace ParkingMania.Menu.MenuWindows
{
	public class MagGlassButton : Button
	{
		private Label _text;
		private Image _square;

		public MagGlassButton()
			: base("game/button_search", "game/button_search", "MagGlassBtn")
		{
			// For example, MenuScale 2 and ScreenScale 1 leave Scale unchanged, since 2 / 1 * 0.5
			// = 1.
			Scale *= PlatformPreferences.MenuScale / PlatformPreferences.ScreenScale * 0.5f;

			_square = new Image("game/label_magglass", "");
			// The badge is sized by the button's scale so it shrinks along with the button.
			_square.FixedSize = _square.Size * Scale;
			_square.SetPosition(Width, 0, WindowHAlign.Right, WindowVAlign.Top);
			AddChild(_square);

			// It starts as a single space and gets its real text from the Refresh call at the end
			// of the constructor.
			_text = new Label("supafont_23.fnt", " ");
				_text.Scale = Scale;
			_text.SetPosition(_square.Width / 2, _square.Height/2, WindowHAlign.Center, WindowVAlign.Center);
			_text.SetTextAlignment(HorizontalAlignment.Center, VerticalAlignment.Center);
			_square.AddChild(_text);

			Refresh();
		}

		public void Refresh()
		{
			switch (DataService.Instance.GetMagGlassType())
			{
				// Any type not listed leaves the badge as it is.
				default:
					return;
				case DataService.MagGlassType.InAppBought:
					_square.IsVisible = false;
					break;
				case DataService.MagGlassType.LOTD:
					_text.Text = "*";
					break;
				case DataService.MagGlassType.Free:
					int charge = DataService.Instance.MagGlassFreeCount;
					// Free charges show the count, and counts above 100 read "99+"; for example,
					// 150 gives "99+".
					_text.Text = charge > 100 ? "99+" : charge.ToString();
					break;
				case DataService.MagGlassType.NeedToBuy:
					_text.Text = "+";
					break;
			}
		}
	}
}

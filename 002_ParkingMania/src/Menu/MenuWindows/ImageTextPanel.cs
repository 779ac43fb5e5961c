/*
 * Image followed by a left-aligned label 5 px to its right, both vertically centred; the panel is
 * sized to their combined width and the taller height.
 */
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;

namespace ParkingMania.Menu.MenuWindows
{
	public class ImageTextPanel : Window
	{
		private static readonly float _offset = 5;
		private readonly Label _text;
		private readonly Image _image;

		public string Text
		{
			set
			{
				_text.Text = value;
				_CalcSize();
			}
		}

		public ImageTextPanel(string imageName, string text, string font)
		{
			_image = new Image(imageName, "");
			_text = new Label(font, text);
			// Size is computed before positioning so that Height / 2 is already the final vertical
			// centre.
			_CalcSize();

			_image.SetPosition(0, Height / 2.0f, WindowHAlign.Left, WindowVAlign.Center);
			AddChild(_image);

			_text.SetTextAlignment(HorizontalAlignment.Left, VerticalAlignment.Center);
			_text.SetPosition(_image.Right + _offset, Height / 2.0f, WindowHAlign.Left, WindowVAlign.Center);
			AddChild(_text);
		}

		private void _CalcSize()
		{
			// For a 40x40 image and 100x24 text the size is 145x40.
			Size = new Vector2(_image.Width + _offset + _text.Width, MathHelper.Max(_image.Height, _text.Height));
		}
	}

	
}

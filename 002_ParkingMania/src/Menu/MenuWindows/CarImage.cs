/*
 * Car picture with a drop shadow: Setup puts the same atlas image twice, rotated -90 degrees, into
 * a 1x1 window.
 */
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;

namespace ParkingMania.Menu.MenuWindows
{
	public class CarImage : Window
	{
		private readonly Image _innerImage;
		private readonly Image _shadow;

		public CarImage() : base("carImage")
		{
			// With a 1x1 size, Width / 2 and Height / 2 are 0.5, so both pictures centre on the
			// window's own position.
			Size = Vector2.One;
			_innerImage = new Image();
			_shadow = new Image
			{
				Color = Color.Black,
				Alpha = 0.5f
			};
			AddChild(_shadow);
			AddChild(_innerImage);
		}

		public void Setup(AtlasImage picture)
		{
			_innerImage.Picture = picture;
			_innerImage.RotationInDegrees = -90;
			_innerImage.SetPosition(Width / 2.0f, Height / 2.0f, WindowHAlign.Center, WindowVAlign.Center);

			_shadow.Picture = picture;
			_shadow.RotationInDegrees = -90;
			// The shadow is the black, half-transparent copy, shifted 5 px right and 5 px down.
			_shadow.SetPosition(Width / 2.0f + 5, Height / 2.0f + 5, WindowHAlign.Center, WindowVAlign.Center);
		}

	}
}

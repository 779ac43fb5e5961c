/*
 * A small blue toggle button that swaps between two icons at its center. The unchecked icon shows
 * when IsChecked is false and the checked icon when it is true, set in the constructor and again
 * on every checked-state change.
 */
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;
using ParkingMania.Services.GameContent;

namespace ParkingMania.Menu.MenuWindows
{
	internal class SmallCheckButton : CheckButton
	{
		private Image _image;
		private Image _checkedImage;

		public SmallCheckButton(string name, string image, string checkedImage)
			: base("common/menu_button_blue_small_bg_off", "common/menu_button_blue_small_bg_on", name)
		{
			_image = new Image(image, "image");
			// The unchecked icon is lifted 1 px and the checked icon 2 px, so the two do not sit
			// at exactly the same height.
			_image.SetPosition(Size / 2 + new Vector2(0, -1), WindowHAlign.Center, WindowVAlign.Center);
			_image.IsVisible = !IsChecked;
			AddChild(_image);
			_checkedImage = new Image(checkedImage, "checkedImage");
			_checkedImage.SetPosition(Size / 2 + new Vector2(0, -2), WindowHAlign.Center, WindowVAlign.Center);
			_checkedImage.IsVisible = IsChecked;
			AddChild(_checkedImage);
		}

		protected override void OnCheckedChanged()
		{
			_image.IsVisible = !IsChecked;
			_checkedImage.IsVisible = IsChecked;
			base.OnCheckedChanged();
		}
	}
}

/*
 * A toggling menu row with a caption on the left and two icons stacked at the same spot, 75 px in
 * from the right edge. Exactly one icon is visible, matching IsChecked, both when the row is built
 * and whenever the checked state changes.
 */
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;

namespace ParkingMania.Menu.MenuWindows
{
	internal class OptionCheckButton : CheckButton
	{
		private Image _image;
		private Image _checkedImage;

		public OptionCheckButton(string name, string image, string checkedImage, string option)
			: base("menu/menu_levelbox_unplayed_off", "menu/menu_levelbox_unplayed_on", name)
		{
			Label label = new Label("supafont_25.fnt", option);
			label.SetPosition(30, Height / 2, WindowHAlign.Left, WindowVAlign.Center);
			AddChild(label);

			_image = new Image(image, "image");
			_image.SetPosition(Width - 75, Height / 2, WindowHAlign.Center, WindowVAlign.Center);
			_image.IsVisible = !IsChecked;
			AddChild(_image);

			_checkedImage = new Image(checkedImage, "checkedImage");
			_checkedImage.SetPosition(Width - 75, Height / 2, WindowHAlign.Center, WindowVAlign.Center);
			_checkedImage.IsVisible = IsChecked;
			AddChild(_checkedImage);
		}

		/// <summary>
		/// Visibility is swapped before the base handler runs, so the icons already match the new
		/// state by the time it runs.
		/// </summary>
		protected override void OnCheckedChanged()
		{
			_image.IsVisible = !IsChecked;
			_checkedImage.IsVisible = IsChecked;
			base.OnCheckedChanged();
		}
	}
}

/*
 * A menu-row button with an option caption on the left and an icon centered 75 px in from the
 * right edge, both vertically centered.
 */
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;

namespace ParkingMania.Menu.MenuWindows
{
	internal class OptionButton : Button
	{
		public OptionButton(string name, string image, string option)
			: base("menu/menu_levelbox_unplayed_off", "menu/menu_levelbox_unplayed_on", name)
		{
			Label label = new Label("supafont_25.fnt", option);
			label.SetPosition(30, Height / 2, WindowHAlign.Left, WindowVAlign.Center);
			AddChild(label);

			Image images = new Image(image, "image");
			images.SetPosition(Width - 75, Height / 2, WindowHAlign.Center, WindowVAlign.Center);
			AddChild(images);
		}	
	}
}

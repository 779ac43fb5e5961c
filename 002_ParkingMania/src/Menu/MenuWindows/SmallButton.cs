/*
 * A small blue button with a single icon centered on it.
 */
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;

namespace ParkingMania.Menu.MenuWindows
{
	internal class SmallButton : Button
	{
		public SmallButton(string name, string image)
			: base("common/menu_button_blue_small_bg_off", "common/menu_button_blue_small_bg_on", name)
		{
			Image images = new Image(image, "image");
			// Size / 2 is the button's center, and the offset lifts the icon 2 px above it.
			images.SetPosition(Size / 2 + new Vector2(0, -2), WindowHAlign.Center, WindowVAlign.Center);
			images.DisabledColor = Color.White;
			AddChild(images);
		}	
	}
}

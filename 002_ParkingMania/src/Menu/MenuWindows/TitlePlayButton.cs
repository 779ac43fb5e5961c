/*
 * Button with the menu play image and a "Play" label centred 6 px above its middle.
 */
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;

namespace ParkingMania.Menu.MenuWindows
{
	public class TitlePlayButton : Button
	{
        public TitlePlayButton()
        {
			NormalImage = GE.AtlasManager["menu/but_play"];

			var label = new Label(MenuPresets.Font28, "Play");
			label.SetTextAlignment(HorizontalAlignment.Center, VerticalAlignment.Center);
			label.SetPosition(Width / 2.0f, Height / 2.0f - 6, WindowHAlign.Center, WindowVAlign.Center);
			AddChild(label);
		}
	}
}

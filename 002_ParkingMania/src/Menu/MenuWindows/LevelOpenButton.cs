/*
 * A level-list button for an unlocked level, showing the localized "Level {0}" text filled with
 * the level number, placed 90 units from the left and centred vertically.
 */
using Ixrivan.Engine.Gui.Element;
using Ixrivan.Engine.Gui;
using Microsoft.Xna.Framework;
using Ixrivan.Engine;

namespace ParkingMania.Menu.MenuWindows
{
	internal class LevelOpenButton : Button
	{
		public LevelOpenButton(int levelNum) : base("menu/menu_levelbox_unplayed_off", 
													"menu/menu_levelbox_unplayed_on",
													"levelOpen")
		{
			Label label = new Label("supafont_28.fnt", string.Format( GE.LocalizationService.GetTranslation("Level {0}"), levelNum));
			label.SetPosition(90f, Height / 2f, WindowHAlign.Left, WindowVAlign.Center);
			AddChild(label);
		}
	}
}

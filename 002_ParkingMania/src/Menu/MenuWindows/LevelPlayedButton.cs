/*
 * Builds the menu tile for a completed level: a pass icon, a translated "Level N" caption, five
 * star slots and a medal. Each slot holds a filled and an unfilled star image, and the level's
 * star count decides which one of each pair shows. The medal is anchored to the right edge and the
 * stars are laid out leftward from it, so their positions depend on the medal and star image
 * sizes.
 */
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;
using ParkingMania.Services.Data;

namespace ParkingMania.Menu.MenuWindows
{
	internal class LevelPlayedButton : Button
	{
		public LevelPlayedButton(LevelData level)
			: base("menu/menu_levelbox_played_off", "menu/menu_levelbox_played_on", "levelPlayedButton")
		{
			var image = new Image("menu/menu_button_icon_yes", "passed");
			image.Position = new Vector2(35, 20);
			AddChild(image);

			// The translated pattern is formatted with the level ID, so the ID only appears if the
			// translation keeps its {0} placeholder.
			string text = string.Format(GE.LocalizationService.GetTranslation("Level {0}"), level.ID);
			Label label = new Label("supafont_28.fnt", text);
			label.SetPosition(90, Height/2, WindowHAlign.Left, WindowVAlign.Center);
			AddChild(label);

			int labelShiftX = 15;

			int shiftSmallStarX = 1;
			int shiftSmallStarY = 1;

			int shiftStarX = 35;
			int shiftStarY = 31;
			int shiftStarYMedal = -1;

			Image images0 = new Image("menu/menu_level_star_small_off", "star1Off");
			AddChild(images0);

			Image images2 = new Image("menu/menu_level_star_small_off", "star2Off");
			AddChild(images2);

			Image images4 = new Image("menu/menu_level_star_small_off", "star3Off");
			AddChild(images4);

			Image images6 = new Image("menu/menu_level_star_small_off", "star4Off");
			AddChild(images6);

			Image images8 = new Image("menu/menu_level_star_small_off", "star5Off");
			AddChild(images8);

			Image images1 = new Image("menu/menu_level_star_small", "star1");
			AddChild(images1);

			Image images3 = new Image("menu/menu_level_star_small", "star2");
			AddChild(images3);

			Image images5 = new Image("menu/menu_level_star_small", "star3");
			AddChild(images5);

			Image images7 = new Image("menu/menu_level_star_small", "star4");
			AddChild(images7);

			Image images9 = new Image("menu/menu_level_star_small", "star5");
			AddChild(images9);

			Image medal = new Image("menu/menu_medal_small", "medal");
			// The medal sits 15 px in from the right edge and 1 px above the top; for example,
			// Width 400 and a 50 px medal give x = 335.
			medal.Position = new Vector2(Width - medal.Size.X - labelShiftX, shiftStarYMedal);
			AddChild(medal);

			// Filled stars chain leftward at y 35, each one's right edge 1 px left of the previous
			// image's left edge; with 20 px stars after a medal at 335, star5 lands at 314 and
			// star4 at 293.
			images9.Position = new Vector2(medal.Position.X - images9.Size.X - shiftSmallStarX, shiftStarX);
			images7.Position = new Vector2(images9.Position.X - images7.Size.X - shiftSmallStarX, shiftStarX);
			images5.Position = new Vector2(images7.Position.X - images5.Size.X - shiftSmallStarX, shiftStarX);
			images3.Position = new Vector2(images5.Position.X - images3.Size.X - shiftSmallStarX, shiftStarX);
			images1.Position = new Vector2(images3.Position.X - images1.Size.X - shiftSmallStarX, shiftStarX);
			// Each unfilled star takes its filled partner's x minus 1 and sits at y 31, so it
			// covers the same slot.
			images0.Position = new Vector2(images1.Position.X - shiftSmallStarY, shiftStarY);
			images2.Position = new Vector2(images3.Position.X - shiftSmallStarY, shiftStarY);
			images4.Position = new Vector2(images5.Position.X - shiftSmallStarY, shiftStarY);
			images6.Position = new Vector2(images7.Position.X - shiftSmallStarY, shiftStarY);
			images8.Position = new Vector2(images9.Position.X - shiftSmallStarY, shiftStarY);

			// Star n is filled when Stars >= n; with Stars = 3, star1 to star3 show filled.
			images1.IsVisible = level.Stars >= 1;
			images3.IsVisible = level.Stars >= 2;
			images5.IsVisible = level.Stars >= 3;
			images7.IsVisible = level.Stars >= 4;
			images9.IsVisible = level.Stars >= 5;

			// The unfilled images are the complement, so each slot shows exactly one image; Stars
			// = 3 leaves star4Off and star5Off visible.
			images0.IsVisible = !images1.IsVisible;
			images2.IsVisible = !images3.IsVisible;
			images4.IsVisible = !images5.IsVisible;
			images6.IsVisible = !images7.IsVisible;
			images8.IsVisible = !images9.IsVisible;

			medal.IsVisible = level.IsMedal;
		}
	}
}

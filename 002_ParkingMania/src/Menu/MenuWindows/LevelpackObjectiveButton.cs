/*
 * Builds the tile for a level pack that is still locked. It shows the pack's badge image, a
 * translated "Levels" caption with the pack's first and last level numbers, and the locked
 * description beneath, all in black.
 */
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;
using ParkingMania.Services.GameContent;
using static ParkingMania.Services.GameContent.GCS;

namespace ParkingMania.Menu.MenuWindows
{
	public class LevelpackObjectiveButton : Button
	{
		public LevelpackObjectiveButton(LevelPackCondition lp)
			: base("menu/menu_levelbox_pack_obj_off", "menu/menu_levelbox_pack_obj_off", "levelpackObjective")
		{
			Init(lp, lp.LockedDescription);
		}

		private void Init(LevelPack lp, string description)
		{
			var image = new Image (lp.BadgeImageName, "lock");
			image.SetPosition(67, Height/2 - 3, WindowHAlign.Center, WindowVAlign.Center);
			AddChild (image);

			// For example, a first level of 11 and a last level of 20 give the translated word
			// followed by "11-20".
			string text = GE.LocalizationService.GetTranslation("Levels") + " " + lp.LevelFirst + "-" + lp.LevelLast;
			Label label = new Label("supafont_28.fnt", text);
			label.Color = Color.Black;
			label.SetPosition(130, 17, WindowHAlign.Left, WindowVAlign.Top);
			AddChild(label);

			Label label2 = new Label("supafont_18.fnt", description);
			label2.Color = Color.Black;
			// The description shares the caption's left edge and is bottom-anchored 22 px above
			// the tile's bottom.
			label2.SetPosition(label.X, Height-22, WindowHAlign.Left, WindowVAlign.Bottom);
			AddChild(label2);
		}
	}
}

/*
 * Shows the player's current rank number, from a translated "Rank {0}" pattern, on the left, and
 * the current medal count centered at x 300, both in black. Both values are read once in the
 * constructor, so the button has to be rebuilt to show new values.
 */
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;
using ParkingMania.Services.Data;
using ParkingMania.Services.GameContent;

namespace ParkingMania.Menu.MenuWindows
{
	using static ParkingMania.Services.GameContent.GCS;

	internal class RankButton : Button
	{
		public RankButton()
			: base("menu/bg_rank", "menu/bg_rank_press", "rankBtn")
		{
			string names = GE.LocalizationService.GetTranslation("Rank {0}");
			string text = string.Format(names, RankService.CurrentRank.RankNum);
			Label label = new Label("supafont_32.fnt", text);
			label.Color = Color.Black;
			label.SetPosition(12, Height / 2, WindowHAlign.Left, WindowVAlign.Center);
			AddChild(label);

			Label label2 = new Label("supafont_32.fnt", DataService.Instance.CurrentMedals.ToString ());
			label2.Color = Color.Black;
			label2.SetTextAlignment(HorizontalAlignment.Center, VerticalAlignment.Center);
			label2.SetPosition(300, Height / 2, WindowHAlign.Center, WindowVAlign.Center);

			AddChild(label2);
		}
	}
}

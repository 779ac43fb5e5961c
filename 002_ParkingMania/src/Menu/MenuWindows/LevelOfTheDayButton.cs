/*
 * A level-list button for the level of the day: a badge showing the level number, a title, and a
 * bonus reward shown only while the level is open. Reconstruct updates an existing button for new
 * level data instead of creating a new one.
 */
using Ixrivan.Engine.Gui.Element;
using Ixrivan.Engine.Gui;
using Microsoft.Xna.Framework;
using Ixrivan.Engine;
using ParkingMania.Services.GameContent;

namespace ParkingMania.Menu.MenuWindows
{
	internal class LevelOfTheDayButton : Button
	{
		public LevelOfTheDayButton(LevelPackLevelOfTheDay lp) 
		{
			// Opened levels get the unplayed images with a distinct pressed state. Otherwise the
			// played image is used for both states, so pressing shows no change.
			if (lp.IsOpened) {
				NormalImage = GE.AtlasManager["menu/menu_levelbox_unplayed_off"];
				PressedImage = GE.AtlasManager["menu/menu_levelbox_unplayed_on"];
			} else {
				NormalImage = GE.AtlasManager["menu/menu_levelbox_played_off"];
				PressedImage = GE.AtlasManager["menu/menu_levelbox_played_off"];
			}
			_badge = new Image(lp.BadgeImageName, "badge");
			_badge.Position = new Vector2(20f, Height / 2f - _badge.Height / 2f);
			AddChild(_badge);

			_levelNum = new Label("supafont_28.fnt", lp.LevelNum.ToString());
			// The number label is a child of the badge, so it is centred using the badge's own
			// width and height.
			_levelNum.Position = new Vector2(_badge.Width / 2f - _levelNum.Width / 2f, _badge.Height / 2f - _levelNum.Height / 2f);
			_levelNum.SetTextAlignment(HorizontalAlignment.Center, VerticalAlignment.Center);
			_badge.AddChild(_levelNum);

			Label label = new Label("supafont_28.fnt", "LEVEL OF THE DAY");
			label.Position = new Vector2(_badge.Right + 10f, Height / 2f - label.Height / 2f);
			AddChild(label);

			_bonus = new Label("supafont_23.fnt", "BONUS");
			_bonus.SetPosition(Width - 30f, 10f, WindowHAlign.Right, WindowVAlign.Top);
			// BONUS and the price label are visible only for an opened level.
			_bonus.IsVisible = lp.IsOpened;
			AddChild(_bonus);

			_price = new LocalPriceLabel("supafont_28.fnt", lp.Reward.ToString());
			_price.SetPosition(Width - 30f, _bonus.Bottom, WindowHAlign.Right, WindowVAlign.Top);
			_price.IsVisible = lp.IsOpened;
			AddChild(_price);
		}

		public void Reconstruct(LevelPackLevelOfTheDay lp)
		{
			if (lp.IsOpened) {
				NormalImage = GE.AtlasManager["menu/menu_levelbox_unplayed_off"];
				PressedImage = GE.AtlasManager["menu/menu_levelbox_unplayed_on"];
			} else {
				NormalImage = GE.AtlasManager["menu/menu_levelbox_played_off"];
				PressedImage = GE.AtlasManager["menu/menu_levelbox_played_off"];
			}
			_badge.Picture = GE.AtlasManager[lp.BadgeImageName];
			// The badge is centred vertically again because the new picture can have a different
			// height.
			_badge.Position = new Vector2(20f, Height / 2f - _badge.Height / 2f);

			_levelNum.Text = lp.LevelNum.ToString();

			_bonus.IsVisible = lp.IsOpened;

			_price.IsVisible = lp.IsOpened;
		}

		private Image _badge;
		private Label _levelNum;
		private Label _bonus;
		private LocalPriceLabel _price;
	}
}

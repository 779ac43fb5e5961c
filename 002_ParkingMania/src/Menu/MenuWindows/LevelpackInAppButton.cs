/*
 * A level-list button that offers a purchasable level pack. It shows the pack badge, a localized
 * "Level pack" title with the pack number, a fixed subtitle, and the store price for the pack's
 * InAppID.
 */
using Ixrivan.Engine.Gui.Element;
using Ixrivan.Engine.Gui;
using Microsoft.Xna.Framework;
using Ixrivan.Engine;
using ParkingMania.Services.Store;
using ParkingMania.Services.GameContent;

namespace ParkingMania.Menu.MenuWindows
{
	internal class LevelpackInAppButton : Button
	{
		public LevelpackInAppButton(LevelPackIAP lp) : base("menu/menu_levelbox_pack_off",
															"menu/menu_levelbox_pack_on",
															"levelInApp")
		{
			Image img = new Image(lp.BadgeImageName, "badge");
			img.SetPosition(5f, Height / 2f, WindowHAlign.Left, WindowVAlign.Center);
			AddChild(img);

			string title = GE.LocalizationService.GetTranslation("Level pack") + " " + lp.PackNum;
			Label label = new Label("supafont_28.fnt", title);
			label.Color = Color.Black;
			label.SetPosition(130f, 17f, WindowHAlign.Left, WindowVAlign.Top);
			AddChild(label);

			Label label2 = new Label("supafont_18.fnt", "50 unique levels");
			label2.Color = Color.Black;
			label2.SetPosition(label.X, Height - 22f, WindowHAlign.Left, WindowVAlign.Bottom);
			AddChild(label2);

			_price = new PriceLabel("supafont_28.fnt", StoreService.Instance.GetPriceString(lp.InAppID) );
			_price.SetPosition(Width - 90f, Height / 2f, WindowHAlign.Center, WindowVAlign.Center);
			AddChild(_price);
		}

		public void UpdatePrice(string price)
		{
			// The price label is centred on a point 90 units left of the right edge. It is placed
			// again after each new price so that it stays centred there as its width changes.
			_price.UpdatePrice(price);
			_price.SetPosition(Width - 90f, Height / 2f, WindowHAlign.Center, WindowVAlign.Center);
		}

		private PriceLabel _price;
	}
}

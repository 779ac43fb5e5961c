/*
 * A shop tile for one coin pack: a fixed button background with the pack's icon, its coin amount
 * near the top and its price near the bottom. The constructor builds labels holding placeholder
 * text, and UpdateData then fills in the real price and amount.
 */
using Microsoft.Xna.Framework;
using ParkingMania.Services.Data;
using Engine = Ixrivan.Engine;

namespace ParkingMania.Menu.MenuWindows
{
	class BankCoinpackButton : Engine.Gui.Element.Button
	{
		public BankCoinpackButton(string name, string imageName) : base("menu/moneyback_button_off", "menu/moneyback_button_on", name)
		{
			var icon = new Engine.Gui.Element.Image(imageName, "image");
			icon.Position = new Vector2(2f, 83f);
			AddChild(icon);

			_priceLabel = new PriceLabel("supafont_28.fnt", "Buy");
			_priceLabel.Color = Color.Black;
			_priceLabel.SetPosition(Width / 2f, Height - 41f, Engine.Gui.WindowHAlign.Center, Engine.Gui.WindowVAlign.Center);
			AddChild(_priceLabel);

			_amountLabel = new LocalPriceLabel("supafont_28.fnt", "0");
			_amountLabel.Color = Color.Black;
			_amountLabel.SetPosition(Width / 2f, 20f, Engine.Gui.WindowHAlign.Center, Engine.Gui.WindowVAlign.Top);
			AddChild(_amountLabel);
		}

		/// <summary>
		/// Each label is placed again after its text changes, because centring depends on the new
		/// text width. The amount is formatted by DataService.GetSeparatedString before it is
		/// shown.
		/// </summary>
		public void UpdateData(string price, int moneypackAmount)
		{
			_priceLabel.UpdatePrice(price);
			_priceLabel.SetPosition(Width / 2f, Height - 41f, Engine.Gui.WindowHAlign.Center, Engine.Gui.WindowVAlign.Center);
			_amountLabel.UpdatePrice(DataService.GetSeparatedString(moneypackAmount));
			_amountLabel.SetPosition(Width / 2f, 5f, Engine.Gui.WindowHAlign.Center, Engine.Gui.WindowVAlign.Top);
		}

		private PriceLabel _priceLabel;
		private LocalPriceLabel _amountLabel;
	}
}

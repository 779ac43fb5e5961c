/*
 * Builds store rows: StoreButton shows a product logo, name, wrapped description and a price label
 * centered at x 740. StoreBoughtButton reuses the same layout with an empty panel and a check icon
 * in place of a price. Both go through Init for the shared content. The bought variant uses the
 * protected constructor, so it never creates a price label, and it overrides UpdatePrice to do
 * nothing.
 */
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;
using ParkingMania.Services.Store;

namespace ParkingMania.Menu.MenuWindows
{
	public class StoreButton : Button
	{
		private PriceLabel _priceLabel;

		protected StoreButton()
		{
		}

		public StoreButton(string name, string logoName, string productName, string productDescription, string price, StorePriceType sp)
		{
			NormalImage = GE.AtlasManager["menu/panel_shop_off"];
			PressedImage = GE.AtlasManager["menu/panel_shop_on"];
			Init(name, logoName, productName, productDescription);
			var diffString = "supafont_25.fnt";
			_priceLabel = sp == StorePriceType.Local ? new LocalPriceLabel(diffString, price) : new PriceLabel(diffString, price);
			// A price 182 px wide or more is rebuilt with the smaller font so it fits the row.
			if (_priceLabel.Width >= 182) {
				diffString = "supafont_20.fnt";
				_priceLabel = sp == StorePriceType.Local ? new LocalPriceLabel(diffString, price) : new PriceLabel(diffString, price);
			}
			_priceLabel.SetPosition(740, Height / 2, WindowHAlign.Center, WindowVAlign.Center);
			AddChild(_priceLabel);
		}

		protected void Init(string name, string logoName, string productName,string productDescription)
		{
			Name = name;

			var image2 = new Image(logoName, "logo");
			image2.Position = new Vector2(20, 2);
			AddChild(image2);
			
			var image3 = new Label("supafont_25.fnt", productName);
			image3.Name = "name";
			image3.Position = new Vector2(165, 10);
			image3.Color = Color.Black;
			AddChild(image3);

			var image4 = new Label("supafont_20.fnt", productDescription);
			image4.Name = "description";
			image4.Position = new Vector2(165, 50);
			// The description wraps inside a 470 by 70 box starting at (165, 50), aligned to the
			// top left.
			image4.Size = new Vector2(470, 70);
			image4.Color = Color.Black;
			image4.IsMultiline = true;
			image4.SetTextAlignment(HorizontalAlignment.Left, VerticalAlignment.Up);
			AddChild(image4);
		}

		public virtual void UpdatePrice(string price)
		{
			_priceLabel.UpdatePrice(price);
			// The label is re-centered on x 740 by hand because its size changes with the text;
			// for example, a 100 px wide label moves to x 690.
			_priceLabel.Position = new Vector2(740 - _priceLabel.Size.X/2, Height/2 - _priceLabel.Height/2);
		}
	}

	public class StoreBoughtButton : StoreButton
	{
		private Image _sold;

		public StoreBoughtButton(string name, string logoName, string productName, string productDescription)
		{
			NormalImage = GE.AtlasManager["menu/panel_shop_empty"];
			PressedImage = GE.AtlasManager["menu/panel_shop_empty"];
			Init(name, logoName, productName, productDescription);

			_sold = new Image("menu/icon_ok", "sold");
			_sold.Position = new Vector2(740 - _sold.Size.X/2, Height/2 - _sold.Height/2);
			AddChild(_sold);
		}

		/// <summary>
		/// Left empty because this row never creates a price label, and calling the base method
		/// would reach that unset field.
		/// </summary>
		public override void UpdatePrice(string price)
		{
		}
	}
}

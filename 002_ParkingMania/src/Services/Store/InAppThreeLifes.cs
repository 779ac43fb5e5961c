/*
 * Two life products: one whose price follows remote game config and rises with each life bought in
 * the current level, and one with a price fixed at construction. Neither does anything on
 * purchase, restore or revoke.
 */
using System.Collections.Generic;
using static Ixrivan.Engine.GE;
using ParkingMania.Services.Data;

namespace ParkingMania.Services.Store
{
	public class InAppLife : InApp
	{
		public int NumLivesBoughtInCurrentLevel { get; set; }

		int _priceIncrement;
		int _priceBase = int.MaxValue;
		float _priceMultiplier = 1;

		public InAppLife(ProductId id, string shopProductId) : base(id, shopProductId)
		{
			// Subscribing and reading the current config at once gives the price fields config
			// values from the start; Dispose removes the subscription.
			Fuse.Instance.GameConfigChanged += _OnGameConfigChanged;
			_OnGameConfigChanged(Fuse.Instance.GameConfig);
		}

		public override void Dispose()
		{
			if (Fuse.Instance != null)
			{
				Fuse.Instance.GameConfigChanged -= _OnGameConfigChanged;
			}

			base.Dispose();
		}

		private void _OnGameConfigChanged(IDictionary<Fuse.GameConfigParam, string> config)
		{
			// A value that fails to parse leaves the field at zero.
			int.TryParse(config[Fuse.GameConfigParam.purchase_cost_extralife_base], out _priceBase);
			int.TryParse(config[Fuse.GameConfigParam.purchase_cost_extralife_increment], out _priceIncrement);
			_priceMultiplier = Fuse.Instance.GetFloat(Fuse.GameConfigParam.purchase_cost_extralife_multiplier);
		}

		public override float Price
		{
			get
			{
				// For example, base 100, increment 50, multiplier 1.5 and two lives bought give
				// (100 + 2 * 50) * 1.5 = 300.
				return (_priceBase + NumLivesBoughtInCurrentLevel * _priceIncrement) * _priceMultiplier;
			}
		}

		public override string PriceString
		{
			get
			{
				return DataService.GetSeparatedString(Price);
			}
		}

		public override void PurchaseSuccessful()
		{}

		public override void PurchaseRestored()
		{}

		public override void PurchaseRevoked()
		{}
	}


	public class InApp3Lifes : InApp
	{
		public InApp3Lifes(ProductId id, string shopProductId, float price) : base(id, shopProductId)
		{
			Price = price;
			PriceString = DataService.GetSeparatedString(price);
		}

		public override void PurchaseSuccessful()
		{}

		public override void PurchaseRestored()
		{}

		public override void PurchaseRevoked()
		{}
	}
}

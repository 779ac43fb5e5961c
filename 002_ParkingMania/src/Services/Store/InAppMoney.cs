/*
 * Two products: a consumable coin pack that adds its coin amount to the player's money when
 * bought, and a multiplier purchase that records in store data that it was bought and which coin
 * multiplier applies.
 */
using ParkingMania.Services.Data;

namespace ParkingMania.Services.Store
{
	public class InAppCoinPack : InApp
	{
		public int CoinsAmount;

		public InAppCoinPack(ProductId id, string shopProductId, int coinsAmount)
			: base(id, shopProductId)
		{
			CoinsAmount = coinsAmount;
			// Set after the base constructor, which marks every product non-consumable.
			IsConsumable = true;
		}

		public override void PurchaseSuccessful()
		{
			MoneyService.Instance.IncMoney(CoinsAmount);
		}

		public override void PurchaseRestored()
		{}

		public override void PurchaseRevoked()
		{}
	}

	public class InAppCoinsMultiplier : InApp
	{
		int Multiplier { get; set; }

		public InAppCoinsMultiplier(ProductId id, string shopProductId, int multiplier)
			: base(id, shopProductId)
		{
			Multiplier = multiplier;
		}

		public override void PurchaseSuccessful()
		{
			DataService.Instance.Store.DoubleCoinsBought = true;
			DataService.Instance.Store.CoinsMultiplier = Multiplier;
		}

		public override void PurchaseRestored()
		{}

		public override void PurchaseRevoked()
		{}
	}
}

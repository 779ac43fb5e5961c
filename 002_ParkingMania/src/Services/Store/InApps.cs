/*
 * Store products whose purchase handlers update the shared store data at
 * DataService.Instance.Store. Each class passes its product id and shop product id to the InApp
 * base and overrides PurchaseSuccessful, while its restore and revoke handlers do nothing. The
 * extra car product also overrides its price, reading it from store data.
 */
using ParkingMania.Services.Data;
using static ParkingMania.Services.GameContent.GCS;
namespace ParkingMania.Services.Store
{
	public class InAppBuyAll : InApp
	{
		public InAppBuyAll (ProductId id , string shopProductId)
			: base (id, shopProductId)
		{

		}

		public override void PurchaseSuccessful ()
		{
			// Ads removal is flagged only when Version.IsPaid is false; the golden car flag and
			// the opening of level packs happen either way.
			if (!Version.IsPaid) DataService.Instance.Store.RemoveAdsBought = true;
			DataService.Instance.Store.GoldenCarBought = true;
			LevelPackService.OpenAllIAPPacks ();
		}


		public override void PurchaseRestored ()
		{

		}

		public override void PurchaseRevoked ()
		{

		}

	}

	public class InAppAdsRemoval : InApp
	{



		public InAppAdsRemoval (ProductId id , string shopProductId)
			: base (id, shopProductId)
		{
		}

		public override void PurchaseSuccessful ()
		{
			DataService.Instance.Store.RemoveAdsBought = true;
		}



		public override void PurchaseRestored ()
		{

		}

		public override void PurchaseRevoked ()
		{

		}
	}

	public class InAppGoldenCar : InApp
	{
		public InAppGoldenCar (ProductId id , string shopProductId)
			: base (id, shopProductId)
		{
		}

		public override void PurchaseSuccessful ()
		{
			DataService.Instance.Store.GoldenCarBought = true;
		}



		public override void PurchaseRestored ()
		{

		}

		public override void PurchaseRevoked ()
		{

		}
	}
	public class InAppMagnifyingGlass : InApp
	{



		public InAppMagnifyingGlass (ProductId id , string shopProductId)
			: base (id, shopProductId)
		{
		}

		public override void PurchaseSuccessful ()
		{
			DataService.Instance.Store.MagnifyingGlassBought = true;
		}



		public override void PurchaseRestored ()
		{

		}

		public override void PurchaseRevoked ()
		{

		}
	}
	public class InAppExtraCar : InApp
	{
		public override float Price
		{
			get
			{
				// The price is read again on each access, so it follows NextLifeCost as that value
				// changes.
				return DataService.Instance.Store.NextLifeCost;
			}
		}

		public override string PriceString
		{
			get
			{
				// The int cast drops any fraction, so 1500.7 is formatted as 1500.
				return DataService.GetSeparatedString ((int)Price);
			}
		}

		public InAppExtraCar (ProductId id , string shopProductId)
			: base (id, shopProductId)
		{
		}

		public override void PurchaseSuccessful ()
		{
			// A counter rather than a flag, so each repeated purchase adds one more.
			DataService.Instance.Store.LivesBought += 1;
		}



		public override void PurchaseRestored ()
		{

		}

		public override void PurchaseRevoked ()
		{

		}
	}
}

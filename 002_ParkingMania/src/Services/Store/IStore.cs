using System;

namespace ParkingMania.Services.Store
{
	/// <summary>
	/// A platform store as StoreService uses it: StoreAndroid (Google Play billing), StoreSamsung,
	/// or StoreFake in tests. Requests go out through the methods; answers come back as events,
	/// keyed by the store's own product id (InApp.ShopProductId).
	/// </summary>
	public abstract class IStore : IDisposable
	{
		/// <summary>
		/// The store reports the item as owned: a finished payment or a restored purchase.
		/// </summary>
		public event Action<string> ItemPurchased = id => { };

		/// <summary>
		/// A payment flow started by RequestPayment has ended, successful or not. ItemPurchased
		/// comes first when it succeeded.
		/// </summary>
		public event Action<string> PaymentFinished = id => { };

		/// <summary>
		/// The store's product id and its formatted local price.
		/// </summary>
		public event Action<string, string> ProductInfoReceived = (id, price) => { };

		public event Action RestorePurchasesFinished = () => { };

		public abstract void Dispose();

		/// <summary>
		/// The arrays are paired by index: consumableTypes[i] tells whether ids[i] is consumable.
		/// </summary>
		public abstract void RequestPrices(string[] ids, bool[] consumableTypes);

		public abstract void CancelRequestPrices();

		public abstract bool CanMakePayments();

		public abstract void RequestPayment(string productId);

		public abstract bool CanRestorePurchases();

		public abstract void RestorePurchases();

		protected void RaiseItemPurchased(string productId)
		{
			ItemPurchased(productId);
		}

		protected void RaisePaymentFinished(string productId)
		{
			PaymentFinished(productId);
		}

		protected void RaiseProductInfoReceived(string productId, string price)
		{
			ProductInfoReceived(productId, price);
		}

		protected void RaiseRestorePurchasesFinished()
		{
			RestorePurchasesFinished();
		}
	}
}

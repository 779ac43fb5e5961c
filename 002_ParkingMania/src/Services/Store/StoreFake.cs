/*
 * Simulated store that answers every request after a short scheduled delay instead of contacting a
 * shop. It reports prices for its product list, confirms any payment, and fakes a restore by
 * reporting random non-consumable products.
 */
using System;
using static Ixrivan.Engine.GE;
using System.Collections.Generic;

namespace ParkingMania.Services.Store
{
	class StoreFake : IStore
	{
		const int WAITING_TIME_PRICES_MS = 1000;
		const int WAITING_TIME_PURCHASE_MS = 1000;

		static Random sRandom = new Random();
		private List<InApp> _products = new List<InApp>();

		public StoreFake(List<InApp> inApps)
		{
			_products = inApps;
		}

		public override void Dispose()
		{}

		public override void RequestPrices(string[] ids, bool[] consumableTypes)
		{
			SchedulerService.CallAfter(TimeSpan.FromMilliseconds(WAITING_TIME_PRICES_MS), PricesReceived);
		}

		public override void CancelRequestPrices()
		{}

		public override bool CanMakePayments()
		{
			return true;
		}

		public override void RequestPayment(string productId)
		{
			SchedulerService.CallAfter<string>(TimeSpan.FromMilliseconds(WAITING_TIME_PRICES_MS), _OnItemPurchased, productId);
		}

		public override bool CanRestorePurchases()
		{
			return true;
		}

		public override void RestorePurchases()
		{
			SchedulerService.CallAfter(TimeSpan.FromMilliseconds(WAITING_TIME_PURCHASE_MS), _PurchasesRestored);
		}

		private void PricesReceived()
		{
			foreach (var product in _products)
			{
				// Products without a price get a random one from 0.99 to 9.99, which also becomes
				// their price string.
				if (product.Price == 0)
				{
					product.Price = (float)(sRandom.Next(10) + 0.99);
					product.PriceString = product.Price.ToString();
				}

				RaiseProductInfoReceived(product.ShopProductId, product.PriceString);
			}
		}

		private void _PurchasesRestored()
		{
			// Products are picked at random, so one may be reported more than once, and consumable
			// picks are skipped; the finished event is raised afterwards.
			int numberProducts = sRandom.Next(1, _products.Count);
			for(int i = 0; i < numberProducts; i++)
			{
				int index = sRandom.Next(_products.Count);
				if (!_products[index].IsConsumable)
				{
					string id = _products[index].ShopProductId;
					RaiseItemPurchased(id);
				}
			}
			RaiseRestorePurchasesFinished();
		}

		private void _OnItemPurchased(string shopProductId)
		{
			// The item is reported as purchased before the payment is reported finished.
			RaiseItemPurchased(shopProductId);
			RaisePaymentFinished(shopProductId);
		}
	}
}

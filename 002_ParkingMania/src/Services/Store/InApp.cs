/*
 * Base class for a store product: it pairs the game's product id with the shop's id, carries price
 * data and lets each subclass decide what a successful, restored or revoked purchase does.
 */
using System;

namespace ParkingMania.Services.Store
{
	public abstract class InApp : IDisposable
	{
		public ProductId ProductId { get; set; }
		public string ShopProductId { get; set; }
		public virtual string PriceString { get; set; }
		public virtual float Price { get; set; }
		public bool IsConsumable { get; protected set; }

		public InApp(ProductId id, string shopProductId)
		{
			ProductId = id;
			ShopProductId = shopProductId;
			PriceString = "Buy";
			IsConsumable = false;
		}

		public abstract void PurchaseSuccessful();
		public virtual void PurchaseRestored() {}
		public virtual void PurchaseRevoked() {}

		public virtual void Dispose()
		{}

		public override string ToString()
		{
			return "InApp " + ProductId + " " + ShopProductId;
		}
	}
}

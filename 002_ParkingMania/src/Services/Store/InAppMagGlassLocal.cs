/*
 * Product with a price fixed at construction whose purchase, restore and revoke handlers do
 * nothing.
 */
namespace ParkingMania.Services.Store
{
	public class InAppMagGlassLocal : InApp
	{
		public InAppMagGlassLocal(ProductId id, string shopProductId, float price) : base(id, shopProductId)
		{
			Price = price;
		}

		public override void PurchaseSuccessful() {}
		public override void PurchaseRestored() {}
		public override void PurchaseRevoked() {}
	}
}

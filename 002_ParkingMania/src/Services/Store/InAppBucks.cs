/*
 * Store product that pairs a product id and a store product id with a fixed Amount.
 */
namespace ParkingMania.Services.Store
{
    public class InAppBucks : InApp
    {
        public int Amount { get; }

        public InAppBucks(ProductId id, string shopProductId, int amount) : base(id, shopProductId)
        {
            Amount = amount;
        }

        public override void PurchaseSuccessful()
        {
        }
    }
}

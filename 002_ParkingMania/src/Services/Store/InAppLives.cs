/*
 * Store product for a fixed Amount of lives with an in-game price; the display string for that
 * price is derived at construction.
 */
using ParkingMania.Services.Data;

namespace ParkingMania.Services.Store
{
    public class InAppLives : InApp
    {
        public int Amount { get; }

        public InAppLives(ProductId id, string shopProductId, int amount, int price)
            : base(id, shopProductId)
        {
            Amount = amount;
            Price = price;
            PriceString = DataService.GetSeparatedString(Price);
        }

        public override void PurchaseSuccessful()
        {
        }
    }
}

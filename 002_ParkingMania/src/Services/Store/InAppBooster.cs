/*
 * Store product that grants a fixed amount of one booster type. On a successful purchase it adds
 * that amount through BoosterService, which notifies BoosterChanged listeners.
 */
using ParkingMania.Services.Data;
using ParkingMania.Services.GameContent;

namespace ParkingMania.Services.Store
{
    public class InAppBooster : InApp
    {
        private readonly BoosterType _type;

        public int Amount { get; }

        public InAppBooster(ProductId id, string shopProductId, int amount, BoosterType type, int price)
            : base(id, shopProductId)
        {
            Amount = amount;
            _type = type;
            Price = price;
            // PriceString is derived from Price, so Price must be set first.
            PriceString = DataService.GetSeparatedString(Price);
        }

        public override void PurchaseSuccessful()
        {
            BoosterService.Instance.IncBoosterAmount(_type, Amount);
        }
    }
}

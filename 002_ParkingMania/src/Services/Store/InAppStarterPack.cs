/*
 * Store product with a fixed Amount of 2000. Buying it marks the starter pack as bought and grants
 * one GoldenCar and five MagGlass boosters, each raising BoosterChanged.
 */
using ParkingMania.Services.Data;
using ParkingMania.Services.GameContent;

namespace ParkingMania.Services.Store
{
    public class InAppStarterPack : InApp
    {
        public int Amount { get; }

        public InAppStarterPack(ProductId id, string shopProductId) : base(id, shopProductId)
        {
            Amount = 2000;
        }

        public override void PurchaseSuccessful()
        {
            DataService.Instance.Store.IsStarterPackBought = true;
            BoosterService.Instance.IncBoosterAmount(BoosterType.GoldenCar, 1);
            BoosterService.Instance.IncBoosterAmount(BoosterType.MagGlass, 5);
        }
    }
}

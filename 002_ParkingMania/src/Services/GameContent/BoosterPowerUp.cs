using ParkingMania.Services.Store;

namespace ParkingMania.Services.GameContent
{
    /// <summary>
    /// The power-up side of Booster (magnifying glass, golden car, repair, extra lives): an owned
    /// amount, bought as ProductId, and whether it is switched on for the next level.
    /// </summary>
    public partial class Booster
    {
        public ProductId ProductId { get; private set; }

        public int Amount { get; set; }

        public bool IsActive { get; set; }

        public bool CanUse
        {
            get { return Amount > 0; }
        }

        public Booster(ProductId productId)
        {
            ProductId = productId;
        }

        public void IncAmount(int amount)
        {
            Amount += amount;
        }
    }
}

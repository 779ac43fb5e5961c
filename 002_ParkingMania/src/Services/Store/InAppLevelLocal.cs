/*
 * An in-app product that opens one bound level. Setup binds the level and copies its opening price
 * and display string. A successful purchase opens the level and clears the binding, so a later
 * success without another Setup does nothing.
 */
using ParkingMania.Services.Data;
using ParkingMania.Services.GameContent;

namespace ParkingMania.Services.Store
{
    public class InAppLevelLocal: InApp
    {
        private LevelSimple _level;

        public InAppLevelLocal(ProductId id, string shopProductId) : base(id, shopProductId)
        {
        }

        public override void PurchaseSuccessful()
        {
            if (_level != null)
            {
                _level.IsOpened = true;
            }
            _level = null;
        }

        public void Setup(LevelSimple level)
        {
            _level = level;
            Price = level.PriceToOpen;
            PriceString = DataService.GetSeparatedString(Price);
        }
    }
}

/*
 * Plain data holder describing one booster purchase window: which store product it sells, its
 * title, upper and lower texts, and an image name.
 */
using ParkingMania.Services.Store;

namespace ParkingMania.Menu.MenuWindows
{
    public class BoosterBuyWindowSettings
    {
        public ProductId BoosterId { get; set; }
        public string TextTitle { get; set; }
        public string TextTop { get; set; }
        public string TextBottom { get; set;  }
        public string ImageName { get; set; }
    }
}

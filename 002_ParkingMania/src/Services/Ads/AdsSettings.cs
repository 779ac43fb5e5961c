/*
 * Holds two process-wide ad flags as static auto-properties; both are false until set.
 */
namespace ParkingMania.Services.Ads
{
    public static class AdsSettings
    {
        public static bool NoAds
        {
            get;
            set;
        }
        public static bool MoreAds
        {
            get;
            set;
        }
    }
}

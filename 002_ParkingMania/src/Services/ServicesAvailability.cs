/*
 * Static checks that combine terms acceptance, leaderboard backend and purchase state into
 * yes-or-no answers about which optional services the game may use.
 */
using ParkingMania.Services.Ads;
using ParkingMania.Services.Leaderboards;

namespace ParkingMania.Services
{
    public static class ServicesAvailability
    {
        public static bool IsFacebookAvailable
        {
            get { return Terms.Instance.IsCriteriaMet; }
        }

        public static bool IsGameCenterAvailable
        {
            get { return LeaderboardService.Instance.IsGameCenter; }
        }

        public static bool IsGoogleGamesAvailable
        {
            // The Google leaderboard backend also requires the terms criteria, while Game Center
            // needs only the leaderboard check.
            get { return LeaderboardService.Instance.IsGoogleGames && Terms.Instance.IsCriteriaMet; }
        }


        public static bool IsAnySocialNetworkAvailable
        {
            get { return IsFacebookAvailable || IsGameCenterAvailable || IsGoogleGamesAvailable; }
        }

        public static bool IsAdServiceAvailable
        {
            get
            {
                // Ads are off when ads were removed, or in the paid version.
                if (AdService.NoAds)
                {
                    return false;
                }
                return !Version.IsPaid;
            }
        }

        public static bool IsFuseAvailable
        {
            get { return true; }
        }
    }
}

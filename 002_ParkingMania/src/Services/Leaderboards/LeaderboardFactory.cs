/*
 * Maps each LeaderboardType to the leaderboard identifier used by the current platform and build.
 * Two hard-coded tables hold one row per type: the iOS table has a column for each build variant,
 * and the Android table has a column for each Android target. GetLeaderboardsIds picks a column
 * from the Platform and Version flags and turns the chosen table into a dictionary. A type missing
 * from that table has no entry, and when no column applies at all the dictionary is empty.
 * LeaderboardService treats a missing entry as nothing to submit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixrivan.Engine;
using ParkingMania.Services.Leaderboards;
using ParkingMania.Services.Friends;

namespace ParkingMania.Services.Leaderboards
{
    static class LeaderboardFactory
    {
        /// <summary>
        /// One row of the iOS table. Pm and PmFree serve the non-HD paid and free builds, PmHD and
        /// PmHDFree serve the HD pair, and PmTest serves test builds and Windows.
        /// </summary>
        struct IdsIOS
        {
            public LeaderboardType Type;

            public string Pm;
            public string PmFree;

            public string PmHD;
            public string PmHDFree;
            
            public string PmTest;

            public IdsIOS(LeaderboardType type, string pm, string pmFree, string pmHD, string pmHDFree, string pmTest)
            {
                Type = type;
                Pm = pm;
                PmFree = pmFree;
                PmHD = pmHD;
                PmHDFree = pmHDFree;
                PmTest = pmTest;
            }
        }

        /// <summary>
        /// One row of the Android table. Aja or Row is chosen by the Google Play region, and Test
        /// is chosen for test builds.
        /// </summary>
        struct IdsAndroid
        {
            public LeaderboardType Type;

            public string Aja;
            public string Row;
            public string Test;
            
            public IdsAndroid(LeaderboardType type, string aja, string row, string test)
            {
                Type = type;
                Aja = aja;
                Row = row;
                Test = test;
            }
        }
        
        // ================================================================
        #region Common

        public static Dictionary<LeaderboardType, string> GetLeaderboardsIds()
        {
            if (Platform.IsAndroid)
            {
                var infos = _GetIdsAndroid();

                Func<IdsAndroid, string> fId;
                // A test build takes precedence over both the store and the region.
                if (Version.IsTest)
                {
                    fId = (info => info.Test);
                }
                else if (Version.AndroidStore == AndroidStore.GPlay)
                {
                    if (Version.GPlayRegion == GPlayRegion.AJA)
                    {
                        fId = (info => info.Aja);
                    }
                    else
                    {
                        fId = (info => info.Row);
                    }
                }
                else
                {
                    // An Android build for any store other than Google Play gets an empty map, so
                    // every SubmitScore call is skipped.
                    return new Dictionary<LeaderboardType, string>();
                }

                // ToDictionary throws on a repeated key, so each type may appear only once per
                // table.
                return infos.ToDictionary(info => info.Type, fId);
            }
            else
            {
                // Every non-Android platform, Windows included, reads the iOS table.
                var infos = _GetIdsIOS();
                
                Func<IdsIOS, string> fId;
                // Windows always uses the test column, even in non-test builds.
                if ( Version.IsTest || Platform.IsWindows )
                {
                    fId = (info => info.PmTest);
                }
                else if ( !Version.IsHD )
                {
                    // A non-HD build picks between the paid and free columns; the HD branch below
                    // does the same with its own pair.
                    if (Version.IsPaid)
                    {
                        fId = (info => info.Pm);
                    }
                    else
                    {
                        fId = (info => info.PmFree);
                    }
                }
                else
                {
                    if (Version.IsPaid)
                    {
                        fId = (info => info.PmHD);
                    }
                    else
                    {
                        fId = (info => info.PmHDFree);
                    }
                }
                return infos.ToDictionary(info => info.Type, fId);
            }
        }
        #endregion
        // ===============================================================
        #region Helper methods
        private static List<IdsIOS> _GetIdsIOS()
        {
            // The iOS table has exactly one row each for coins, stars, levels and medals.
            var result = new List<IdsIOS>();

            var coins = new IdsIOS(LeaderboardType.CoinsEarned,
                "33417", "2033948892", 
                "169536722", "2033987084",
                "grp.com.torralio.parkingmania.coins");
            result.Add(coins);

            var stars = new IdsIOS(LeaderboardType.StarsEarned,
                "2072646960", "2072887566", 
                "2072803971", "2072910298",
                "grp.com.torralio.parkingmania.stars");
            result.Add(stars);

            var levels = new IdsIOS(LeaderboardType.LevelsPassed,
                "com.garvarix.parkingmania.gc.lb.levels", "com.zalrizo.parkingmaniafree.gc.lb.levels",
                "com.zalrizo.parkingmaniahd.gc.lb.levels", "com.zalrizo.parkingmaniahdfree.gc.lb.levels",
                "grp.com.torralio.parkingmania.levels");
            result.Add(levels);

            var medals = new IdsIOS(LeaderboardType.MedalsEarned,
                "com.garvarix.parkingmania.gc.lb.medals", "com.zalrizo.parkingmaniafree.gc.lb.medals",
                "com.zalrizo.parkingmaniahd.gc.lb.medals", "com.zalrizo.parkingmaniahdfree.gc.lb.medals",
                "grp.com.torralio.parkingmania.medals");
            result.Add(medals);

            return result;
        }

        private static List<IdsAndroid> _GetIdsAndroid()
        {
            // Only levels and medals have Android rows, so coin and star scores find no identifier
            // on Android and are not submitted.
            var result = new List<IdsAndroid>();

            var levels = new IdsAndroid(LeaderboardType.LevelsPassed,
                "com.zalrizo.parkingmania.android.ajag.free.lb.levels", "CgkIzN_PgLEOEAIQHA",
                "CgkI9vDAi8YfEAIQAQ");
            result.Add(levels);

            var medals = new IdsAndroid(LeaderboardType.MedalsEarned,
                "com.zalrizo.parkingmania.android.ajag.free.lb.medals", "CgkIzN_PgLEOEAIQGw",
                "CgkI9vDAi8YfEAIQAg");
            result.Add(medals);
            return result;
        }
        #endregion
    }
}

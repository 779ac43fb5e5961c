/*
 * Selects the catalog of purchasable items for the running build and returns it as a new list of
 * InApp objects. InApps reads Platform.IsAndroid and several Version flags, then hands off to one
 * private builder per build variant. Each builder pairs a ProductId with a store-specific product
 * string and, for some item kinds, a numeric amount. The builders share no state, so each call
 * creates new objects and the caller owns the result. A ProductId maps to a different product
 * string in each variant, so code can key on ProductId while the store string changes with the
 * build.
 */
using Ixrivan.Engine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ParkingMania.Services.Store
{
    static class InAppFactory
    {
        /// <summary>
        /// Order of checks matters: on each platform Version.IsTest is tested before any store,
        /// region, paid or HD flag, so a test build gets its test catalog whatever the other flags
        /// say. Example: Android, IsTest false, store GPlay, region other than AJA returns
        /// _InAppsGPlayROW.
        /// </summary>
        public static List<InApp> InApps()
        {
            // Every non-Android platform falls into the else branch, so the IOS-named catalogs are
            // reached by elimination rather than by an explicit platform check.
            if( Platform.IsAndroid )
            {
                // Android test builds get the GPlay test catalog even when AndroidStore is
                // Samsung, because this return comes before the store switch.
                if( Version.IsTest ) return _InAppsGPlayTest();

                // A store value that matches neither case leaves this switch without returning and
                // reaches the throw at the end of the method.
                switch( Version.AndroidStore )
                {
                    case AndroidStore.GPlay:
                        // Only GPlayRegion.AJA has its own catalog; the default arm sends every
                        // other region value to the ROW catalog.
                        switch( Version.GPlayRegion )
                        {
                            case GPlayRegion.AJA: return _InAppsGPlayAJA();
                            default: return _InAppsGPlayROW();
                        }
                    // Samsung has no region split, so one catalog serves every region.
                    case AndroidStore.Samsung:
                        return _InAppsSamsung();
                }
            }
            else
            {
                // Non-Android test builds share _InAppsTestVersion regardless of IsPaid and IsHD.
                if( Version.IsTest ) return _InAppsTestVersion();

                // IsPaid and IsHD are independent, giving four combinations with a catalog each:
                // IsPaid true and IsHD false gives _InAppsIOSPM, while IsPaid false and IsHD true
                // gives _InAppsIOSPMHDFree.
                if( Version.IsPaid )
                {
                    if( !Version.IsHD ) return _InAppsIOSPM();
                    else return _InAppsIOSPMHD();
                }

                else
                {
                    if( !Version.IsHD ) return _InAppsIOSPMFree();
                    else return _InAppsIOSPMHDFree();
                }
            }

            // Reached only on Android when Version.AndroidStore is neither GPlay nor Samsung;
            // every path in the non-Android branch returns before this line.
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Paid catalog with ten entries: it has no AdsRemoval, LevelPack1 or Alt coin pack
        /// entries, so those ProductIds are absent from the list returned for this variant.
        /// </summary>
        static List<InApp> _InAppsIOSPM()
        {
            var l = new List<InApp>();
            // Constructor arguments follow one pattern in every builder: the ProductId used by
            // game code, then the product string registered with the store. Coin packs, level
            // packs and the multiplier add a third numeric argument.
            l.Add( new InAppBuyAll( ProductId.All, "com.garvarix.parkingmania.specialoffer" ) );
            l.Add( new InAppGoldenCar( ProductId.GoldenCar, "com.garvarix.parkingmania.goldencar1" ) );
            // The coin amount grows with the pack number: 100000, 200000, 500000 and 1000000 for
            // CoinPack1 to CoinPack4, the same values in every builder.
            l.Add( new InAppCoinPack( ProductId.CoinPack1, "com.garvarix.parkingmania.coinpack1", 100000 ) );
            l.Add( new InAppCoinPack( ProductId.CoinPack2, "com.garvarix.parkingmania.coinpack2", 200000 ) );
            l.Add( new InAppCoinPack( ProductId.CoinPack3, "com.garvarix.parkingmania.coinpack3", 500000 ) );
            l.Add( new InAppCoinPack( ProductId.CoinPack4, "com.garvarix.parkingmania.coinpack4", 1000000 ) );
            l.Add( new InAppMagnifyingGlass( ProductId.MagnifyingGlass, "com.garvarix.parkingmania.findcoins1" ) );
            // The numeric argument equals the pack number, 2 here and 3 for LevelPack3; this
            // catalog has no pack with 1.
            l.Add( new InAppLevelPack( ProductId.LevelPack2, "com.garvarix.parkingmania.50levelspack", 2 ) );
            l.Add( new InAppLevelPack( ProductId.LevelPack3, "com.garvarix.parkingmania.50levelspack2", 3 ) );
            // The multiplier passes 2 in every builder and is the last item added to each list.
            l.Add( new InAppCoinsMultiplier( ProductId.DoubleCoins, "com.garvarix.parkingmania.doublecoins", 2 ) );
            return l;
        }

        /// <summary>
        /// Free catalog with sixteen entries: it puts AdsRemoval first and adds LevelPack1 and four
        /// Alt coin packs. The Alt packs reuse the amounts of their plain counterparts under their
        /// own ProductIds and product strings.
        /// </summary>
        static List<InApp> _InAppsIOSPMFree()
        {
            var l = new List<InApp>();
            l.Add( new InAppAdsRemoval( ProductId.AdsRemoval, "com.zalrizo.parkingmaniafree.removeads" ) );
            l.Add( new InAppBuyAll( ProductId.All, "com.zalrizo.parkingmaniafree.specialoffer" ) );
            l.Add( new InAppGoldenCar( ProductId.GoldenCar, "com.zalrizo.parkingmaniafree.goldencar" ) );
            l.Add( new InAppCoinPack( ProductId.CoinPack1, "com.zalrizo.parkingmaniafree.coinpack1", 100000 ) );
            l.Add( new InAppCoinPack( ProductId.CoinPack2, "com.zalrizo.parkingmaniafree.coinpack2", 200000 ) );
            l.Add( new InAppCoinPack( ProductId.CoinPack3, "com.zalrizo.parkingmaniafree.coinpack3", 500000 ) );
            l.Add( new InAppCoinPack( ProductId.CoinPack4, "com.zalrizo.parkingmaniafree.coinpack4", 1000000 ) );
            // CoinPack1Alt passes 100000 like CoinPack1. Only the ProductId and the product string
            // differ, so the two stay separate entries in the list.
            l.Add( new InAppCoinPack( ProductId.CoinPack1Alt, "com.zalrizo.parkingmaniafree.coinpack1alt", 100000 ) );
            l.Add( new InAppCoinPack( ProductId.CoinPack2Alt, "com.zalrizo.parkingmaniafree.coinpack2alt", 200000 ) );
            l.Add( new InAppCoinPack( ProductId.CoinPack3Alt, "com.zalrizo.parkingmaniafree.coinpack3alt", 500000 ) );
            l.Add( new InAppCoinPack( ProductId.CoinPack4Alt, "com.zalrizo.parkingmaniafree.coinpack4alt", 1000000 ) );
            l.Add( new InAppMagnifyingGlass( ProductId.MagnifyingGlass, "com.zalrizo.parkingmaniafree.findcoins1" ) );
            // The free catalogs number level packs 1 to 3, while the paid ones start at 2.
            l.Add( new InAppLevelPack( ProductId.LevelPack1, "com.zalrizo.parkingmaniafree.levelpack1", 1 ) );
            l.Add( new InAppLevelPack( ProductId.LevelPack2, "com.zalrizo.parkingmaniafree.levelpack2", 2 ) );
            l.Add( new InAppLevelPack( ProductId.LevelPack3, "com.zalrizo.parkingmaniafree.levelpack3", 3 ) );
            l.Add( new InAppCoinsMultiplier( ProductId.DoubleCoins, "com.zalrizo.parkingmaniafree.doublecoins", 2 ) );
            return l;
        }

        /// <summary>
        /// HD paid catalog: the same ten entries, order and amounts as _InAppsIOSPM; only the
        /// product strings differ.
        /// </summary>
        static List<InApp> _InAppsIOSPMHD()
        {
            var l = new List<InApp>();
            l.Add( new InAppBuyAll( ProductId.All, "com.zalrizo.parkingmaniahd.specialoffer" ) );
            l.Add( new InAppGoldenCar( ProductId.GoldenCar, "com.zalrizo.parkingmaniahd.goldencar" ) );
            l.Add( new InAppCoinPack( ProductId.CoinPack1, "com.zalrizo.parkingmaniahd.coinpack1", 100000 ) );
            l.Add( new InAppCoinPack( ProductId.CoinPack2, "com.zalrizo.parkingmaniahd.coinpack2", 200000 ) );
            l.Add( new InAppCoinPack( ProductId.CoinPack3, "com.zalrizo.parkingmaniahd.coinpack3", 500000 ) );
            l.Add( new InAppCoinPack( ProductId.CoinPack4, "com.zalrizo.parkingmaniahd.coinpack4", 1000000 ) );
            l.Add( new InAppMagnifyingGlass( ProductId.MagnifyingGlass, "com.zalrizo.parkingmaniahd.findcoins1" ) );
            // The paid level pack strings follow a different naming from the free levelpackN
            // strings, so a product string cannot be derived from its ProductId and each one is
            // written out.
            l.Add( new InAppLevelPack( ProductId.LevelPack2, "com.zalrizo.parkingmaniahd.50levelspack", 2 ) );
            l.Add( new InAppLevelPack( ProductId.LevelPack3, "com.zalrizo.parkingmaniahd.50levelspack2", 3 ) );
            l.Add( new InAppCoinsMultiplier( ProductId.DoubleCoins, "com.zalrizo.parkingmaniahd.doublecoins", 2 ) );
            return l;
        }

        /// <summary>
        /// HD free catalog: the same sixteen entries in the same order as _InAppsIOSPMFree, under
        /// its own product string prefix.
        /// </summary>
        static List<InApp> _InAppsIOSPMHDFree()
        {
            var l = new List<InApp>();
            l.Add( new InAppAdsRemoval( ProductId.AdsRemoval, "com.zalrizo.parkingmaniahdfree.removeads" ) );
            l.Add( new InAppBuyAll( ProductId.All, "com.zalrizo.parkingmaniahdfree.specialoffer" ) );
            l.Add( new InAppGoldenCar( ProductId.GoldenCar, "com.zalrizo.parkingmaniahdfree.goldencar" ) );
            l.Add( new InAppCoinPack( ProductId.CoinPack1, "com.zalrizo.parkingmaniahdfree.coinpack1", 100000 ) );
            l.Add( new InAppCoinPack( ProductId.CoinPack2, "com.zalrizo.parkingmaniahdfree.coinpack2", 200000 ) );
            l.Add( new InAppCoinPack( ProductId.CoinPack3, "com.zalrizo.parkingmaniahdfree.coinpack3", 500000 ) );
            l.Add( new InAppCoinPack( ProductId.CoinPack4, "com.zalrizo.parkingmaniahdfree.coinpack4", 1000000 ) );
            l.Add( new InAppCoinPack( ProductId.CoinPack1Alt, "com.zalrizo.parkingmaniahdfree.coinpack1alt", 100000 ) );
            l.Add( new InAppCoinPack( ProductId.CoinPack2Alt, "com.zalrizo.parkingmaniahdfree.coinpack2alt", 200000 ) );
            l.Add( new InAppCoinPack( ProductId.CoinPack3Alt, "com.zalrizo.parkingmaniahdfree.coinpack3alt", 500000 ) );
            l.Add( new InAppCoinPack( ProductId.CoinPack4Alt, "com.zalrizo.parkingmaniahdfree.coinpack4alt", 1000000 ) );
            l.Add( new InAppMagnifyingGlass( ProductId.MagnifyingGlass, "com.zalrizo.parkingmaniahdfree.findcoins1" ) );
            l.Add( new InAppLevelPack( ProductId.LevelPack1, "com.zalrizo.parkingmaniahdfree.levelpack1", 1 ) );
            l.Add( new InAppLevelPack( ProductId.LevelPack2, "com.zalrizo.parkingmaniahdfree.levelpack2", 2 ) );
            l.Add( new InAppLevelPack( ProductId.LevelPack3, "com.zalrizo.parkingmaniahdfree.levelpack3", 3 ) );
            l.Add( new InAppCoinsMultiplier( ProductId.DoubleCoins, "com.zalrizo.parkingmaniahdfree.doublecoins", 2 ) );
            return l;
        }

        /// <summary>
        /// Catalog for non-Android test builds. It follows the sixteen-entry free layout, with
        /// AdsRemoval, LevelPack1 and the Alt packs, under a test-only prefix.
        /// </summary>
        static List<InApp> _InAppsTestVersion()
        {
            var l = new List<InApp>();
            l.Add( new InAppAdsRemoval( ProductId.AdsRemoval, "com.torralio.parkingmania.free.removeads" ) );
            l.Add( new InAppBuyAll( ProductId.All, "com.torralio.parkingmania.free.specialoffer" ) );
            l.Add( new InAppGoldenCar( ProductId.GoldenCar, "com.torralio.parkingmania.free.goldencar1" ) );
            l.Add( new InAppCoinPack( ProductId.CoinPack1, "com.torralio.parkingmania.free.coinpack1", 100000 ) );
            l.Add( new InAppCoinPack( ProductId.CoinPack2, "com.torralio.parkingmania.free.coinpack2", 200000 ) );
            l.Add( new InAppCoinPack( ProductId.CoinPack3, "com.torralio.parkingmania.free.coinpack3", 500000 ) );
            l.Add( new InAppCoinPack( ProductId.CoinPack4, "com.torralio.parkingmania.free.coinpack4", 1000000 ) );
            l.Add( new InAppCoinPack( ProductId.CoinPack1Alt, "com.torralio.parkingmania.free.coinpack1alt", 100000 ) );
            l.Add( new InAppCoinPack( ProductId.CoinPack2Alt, "com.torralio.parkingmania.free.coinpack2alt", 200000 ) );
            l.Add( new InAppCoinPack( ProductId.CoinPack3Alt, "com.torralio.parkingmania.free.coinpack3alt", 500000 ) );
            l.Add( new InAppCoinPack( ProductId.CoinPack4Alt, "com.torralio.parkingmania.free.coinpack4alt", 1000000 ) );
            l.Add( new InAppMagnifyingGlass( ProductId.MagnifyingGlass, "com.torralio.parkingmania.free.findcoins" ) );
            l.Add( new InAppLevelPack( ProductId.LevelPack1, "com.torralio.parkingmania.free.levelpack1", 1 ) );
            l.Add( new InAppLevelPack( ProductId.LevelPack2, "com.torralio.parkingmania.free.levelpack2", 2 ) );
            l.Add( new InAppLevelPack( ProductId.LevelPack3, "com.torralio.parkingmania.free.levelpack3", 3 ) );
            l.Add( new InAppCoinsMultiplier( ProductId.DoubleCoins, "com.torralio.parkingmania.free.doublecoins", 2 ) );
            return l;
        }

        /// <summary>
        /// Google Play catalog for GPlayRegion.AJA: the sixteen-entry free layout, with a
        /// region-specific prefix so that each region has its own store strings.
        /// </summary>
        static List<InApp> _InAppsGPlayAJA()
        {
            var l = new List<InApp>();
            l.Add( new InAppAdsRemoval( ProductId.AdsRemoval, "com.zalrizo.parkingmania.android.ajag.free.removeads" ) );
            l.Add( new InAppBuyAll( ProductId.All, "com.zalrizo.parkingmania.android.ajag.free.specialoffer" ) );
            l.Add( new InAppGoldenCar( ProductId.GoldenCar, "com.zalrizo.parkingmania.android.ajag.free.goldencar" ) );
            l.Add( new InAppCoinPack( ProductId.CoinPack1, "com.zalrizo.parkingmania.android.ajag.free.coinpack1", 100000 ) );
            l.Add( new InAppCoinPack( ProductId.CoinPack2, "com.zalrizo.parkingmania.android.ajag.free.coinpack2", 200000 ) );
            l.Add( new InAppCoinPack( ProductId.CoinPack3, "com.zalrizo.parkingmania.android.ajag.free.coinpack3", 500000 ) );
            l.Add( new InAppCoinPack( ProductId.CoinPack4, "com.zalrizo.parkingmania.android.ajag.free.coinpack4", 1000000 ) );
            l.Add( new InAppCoinPack( ProductId.CoinPack1Alt, "com.zalrizo.parkingmania.android.ajag.free.coinpack1alt", 100000 ) );
            l.Add( new InAppCoinPack( ProductId.CoinPack2Alt, "com.zalrizo.parkingmania.android.ajag.free.coinpack2alt", 200000 ) );
            l.Add( new InAppCoinPack( ProductId.CoinPack3Alt, "com.zalrizo.parkingmania.android.ajag.free.coinpack3alt", 500000 ) );
            l.Add( new InAppCoinPack( ProductId.CoinPack4Alt, "com.zalrizo.parkingmania.android.ajag.free.coinpack4alt", 1000000 ) );
            l.Add( new InAppMagnifyingGlass( ProductId.MagnifyingGlass, "com.zalrizo.parkingmania.android.ajag.free.findcoins1" ) );
            l.Add( new InAppLevelPack( ProductId.LevelPack1, "com.zalrizo.parkingmania.android.ajag.free.levelpack1", 1 ) );
            l.Add( new InAppLevelPack( ProductId.LevelPack2, "com.zalrizo.parkingmania.android.ajag.free.levelpack2", 2 ) );
            l.Add( new InAppLevelPack( ProductId.LevelPack3, "com.zalrizo.parkingmania.android.ajag.free.levelpack3", 3 ) );
            l.Add( new InAppCoinsMultiplier( ProductId.DoubleCoins, "com.zalrizo.parkingmania.android.ajag.free.doublecoins", 2 ) );
            return l;
        }

        /// <summary>
        /// Google Play catalog for every region other than AJA, with the same entries and amounts
        /// as the AJA list.
        /// </summary>
        static List<InApp> _InAppsGPlayROW()
        {
            var l = new List<InApp>();
            l.Add( new InAppAdsRemoval( ProductId.AdsRemoval, "com.zalrizo.parkingmania.android.rowg.free.removeads" ) );
            l.Add( new InAppBuyAll( ProductId.All, "com.zalrizo.parkingmania.android.rowg.free.specialoffer" ) );
            l.Add( new InAppGoldenCar( ProductId.GoldenCar, "com.zalrizo.parkingmania.android.rowg.free.goldencar" ) );
            l.Add( new InAppCoinPack( ProductId.CoinPack1, "com.zalrizo.parkingmania.android.rowg.free.coinpack1", 100000 ) );
            l.Add( new InAppCoinPack( ProductId.CoinPack2, "com.zalrizo.parkingmania.android.rowg.free.coinpack2", 200000 ) );
            l.Add( new InAppCoinPack( ProductId.CoinPack3, "com.zalrizo.parkingmania.android.rowg.free.coinpack3", 500000 ) );
            l.Add( new InAppCoinPack( ProductId.CoinPack4, "com.zalrizo.parkingmania.android.rowg.free.coinpack4", 1000000 ) );
            l.Add( new InAppCoinPack( ProductId.CoinPack1Alt, "com.zalrizo.parkingmania.android.rowg.free.coinpack1alt", 100000 ) );
            l.Add( new InAppCoinPack( ProductId.CoinPack2Alt, "com.zalrizo.parkingmania.android.rowg.free.coinpack2alt", 200000 ) );
            l.Add( new InAppCoinPack( ProductId.CoinPack3Alt, "com.zalrizo.parkingmania.android.rowg.free.coinpack3alt", 500000 ) );
            l.Add( new InAppCoinPack( ProductId.CoinPack4Alt, "com.zalrizo.parkingmania.android.rowg.free.coinpack4alt", 1000000 ) );
            l.Add( new InAppMagnifyingGlass( ProductId.MagnifyingGlass, "com.zalrizo.parkingmania.android.rowg.free.findcoins1" ) );
            l.Add( new InAppLevelPack( ProductId.LevelPack1, "com.zalrizo.parkingmania.android.rowg.free.levelpack1", 1 ) );
            l.Add( new InAppLevelPack( ProductId.LevelPack2, "com.zalrizo.parkingmania.android.rowg.free.levelpack2", 2 ) );
            l.Add( new InAppLevelPack( ProductId.LevelPack3, "com.zalrizo.parkingmania.android.rowg.free.levelpack3", 3 ) );
            l.Add( new InAppCoinsMultiplier( ProductId.DoubleCoins, "com.zalrizo.parkingmania.android.rowg.free.doublecoins", 2 ) );
            return l;
        }

        /// <summary>
        /// Catalog for Android test builds whatever the store. Its entries and order match
        /// _InAppsGPlayROW; only the prefix of each product string differs.
        /// </summary>
        static List<InApp> _InAppsGPlayTest()
        {
            var l = new List<InApp>();
            l.Add( new InAppAdsRemoval( ProductId.AdsRemoval, "com.nozalrizo.parkingmania.android.rowg.free.removeads" ) );
            l.Add( new InAppBuyAll( ProductId.All, "com.nozalrizo.parkingmania.android.rowg.free.specialoffer" ) );
            l.Add( new InAppGoldenCar( ProductId.GoldenCar, "com.nozalrizo.parkingmania.android.rowg.free.goldencar" ) );
            l.Add( new InAppCoinPack( ProductId.CoinPack1, "com.nozalrizo.parkingmania.android.rowg.free.coinpack1", 100000 ) );
            l.Add( new InAppCoinPack( ProductId.CoinPack2, "com.nozalrizo.parkingmania.android.rowg.free.coinpack2", 200000 ) );
            l.Add( new InAppCoinPack( ProductId.CoinPack3, "com.nozalrizo.parkingmania.android.rowg.free.coinpack3", 500000 ) );
            l.Add( new InAppCoinPack( ProductId.CoinPack4, "com.nozalrizo.parkingmania.android.rowg.free.coinpack4", 1000000 ) );
            l.Add( new InAppCoinPack( ProductId.CoinPack1Alt, "com.nozalrizo.parkingmania.android.rowg.free.coinpack1alt", 100000 ) );
            l.Add( new InAppCoinPack( ProductId.CoinPack2Alt, "com.nozalrizo.parkingmania.android.rowg.free.coinpack2alt", 200000 ) );
            l.Add( new InAppCoinPack( ProductId.CoinPack3Alt, "com.nozalrizo.parkingmania.android.rowg.free.coinpack3alt", 500000 ) );
            l.Add( new InAppCoinPack( ProductId.CoinPack4Alt, "com.nozalrizo.parkingmania.android.rowg.free.coinpack4alt", 1000000 ) );
            l.Add( new InAppMagnifyingGlass( ProductId.MagnifyingGlass, "com.nozalrizo.parkingmania.android.rowg.free.findcoins1" ) );
            l.Add( new InAppLevelPack( ProductId.LevelPack1, "com.nozalrizo.parkingmania.android.rowg.free.levelpack1", 1 ) );
            l.Add( new InAppLevelPack( ProductId.LevelPack2, "com.nozalrizo.parkingmania.android.rowg.free.levelpack2", 2 ) );
            l.Add( new InAppLevelPack( ProductId.LevelPack3, "com.nozalrizo.parkingmania.android.rowg.free.levelpack3", 3 ) );
            l.Add( new InAppCoinsMultiplier( ProductId.DoubleCoins, "com.nozalrizo.parkingmania.android.rowg.free.doublecoins", 2 ) );
            return l;
        }

        /// <summary>
        /// Catalog for AndroidStore.Samsung: twelve entries with no Alt coin packs. Its product
        /// strings lack the reverse-domain prefix used by the other catalogs.
        /// </summary>
        static List<InApp> _InAppsSamsung()
        {
            var l = new List<InApp>();
            l.Add( new InAppAdsRemoval( ProductId.AdsRemoval, "parkingmania.android.rowg.free.removeads" ) );
            l.Add( new InAppBuyAll( ProductId.All, "parkingmania.android.rowg.free.specialoffer" ) );
            l.Add( new InAppGoldenCar( ProductId.GoldenCar, "parkingmania.android.rowg.free.goldencar" ) );
            l.Add( new InAppCoinPack( ProductId.CoinPack1, "parkingmania.android.rowg.free.coinpack1", 100000 ) );
            l.Add( new InAppCoinPack( ProductId.CoinPack2, "parkingmania.android.rowg.free.coinpack2", 200000 ) );
            l.Add( new InAppCoinPack( ProductId.CoinPack3, "parkingmania.android.rowg.free.coinpack3", 500000 ) );
            l.Add( new InAppCoinPack( ProductId.CoinPack4, "parkingmania.android.rowg.free.coinpack4", 1000000 ) );
            // This string ends in findcoins2, while the other Android catalogs use findcoins1.
            // Each string is passed exactly as written.
            l.Add( new InAppMagnifyingGlass( ProductId.MagnifyingGlass, "parkingmania.android.rowg.free.findcoins2" ) );
            l.Add( new InAppLevelPack( ProductId.LevelPack1, "parkingmania.android.rowg.free.levelpack1", 1 ) );
            l.Add( new InAppLevelPack( ProductId.LevelPack2, "parkingmania.android.rowg.free.levelpack2", 2 ) );
            l.Add( new InAppLevelPack( ProductId.LevelPack3, "parkingmania.android.rowg.free.levelpack3", 3 ) );
            l.Add( new InAppCoinsMultiplier( ProductId.DoubleCoins, "parkingmania.android.rowg.free.doublecoins", 2 ) );
            return l;
        }
    }
}

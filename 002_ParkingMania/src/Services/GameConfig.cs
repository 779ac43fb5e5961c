/*
 * Holds the game's tunable settings as strings keyed by GameConfigParam, filled with built-in
 * defaults when the class is first used. Callers read a value through GetInt or GetFloat, which
 * parse the string with the invariant culture and turn any parse failure into 0. The Config
 * property has a private setter, but the dictionary itself is mutable, so entries replaced through
 * the indexer are seen by later reads. GameConfigChanged carries a map of the same shape as
 * Config.
 */
using System;
using System.Collections.Generic;

namespace ParkingMania.Services
{

    public static class GameConfig
    {
        /// <summary>
        /// The empty starting handler lets the event be raised without a null check.
        /// </summary>
        public static event Action<IDictionary<GameConfigParam, string>> GameConfigChanged = a => { };

        static GameConfig()
        {
            // Every value is text: some are whole numbers, some decimals and some words like
            // "any", so the caller must pick the accessor that fits the entry.
            Config = new Dictionary<GameConfigParam, string>()
            {
                { GameConfigParam.ad_flood_control_secs, "60" },
                { GameConfigParam.ad_levels_before_first_ad, "5" },
                { GameConfigParam.ad_sessions_before_first_ad, "0" },
                { GameConfigParam.ad_show_on_enter_to_level, "any" },
                { GameConfigParam.ad_show_on_exit_to_menu, "any" },
                { GameConfigParam.ad_show_on_game_start, "0" },
                { GameConfigParam.ad_show_on_next_level, "any" },
                { GameConfigParam.ad_show_on_restart_level, "any" },
                { GameConfigParam.ad_show_post_cancelled_purchase, "any" },
                { GameConfigParam.ad_show_on_mp_finish, "any" },
                { GameConfigParam.iap_coinsquantity_com_zalrizo_coinpack1, "100000" },
                { GameConfigParam.iap_coinsquantity_com_zalrizo_coinpack1alt, "100000" },
                { GameConfigParam.iap_coinsquantity_com_zalrizo_coinpack2, "200000" },
                { GameConfigParam.iap_coinsquantity_com_zalrizo_coinpack2alt, "200000" },
                { GameConfigParam.iap_coinsquantity_com_zalrizo_coinpack3, "500000" },
                { GameConfigParam.iap_coinsquantity_com_zalrizo_coinpack3alt, "500000" },
                { GameConfigParam.iap_coinsquantity_com_zalrizo_coinpack4, "1000000" },
                { GameConfigParam.iap_coinsquantity_com_zalrizo_coinpack4alt, "1000000" },
                { GameConfigParam.iap_com_zalrizo_coinpack1alt, "0" },
                { GameConfigParam.iap_com_zalrizo_coinpack2alt, "0" },
                { GameConfigParam.iap_com_zalrizo_coinpack3alt, "0" },
                { GameConfigParam.iap_com_zalrizo_coinpack4alt, "0" },
                { GameConfigParam.iap_hide_removeads, "1" },
                { GameConfigParam.localReengageTimer1, "1620" },
                { GameConfigParam.localReengageTimer2, "4500" },
                { GameConfigParam.localReengageTimer3, "10800" },
                { GameConfigParam.purchase_cost_continue_after_fail, "15000" },
                { GameConfigParam.purchase_cost_extralife_base, "4000" },
                { GameConfigParam.purchase_cost_extralife_increment, "1000" },
                { GameConfigParam.purchase_cost_extralife_multiplier, "1" },
                { GameConfigParam.purchase_cost_extralife_permanent1, "50000" },
                { GameConfigParam.purchase_cost_extralife_permanent2, "150000" },
                { GameConfigParam.purchase_cost_extralife_permanent3, "350000" },
                { GameConfigParam.supersonic_1life, "1" },
                { GameConfigParam.supersonic_3lives, "1" },

                { GameConfigParam.weather_winter_snow, "0.6" },
                { GameConfigParam.weather_winter_clouds, "0.6" },
                { GameConfigParam.weather_winter_clouds_min, "0" },
                { GameConfigParam.weather_winter_clouds_max, "0.8" },

                { GameConfigParam.weather_sand_clouds, "0.2" },
                { GameConfigParam.weather_sand_clouds_min, "0" },
                { GameConfigParam.weather_sand_clouds_max, "0.2" },

                { GameConfigParam.weather_grass_rain, "0.4" },
                { GameConfigParam.weather_grass_clouds, "0.6" },
                { GameConfigParam.weather_grass_clouds_min, "0" },
                { GameConfigParam.weather_grass_clouds_max, "0.7" },

                { GameConfigParam.purchase_cost_mglass_base, "1000" },
                { GameConfigParam.event_xmas, "0" },
                { GameConfigParam.booster_price_general, "3" },
                { GameConfigParam.booster_price_sedan, "5" },
                { GameConfigParam.booster_price_trucks, "7" },
                { GameConfigParam.booster_price_utility, "5" },
                { GameConfigParam.booster_price_sport, "6" },
                { GameConfigParam.booster_price_offroad, "5" },
                { GameConfigParam.dt_count, "5" },
                { GameConfigParam.dt_count_we, "7" },

                { GameConfigParam.interstitial_floodcontrol_video, "120" },
                { GameConfigParam.interstitial_floodcontrol_static, "120" }
            };
        }

        /// <summary>
        /// Reading a parameter missing from this dictionary throws KeyNotFoundException in both
        /// accessors.
        /// </summary>
        public static Dictionary<GameConfigParam, string> Config { get; private set; }

        /// <summary>
        /// "0.6" for weather_winter_snow yields 0.6f on every device, since the invariant culture
        /// always reads the dot as the decimal separator.
        /// </summary>
        public static float GetFloat(GameConfigParam param)
        {
            float ret;

            // The result of TryParse is ignored; on failure ret stays 0, so GetFloat on "any"
            // returns 0f.
            float.TryParse(Config[param], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out ret);

            return ret;
        }

        public static int GetInt(GameConfigParam param)
        {
            int ret;

            // NumberStyles.Integer rejects a decimal point, so GetInt on "0.6" returns 0, and
            // "any" returns 0 too.
            int.TryParse(Config[param], System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out ret);

            return ret;
        }
    }
}

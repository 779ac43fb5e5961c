/*
 * Names the tunable game settings: ad triggers and flood control, coin pack quantities, purchase
 * and booster prices, re-engage timers, and weather and event switches.
 */
namespace ParkingMania.Services
{
	/// <summary>
	/// Values count up from 0 in declaration order, so inserting a member renumbers every later
	/// one; appending keeps stored numbers valid.
	/// </summary>
	public enum GameConfigParam
	{
		/// <summary>
		/// The names are lowercase with underscores, and ToString returns them unchanged, which
		/// matters wherever they are matched as text.
		/// </summary>
		ad_flood_control_secs,
		ad_levels_before_first_ad,
		ad_sessions_before_first_ad,
		ad_show_on_enter_to_level,
		ad_show_on_exit_to_menu,
		ad_show_on_game_start,
		ad_show_on_next_level,
		ad_show_on_restart_level,
		ad_show_post_cancelled_purchase,
		ad_show_on_mp_finish,
		/// <summary>
		/// Coin quantity members come in base and alt pairs for packs 1 to 4, while the product
		/// members that follow list only the alt packs.
		/// </summary>
		iap_coinsquantity_com_zalrizo_coinpack1,
		iap_coinsquantity_com_zalrizo_coinpack1alt,
		iap_coinsquantity_com_zalrizo_coinpack2,
		iap_coinsquantity_com_zalrizo_coinpack2alt,
		iap_coinsquantity_com_zalrizo_coinpack3,
		iap_coinsquantity_com_zalrizo_coinpack3alt,
		iap_coinsquantity_com_zalrizo_coinpack4,
		iap_coinsquantity_com_zalrizo_coinpack4alt,
		iap_com_zalrizo_coinpack1alt,
		iap_com_zalrizo_coinpack2alt,
		iap_com_zalrizo_coinpack3alt,
		iap_com_zalrizo_coinpack4alt,
		iap_hide_removeads,
		localReengageTimer1,
		localReengageTimer2,
		localReengageTimer3,
		purchase_cost_continue_after_fail,
		purchase_cost_extralife_base,
		purchase_cost_extralife_increment,
		purchase_cost_extralife_multiplier,
		purchase_cost_extralife_permanent1,
		purchase_cost_extralife_permanent2,
		purchase_cost_extralife_permanent3,
		supersonic_1life,
		supersonic_3lives,
		weather_winter_snow,
		weather_winter_clouds,
		/// <summary>
		/// Each weather zone's clouds member is followed by its min and max members.
		/// </summary>
		weather_winter_clouds_min,
		weather_winter_clouds_max,
		weather_sand_clouds,
		weather_sand_clouds_min,
		weather_sand_clouds_max,
		weather_grass_rain,
		weather_grass_clouds,
		weather_grass_clouds_min,
		weather_grass_clouds_max,
		purchase_cost_mglass_base,
		event_xmas,
		booster_price_general,
		booster_price_sedan,
		booster_price_trucks,
		booster_price_utility,
		booster_price_sport,
		booster_price_offroad,
		dt_count,
		dt_count_we,
		interstitial_floodcontrol_video,
		interstitial_floodcontrol_static
	}
}

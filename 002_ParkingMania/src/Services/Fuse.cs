/*
 * Wraps an IFuse object behind a GameComponent that shows ads, reports analytics events and holds
 * a remotely supplied game configuration. Initialize builds a default value for every
 * GameConfigParam and fills GameConfig from saved items through OnLoad. TryInitialize later
 * creates the IFuse object, but only if an API key applies to the current platform and build.
 * Until that succeeds, IsInited is false and every forwarding method returns without effect.
 * UpdateGameConfiguration replaces GameConfig with downloaded values, falling back to defaults per
 * key, records missing and unknown keys for DebugConfigDescription, and raises GameConfigChanged;
 * OnSave persists the values so the next OnLoad restores them.
 */
using System;
using System.Globalization;
using System.Linq;
using Microsoft.Xna.Framework;
using Newtonsoft.Json;
using ParkingMania.Services.Ads;
using ParkingMania.Services.SaveGame;
using System.Collections.Generic;
using System.Text;
using Trace = System.Diagnostics.Trace;
using Debug = System.Diagnostics.Debug;

namespace ParkingMania.Services
{
	/// <summary>
	/// Implements IAd for showing and checking ads, and ISaveable so that the configuration
	/// survives restarts.
	/// </summary>
	public class Fuse : GameComponent, IAd, ISaveable
	{
        #region GameConfigParam
        /// <summary>
        /// Each member name is used verbatim as the downloaded config key and, behind ITEM_PREFIX,
        /// as the saved item key. Renaming a member therefore loses its stored and remote values.
        /// Every member also needs an entry in the defaults built in Initialize.
        /// </summary>
        public enum GameConfigParam
        {
            ad_flood_control_secs,
            ad_levels_before_first_ad,
            ad_sessions_before_first_ad,
            ad_show_on_enter_to_level,
            ad_show_on_exit_to_menu,
            ad_show_on_game_start,
            ad_show_on_next_level,
            ad_show_on_restart_level,
            ad_show_post_cancelled_purchase,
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
	    }

        #endregion
        #region CurrencyType
        /// <summary>
        /// RegisterCurrency sends these explicit numbers as ints and asserts that they lie between
        /// 1 and 4.
        /// </summary>
        public enum CurrencyType
        {
            Coins = 1,
            UniqueCompletedLevels = 2,
            TotalCompletedLevels = 3
        }
        #endregion
        #region AdZone

        /// <summary>
        /// Disabled is skipped when ads are cached, and the other members become zone names through
        /// GetAdZoneString.
        /// </summary>
        public enum AdZone
        {
            Disabled,
            Static,
            Video,
            Any
        }
        /// <summary>
        /// Lowercases the member name with the invariant culture, so AdZone.Video gives "video".
        /// </summary>
        public static string GetAdZoneString(AdZone zone)
        {
            return zone.ToString().ToLowerInvariant();
        }
        #endregion

        /// <summary>
        /// Prefix for saved items, so ad_flood_control_secs is stored as
        /// "cfg.ad_flood_control_secs".
        /// </summary>
        const string ITEM_PREFIX = "cfg.";

        #region Fields

	    /// <summary>
	    /// Stays null until TryInitialize succeeds, and IsInited tests exactly this.
	    /// </summary>
	    private IFuse _fuse;
	    /// <summary>
	    /// Receives AdShown before an ad is displayed and AdHidden when the SDK reports that the ad
	    /// is closing.
	    /// </summary>
	    private IAdListener _adListener;

	    /// <summary>
	    /// Fallback value for each parameter. It is used on load, for keys missing from a download,
	    /// and when a stored value does not parse as a float.
	    /// </summary>
	    private Dictionary<GameConfigParam, string> _defaultGameConfig;
        /// <summary>
        /// Holds the last non-empty download and stays empty until one arrives. Its emptiness
        /// decides whether DebugConfigDescription lists downloaded or default params.
        /// </summary>
        private IDictionary<string, string> _downloadedConfig;

	    /// <summary>
	    /// Parameters that were absent from the last download and were filled with defaults
	    /// instead.
	    /// </summary>
	    private List<GameConfigParam> _missingConfigParams;
        /// <summary>
        /// Downloaded keys that match no GameConfigParam name.
        /// </summary>
        private List<string> _unknownConfigParams;

	    /// <summary>
	    /// Changes only through the IsAdsEnabled setter, which ignores every call made before
	    /// IsInited.
	    /// </summary>
	    private bool _isAdsEnabled;
        #endregion

        #region Singleton
	    public static Fuse Instance { get; private set; }
	    /// <summary>
	    /// Each construction replaces Instance. Enabled is false, so Update never runs for this
	    /// component.
	    /// </summary>
	    public Fuse(Game game)
			: base(game)
		{
		    Enabled = false;
			Instance = this;
		}
	    #endregion

	    public IFuse IFuse
	    {
	        get { return _fuse; }
	    }

	    public bool IsInited
	    {
	        get { return _fuse != null; }
	    }
		
		/// <summary>
		/// The defaults and the four containers must exist before OnLoad runs, because OnLoad
		/// clears GameConfig and reads the defaults for every parameter.
		/// </summary>
		public override void Initialize()
		{
		    _defaultGameConfig = new Dictionary<GameConfigParam, string>
		        {
		            {GameConfigParam.ad_flood_control_secs, "60"},
		            {GameConfigParam.ad_levels_before_first_ad, "5"},
		            {GameConfigParam.ad_sessions_before_first_ad, "0"},
		            {GameConfigParam.ad_show_on_enter_to_level, "any"},
		            {GameConfigParam.ad_show_on_exit_to_menu, "any"},
		            {GameConfigParam.ad_show_on_game_start, "0"},
		            {GameConfigParam.ad_show_on_next_level, "any"},
		            {GameConfigParam.ad_show_on_restart_level, "any"},
		            {GameConfigParam.ad_show_post_cancelled_purchase, "any"},
		            {GameConfigParam.iap_coinsquantity_com_zalrizo_coinpack1, "100000"},
		            {GameConfigParam.iap_coinsquantity_com_zalrizo_coinpack1alt, "100000"},
		            {GameConfigParam.iap_coinsquantity_com_zalrizo_coinpack2, "200000"},
		            {GameConfigParam.iap_coinsquantity_com_zalrizo_coinpack2alt, "200000"},
		            {GameConfigParam.iap_coinsquantity_com_zalrizo_coinpack3, "500000"},
		            {GameConfigParam.iap_coinsquantity_com_zalrizo_coinpack3alt, "500000"},
		            {GameConfigParam.iap_coinsquantity_com_zalrizo_coinpack4, "1000000"},
		            {GameConfigParam.iap_coinsquantity_com_zalrizo_coinpack4alt, "1000000"},
		            {GameConfigParam.iap_com_zalrizo_coinpack1alt, "0"},
		            {GameConfigParam.iap_com_zalrizo_coinpack2alt, "0"},
		            {GameConfigParam.iap_com_zalrizo_coinpack3alt, "0"},
		            {GameConfigParam.iap_com_zalrizo_coinpack4alt, "0"},
		            {GameConfigParam.iap_hide_removeads, "1"},
		            {GameConfigParam.localReengageTimer1, "1620"},
		            {GameConfigParam.localReengageTimer2, "4500"},
		            {GameConfigParam.localReengageTimer3, "10800"},
		            {GameConfigParam.purchase_cost_continue_after_fail, "20000"},
		            {GameConfigParam.purchase_cost_extralife_base, "4000"},
		            {GameConfigParam.purchase_cost_extralife_increment, "1000"},
		            {GameConfigParam.purchase_cost_extralife_multiplier, "1"},
		            {GameConfigParam.purchase_cost_extralife_permanent1, "50000"},
		            {GameConfigParam.purchase_cost_extralife_permanent2, "150000"},
		            {GameConfigParam.purchase_cost_extralife_permanent3, "350000"},
		            {GameConfigParam.supersonic_1life, "1"},
		            {GameConfigParam.supersonic_3lives, "1"},
		            {GameConfigParam.weather_winter_snow, "0.6"},
		            {GameConfigParam.weather_winter_clouds, "0.6"},
		            {GameConfigParam.weather_winter_clouds_min, "0"},
		            {GameConfigParam.weather_winter_clouds_max, "0.8"},
		            {GameConfigParam.weather_sand_clouds, "0.2"},
		            {GameConfigParam.weather_sand_clouds_min, "0"},
		            {GameConfigParam.weather_sand_clouds_max, "0.2"},
		            {GameConfigParam.weather_grass_rain, "0.4"},
		            {GameConfigParam.weather_grass_clouds, "0.6"},
		            {GameConfigParam.weather_grass_clouds_min, "0"},
		            {GameConfigParam.weather_grass_clouds_max, "0.7"},
                    {GameConfigParam.purchase_cost_mglass_base, "1000"},
		            {GameConfigParam.event_xmas, "0"}
		        };
            // try to guarantee we have defaults participated
		    Array configParams = Enum.GetValues(typeof (GameConfigParam));
            // Debug-only check that every enum member has a default. Without one, OnLoad and
            // UpdateGameConfiguration would throw KeyNotFoundException for that member.
            foreach (GameConfigParam param in configParams)
                Debug.Assert(_defaultGameConfig.ContainsKey(param), "Supply GameConfigParam name: " + param);
            GameConfig = new Dictionary<GameConfigParam, string>(_defaultGameConfig.Count);
            _downloadedConfig = new Dictionary<string, string>(_defaultGameConfig.Count);
            _missingConfigParams = new List<GameConfigParam>();
            _unknownConfigParams = new List<string>();
            // Fills GameConfig from saved items, using the default for anything not saved, and
            // raises GameConfigChanged once.
            OnLoad(SaveGameLoaders.Default);
		}

	    /// <summary>
	    /// Does nothing when already inited, when the service is unavailable, or when no API key
	    /// applies. The listener is stored only on the path that creates the SDK object, so later
	    /// ad calls can rely on it whenever IsInited is true.
	    /// </summary>
	    public void TryInitialize(IAdListener listener)
	    {
		    if (!IsInited)
		    {
                if (!ServicesAvailability.IsFuseAvailable)
                    return;

                if (string.IsNullOrEmpty(_GetApiKey()))
			        return;

			    _fuse = new FuseAndroid();
		        if (_fuse == null)
		            return;

		        Trace.WriteLine("Fuse Init");

		        _adListener = listener;

		        // Forwards every ad close to the listener as AdHidden through _OnAdWillClose.
		        _fuse.AdWillClose += _OnAdWillClose;
		        _fuse.Init();
		    }
	    }

        /// <summary>
        /// Unhooks the close event and drops the SDK object and listener, but only if
        /// initialization happened, then clears Instance.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (IsInited)
                {
                    _fuse.AdWillClose -= _OnAdWillClose;
                    _fuse = null;
                    _adListener = null;
                }

                Instance = null;
            }
            base.Dispose(disposing);
        }

        #region Session

        /// <summary>
        /// Uses the same platform key as TryInitialize and is silently ignored before init.
        /// </summary>
        public void StartSession()
        {
            if (!IsInited)
                return;
            _fuse.StartSession(_GetApiKey());
        }

        /// <summary>
        /// False before init, and otherwise reported by the SDK object.
        /// </summary>
        public bool IsSessionStarted
        {
            get { return IsInited && _fuse.IsSessionStarted; }
        }

        #endregion
        #region Helpers

        /// <summary>
        /// Returns null when the service is unavailable, or on Android for any store other than
        /// GPlay. On GPlay, region ROW picks the global key and every other region picks the
        /// remaining one. On iOS, one of four keys is chosen by the HD and paid flags. On any other
        /// platform it returns the empty string, which TryInitialize treats the same as null.
        /// </summary>
        private string _GetApiKey()
        {
            if(!ServicesAvailability.IsFuseAvailable)
                return null;

            string appKey = "";
            if (Ixrivan.Engine.Platform.IsIOS)
            {
                if (Version.IsHD)
                {
                    appKey = (Version.IsPaid ? "FUSE_APP_KEY_IOS_HD_PAID" : "FUSE_APP_KEY_IOS_HD_FREE");
                }
                else
                {
                    appKey = (Version.IsPaid ? "FUSE_APP_KEY_IOS_PAID" : "FUSE_APP_KEY_IOS_FREE");
                }
            }
            else if (Ixrivan.Engine.Platform.IsAndroid)
            {
                switch (Version.AndroidStore)
                {
                    case AndroidStore.GPlay:
                        switch (Version.GPlayRegion)
                        {
                            case GPlayRegion.ROW:
                                appKey = "FUSE_APP_KEY_ANDROID_GLOBAL";
                                break;
                            default:
                                appKey = "FUSE_APP_KEY_ANDROID_CHINA";
                                break;
                        }
                        break;
                    default:
                        return null;
                }
            }
            return appKey;
        }

	    /// <summary>
	    /// Skipped in paid builds as well as before init.
	    /// </summary>
	    public void DisplayNotifications()
	    {
            if (!IsInited || Version.IsPaid)
				return;
            _fuse.DisplayNotifications();
	    }

	    #endregion

        #region IAd
	    /// <summary>
	    /// Setting true checks ad availability for the static, video and any zones. Setting false
	    /// only stores the flag. Setting the value it already holds, or setting anything before
	    /// init, changes nothing.
	    /// </summary>
	    public bool IsAdsEnabled 
        { get
	        {
                return _isAdsEnabled;
            } 
            set
	        {
	            if (!IsInited)
	                return;
                if (_isAdsEnabled != value)
	            {
	                _isAdsEnabled = value;
                    if (value)
	                {
	                    foreach (AdZone zone in Enum.GetValues(typeof(AdZone)))
                        {
                            if (zone != AdZone.Disabled)
                                CacheAd(GetAdZoneString(zone));
                        }
	                }
	            }
	        }
        }

	    /// <summary>
	    /// Tells the listener the ad is shown before asking the SDK to display it. The matching
	    /// AdHidden arrives later through _OnAdWillClose.
	    /// </summary>
	    public void ShowAd(string zone)
	    {
	        if (!IsInited)
	            return;
	        _adListener.AdShown();
	        _fuse.DisplayAdForZone(zone);
	    }

	    void _OnAdWillClose()
	    {
	        _adListener.AdHidden();
	    }

	    public string Name { get { return "Fuse"; } }

	    /// <summary>
	    /// Performs no separate caching. It delegates to IsAdCached and discards the result.
	    /// </summary>
	    public void CacheAd(string zone)
	    {
	        IsAdCached(zone); // Just to be in sync with details
	    }

	    /// <summary>
	    /// Returns false before init, and otherwise the SDK's availability answer for that zone
	    /// name.
	    /// </summary>
	    public bool IsAdCached(string zone)
	    {
	        if (!IsInited)
	            return false;
	        return _fuse.IsAdAvailableForZone(zone);
	    }

	    #endregion

        #region GameConfig

	    /// <summary>
	    /// After OnLoad or a successful update, holds exactly one value per GameConfigParam. Values
	    /// are raw strings, and GetFloat gives a numeric reading.
	    /// </summary>
	    public Dictionary<Fuse.GameConfigParam, string> GameConfig { get; private set; }

	    /// <summary>
	    /// A null or empty download leaves the current config, the diagnostics and the event
	    /// untouched.
	    /// </summary>
	    public void UpdateGameConfiguration()
	    {
            if(!IsInited)
                return;
            IDictionary<string, string> downloadedConfig = _fuse.GameConfiguration;
	        if (downloadedConfig != null && downloadedConfig.Count > 0)
	        {
                // Keeps the SDK's dictionary by reference for DebugConfigDescription.
                _downloadedConfig = downloadedConfig;
                GameConfig.Clear();
                _missingConfigParams.Clear();
                _unknownConfigParams.Clear();
                var paramValues = (GameConfigParam[]) Enum.GetValues(typeof (GameConfigParam));
                string value;
                foreach (var param in paramValues) 
                {
	                value = null;
                    // Matches keys by exact enum member name. A missing key takes the default and
                    // is recorded as missing.
                    if (!_downloadedConfig.TryGetValue(param.ToString(), out value))
                    {
                        value = _defaultGameConfig[param];
                        _missingConfigParams.Add(param);
                    }
                    GameConfig.Add(param, value);
                }
                // now we have a list containing all downoaded keys which are not in Fuse.GameConfigParam
                _unknownConfigParams = new List<string>(_downloadedConfig.Keys);
                foreach (string name in Enum.GetNames(typeof(GameConfigParam)))
                {
                    _unknownConfigParams.Remove(name);
                }

                // Raised once the whole dictionary is rebuilt, and passes the live GameConfig
                // instance rather than a copy.
                GameConfigChanged(GameConfig);
            }
	    }

        /// <summary>
        /// Starts with an empty handler so that OnLoad and UpdateGameConfiguration can raise it
        /// without subscribers.
        /// </summary>
        public event Action<IDictionary<GameConfigParam, string>> GameConfigChanged = param0 => { };

	    /// <summary>
	    /// Builds multi-line text. The missing and unknown lists appear only when non-empty. Then
	    /// come either the downloaded key=value pairs or, if nothing has been downloaded, the
	    /// current GameConfig pairs under the "Default params" label; after OnLoad these may be
	    /// saved values.
	    /// </summary>
	    public string DebugConfigDescription
	    {
	        get
	        {
                StringBuilder info = new StringBuilder();
                if (_missingConfigParams.Count > 0)
                {
                    info.Append("Missing params: ");
                    info.Append(string.Join(", ", _missingConfigParams));
                    info.Append(Environment.NewLine + Environment.NewLine);
                }

                if (_unknownConfigParams.Count > 0)
                {
                    info.Append("Unknown params: ");
                    info.Append(string.Join(", ", _unknownConfigParams));
                    info.Append(Environment.NewLine + Environment.NewLine);
                }

                if (_downloadedConfig.Count > 0)
                {
                    info.Append("Downloaded params:" + Environment.NewLine);
                    info.Append(string.Join(Environment.NewLine, _downloadedConfig.Select(p => (p.Key + "=" + p.Value))));
                }
                else
                {
                    info.Append("Default params:" + Environment.NewLine);
                    info.Append(string.Join(Environment.NewLine, GameConfig.Select(p => (p.Key + "=" + p.Value))));
                }
                
	            return info.ToString();
	        }
	    }

	    #endregion
        #region RegisterAndroidInAppPurchase
	    /// <summary>
	    /// Forwarded unchanged, and dropped before init. Unlike the analytics calls, it still runs
	    /// in paid builds.
	    /// </summary>
	    public void RegisterAndroidInAppPurchase(int purchaseState, string purchaseToken, string sku, string orderId, long purchaseTime, string developerPayload, float price, string currency)
	    {
	        if (!IsInited)
	            return;
	        _fuse.RegisterAndroidInAppPurchase(purchaseState, purchaseToken, sku, orderId, purchaseTime, developerPayload, price, currency);
	    }
        #endregion
        #region RegisterEvent

	    /// <summary>
	    /// Ignored before init and in paid builds. A null variables map is replaced by an empty one
	    /// before forwarding.
	    /// </summary>
	    public void RegisterEvent(string name, string paramName, string paramValue, Dictionary<string, int> variables = null)
	    {
	        if (!IsInited || Version.IsPaid)
				return;
	        if (variables == null)
	            variables = new Dictionary<string, int>();
            _fuse.RegisterEvent(name, paramName, paramValue, variables);
	    }

	    #endregion

        #region RegisterLevel
        /// <summary>
        /// Ignored before init and in paid builds.
        /// </summary>
        public void RegisterLevel(int level)
        {
            if (!IsInited || Version.IsPaid)
                return;
            _fuse.RegisterLevel(level);
        }
	    #endregion

        #region RegisterCurrency

	    /// <summary>
	    /// Ignored before init and in paid builds. The enum value is sent as an int, and the assert
	    /// fires for any value outside 1 to 4.
	    /// </summary>
	    public void RegisterCurrency(CurrencyType type, int balance)
	    {
            if (!IsInited || Version.IsPaid)
				return;

            int intType = (int) type;
            Trace.Assert(1 <= intType && intType <= 4);
            _fuse.RegisterCurrency(intType, balance);
	    }
	    #endregion

        #region OnLoad, OnSave
        /// <summary>
        /// Reads each parameter under ITEM_PREFIX plus its name, passing the default as the
        /// fallback, and then raises GameConfigChanged. It clears GameConfig first, so it can only
        /// run after Initialize has created that dictionary.
        /// </summary>
        public void OnLoad(ILoader loader)
        {
            GameConfig.Clear();
            var paramValues = (GameConfigParam[])Enum.GetValues(typeof(GameConfigParam));
            string value;
            foreach (var param in paramValues)
            {
	            value = null;
                loader.LoadItem(ITEM_PREFIX + param, out value, _defaultGameConfig[param]);
                GameConfig.Add(param, value);
            }
            GameConfigChanged(GameConfig);
        }

        /// <summary>
        /// Writes every current GameConfig entry to the local saver under its prefixed key, so a
        /// downloaded configuration comes back on the next OnLoad.
        /// </summary>
        public void OnSave(ISaver saverLocal, ISaver saverServer)
        {
            foreach (var item in GameConfig)
            {
                var param = item.Key;
                var value = item.Value;
                saverLocal.SaveItem(ITEM_PREFIX + param, value);
            }
        }
	    #endregion

        #region GetFloat

        /// <summary>
        /// Parses with the invariant culture, so "0.6" gives 0.6 whatever the device's decimal
        /// separator. If the current value fails to parse, it parses the default instead, and if
        /// that also fails it returns 0.
        /// </summary>
        public float GetFloat(GameConfigParam param)
        {
            float value;
            if (!float.TryParse(GameConfig[param], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                float.TryParse(_defaultGameConfig[param], NumberStyles.Float, CultureInfo.InvariantCulture, out value);
            return value;
        }
        #endregion
    }
}

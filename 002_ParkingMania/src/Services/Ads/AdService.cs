/*
 * Decides whether and where to show ads, using two providers: a Fuse-backed one (AdWindows on
 * Windows) and the HTTP-based AdTorralio. Data changes create or drop the providers according to
 * HasAdsEnabled. Game-config changes rebuild the reason-to-zone map and the three gating numbers.
 * Callers go through ShowAdIfReady or ShowAdThenChangeState, which route to the AdController
 * screen only when _IsAdReady passes; ShowAd then uses whichever provider has an ad cached,
 * AdTorralio first. Providers report back through AdShown and AdHidden, which pause and resume
 * audio and restart the flood-control clock.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Services.Controller;
using Ixrivan.Engine;
using ParkingMania.Network;
using ParkingMania.Services.Data;


namespace ParkingMania.Services.Ads
{
	public partial class AdService : GameComponent, IAdListener
	{
		/// <summary>
		/// Set in the constructor and cleared in Dispose, so it points at the last constructed
		/// service until it is disposed.
		/// </summary>
		public static AdService Instance { get; private set; }

        /// <summary>
        /// Initialised with empty delegates so AdShown and AdHidden can raise them without a null
        /// check.
        /// </summary>
        public event Action OnAdShown = () => {};
        public event Action OnAdHidden = () => {};

		public static bool NoAds;
		/// <summary>
		/// When set, MoreAds lets _IsAdReady pass the zone, session, level and flood-control gates,
		/// and lets ShowAd pass flood control; HasAdsEnabled still applies.
		/// </summary>
		public static bool MoreAds;

        /// <summary>
        /// Read by AdTorralio, which then requests ads under its test app id.
        /// </summary>
        public static bool TestTorralioAds;

		private IAd _adFuse;
		private ISupersonicAd _supersonic;
		private AdTorralio _adTorralio;

        /// <summary>
        /// These start at int.MaxValue so every gate blocks until Initialize applies the game
        /// config; after that, a value that fails to parse becomes 0 through int.TryParse.
        /// </summary>
        private int _adShowIntervalSec = int.MaxValue;
        private int _sessionsBeforeFirstAd = int.MaxValue;
        private int _levelsBeforeFirstAd = int.MaxValue;
        /// <summary>
        /// Defaults to DateTime.MinValue, so the first flood-control check sees a huge elapsed time
        /// and passes.
        /// </summary>
        private DateTime _lastTimeAdShown;
        /// <summary>
        /// _IsAdReady and ShowAd index this directly, so a reason must have been added by
        /// _OnGameConfigChanged before it is asked about.
        /// </summary>
        private Dictionary<AdShowReason, Fuse.AdZone> _mapAdShowReasonToZone = new Dictionary<AdShowReason, Fuse.AdZone>();

		public AdService(Game game) : base(game)
		{
			// Disabled so the game loop does not call Update on this component; it works only
			// through events and direct calls.
			Enabled = false;
			Instance = this;

            // Gives IsSupersonicAdsAvailable and ShowSupersonicAd an object before InitSupersonic
            // replaces it.
            _supersonic = new SupersonicStub();
		}

        public override void Initialize()
        {
            // Subscribes, then runs the handler once so providers match the current data at once;
            // the game config below follows the same pattern.
            DataService.Instance.DataChanged += _OnDataChanged;

            _OnDataChanged();

            Fuse.Instance.GameConfigChanged += _OnGameConfigChanged;
            _OnGameConfigChanged(Fuse.Instance.GameConfig);
        }

		protected override void Dispose(bool disposing)
		{
            if (disposing)
            {
                // Either singleton may be null at teardown, so each unsubscribe is guarded.
                if (DataService.Instance != null)
                    DataService.Instance.DataChanged -= _OnDataChanged;
                if (Fuse.Instance != null)
                    Fuse.Instance.GameConfigChanged -= _OnGameConfigChanged;
            	Instance = null;
            }

   	        base.Dispose(disposing);
		}

        /// <summary>
        /// Runs on every data change, such as a remove-ads purchase, and keeps providers in step
        /// with HasAdsEnabled. The Fuse provider is created lazily and dropped when ads turn off.
        /// AdTorralio is created and primed when ads turn on and dropped otherwise. Because
        /// creation checks for null, a dropped provider is rebuilt on a later change if ads come
        /// back.
        /// </summary>
        private void _OnDataChanged()
        {
            if (_adFuse == null && ServicesAvailability.IsFuseAvailable)
            {
                if (Platform.IsWindows)
                {
                    _adFuse = new AdWindows(this);
                }
                else
                {
                    // If TryInitialize fails, _adFuse stays null and creation is tried again on
                    // the next data change.
                    if (!Fuse.Instance.IsInited)
                    {
                        Fuse.Instance.TryInitialize(this);
                        Fuse.Instance.StartSession();
                    }
                    _adFuse = Fuse.Instance.IsInited ? Fuse.Instance : null;   
                }
            }

            if (_adFuse != null)
            {
                if (Fuse.Instance.IsInited)
                {
                    // The Fuse flag is only set once Fuse is initialised; with AdWindows on
                    // Windows, Fuse may still be uninitialised here.
                    Fuse.Instance.IsAdsEnabled = HasAdsEnabled;
                }
                if (!HasAdsEnabled)
                {
                    _adFuse = null;
                }
            }

            if (HasAdsEnabled)
            {
                if (_adTorralio == null)
                {
                    _adTorralio = new AdTorralio(this);
                    // Starts a download at once so an ad may already be cached at the first
                    // _IsAdReady check; AdTorralio's cache does not depend on the zone argument.
                    _adTorralio.CacheAd("");
                }
            }
            else if (_adTorralio != null)
            {
                _adTorralio = null;
            }
        }

        /// <summary>
        /// Rebuilds the map for each config. Each zone value is parsed case-insensitively into
        /// Fuse.AdZone; a value that does not parse maps its reason to Disabled, so that trigger
        /// shows nothing unless MoreAds is set.
        /// </summary>
        private void _OnGameConfigChanged(IDictionary<Fuse.GameConfigParam, string> gameConfig)
        {
            _mapAdShowReasonToZone.Clear();

            var paramToReason = new Dictionary<Fuse.GameConfigParam, AdShowReason>
            {
                { Fuse.GameConfigParam.ad_show_on_enter_to_level, AdShowReason.EnterToLevel },
                { Fuse.GameConfigParam.ad_show_on_exit_to_menu, AdShowReason.ExitToMenu },
                { Fuse.GameConfigParam.ad_show_on_game_start, AdShowReason.GameStart },
                { Fuse.GameConfigParam.ad_show_on_next_level, AdShowReason.NextLevel },
                { Fuse.GameConfigParam.ad_show_on_restart_level, AdShowReason.RestartLevel },
                { Fuse.GameConfigParam.ad_show_post_cancelled_purchase, AdShowReason.CancelledPurchase },
            };

            foreach (var pair in paramToReason)
            {
                Fuse.AdZone zone;
                if (Enum.TryParse(gameConfig[pair.Key], true, out zone))
                {
                    _mapAdShowReasonToZone[pair.Value] = zone;
                }
                else
                {
                    _mapAdShowReasonToZone[pair.Value] = Fuse.AdZone.Disabled;
                }
            }

            // On failure int.TryParse writes 0. For example, an unparseable ad_flood_control_secs
            // removes the interval, and an unparseable ad_sessions_before_first_ad only blocks
            // while SessionsNum is 0 or less.
            int.TryParse(gameConfig[Fuse.GameConfigParam.ad_flood_control_secs], out _adShowIntervalSec);
            int.TryParse(gameConfig[Fuse.GameConfigParam.ad_sessions_before_first_ad], out _sessionsBeforeFirstAd);
            int.TryParse(gameConfig[Fuse.GameConfigParam.ad_levels_before_first_ad], out _levelsBeforeFirstAd);
        }

        public void ShowOfferWall()
        {
        }

        public void HideOfferWall()
        {
        }

		#region Ad event listening
		public void AdShown()
		{
            // Stamped on show too, so the interval starts even if no hide is reported.
            _lastTimeAdShown = DateTime.Now;

	        Trace.WriteLine("[AD_SERVICE] ad shown.");

            // stop audio
            MusicService.Instance.Pause();
			SoundService.Instance.PauseAll();

	        OnAdShown();
		}

		public void AdHidden()
		{
            // Restamped on hide, so the flood-control interval counts from when the ad closed.
            _lastTimeAdShown = DateTime.Now;

	        Trace.WriteLine("[AD_SERVICE] ad hidden.");

            // resume audio
            MusicService.Instance.Resume();
			SoundService.Instance.ResumeAll();

	        OnAdHidden();
		}
		#endregion

		#region Ads during game events
        private ParkingMania.States.AdController AdController { get { return ParkingManiaGame.Instance.AdController; } }

        /// <summary>
        /// Returns a task the caller can await. When an ad is ready and none is pending, it
        /// schedules the AdController screen, set up to return to the current controller, and the
        /// task completes on that controller's next Entered event. Otherwise, including while an
        /// earlier call is still pending, the task completes at once with no ad.
        /// </summary>
        public Task ShowAdIfReady(AdShowReason reason)
        {
            var tcs = new TaskCompletionSource<object>();
            if (_tcsShowAdIfReady == null &&
                _IsAdReady(reason))
            {
                Trace.WriteLine("AdService.ShowAdIfReady " + reason);
                AdController.Setup(reason, GE.ControllerService.CurrentController);
                GE.ControllerService.ScheduleChange(AdController, false);

                _tcsShowAdIfReady = tcs;
                // Subscribed on the controller current now, so completion waits for control to
                // return to it, not for the ad screen to open.
                GE.ControllerService.CurrentController.Entered += _OnCurrentControllerEntered;
            }
            else
            {
                tcs.SetResult(null);
            }

            return tcs.Task;
        }

        private TaskCompletionSource<object> _tcsShowAdIfReady;
        private void _OnCurrentControllerEntered(Controller controller)
        {
            // Unsubscribes before completing so a later Entered of the same controller does not
            // reach SetResult with a null field; clearing the field lets the next ShowAdIfReady
            // start another ad.
            controller.Entered -= _OnCurrentControllerEntered;
            _tcsShowAdIfReady.SetResult(null);
            _tcsShowAdIfReady = null;
        }

        /// <summary>
        /// When an ad is ready, the switch is redirected through AdController, which carries
        /// nextController as its destination; otherwise nextController is scheduled directly, with
        /// unloadCurrent passed through either way.
        /// </summary>
        public void ShowAdThenChangeState(AdShowReason reason, Controller nextController, bool unloadCurrent)
		{
			if (_IsAdReady(reason))
			{
                Trace.WriteLine("AdService.ShowAdThenChangeState " + reason);
                AdController.Setup(reason, nextController); // we show ad on AdController page
				nextController = AdController;   // and go to nextController after an ad was hidden
			}

			GE.ControllerService.ScheduleChange(nextController, unloadCurrent);
		}

		/// <summary>
		/// False when the ad service is marked unavailable or a remove-ads purchase is recorded;
		/// every show path and the provider sync depend on it.
		/// </summary>
		public bool HasAdsEnabled
		{
			get
			{
                if (!ServicesAvailability.IsAdServiceAvailable)
                {
                    return false;
                }

				if (DataService.Instance.Store.RemoveAdsBought)
				{
					return false;
				}

				return true;
			}
		}

		/*
		 * Check if ad can be shown. If it is, cache next one. Othwerwise - cache current ad (preload).
		 */
        private bool _IsAdReady(AdShowReason reason)
        {
            // Gates run in order: ads enabled, zone, sessions, levels, flood control, then the
            // provider cache. With MoreAds set, only the first and last can refuse.
            if (!HasAdsEnabled)
            {
                return false;
            }

            var zone = _mapAdShowReasonToZone[reason];
            if (zone == Fuse.AdZone.Disabled && !MoreAds)
            {
                return false;
            }

            // With _sessionsBeforeFirstAd = 2, sessions 1 and 2 are blocked and ads start from
            // session 3; the level gate below works the same on completed levels.
            if (DataService.Instance.GameStats.SessionsNum <= _sessionsBeforeFirstAd)
            {
                Trace.WriteLine(string.Format("AdService._IsAdReady is false, _sessionsBeforeFirstAd {0}<={1}", DataService.Instance.GameStats.SessionsNum, _sessionsBeforeFirstAd));
				if (!MoreAds)
				{
					return false;
				}
            }

            if (DataService.Instance.Levels.CompletedLevelsNumber <= _levelsBeforeFirstAd)
            {
                Trace.WriteLine(string.Format("AdService._IsAdReady is false, _levelsBeforeFirstAd {0}<={1}", DataService.Instance.Levels.CompletedLevelsNumber, _levelsBeforeFirstAd));
				if (!MoreAds)
				{
					return false;
				}
            }

            var time = DateTime.Now;
            // If the clock moved back so the stamp lies in the future, it is reset to now; elapsed
            // then reads 0 and the full interval is waited instead of a negative span.
            if (_lastTimeAdShown > time)
            {
                _lastTimeAdShown = time;
            }
            // Example: with an interval of 60 s and the last ad hidden 45 s ago, 45 < 60 blocks,
            // logged as 15 s left.
            if ((time - _lastTimeAdShown).TotalSeconds < _adShowIntervalSec)
            {
                Trace.WriteLine(string.Format("AdService._IsAdReady is false, too early ({0:0.#} s left)", _adShowIntervalSec - (time - _lastTimeAdShown).TotalSeconds));
				if (!MoreAds)
				{
					return false;
				}
            }

			bool precachedAdTorralio, precachedFuse;
        	// Even when this returns false, the call starts an AdTorralio download, so a later
        	// check may succeed.
        	var isReady = _CheckAndCacheAds(reason, out precachedAdTorralio, out precachedFuse);
			Trace.WriteLine(string.Format("AdService._IsAdReady is {0}, reason {1}, zone {2}", isReady, reason, Fuse.GetAdZoneString(zone)));
            return isReady;
        }

		/// <summary>
		/// Reports whether either provider has an ad for the reason's zone and asks AdTorralio to
		/// cache one if it has none; the Fuse provider is only queried. The out flags let ShowAd
		/// pick the provider.
		/// </summary>
		private bool _CheckAndCacheAds(AdShowReason reason, out bool isPrecachedAdTorralio, out bool isPrecachedFuse)
		{
			var zone = _mapAdShowReasonToZone[reason];
			var zoneString = Fuse.GetAdZoneString(zone);
            Trace.WriteLine("_CheckAndCacheAds " + reason);

            // check if ad is cached
			var cachedAdTorralio = _adTorralio != null && _adTorralio.IsAdCached(zoneString);

			var fuseAvailable = _adFuse != null && _adFuse.IsAdCached(zoneString);

			// cache next ads
			if (!cachedAdTorralio && _adTorralio != null)
			{
				Trace.WriteLine("_CheckAndCacheAds caching AdTorralio");
				_adTorralio.CacheAd(zoneString);
			}
			if (!fuseAvailable)
			{
				Trace.WriteLine("_CheckAndCacheAds Fuse ad not available");
			}

			isPrecachedAdTorralio = cachedAdTorralio;
			isPrecachedFuse = fuseAvailable;
			Trace.WriteLine(string.Format("_CheckAndCacheAds cachedAdTorralio={0} fuseAvailable={1}", cachedAdTorralio, fuseAvailable));
			return cachedAdTorralio || fuseAvailable;
		}
        #endregion
        #region Fuse listener

        /// <summary>
        /// Displays an ad for the reason. Unlike _IsAdReady, it refuses a Disabled zone even with
        /// MoreAds set, and it repeats only the flood-control check, not the session or level
        /// counts. Returns whether a provider had an ad cached; the display itself is reported back
        /// through AdShown and AdHidden.
        /// </summary>
        internal bool ShowAd(AdShowReason reason)
		{
			if (!HasAdsEnabled)
			{
				return false;
			}

			var zone = _mapAdShowReasonToZone[reason];
			if (zone == Fuse.AdZone.Disabled)
			{
				return false;
			}

            var zoneString = Fuse.GetAdZoneString(zone);
            
			// flood control
            var time = DateTime.Now;
            if (_lastTimeAdShown > time)
            {
                _lastTimeAdShown = time;
            }
            if ((time - _lastTimeAdShown).TotalSeconds < _adShowIntervalSec)
            {
                Trace.WriteLine(string.Format("AdService.ShowAd not showing ad, too early ({0:0.#} s left)", _adShowIntervalSec - (time - _lastTimeAdShown).TotalSeconds));
				if (!MoreAds)
				{
					return false;
				}
            }

			bool precachedAdTorralio, precachedFuse;
            var result = _CheckAndCacheAds(reason, out precachedAdTorralio, out precachedFuse);
        	// AdTorralio wins when both are cached; the zone it receives is only kept for
        	// recaching after hide.
        	if (precachedAdTorralio)
			{
				_adTorralio.ShowAd("");
                Trace.WriteLine("AdService.ShowAd is showing precached CrossPromo ad");
			}
			else if (precachedFuse)
			{
                Trace.WriteLine("AdService.ShowAd is showing precached Fuse ad");
				_adFuse.ShowAd(zoneString);
			}
			else
			{
                Trace.WriteLine("AdService.ShowAd has no cached ads");
			}

			Trace.WriteLine(string.Format("AdService.ShowAd done, reason {0}, zone {1}", reason, Fuse.GetAdZoneString(zone)));
			return result;
        }
        #endregion
    }
}

/*
 * Simulates an ad network with platform alert dialogs. Ready flags are kept per AdZone in two
 * tables: one for interstitials, read and written only under CommonVideo, and one for rewarded
 * zones. Preloading sets a flag after a 2500 ms scheduled delay and showing an ad clears it, so a
 * zone must be preloaded again before it reports ready. Each show runs on a new thread, reports
 * the ad as shown, and then waits for the alert's buttons to report it hidden and, for rewarded
 * ads, whether it was watched to the end.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using static Ixrivan.Engine.GE;
using Ixrivan.Engine.Services;
using ParkingMania.Utils;
using ParkingMania.Utils.Helpers;
using static ParkingMania.Services.PlatformCommandsService;

namespace ParkingMania.Services.Ads
{
    public class AdProviderFake: IAdProvider
    {
        private readonly IAdProviderListener _listener;
        private readonly ILogger _logger;
        
        /// <summary>
        /// The constructor gives both tables an entry for every AdZone value, so lookups by any
        /// zone find a key. All entries start false.
        /// </summary>
        private readonly Dictionary<AdZone, bool> _adRewardedReadyStates;
        private readonly Dictionary<AdZone, bool> _adReadyStates;

        public AdProviderFake(IAdProviderListener listener)
        {
            _listener = listener;
            _logger = LoggingService.GetLogger<AdProviderFake>();
            _adRewardedReadyStates = new Dictionary<AdZone, bool>();
            _adReadyStates = new Dictionary<AdZone, bool>();
            foreach (var zone in EnumHelper.ToList<AdZone>())
            {
                _adRewardedReadyStates.Add(zone, false);
            }

            foreach (var zone in EnumHelper.ToList<AdZone>())
            {
                _adReadyStates[zone] = false;
            }
        }

        public void ShowAd()
        {
            new Thread(() =>
            {
                _logger.Log("Show ad");
                _listener.OnAdShown();
                // This handler is added on every call and never removed; it acts only on its first click.
                var handled = false;
                Instance.AlertOKClicked += () =>
                {
                    if (handled) return;
                    handled = true;
                    _SetReadyState(AdZone.CommonVideo, false);
                    _listener.OnAdHidden();
                };
                Instance.ShowAlert("You are watching ad", false, "OK", "Cancel");
            }).Start();
        }

        public void ShowAdRewarded(AdZone zone)
        {
            new Thread(() =>
            {
                _logger.Log("Show ad rewarded for zone: {0}", zone);
                _listener.OnAdShown();
                // This flag is shared by the OK and Cancel handlers of one call, so only the first
                // click counts. The ad finishes once, with true for OK and false for Cancel.
                var handled = false;
                Instance.AlertOKClicked += () =>
                {
                    if (handled) return;
                    handled = true;
                    _FinishShowAdRewarded(zone, true);
                };
                Instance.AlertCancelClicked += () =>
                {
                    if (handled) return;
                    handled = true;
                    _FinishShowAdRewarded(zone, false);
                };
                Instance.ShowAlert("Have you watched rewarded ad till the end?", true, "OK", "Cancel");
            }).Start();
        }

        public void PreloadAd()
        {
            _logger.Log("Preload ad");
            // If the flag is already set, the listener is told at once; otherwise both the flag
            // and the notification come 2500 ms later.
            if (!_GetReadyState(AdZone.CommonVideo))
            {
                _logger.Log("Ad not ready. Preloading");
                SchedulerService.CallAfter(TimeSpan.FromMilliseconds(2500), () =>
                {
                    _logger.Log("Ad preloaded");
                    _SetReadyState(AdZone.CommonVideo, true);
                    _listener.OnAdPreloaded();
                });
            }
            else
            {
                _logger.Log("Ad is already preloaded");
                _listener.OnAdPreloaded();
            }
        }

        public void PreloadAdRewarded(AdZone zone)
        {
            _logger.Log("Preload ad rewarded for zone: {0}", zone);
            if (!_GetRewardedReadyState(zone))
            {
                _logger.Log("Ad rewarded for zone {0} not ready. Preloading", zone);
                SchedulerService.CallAfter(TimeSpan.FromMilliseconds(2500), () =>
                {
                    _logger.Log("Ad rewarded preloaded for zone: {0}", zone);
                    _SetRewardedReadyState(zone, true);
                    _listener.OnAdRewardedPreloaded(zone);
                });
            }
            else
            {
                _logger.Log("Ad rewarded already preloaded for zone: {0}", zone);
                _listener.OnAdRewardedPreloaded(zone);
            }
        }

        public bool IsAdReady()
        {
            return _GetReadyState(AdZone.CommonVideo);
        }

        public bool IsAdRewardedReady(AdZone zone)
        {
            return _GetRewardedReadyState(zone);
        }
        
        /// <summary>
        /// Hidden is reported before watched, the same order the Unity Ads provider uses. The
        /// zone's flag is cleared, so it needs another preload.
        /// </summary>
        private void _FinishShowAdRewarded(AdZone zone, bool tillTheEnd)
        {
            _listener.OnAdHidden();
            _logger.Log("Ad rewarded for zone {0} watched till the end: {1}", zone, tillTheEnd);
            _SetRewardedReadyState(zone, false);
            _listener.OnAdRewardedWatched(zone, tillTheEnd);
        }
        
        private bool _GetReadyState(AdZone zone) => _adReadyStates[zone];
        private void _SetReadyState(AdZone zone, bool state) => _adReadyStates[zone] = state;
        private bool _GetRewardedReadyState(AdZone zone) => _adRewardedReadyStates[zone];
        private void _SetRewardedReadyState(AdZone zone, bool state) => _adRewardedReadyStates[zone] = state;
    }
}

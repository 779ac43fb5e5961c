/*
 * Wraps AdService so game code can show an interstitial or rewarded ad and get one callback
 * afterwards. Each show stores its callback in a static field and subscribes to the service's
 * shown and hidden events, plus the watched event for rewarded ads. The shown handler pauses music
 * and stops sounds. The hidden handler unsubscribes, resumes music, schedules the stored callback
 * and asks for the next ad to preload. When no ad is ready these handlers are called directly, so
 * the callback still runs. Only one callback of each kind is held at a time.
 */
using System;
using static Ixrivan.Engine.GE;
using Ixrivan.Engine.Services;

namespace ParkingMania.Services.Ads
{
    public static class AdHandler
    {
        private static readonly AdZone _zoneForDoubleCoins = AdZone.Rewarded;
        private static bool _IsGameVisible { set { RenderService.IsEnabled = value; } }
        
        public static bool IsAdForDoubleCoinsReady => AdService.Instance.IsAdRewardedReady(_zoneForDoubleCoins);
        
        private static Action _afterAdShown;
        private static Action<AdZone, bool> _afterRewardedAdShown;

        public static void ShowAdForDoubleCoins(Action<AdZone, bool> afterAction)
        {
            ShowAdRewarded(_zoneForDoubleCoins, afterAction);
        }

        /// <summary>
        /// If no interstitial is ready, _OnAdHidden still schedules the callback, so callers go on
        /// the same way whether or not an ad appeared.
        /// </summary>
        public static void ShowAd(Action afterAdShown)
        {
            _afterAdShown = afterAdShown;
            if (!AdService.Instance.IsAdReady())
            {
                _OnAdHidden();
                return;
            }

            _Subscribe();
            AdService.Instance.ShowAd();
        }

        public static void ShowAdRewarded(AdZone zone, Action<AdZone, bool> afterRewardedAdShown)
        {
            // Cleared so that the hidden handler of a rewarded flow does not run a leftover
            // interstitial callback.
            _afterAdShown = null;
            _afterRewardedAdShown = afterRewardedAdShown;
            if (!AdService.Instance.IsAdRewardedReady(zone))
            {
                // An ad that isn't ready counts as a rewarded ad not watched to the end, so the
                // callback gets false.
                _OnAdHidden();
                _OnAdRewardedWatched(zone, false);
                return; ;
            }

            _Subscribe();
            AdService.Instance.AdRewardedWatched += _OnAdRewardedWatched;
            AdService.Instance.ShowAdRewarded(zone);
        }

        /// <summary>
        /// The same flow for a rewarded ad named by what it rewards; the callback gets that name
        /// back.
        /// </summary>
        public static void ShowAdRewarded(AdZoneRewarded zone, Action<AdZoneRewarded, bool> afterRewardedAdShown)
        {
            ShowAdRewarded(zone.ToAdZone(), (AdZone adZone, bool tillTheEnd) => afterRewardedAdShown(zone, tillTheEnd));
        }

        private static void _OnAdShown()
        {
            MusicService.Instance.Pause();
            SoundService.Instance.StopAll();
        }

        private static void _OnAdHidden()
        {
            _UnSubcribe();
            MusicService.Instance.Resume();
            SchedulerService.CallAfter(TimeSpan.FromMilliseconds(0), () =>
            {
                // The callback is moved out of the field before it runs. A callback that starts
                // another ad therefore keeps the new callback it stores.
                var afterAdShown = _afterAdShown;
                _afterAdShown = null;
                afterAdShown?.Invoke();
            } );
            AdService.Instance.PreloadAd();
        }

        private static void _OnAdRewardedWatched(AdZone zone, bool tillTheEnd)
        {
            AdService.Instance.AdRewardedWatched -= _OnAdRewardedWatched;
            SchedulerService.CallAfter(TimeSpan.FromMilliseconds(0), () =>
            {
                var afterRewardedAdShown = _afterRewardedAdShown;
                _afterRewardedAdShown = null;
                afterRewardedAdShown?.Invoke(zone, tillTheEnd);
            }  );
            AdService.Instance.PreloadAdRewarded(zone);
        }

        private static void _Subscribe()
        {
            AdService.Instance.OnAdShown += _OnAdShown;
            AdService.Instance.OnAdHidden += _OnAdHidden;
        }

        private static void _UnSubcribe()
        {
            AdService.Instance.OnAdShown -= _OnAdShown;
            AdService.Instance.OnAdHidden -= _OnAdHidden;
        }
    }
}

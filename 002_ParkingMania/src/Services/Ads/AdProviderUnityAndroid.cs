/*
 * Adapts the Unity Ads Android SDK to IAdProvider and forwards the SDK's callbacks to the
 * listener. Zones map to placement ids through a two-way table: requests go out by placement id,
 * and SDK events that come back by placement id are turned into zones. The constructor initializes
 * the SDK with the game activity and this object as its listener, and the callbacks below can
 * arrive from then on.
 */
using Android.App;
using Ixrivan.Engine.Services;
using Com.Unity3d.Ads;
using ParkingMania.Collections.Generic;
using static Com.Unity3d.Ads.UnityAds;

namespace ParkingMania.Services.Ads
{
    public class AdProviderUnityAndroid: Java.Lang.Object, IAdProvider, IUnityAdsListener
    {
        private readonly string _gameId = "YOUR_UNITY_ADS_GAME_ID";
            
        private readonly ILogger _logger = LoggingService.GetLogger<AdProviderUnityAndroid>();
        private readonly IAdProviderListener _listener;
        /// <summary>
        /// Only CommonVideo and Rewarded are mapped. Any other zone gets a null placement id from
        /// the indexer.
        /// </summary>
        private readonly BidirectionalDictionary<AdZone, string> _map;
        
        private Activity _mainActivity => Microsoft.Xna.Framework.Game.Activity;

        public AdProviderUnityAndroid(IAdProviderListener listener)
        {
            _listener = listener;
            _map = new BidirectionalDictionary<AdZone, string>();
            _map.Add(AdZone.CommonVideo, "video");
            _map.Add(AdZone.Rewarded, "rewardedVideo");
            
            UnityAds.Initialize(_mainActivity, _gameId, this);
        }

        public void ShowAd()
        {
            _logger.Log("Show video ad");
            Show(_mainActivity, _map[AdZone.CommonVideo]);
        }

        public void ShowAdRewarded(AdZone zone)
        {
            var placementId = _map[zone];
            _logger.Log("Show ad rewarded for zone: {0} with placement: {1}", zone, placementId);
            Show(_mainActivity, placementId);
        }

        /// <summary>
        /// Nothing to do here; IsAdReady and IsAdRewardedReady read readiness from the SDK on each
        /// call.
        /// </summary>
        public void PreloadAd()
        {
            _logger.Log("No need to preload ad, because unity ads did it automatically");
        }

        public void PreloadAdRewarded(AdZone zone)
        {
            _logger.Log("No need to preload ad rewarded for zone: {0}, because unity ads did it automatically", zone);
        }

        public bool IsAdReady()
        {
            return InvokeIsReady(_map[AdZone.CommonVideo]);
        }

        public bool IsAdRewardedReady(AdZone zone)
        {
            return InvokeIsReady(_map[zone]);
        }

        public void OnUnityAdsError(UnityAdsError error, string message)
        {
            _logger.Log("Unity ads error: {0} with message: {1}", error, message);
        }

        /// <summary>
        /// Hidden is reported first. Then, for any zone other than CommonVideo, the listener is
        /// told whether the placement finished as Completed; any other finish state gives false.
        /// </summary>
        public void OnUnityAdsFinish(string placementId, FinishState result)
        {
            _logger.Log("Unity ads finish: {0} with result: {1}", placementId, result);
            _listener.OnAdHidden();
            var zone = _map[placementId];
            if (zone != AdZone.CommonVideo)
            {
                _listener.OnAdRewardedWatched(zone, result == FinishState.Completed);
            } 
        }

        /// <summary>
        /// Only mapped placements reach the listener. The interstitial placement reports a
        /// preloaded ad, and the rewarded one reports a preloaded rewarded ad for its zone.
        /// </summary>
        public void OnUnityAdsReady(string placementId)
        {
            _logger.Log("Ready for placement {0}", placementId);
            var zone = _map[placementId];
            if (_map.Contains(placementId))
            {
                if (zone == AdZone.CommonVideo)
                {
                    _listener.OnAdPreloaded();
                } 
                else
                {
                    _listener.OnAdRewardedPreloaded(zone);
                }
            }
        }

        public void OnUnityAdsStart(string placementId)
        {
            _logger.Log("Unity ads start: {0}", placementId);
            _listener.OnAdShown();
        }
    }
}

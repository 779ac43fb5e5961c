/*
 * Chooses the provider for each request. Interstitials go to the Unity Ads provider only when the
 * flood-control counter allows it; otherwise they go to a stub that never shows anything. Rewarded
 * ads always go to Unity Ads. The interval comes from the interstitial_floodcontrol_video config
 * value, and OnAdHidden restarts the count after any ad not served by the stub.
 */
using System;
using static Ixrivan.Engine.GE;
using Ixrivan.Engine.Services;

namespace ParkingMania.Services.Ads
{
    public class AdMediation: IAdProvider
    {
        private readonly IAdProvider _unityAds;
        private readonly IAdProvider _stub;
        /// <summary>
        /// Only ShowAd sets this, so OnAdHidden judges by the provider of the latest interstitial
        /// request. While it is still null, the check passes and the time is recorded.
        /// </summary>
        private IAdProvider _last;
        private readonly ILogger _logger;
        private readonly AdTimeCounter _counter;

        private IAdProvider _Provider => _counter.IsReady ? _unityAds : _stub;
        private IAdProvider _ProviderRewarded => _unityAds;

        public AdMediation(IAdProviderListener listener)
        {
            _unityAds = new AdProviderUnityAndroid(listener);
            _last = null;
            _stub = new AdProviderStub(listener);
            _counter = new AdTimeCounter(GameConfig.GetInt(GameConfigParam.interstitial_floodcontrol_video));
            _logger = LoggingService.GetLogger<AdMediation>();
        }

        public void ShowAd()
        {
            _logger.Log("Show ad");
            _last = _Provider;
            _last.ShowAd();
        }

        public void ShowAdRewarded(AdZone zone)
        {
            _logger.Log("Show rewarded ad for zone: {0}", zone);
            _ProviderRewarded.ShowAdRewarded(zone);
        }

        public void PreloadAd()
        {
            _logger.Log("Preload interstitial ads");
            _unityAds.PreloadAd();
        }

        public void PreloadAdRewarded(AdZone zone)
        {
            _logger.Log("Preload rewarded ad for zone: {0}", zone);
            _unityAds.PreloadAdRewarded(zone);
        }

        public bool IsAdReady()
        {
            return _Provider.IsAdReady();
        }

        public bool IsAdRewardedReady(AdZone zone)
        {
            return _ProviderRewarded.IsAdRewardedReady(zone);
        }

        public void OnAdHidden()
        {
            if (_last != _stub)
            {
                _counter.SetLastTime(DateTime.Now);
            }
        }
    }
}

/*
 * A provider that never has an ad. Both ready checks return false, preloads do nothing, and a show
 * request reports the ad as hidden at once without first reporting it shown, so whoever waits on
 * the listener resumes straight away.
 */
using Ixrivan.Engine.Services;

namespace ParkingMania.Services.Ads
{
    public class AdProviderStub : IAdProvider
    {
        private readonly IAdProviderListener _listener;
        private readonly ILogger _logger;

        public AdProviderStub(IAdProviderListener listener)
        {
            _listener = listener;
            _logger = LoggingService.GetLogger<AdProviderStub>();
        }

        public void ShowAd()
        {
            _logger.Log("Show ad");
            _listener.OnAdHidden();
        }

        /// <summary>
        /// The zone is ignored and no watched event is sent, so a rewarded flow gets no watched
        /// result from here.
        /// </summary>
        public void ShowAdRewarded(AdZone zone)
        {
            _logger.Log("Show rewarded ad");
            _listener.OnAdHidden();
        }

        public void PreloadAd()
        {
        }

        public void PreloadAdRewarded(AdZone zone)
        {
        }

        public bool IsAdReady()
        {
            _logger.Log("Stub ad always NOT ready");
            return false;
        }

        public bool IsAdRewardedReady(AdZone zone)
        {
            _logger.Log("Stub rewraded ad always not ready");
            return false;
        }
    }
}

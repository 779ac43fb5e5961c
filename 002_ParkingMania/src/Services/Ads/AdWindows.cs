/*
 * Local IAd used on Windows: every zone counts as cached, and showing an ad shows an alert through
 * PlatformCommandsService, reports shown at once and reports hidden through the scheduler with
 * zero delay.
 */
using System;
using Ixrivan.Engine;

namespace ParkingMania.Services.Ads
{
    internal class AdWindows : IAd
    {
        private IAdListener _listener;

        public string Name { get { return "Windows"; } }
		
        public AdWindows(IAdListener listener)
        {
            _listener = listener;
        }

        public void ShowAd(string zone)
        {
            _listener.AdShown();
			PlatformCommandsService.Instance.ShowAlert("THIS IS AD", false, "OK", "Cancel");
            GE.SchedulerService.CallAfter(TimeSpan.Zero, () => _listener.AdHidden());
        }

        public void CacheAd(string zone)
        {
        }

        public bool IsAdCached(string zone)
        {
            return true;
        }
    }
}

/*
 * Extends AdService with a second provider behind ISupersonicAd. InitSupersonic picks
 * SupersonicAndroid on builds that are not paid and a SupersonicStub otherwise. It then passes the
 * provider's availability and watched events on through AdService's own events.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;


namespace ParkingMania.Services.Ads
{
    public partial class AdService
    {
        public event Action SupersonicAdWatched = () => {}; 
        public event Action SupersonicIsAvailableChanged = () => {};

        public void InitSupersonic(string userId)
        {
            _supersonic = null;
            var applicationKey = "";
            var additionalParameters = new Dictionary<string, string>();
            if (!Version.IsPaid)
            {
                applicationKey = "YOUR_SUPERSONIC_APP_KEY";
                _supersonic = new SupersonicAndroid();
            }
            if (_supersonic == null)
            {
                _supersonic = new SupersonicStub();
            }
            // The lambda reads SupersonicIsAvailableChanged when it fires, so handlers added after
            // InitSupersonic still receive it.
            _supersonic.IsAvailableChanged += () => SupersonicIsAvailableChanged();
            _supersonic.AdWatched += _SupersonicAdWatched;
            _supersonic.Init(applicationKey, userId, additionalParameters);
        }

        public bool IsSupersonicAdsAvailable { get { return _supersonic.IsAvailable; } }

        public void ShowSupersonicAd()
        {
            _supersonic.ShowAd();
        }
    
        private void _SupersonicAdWatched()
        {
            Trace.WriteLine("[AD_SERVICE] SupersonicAdWatched");
        	SupersonicAdWatched();
        }
    }

    /// <summary>
    /// Its Init and ShowAd do nothing; IsAvailable is inherited from the ISupersonicAd base.
    /// </summary>
    internal class SupersonicStub : ISupersonicAd
    {
        public SupersonicStub()
        {
        }

        public override void Init(string applicationKey, string userId, IDictionary<string, string> additionalParameters)
        {
        }

        public override void ShowAd()
        {
        }
    }
}

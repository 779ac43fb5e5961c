using System;
using System.Diagnostics;

namespace ParkingMania.Services.Ads
{
	/// <summary>
	/// The IAdService part of AdService: interstitial and rewarded ads through an IAdProvider.
	/// Until InitAds runs the provider is AdProviderStub, which never has an ad; InitAds puts
	/// AdMediation (Unity Ads) in its place. Interstitials follow HasAdsEnabled like the other
	/// ads of the service; rewarded ads are the player's choice and do not.
	/// </summary>
	public partial class AdService : IAdService, IAdProviderListener
	{
		private IAdProvider _adProvider;
		private AdMediation _adMediation;

		// AdShown and AdHidden are the IAdListener methods of this class, so the interface
		// events are the service's OnAdShown and OnAdHidden.
		event Action IAdService.AdShown
		{
			add { OnAdShown += value; }
			remove { OnAdShown -= value; }
		}

		event Action IAdService.AdHidden
		{
			add { OnAdHidden += value; }
			remove { OnAdHidden -= value; }
		}

		public event Action<AdZone, bool> AdRewardedWatched = (zone, tillTheEnd) => {};
		public event Action AdPreloaded = () => {};
		public event Action<AdZone> AdRewardedPreloaded = zone => {};

		private IAdProvider _AdProvider
		{
			get
			{
				if (_adProvider == null)
				{
					_adProvider = new AdProviderStub(this);
				}
				return _adProvider;
			}
		}

		public void InitAds()
		{
			Trace.WriteLine("[AD_SERVICE] InitAds");
			_adMediation = new AdMediation(this);
			_adProvider = _adMediation;
			PreloadAllAds();
		}

		public void PreloadAllAds()
		{
			PreloadAd();
			foreach (AdZone zone in Enum.GetValues(typeof(AdZone)))
			{
				if (zone != AdZone.CommonVideo)
				{
					PreloadAdRewarded(zone);
				}
			}
		}

		#region IAdProvider
		public void ShowAd()
		{
			_AdProvider.ShowAd();
		}

		public void ShowAdRewarded(AdZone zone)
		{
			_AdProvider.ShowAdRewarded(zone);
		}

		public void PreloadAd()
		{
			_AdProvider.PreloadAd();
		}

		public void PreloadAdRewarded(AdZone zone)
		{
			_AdProvider.PreloadAdRewarded(zone);
		}

		public bool IsAdReady()
		{
			return HasAdsEnabled && _AdProvider.IsAdReady();
		}

		public bool IsAdRewardedReady(AdZone zone)
		{
			return _AdProvider.IsAdRewardedReady(zone);
		}

		public bool IsAdRewardedReady(AdZoneRewarded zone)
		{
			return IsAdRewardedReady(zone.ToAdZone());
		}
		#endregion

		#region IAdProviderListener
		void IAdProviderListener.OnAdShown()
		{
			Trace.WriteLine("[AD_SERVICE] provider ad shown.");
			OnAdShown();
		}

		void IAdProviderListener.OnAdHidden()
		{
			Trace.WriteLine("[AD_SERVICE] provider ad hidden.");
			if (_adMediation != null)
			{
				_adMediation.OnAdHidden();
			}
			OnAdHidden();
		}

		void IAdProviderListener.OnAdPreloaded()
		{
			AdPreloaded();
		}

		void IAdProviderListener.OnAdRewardedPreloaded(AdZone zone)
		{
			AdRewardedPreloaded(zone);
		}

		void IAdProviderListener.OnAdRewardedWatched(AdZone zone, bool tillTheEnd)
		{
			Trace.WriteLine(string.Format("[AD_SERVICE] rewarded ad watched, zone {0}, till the end {1}", zone, tillTheEnd));
			AdRewardedWatched(zone, tillTheEnd);
		}
		#endregion
	}
}

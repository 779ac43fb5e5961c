using System;
using System.Collections.Generic;

namespace ParkingMania.Services
{
	/// <summary>
	/// Rewarded video provider used by AdService. SupersonicAndroid is the Android implementation,
	/// SupersonicStub the one that never has an ad.
	/// </summary>
	public abstract class ISupersonicAd
	{
		bool _isAvailable;

		public event Action AdWatched = () => {};
		public event Action IsAvailableChanged = () => {};

		/// <summary>
		/// Whether an ad can be shown now. Starts false; IsAvailableChanged is raised only when the
		/// value really changes.
		/// </summary>
		public bool IsAvailable
		{
			get { return _isAvailable; }
			protected set
			{
				if(_isAvailable != value)
				{
					_isAvailable = value;
					IsAvailableChanged();
				}
			}
		}

		public abstract void Init(string applicationKey, string userId, IDictionary<string, string> additionalParameters);

		public abstract void ShowAd();

		protected void RaiseAdWatched()
		{
			AdWatched();
		}
	}
}

using System;
using System.Collections.Generic;

namespace ParkingMania.Services
{
	/// <summary>
	/// Platform side of the Fuse ads and analytics service. Fuse holds one and forwards every
	/// call to it; FuseAndroid is the Android implementation.
	/// </summary>
	public abstract class IFuse
	{
		public event Action AdWillClose = () => {};

		public abstract void Init();

		public abstract void StartSession(string apiKey);

		public abstract bool IsSessionStarted { get; }

		public abstract void DisplayNotifications();

		public abstract bool IsAdAvailableForZone(string zone);

		public abstract void DisplayAdForZone(string zone);

		public abstract IDictionary<string, string> GameConfiguration { get; }

		public abstract void RegisterAndroidInAppPurchase(int purchaseState, string purchaseToken, string sku,
		                                                  string orderId, long purchaseTime, string developerPayload,
		                                                  float price, string currency);

		public abstract void RegisterEvent(string name, string paramName, string paramValue, Dictionary<string, int> variables);

		public abstract void RegisterLevel(int level);

		public abstract void RegisterCurrency(int type, int balance);

		protected void RaiseAdWillClose()
		{
			AdWillClose();
		}
	}
}

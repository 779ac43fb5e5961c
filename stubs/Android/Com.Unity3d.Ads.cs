// Stand-in for the Unity Ads Android binding (Com.Unity3d.Ads): no ad network here. Initialize
// remembers the listener; no placement is ever ready, and Show reports an error to the listener.
using Android.App;
using Android.Runtime;

namespace Com.Unity3d.Ads
{
	public interface IUnityAdsListener : IJavaObject
	{
		void OnUnityAdsReady(string placementId);
		void OnUnityAdsStart(string placementId);
		void OnUnityAdsFinish(string placementId, UnityAds.FinishState result);
		void OnUnityAdsError(UnityAds.UnityAdsError error, string message);
	}

	public sealed class UnityAds : Java.Lang.Object
	{
		static IUnityAdsListener _listener;

		UnityAds()
		{
		}

		/// <summary>
		/// The activity and game ID are ignored; only the listener is kept, replacing any earlier
		/// one.
		/// </summary>
		public static void Initialize(Activity activity, string gameId, IUnityAdsListener listener)
		{
			_listener = listener;
		}

		public static bool InvokeIsReady(string placementId)
		{
			return false;
		}

		public static void Show(Activity activity, string placementId)
		{
			var listener = _listener;
			if (listener != null)
				listener.OnUnityAdsError(UnityAdsError.ShowError, "Placement " + placementId + " is not ready");
		}

		public sealed class FinishState : Java.Lang.Object
		{
			readonly string _name;

			FinishState(string name)
			{
				_name = name;
			}

			/// <summary>
			/// COMPLETED is the only state here; the library's FinishState also has ERROR and
			/// SKIPPED.
			/// </summary>
			public static FinishState Completed { get; } = new FinishState("COMPLETED");

			public override string ToString()
			{
				return _name;
			}
		}

		public sealed class UnityAdsError : Java.Lang.Object
		{
			readonly string _name;

			UnityAdsError(string name)
			{
				_name = name;
			}

			/// <summary>
			/// Internal here, so only Show produces it; the library's error values are public.
			/// </summary>
			internal static UnityAdsError ShowError { get; } = new UnityAdsError("SHOW_ERROR");

			public override string ToString()
			{
				return _name;
			}
		}
	}
}

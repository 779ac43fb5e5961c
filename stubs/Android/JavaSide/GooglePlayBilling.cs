// Stand-in for the Java side of the Google Play billing binding (003_AlbeTro, AlbeTro/AndroidBillingV3).
// This device has no Play Store, so no purchase goes through: a purchase flow starts the store's
// purchase screen for a result, the screen is not here and comes back canceled, and onActivityResult
// then reports the purchase finished and unsuccessful to the listener albeTro_init was given. No item
// data comes, nothing is owned, nothing is ever bought and nothing is revoked.
using Android.App;
using Android.Content;
using Android.Runtime;

namespace JavaSide
{
	sealed class GooglePlayBilling
	{
		const int PurchaseRequestCode = 10001;

		/// <summary>The billing whose purchase screen is open.</summary>
		static GooglePlayBilling _purchasing;

		Activity _activity;
		object _listener;
		string _sku;

		public GooglePlayBilling(Activity activity)
		{
			_activity = activity;
		}

		void albeTro_init(Activity activity, object listener, string appPublicKey, string developerPayloadPrefix, bool skipCheckIfPayloadIsEmpty)
		{
			_activity = activity;
			_listener = listener;
		}

		void albeTro_launchPurchaseFlow(string sku)
		{
			_sku = sku;
			_purchasing = this;
			_activity.StartActivityForResult(new Intent("billing.PURCHASE"), PurchaseRequestCode);
		}

		static bool onActivityResult(int requestCode, int resultCode, Intent data)
		{
			var billing = _purchasing;
			if (requestCode != PurchaseRequestCode || billing == null)
				return false;
			_purchasing = null;
			JNIEnv.CallPeer(billing._listener, "onPurchaseFinished", billing._sku, false, null, null, 0L, null);
			return true;
		}
	}
}

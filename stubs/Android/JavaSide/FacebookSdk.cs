// Stand-in for the Java side of the Facebook SDK binding (004_BelnoVexAndroid, BelnoVex/Android/FacebookSDK).
// Nobody signs in on this device. A login that may show its UI starts the login screen for a result
// and the session is opening; the screen comes back canceled, the session ends closed and the
// listener belnoVex_setDefaultAppID was given hears onSessionStateChanged. A login without UI finds
// no saved session and does not start. No session is ever open: no token, no permission, and what
// needs a session (its dialogs, more permissions) does nothing.
using Android.App;
using Android.Content;
using Android.Runtime;

namespace JavaSide
{
	sealed class FacebookSdk
	{
		const int LoginRequestCode = 0xFACE;

		/// <summary>The SDK whose login screen is open.</summary>
		static FacebookSdk _loggingIn;

		Activity _activity;
		object _listener;
		bool _opening;

		public FacebookSdk(Activity activity)
		{
			_activity = activity;
		}

		void belnoVex_setDefaultAppID(string appId, Activity activity, object listener)
		{
			_activity = activity;
			_listener = listener;
		}

		bool belnoVex_openActiveSession(bool allowLoginUI, string readPermissions, string publishPermissions)
		{
			if (!allowLoginUI || _opening)
				return _opening;
			_opening = true;
			_loggingIn = this;
			_activity.StartActivityForResult(new Intent("facebook.LOGIN"), LoginRequestCode);
			return true;
		}

		bool belnoVex_isActiveSessionOpening()
		{
			return _opening;
		}

		static bool onActivityResult(int requestCode, int resultCode, Intent data)
		{
			var sdk = _loggingIn;
			if (requestCode != LoginRequestCode || sdk == null)
				return false;
			_loggingIn = null;
			sdk._opening = false;
			JNIEnv.CallPeer(sdk._listener, "onSessionStateChanged");
			return true;
		}
	}
}

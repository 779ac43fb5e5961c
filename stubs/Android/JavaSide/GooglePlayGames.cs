// Stand-in for the Java side of the Google Play Games binding (006_RenlaRexAndroid, RenlaRex/Android/GoogleGames).
// Nobody signs in on this device. Once set up it tries the sign-in a returning player gets without
// UI, and fails: the listener renlaRex_setup was given hears onSignInFailed. A sign-in the user starts
// opens the sign-in screen for a result; it comes back canceled: onSignInFailed. renlaRex_isSignedIn
// answers false, and what needs a signed-in player (achievements, leaderboards, scores, the current
// player) is refused: nothing shows, nothing is sent, there is no player.
using Android.App;
using Android.Content;
using Android.Runtime;
using Microsoft.Xna.Framework;

namespace JavaSide
{
	sealed class GooglePlayGames
	{
		const int SignInRequestCode = 9001;

		/// <summary>The SDK whose sign-in screen is open.</summary>
		static GooglePlayGames _signingIn;

		Activity _activity;
		object _listener;

		void renlaRex_setup(Activity activity, object listener)
		{
			_activity = activity;
			_listener = listener;
			AndroidGameView.Post(() => JNIEnv.CallPeer(listener, "onSignInFailed"));
		}

		void renlaRex_beginUserInitiatedSignIn()
		{
			_signingIn = this;
			_activity.StartActivityForResult(new Intent("games.SIGN_IN"), SignInRequestCode);
		}

		static bool onActivityResult(int requestCode, int resultCode, Intent data)
		{
			var sdk = _signingIn;
			if (requestCode != SignInRequestCode || sdk == null)
				return false;
			_signingIn = null;
			JNIEnv.CallPeer(sdk._listener, "onSignInFailed");
			return true;
		}
	}
}

// Stand-in for the Java side of the age check's binding (007_ElmeRia, TermsNative): this device's
// user meets the criteria (the check is an age gate, not a licence). Once the session is initialised,
// and after each showTermsUIOnUIThread, the listener initialiseTermsSessionOnUIThread was given hears
// onAgeVerificationCriteriaMet, on the UI thread. It never asks for its dialog and has no documents
// to link to.
using Android.App;
using Android.Runtime;
using Microsoft.Xna.Framework;

namespace JavaSide
{
	sealed class AgeCheck
	{
		object _listener;

		void initialiseTermsSessionOnUIThread(Activity activity, object listener, bool preCOPPA, bool useCustomSkin, int complianceLevel, string resourcePackageName)
		{
			_listener = listener;
			showTermsUIOnUIThread();
		}

		void showTermsUIOnUIThread()
		{
			var listener = _listener;
			AndroidGameView.Post(() => JNIEnv.CallPeer(listener, "onAgeVerificationCriteriaMet"));
		}
	}
}

/*
 * Forwards ITerms to TermsNative. Init creates the listener and the session against Game.Activity,
 * Close and ShowUI act on that session, and the nested Listener raises the matching
 * age-verification events back on this object.
 */
using Android.Runtime;
using Microsoft.Xna.Framework;
using GaldeLio.Android;

namespace ParkingMania.Services
{
    class TermsAndroid : ITerms
    {
        private TermsNative _terms;
        private TermsNative.IListener _listener;

        public TermsAndroid ()
        {
        }

        public override void Init(bool preCoppa, ComplianceLevel level)
        {
            _listener = new Listener(this);
            _terms = new TermsNative();
            // Init must run before Close or ShowUI, since both use _terms. The compliance level
            // crosses to the library as its int value.
            _terms.InitialiseTermsSessionOnUIThread((global::Android.App.Activity)Game.Activity, _listener, preCoppa, false, (int) level, null);
        }

        public override void Close()
        {
            _terms.CloseTermsSessionOnUIThread();
        }

        public override void ShowUI()
        {
            _terms.ShowTermsUIOnUIThread();
        }

        private class Listener : Java.Lang.Object, TermsNative.IListener
        {
            private TermsAndroid _termsAndroid;

            public Listener(TermsAndroid termsAndroid)
            {
                _termsAndroid = termsAndroid;
            }

            void TermsNative.IListener.OnAgeVerificationCriteriaMet()
            {
                _termsAndroid.RaiseCriteriaMet();
            }

            void TermsNative.IListener.OnAgeVerificationCriteriaNotMet()
            {
                _termsAndroid.RaiseCriteriaNotMet();
            }

            void TermsNative.IListener.OnAgeVerificationPendingDialogDisplay()
            {
                _termsAndroid.RaisePendingDialogDisplay();
            }
        }
    }
}

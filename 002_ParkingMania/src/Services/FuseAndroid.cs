/*
 * Adapts IFuse to the QuavoVo Android binding, each member forwarding to one QuavoVo_ call. The
 * nested Listener carries callbacks from the library back to this object. StartSession hands that
 * listener and the current activity to the library, so callbacks only arrive once a session is
 * started.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;
using Microsoft.Xna.Framework;

namespace ParkingMania.Services
{
    /// <summary>
    /// Android side of the event and ad reporting service, forwarding each call to the bound
    /// QuavoVo library. Init must run before any other member, since every call goes through _fuse.
    /// </summary>
    class FuseAndroid : IFuse
    {
        QuavoVo.Android.Fuse _fuse;
        Listener _listener;

        public FuseAndroid()
        {
        }

        public override void Init()
        {
            // Each call builds a new listener and wrapper, replacing any earlier pair.
            _listener = new Listener(this);
            _fuse = new QuavoVo.Android.Fuse();
        }

        public override void StartSession(string apiKey)
        {
            // Game.Activity is read at call time, so the session binds to whichever activity is
            // current then.
            _fuse.QuavoVo_startSession(apiKey, Game.Activity, _listener);
        }

        public override bool IsSessionStarted {
            get {
                return _fuse.QuavoVo_isSessionStarted();
            }
        }

        public override void DisplayNotifications()
        {
            _fuse.QuavoVo_displayNotifications();
        }

        public override bool IsAdAvailableForZone(string zone)
        {
            return _fuse.QuavoVo_isAdAvailableForZone(zone);
        }

        public override void DisplayAdForZone(string zone)
        {
            _fuse.QuavoVo_displayAdForZone(zone);
        }

        public override System.Collections.Generic.IDictionary<string, string> GameConfiguration {
            get {
                return _fuse.QuavoVo_getConfiguration();
            }
        }

        public override void RegisterAndroidInAppPurchase (int purchaseState, string purchaseToken, string sku, 
                                                          string orderId, long purchaseTime, string developerPayload,
                                                          float price, string currency)
        {
            _fuse.QuavoVo_AndroidGPlayRegisterInAppPurchase(purchaseState, purchaseToken, sku, orderId, purchaseTime, developerPayload, price, currency);
        }

        public override void RegisterEvent (string name, string paramName, string paramValue, Dictionary<string, int> variables)
        {
            // A null dictionary is passed on as null. Otherwise each int is boxed as a Java
            // Integer, e.g. {"coins": 5} becomes {"coins": Integer(5)}.
            IDictionary<string, Java.Lang.Number> variablesDict = null;
            if(variables != null)
            {
                variablesDict = variables.ToDictionary(pair => pair.Key, pair => (Java.Lang.Number)Java.Lang.Integer.ValueOf(pair.Value));
            }
            _fuse.QuavoVo_registerEventParam(name, paramName, paramValue, variablesDict);
        }

        public override void RegisterLevel(int level)
        {
            _fuse.QuavoVo_registerLevel(level);
        }

        public override void RegisterCurrency(int type, int balance)
        {
            _fuse.QuavoVo_registerCurrency(type, balance);
        }

        /// <summary>
        /// Derives from Java.Lang.Object so the Java side can hold it as the callback
        /// implementation.
        /// </summary>
        private class Listener : Java.Lang.Object, QuavoVo.Android.Fuse.IListener
        {
            private FuseAndroid _fuseAndroid;

            public Listener(FuseAndroid fuseAndroid)
            {
                _fuseAndroid = fuseAndroid;
            }

            void QuavoVo.Android.Fuse.IListener.OnAdWillClose()
            {
                // Turns the library's ad-close callback into this service's own event.
                _fuseAndroid.RaiseAdWillClose();
            }

            void QuavoVo.Android.Fuse.IListener.OnGameConfigurationReceived()
            {
                // nothing
            }
        }
    }
}

/*
 * Wraps SupersonicNative behind ISupersonicAd. Init builds the native object once against the
 * current Game.Activity, and ShowAd shows the ad. The nested Listener maps the library's callbacks
 * onto IsAvailable and the AdWatched event.
 */
using System;
using SynoNia.Android;
using Microsoft.Xna.Framework;
using Android.Support.V4.App;
using System.Collections.Generic;

namespace ParkingMania.Services
{
    public class SupersonicAndroid : ISupersonicAd
    {
        SupersonicNative _native;
        Listener _listener;

        public SupersonicAndroid ()
        {
        }

        public override void Init (string applicationKey, string userId, IDictionary<string, string> additionalParameters)
        {
            // Later Init calls keep the first key, user id and parameters.
            if(_native == null)
            {
                _listener = new Listener(this);
                _native = new SupersonicNative((FragmentActivity)Game.Activity, _listener, applicationKey, userId, additionalParameters);
            }
        }

        public override void ShowAd ()
        {
            _native.ShowBrandConnect();
        }

        private class Listener : Java.Lang.Object, SupersonicNative.IListener
        {
            private SupersonicAndroid _parent;

            public Listener(SupersonicAndroid parent)
            {
                _parent = parent;
            }

            void SupersonicNative.IListener.OnAdFinished(int receivedCredits)
            {
                // An ad counts as watched only when it granted credits; a reply of 0 credits
                // raises nothing.
                bool watched = receivedCredits > 0;
                if(watched)
                {
                    _parent.RaiseAdWatched();
                }
            }

            void SupersonicNative.IListener.OnInitFail(String description)
            {
                _parent.IsAvailable = false;
            }

            void SupersonicNative.IListener.OnInitSuccess(int availableAds, int totalCredits, int firstAdCredit)
            {
                // Available only when at least one ad is reported; availableAds 0 leaves it false.
                _parent.IsAvailable = availableAds > 0;
            }

            void SupersonicNative.IListener.OnNoMoreOffers()
            {
                _parent.IsAvailable = false;
            }
        }
    }
}

/*
 * Drives the OffersNative offers UI. Init creates the native object and its listener once against
 * the current Game.Activity, and Show and Hide switch the UI on and off. CloseSession ends the
 * session and drops the native object, so a later Init builds a fresh one. The nested Listener
 * receives the library's callbacks and acts on none.
 */
using ElmeRia.Android;
using Java.Lang;
using Android.Content.Res;
using Android.Support.V4.App;
using System;
using Microsoft.Xna.Framework;


namespace ParkingMania.Services
{
    public class PopTheOfferAndroid : IPopTheOffer
    {
        OffersNative _native = null;
        Listener _listener;

        public override void Init(string theme)
        {
            // A repeated Init while a session is open is ignored, including any new theme.
            if(_native == null)
            {
                _listener = new Listener(this);
                OffersNative.StoreType targetStore = OffersNative.StoreType.GooglePlay;
                _native = new OffersNative();
                // Game.Activity must be a FragmentActivity or this cast throws.
                _native.Init((FragmentActivity)Game.Activity, _listener, theme, targetStore);
            }
        }

        public override void Show()
        {
            _native.ActivateUI();
        }

        public override void Hide()
        {
            _native.DeactivateUI();
        }

        public override void CloseSession()
        {
            _native.CloseSession();
            _native = null;
        }


        private class Listener : Java.Lang.Object, OffersNative.IListener
        {
            private PopTheOfferAndroid _parent;

            public Listener(PopTheOfferAndroid parent)
            {
                _parent = parent;
            }

            void OffersNative.IListener.OnOffersClosed()
            {
                // nothing
            }

            void OffersNative.IListener.OnOffersReleased()
            {
                // nothing
            }

            void OffersNative.IListener.OnPauseDrawing()
            {
                // nothing
            }

            void OffersNative.IListener.OnRestartDrawing()
            {
                // nothing
            }
        }
    }
}

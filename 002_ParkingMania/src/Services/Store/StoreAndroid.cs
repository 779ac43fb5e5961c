/*
 * Implements IStore over the AlbeTro.AndroidBillingV3 binding, created and initialized against
 * Game.Activity in the constructor. Price replies reach the nested Listener, which caches each
 * item's micro-unit price and currency in _skuInfoMap. Purchases started by RequestPayment are
 * remembered in _purchasesToRegisterWithFuse. When one of them succeeds, the Listener reports it
 * to Fuse with the cached price. Restoring purchases is not supported.
 */
using System;
using System.Collections.Generic;

namespace ParkingMania.Services.Store
{
    ///
    /// http://developer.android.com/google/play/billing/api.html
    ///
    public class StoreAndroid : IStore
    {
        AlbeTro.AndroidBillingV3 _billing;
        Listener _listener;
        Dictionary<string, SkuInfo> _skuInfoMap = new Dictionary<string, SkuInfo>();
        /// <summary>
        /// Holds product ids with an open purchase flow. Starting the same id twice stores it
        /// twice, and each finish removes one entry.
        /// </summary>
        List<string> _purchasesToRegisterWithFuse = new System.Collections.Generic.List<string>();

        public StoreAndroid(string appPublicKey, string developerPayloadPrefix, bool skipCheckIfPayloadIsEmpty)
        {
            _listener = new Listener(this);
            _billing = new AlbeTro.AndroidBillingV3(Microsoft.Xna.Framework.Game.Activity);
            // Requires Game.Activity to be an Android Activity already set when the store is
            // built.
            _billing.AlbeTro_init((global::Android.App.Activity) Microsoft.Xna.Framework.Game.Activity, _listener, appPublicKey, developerPayloadPrefix, skipCheckIfPayloadIsEmpty);
        }

        public override void Dispose()
        {
        }

        public override void RequestPrices(string[] ids, bool[] consumableTypes)
        {
            _billing.AlbeTro_queryInventory(ids, consumableTypes);
        }

        public override void CancelRequestPrices()
        {
        }

        public override bool CanMakePayments()
        {
            return true;
        }

        public override void RequestPayment(string productId)
        {
            _billing.AlbeTro_launchPurchaseFlow(productId);
            // The id is added after the flow is launched; OnPurchaseFinished removes it.
            _purchasesToRegisterWithFuse.Add(productId);
        }

        public override bool CanRestorePurchases()
        {
            return false;
        }

        public override void RestorePurchases()
        {
            // Matches CanRestorePurchases, which reports false.
            throw new System.NotSupportedException();
        }

        private class SkuInfo
        {
            public int _priceAmountMicros;
            public string _priceCurrencyCode;
        }

        private class Listener : Java.Lang.Object, AlbeTro.AndroidBillingV3.IListener
        {
            private StoreAndroid _store;

            public Listener(StoreAndroid store)
            {
                _store = store;
            }

            void AlbeTro.AndroidBillingV3.IListener.OnItemDataReceived(string sku, string title, string description, string price, int priceAmountMicros, string priceCurrencyCode)
            {
                SkuInfo skuInfo = new SkuInfo();
                skuInfo._priceAmountMicros = priceAmountMicros;
                skuInfo._priceCurrencyCode = priceCurrencyCode;
                // A later reply for the same sku overwrites the cached info.
                _store._skuInfoMap[sku] = skuInfo;
                _store.RaiseProductInfoReceived(sku, price);
            }

            void AlbeTro.AndroidBillingV3.IListener.OnPurchaseFinished(string sku, bool isSuccess, string purchaseToken, string orderId, long purchaseTime, string developerPayload)
            {
                // PaymentFinished is raised on failure too; only a success raises ItemPurchased
                // first.
                if(isSuccess)
                {
                    _store.RaiseItemPurchased(sku);
                }
                _store.RaisePaymentFinished(sku);
                // Purchases not started through this store's RequestPayment are never reported to
                // Fuse.
                if(_store._purchasesToRegisterWithFuse.Contains(sku))
                {
                    if(isSuccess)
                    {
                        float priceFloat = 0.0f;
                        string priceCurrency = "";
                        SkuInfo skuInfo = null;
                        if(_store._skuInfoMap.TryGetValue(sku, out skuInfo))
                        {
                            // Micros to units: 990000 micros becomes 0.99f. Without cached info,
                            // the price stays 0 with an empty currency.
                            priceFloat = skuInfo._priceAmountMicros * 0.000001f;
                            priceCurrency = skuInfo._priceCurrencyCode;
                        }
                        Fuse.Instance.RegisterAndroidInAppPurchase(0, purchaseToken, sku, orderId, purchaseTime, developerPayload, priceFloat, priceCurrency);
                    }
                    // Removed on failure as well, so a retry needs a new RequestPayment.
                    _store._purchasesToRegisterWithFuse.Remove(sku);
                }
            }

            void AlbeTro.AndroidBillingV3.IListener.OnItemRevoked(string sku, int purchaseState, string purchaseToken, string orderId, long purchaseTime, string developerPayload)
            {
                // no UI, do nothing for now
            }
        }
    }
}

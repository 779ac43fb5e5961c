/*
 * Implements IStore over the SamsungIAP binding, initialized against Game.Activity with the item
 * group id in the constructor. RequestPrices, RequestPayment and RestorePurchases each start one
 * library request. The nested Listener turns the replies into the store's product-info, purchase,
 * payment-finished and restore-finished events.
 */
using MobSamsungIAP;
using Microsoft.Xna.Framework;
using Android.Support.V4.App;

namespace ParkingMania.Services.Store
{
    public class StoreSamsung : IStore
    {
        SamsungIAP _billing;
        Listener _listener;

        public StoreSamsung (string itemGroupId)
        {
            _listener = new Listener(this);
            _billing = new SamsungIAP();
            int iapMode = 0;
            if(DebugDefines.DEBUG_MENU_ENABLED)
            {
                iapMode = 1;
            }
            // Game.Activity must be a FragmentActivity for this cast.
            _billing.SamsungIAP_init((FragmentActivity)Game.Activity, _listener, itemGroupId, iapMode);
        }

        public override void Dispose()
        {
        }

        public override void RequestPrices(string[] ids, bool[] consumableTypes)
        {
            // The ids and consumable flags are not passed on; the group's whole item list is
            // requested.
            _billing.SamsungIAP_getItemList();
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
            _billing.SamsungIAP_startPurchase(productId);
        }

        public override bool CanRestorePurchases()
        {
            return true;
        }

        public override void RestorePurchases()
        {
            // Completion comes back through OnGetItemsInboxFinished.
            _billing.SamsungIAP_getItemsInbox();
        }

        private class Listener : Java.Lang.Object, SamsungIAP.IListener
        {
            private StoreSamsung _store;

            public Listener(StoreSamsung store)
            {
                _store = store;
            }

            void SamsungIAP.IListener.OnItemDataReceived(string itemId, string itemName, string price)
            {
                _store.RaiseProductInfoReceived(itemId, price);
            }

            void SamsungIAP.IListener.OnItemRevoked(string itemId)
            {
                // no UI, do nothing for now
            }

            void SamsungIAP.IListener.OnPurchaseFinished(string itemId, bool isSuccess)
            {
                if(isSuccess)
                {
                    _store.RaiseItemPurchased(itemId);
                }
                // Raised for failed purchases as well.
                _store.RaisePaymentFinished(itemId);
            }

            void SamsungIAP.IListener.OnGetItemsInboxFinished()
            {
                _store.RaiseRestorePurchasesFinished();
            }
        }
    }
}

/*
 * Shows a localized purchase-error alert when a store transaction fails for a reason the player
 * should be told about, and stays silent otherwise. It subscribes to the store service in
 * Initialize, so that service must exist by then. It unsubscribes on dispose only if the service
 * still exists.
 */
using Ixrivan.Engine;
using static Ixrivan.Engine.GE;
using Microsoft.Xna.Framework;

namespace ParkingMania.Services.Store
{
    public class StoreErrorsHandler : GameComponent
    {
        public StoreErrorsHandler(Game game) : base(game)
        {
        }

        public override void Initialize()
        {
            base.Initialize();

            StoreService.Instance.OnTransactionFailed += _OnTransactionFailed;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && StoreService.Instance != null)
            {
                StoreService.Instance.OnTransactionFailed -= _OnTransactionFailed;
            }

            base.Dispose(disposing);
        }

        private void _OnTransactionFailed(StoreError error)
        {
            // Cancellation, lack of in-game currency, no error and any unlisted value fall through
            // silently. The five remaining listed errors show the alert.
            switch (error)
            {
                case StoreError.PaymentCancelled:
                case StoreError.NotEnoughInGameCurrency:
                case StoreError.None:
                default:
                    break;
                case StoreError.ClientInvalid:
                case StoreError.PaymentInvalid:
                case StoreError.PaymentNotAllowed:
                case StoreError.ProductNotAvailable:
                case StoreError.Unknown:
                    PlatformCommandsService.Instance.ShowAlert(LocalizationService.GetTranslation("Purchase error"), false, "OK", "Cancel");
                    break;
            }
        }
    }
}

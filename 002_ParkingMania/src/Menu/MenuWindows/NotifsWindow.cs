/*
 * Shows a yes/no confirmation that asks whether daily level reminders should be sent, and asks for
 * notification permission only when Yes is clicked. While the dialog is shown, the PopTheOffer
 * overlay is hidden, and its earlier visibility is put back when the dialog closes.
 */
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using ParkingMania.Services;

namespace ParkingMania.Menu.MenuWindows
{
    public class NotifsWindow : YesNoMenuWindowWithCaution
    {
        /// <summary>
        /// Holds PopTheOffer's visibility from the moment the dialog was last shown, so that hiding
        /// the dialog does not make the overlay appear if it was not visible before.
        /// </summary>
        bool _popTheOfferWasVisible;

        public NotifsWindow()
            : base("Would you like us to remind you each day when a new level is available to play? You can turn these on or off from the game settings at any time.")
        {
            Shown += _OnShown;
            Hidden += _OnHidden;
            YesClicked += _OnYesClicked;
        }

        private void _OnYesClicked(YesNoMenuWindowWithCaution window)
        {
            // Only the permission request happens here; whatever owns this dialog hides it through
            // AnyButtonClicked.
            LocalNotifications.Instance.RequestPermission();
        }

        void _OnShown(Window window)
        {
            _popTheOfferWasVisible = ParkingMania.Services.PopTheOffer.Instance.IsVisible;
            ParkingMania.Services.PopTheOffer.Instance.IsVisible = false;
        }

        void _OnHidden(Window window)
        {
            ParkingMania.Services.PopTheOffer.Instance.IsVisible = _popTheOfferWasVisible;
        }
    }
}

/*
 * Shows a yes/no dialog that asks whether to quit the game. While it is shown, the PopTheOffer
 * overlay is hidden, and its earlier visibility is put back when the dialog closes.
 */
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using ParkingMania.Services;

namespace ParkingMania.Menu.MenuWindows
{
    public class QuitGameWindow : YesNoMenuWindowWithCaution
    {
        /// <summary>
        /// This is the overlay's visibility from when the dialog opened, and it is put back when
        /// the dialog is hidden.
        /// </summary>
        bool _popTheOfferWasVisible;

        public QuitGameWindow()
            : base("Quit the game?")
        {
            Shown += _OnShown;
            Hidden += _OnHidden;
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

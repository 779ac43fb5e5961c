/*
 * Decides what happens when the player asks to use a magnifying glass, based on the glass type
 * DataService reports. Bought or LOTD glasses report use at once; free ones first spend one free
 * count; otherwise a modal purchase dialog opens. The dialog's Yes raises BuyMagGlass and No
 * reports MagGlassUsed(false); both hide the dialog first.
 */
using System;
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using ParkingMania.Android;
using ParkingMania.Services.Data;
using ParkingMania.Services.Store;


namespace ParkingMania.Menu.MenuWindows
{
    public class MagGlassHandler : IDisposable
    {
        private BuyMagGlassDialog _dialog;

        /// <summary>
        /// The no-op defaults let Handle and the dialog handlers invoke these without null checks
        /// when no caller assigned them.
        /// </summary>
        public Action BuyMagGlass = () => {};

        public Action<bool> MagGlassUsed = param0 => {};
    
        public MagGlassHandler()
        {
            _dialog = new BuyMagGlassDialog("magGlassDialog", "Use magnifying glass to find a coin?", ProductId.MagnifyingGlassLocal);
		
            _dialog.YesClicked += _DialogYesClicked;
            _dialog.NoClicked += _DialogNoClicked;
        }

        public void Handle()
        {
            switch (DataService.Instance.GetMagGlassType())
            {
                case DataService.MagGlassType.InAppBought:
                case DataService.MagGlassType.LOTD:

                    MagGlassUsed(true);
				
                    break;

                case DataService.MagGlassType.Free:
                    // The count drops before MagGlassUsed fires, so listeners already see the
                    // reduced value.
                    DataService.Instance.MagGlassFreeCount--;

                    MagGlassUsed(true);
                    break;

                case DataService.MagGlassType.NeedToBuy:

                    // No result is reported here; it arrives later through the Yes or No handler.
                    GE.UiSystem.ShowModal(_dialog, false);
				
                    break;
            }		
        }

        public void Dispose()
        {
            _dialog.YesClicked -= _DialogYesClicked;
            _dialog.NoClicked -= _DialogNoClicked;

            _dialog = null;
        }

        private void _DialogYesClicked(Window window)
        {
            GE.UiSystem.HideModal(_dialog);

            BuyMagGlass();
        }

        private void _DialogNoClicked(Window window)
        {                      
            GE.UiSystem.HideModal(_dialog);

            MagGlassUsed(false);
        }      
    }
}

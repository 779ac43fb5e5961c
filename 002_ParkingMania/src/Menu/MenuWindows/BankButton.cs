/*
 * Menu button that shows the player's current money as a label. It subscribes to
 * MoneyService.MoneyChanged when built and unsubscribes in Dispose.
 */
using System;
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;
using ParkingMania.Gui;
using ParkingMania.Services;

namespace ParkingMania.Menu.MenuWindows
{
    public class BankButton : Button, IDisposable
    {
        public BankButton(bool treatLikeImage) : base("bankBtn")
        {
            NormalImage = GE.AtlasManager["menu/menu_bank_button_off"];
            // With treatLikeImage true, both images are the off image, so pressing shows no visual
            // change.
            PressedImage = treatLikeImage ? GE.AtlasManager["menu/menu_bank_button_off"] : GE.AtlasManager["menu/menu_bank_button_on"];
            _priceLabel = new LocalPriceLabel("supafont_32.fnt", MoneyService.Instance.CurrentMoneyString);
            _priceLabel.SetPosition(12, Height / 2, WindowHAlign.LEFT, WindowVAlign.MIDDLE);
            _priceLabel.Color = Color.Black;
            AddChild(_priceLabel);

            // This subscription stays in place until Dispose is called.
            MoneyService.Instance.MoneyChanged += _OnMoneyChanged;
        }

        public void Dispose()
        {
            MoneyService.Instance.MoneyChanged -= _OnMoneyChanged;
        }

        /// <summary>
        /// Ignores both arguments and rereads the formatted total from the service.
        /// </summary>
        private void _OnMoneyChanged(int newTotalAmount, int delta)
        {
            _priceLabel.UpdatePrice(MoneyService.Instance.CurrentMoneyString);
        }

        private LocalPriceLabel _priceLabel;
    }
}

/*
 * Shows the player's money as a coin icon and amount centred on a white sliced plate. The
 * constructor subscribes to CurrencyService.MoneyChanged, and each change rewrites the amount and
 * re-centres it. Dispose removes that subscription. An owner that drops the image without calling
 * Dispose leaves the service holding the handler, which keeps updating the image.
 */
using System;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;
using ParkingMania.Services;
using ParkingMania.Services.Data;

namespace ParkingMania.Menu.MenuWindows
{
    public class MoneyImage : SlicedImage, IDisposable
    {
        //--------------------------------------------------------------------------
        private readonly LocalPriceLabel _coins;


        //--------------------------------------------------------------------------
        public MoneyImage() :
            base(MenuPresets.SlicedButtonName,
                 MenuPresets.MoneyImageSize,
                 MenuPresets.SlicedButtonOffset,
                 MenuPresets.RankImageColor)
        {
            //---
            CurrencyService.Instance.MoneyChanged += _OnMoneyChanged;


            //---
            _coins = new LocalPriceLabel(
                MenuPresets.Font25,
                CurrencyService.Instance.CurrentMoneyString,
                MenuPresets.DarkFontColor,
                "common/coin00");
            // The label's centre is placed at the plate's centre. It is placed again after each
            // change because the label's width follows the text.
            _coins.SetPosition(Size / 2.0f, WindowHAlign.Center, WindowVAlign.Center);
            AddChild(_coins);
        }

        //--------------------------------------------------------------------------
        public void Dispose()
        {
            // Dispose only unsubscribes. The child label stays in place.
            CurrencyService.Instance.MoneyChanged -= _OnMoneyChanged;
        }


        #region [Events]

        //--------------------------------------------------------------------------
        private void _OnMoneyChanged(int newTotalAmount, int delta)
        {
            //---
            _coins.UpdatePrice(CurrencyService.Instance.CurrentMoneyString);
            // Uses Size / 2 like the constructor. Re-centring after UpdatePrice keeps a longer or
            // shorter amount balanced on the plate.
            _coins.SetPosition(Size / 2, WindowHAlign.Center, WindowVAlign.Center);
        }

        #endregion
    }
}

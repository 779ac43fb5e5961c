/*
 * Shows the current ticket count as a button on a sliced plate, with a half-scale ticket icon at
 * the left and an optional blue plus plate at the right. The constructor subscribes to
 * CurrencyService.TicketsAmountChanged, and each change replaces the button text. Dispose removes
 * that subscription, so an owner that drops the button must call it.
 */
using System;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;
using ParkingMania.Services;

namespace ParkingMania.Menu.MenuWindows
{
    public class TicketButton : SlicedButton, IDisposable
    {
        //--------------------------------------------------------------------------
        public TicketButton(bool pressable, bool showPlus = true) :
            base(MenuPresets.SlicedButtonName,
                 MenuPresets.TicketButtonNormalColor,
                 pressable ? MenuPresets.TicketButtonPressedColor : MenuPresets.TicketButtonNormalColor,
                 MenuPresets.TicketButtonSize,
                 MenuPresets.SlicedButtonOffset,
                 CurrencyService.Instance.CurrentTicketsString,
                 MenuPresets.Font25)                 
        {
            //---
            NormalTextColor = MenuPresets.DarkFontColor;

            //---
            var buttonPlus = new SlicedImage(MenuPresets.SlicedButtonName,
                                             new Vector2(60, 60),
                                             MenuPresets.SlicedButtonOffset,
                                             MenuPresets.BlueButtonNormalColor);
            // With showPlus false the plate and its icon are still built, positioned and added,
            // but only hidden.
            buttonPlus.IsVisible = showPlus;
            // The right edge is inset by half the height difference. On the 72 px button, a 60 px
            // plate gives (72 - 60) / 2 = 6, so the edge lands at 285 - 6 = 279, with 6 px margins
            // on the right, top and bottom.
            buttonPlus.SetPosition(
                Width - (Height - buttonPlus.Height) / 2.0f,
                Height / 2.0f,
                WindowHAlign.Right,
                WindowVAlign.Center);
            AddChild(buttonPlus);

            var plusIcon = new Image("common/icon_plus");
            plusIcon.SetPosition(
                buttonPlus.Size / 2,
                WindowHAlign.Center,
                WindowVAlign.Center);
            // The plus icon is a child of the plate, so hiding the plate also hides the icon.
            buttonPlus.AddChild(plusIcon);

            //---
            var ticketsIcon = new Image("common/icon_ticket");
            // The scale is set before positioning, so the Height read on the next line is taken
            // after scaling.
            ticketsIcon.Scale = 0.5f;
            // Mirrors the plus plate: the left margin is half of the button height minus the icon
            // height.
            ticketsIcon.SetPosition(
                (Height - ticketsIcon.Height) / 2.0f,
                Height / 2.0f,
                WindowHAlign.Left,
                WindowVAlign.Center); 
            AddChild(ticketsIcon);

            //---
            CurrencyService.Instance.TicketsAmountChanged += _OnTicketsNumChanged;
        }

        //--------------------------------------------------------------------------
        public void Dispose()
        {
            //---
            CurrencyService.Instance.TicketsAmountChanged -= _OnTicketsNumChanged;
        }


        //--------------------------------------------------------------------------
        #region [Events]

        //--------------------------------------------------------------------------
        private void _OnTicketsNumChanged(int ticketsNum)
        {
            //---
            Text = CurrencyService.Instance.CurrentTicketsString;
        }

        #endregion
    }
}

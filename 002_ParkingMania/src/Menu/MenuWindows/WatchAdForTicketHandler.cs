/*
 * Shows a modal saying the player lacks tickets and offering a rewarded ad for one free ticket.
 * The handler owns a single private window, and Handle shows it as a modal. The window's close
 * event hides that modal. The ad button closes the window, then the handler plays a rewarded ad
 * and adds one ticket only if the ad was watched to the end. Subsrcribe and Unsubscribe attach a
 * handler to store purchase notifications, and Dispose unsubscribes and disposes the window.
 */
using System;
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Microsoft.Xna.Framework;
using Ixrivan.Engine.Gui.Element;
using Ixrivan.Engine.Services;
using ParkingMania.Services;
using ParkingMania.Services.Ads;
using ParkingMania.Services.Store;

namespace ParkingMania.Menu.MenuWindows
{
    public class WatchAdForTicketHandler : IDisposable
    {
        /// <summary>
        /// The window only reports clicks through AdsButtonClicked and leaves the ad and the reward
        /// to its owner.
        /// </summary>
        private class WatchAdForTicketWindow : ClosableModalWindow, IDisposable
        {
            /// <summary>
            /// Starts with an empty handler so it can be raised without a null check.
            /// </summary>
            public event Action AdsButtonClicked = () => { };

            private SlicedButton _adsBtn;
            private TicketButton _ticketButton;

            public WatchAdForTicketWindow(Vector2 ticketButtonPos) : base("watchAdForTicket")
            {
                var backBtn = MenuPresets.CreateBackButton();
                // The back button closes the window through the same WindowClosed path as the ad
                // button.
                backBtn.Clicked += (ButtonBase w) =>
                    {
                        RaiseWindowClosed(this);
                    };
                AddChild(backBtn);

                #region Labels

                var levelCompleteLabel = new Label(MenuPresets.Font23, "Not enough tickets!");
                levelCompleteLabel.IsMultiline = true;
                levelCompleteLabel.Width = 680;
                // The two labels sit 5 units above and 5 units below the vertical centre.
                levelCompleteLabel.SetPosition(Width / 2, Height / 2 - 5,
                    WindowHAlign.Center, WindowVAlign.Bottom);
                levelCompleteLabel.SetTextAlignment(HorizontalAlignment.Center, VerticalAlignment.Middle);
                AddChild(levelCompleteLabel);

                var subMessageLabel = new Label(MenuPresets.Font23, "Complete daily tasks to earn tickets");
                subMessageLabel.IsMultiline = true;
                subMessageLabel.Width = 680;
                subMessageLabel.SetPosition(Width / 2, Height / 2 + 5,
                    WindowHAlign.Center, WindowVAlign.Top);
                subMessageLabel.SetTextAlignment(HorizontalAlignment.Center, VerticalAlignment.Middle);
                AddChild(subMessageLabel);

                #endregion

                #region Sceleton

                _ticketButton = new TicketButton(false, false);
                // The ticket button is placed at the position given to the handler.
                _ticketButton.Position = ticketButtonPos;
                AddChild(_ticketButton);

                _adsBtn = new SlicedButtonWithImage("common/icon_watchad", MenuPresets.WatchAdButtonNormalColor,
                MenuPresets.WatchAdButtonPressedColor, MenuPresets.WatchAdButtonSize);
                // This first placement is just right of centre; _CheckAdVisibility re-centres the
                // button whenever an ad is ready.
                _adsBtn.SetPosition(Width / 2 + 10, Height - MenuPresets.InGameBottomButtonsOffset,
                    WindowHAlign.Left, WindowVAlign.Bottom);
                _adsBtn.Clicked += (ButtonBase w) =>
                    {
                        // The close is raised before the click is reported.
                        RaiseWindowClosed(this);
                        AdsButtonClicked();
                    };
                AddChild(_adsBtn);

                var adText = new Label(MenuPresets.Font18, "Get 1 ticket for free");
                // The caption is centred over the button and bottom-aligned 5 units above its top
                // edge.
                adText.SetPosition(_adsBtn.Width / 2, -5, WindowHAlign.Center, WindowVAlign.Bottom);
                _adsBtn.AddChild(adText);

                #endregion

                Shown += _OnShown;
            }

            private void _OnShown(Window window)
            {
                // All sounds stop each time the window appears.
                ParkingMania.Services.SoundService.Instance.StopAll();
                _CheckAdVisibility();
            }

            private void _CheckAdVisibility()
            {
                // Readiness is checked on every show, so the ad button is visible only when a
                // rewarded ad is ready at that moment.
                var readyAd = AdService.Instance.IsAdRewardedReady(AdZone.Rewarded);
                _adsBtn.IsVisible = readyAd;
                if (readyAd)
                {
                    _adsBtn.SetPosition(Width / 2, Height - MenuPresets.InGameBottomButtonsOffset, WindowHAlign.Center, WindowVAlign.Bottom);
                }
            }

            #region IDisposable Support

            public void Dispose()
            {
                // Only the ticket button is disposed here.
                _ticketButton.Dispose();
            }

            #endregion
        }

        private readonly WatchAdForTicketWindow _window;

        public WatchAdForTicketHandler(Vector2 ticketButtonPos)
        {
            _window = new WatchAdForTicketWindow(ticketButtonPos);
            // Closing the window with either button hides the modal through the UI system.
            _window.WindowClosed += (ClosableModalWindow w) =>
            {
                GE.UiSystem.HideModal(_window);
            };
            _window.AdsButtonClicked += () =>
            {
                AdHandler.ShowAdRewarded(AdZone.Rewarded, (zone,tillTheEnd) =>
                {
                    // The ticket is granted only when the callback reports that the ad was watched
                    // to the end.
                    if (tillTheEnd)
                    {
                        CurrencyService.Instance.IncTickets(1);
                    }
                });
            };
        }

        public void Handle()
        {
            // Each call shows the same window instance.
            GE.UiSystem.ShowModal(_window, false);
        }

        public void Subsrcribe()
        {
            StoreService.Instance.PurchaseReceived += _OnPurchaseReceived;
        }

        public void Unsubscribe()
        {
            StoreService.Instance.PurchaseReceived -= _OnPurchaseReceived;
        }

        void _OnPurchaseReceived(ProductId id)
        {
        }

        #region IDisposable Support

        public void Dispose()
        {
            // Unsubscribes from the store before the window is disposed.
            Unsubscribe();
            _window.Dispose();
        }

        #endregion
    }
}

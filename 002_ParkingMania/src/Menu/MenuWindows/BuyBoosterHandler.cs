/*
 * Coordinates buying a sticker booster. Handle records the type and prepares the dialog, then
 * either requests payment at once (sticker shop) or shows a confirmation whose Yes requests it.
 * The sticker book service reports back through events that are attached only in Subscribe. On a
 * purchase the booster contents are generated and an opening window is shown, and closing that
 * window raises BoosterBought. A ticket shortage is passed to the watch-ad handler. The windows
 * are created once in the constructor and reused for every purchase.
 */
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;
using ParkingMania.Services;
using ParkingMania.Services.GameContent;
using System;

namespace ParkingMania.Menu.MenuWindows
{
    public class BuyBoosterHandler : IDisposable
    {
        /// <summary>
        /// The empty default handler lets the event be raised with no subscribers without a null
        /// check.
        /// </summary>
        public event Action<BoosterType> BoosterBought = a => { };
        
        /// <summary>
        /// ticketButtonPos is used only by the watch-ad handler.
        /// </summary>
        public BuyBoosterHandler(bool isForStickerShop, Vector2 ticketButtonPos)
        {
            _isForStickerShop = isForStickerShop;
            _dialog = new BuyBoosterDialog(_isForStickerShop);
            _dialog.YesClicked += _OnDialogYesClicked;
            _dialog.NoClicked += _OnDialogNoClicked;

            _infoWindow = new NotEnoughTicketsWindow();
            _infoWindow.WindowClosed += _OnInfoWindowClosed;

            _openBoosterWindow = new OpenBoosterWindow();
            _openBoosterWindow.WindowClosed += _OnBoosterWindowClosed;

            _watchAdHandler = new WatchAdForTicketHandler(ticketButtonPos);
        }

        /// <summary>
        /// The type is stored so that the dialog's Yes handler can request payment for it later.
        /// </summary>
        public void Handle(BoosterType type)
        {
            _boosterToPurchase = type;
            _dialog.Setup(type);

            if (_isForStickerShop)
            {
                // Sticker-shop mode skips the confirmation. The outcome arrives through the
                // service events, so nothing happens unless Subscribe has been called.
                GCS.StickerBookService.RequestBoosterPayment(_boosterToPurchase);
            }
            else
            {
                GE.UiSystem.ShowModal(_dialog);
            }
        }

        /// <summary>
        /// C# events are multicast, so calling this twice without Unsubscribe in between attaches
        /// every handler twice.
        /// </summary>
        public void Subscribe()
        {
            GCS.StickerBookService.BoosterBought += _OnBoosterBought;
            GCS.StickerBookService.NotEnoughTickets += _OnNotEnoughTickets;

            _openBoosterWindow.Subscribe();

            _watchAdHandler.Subsrcribe();
        }

        public void Unsubscribe()
        {
            GCS.StickerBookService.BoosterBought -= _OnBoosterBought;
            GCS.StickerBookService.NotEnoughTickets -= _OnNotEnoughTickets;

            _openBoosterWindow.Unsubscribe();

            _watchAdHandler.Unsubscribe();
        }

        /// <summary>
        /// The type comes from the service event, not from _boosterToPurchase. It is stored so that
        /// the window-close handler can report it once the player has seen the contents.
        /// </summary>
        private void _OnBoosterBought(BoosterType type)
        {
            var booster = new Booster(type);
            booster.Generate();

            _openBoosterWindow.Setup(booster);
            GE.UiSystem.ShowModal(_openBoosterWindow);

            _boosterBought = type;
        }

        private void _OnBoosterWindowClosed(Window window)
        {
            GE.UiSystem.HideModal(_openBoosterWindow);

            // Listeners hear of the purchase only after the opening window closes, not when
            // payment succeeds.
            BoosterBought(_boosterBought);
        }

        /// <summary>
        /// The shortage count is not passed on; the watch-ad handler takes no arguments.
        /// </summary>
        private void _OnNotEnoughTickets(int ticketsNum)
        {
            _watchAdHandler.Handle();
        }

        private void _OnInfoWindowClosed(Window window)
        {
            GE.UiSystem.HideModal(_infoWindow);
        }

        /// <summary>
        /// Hides the confirmation first, then requests payment for the type recorded by Handle.
        /// </summary>
        private void _OnDialogYesClicked(Window window)
        {
            GE.UiSystem.HideModal(_dialog);
            GCS.StickerBookService.RequestBoosterPayment(_boosterToPurchase);
        }

        private void _OnDialogNoClicked(Window window)
        {
            GE.UiSystem.HideModal(_dialog);
        }        

        /// <summary>
        /// After Dispose the fields are null, so any later call to Handle throws
        /// NullReferenceException. The handler is not reusable.
        /// </summary>
        public void Dispose()
        {
            // Service handlers are detached before the windows they drive are released.
            Unsubscribe();

            _dialog.YesClicked -= _OnDialogYesClicked;
            _dialog.NoClicked -= _OnDialogNoClicked;
            _dialog = null;

            _infoWindow.WindowClosed -= _OnInfoWindowClosed;
            _infoWindow = null;

            _openBoosterWindow.Dispose();
            _openBoosterWindow.WindowClosed -= _OnBoosterWindowClosed;
            _openBoosterWindow= null;

            _watchAdHandler.Dispose();
            _watchAdHandler = null;
        }

        /// <summary>
        /// A full-menu dimmed overlay with a centred plate holding a question, a Cancel button and
        /// a Yes button. The Yes button carries the price.
        /// </summary>
        private class BuyBoosterDialog : Window, IGuiMenu, IGuiMenuBase, IBackKeyHandler
        {
            public event Action<Window> YesClicked = a => { };
            public event Action<Window> NoClicked = a => { };

            public BuyBoosterDialog(bool isForStickerShop)
                : base("buyBoosterDialog")
            {
                Size = new Vector2(PlatformPreferences.MenuWidth, PlatformPreferences.MenuHeight);

                var bgWindow = new UiRectangle("bg");
                bgWindow.Color = Color.Black;
                bgWindow.Alpha = 0.8f;
                bgWindow.Size = Size;
                AddChild(bgWindow);

                _plate = MenuPresets.CreateSubstratePlateImage("");
                // Centres the plate on the menu area.
                _plate.Position = new Vector2(PlatformPreferences.MenuWidth / 2 - _plate.Width / 2, PlatformPreferences.MenuHeight / 2 - _plate.Height / 2);
                AddChild(_plate);

                _yesButton = MenuPresets.CreateGreenButton("");
                // Yes sits at three quarters of the plate width and Cancel at one quarter. Both
                // are bottom-aligned 15 pixels above the plate's lower edge.
                _yesButton.SetPosition(_plate.Width * 3 / 4f, _plate.Height - 15f, WindowHAlign.Center, WindowVAlign.Bottom);
                _yesButton.Clicked += _YesButtonClicked;
                _plate.AddChild(_yesButton);

                _noButton = MenuPresets.CreateBlueButton("Cancel", MenuPresets.Font25, "");
                _noButton.SetPosition(_plate.Width /4f, _plate.Height - 15f, WindowHAlign.Center, WindowVAlign.Bottom);
                _noButton.Clicked += _NoButtonClicked;
                _plate.AddChild(_noButton);

                _isForStickerShop = isForStickerShop;
                _questionLabel = new Label(MenuPresets.Font25, " ");
                _questionLabel.IsMultiline = true;
                _questionLabel.Width = _plate.Width - 200f;
                _questionLabel.SetTextAlignment(HorizontalAlignment.Center, VerticalAlignment.Center);
                _questionLabel.Color = MenuPresets.DarkFontColor;
                // Placed vertically at half of the Cancel button's Y, which puts the question in
                // the space above the buttons.
                _questionLabel.SetPosition(_plate.Width/2, _noButton.Y/2, WindowHAlign.Center, WindowVAlign.Center);
                _plate.AddChild(_questionLabel);
                
                // The price label is a child of the Yes button, so its position is relative to
                // that button.
                _priceLabel = new LocalPriceLabel(MenuPresets.Font25, " ", "common/icon_ticket", 0.6f);
                _priceLabel.Name = "priceLabel";
                _priceLabel.Color = Color.White;
                _priceLabel.SetPosition(_yesButton.Width / 2, _yesButton.Height /2, WindowHAlign.Center, WindowVAlign.Center);
                _yesButton.AddChild(_priceLabel);
            }

            /// <summary>
            /// Only the wording depends on the shop mode; the price always comes from the service
            /// for the given type.
            /// </summary>
            public void Setup(BoosterType type)
            {
                string packName = type.ToString();
                if (_isForStickerShop)
                {
                    _questionLabel.Text = string.Format("Would you like to purchase {0} sticker pack?", packName);
                }
                else
                {
                    _questionLabel.Text = string.Format("Would you like to purchase {0} sticker pack which may contain the sticker you selected?", packName);
                }

                _priceLabel.UpdatePrice(GCS.StickerBookService.GetBoosterPriceString(type));
                // Re-centred after the price text changes, because the label's size may change
                // with it.
                _priceLabel.SetPosition(_yesButton.Width / 2, _yesButton.Height / 2, WindowHAlign.Center, WindowVAlign.Center);
            }

            protected void _YesButtonClicked(ButtonBase button)
            {
                YesClicked(this);
            }

            protected void _NoButtonClicked(ButtonBase button)
            {
                NoClicked(this);
            }

            /// <summary>
            /// The back key behaves like pressing Cancel, so NoClicked fires, and the method
            /// reports true.
            /// </summary>
            bool IBackKeyHandler.OnBackKeyPressed()
            {
                _noButton.Click();
                return true;
            }

            Window[][] IGuiMenu.GuiMenuItems
            {
                // A single row with Cancel first and Yes second.
                get { return new Window[][] {new Window[] {_noButton, _yesButton} };}
            }
            Window IGuiMenuBase.GuiMenuItem { get { return _yesButton; } }

            private LocalPriceLabel _priceLabel;
            private SlicedButton _yesButton;
            private SlicedButton _noButton;
            private SlicedImage _plate;

            private Label _questionLabel;

            private bool _isForStickerShop;
        }

        private BuyBoosterDialog _dialog;
        private NotEnoughTicketsWindow _infoWindow;
        /// <summary>
        /// The type the player asked for. _boosterBought below holds the type the service reported
        /// as bought.
        /// </summary>
        private BoosterType _boosterToPurchase;
        private OpenBoosterWindow _openBoosterWindow;
        private BoosterType _boosterBought;
        private WatchAdForTicketHandler _watchAdHandler;
        private bool _isForStickerShop;
    }
}

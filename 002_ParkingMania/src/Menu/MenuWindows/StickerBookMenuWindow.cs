/*
 * Sticker book screen with a scrolling list of big stickers, a "Sticker packs" button with a badge
 * for free boosters, and a help modal shown until it is first closed. A booster-purchase handler
 * is created on first show, subscribed while the screen is shown and unsubscribed when it is
 * hidden. Clicking a closed sticker sends its booster type to that handler, and a completed
 * purchase rebuilds the list. OnUnload disposes the handler and the scroll and removes all
 * children.
 */
using System;
using System.Linq;
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;
using ParkingMania.Services.Data;
using ParkingMania.Services.GameContent;

namespace ParkingMania.Menu.MenuWindows
{
    using static ParkingMania.Services.GameContent.GCS;

    public class StickerBookMenuWindow : MenuWindowWithSubstrate
    {

        private ScrollWindow _scroll;
        private BuyBoosterHandler _buyBoosterHandler;
        private Image _stickerShopSmthNew;
        private TapToContinueWindow _help;
        private SlicedButton _shopBtn;

        public StickerBookMenuWindow() : base("stickerBookMenu", "Sticker book")
        {
            _scroll = new ScrollWindow();
            _scroll.SetScrollCursor(new Image("common/menu_level_scroll", "scrollCursor"));
            // The cursor track is 20 pixels shorter than the working area, which matches the
            // scroll's 10-pixel top offset set in _RefreshScroll.
            _scroll.SetScrollCursorWindowSize(9, _workingArea.Height - 20);

            _workingArea.AddChild(_scroll);

            _shopBtn = MenuPresets.CreateGreenButton("Sticker packs",
                MenuPresets.Font25, MenuPresets.StickerShopButtonSize);
            // Right-aligned and centred vertically on the lower edge of the top stripe.
            _shopBtn.SetPosition(this.Width - MenuPresets.TicketButtonOffset,
                _upStripe.Height, WindowHAlign.Right, WindowVAlign.Center);
            _shopBtn.Clicked += _OnShopButtonClicked;
            this.AddChild(_shopBtn);
            _stickerShopSmthNew = new Image("common/icon_new_count");
            // Badge centred 5 pixels in from the button's top-right corner.
            _stickerShopSmthNew.SetPosition(_shopBtn.Width - 5, 5, WindowHAlign.Center, WindowVAlign.Center);
            _shopBtn.AddChild(_stickerShopSmthNew);

            base.IsVisible = false;
            _help = MenuPresets.CreateHelpStickerbookWindow();
            
            // Closing the help modal clears the first-time flag, so _OnShown never shows it again.
            _help.WindowClosed += delegate {
                GE.UiSystem.HideModal(_help);
                DataService.Instance.Preferences.IsFirstTimeStickerbookMenu = false;
            };
            this.Shown += _OnShown;
            this.Hidden += _OnHidden;
        }

        public override bool OnLoad()
        {
            return true;
        }

        public override void OnUnload()
        {
            if (_buyBoosterHandler != null)
            {
                _buyBoosterHandler.BoosterBought -= _OnBoosterBought;
                _buyBoosterHandler.Dispose();
                _buyBoosterHandler = null;
            }
            _scroll.Dispose();
            _scroll = null;
            this.ClearChildren();
        }

        private void _OnShown(Window window)
        {
            // Created lazily on first show, using the shop button's position, then reused on every
            // later show.
            if (_buyBoosterHandler == null)
            {
                _buyBoosterHandler = new BuyBoosterHandler(false, _shopBtn.Position);
                _buyBoosterHandler.BoosterBought +=_OnBoosterBought;
            }
            _RefreshScroll();
            _stickerShopSmthNew.IsVisible = StickerBookService.IsFreeBoosters;
            // Subscribes on every show; _OnHidden undoes this, so the handler only reacts while
            // the screen is visible.
            _buyBoosterHandler.Subscribe();
            if (DataService.Instance.Preferences.IsFirstTimeStickerbookMenu)
            {
                GE.UiSystem.ShowModal(_help, false);
            }
        }

        private void _OnHidden(Window window)
        {
            _buyBoosterHandler.Unsubscribe();
        }

        private void _RefreshScroll()
        {
            // Saves the scroll offset and restores it after the rebuild, so a refresh after a
            // purchase does not jump back to the top.
            float scrollPos = _scroll.ScrollingNodesPosition;
            _scroll.ClearScroll();
            int i = 0;
            // The loop is index-based because a Double sticker also takes the next entry. For
            // example, [Double, Single, Single] gives one row for entries 0 and 1 and one row for
            // entry 2. Each Double is expected to be followed by its partner.
            while (i < StickerBookService.BigStickers.Count)
            {
                Button buttonWindow = new Button();
                var bigSticker = StickerBookService.BigStickers[i++];

                var bigStickerImage = new BigStickerImage(bigSticker);

                // The row is 30 narrower than the window, and its height is the first sticker's
                // height plus 10 pixels of margin above and below.
                buttonWindow.Size = 
                    new Vector2(this.Width - 30, bigStickerImage.Height + 20);
                bigStickerImage.SetPosition(buttonWindow.Width/2, buttonWindow.Height/2, WindowHAlign.Center,
                    WindowVAlign.Center);
                bigStickerImage.ClosedStickerClicked += _OnClosedStickerClicked;
                if (bigSticker.Size == BigStickerSize.Double)
                {
                    var bigStickerImage2 = new BigStickerImage(StickerBookService.BigStickers[i++]);
                    bigStickerImage2.ClosedStickerClicked += _OnClosedStickerClicked;

                    // The pair is placed 40 pixels apart: the first sticker's right edge is 20
                    // left of the centre and the second's left edge is 20 right of it.
                    bigStickerImage.SetPosition(buttonWindow.Width/2 - 20, buttonWindow.Height/2, WindowHAlign.Right,
                        WindowVAlign.Center);
                    bigStickerImage2.SetPosition(buttonWindow.Width/2 + 20, buttonWindow.Height/2, WindowHAlign.Left,
                        WindowVAlign.Center);
                    buttonWindow.AddChild(bigStickerImage2);
                }
                buttonWindow.AddChild(bigStickerImage);

                _scroll.AddNode(buttonWindow);
            }
            _scroll.ScrollingNodesPosition = scrollPos;
            _scroll.SetPosition(this.Width/2, 10, WindowHAlign.Center, WindowVAlign.Top);
        }

        private void _OnShopButtonClicked(Window window)
        {
            // The shop menu is looked up by name among this menu's siblings.
            RaiseNextMenuButtonClicked(this.Parent["stickerShopMenu"]);
        }

        private void _OnBoosterBought(Services.GameContent.BoosterType type)
        {
            _RefreshScroll();
        }

        private void _OnClosedStickerClicked(Services.GameContent.Sticker s)
        {
            // Clicking a closed sticker starts a purchase of the booster type that matches the
            // sticker type.
            _buyBoosterHandler.Handle(Services.GameContent.Sticker.StickerTypeToBoosterType(s.Type));
        }

        public override Window[][] GuiMenuItems
        {
            // Returns one empty row, not null.
            get { return new [] { new Window[] { } }; }
        }

        public override Window GuiMenuItem
        {
            get { return null; }
        }

    }

}

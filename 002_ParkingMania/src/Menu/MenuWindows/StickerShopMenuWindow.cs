/*
 * Menu page that lists six booster packs in a horizontal scroll, with a ticket button that leads
 * to the daily events menu. The booster purchase handler and the scroll are created the first time
 * the page is shown. OnUnload disposes both and clears the children, so a later show builds them
 * again. Each show subscribes the handler and refreshes the booster items, and each hide
 * unsubscribes it. A buy click first tries a free booster and uses the purchase handler only when
 * that fails; a completed purchase refreshes the items.
 */
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using ParkingMania.Services.GameContent;
using static ParkingMania.Services.GameContent.GCS;
using System;
using System.Collections.Generic;

namespace ParkingMania.Menu.MenuWindows
{
    public class StickerShopMenuWindow : MenuWindowWithSubstrate, IDisposable
    {
        private ScrollWindow _scroll;
        private BuyBoosterHandler _buyBoosterHandler;

        private TicketButton _ticketButton;

        private List<BuyBoosterImage> _scrollItems;

        #region Constructors

        public StickerShopMenuWindow(): base("stickerShopMenu", "Sticker packs")
        {
            _ticketButton = new TicketButton(true, true);
            _ticketButton.Clicked += _OnTicketButtonClicked;

            // Right-aligned one offset in from the right edge and vertically centred on the lower
            // edge of the upper stripe.
            _ticketButton.SetPosition(Width - MenuPresets.StickerShopButtonOffset,
                _upStripe.Height, WindowHAlign.Right, WindowVAlign.Center);
            AddChild(_ticketButton);

            _scrollItems = new List<BuyBoosterImage>();

            Shown += _OnShown;
            Hidden += _OnHidden;
            // The page starts hidden; the real setup happens in _OnShown.
            IsVisible = false;
        }

        #region Loading, Unload

        /// <summary>
        /// Nothing is loaded up front, because the content is built in _OnShown.
        /// </summary>
        public override bool OnLoad()
        {
            return true;
        }

        public override void OnUnload()
        {
            if (_buyBoosterHandler != null)
            {
                // The handler is unhooked before it is disposed, so no later BoosterBought reaches
                // this page.
                _buyBoosterHandler.BoosterBought -= _OnBoosterBought;
                _buyBoosterHandler.Dispose();
                _buyBoosterHandler = null;
            }

            if (_scroll != null)
            {
                _scroll.Dispose();
                _scroll = null;
            }

            ClearChildren();
        }

        #endregion

        #endregion

        #region Methods

        #region Events

        private void _OnShown(Window window)
        {
            if (_buyBoosterHandler == null)
            {
                // The handler receives the ticket button's position as it is at this moment.
                _buyBoosterHandler = new BuyBoosterHandler(true,_ticketButton.Position);
                _buyBoosterHandler.BoosterBought += _OnBoosterBought;
            }
            // Subscribe runs on every show and is paired with Unsubscribe in _OnHidden.
            _buyBoosterHandler.Subscribe();

            // Both branches refresh; a new scroll is built first so its items are already in
            // _scrollItems when they are updated.
            if (_scroll == null)
            {
                _CreateScroll();
                _RefreshScroll();
            }
            else
            {
                _RefreshScroll();
            }
        }

        private void _OnHidden(Window window)
        {
            _buyBoosterHandler.Unsubscribe();
        }

        #endregion

        private void _CreateScroll()
        {
            _scroll = new ScrollWindow();
            _scroll.Type = ScrollWindowType.Horizontal;
            _scroll.Spacing = (int)MenuPresets.HorizontalScrollOffset;
            // The scroll shows items in the order of these calls: General, Offroad, Sedan, Sport,
            // Truck, Utility. Each item is also recorded in _scrollItems.
            _scroll.AddNode(_GetScrollItem("stickers/booster_general", BoosterType.General));
            _scroll.AddNode(_GetScrollItem("stickers/booster_offroad", BoosterType.Offroad));
            _scroll.AddNode(_GetScrollItem("stickers/booster_sedan", BoosterType.Sedan));
            _scroll.AddNode(_GetScrollItem("stickers/booster_sport", BoosterType.Sport));
            _scroll.AddNode(_GetScrollItem("stickers/booster_truck", BoosterType.Truck));
            _scroll.AddNode(_GetScrollItem("stickers/booster_utility", BoosterType.Utility));
            // The visible scroll width leaves the offset on both sides: a 1000-wide page with an
            // offset of 50 gives 900.
            _scroll.SetScrollCursorWindowSize(Width - MenuPresets.HorizontalScrollOffset * 2, 0);
            _scroll.SetPosition(MenuPresets.HorizontalScrollOffset, _workingArea.Height / 2,
                WindowHAlign.Left, WindowVAlign.Center);
            _workingArea.AddChild(_scroll);
        }



        private void _OnBoosterBought(BoosterType type)
        {
            _RefreshScroll();
        }

        private void _OnTicketButtonClicked(Window window)
        {
            // Looks up the sibling menu named dailyEventsMenu through the parent's indexer and
            // passes it to RaiseNextMenuButtonClicked.
            RaiseNextMenuButtonClicked(Parent["dailyEventsMenu"]);
        }

        private void _RefreshScroll()
        {
            // Update runs on every booster item recorded by _GetScrollItem, which is the only
            // place that fills this list.
            foreach (var btn in _scrollItems)
            {
                btn.Update();
            }
        }

        private Window _GetScrollItem(string imageName, BoosterType type)
        {
            var btn = new BuyBoosterImage(imageName, type);
            btn.BuyButtonClicked += _OnBuyBoosterClicked;

            _scrollItems.Add(btn);
            return btn;
        }

        /// <summary>
        /// If TryOpenFreeBooster succeeds, the click ends here; otherwise the purchase handler
        /// takes over.
        /// </summary>
        private void _OnBuyBoosterClicked(BoosterType type)
        {
            if (ParkingMania.Services.GameContent.GCS.StickerBookService.TryOpenFreeBooster(type))
            {
                return;
            }

            _buyBoosterHandler.Handle(type);

        }

        #endregion

        #region IDisposable Support

        /// <summary>
        /// Unhooks and disposes every booster item and the ticket button, then drops the list; the
        /// handler and the scroll are released in OnUnload instead.
        /// </summary>
        public void Dispose()
        {
            foreach (var btn in _scrollItems)
            {
                btn.BuyButtonClicked -= _OnBuyBoosterClicked;
                btn.Dispose();
            }

            _ticketButton.Clicked -= _OnTicketButtonClicked;
            _ticketButton.Dispose();

            _scrollItems.Clear();
            _scrollItems = null;
        }



        #endregion


        public override Window[][] GuiMenuItems
        {
            get
            {
                // One row that holds no items.
                return new []{new Window[0]};
            }
        }

        public override Window GuiMenuItem
        {
            get
            {
                return null;
            }
        }
    }
}

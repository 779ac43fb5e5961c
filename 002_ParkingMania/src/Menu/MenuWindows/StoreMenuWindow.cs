/*
 * Builds the in-app shop menu: a tiled background, a scrollable list of product buttons, a top
 * stripe, a back button, a title and a bank button. _CreateScroll fills the list from stored
 * purchase flags and level-pack state, using a bought-marker button for owned items and a priced,
 * clickable button otherwise. OnLoad subscribes to the store service's price and purchase events.
 * Price events patch the price text of buttons found by name, while a purchase rebuilds the whole
 * list and keeps the scroll offset. Flags set by the back and bank buttons let the Shown and
 * Hidden handlers skip a price refresh after a bank visit and show an ad when the shop is left
 * without a purchase.
 */
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;
using ParkingMania.Services.Ads;
using ParkingMania.Services.Data;
using ParkingMania.Services;
using static ParkingMania.Services.GameContent.GCS;
using ParkingMania.Services.Store;
using System;

namespace ParkingMania.Menu.MenuWindows
{
    public class StoreMenuWindow : MenuWindow, IDisposable
    {
        #region Variables

        /// <summary>
        /// Product list; OnUnload sets it to null, which is why OnUpdate checks it before updating.
        /// </summary>
        ScrollWindow _scroll;
        /// <summary>
        /// Scroll offset saved just before a purchase-triggered rebuild and reapplied at the end of
        /// _CreateScroll; it starts at 0, so the first build shows the top of the list.
        /// </summary>
        float _scrollingNodesPosition = 0f;
        /// <summary>
        /// Set by every purchase notification and read by _Hidden; _Shown clears it only when the
        /// window is not coming back from the bank, so a purchase made before a bank trip still
        /// counts.
        /// </summary>
        bool _isSomethingBought = false;

        /// <summary>
        /// Set only by the back button, so _Hidden can tell leaving the shop apart from moving on
        /// to the bank menu.
        /// </summary>
        bool _exitShop = false;
        /// <summary>
        /// Set when the bank menu is opened, so the next Shown keeps the current prices and
        /// purchase flag.
        /// </summary>
        bool _wasInBank = false;

        /// <summary>
        /// Kept in a field because the Remove Ads entry may not exist at all; ProductInfoReceived
        /// checks it for null instead of searching the list by name.
        /// </summary>
        StoreButton _stopAdsBtn = null;

        BankButton _bankBtn;

        /// <summary>
        /// Height of the top stripe; _CreateScroll uses it to shrink the cursor window and to place
        /// the list just below the stripe.
        /// </summary>
        float _upStripeHeight = 0f;

        #endregion

        public StoreMenuWindow()
            : base("storeMenu")
        {
            Window window = new Window();


            window.Size = base.Size = PlatformPreferences.MenuSize;

            base.AddChild(window);

            Window bgWnd = new TileWindow("menu/menu_levels_bg", "");
            bgWnd.SetPosition(0, PlatformPreferences.MenuHeight, WindowHAlign.Left, WindowVAlign.Bottom);

            window.AddChild(bgWnd);

            _scroll = new ScrollWindow();
            window.AddChild(_scroll);

            Window upStripeWnd = new TileWindow("menu/menu_background_tile_up", "");
            // Must be read before _CreateScroll runs, since that method positions and sizes the
            // list from this height.
            _upStripeHeight = upStripeWnd.Height;

            window.AddChild(upStripeWnd);

            _CreateScroll();

            Button backBtn = new Button("common/menu_button_back_off", "common/menu_button_back_on", "storeBackBtn");
            // X is half the gap between menu width and usable width, i.e. the left edge of the
            // usable area; with a menu width of 1280 and a usable width of 1136 it is 72.
            backBtn.Position = new Vector2((PlatformPreferences.MenuWidth - PlatformPreferences.UsableSize.X) / 2, 0);
            backBtn.Clicked += _BackButtonClicked;

            window.AddChild(backBtn);

            Label shopTitle = new Label("supafont_48.fnt", "Shop");
            shopTitle.Color = Color.Black;
            shopTitle.SetPosition(new Vector2(backBtn.Right + 30, backBtn.Bottom - backBtn.Height / 2), WindowHAlign.Left, WindowVAlign.Center);
            window.AddChild(shopTitle);

            _bankBtn = new BankButton(false);
            // Mirrors the back button: right edge of the usable area minus the button width minus
            // 10; with the same 1280/1136 widths and a 200-wide button, X = 1280 - 72 - 200 - 10 =
            // 998.
            _bankBtn.Position = new Vector2(PlatformPreferences.MenuWidth - (PlatformPreferences.MenuWidth - PlatformPreferences.UsableSize.X) / 2 - _bankBtn.Size.X - 10, 20);
            _bankBtn.Clicked += BankButtonClicked;
            window.AddChild(_bankBtn);

            // Starts hidden; the Shown and Hidden handlers registered below drive the price
            // requests and the ad logic.
            IsVisible = false;

            Shown += new WindowEventHandler(_Shown);
            Hidden += new WindowEventHandler(_Hidden);
        }

        /// <summary>
        /// Only the bank button is released here; the other children are removed by ClearChildren
        /// in OnUnload.
        /// </summary>
        public void Dispose()
        {
            _bankBtn.Dispose();
        }

        #region Overrides

        public override bool OnLoad()
        {
            // Paired with the removals in OnUnload, using the same handler methods, so that store
            // events stop reaching the window once its list is gone.
            StoreService.Instance.ProductInfoReceived += ProductInfoReceived;
            StoreService.Instance.PurchaseReceived += PurchaseReceived;

            return true;
        }

        public override void OnUnload()
        {
            StoreService.Instance.ProductInfoReceived -= ProductInfoReceived;
            StoreService.Instance.PurchaseReceived -= PurchaseReceived;

            // Children are removed first, then the list is emptied and dropped; OnUpdate relies on
            // _scroll being null from here on.
            ClearChildren();

            _scroll.ClearScroll();
            _scroll = null;

            _bankBtn = null;
        }

        public override void OnUpdate(GameTime gameTime)
        {
            if (_scroll != null)
            {
                _scroll.Update(gameTime);
            }
        }

        public override Window[][] GuiMenuItems
        {
            get
            {
                // Two rows: the bank button on its own, then the product list.
                return new Window[][] { new Window[] { _bankBtn }, new Window[] { _scroll } };
            }
        }

        public override Window GuiMenuItem
        {
            get
            {
                return _scroll;
            }
        }

        #endregion

        #region Events

        void _Shown(Window window)
        {
            // After a bank trip the prices already shown and the purchase flag are kept; any other
            // show resets the flag and asks the store for fresh prices, which arrive through
            // ProductInfoReceived.
            if (!_wasInBank)
            {
                _isSomethingBought = false;
                StoreService.Instance.RequestPrices();
            }

            _wasInBank = false;
            _exitShop = false;
        }

        void _Hidden(Window window)
        {
            // The ad is shown only when the back button closed the shop and no purchase arrived
            // during this visit, bank trips included.
            if (!_isSomethingBought && _exitShop)
            {
                AdService.Instance.ShowAdIfReady(AdShowReason.CancelledPurchase);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Rebuilds the list in a fixed order: Double Coins, Remove Ads, Golden Car, Additional
        /// lives, Level pack 1, Level packs 2 and 3, Magnifying glass, then Restore. Each entry is
        /// either a bought button or a StoreButton whose initial price text comes from
        /// GetPriceString and whose click starts a payment. Button names must match the names
        /// ProductInfoReceived looks up.
        /// </summary>
        void _CreateScroll()
        {
            _scroll.ClearScroll();

            _scroll.SetScrollCursor(new Image("common/menu_level_scroll", "scrollCursor"));

            _scroll.SetScrollCursorWindowSize(PlatformPreferences.MenuWidth, PlatformPreferences.MenuHeight - _upStripeHeight - 20);
            _scroll.Spacing = 10;

            StoreButton btn = null;

            // Create double coins button
            if (DataService.Instance.Store.DoubleCoinsBought)
            {
                btn = new StoreBoughtButton("doubleCoinsBtn", "menu/shop_icon_double_coins", "Double Coins", "Doubles all earned coins when completing the level objectives.");
            }
            else
            {
                btn = new StoreButton("doubleCoinsBtn", "menu/shop_icon_double_coins", "Double Coins", "Doubles all earned coins when completing the level objectives.", StoreService.Instance.GetPriceString(ProductId.DoubleCoins), StorePriceType.Shop);
                btn.Clicked += BuyDoubleCoinsButtonClicked;
            }

            _scroll.AddNode(btn);

            _stopAdsBtn = null;

            // Remove Ads appears only when the ad service is available; an unbought entry also
            // requires the config value iap_hide_removeads to be exactly "0", and any other value
            // leaves no button and _stopAdsBtn null.
            if (ServicesAvailability.IsAdServiceAvailable)
            {
                if (DataService.Instance.Store.RemoveAdsBought)
                {
                    _stopAdsBtn = new StoreBoughtButton("stopAdsBtn", "menu/shop_icon_stopads", "Remove Ads", "Remove advertisements.");
                }
                else if (Fuse.Instance.GameConfig[Fuse.GameConfigParam.iap_hide_removeads] == "0")
                {
                    _stopAdsBtn = new StoreButton("stopAdsBtn", "menu/shop_icon_stopads", "Remove Ads", "Remove advertisements.", StoreService.Instance.GetPriceString(ProductId.AdsRemoval), StorePriceType.Shop);
                    _stopAdsBtn.Clicked += BuyStopAdsButtonClicked;
                }

                if (_stopAdsBtn != null)
                    _scroll.AddNode(_stopAdsBtn);
            }

            // Create gold car button
            if (DataService.Instance.Store.GoldenCarBought)
            {
                btn = new StoreBoughtButton("goldenCarBtn", "common/shop_icon_goldcar", "Golden Car", "The golden car will make you not lose your last life when colliding.");
            }
            else
            {
                btn = new StoreButton("goldenCarBtn", "common/shop_icon_goldcar", "Golden Car", "The golden car will make you not lose your last life when colliding.", StoreService.Instance.GetPriceString(ProductId.GoldenCar), StorePriceType.Shop);
                btn.Clicked += BuyGoldCarButtonClicked;
            }

            _scroll.AddNode(btn);

            // Create extra life button
            const int maxExtraLives = 3;
            // Extra lives count as fully bought once LivesBought reaches 3; until then the entry
            // stays purchasable and, unlike the others, uses the Local price type.
            bool extraLifesBought = DataService.Instance.Store.LivesBought >= maxExtraLives;
            if (extraLifesBought)
            {
                btn = new StoreBoughtButton("extraLifesBtn", "menu/shop_icon_extracar", "Additional lives", "Additional car lives which aren't counted towards the medal awarding.");
            }
            else
            {
                btn = new StoreButton("extraLifesBtn", "menu/shop_icon_extracar", "Additional lives", "Additional car lives which aren't counted towards the medal awarding.", StoreService.Instance.GetPriceString(ProductId.ExtraCar), StorePriceType.Local);
                btn.Clicked += BuyExtraLifeButtonClicked;
            }

            {
                // A template panel holding a car icon is cloned three times in a row under the
                // name label, and the icon in panel n is visible when LivesBought >= n. With
                // LivesBought = 2, panels 1 and 2 show a car and panel 3 is empty. The description
                // is then moved below the panels. Both button kinds must therefore contain
                // children named "name" and "description".
                var tempImage = new Image("menu/panel_extra_car", "extraCarPanel");
                var carBoughtImage = new Image("common/menu_car_icon_extra", "extraCarBought");
                carBoughtImage.SetPosition(tempImage.Width / 2, tempImage.Height / 2, WindowHAlign.Center, WindowVAlign.Center);

                tempImage.AddChild(carBoughtImage);

                var car1_image = tempImage.Clone() as Image;
                var car1_nameLabel = btn.FindChild("name");
                car1_image.Position = new Vector2(car1_nameLabel.X, car1_nameLabel.Bottom);
                car1_image.Name = "extraCarPanel1";
                car1_image.FindChild("extraCarBought").IsVisible = DataService.Instance.Store.LivesBought >= 1;
                
                btn.AddChild(car1_image);

                var car2_image = tempImage.Clone() as Image;
                car2_image.Position = new Vector2(car1_image.Right + 5, car1_image.Y);
                car2_image.Name = "extraCarPanel2";
                car2_image.FindChild("extraCarBought").IsVisible = DataService.Instance.Store.LivesBought >= 2;

                btn.AddChild(car2_image);

                var car3_image = tempImage.Clone() as Image;
                car3_image.Position = new Vector2(car2_image.Right + 5, car1_image.Y);
                car3_image.Name = "extraCarPanel3";
                car3_image.FindChild("extraCarBought").IsVisible = DataService.Instance.Store.LivesBought >= 3;

                btn.AddChild(car3_image);

                btn.FindChild("description").Position = new Vector2(car1_nameLabel.X, car1_image.Bottom + 5);
            }

            _scroll.AddNode(btn);

            // LevelPack1 IAP
            if (Version.IsPaid == false)
            {
                // Level pack 1 is offered only in the non-paid version; ProductInfoReceived checks
                // the same condition before looking up this button.
                if (LevelPackService.LevelPacks[LevelPackService.LevelPackIndex_IAP1].IsOpened)
                {
                    btn = new StoreBoughtButton("levelPack1Btn", "menu/shop_icon_levelpack1", "Level pack 1", "The level pack with 50 levels, different environments, new cars. Medium and hard difficulty levels.");
                }
                else
                {
                    btn = new StoreButton("levelPack1Btn", "menu/shop_icon_levelpack1", "Level pack 1", "The level pack with 50 levels, different environments, new cars. Medium and hard difficulty levels.", StoreService.Instance.GetPriceString(ProductId.LevelPack1), StorePriceType.Shop);
                    btn.Clicked += BuyLevelPack1ButtonClicked;
                }

                _scroll.AddNode(btn);
            }

            // LevelPack2 IAP
            if (LevelPackService.LevelPacks[LevelPackService.LevelPackIndex_IAP2].IsOpened)
            {
                btn = new StoreBoughtButton("levelPack2Btn", "menu/shop_icon_levelpack2", "Level pack 2", "The level pack with 50 levels, different environments, new cars. Medium and hard difficulty levels.");
            }
            else
            {
                btn = new StoreButton("levelPack2Btn", "menu/shop_icon_levelpack2", "Level pack 2", "The level pack with 50 levels, different environments, new cars. Medium and hard difficulty levels.", StoreService.Instance.GetPriceString(ProductId.LevelPack2), StorePriceType.Shop);
                btn.Clicked += BuyLevelPack2ButtonClicked;
            }

            _scroll.AddNode(btn);

            // LevelPack3 IAP
            if (LevelPackService.LevelPacks[LevelPackService.LevelPackIndex_IAP3].IsOpened)
            {
                btn = new StoreBoughtButton("levelPack3Btn", "menu/shop_icon_levelpack3", "Level pack 3", "The level pack with 50 levels, different environments, new cars. Medium and hard difficulty levels.");
            }
            else
            {
                btn = new StoreButton("levelPack3Btn", "menu/shop_icon_levelpack3", "Level pack 3", "The level pack with 50 levels, different environments, new cars. Medium and hard difficulty levels.", StoreService.Instance.GetPriceString(ProductId.LevelPack3), StorePriceType.Shop);
                btn.Clicked += BuyLevelPack3ButtonClicked;
            }

            _scroll.AddNode(btn);

            // Magnifying glass IAP
            if (DataService.Instance.Store.MagnifyingGlassBought == true)
            {
                btn = new StoreBoughtButton("magnifyingGlassBtn", "common/shop_icon_search", "Magnifying glass", "A permanent magnifying glass to search for coins on levels.");
            }
            else
            {
                btn = new StoreButton("magnifyingGlassBtn", "common/shop_icon_search", "Magnifying glass", "A permanent magnifying glass to search for coins on levels.", StoreService.Instance.GetPriceString(ProductId.MagnifyingGlass), StorePriceType.Shop);
                btn.Clicked += BuyMagnifyingGlassButtonClicked;
            }

            _scroll.AddNode(btn);

            // Restore
            if (StoreService.Instance.CanRestorePurchases())
            {
                // Added only when the store reports that purchases can be restored; the text
                // "Restore" takes the place of a price.
                btn = new StoreButton("restoreBtn", "menu/icon_restore", "Restore purchases",
                    "Restore previously made purchases from store", "Restore", StorePriceType.Shop);
                btn.Clicked += RestoreButtonClicked;
                _scroll.AddNode(btn);
            }

            // Centred horizontally and placed 10 below the top stripe.
            _scroll.Position = new Vector2((PlatformPreferences.MenuWidth - _scroll.VisibleScollWindowSize.X) / 2, _upStripeHeight + 10);

            // Restores the offset saved in PurchaseReceived, so a rebuild does not jump back to
            // the top.
            _scroll.ScrollingNodesPosition = _scrollingNodesPosition;
        }

        #endregion

        #region Events

        void BuyExtraLifeButtonClicked(Window window)
        {
            // Additional lives go through the local payment path, matching the Local price type of
            // their button.
            StoreService.Instance.RequestLocalPayment(ProductId.ExtraCar);
        }

        void BuyGoldCarButtonClicked(Window window)
        {
            StoreService.Instance.RequestPayment(ProductId.GoldenCar);
        }

        void BuyLevelPack1ButtonClicked(Window window)
        {
            StoreService.Instance.RequestPayment(ProductId.LevelPack1);
        }

        void BuyLevelPack2ButtonClicked(Window window)
        {
            StoreService.Instance.RequestPayment(ProductId.LevelPack2);
        }

        void BuyLevelPack3ButtonClicked(Window window)
        {
            StoreService.Instance.RequestPayment(ProductId.LevelPack3);
        }

        void BuyDoubleCoinsButtonClicked(Window window)
        {
            StoreService.Instance.RequestPayment(ProductId.DoubleCoins);
        }

        void BuyMagnifyingGlassButtonClicked(Window window)
        {
            StoreService.Instance.RequestPayment(ProductId.MagnifyingGlass);
        }

        void RestoreButtonClicked(Window window)
        {
            StoreService.Instance.RestorePurchases();
        }

        void _BackButtonClicked(Window window)
        {
            // Set before raising the event so that _Hidden, which fires when the shop is hidden,
            // sees it.
            _exitShop = true;

            RaiseBackMenuButtonClicked();
        }

        void BankButtonClicked(Window window)
        {
            // Set before navigating, so the next Shown knows the shop is coming back from the
            // bank; the bank menu is looked up by name in the parent.
            _wasInBank = true;

            RaiseNextMenuButtonClicked(Parent["bankMenu"]);
        }

        void BuyStopAdsButtonClicked(Window window)
        {
            StoreService.Instance.RequestPayment(ProductId.AdsRemoval);
        }

        public void ProductInfoReceived(ProductInfo info)
        {
            // Updates the price text of the matching button. ExtraCar has no case, so its price
            // text stays as built. AdsRemoval uses the stored field because that button may be
            // missing, and LevelPack1 is guarded by the same paid-version check that decides
            // whether its button exists.
            switch (info.ProductId)
            {
                case ProductId.LevelPack2:
                    _scroll.FindChild<StoreButton>("levelPack2Btn").UpdatePrice(info.FormattedPriceString);
                    break;
                case ProductId.LevelPack3:
                    _scroll.FindChild<StoreButton>("levelPack3Btn").UpdatePrice(info.FormattedPriceString);
                    break;
                case ProductId.GoldenCar:
                    _scroll.FindChild<StoreButton>("goldenCarBtn").UpdatePrice(info.FormattedPriceString);
                    break;
                case ProductId.AdsRemoval:
                    if (_stopAdsBtn != null)
                        _stopAdsBtn.UpdatePrice(info.FormattedPriceString);
                    break;
                case ProductId.LevelPack1:
                    if (Version.IsPaid == false)
                        _scroll.FindChild<StoreButton>("levelPack1Btn").UpdatePrice(info.FormattedPriceString);
                    break;
                case ProductId.DoubleCoins:
                    _scroll.FindChild<StoreButton>("doubleCoinsBtn").UpdatePrice(info.FormattedPriceString);
                    break;
                case ProductId.MagnifyingGlass:
                    _scroll.FindChild<StoreButton>("magnifyingGlassBtn").UpdatePrice(info.FormattedPriceString);
                    break;
            }
        }

        public void PurchaseReceived(ProductId id)
        {
            // Every listed product, including All, saves the current offset and rebuilds the list
            // so that bought items switch to bought buttons; the purchase flag is set for any id,
            // listed or not.
            switch(id)
            {
                case ProductId.All:
                case ProductId.AdsRemoval:
                case ProductId.GoldenCar:
                case ProductId.LevelPack1:
                case ProductId.LevelPack2:
                case ProductId.LevelPack3:
                case ProductId.DoubleCoins:
                case ProductId.MagnifyingGlass:
                case ProductId.ExtraCar:
                    _scrollingNodesPosition = _scroll.ScrollingNodesPosition;
                    _CreateScroll();
                    break;
            }

            _isSomethingBought = true;
        }

        #endregion
    }
}

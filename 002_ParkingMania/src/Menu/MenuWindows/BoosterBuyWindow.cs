/*
 * Shows a modal offer to buy one booster, with a title, a picture over a rotating shine, an upper
 * and a lower text and a price button. The four static settings objects are the presets passed to
 * Setup, which must run before the window is shown so the texts, picture and price all match one
 * booster. Clicking the buy button asks the store service for a local payment of that booster and
 * closes the window. Clicking the back panel or the panel's close control closes it without
 * buying.
 */
using Ixrivan.Engine;
using Ixrivan.Engine.Animation;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;
using ParkingMania.Services.Store;
using System;

namespace ParkingMania.Menu.MenuWindows
{
    public class BoosterBuyWindow : MenuWindow
    {
        /// <summary>
        /// The presets differ only in booster id, picture and texts; where no upper text is wanted,
        /// TextTop holds a single space.
        /// </summary>
        public static readonly BoosterBuyWindowSettings SettingsBuyGoldenCar = new BoosterBuyWindowSettings
        {
            BoosterId = ProductId.BoosterGoldenCar,
            ImageName = "common/icon_goldcar",
            TextTitle = "Golden car",
            TextTop = "Hard level? This booster can help!",
            TextBottom = "Begin level with golden car"
        };

        public static readonly BoosterBuyWindowSettings SettingsBuyMagGlass = new BoosterBuyWindowSettings
        {
            BoosterId = ProductId.BoosterMagGlass,
            ImageName = "common/icon_glass",
            TextTitle = "Magnifying glass",
            TextTop = " ",
            TextBottom = "Using magnifying glass you can find all coins on level!"
        };

        public static readonly BoosterBuyWindowSettings SettingsBuyExtraLifes = new BoosterBuyWindowSettings
        {
            BoosterId = ProductId.BoosterExtraLives,
            ImageName = "menu/icon_lifes",
            TextTitle = "Additional lifes",
            TextTop = " ",
            TextBottom = "Begin level with 3 additional lifes"
        };

        public static readonly BoosterBuyWindowSettings SettingsBuyRepair = new BoosterBuyWindowSettings
        {
            BoosterId = ProductId.BoosterRepair,
            ImageName = "menu/icon_lifes",
            TextTitle = "Repair",
            TextTop = " ",
            TextBottom = "Repair your car"
        };

        private readonly Label _labelTop;
        private readonly Label _labelBottom;
        private readonly Label _buyButtonLabel;

        private readonly SlicedPanel _slicedPanel;
        private readonly Image _mainImage;
        private readonly SlicedImage _infoPanel;

        /// <summary>
        /// Holds the settings from the last Setup call and is null until then; _OnBuyClicked reads
        /// BoosterId from it, so Setup must come before any buy click.
        /// </summary>
        private BoosterBuyWindowSettings _settings;

        public BoosterBuyWindow() : base("BoosterBuyWindow")
        {
            var backPanel = new BackPanel();
            backPanel.Clicked += delegate { _RaiseClosed(this); };
            _AddChildToCenter(backPanel);

            // The title starts as a single space and is replaced by the booster's title in Setup.
            _slicedPanel = MenuPresets.CreateSlicedPanel(" ", MenuPresets.BuyBoosterWindowSize);
            _AddChildToCenter(_slicedPanel);
            _slicedPanel.Closed += delegate { _RaiseClosed(this); };

            _infoPanel = new SlicedImage("common/panel_sliced_blue", new Vector2(495, 329), MenuPresets.SlicedPanelInfoOffset, Color.White, "");
            _infoPanel.SetPosition(_slicedPanel.Width / 2, 92, WindowHAlign.Center, WindowVAlign.Top);
            _slicedPanel.AddChild(_infoPanel);

            var okButton = MenuPresets.CreateGreenButton(MenuPresets.SlicedButtonSize);
            okButton.SetPosition(_slicedPanel.Width / 2, _slicedPanel.Height - 20, WindowHAlign.Center, WindowVAlign.Bottom);
            okButton.Clicked += _OnBuyClicked;
            _slicedPanel.AddChild(okButton);

            var img2 = new Image("common/icon_money_small");
            // The coin icon is right-aligned to the button's centre and the price label is
            // left-aligned 12 px past it, so the icon sits left of the middle and the price sits
            // right of it.
            img2.SetPosition(okButton.Width / 2, okButton.Height / 2, WindowHAlign.Right, WindowVAlign.Center);
            okButton.AddChild(img2);

            _buyButtonLabel = new Label(MenuPresets.Font23, " ");
            _buyButtonLabel.SetPosition(okButton.Width / 2 + 12, okButton.Height / 2, WindowHAlign.Left, WindowVAlign.Center);
            okButton.AddChild(_buyButtonLabel);


            // Created without a picture; Setup assigns the picture for each booster.
            _mainImage = new Image();

            var shineImage = new Image("common/shine_white");
            shineImage.SetPosition(_infoPanel.Width / 2, _infoPanel.Height / 2, WindowHAlign.Center, WindowVAlign.Center);
            _infoPanel.AddChild(shineImage);

            // Added after the shine, so the booster picture is drawn above the rotating shine.
            _infoPanel.AddChild(_mainImage);

            // The shine turns a full 360 degrees every 15 seconds and loops for as long as the
            // window exists.
            var anim = new RotateTo(TimeSpan.FromSeconds(15), 360);
            anim.SetAnimationType(AnimationType.Looped);
            shineImage.RunAnimationAction(anim);

            _labelTop = new Label(MenuPresets.Font23, " ") { IsMultiline = true, Size = new Vector2(400, 0) };
            _labelTop.SetPosition(_infoPanel.Width / 2, 16, WindowHAlign.Center, WindowVAlign.Top);
            _labelTop.SetTextAlignment(HorizontalAlignment.Center, VerticalAlignment.Top);
            _infoPanel.AddChild(_labelTop);

            _labelBottom = new Label(MenuPresets.Font23, " ") { IsMultiline = true, Size = new Vector2(400, 0) };
            _labelBottom.SetPosition(_infoPanel.Width / 2, _infoPanel.Height - 16, WindowHAlign.Center, WindowVAlign.Bottom);
            _labelBottom.SetTextAlignment(HorizontalAlignment.Center, VerticalAlignment.Bottom);
            _infoPanel.AddChild(_labelBottom);


            var imgGirl = new Image("common/menu_background_girl");
            // Placed right of centre by a quarter of the panel width plus 16 px, with its bottom
            // 32 px below the window's bottom edge.
            imgGirl.SetPosition(Width / 2 + _slicedPanel.Width / 4 + 16, Height + 32, WindowHAlign.Left, WindowVAlign.Bottom);
            _AddChild(imgGirl);
        }

        public void Setup(BoosterBuyWindowSettings settings)
        {
            _settings = settings;
            _slicedPanel.Title = _settings.TextTitle;
            _mainImage.Picture = GE.AtlasManager[_settings.ImageName];
            // Centred again after the picture is assigned, so the centring uses the new picture.
            _mainImage.SetPosition(_infoPanel.Width / 2, _infoPanel.Height / 2, WindowHAlign.Center, WindowVAlign.Center);
            // The price text is read from the store service on each Setup call, so it shows the
            // price known at that moment.
            _buyButtonLabel.Text = StoreService.Instance.GetPriceString(_settings.BoosterId);

            _labelTop.Text = _settings.TextTop;
            _labelBottom.Text = _settings.TextBottom;
        }

        private void _OnBuyClicked(ButtonBase obj)
        {
            // The window closes right after the payment request and does not wait for the
            // payment's result.
            StoreService.Instance.RequestLocalPayment(_settings.BoosterId);
            _RaiseClosed(this);
        }
    }
}

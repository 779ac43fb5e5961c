/*
 * Booster card for the store. A booster picture sits on a sliced panel, and one spot holds either
 * a green buy button with a ticket price or a blue button showing how many free boosters are
 * owned. Both buttons raise BuyButtonClicked with the booster type, and the listener decides what
 * a click means. While the booster is free, an "open now" sticker pulses through two scale
 * animations that start each other in turn. Update re-reads the sticker-book service, so call it
 * again whenever booster counts or prices change.
 */
using System;
using Ixrivan.Engine.Animation;
using static Ixrivan.Engine.GE;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;
using ParkingMania.Services.GameContent;

namespace ParkingMania.Menu.MenuWindows
{
    using static ParkingMania.Services.GameContent.GCS;

    class BuyBoosterImage : SlicedImage, IDisposable
    {
        #region EventHandlers
        /// <summary>
        /// Starts with an empty handler, so raising the event needs no null check even when nothing
        /// has subscribed.
        /// </summary>
        public event Action<BoosterType> BuyButtonClicked = type => { };
        #endregion

        #region buttons
        private SlicedButton _buyBoosterBtn;
        private SlicedButton _openFreeBoosterBtn;
        #endregion

        #region params
        private BoosterType _type;
        private ScaleTo _scaleDown;
        private ScaleTo _scaleUp;
        private Image _opennow;
        private LocalPriceLabel _price;
        #endregion

        #region constructor
        private TimeSpan _animTimeSpan = TimeSpan.FromMilliseconds(300);
        public BuyBoosterImage(string imageName, BoosterType type, string name = "") : base(MenuPresets.SlicedButtonName, MenuPresets.BoosterImageSize, MenuPresets.SlicedButtonOffset, MenuPresets.BoosterImageColor, name)
        {
            _type = type;
            Image image = new Image(imageName, "image");
            image.SetPosition(Width/2, Height/2-30, WindowHAlign.CENTER, WindowVAlign.CENTER);
            AddChild(image);

            _opennow = new Image("stickers/label_opennow","");
            // The x value is in the picture's coordinates. (image.Width + Width) / 2 with right
            // alignment puts the sticker's right edge on the card's right edge, because the
            // picture is centred in the card.
            _opennow.SetPosition((image.Width + Width) / 2, 0, WindowHAlign.RIGHT, WindowVAlign.TOP);
            image.AddChild(_opennow);

            _buyBoosterBtn = MenuPresets.CreateGreenButton("");
            // The bottom gap equals the side gap. With a card 200 wide and a button 160 wide, both
            // gaps are 20, so the button's bottom sits at Height - 20.
            _buyBoosterBtn.SetPosition(Width / 2, Height - (Width - _buyBoosterBtn.Width) / 2, WindowHAlign.CENTER, WindowVAlign.BOTTOM);
            _buyBoosterBtn.Clicked += _OnBuyButtonClicked;
            AddChild(_buyBoosterBtn);

            _openFreeBoosterBtn = MenuPresets.CreateBlueButton(" ", MenuPresets.Font28);
            // Shares the buy button's spot, and Update makes exactly one of the two visible.
            _openFreeBoosterBtn.Position = _buyBoosterBtn.Position;
            _openFreeBoosterBtn.Clicked += _OnBuyButtonClicked;
            AddChild(_openFreeBoosterBtn);

            _price = new LocalPriceLabel(MenuPresets.Font28, StickerBookService.GetBoosterPriceString(_type), "common/icon_ticket", 0.6f);
            _price.SetPosition(_buyBoosterBtn.Size / 2, WindowHAlign.CENTER, WindowVAlign.CENTER);
            _buyBoosterBtn.AddChild(_price);

            // Ping-pong loop: the scale-up to 1.2 ends by starting the scale-down to 1, which ends
            // by starting the scale-up again, until _StopAnim stops both. The lambda reads
            // _scaleUp only when it runs, so assigning that field on the next line is fine.
            _scaleDown = new ScaleTo(_animTimeSpan, 1, AnimationType.ONE_SHOT, () => { _scaleUp.StartWithTarget(_opennow);});
            _scaleUp = new ScaleTo(_animTimeSpan, 1.2f, AnimationType.ONE_SHOT, () => { _scaleDown.StartWithTarget(_opennow); });

            Update();
        }
        #endregion

        #region methods
        public void Update()
        {
            bool free = _IsFreeBooster;

            _openFreeBoosterBtn.IsVisible = free;
            _buyBoosterBtn.IsVisible = !free;
            _opennow.IsVisible = free;

            _openFreeBoosterBtn.Text = string.Format(LocalizationService.GetTranslation("You own {0}"), StickerBookService.GetFreeBoostersNum(_type));
            _price.UpdatePrice(StickerBookService.GetBoosterPriceString(_type));
            // Re-centred after the text changes, because the label's size can change with it.
            _price.SetPosition(_buyBoosterBtn.Size / 2, WindowHAlign.CENTER, WindowVAlign.CENTER);


            if (free)
            {
                _StartAnim();
            }
            else
            {
                _StopAnim();
            }
        }
        #endregion

        #region event handlers
        private void _OnBuyButtonClicked(Window window)
        {
            BuyButtonClicked(_type);
        }
        #endregion

        public void Dispose()
        {
            _StopAnim();

            _scaleDown = null;
            _scaleUp = null;
        }

        private void _StartAnim()
        {
            if (_IsFreeBooster)
            {
                // Reset to 1 so a restart begins from normal size even if a stop left the sticker
                // mid-pulse.
                _opennow.Scale = 1;
                _opennow.RunAnimationAction(_scaleUp);
            }
        }

        private void _StopAnim()
        {
            _scaleDown.Stop();
            _scaleUp.Stop();
        }

        private bool _IsFreeBooster {
            get { return StickerBookService.IsBoosterFree(_type); }
        }

        private string _PriceString
        {
            get {  return StickerBookService.GetBoosterPriceString(_type); }
        }
    }
}

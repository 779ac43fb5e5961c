/*
 * Draws one big sticker made of several piece slots and plays the animation that places a newly
 * won piece into its slot. The constructor shows opened pieces as images and closed ones as
 * numbered click targets, then builds a chain of animations. Animate moves and rotates the
 * incoming piece. When the move ends, the piece's corner badge is hidden and the overlay
 * rectangles fade in, then fade out. After that an 800 ms delay runs before the big-sticker
 * achievement check and AnimationFinished. The rectangle list is filled by the layout and by
 * Animate, and both fades read it.
 */
using Ixrivan.Engine;
using Ixrivan.Engine.Animation;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Ixrivan.Engine.Services;
using Ixrivan.Engine.Services.Render2D.Nodes;
using Microsoft.Xna.Framework;
using ParkingMania.Services.GameContent;
using GCS = ParkingMania.Services.GameContent.GCS;
using System;
using System.Collections.Generic;

namespace ParkingMania.Menu.MenuWindows
{
    public class BigStickerImage : Window
    {
        public event Action AnimationFinished;
        public event Action StickerCollectionOpenAnimationStarted;
        public event Action<Sticker> ClosedStickerClicked;

        private readonly MoveTo _partMove;
        private readonly RotateTo _partRotate;
        private readonly AnimationAction _stickerPartsFadeIn;
        private readonly AnimationAction _stickerPartsFadeOut;

        private StickerImage _movingSticker;
        private List<UiRectangle> _rects;

        public BigStickerSize StickerSize { get; private set; }

        public BigStickerImage(BigSticker bs)
        {
            // Each event starts with an empty handler so the code can raise it without a null
            // check even when nobody has subscribed.
            AnimationFinished = () => { };
            StickerCollectionOpenAnimationStarted = () => { };
            ClosedStickerClicked = (a) => { };
            _rects = new List<UiRectangle>();

            // The window size comes from the piece count; a size value the switch does not handle
            // yields a zero size.
            Size = _GetBkgSize(bs.Size);
            var bkg = new Window()
                {
                    Size = Size,
                };
            AddChild(bkg);

            var rounded = new ColorSprite(Color = MenuPresets.StickerBackgroundColor, MenuPresets.StickerBackgroundLineThickness)
            { Size = Size, Parent = bkg.RenderNode };
            StickerSize = bs.Size;

            foreach (var s in bs.Stickers)
            {
                var image = new StickerImage(s);
                // Opened pieces are shown as images and also get a transparent overlay rectangle
                // over their slot for the later flash; closed pieces get only their number and a
                // click target.
                if (s.IsOpened)
                {
                    image.Position = s.ImagePosition;
                    bkg.AddChild(image);
                    _AddRect(image.Position, image.Size);
                }
                else
                {
                    var numLabel = new Label(MenuPresets.Font28, s.Number.ToString());
                    // The number is centred in the slot: a slot at (0,0) with a 200×300 image puts
                    // the label's centre at (100,150).
                    numLabel.SetPosition(s.ImagePosition.X + image.Width / 2, s.ImagePosition.Y + image.Height / 2,
                        WindowHAlign.Center, WindowVAlign.Center);
                    numLabel.Color = MenuPresets.StickerBackgroundColor;
                    bkg.AddChild(numLabel);

                    // The button covers the whole slot and carries the sticker in Tag, which
                    // _OnClosedStickerClicked reads back.
                    var btn = new Button()
                    {
                        Size = image.Size,
                        Position = s.ImagePosition,
                        Tag = s,

                    };
                    btn.Clicked += _OnClosedStickerClicked;

                    bkg.AddChild(btn);
                }
            }

            // This completion handler relies on Animate having set _movingSticker. It uses
            // _stickerPartsFadeIn, which is assigned further down, but the constructor finishes
            // before Animate can start any animation.
            _partMove = new MoveTo(TimeSpan.FromMilliseconds(400), Vector2.Zero, AnimationType.OneTimeForward, () =>
                {
                    // The sound and StickerCollectionOpenAnimationStarted fire only when the whole
                    // big sticker counts as opened.
                    if (bs.IsOpened)
                    {
                        SoundService.Instance.PlaySound("stickers/sticker_complete", false);
                        StickerCollectionOpenAnimationStarted();
                    }
                    _movingSticker.HideCorner();
                    _stickerPartsFadeIn.Start();
                }, InterpolationType.Cubic);

            // Rotates the piece back to angle zero over the same 400 ms as the move.
            _partRotate = new RotateTo(TimeSpan.FromMilliseconds(400), 0f);


            // The fade-in writes the progress value straight into every rectangle's alpha, and the
            // fade-out writes 1 - val, so the overlays flash up and back down.
            _stickerPartsFadeIn = new AnimationAction(TimeSpan.FromMilliseconds(100), AnimationType.OneTimeForward,
                () =>
                {
                    _stickerPartsFadeOut.Start();
                }, updater: val =>
                    {
                        _SetRectsAlpha(val);
                    });

            _stickerPartsFadeOut = new AnimationAction(TimeSpan.FromMilliseconds(100), AnimationType.OneTimeForward,
                () =>
                    {
                        // The achievement check and AnimationFinished run through the engine
                        // scheduler 800 ms after the fade-out ends, not at once.
                        Ixrivan.Engine.GE.SchedulerService.CallAfter(TimeSpan.FromMilliseconds(800.0), () =>
                            {
                                GCS.AchievementService.CheckAchievement(AchievementType.BigStickersCollected, GCS.StickerBookService.BigStickersOpened);
                                AnimationFinished();
                            });
                    }, updater: val =>
                        {
                            _SetRectsAlpha(1 - val);
                        });
        }

        /// <summary>
        /// Each call adds one more overlay rectangle, for the new slot, to _rects.
        /// </summary>
        public void Animate(StickerImage part, Sticker s)
        {
            _movingSticker = part;
            _movingSticker.Parent = this;
            _AddRect(s.ImagePosition, _movingSticker.Size);
            // Raising every rectangle after the piece has been reparented keeps the overlays drawn
            // above it, including the rectangle over its own slot.
            _BringRectsToFront();
            // Subtracting this window's position re-expresses the piece's position relative to its
            // new parent, given that it was in the same space as this window's Position.
            _movingSticker.Position = _movingSticker.Position - Position;
            // The target is the slot's top-left plus half the piece size: slot (100,0) with size
            // (200,300) gives (200,150).
            _partMove.Destination = s.ImagePosition + _movingSticker.Size / 2;
            _movingSticker.RunAnimationAction(_partMove);
            _movingSticker.RunAnimationAction(_partRotate);
        }

        private void _BringRectsToFront()
        {
            foreach (var rect in _rects)
            {
                rect.BringToFront();
            }
        }

        /// <summary>
        /// Two pieces sit side by side in one row and eight form four columns by two rows; any
        /// other value falls through to Vector2.Zero.
        /// </summary>
        private Vector2 _GetBkgSize(BigStickerSize size)
        {
            switch (size)
            {
                case BigStickerSize.TwoPieces:
                    {
                        return new Vector2(StickerBookService.StickerWidth * 2, StickerBookService.StickerHeight);
                    }
                case BigStickerSize.FourPieces:
                    {
                        return new Vector2(StickerBookService.StickerHeight * 2, StickerBookService.StickerWidth * 2 );
                    }
                case BigStickerSize.EightPieces:
                    {
                        return new Vector2(StickerBookService.StickerWidth * 4, StickerBookService.StickerHeight * 2);
                    }
            }

            return Vector2.Zero;
        }

        private void _SetRectsAlpha(float val)
        {
            foreach (var r in _rects)
            {
                r.Alpha = val;
            }
        }

        /// <summary>
        /// Overlay rectangles start fully transparent and become visible only during the fade
        /// animations.
        /// </summary>
        private void _AddRect(Vector2 pos, Vector2 size)
        {
            var r = new UiRectangle();
            r.Position = pos;
            r.Size = size;
            r.Alpha = 0f;

            AddChild(r);
            _rects.Add(r);
        }

        /// <summary>
        /// Tag holds the Sticker set when the button was built; the as cast yields null for any
        /// other tag.
        /// </summary>
        private void _OnClosedStickerClicked(Window window)
        {
            ClosedStickerClicked(window.Tag as Sticker);
        }
    }

    /// <summary>
    /// Image of one sticker piece; an unopened piece also gets a corner badge image.
    /// </summary>
    public class StickerImage : Image
    {
        private Image _corner;

        public StickerImage(Sticker s) : base(s.ImageName)
        {
            if (!s.IsOpened)
            {
                _corner = new Image("stickers/label_new");
                // The badge is right-aligned at the image's width and top-aligned at zero, which
                // puts it in the top-right corner.
                _corner.SetPosition(Width, 0f, WindowHAlign.Right, WindowVAlign.Top);
                AddChild(_corner);
            }
        }

        public void HideCorner()
        {
            // Opened pieces never get a badge, so for them this does nothing.
            if (_corner != null)
            {
                _corner.IsVisible = false;
            }
        }
    }
}

/*
 * Plays the booster-opening sequence and then lets the player hand out the booster's stickers one
 * by one. Setup loads a booster into a hidden stack, and the Shown event starts a chain of
 * animations whose finish callbacks call the next step: booster pulse, star burst, white flash,
 * then each sticker sliding in. StickerContainer holds the shared state: stickers waiting to
 * appear sit in its queue, and shown stickers sit in its stack, where the top one is the one being
 * handled. Touch input is ignored while _isAnimating is set, so every animation that ends a step
 * must clear it. When the stack is empty the window either closes or moves on to a fresh booster
 * through ClickStub.
 */
using System;
using System.Collections.Generic;
using Ixrivan.Engine;
using Ixrivan.Engine.Animation;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Ixrivan.Engine.Services;
using Ixrivan.Engine.Services.Input;
using Microsoft.Xna.Framework;
using ParkingMania.Services.Data;
using ParkingMania.Services.GameContent;
using ParkingMania.Utils;

namespace ParkingMania.Menu.MenuWindows
{
    using static ParkingMania.Services.GameContent.GCS;

    /// <summary>
    /// A modal window that needs Setup before it is shown; Subscribe and Unsubscribe control
    /// whether unlocked achievements pop up over it.
    /// </summary>
    public class OpenBoosterWindow : ClosableModalWindow, IDisposable
    {
        private Image _boosterImage;
        private Image _starImage;
        private Image _substrateImage;
        private UiRectangle _splashImage;
        /// <summary>
        /// Half-width child window that holds the sticker images; its position is added to or
        /// subtracted from a sticker's position whenever the sticker changes parent.
        /// </summary>
        private Window _stickersWnd;
        /// <summary>
        /// While true, _OnTouchEvent drops every touch, so each animated step sets it and its
        /// finish callback clears it.
        /// </summary>
        private bool _isAnimating;
        private bool _isStickerDragging;
        private ScaleTo _boosterScaleDown;
        private ScaleTo _boosterScaleUp;
        private ScaleTo _starScaleUp;
        private FadeTo _substrateFadeIn;
        private FadeTo _splashFadeOut;
        private FadeTo _stickerFadeIn;
        private MoveBy _stickerMoveDown;
        private MoveBy _stickersMoveLeft;
        private MoveTo _stickerCollImageMoveleft;
        private MoveTo _stickerReturn;
        private RotateTo _stickerReturnRotate;
        /// <summary>
        /// Custom action that collapses _whiteRect vertically from scale 1 to 0 and then moves on
        /// to the next sticker.
        /// </summary>
        private AnimationAction _whiteRectScale;
        private MoveTo _moveStickerBox;
        private InfoWindowsQueue _infoQueue;
        /// <summary>
        /// X coordinate at or left of which a dragged non-consumable sticker counts as dropped into
        /// the collection; set in _ShowLeftPart.
        /// </summary>
        private float _touchReleasePos;
        private FadeTo _hintFadeIn, _hintFadeOut;
        /// <summary>
        /// Keeps the sticker window's horizontal slide from running more than once per showing.
        /// </summary>
        private bool _isStickersMovedLeft;
        /// <summary>
        /// Vertical gap in pixels between stacked stickers, used both when laying them out and when
        /// a dragged sticker returns.
        /// </summary>
        private const int STICKERS_OFFSET = 15;
        /// <summary>
        /// Offset of the grab point inside the dragged sticker, so the sticker does not jump to the
        /// finger.
        /// </summary>
        private Vector2 _localTouchPos;
        private BigStickerImage _bigStickerImage;
        private Label _hint;
        private Label _tapToContinue;
        private Label _dragSticker;
        private ClickStub _stub;
        private UiRectangle _whiteRect;
        private StickerBoxImage _stickerBox;
        /// <summary>
        /// True until the first non-consumable sticker goes into the sticker box; that first one is
        /// already parented to this window by the drag.
        /// </summary>
        private bool _isFirstNonconsumableSticker;
        /// <summary>
        /// Set when the collection image finishes while another modal is on top, so the slide-out
        /// can run once that modal closes.
        /// </summary>
        private bool _isCollectionMoveLeftPending;
        /// <summary>
        /// Created once and reused for every booster this window shows.
        /// </summary>
        private StickerContainer _stickerContainer = new StickerContainer();

        public OpenBoosterWindow()
            : base("openBoosterWnd", 0.9f)
        {
            // These three handlers drive the window's life cycle: Shown starts the animation chain
            // and Hidden saves user data.
            TouchEvent += _OnTouchEvent;
            Shown += _OnShown;
            Hidden += _OnHidden;

            _starImage = new Image("common/shine_gold");
            _starImage.SetPosition(Width / 2f, Height / 2f, WindowHAlign.Center, WindowVAlign.Middle);
            AddChild(_starImage);

            _stickersWnd = new Window();
            _stickersWnd.Size = new Vector2(Width / 2, Height);
            AddChild(_stickersWnd);

            _boosterImage = new Image();
            AddChild(_boosterImage);

            _substrateImage = new Image("stickers/sticker_shine");
            _substrateImage.Scale = 1.5f;
            _substrateImage.SetPosition(Width / 2f, Height / 2f, WindowHAlign.Center, WindowVAlign.Middle);
            AddChild(_substrateImage);

            _splashImage = new UiRectangle();
            _splashImage.Size = Size;
            _splashImage.Color = Color.White;
            AddChild(_splashImage);

            _hint = new Label(MenuPresets.Font25, " ");
            _hint.SetPosition(Width / 2, 60, WindowHAlign.Center, WindowVAlign.Middle);
            _hint.SetTextAlignment(HorizontalAlignment.Center, VerticalAlignment.Middle);
            _hint.Color = Color.White;
            _hint.IsVisible = false;
            AddChild(_hint);

            _tapToContinue = new Label(MenuPresets.Font25, "Tap to continue");
            _tapToContinue.SetPosition(Width / 2, Height - 20, WindowHAlign.Center, WindowVAlign.Bottom);
            _tapToContinue.SetTextAlignment(HorizontalAlignment.Center, VerticalAlignment.Bottom);
            _tapToContinue.IsVisible = false;
            AddChild(_tapToContinue);

            _dragSticker = new Label(MenuPresets.Font25, "Drag stickers to the left");
            _dragSticker.SetPosition(Width / 2, Height - 20, WindowHAlign.Center, WindowVAlign.Bottom);
            _dragSticker.SetTextAlignment(HorizontalAlignment.Center, VerticalAlignment.Bottom);
            _dragSticker.IsVisible = false;
            AddChild(_dragSticker);

            // Not added as a child here; it is attached to _stickersWnd only while a consumable
            // sticker is being removed.
            _whiteRect = new UiRectangle();
            _whiteRect.Color = Color.White;

            // Each finish callback below starts the next stage: scale down, then scale up, then
            // the star burst, then the splash fade, then the stickers slide in.
            _boosterScaleDown = new ScaleTo(TimeSpan.FromMilliseconds(100), 0.8f, AnimationType.Once, _AnimationScaleDownFinished, InterpolationType.Linear);
            _boosterScaleUp = new ScaleTo(TimeSpan.FromMilliseconds(100), 1.5f, AnimationType.Once, _AnimationScaleUpFinished, InterpolationType.Linear);
            _starScaleUp = new ScaleTo(TimeSpan.FromMilliseconds(600), 7f, AnimationType.Once, _StarAnimFinished, InterpolationType.Linear);
            _substrateFadeIn = new FadeTo(TimeSpan.FromMilliseconds(600), 1f, AnimationType.Once, null, InterpolationType.Linear);
            _splashFadeOut = new FadeTo(TimeSpan.FromMilliseconds(250), 0, AnimationType.Once, _ShowSticker, InterpolationType.Linear);
            _stickerFadeIn = new FadeTo(TimeSpan.FromMilliseconds(300), 1, AnimationType.Once, null, InterpolationType.Linear);
            // Distance is left at zero here and set in _ShowSticker for each sticker, because this
            // single action is shared by all stickers.
            _stickerMoveDown = new MoveBy(TimeSpan.FromMilliseconds(400), Vector2.Zero, _StickerShowFinished, InterpolationType.EaseInOut);
            // Shifts the sticker window sideways by Width * 3 / 8.5 to make room for the
            // collection image; for Width 850 that is 300 pixels.
            _stickersMoveLeft = new MoveBy(TimeSpan.FromMilliseconds(400), new Vector2(Width * 3 / 8.5f, 0), () => 
                {
                    _isStickersMovedLeft = true;
                    _isAnimating = false;
                    _dragSticker.IsVisible = true;
                }, InterpolationType.EaseInOut);
            _stickerReturn = new MoveTo(TimeSpan.FromMilliseconds(200), Vector2.Zero, AnimationType.Once, () => _isAnimating = false, InterpolationType.EaseInOut);
            _stickerReturnRotate = new RotateTo(TimeSpan.FromMilliseconds(200), 0, AnimationType.Once, null, InterpolationType.EaseInOut);
            // The destination is filled in when the collection image finishes its own animation.
            _stickerCollImageMoveleft = new MoveTo(TimeSpan.FromMilliseconds(400), Vector2.Zero, AnimationType.Once, () => _ProcessTopSticker(), InterpolationType.EaseInOut);
            // The hint fades in over 400 ms, stays 800 ms, then fades out over 400 ms.
            _hintFadeIn = new FadeTo(TimeSpan.FromMilliseconds(400), 1, AnimationType.Once, 
                () => GE.SchedulerService.CallAfter(TimeSpan.FromMilliseconds(800), () => _hint.RunAnimationAction(_hintFadeOut))
                , InterpolationType.Linear);
            _hintFadeOut = new FadeTo(TimeSpan.FromMilliseconds(400), 0, AnimationType.Once, null, InterpolationType.Linear);
            // On finish, the white rectangle is detached before the next sticker is processed.
            _whiteRectScale = new AnimationAction(TimeSpan.FromMilliseconds(200), AnimationType.Once, () =>
            {
                _whiteRect.Parent = null;
                _isAnimating = false;
                _ProcessTopSticker();
            }, InterpolationType.EaseOut, val => _whiteRect.RenderNode.SetScale(_whiteRect.RenderNode.GetScale().X, MathHelper.Lerp(1, 0, val)));

            // Moves the sticker box to the window centre, then waits another 400 ms before the
            // window switches to a new booster.
            _moveStickerBox = new MoveTo(TimeSpan.FromMilliseconds(400),
                new Vector2(Width / 2, Height / 2), AnimationType.Once, () =>
                {
                    GE.SchedulerService.CallAfter(TimeSpan.FromMilliseconds(400), _StickerBoxMovedRight);
                }, InterpolationType.EaseInOut);

            // Default drop threshold: the left half of the window.
            _touchReleasePos = Width / 2f;


            _stub = new ClickStub();
            _stub.WindowClosed += _OnStubWindowClosed;

            // Achievement popups are queued in a separate modal so they can appear over this
            // window.
            _infoQueue = new InfoWindowsQueue("openBoosterAchievementQueueWnd");
            _infoQueue.WindowClosed += _OnInfoWindowClosed;
        }

        void _OnShown(Window window)
        {
            // Blocks input for the whole opening sequence; the flag is next cleared in
            // _ProcessTopSticker or in the slide callback.
            _isAnimating = true;
            _isStickersMovedLeft = false;

            _boosterImage.RunAnimationAction(_boosterScaleDown);

            // A fresh sticker box is created on every showing, and the previous one is detached
            // first.
            if (_stickerBox != null)
                _stickerBox.Parent = null;
            _stickerBox = null;

            _stickerBox = new StickerBoxImage();
            _stickerBox.SetPosition(Width / 4f, Height / 2f, WindowHAlign.Center, WindowVAlign.Middle);
            _stickerBox.IsVisible = false;
            AddChild(_stickerBox);
            // Single touch only, so one finger drives one drag.
            IsMultiTouchEnabled = false;
            _isFirstNonconsumableSticker = true;
        }

        void _OnHidden(Window window)
        {
            // Saves user data each time the window hides, which also covers the hide in
            // _StickerBoxMovedRight.
            DataService.Instance.SaveUserData("Booster has been opened");
        }

        void _AnimationScaleDownFinished()
        {
            _boosterImage.RunAnimationAction(_boosterScaleUp);
        }

        void _AnimationScaleUpFinished()
        {
            // The star starts at scale 3 and grows to 7 while the glow behind it fades in from
            // transparent.
            _starImage.IsVisible = true;
            _starImage.Scale = 3;
            _substrateImage.IsVisible = true;
            _substrateImage.Alpha = 0;

            _starImage.RunAnimationAction(_starScaleUp);
            _substrateImage.RunAnimationAction(_substrateFadeIn);
        }

        void _StarAnimFinished()
        {
            // Everything behind the full white splash is hidden, so the fade-out shows an empty
            // scene ready for the stickers.
            _starImage.IsVisible = false;
            _substrateImage.IsVisible = false;
            _boosterImage.IsVisible = false;
            _splashImage.IsVisible = true;
            _splashImage.Alpha = 1;
            _splashImage.RunAnimationAction(_splashFadeOut);
            SoundService.Instance.PlaySound("stickers/booster_open", false);
        }

        void _ShowSticker()
        {
            // Dequeue also pushes the image onto the stack, so each newly shown sticker becomes
            // the top one.
            var sticker = _stickerContainer.Dequeue();
            sticker.IsVisible = true;
            sticker.Alpha = 0;
            sticker.RunAnimationAction(_stickerFadeIn);
            // Moves the sticker down by half of (window height + sticker height); for Height 600
            // and a 200-pixel sticker that is 400 pixels.
            _stickerMoveDown.Distance = new Vector2(0, (Height + sticker.Height) / 2f);
            sticker.RunAnimationAction(_stickerMoveDown);
            SoundService.Instance.PlaySound("stickers/sticker_slide", false);
        }

        void _StickerShowFinished()
        {
            // When the queue is empty, every sticker is on screen and the topmost is handled
            // first.
            if (_stickerContainer.CountQueue == 0)
            {
                _ProcessTopSticker();
                return;
            }
            // Showing the next sticker goes through the scheduler instead of a direct call made
            // inside the finishing animation's callback.
            GE.SchedulerService.CallAfter(TimeSpan.FromMilliseconds(0), _ShowSticker);
        }

        void _ProcessTopSticker()
        {
            // With no stickers left, the window either sends the sticker box off or closes itself.
            if (_stickerContainer.CountStack == 0)
            {
                // The sticker box leaves with an animation only if it was in use and
                // CheckRepeatedStickers returns true; otherwise the window closes at once.
                if (_stickerBox.IsVisible && StickerBookService.CheckRepeatedStickers())
                {
                    _stickerBox.RunAnimationAction(_moveStickerBox);
                    return;
                }
                RaiseWindowClosed(this);
                return;
            }

            // Unblocks input for the new top sticker; the slide below may block it again until it
            // ends.
            _isAnimating = false;
            var s = _stickerContainer.Peek().Tag as Sticker;
            _stickerBox.IsVisible = false;

            // Non-consumable stickers wait for a drag into the collection, while consumable
            // stickers wait for a tap anywhere.
            if (s.Type != StickerType.Consumable)
            {
                _ShowLeftPart(s);
                if (!_isStickersMovedLeft)
                {
                    _isAnimating = true;
                    _stickersWnd.RunAnimationAction(_stickersMoveLeft);
                }
            }
            else
            {
                _tapToContinue.IsVisible = true;
            }
            // The award is given as soon as the sticker reaches the top, before the player acts on
            // it.
            s.GiveAward();
        }

        void _ShowLeftPart(Sticker s)
        {
            // An already opened sticker goes into the sticker box instead of a big collection
            // image.
            if (s.IsOpened)
            {
                _stickerBox.IsVisible = true;
                return;
            }

            // At most one collection image is on screen; the old one is detached before it is
            // replaced.
            if (_bigStickerImage != null)
            {
                _bigStickerImage.Parent = null;
                _bigStickerImage = null;
            }
            _bigStickerImage = new BigStickerImage(s.BigSticker);
            // An eight-piece image is pinned 20 pixels from the left edge, and the drop threshold
            // moves to its right edge; other sizes are centred in the left quarter with a
            // threshold at half width.
            if (_bigStickerImage.StickerSize != BigStickerSize.EightPieces)
            {
                _bigStickerImage.SetPosition(Width / 4, Height / 2, WindowHAlign.Center, WindowVAlign.Middle);
                _touchReleasePos = Width / 2f;
            }
            else
            {
                _bigStickerImage.SetPosition(20f, Height / 2f, WindowHAlign.Left, WindowVAlign.Middle);
                _touchReleasePos = _bigStickerImage.Width;
            }

            AddChild(_bigStickerImage);
        }

        /// <summary>
        /// Must run before the window is shown, because Shown starts the animations on what this
        /// method lays out.
        /// </summary>
        public void Setup(Booster bst)
        {
            _isAnimating = false;
            _boosterImage.Picture = GE.AtlasManager[bst.BoosterImageName];
            _boosterImage.SetPosition(Width / 2f, Height / 2f, WindowHAlign.Center, WindowVAlign.Middle);
            _boosterImage.IsVisible = true;
            _starImage.IsVisible = false;
            _substrateImage.IsVisible = false;
            _splashImage.IsVisible = false;
            // Removes the previous booster's sticker images from the display; the container's
            // queue and stack are expected to be empty by now.
            _stickersWnd.ClearChildren();

            bst.Stickers.Sort();

            _stickersWnd.SetPosition(Width / 2, Height / 2, WindowHAlign.Center, WindowVAlign.Middle);
            // Each sticker is placed 15 pixels higher than the one before it (offsets 0, -15, -30,
            // and so on) and given a random tilt.
            foreach (var sticker in bst.Stickers)
            {
                var image = new StickerImage(sticker);
                image.IsVisible = false;
                // The Sticker data is kept in Tag and read back whenever the top sticker is
                // handled.
                image.Tag = sticker;
                image.SetPosition(_stickersWnd.Width / 2f, -_stickerContainer.CountQueue * STICKERS_OFFSET, WindowHAlign.Center, WindowVAlign.Bottom);
                image.RenderNode.RotationInDegrees = Rand.Next(20) - 10;
                _stickersWnd.AddChild(image);
                _stickerContainer.Enqueue(image);
            }
            _isStickerDragging = false;
            _tapToContinue.IsVisible = false;
            _dragSticker.IsVisible = false;
        }

        private void _OnTouchEvent(Window sender, Touch touch)
        {
            // Every touch is dropped while any step is animating, including a release that comes
            // in during an animation.
            if (_isAnimating)
                return;
            switch (touch.State)
            {
                case TouchState.Pressed:
                    _TouchPressed(touch);
                    break;
                case TouchState.Moved:
                    _TouchMoved(touch);
                    break;
                case TouchState.Released:
                    _TouchReleased(touch);
                    break;
            }
        }

        void _TouchPressed(Touch touch)
        {
            // Captures the touch so later Moved and Released events come to this window.
            touch.CaptureSource = this;
            var sticker = _stickerContainer.Peek();
            // A consumable top sticker is used up on any tap; a non-consumable one must be hit
            // directly to start a drag.
            if ((sticker.Tag as Sticker).Type == StickerType.Consumable)
            {
                _ProcessConsumableSticker(sticker);
                return;
            }
            if (sticker.HitTest(touch.Position))
                _ProcessNonConcumableSticker(sticker, touch);
        }

        void _ProcessConsumableSticker(Image sticker)
        {
            // The sticker image is detached at once, and the white rectangle takes its place and
            // shrinks away.
            sticker.Parent = null;
            _tapToContinue.IsVisible = false;

            _whiteRect.Position = sticker.Position;
            _whiteRect.Size = sticker.Size;
            _whiteRect.Parent = _stickersWnd;
            _whiteRect.RotationInDegrees = sticker.RotationInDegrees;
            _whiteRect.Scale = 1;
            _isAnimating = true;
            // Popped before the animation so the next _ProcessTopSticker call sees the sticker
            // below it.
            _stickerContainer.Pop();
            _whiteRect.RunAnimationAction(_whiteRectScale);
        }

        void _ProcessNonConcumableSticker(StickerImage sticker, Touch touch)
        {
            // Reparents the sticker to this window and converts its position from _stickersWnd
            // space, so it can be dragged over the whole window.
            sticker.Parent = this;
            sticker.Position = _stickersWnd.Position + sticker.Position;
            _localTouchPos = sticker.GetLocalPoint(touch.Position);
            _isStickerDragging = true;
            // Saves the current tilt as the target for a return, then straightens the sticker
            // while it is dragged.
            _stickerReturnRotate.DestinationRotation = sticker.RotationInDegrees;
            sticker.RotationInDegrees = 0;
            sticker.HideCorner();
            SoundService.Instance.PlaySound("stickers/sticker_slide", false);
        }

        private void _TouchMoved(Touch touch)
        {
            // Keeps the saved grab point under the finger.
            if (_isStickerDragging)
                _stickerContainer.Peek().Position = touch.Position - _localTouchPos;
        }

        private void _TouchReleased(Touch touch)
        {
            if (_isStickerDragging)
            {
                _isStickerDragging = false;
                _isAnimating = true;

                // Drops at or left of _touchReleasePos count as placed; anything further right
                // sends the sticker back.
                if (touch.Position.X <= _touchReleasePos)
                {
                    _NonconsumableStickerReleased();
                    return;
                }

                var sticker = _stickerContainer.Peek();
                // The sticker is still in the stack, so CountStack - 1 is its depth; with 3
                // stickers it returns 30 pixels above the centre line.
                _stickerReturn.Destination = new Vector2(_stickersWnd.Width / 2, _stickersWnd.Height / 2 - (_stickerContainer.CountStack - 1) * STICKERS_OFFSET);
                sticker.Parent = _stickersWnd;
                // Converts the position back into _stickersWnd space before the move animation
                // runs.
                sticker.Position = sticker.Position - _stickersWnd.Position;
                sticker.RunAnimationAction(_stickerReturn);
                sticker.RunAnimationAction(_stickerReturnRotate);
            }
        }

        /// <summary>
        /// Feeds the top sticker either into the sticker box or into the big collection image.
        /// </summary>
        void _NonconsumableStickerReleased()
        {
            var s = _stickerContainer.Pop();
            // When the box is in use, this method runs again from _OnStickerBoxAnimationFinished
            // until the stack is empty, without more drags.
            if (_stickerBox.IsVisible)
            {
                // Stickers after the first were not dragged and still sit in _stickersWnd, so they
                // are moved into this window's space here.
                if (!_isFirstNonconsumableSticker)
                {
                    s.Parent = this;
                    s.Position = _stickersWnd.Position + s.Position;
                }
                _isFirstNonconsumableSticker = false;
                _stickerBox.Animate(s);
                _stickerBox.AnimationFinished += _OnStickerBoxAnimationFinished;
                return;
            }
            // Handlers are added on each drop and removed in
            // _OnStickerCollectionImageAnimationFinished, so they do not pile up across stickers.
            _bigStickerImage.AnimationFinished += _OnStickerCollectionImageAnimationFinished;
            _bigStickerImage.StickerCollectionOpenAnimationStarted += _OnStickerCollectionOpenAnimationStarted;
            _bigStickerImage.Animate(s, s.Tag as Sticker);
        }

        void _OnStickerCollectionImageAnimationFinished()
        {
            // Waits while another modal, such as the achievement queue, is on top;
            // _OnInfoWindowClosed retries it.
            if (GE.UiSystem.CurrentRoot.GetModalWindow(false) != this)
            {
                _isCollectionMoveLeftPending = true;
                return;
            }
            _isCollectionMoveLeftPending = false;
            _bigStickerImage.AnimationFinished -= _OnStickerCollectionImageAnimationFinished;
            _bigStickerImage.StickerCollectionOpenAnimationStarted -= _OnStickerCollectionOpenAnimationStarted;
            // Slides the image fully past the left edge; the move's finish callback then processes
            // the next sticker.
            _stickerCollImageMoveleft.Destination = new Vector2(-_bigStickerImage.Width, _bigStickerImage.Y + _bigStickerImage.Height / 2);
            _bigStickerImage.RunAnimationAction(_stickerCollImageMoveleft);   
        }

        void _OnStickerCollectionOpenAnimationStarted()
        {
            _hint.IsVisible = true;
            _hint.Alpha = 0;
            // Builds the hint from the translated label plus the current collection progress
            // string.
            _hint.Text = GE.LocalizationService.GetTranslation("Stickers collected") + " " + StickerBookService.ProgressString;
            _hint.RunAnimationAction(_hintFadeIn);
        }

        void _OnStickerBoxAnimationFinished()
        {
            // Unsubscribes first, because the same handler is added again for each sticker sent
            // into the box.
            _stickerBox.AnimationFinished -= _OnStickerBoxAnimationFinished;
            if (_stickerContainer.CountStack != 0)
            {
                _NonconsumableStickerReleased();
                return;
            }
            // The stack is empty here, so this leads to the box exit or to closing the window.
            _ProcessTopSticker();
        }

        /// <summary>
        /// Swaps this modal for ClickStub showing a newly generated general booster; closing the
        /// stub shows this window again and replays the opening.
        /// </summary>
        void _StickerBoxMovedRight()
        {
            GE.UiSystem.HideModal(this);
            var booster = new Booster(BoosterType.General);
            booster.Generate();
            // Setup runs while this window is hidden, so the next Shown event starts on the new
            // booster's stickers.
            Setup(booster);

            _stub.Setup(booster);
            GE.UiSystem.ShowModal(_stub, false);
        }

        void _OnStubWindowClosed(Window window)
        {
            GE.UiSystem.HideModal(_stub);
            GE.UiSystem.ShowModal(this, false);
        }

        /// <summary>
        /// Only called between Subscribe and Unsubscribe.
        /// </summary>
        void _OnAchievementUnlocked(Achievement ach)
        {
            _infoQueue.AddAchievement(ach);
            GE.UiSystem.ShowModal(_infoQueue, false);
        }

        void _OnInfoWindowClosed(Window window)
        {
            // Clears the queue on close, then resumes any collection slide-out that was deferred
            // while the queue was on top.
            _infoQueue.ClearQueue();
            GE.UiSystem.HideModal(_infoQueue);
            if (_isCollectionMoveLeftPending)
                _OnStickerCollectionImageAnimationFinished();
        }

        /// <summary>
        /// Detaches from the info queue and from achievement events; the window itself stays usable
        /// until dropped.
        /// </summary>
        public void Dispose()
        {
            _infoQueue.WindowClosed -= _OnInfoWindowClosed;
            _infoQueue = null;
            Unsubscribe();
        }

        public void Subscribe()
        {
            AchievementService.AchievementUnlocked += _OnAchievementUnlocked;
        }

        public void Unsubscribe()
        {
            AchievementService.AchievementUnlocked -= _OnAchievementUnlocked;
        }

        /// <summary>
        /// Interstitial modal that shows the new booster with a pulsing label and closes on a tap
        /// once its flash has faded.
        /// </summary>
        private class ClickStub : ClosableModalWindow
        {
            private Image _img;
            private Image _now;
            private UiRectangle _splash;
            private FadeTo _splashFadeOut;
            private bool _animFinished;
            private ScaleTo _scaleUp;
            private ScaleTo _scaleDown;

            public ClickStub()
                : base("stub")
            {
                _img = new Image();
                AddChild(_img);
                _now = new Image("stickers/label_opennow");
                _img.AddChild(_now);
                _splash = new UiRectangle();
                _splash.Color = Color.White;
                _splash.Size = Size;
                AddChild(_splash);
                // The label's pulse loop starts only after the splash has faded, and so does tap
                // handling.
                _splashFadeOut = new FadeTo(TimeSpan.FromMilliseconds(250), 0, AnimationType.Once, () =>
                {
                    _animFinished = true;
                    _scaleUp.StartWithTarget(_now);
                }, InterpolationType.Linear);
                var t = TimeSpan.FromMilliseconds(300);
                // Scale-up and scale-down each start the other when they finish, so the label
                // pulses between 1 and 1.2 until the stub hides.
                _scaleDown = new ScaleTo(t, 1, AnimationType.Once, () => _scaleUp.StartWithTarget(_now), InterpolationType.Linear);
                _scaleUp = new ScaleTo(t, 1.2f, AnimationType.Once, () => _scaleDown.StartWithTarget(_now), InterpolationType.Linear);

                TouchEvent += _OnTouchEvent;
                Shown += _OnShown;
                Hidden += _OnHidden;
            }

            public void Setup(Booster b)
            {
                _img.Picture = GE.AtlasManager[b.BoosterImageName];
                _img.SetPosition(Width / 2, Height / 2, WindowHAlign.Center, WindowVAlign.Middle);
                _now.SetPosition(_img.Width + 20, 0, WindowHAlign.Right, WindowVAlign.Top);
                // Resets the splash and the tap flag so that each showing replays the flash.
                _splash.Alpha = 1;
                _animFinished = false;
            }
            
            void _OnTouchEvent(Window sender, Touch touch)
            {
                // Taps made during the flash are ignored.
                if (_animFinished)
                    RaiseWindowClosed(this);
            }

            void _OnShown(Window window)
            {
                _splash.RunAnimationAction(_splashFadeOut);
            }

            void _OnHidden(Window window)
            {
                // Breaks the endless pulse loop and restores the label's scale for the next
                // showing.
                _now.Scale = 1;
                _scaleUp.Stop();
                _scaleDown.Stop();
            }
        }
        /// <summary>
        /// Two-stage holder: the queue keeps stickers not yet shown in Setup order, and the stack
        /// keeps shown ones with the latest on top.
        /// </summary>
        private class StickerContainer
        {
            private Queue<StickerImage> _queue = new Queue<StickerImage>();
            private Stack<StickerImage> _stack = new Stack<StickerImage>();

            public StickerContainer()
            {
            }

            public void Enqueue(StickerImage s)
            {
                _queue.Enqueue(s);
            }

            /// <summary>
            /// Moves the oldest waiting sticker onto the stack and returns it, so the last sticker
            /// shown is handled first.
            /// </summary>
            public StickerImage Dequeue()
            {
                var s = _queue.Dequeue();
                Push(s);
                return s;
            }

            public void Push(StickerImage s)
            {
                _stack.Push(s);
            }

            /// <summary>
            /// Like the standard Stack, Pop and Peek throw InvalidOperationException when the stack
            /// is empty.
            /// </summary>
            public StickerImage Pop()
            {
                return _stack.Pop();
            }

            public StickerImage Peek()
            {
                return _stack.Peek();
            }

            public void Clear()
            {
                _stack.Clear();
                _queue.Clear();
            }

            public int CountStack
            {
                get { return _stack.Count; }
            }

            public int CountQueue
            {
                get { return _queue.Count; }
            }
        }
    }
}

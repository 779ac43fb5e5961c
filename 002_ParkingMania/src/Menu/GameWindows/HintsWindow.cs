/*
 * Shows short, stacked hint banners in a box right-aligned across 80% of the menu width, 80 px
 * from the top, and removes each banner after a delay with a fade. Hints come in two ways. Queued
 * hints wait until the caller's predicate allows them and are then laid out on the next update
 * tick. Shown hints are laid out at once. Every added hint schedules one fade, and each fade takes
 * the oldest visible banner. A fading banner moves to a second queue, so it stops counting for
 * layout but is still drawn until its fade ends, when it is detached and the rest close up.
 */
using System;
using System.Collections.Generic;
using Ixrivan.Engine;
using Ixrivan.Engine.Animation;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ParkingMania.Gui.Hints;
using ParkingMania.Services;

namespace ParkingMania.Menu.GameWindows
{
    public class HintsWindow : Window, IDisposable
    {
        private const int OFFSET_Y = 10;
        private const float FADE_DURATION_MS = 2000;

        private Queue<HintRect> _hintsWindows;
        private Queue<Hint> _hintsToShow;
        private Queue<HintRect> _hintsToRemove;
        private Func<bool> _canShowFunc;
        /// <summary>
        /// Vertical offset of the box's top edge. Only read once, in the constructor.
        /// </summary>
        private float _startY = 80;

        public HintsWindow(Func<bool> canShowFunc)
        {
            _canShowFunc = canShowFunc;
            Size = new Vector2(PlatformPreferences.MenuWidth * 0.8f, 0);
            Position = new Vector2(PlatformPreferences.MenuWidth - Width, _startY);
            _hintsWindows = new Queue<HintRect>();
            _hintsToShow = new Queue<Hint>();
            _hintsToRemove = new Queue<HintRect>();

            // Subscribes to the global update tick. Dispose must be called to remove this handler.
            UpdateService.Instance.Updated += Update;
        }

        public void Update(GameTime gameTime)
        {
            // While the predicate returns false, queued hints stay in _hintsToShow and are retried
            // on each later tick.
            if (!_canShowFunc())
            {
                return;
            }

            foreach (Hint newHint in _hintsToShow)
            {
                AddHint(newHint);
            }

            _hintsToShow.Clear();
        }

        public void Dispose()
        {
            UpdateService.Instance.Updated -= Update;
        }

        public void EnqueueHint(Hint hint)
        {
            _hintsToShow.Enqueue(hint);
        }

        /// <summary>
        /// Skips the _canShowFunc gate and the update tick, so the hint appears immediately.
        /// </summary>
        public void EnqueueHintAndShow(Hint hint)
        {
            AddHint(hint);
        }

        private void AddHint(Hint hint)
        {
            HintRect hintWnd = new HintRect(hint);

            // The box grows with each hint. For example, with 60 px banners the first sits at y 0
            // and the box is 60 tall. The second goes at 60 + 10 = 70 and the box becomes 130
            // tall.
            if (_hintsWindows.Count == 0)
            {
                hintWnd.Position = new Vector2(0, 0);
                Size = new Vector2(Width, hintWnd.Height);
            }
            else
            {
                hintWnd.Position = new Vector2(0, Height + OFFSET_Y);
                Size = new Vector2(Width, Height + hintWnd.Height + OFFSET_Y);

            }

            AddChild(hintWnd);
            _hintsWindows.Enqueue(hintWnd);

            // Each scheduled call fades whichever banner is oldest in _hintsWindows, not
            // necessarily the one added here.
            GE.SchedulerService.CallAfter(TimeSpan.FromMilliseconds(hint.CooldownMS), FadeFirstHint);
        }

        private void FadeFirstHint()
        {
            // Dequeuing here takes the banner out of layout before its fade starts, so
            // RecalculateHintsPositions ignores it while it fades.
            HintRect hintToFade = _hintsWindows.Dequeue();
            _hintsToRemove.Enqueue(hintToFade);

            // Animates Alpha from 1.0 to 0 over FADE_DURATION_MS. RemoveFirstHint runs on
            // completion.
            GE.AnimationManager.Play(
                new KeyFrameAnimation<float>(
                    TimeSpan.FromMilliseconds(FADE_DURATION_MS),
                    new FloatLinearKeyFrame[] { new FloatLinearKeyFrame(0, KeyTime.FromPercent(100)) }),
                1.0f,
                (val) =>
                {
                    hintToFade.Alpha = val;
                },
                RemoveFirstHint);
        }

        private void RemoveFirstHint()
        {
            // All fades last equally long and start in queue order, so the banner dequeued here is
            // the one whose fade just ended.
            HintRect toRemove = _hintsToRemove.Dequeue();
            toRemove.Hide();
            toRemove.Parent = null;
            RecalculateHintsPositions();
        }

        private void RecalculateHintsPositions()
        {
            float curY = 0;
            foreach (HintRect hintWnd in _hintsWindows)
            {
                hintWnd.Position = new Vector2(hintWnd.X, curY);
                curY += hintWnd.Height + OFFSET_Y;
            }

            if (_hintsWindows.Count == 0)
            {
                Size = new Vector2(Width, 0);
            }
            else
            {
                // Height uses a fixed 60 px per banner, which matches HintRect's height. For
                // example, 3 banners give 3*60 + 2*10 = 200.
                Size = new Vector2(Width, _hintsWindows.Count * 60 + (_hintsWindows.Count - 1) * OFFSET_Y);
            }
        }
    }

    /// <summary>
    /// One 60 px high, semi-transparent black banner (alpha 128 of 255) showing the hint text, with
    /// an optional icon at its left.
    /// </summary>
    class HintRect : UiRectangle
    {
        public HintRect(Hint hint)
        {
            Size = new Vector2(PlatformPreferences.MenuWidth * 0.8f, 60);
            Color = new Color(0, 0, 0, 128);
            
            Label textLabel = new Label("supafont_23.fnt", "text");
            textLabel.Text = hint.HintInfo;
            // The text is centred vertically, 25 px from the left edge. This is overridden below
            // when an icon is present.
            textLabel.Position = new Vector2(25, Height / 2 - textLabel.Height / 2);
            AddChild(textLabel);

            if (hint.PictureName != null)
            {
                Image picture = new Image(hint.PictureName, "icon");
                picture.Position = new Vector2(5, Height / 2 - picture.Height / 2);

                AddChild(picture);
                // With an icon at x 5, the text moves to 5 px right of the icon's right edge.
                textLabel.Position = new Vector2(picture.X + picture.Width + 5, Height / 2 - textLabel.Height / 2);
            }
        }
    }
}

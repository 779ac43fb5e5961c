/*
 * Base for tutorial overlays that point a green arrow at one button on the modal backdrop and keep
 * it moving. A subclass assigns _helpButton, then calls Init with the side of the button where the
 * arrow should sit. Init subscribes to the button's click, rotates and places the arrow, and
 * starts a looped movement animation. Clicking the button, or pressing back, which clicks it,
 * stops the animation and raises WindowClosed. Menu navigation exposes only that button.
 */
using Ixrivan.Engine;
using Ixrivan.Engine.Animation;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;

namespace ParkingMania.Menu.MenuWindows
{
    public abstract class UIHelpWindow : ClosableModalWindow, IGuiMenu, IBackKeyHandler
    {
        protected Button _helpButton;
        private AnimationPlayer<float> _animGreenArrowMoving;

        protected enum ArrowAlign
        {
            Top, Bottom, Left, Right
        }

        /// <summary>
        /// Per-side arrow settings: the rotation of the arrow image, and an offset used both as the
        /// gap from the button and as the distance the arrow travels.
        /// </summary>
        private class AlignPrefs
        {
            public int RotationDegrees;
            public int Offset;
            public AlignPrefs(int rotationDegrees, int offset)
            {
                RotationDegrees = rotationDegrees;
                Offset = offset;
            }
        }

        private const int OFFSET = 10;
        /// <summary>
        /// Each offset's sign points away from the button. Left and Top use -10, Right and Bottom
        /// use +10, so the arrow always moves further from the button while it animates.
        /// </summary>
        private static Dictionary<ArrowAlign, AlignPrefs> _alignPrefs;
        
        static UIHelpWindow()
        {
            _alignPrefs = new Dictionary<ArrowAlign, AlignPrefs>();
            _alignPrefs.Add(ArrowAlign.Left, new AlignPrefs(270, -10));
            _alignPrefs.Add(ArrowAlign.Right, new AlignPrefs(90, OFFSET));
            _alignPrefs.Add(ArrowAlign.Top, new AlignPrefs(0, -10));
            _alignPrefs.Add(ArrowAlign.Bottom, new AlignPrefs(180, OFFSET));
        }

        protected UIHelpWindow(string name) : base(name)
        {
        }

        /// <summary>
        /// _helpButton must already be set, because Init reads its edges and subscribes to its
        /// Clicked event.
        /// </summary>
        protected void Init(ArrowAlign align)
        {
            _helpButton.Clicked += _HelpButtonClicked;

            Image greenArrow = new Image("common/icon_arrow_tutorial", "arrow");
            greenArrow.RenderNode.RotationInDegrees = _alignPrefs[align].RotationDegrees;

            AddChild(greenArrow);
            switch (align)
            {
                case ArrowAlign.Bottom:
                    // For example, a button at X 100 that is 80 wide with its bottom at 200 gets
                    // an arrow centred at x 140 with its top at y 210.
                    greenArrow.SetPosition(_helpButton.X + _helpButton.Width / 2, _helpButton.Bottom + _alignPrefs[align].Offset, WindowHAlign.Middle, WindowVAlign.Top);
                    break;
                case ArrowAlign.Top:
                    greenArrow.SetPosition(_helpButton.X + _helpButton.Width / 2, _helpButton.Y + _alignPrefs[align].Offset, WindowHAlign.Middle, WindowVAlign.Bottom);
                    break;
                case ArrowAlign.Left:
                    greenArrow.SetPosition(_helpButton.X + _alignPrefs[align].Offset, _helpButton.Bottom - _helpButton.Height / 2, WindowHAlign.Right, WindowVAlign.Middle);
                    break;
                case ArrowAlign.Right:
                    greenArrow.SetPosition(_helpButton.Right + _alignPrefs[align].Offset, _helpButton.Bottom - _helpButton.Height / 2, WindowHAlign.Left, WindowVAlign.Middle);
                    break;
            }
            if (align == ArrowAlign.Top || align == ArrowAlign.Bottom)
            {
                // Animates from the arrow's Y after placement, which is the start value, to Y plus
                // the offset over 0.5 s with sinusoidal easing, looped. The lambda writes each
                // value back to the arrow.
                _animGreenArrowMoving = new AnimationPlayer<float>(
                    new KeyFrameAnimation<float>(TimeSpan.FromSeconds(0.5), new FloatLinearKeyFrame[] 
                    { 
                        new FloatLinearKeyFrame(greenArrow.Y + _alignPrefs[align].Offset, KeyTime.FromPercent(100), InterpolationType.Sinusoidal )
                    }, AnimationType.Looped), y =>
                        {
                            greenArrow.Y = y;
                        }, greenArrow.Y);
            }
            else
            {
                // Same as the vertical case, but the arrow moves horizontally for the Left and
                // Right placements.
                _animGreenArrowMoving = new AnimationPlayer<float>(
                    new KeyFrameAnimation<float>(TimeSpan.FromSeconds(0.5), new FloatLinearKeyFrame[] 
                    { 
                        new FloatLinearKeyFrame(greenArrow.X + _alignPrefs[align].Offset, KeyTime.FromPercent(100), InterpolationType.Sinusoidal )
                    }, AnimationType.Looped), x =>
                    {
                        greenArrow.X = x;
                    }, greenArrow.X);
            }
            GE.AnimationManager.Play(_animGreenArrowMoving);
        }

        private void _HelpButtonClicked(ButtonBase button)
        {
            // Stops the looping player so it no longer moves the arrow after the window closes.
            _animGreenArrowMoving.Stop();
            RaiseWindowClosed(this);
        }

        #region IGuiMenu implementation

        bool IBackKeyHandler.OnBackKeyPressed()
        {
            // The back key clicks the help button, so it closes through _HelpButtonClicked.
            _helpButton.Click();
            return true;
        }

        Window[][] IGuiMenu.GuiMenuItems
        {
            get
            {
                return new Window[][]
                {
                    new Button[] { _helpButton }
                };
            }
        }

        Window IGuiMenuBase.GuiMenuItem
        {
            get { return _helpButton; }
        }

        #endregion
    }
}

/*
 * Base for modal windows that fill the menu area over a black backdrop rectangle. The backdrop
 * opacity defaults to 0.9 or is set by the caller. Subclasses call RaiseWindowClosed to notify
 * WindowClosed subscribers.
 */
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;
using System;
namespace ParkingMania.Menu.MenuWindows
{
    public abstract class ClosableModalWindow : Window
    {

        /// <summary>
        /// Starts as an empty delegate, so raising the event needs no null check even when nothing
        /// has subscribed.
        /// </summary>
        private Action<ClosableModalWindow> _OnWindowClosed = delegate { };
        public event Action<ClosableModalWindow> WindowClosed
        {
            add { _OnWindowClosed += value; }
            remove { _OnWindowClosed -= value; }
        }

        public ClosableModalWindow(string name)
            : base (name)
        {
            Init(0.9f);
        }

        public ClosableModalWindow(string name, float bkgAlpha)
            : base(name)
        {
            Init(bkgAlpha);
        }

        private void Init(float bkgAlpha)
        {
            // The window and its backdrop both take the platform's menu size, so the backdrop dims
            // the whole menu.
            Size = new Vector2(PlatformPreferences.MenuWidth, PlatformPreferences.MenuHeight);
            UiRectangle bkgRect = new UiRectangle();
            bkgRect.Size = Size;
            bkgRect.Alpha = bkgAlpha;
            bkgRect.Color = Color.Black;
            AddChild(bkgRect);
        }

        protected void RaiseWindowClosed(Window window)
        {
            // Handlers always receive this instance as the sender.
            _OnWindowClosed(this);
        }

    }
}

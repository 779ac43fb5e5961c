/*
 * Shows a queue of help pages inside a window the size of the menu. The AccelHelpWindow,
 * AlternativeSteeringHelpWindow and MedalsHelpWindow pages are always queued, and the
 * MagGlassInAppHelpWindow page is added only when isMagGlass is true. Showing this window also
 * shows the queue, and when the queue raises WindowClosed it is hidden and HelpWindowClosed fires
 * with this window as argument.
 */
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using System;

namespace ParkingMania.Menu.MenuWindows
{
    public class HelpWindow : Window
    {
        public event Action<Window> HelpWindowClosed
        {
            add { _WindowClosed += value; }
            remove { _WindowClosed -= value; }
        }

        /// <summary>
        /// The empty default lets _HelpWindowsQueueFinished raise it without a null check.
        /// </summary>
        private Action<Window> _WindowClosed = x => { };

        private InfoWindowsQueue _helpQueue;

        public HelpWindow(bool isMagGlass)
        {
            _helpQueue = new InfoWindowsQueue("helpWindowsQueue");
            _helpQueue.AddInfoImage(new AccelHelpWindow());
            _helpQueue.AddInfoImage(new AlternativeSteeringHelpWindow());
            _helpQueue.AddInfoImage(new MedalsHelpWindow());
            if (isMagGlass)
                _helpQueue.AddInfoImage(new MagGlassInAppHelpWindow());
            // The queue's WindowClosed event is the only path that hides the queue and raises
            // HelpWindowClosed.
            _helpQueue.WindowClosed += _HelpWindowsQueueFinished;

            Size = new Microsoft.Xna.Framework.Vector2(PlatformPreferences.MenuWidth, PlatformPreferences.MenuHeight);
            AddChild(_helpQueue);
        }

        public override void Show()
        {
            base.Show();

            _helpQueue.Show();
        }

        private void _HelpWindowsQueueFinished(Window window)
        {
            _helpQueue.Hide();
            _WindowClosed(this);
        }
    }
}

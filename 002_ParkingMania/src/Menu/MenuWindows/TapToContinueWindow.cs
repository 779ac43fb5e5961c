/*
 * Modal window that shows a message and closes on a touch, but only after a 2.5 second delay.
 * During the delay the tap hint is hidden and touches are ignored. Showing the window schedules
 * the hint, and the touch handler uses the hint's visibility as its gate.
 */
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using System;

namespace ParkingMania.Menu.MenuWindows
{
    public class TapToContinueWindow : ClosableModalWindow
    {
        private const float WAITING_TIME_MS = 2500f;
        private Label _tapToContinue;

        public TapToContinueWindow(string name,string text, float bkgAlpha = 0.9f) : base(name, bkgAlpha)
        {
            var quest = new Label(MenuPresets.Font28, text);
            quest.IsMultiline = true;
            // The message is 80% of the window's width and is centred on the window's midpoint.
            quest.Size = new Microsoft.Xna.Framework.Vector2(Width * 0.8f, 0.0f);
            quest.SetTextAlignment(HorizontalAlignment.Center, VerticalAlignment.Middle);
            quest.SetPosition(Size / 2, Ixrivan.Engine.Gui.WindowHAlign.Center, Ixrivan.Engine.Gui.WindowVAlign.Center);
            AddChild(quest);


            _tapToContinue = new Label(MenuPresets.Font28, "Tap to continue");
            _tapToContinue.IsMultiline = true;
            _tapToContinue.Size = new Microsoft.Xna.Framework.Vector2(760, 0.0f);
            _tapToContinue.SetTextAlignment(HorizontalAlignment.Center, VerticalAlignment.Middle);
            // The hint is bottom-aligned 20 units above the window's lower edge.
            _tapToContinue.SetPosition(Width/2, Height - 20, Ixrivan.Engine.Gui.WindowHAlign.Center, Ixrivan.Engine.Gui.WindowVAlign.Bottom);
            _tapToContinue.IsVisible = false;
            AddChild(_tapToContinue);

            Shown += _OnShown;
            TouchEvent += _OnTouched;
        }

        private void _OnShown(Ixrivan.Engine.Gui.Window window)
        {
            _tapToContinue.IsVisible = false;
            GE.SchedulerService.CallAfter(TimeSpan.FromMilliseconds(WAITING_TIME_MS), _EnableTapToContinue);

        }

        private void _EnableTapToContinue()
        {
            // Once the Shown handler is removed, later shows neither hide the hint nor restart the
            // delay, so from then on a tap closes the window at once.
            Shown -= _OnShown;
            _tapToContinue.IsVisible = true;
        }

        private void _OnTouched(Ixrivan.Engine.Gui.Window sender, Ixrivan.Engine.Services.Input.Touch touch)
        {
            // The hint's visibility serves as the flag that the waiting time has passed.
            if (_tapToContinue.IsVisible)
            {
                RaiseWindowClosed(this);
            }
        }
    }
}

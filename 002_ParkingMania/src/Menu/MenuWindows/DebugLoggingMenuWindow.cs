/*
 * Debug window that lists every logger from LoggingService as a button, lets each one be switched
 * on or off, and offers buttons that switch all of them at once. The list is rebuilt each time the
 * window is shown and is sorted by logger name. Each button stores its logger in Tag, so the click
 * handler and the repaint loop can find the logger again. Button colour is the only state shown:
 * blue when the logger is enabled, gray when it is not.
 */
using System;
using System.Collections.Generic;
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Ixrivan.Engine.Services;
using ParkingMania;
using ParkingMania.Menu;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace ParkingMania.Menu.MenuWindows
{
    public class DebugLoggingMenuWindow : ClosableModalWindow, IBackKeyHandler, IDisposable
    {
        private static readonly Vector2 _btnSize = new Vector2(650, 50);

        private SlicedButton _backBtn;
        private ScrollWindow _scroll;
        /// <summary>
        /// Static, so all instances share it; _CreateScroll clears it before refilling, and the
        /// enable-all and disable-all handlers repaint whatever it holds.
        /// </summary>
        private static List<SlicedButton> _buttons = new List<SlicedButton>();

        public DebugLoggingMenuWindow()
            : base("debugLoggingMenuWindow", 0.8f)
        {
            float topY = 0;

            _backBtn = MenuPresets.CreateBlueButton("BACK", MenuPresets.Font23, "backBtn");
            _backBtn.Clicked += _BackClicked;
            AddChild(_backBtn);
            topY += _backBtn.Height + 5;

            SlicedButton enableBtn = MenuPresets.CreateBlueButton("ENABLE ALL", MenuPresets.Font23, "enableBtn");
            enableBtn.Clicked += w =>
                {
                    LoggingService.SetLoggersEnabled(true);
                    // The service changes the loggers directly, so the buttons are repainted
                    // afterwards from each logger's IsEnabled.
                    _RefreshAllButtons();
                };
            enableBtn.Position = new Vector2(0, topY);
            AddChild(enableBtn);
            topY = enableBtn.Bottom + 5;

            SlicedButton disableBtn = MenuPresets.CreateBlueButton("DISABLE ALL", MenuPresets.Font23, "disableBtn");
            disableBtn.Clicked += w =>
                {
                    LoggingService.SetLoggersEnabled(false);
                    _RefreshAllButtons();
                };
            disableBtn.Position = new Vector2(0, topY);
            AddChild(disableBtn);
            topY = disableBtn.Bottom + 5;

            _scroll = new ScrollWindow();
            AddChild(_scroll);

            // Rows are built on each show rather than in the constructor, so loggers registered
            // after construction still appear.
            Shown += _OnShown;
        }

        private void _OnShown(Window window)
        {
            _CreateScroll();
        }

        private void _CreateScroll()
        {
            _buttons.Clear();
            // Reset scroll content
            _scroll.ClearScroll();

            _scroll.Spacing = 5;
            _scroll.SetScrollCursor(new Image("common/menu_level_scroll", "scrollCursor"));
            _scroll.SetScrollCursorWindowSize(10, PlatformPreferences.MenuHeight);

            List<ILogger> loggers = LoggingService.Loggers;
            // Sorts the returned list itself, in place, by Name using string.CompareTo.
            loggers.Sort((x, y) => x.Name.CompareTo(y.Name));
            foreach (ILogger logger in loggers)
            {
                SlicedButton btn = MenuPresets.CreateBlueButton(" ", MenuPresets.Font25, _btnSize, "");
                Label label = new Label(MenuPresets.Font23, logger.Name);
                // The name label is left-aligned 15 in from the button's edge and vertically
                // centred on the button.
                label.SetPosition(15, btn.Height / 2, WindowHAlign.Left, WindowVAlign.Center);
                btn.AddChild(label);
                btn.Clicked += _OnLoggerButtonClicked;
                btn.Tag = logger;
                _RefreshBtn(btn, logger);

                _scroll.AddNode(btn);
                _buttons.Add(btn);
            }

            // The scroll area sits to the right of the BACK button, 10 from its right edge.
            _scroll.SetPosition(_backBtn.Right + 10, 0, WindowHAlign.Left, WindowVAlign.Top);
        }

        private void _OnLoggerButtonClicked(Window window)
        {
            ILogger logger = window.Tag as ILogger;
            var btn = window as SlicedButton;

            // Flips the logger stored in Tag and repaints only this button.
            logger.IsEnabled = !logger.IsEnabled;
            _RefreshBtn(btn, logger);
        }

        private void _RefreshBtn(SlicedButton btn, ILogger logger)
        {
            // A disabled logger uses gray for both the normal and pressed colours, so pressing it
            // gives no colour change.
            btn.NormalColor = logger.IsEnabled
                                  ? MenuPresets.BlueButtonNormalColor
                                  : Color.Gray;
            btn.PressedColor = logger.IsEnabled
                                  ? MenuPresets.BlueButtonPressedColor
                                  : Color.Gray;
        }

        private void _RefreshAllButtons()
        {
            foreach (SlicedButton btn in _buttons)
            {
                _RefreshBtn(btn, btn.Tag as ILogger);
            }
        }

        private void _BackClicked(Window window)
        {
            RaiseWindowClosed(this);
        }

        public bool OnBackKeyPressed()
        {
            // Closes the window the same way as the BACK button, then returns true.
            _BackClicked(null);
            return true;
        }

        public void Dispose()
        {
            _scroll.Dispose();
        }
    }
}

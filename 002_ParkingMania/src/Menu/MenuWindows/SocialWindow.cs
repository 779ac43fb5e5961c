/*
 * Covers the menu with a dimmed full-size layer and a plate that invites the player to sign in,
 * with a close button. The two login buttons, one for Google and one for Facebook, are created
 * only when both services are available. They are collected in _buttons, which feeds the two GUI
 * menu item properties. The close button and the back key both raise WindowClosed. Dispose
 * releases whichever login buttons were created.
 */
using System;
using System.Collections.Generic;
using static Ixrivan.Engine.GE;
using Microsoft.Xna.Framework;
using System.Runtime.CompilerServices;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using ParkingMania.Services;
using Color = Microsoft.Xna.Framework.Color;
using ParkingMania.Services.Profiles;
using System.Xml.Serialization;
using Ixrivan.Engine;

namespace ParkingMania.Menu.MenuWindows
{
    public class SocialWindow : Window, IGuiMenu, IBackKeyHandler, IDisposable
    {
        public event Action<SocialWindow> WindowClosed
        {
            add { _windowClosed += value; }
            remove { _windowClosed -= value; }
        }

        /// <summary>
        /// Starts as an empty delegate, so raising it with no subscribers does nothing instead of
        /// failing.
        /// </summary>
        private Action<SocialWindow> _windowClosed = delegate { };

        private Image _plate;
        private Button _closeButton;

        private GooglePlusLoginButton _googlePlusLoginButton;
        private FbLoginButton _fbLoginButton;

        public static bool IsAvailable
        {
            // Both services must be available; if either is missing, the window shows only the
            // message and the close button.
            get { return ServicesAvailability.IsGoogleGamesAvailable && ServicesAvailability.IsFacebookAvailable; }
        }

        /// <summary>
        /// Stays empty when the services are unavailable. GuiMenuItem then returns null and
        /// GuiMenuItems returns one empty row.
        /// </summary>
        private readonly List<Window> _buttons = new List<Window>();

        public SocialWindow()
            : base("SocialWindow")
        {
            Size = PlatformPreferences.MenuSize;

            var menuRect = new UiRectangle("bg");
            menuRect.Color = Color.Black;
            // A black layer at 80% opacity the size of the menu dims whatever lies beneath.
            menuRect.Alpha = 0.8f;
            menuRect.Size = Size;
            AddChild(menuRect);

            _plate = new Image("common/bg_square_1", "plate");
            _plate.SetPosition(PlatformPreferences.MenuSize / 2, WindowHAlign.Center, WindowVAlign.Center);
            AddChild(_plate);

            var label = new Label("supafont_25.fnt", "Sign in to share your scores and achievements with your friends.\n\nGame progress will be synced between your devices after sign in.");
            label.IsMultiline = true;
            label.Width = _plate.Width - 70;
            label.SetTextAlignment(HorizontalAlignment.Center, VerticalAlignment.Center);
            label.Color = Color.Black;
            label.SetPosition(new Vector2(_plate.Width / 2, _plate.Height * 0.4f), WindowHAlign.Center, WindowVAlign.Center);
            _plate.AddChild(label);

            _closeButton = new Button("common/but_close", "common/but_close", "_closeButton");
            // Centred 30 units in from the plate's top and right edges.
            _closeButton.SetPosition(_plate.Width - 30, 30, WindowHAlign.Center, WindowVAlign.Center);
            _closeButton.Clicked += (b) => _windowClosed(this);

            _plate.AddChild(_closeButton);

            // Returning early leaves both login button fields null, which Dispose allows for.
            if (!IsAvailable)
            {
                return;
            }

            //General
            _googlePlusLoginButton = new GooglePlusLoginButton(true, GooglePlusLoginButton.ButtonShape.RectangleLong);
            _buttons.Add(_googlePlusLoginButton);

            _fbLoginButton = new FbLoginButton(true, FbLoginButton.ButtonShape.RectangleLong);
            _buttons.Add(_fbLoginButton);

            foreach (var button in _buttons)
            {
                button.Parent = _plate;
            }

            // Both login buttons share one row, 58 units above the plate's bottom edge.
            var y = _plate.Height - 40 - 18;

            // The first button is centred at a quarter of the plate's width and the second at
            // three-quarters: on a 600-wide plate, at x 150 and 450.
            _buttons[0].SetPosition(_plate.Width * 0.25f, y, WindowHAlign.Center, WindowVAlign.Center);
            _buttons[1].SetPosition(_plate.Width * 0.75f, y, WindowHAlign.Center, WindowVAlign.Center);
        }

        bool IBackKeyHandler.OnBackKeyPressed()
        {
            // Clicking the close button sends the back key down the same path, raising
            // WindowClosed.
            _closeButton.Click();

            return true;
        }

        public void Dispose()
        {
            // The null checks cover the case where the services were unavailable and no buttons
            // were made.
            if (_googlePlusLoginButton != null)
            {
                _googlePlusLoginButton.Dispose();
            }

            if (_fbLoginButton != null)
            {
                _fbLoginButton.Dispose();
            }
        }

        Window[][] IGuiMenu.GuiMenuItems
        {
            // All login buttons are returned as a single row.
            get { return new []{ _buttons.ToArray() }; }
        }

        Window IGuiMenuBase.GuiMenuItem
        {
            get { return _buttons.Count != 0 ? _buttons[0] : null; }
        }
    }
}

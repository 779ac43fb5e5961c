/*
 * Generic yes/no dialog: Setup fills the two button texts, the title and the message, and
 * YesClicked or NoClicked report the choice after the window raises its closed event. Yes sits at
 * three quarters of the panel width and No at one quarter. Closing through the back panel or the
 * panel's close control raises neither event, while the back key counts as No.
 */
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;
using System;

namespace ParkingMania.Menu.MenuWindows
{
    public class ConfirmWindow : MenuWindow, IBackKeyHandler
    {
        private SlicedButton _yesButton;
        private SlicedButton _noButton;
        private SlicedPanel _slicedPanel;
        private Label _mainLabel;

        /// <summary>
        /// Both events start with an empty handler, so they can be invoked without a null check
        /// even when nothing has subscribed.
        /// </summary>
        public event Action YesClicked = delegate { };
        public event Action NoClicked = delegate { };

        public ConfirmWindow() : base("")
        {
            var backPanel = new BackPanel();
            backPanel.Clicked += _BackgroundClicked;
            _AddChildToCenter(backPanel);

            _slicedPanel = MenuPresets.CreateSlicedPanel("Confirm", MenuPresets.ConfirmWindowSize);
            _AddChildToCenter(_slicedPanel);
            _slicedPanel.Closed += _CloseClicked;

            // Fixed at 450 px wide and multiline so long messages wrap, and centred in the panel.
            _mainLabel = new Label(MenuPresets.Font25, "Main text") { Size = new Vector2(450, 1), IsMultiline = true };

            _mainLabel.SetPosition(_slicedPanel.Size/2, WindowHAlign.Center, WindowVAlign.Center);
            _mainLabel.SetTextAlignment();
            _slicedPanel.AddChild(_mainLabel);

            _yesButton = MenuPresets.CreateGreenButton("Yes", MenuPresets.Font23, MenuPresets.SlicedButtonSize);
            _yesButton.SetPosition(_slicedPanel.Width*0.75f, _slicedPanel.Height - 5, WindowHAlign.Center, WindowVAlign.Bottom);
            _yesButton.Clicked += _YesButtonClicked;
            _slicedPanel.AddChild(_yesButton);

            _noButton = MenuPresets.CreateRedButton("No", MenuPresets.Font23, MenuPresets.SlicedButtonSize);
            _noButton.SetPosition(_slicedPanel.Width*0.25f, _slicedPanel.Height - 5, WindowHAlign.Center, WindowVAlign.Bottom);
            _noButton.Clicked += _NoButtonClicked;
            _slicedPanel.AddChild(_noButton);

        }

        public void Setup(string yesText, string noText, string titleText, string mainText)
        {
            _yesButton.Text = yesText;
            _noButton.Text = noText;
            _slicedPanel.Title = titleText;
            _mainLabel.Text = mainText;
        }

        private void _YesButtonClicked(ButtonBase but)
        {
            // The closed event is raised before YesClicked, so YesClicked handlers run after the
            // close notification.
            _RaiseClosed(this);
            YesClicked();
        }

        private void _NoButtonClicked(ButtonBase but)
        {
            _RaiseClosed(this);
            NoClicked();
        }

        private void _BackgroundClicked()
        {
            _RaiseClosed(this);
        }

        private void _CloseClicked()
        {
            _RaiseClosed(this);
        }

        /// <summary>
        /// Acts like the No button: closes, raises NoClicked and returns true.
        /// </summary>
        public bool OnBackKeyPressed()
        {
            _RaiseClosed(this);
            NoClicked();
            return true;
        }
    }
}

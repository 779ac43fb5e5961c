/*
 * Shows a modal consent dialog on a centred white panel that holds two same-sized sub-windows,
 * only one of which is made visible when the dialog is shown. The consent state is read from
 * TermsService each time the dialog is shown, so one sub-window offers to withdraw consent that is
 * already given and the other asks for consent with a checkbox and an OK button. Answers go back
 * through the callback passed to Setup: false when the user confirms withdrawal, true when they
 * keep or give consent. Both Privacy buttons open the same policy address. Setup must be called
 * before any answer button is clicked, since each answer invokes the callback directly.
 */
using System;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;
using ParkingMania.Services;

namespace ParkingMania.Menu.MenuWindows
{

    public class PrivacyWindow : ClosableModalWindow
    {
        /// <summary>
        /// Panel size in pixels. The not-met sub-window has exactly this size, so its Privacy
        /// button can be placed from these constants as well as from its own size.
        /// </summary>
        private static readonly float _substrateWidth = 700f;
        private static readonly float _substrateHeight = 540f;

        /// <summary>
        /// Stays null until Setup is called; every answer button invokes it without a check.
        /// </summary>
        private System.Action<bool> _criteriaMet;

        private CheckButton _okCheck;
        /// <summary>
        /// Reads the service on every access instead of caching, so the constructor and each
        /// _OnShown see the current state.
        /// </summary>
        private bool _Met { get { return TermsService.Instance.IsCriteriaMet; } }

        private const string _privacyUrl = "http://game-publisher.example/privacy_policy.txt";

        /// <summary>
        /// Both sub-windows are children of the panel and overlap fully; _OnShown makes exactly one
        /// of them visible.
        /// </summary>
        private Window _metWindow;
        private Window _notMetWindow;

        /// <summary>
        /// Builds both sub-window trees once; neither one's visibility is set here, that is left to
        /// _OnShown.
        /// </summary>
        public PrivacyWindow() : base("privacyWindow", 0.8f)
        {
            var substrate = MenuPresets.CreateSlicedImage(new Vector2(_substrateWidth, _substrateHeight), Color.White);
            substrate.SetPosition(this.Size / 2f, WindowHAlign.Center, WindowVAlign.Center);
            this.AddChild(substrate);

            _CreateMetWindow(substrate);
            _CreateNotMetWindow(substrate);

            // The state is read again on every display, because consent can change while the
            // dialog is hidden.
            this.Shown += _OnShown;
        }

        public void Setup(Action<bool> criteriaMet)
        {
            _criteriaMet = criteriaMet;
        }

        private void _CreateMetWindow(Window parent)
        {
            // Sized like the panel, so every position below is in panel coordinates.
            _metWindow = new Window() { Size = parent.Size };
            parent.AddChild(_metWindow);
            var size = _metWindow.Size;


            var mainLabel = new Label(MenuPresets.Font28, "Withdraw consent?")
                { Color = MenuPresets.DarkFontColor };
            mainLabel.SetPosition(size.X / 2f, 15f, WindowHAlign.Center);
            _metWindow.AddChild(mainLabel);

            var label1 = new Label(MenuPresets.Font18, "Please note that if you withdraw your consent, your user license to use the App will cease automatically.")
                { Color = MenuPresets.DarkFontColor, Size = new Vector2(_metWindow.Width - 20, 0), IsMultiline = true };
            label1.SetTextAlignment(HorizontalAlignment.Center, VerticalAlignment.Top);
            label1.SetPosition(size.X / 2f, mainLabel.Bottom + 10f, WindowHAlign.Center);
            _metWindow.AddChild(label1);

            var label2 = new Label(MenuPresets.Font18, "You have currently given your consent to Torralio's disclosure of the advertising ID of your device to advertising network companies for the purpose of serving targeted advertisements in the game based on your personal preferences.")
                { Color = MenuPresets.DarkFontColor, Size = new Vector2(_metWindow.Width - 20, 0), IsMultiline = true };
            // Anchored by its bottom edge at the panel's vertical centre, so the text grows
            // upward; on the 540-high panel it ends at y 270, just above the Privacy button at y
            // 280.
            label2.SetTextAlignment(HorizontalAlignment.Center, VerticalAlignment.Bottom);
            label2.SetPosition(size / 2f, WindowHAlign.Center, WindowVAlign.Bottom);
            _metWindow.AddChild(label2);

            var privacyButton = MenuPresets.CreateBlueButton("Privacy", MenuPresets.Font23, "privacyButton");
            privacyButton.SetPosition(size.X - 30f, size.Y / 2f + 10f, WindowHAlign.Right);
            privacyButton.Clicked += delegate (ButtonBase b) {
                PlatformCommandsService.Instance.OpenUrl(_privacyUrl);
            };
            _metWindow.AddChild(privacyButton);

            var yesButton = MenuPresets.CreateGreenButton("Yes", MenuPresets.Font23, "yesButton");
            yesButton.SetPosition(30f, size.Y - 20f, WindowHAlign.Left, WindowVAlign.Bottom);
            // Confirms withdrawal: reports false and does not raise WindowClosed here.
            yesButton.Clicked += delegate (ButtonBase b) {
                _criteriaMet(false);
            };
            _metWindow.AddChild(yesButton);

            var noButton = MenuPresets.CreateGreenButton("No", MenuPresets.Font23, "yesButton");
            noButton.SetPosition(size.X - 30f, size.Y - 20f, WindowHAlign.Right, WindowVAlign.Bottom);
            // Declines withdrawal: the window-closed event is raised first, then true is reported,
            // because consent stays in place.
            noButton.Clicked += delegate (ButtonBase b) {
                RaiseWindowClosed(this);
                _criteriaMet(true);
            };
            _metWindow.AddChild(noButton);

            var label3 = new Label(MenuPresets.Font18, "Are you sure you want to withdraw your consent?")
                { Color = MenuPresets.DarkFontColor };
            // Bottom-aligned 10 pixels above the No button's Y, so the question sits right above
            // the answer row.
            label3.SetPosition(size.X / 2f, noButton.Y - 10f, WindowHAlign.Center, WindowVAlign.Bottom);
            _metWindow.AddChild(label3);
        }

        private void _CreateNotMetWindow(Window parent)
        {
            _notMetWindow = new Window() { Size = parent.Size };
            parent.AddChild(_notMetWindow);

            var mainLabel = new Label(MenuPresets.Font28, "Privacy")
                { Color = MenuPresets.DarkFontColor};
            mainLabel.SetPosition(_notMetWindow.Width / 2f, 15f, WindowHAlign.Center);
            _notMetWindow.AddChild(mainLabel);

            var label = new Label(MenuPresets.Font23, "I hereby consent to Torralio's disclosure of the advertising ID of my device to advertising network companies (see below) for the purpose of serving targeted advertisements in the game based on my personal preferences.")
                { Color = MenuPresets.DarkFontColor, Size = new Vector2(_notMetWindow.Width - 20, 0) };
            label.SetTextAlignment(HorizontalAlignment.Center, VerticalAlignment.Top);
            label.IsMultiline = true;
            label.SetPosition(_notMetWindow.Width / 2f, mainLabel.Bottom + 10f, WindowHAlign.Center);
            _notMetWindow.AddChild(label);

            _okCheck = new CheckButton("common/shop_check_on", "common/shop_check_on", "common/shop_check", "check");

            var acceptButton = MenuPresets.CreateGreenButton("OK", MenuPresets.Font23, "acceptButton");

            // Start state only; _OnShown sets the check again each time the dialog opens.
            _okCheck.IsChecked = _Met;
            _okCheck.SetPosition(30f, _notMetWindow.Height / 2f, WindowHAlign.Left, WindowVAlign.Center);
            // The OK button is enabled only while the box is ticked, so consent cannot be
            // confirmed without checking it.
            _okCheck.CheckedChanged += delegate {
                acceptButton.IsEnabled = _okCheck.IsChecked;
            };
            _notMetWindow.AddChild(_okCheck);

            var okLabel = new Label(MenuPresets.Font23, "I accept")
                { Color = MenuPresets.DarkFontColor };
            okLabel.SetPosition(_okCheck.Right + 10f, _okCheck.CenterY, WindowHAlign.Left, WindowVAlign.Center);
            _notMetWindow.AddChild(okLabel);
            
            acceptButton.SetPosition(_notMetWindow.Width - 30f, _okCheck.CenterY, WindowHAlign.Right, WindowVAlign.Center);
            // Starts in the same state as the checkbox, matching the rule kept by the
            // CheckedChanged handler above.
            acceptButton.IsEnabled = _Met;
            acceptButton.Clicked += delegate (ButtonBase b) {
                // Gives consent: closes first, then reports true.
                RaiseWindowClosed(this);
                _criteriaMet(true);
            };
            _notMetWindow.AddChild(acceptButton);

            var smallLabel = new Label(MenuPresets.Font18, "By checking off the box above, I understand that I can always withdraw my consent at any time from within Settings in the game, and I can find more information on Torralio's processing of my personal data and the identity of the advertising network companies in Torralio's privacy policy.")
                { Color = MenuPresets.DarkFontColor, Size = new Vector2(_notMetWindow.Width - 20, 0) };
            smallLabel.SetTextAlignment(HorizontalAlignment.Center, VerticalAlignment.Top);
            smallLabel.IsMultiline = true;
            smallLabel.SetPosition(_notMetWindow.Width / 2f, acceptButton.Bottom + 10f, WindowHAlign.Center);
            _notMetWindow.AddChild(smallLabel);

            var privacyButton = MenuPresets.CreateBlueButton("Privacy", MenuPresets.Font23, "privacyButton");
            // Bottom-right corner of the panel, inset 30 from the right and 15 from the bottom.
            privacyButton.SetPosition(_substrateWidth - 30f, _substrateHeight - 15f, WindowHAlign.Right, WindowVAlign.Bottom);
            privacyButton.Clicked += delegate (ButtonBase b) {
                PlatformCommandsService.Instance.OpenUrl(_privacyUrl);
            };
            _notMetWindow.AddChild(privacyButton);
        }

        private void _OnShown(Window window)
        {
            // Read once so that the checkbox and both visibility flags come from the same value.
            var met = _Met;
            _okCheck.IsChecked = met;
            _metWindow.IsVisible = met;
            _notMetWindow.IsVisible = !met;
        }
    }

}

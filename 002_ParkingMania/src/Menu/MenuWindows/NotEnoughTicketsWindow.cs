/*
 * Shows a modal that tells the player how many more tickets are needed. The modal holds one
 * private info image with a multiline, localized message. Callers pass the count through Setup,
 * which only forwards it to that image to fill in the text. When the info image raises Closed, the
 * modal raises its own window-closed event.
 */
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;

namespace ParkingMania.Menu.MenuWindows
{
    public class NotEnoughTicketsWindow : ClosableModalWindow
    {
        private readonly NotEnoughInfo _infoImage;

        public NotEnoughTicketsWindow ()
            : base ("notEnoughTicketsWnd", 0.8f)
        {
            _infoImage = new NotEnoughInfo();
            _infoImage.SetPosition(Size / 2, WindowHAlign.Center, WindowVAlign.Center);
            _infoImage.Closed += _OnInfoImageClosed;
            AddChild(_infoImage);
        }

        /// <summary>
        /// Call this before showing the window, because until then the label only holds a single
        /// space.
        /// </summary>
        public void Setup(int requiredTicketsNum)
        {
            _infoImage.Setup(requiredTicketsNum);
        }

        private void _OnInfoImageClosed()
        {
            RaiseWindowClosed(this);
        }

        private class NotEnoughInfo : InfoImage
        {
            private readonly Label _label;

            public NotEnoughInfo():base("notEnoughInfo")
            {
                // The info image's title is blanked, leaving only the message label visible.
                WindowNameLabel.Text = " ";
                _label = new Label(MenuPresets.Font25, " ");
                _label.Color = MenuPresets.DarkFontColor;
                _label.SetTextAlignment(HorizontalAlignment.Center, VerticalAlignment.Center);
                // Width leaves a 40 px margin on each side. The height starts at zero and the
                // label is set to multiline.
                _label.Size = new Microsoft.Xna.Framework.Vector2(Width - 80, 0);
                _label.SetPosition(Width / 2, Height / 3 + 20, WindowHAlign.Center, WindowVAlign.Top);
                _label.IsMultiline = true;
                AddChild(_label);
            }

            public void Setup(int requiredTicketsNum)
            {
                // The translated text must keep the {0} slot. For example, a count of 3 gives "You
                // need 3 more tickets to purchase the sticker pack" before translation.
                _label.Text = string.Format(GE.LocalizationService.GetTranslation("You need {0} more tickets to purchase the sticker pack"), requiredTicketsNum);
            }
        }
	}
}

/*
 * Base for square info popups on a shared background image, with a black title label at the top
 * and a green OK button at the bottom. Pressing OK or the back key raises Closed. Subclasses set
 * the title text and may assign ShareButtonAction, which adds a share button at the bottom right
 * only when the share service reports that sharing is possible. For menu navigation, OK is the
 * default item, and OK and the share button form one row.
 */
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;
using System;
using ParkingMania.Menu;
using ParkingMania.Services;

namespace ParkingMania.Menu.MenuWindows
{
    public abstract class InfoImage : Image, IGuiMenu, IBackKeyHandler
    {
        private Action _shareButtonAction;

        protected Label WindowNameLabel { get; private set; }

        protected Button ShareButton { get; private set; }

        protected Button OkButton { get; private set; }

        /// <summary>
        /// Starts as an empty delegate, so Closed() can be invoked without subscribers.
        /// </summary>
        public event Action Closed = delegate() { };

        public InfoImage(string name)
            : base("common/bg_square_1", name)
        {
            WindowNameLabel = new Label("supafont_28.fnt", "wndName");
            WindowNameLabel.SetPosition(Width / 2, 20, WindowHAlign.Middle, WindowVAlign.Top);
            WindowNameLabel.SetTextAlignment(HorizontalAlignment.Middle, VerticalAlignment.Top);
            WindowNameLabel.Color = Color.Black;
            AddChild(WindowNameLabel);

            OkButton = new Button("common/menu_button_green_bg_off", "common/menu_button_green_bg_on", "OK", "supafont_28.fnt", "okBtn");
            OkButton.SetPosition(Width / 2, Height - 15, WindowHAlign.Middle, WindowVAlign.Bottom);
            OkButton.Clicked += _OkButtonClicked;
            AddChild(OkButton);
        }

        protected Action ShareButtonAction
        {
            set
            {
                // When sharing is unavailable the action is discarded and ShareButton stays null.
                if (ShareService.Instance.CanShare)
                {
                    _shareButtonAction = value;
                    ShareButton = new SmallButton("bragBtn", "common/icon_share");
                    ShareButton.SetPosition(Width - 15, Height - 15, WindowHAlign.Right, WindowVAlign.Bottom);
                    // Clicks on the share button run the action stored above.
                    ShareButton.Clicked += _OnShareButtonClicked;
                    AddChild(ShareButton);
                }
            }
        }

        private void _OkButtonClicked(Window window)
        {
            Closed();
        }

        private void _OnShareButtonClicked(Window window)
        {
            _shareButtonAction();
        }

        #region IGuiMenu implementation

        Window IGuiMenuBase.GuiMenuItem
        {
            get { return OkButton; }
        }

        Window[][] IGuiMenu.GuiMenuItems
        {
            get
            {
                return new Window[][]
                {
                    new Button[] { OkButton, ShareButton }
                };
            }
        }

        #endregion

        #region IBackKeyHandler implementation
        bool IBackKeyHandler.OnBackKeyPressed()
        {
            // The back key clicks OK, so it follows the same path and raises Closed.
            OkButton.Click();
            return true;
        }
        #endregion
    }
}

/*
 * Top bar that shows the player's total star count and an options button, which opens a reused
 * options window as a modal. The star total is read once in the constructor, so the label keeps
 * that value until a new plate is built. Dispose releases the options window that the plate owns.
 */
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;
using ParkingMania.Services.GameContent;
using System;

namespace ParkingMania.Menu.MenuWindows
{
    public class HudInfoPlate : Window, IDisposable
    {
        private readonly OptionsMenuWindow _optionsWindow;

        public HudInfoPlate()
        {
            Size = MenuPresets.HudInfoSize;

            // A black rectangle covering the whole plate; alpha 0 keeps it invisible.
            var bg = new UiRectangle { Color = Color.Black, Alpha = 0f, Size = Size };
            bg.SetPosition(Size/2, WindowHAlign.Center, WindowVAlign.Center);
            AddChild(bg);

            var panel = new Image("menu/panel_stars");
            panel.SetPosition(Width - 119, Size.Y / 2, WindowHAlign.Right, WindowVAlign.Center);
            AddChild(panel);

            var label = new Label(MenuPresets.Font28, LevelService.Instance.GetTotalStars().ToString()) { Color = MenuPresets.StarsCountFontColor };
            label.SetPosition(panel.Width - 42, panel.Height / 2 - 2, WindowHAlign.Center, WindowVAlign.Center);
            label.SetTextAlignment(HorizontalAlignment.Left, VerticalAlignment.Center);
            panel.AddChild(label);


            // One options window serves the plate's whole lifetime and is shown again on each
            // click; its Closed event hides the modal.
            _optionsWindow = new OptionsMenuWindow();
            _optionsWindow.Closed += w => GE.UiSystem.HideModal(_optionsWindow);

            var optionsButton = new Button {NormalImage = GE.AtlasManager["menu/but_options"]};
            optionsButton.SetPosition(Width - 28, Size.Y / 2 + 5, WindowHAlign.Right, WindowVAlign.Center);
            optionsButton.Clicked += delegate { GE.UiSystem.ShowModal(_optionsWindow); };
            AddChild(optionsButton);
        }

        public void Dispose()
        {
            _optionsWindow.Dispose();
        }
    }
}

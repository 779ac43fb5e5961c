/*
 * Explains the golden car on the level-of-the-day screen with an overlay. The overlay draws the
 * car icon at the position it is given, points the help arrow at it, and shows three centred lines
 * of text. Dismissal is held back at first. The help button stays disabled and "Tap to continue"
 * stays hidden until 2.5 s after the first time the window is shown. After that delay the button,
 * stretched over the whole menu, becomes tappable.
 */
using System;
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;
using ParkingMania.Services.Data;

namespace ParkingMania.Menu.MenuWindows
{
    public class GoldenCarHelpWindow : UIHelpWindow
    {
        private const float WAITING_TIME_MS = 2500f;
        private Label _tapToContinue;

        public GoldenCarHelpWindow(Vector2 goldenCarPos) : base("goldenCarHelpWnd")
        {
            Image goldenCar = new Image("game_common/menu_car_gold_icon", "goldenCar");
            goldenCar.Position = goldenCarPos;
            AddChild(goldenCar);
            
            // _helpButton is inherited from UIHelpWindow. It starts with the car icon's position
            // and size and is kept disabled.
            _helpButton = new Button();
            _helpButton.Position = goldenCarPos;
            _helpButton.Size = goldenCar.Size;
            _helpButton.IsEnabled = false;
            AddChild(_helpButton);
            // Init runs while the button still matches the car icon's bounds. Only afterwards is
            // the button stretched across the full menu, so a tap anywhere can dismiss the overlay
            // once it is enabled.
            base.Init(ArrowAlign.Bottom);

            _helpButton.Size = PlatformPreferences.MenuSize;
            _helpButton.Position = Vector2.Zero;
            
            Label label1 = new Label("supafont_28.fnt", "Level of the day features the golden car.");
            label1.IsMultiline = true;
            label1.Size = new Vector2(760, 0);
            label1.SetTextAlignment(HorizontalAlignment.Center, VerticalAlignment.Bottom);
            // The three labels are stacked around the vertical centre. The first is
            // bottom-anchored above the centre, the second is centred on it, and the third is
            // top-anchored one label1 height below the centre.
            label1.SetPosition(Width / 2, Height / 2 - label1.Height, WindowHAlign.Center, WindowVAlign.Bottom);
            AddChild(label1);

            Label label2 = new Label("supafont_28.fnt", "Drive freely without fear of losing the final car life.");
            label2.IsMultiline = true;
            label2.Size = new Vector2(760, 0);
            label2.SetTextAlignment(HorizontalAlignment.Center, VerticalAlignment.Center);
            label2.SetPosition(Width / 2, Height / 2, WindowHAlign.Center, WindowVAlign.Center);
            AddChild(label2);

            Label label3 = new Label("supafont_28.fnt", "You can buy a golden car in the shop to use it on other levels too.");
            label3.IsMultiline = true;
            label3.Size = new Vector2(760, 0);
            label3.SetTextAlignment(HorizontalAlignment.Center, VerticalAlignment.Top);
            label3.SetPosition(Width / 2, Height / 2 + label1.Height, WindowHAlign.Center, WindowVAlign.Top);
            AddChild(label3);

            _tapToContinue = new Label("supafont_28.fnt", "Tap to continue");
            _tapToContinue.IsMultiline = true;
            _tapToContinue.Size = new Vector2(760, 0);
            _tapToContinue.SetTextAlignment(HorizontalAlignment.Center, VerticalAlignment.Center);
            _tapToContinue.SetPosition(Width / 2, Height - 20, WindowHAlign.Center, WindowVAlign.Bottom);
            _tapToContinue.IsVisible = false;
            AddChild(_tapToContinue);

            Shown += _OnShown;
        }

        private void _OnShown(Window window)
        {
            GE.SchedulerService.CallAfter(TimeSpan.FromMilliseconds(WAITING_TIME_MS), _EnableTapToContinue);
        }

        private void _EnableTapToContinue()
        {
            // Unsubscribing means only the first show schedules the enable. Later shows find the
            // button already enabled.
            Shown -= _OnShown;
            _helpButton.IsEnabled = true;
            _tapToContinue.IsVisible = true;
        }
    }
}

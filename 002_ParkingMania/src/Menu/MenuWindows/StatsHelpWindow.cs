/*
 * Builds a help overlay that shows a progress button at the given position and sets up a
 * bottom-aligned arrow through Init. A centred, wrapping label tells the player to press that
 * button to see parking statistics.
 */
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;
using Ixrivan.Engine;

namespace ParkingMania.Menu.MenuWindows
{
    public class StatsHelpWindow : UIHelpWindow
    {
        public StatsHelpWindow(Vector2 btnPos)
            : base("statsHelpWnd")
        {
            _helpButton = new LevelsProgressButton();
            // btnPos is assigned directly as the button's position, with no alignment adjustment.
            _helpButton.Position = btnPos;
            AddChild(_helpButton);

            Init(ArrowAlign.Bottom);

            var label = new Label("supafont_28.fnt", "Click the button above to see your parking statistics.");
            label.IsMultiline = true;
            // The label is 100 narrower than the window, leaving 50 on each side.
            label.Size = new Vector2(Width - 100, 0);
            label.SetTextAlignment(HorizontalAlignment.Center, VerticalAlignment.Center);
            label.SetPosition(Width / 2, Height / 2, WindowHAlign.Center, WindowVAlign.Center);
            AddChild(label);
        }
    }
}

/*
 * Shows a help overlay that points at the rank button, placing a copy of that button at the
 * caller's position. Two wrapped labels above and below the window's centre explain what medals do
 * and prompt the player to press the button.
 */
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;

namespace ParkingMania.Menu.MenuWindows
{
    public class RankHelpMenu : UIHelpWindow
    {
        public RankHelpMenu(Vector2 rankBtnPos)
            : base("rankHelpWindow")
        {
            // The inherited _helpButton is set to a RankButton at the given screen position and
            // added as a child before Init(ArrowAlign.Bottom) is called.
            _helpButton = new RankButton();
            _helpButton.Position = rankBtnPos;
            AddChild(_helpButton);
            Init(ArrowAlign.Bottom);

            var medalInfo = new Label("supafont_28.fnt", "Earn medals to get new ranks.");
            medalInfo.IsMultiline = true;
            medalInfo.Size = new Vector2(Width - 100, 0);
            medalInfo.SetTextAlignment(HorizontalAlignment.Center, VerticalAlignment.Bottom);
            // This label is bottom-aligned and ends 15 pixels above the centre, while the next one
            // is top-aligned and starts 15 pixels below it. This leaves a 30-pixel gap between the
            // two texts whatever their line counts.
            medalInfo.SetPosition(Width / 2, Height / 2 - 15, WindowHAlign.Center, WindowVAlign.Center);
            AddChild(medalInfo);

            var clickInfo = new Label("supafont_28.fnt", "Click the button above to see your rank information.");
            clickInfo.IsMultiline = true;
            clickInfo.Size = new Vector2(Width - 100, 0);
            clickInfo.SetTextAlignment(HorizontalAlignment.Center, VerticalAlignment.Top);
            clickInfo.SetPosition(Width / 2, Height / 2 + 15, WindowHAlign.Center, WindowVAlign.Center);
            AddChild(clickInfo);
        }

    }
}

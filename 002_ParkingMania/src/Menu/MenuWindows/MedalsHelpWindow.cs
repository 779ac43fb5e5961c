/*
 * Shows a help popup that explains how to earn a medal, with a tilted medal stamp above a wrapped
 * line of black explanatory text. The stamp is placed first and the text is positioned relative to
 * it, so the text moves if the stamp's position or scale changes.
 */
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;

namespace ParkingMania.Menu.MenuWindows
{
    class MedalsHelpWindow : InfoImage
    {
        public MedalsHelpWindow()
            : base("medalsHelp")
        {
            // The title is set to a single space rather than left empty, and the stamp below is
            // placed relative to the bottom of this label.
            WindowNameLabel.Text = " ";

            var medalImg = new Ixrivan.Engine.Gui.Element.Image("common/level_complete/best", "stamp");
            medalImg.RenderNode.Rotation = -0.17453294f;
            medalImg.RenderNode.Scale = 0.8f;
            // The stamp is centred horizontally and starts 25 pixels above the title label's
            // bottom edge.
            medalImg.SetPosition(Width / 2, WindowNameLabel.Bottom - 25, WindowHAlign.Center, WindowVAlign.Top);
            AddChild(medalImg);

            var label = new Label("supafont_25.fnt", "Completing level with all coins collected and 5+ lives left will give you a medal.");
            label.Color = Color.Black;
            label.IsMultiline = true;
            // A width of Width - 30 with zero height lets the multiline label wrap within the
            // window and leaves about 15 pixels of margin on each side.
            label.Size = new Vector2(Width - 30, 0);
            label.SetPosition(Width / 2, medalImg.Bottom + 15, WindowHAlign.Center, WindowVAlign.Top);
            label.SetTextAlignment(HorizontalAlignment.Center, VerticalAlignment.Top);
            AddChild(label);
        }

    }
}

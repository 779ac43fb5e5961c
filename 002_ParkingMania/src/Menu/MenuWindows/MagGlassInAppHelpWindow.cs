/*
 * Shows a help panel for the magnifying glass: a title, the shop icon centred below it, and a
 * centred black text saying it is bought in the shop to find coins not yet collected in levels.
 */
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;
using Ixrivan.Engine;
using Microsoft.Xna.Framework.Graphics;

namespace ParkingMania.Menu.MenuWindows
{
    class MagGlassInAppHelpWindow : InfoImage
    {
        public MagGlassInAppHelpWindow() : base("magGlassInAppHelp")
        {
            WindowNameLabel.Text = "Magnifying glass";

            var image = new Image("common/shop_icon_search", "glass");
            image.SetPosition(Width / 2, WindowNameLabel.Bottom, WindowHAlign.Center, WindowVAlign.Top);
            AddChild(image);

            // Width is 30 px narrower than the panel, and height 0 with multiline so the text
            // wraps within that width.
            var label = new Label("supafont_25.fnt", "You can purchase a magnifying glass in shop to search the levels for non-collected coins.")
            {
                Color = Color.Black,
                Size = new Vector2(Width - 30, 0),
                IsMultiline = true
            };
            label.SetTextAlignment(Ixrivan.Engine.Gui.HorizontalAlignment.Center, Ixrivan.Engine.Gui.VerticalAlignment.Top);
            label.SetPosition(Width / 2, image.Bottom + 8, WindowHAlign.Center, WindowVAlign.Top);
            AddChild(label);
        }
    }
}

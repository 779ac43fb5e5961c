/*
 * Builds the popup for one unlocked achievement on the InfoImage card. It sets the title bar to
 * "Achievement", puts the achievement image at a quarter of the card's width, and places the title
 * and the wrapping result text to the image's right. Each element is positioned from the edges of
 * the one placed before it.
 */
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;
using ParkingMania.Menu;
using ParkingMania.Services.GameContent;
namespace ParkingMania.Menu.MenuWindows
{
    class AchievementUnlockedWindow : InfoImage
    {
        public AchievementUnlockedWindow(Achievement ach)
            : base("achWnd" + ach.Name)
        {
            WindowNameLabel.Text = "Achievement";

            Image achImage = new Image(ach.ImageName, "achImage");
            achImage.SetPosition(Width / 4, Height * 3 / 7, WindowHAlign.Middle, WindowVAlign.Middle);
            AddChild(achImage);

            Label achTitle = new Label("supafont_25.fnt", ach.Title);
            achTitle.SetPosition(achImage.Right + 15, achImage.Y, WindowHAlign.Left, WindowVAlign.Top);
            achTitle.Color = Color.Black;
            AddChild(achTitle);

            Label achText = new Label("supafont_20.fnt", ach.Result);
            achText.IsMultiline = true;
            achText.SetPosition(achTitle.X, achTitle.Bottom, WindowHAlign.Left, WindowVAlign.Top);
            // The width runs from the text's left edge to 10 units short of the card's right edge,
            // so the multiline result wraps inside the card.
            achText.Width = Width - achText.X - 10;
            achText.Color = Color.Black;
            AddChild(achText);
        }
    }
}

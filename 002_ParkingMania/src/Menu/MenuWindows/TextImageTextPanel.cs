/*
 * Lays out a single 32-unit-high row of left label, image and right label, each spaced by offset.
 * The labels and the image are exposed for later changes. The width is worked out only after the
 * children exist, from their rendered sizes.
 */
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;

namespace ParkingMania.Menu.MenuWindows
{
	public class TextImageTextPanel : Window
	{
		public Label TextLeft { get; }
		public Label TextRight { get; }
		public Image Image { get; }

		public TextImageTextPanel(string textLeft, string image, string textRight, string font, float imageScale = 1f, float offset = 16f)
		{
			// A temporary size, so Height / 2 gives 16 for vertical centring before the real width
			// is known.
			Size = new Vector2(1f, 32f);

			TextLeft = new Label(font, textLeft);
			TextLeft.SetPosition(0f, Height / 2f, WindowHAlign.LEFT, WindowVAlign.CENTER);
			TextLeft.SetTextAlignment(HorizontalAlignment.LEFT, VerticalAlignment.CENTER);
			AddChild(TextLeft);

			Image = new Image(image, "") { Scale = imageScale };
			Image.SetPosition(TextLeft.Right + offset, Height / 2f, WindowHAlign.LEFT, WindowVAlign.CENTER);
			AddChild(Image);

			TextRight = new Label(font, textRight);
			TextRight.SetTextAlignment(HorizontalAlignment.LEFT, VerticalAlignment.CENTER);
			TextRight.SetPosition(Image.Right + offset, Height / 2f, WindowHAlign.LEFT, WindowVAlign.CENTER);
			AddChild(TextRight);

			// Final width is the three rendered widths plus two gaps, for example 50 + 32 + 40 + 2
			// × 16 = 154.
			Size = new Vector2(TextLeft.RenderNode.Width + Image.RenderNode.Width + TextRight.RenderNode.Width + offset * 2f, 32f);
		}
	}
}

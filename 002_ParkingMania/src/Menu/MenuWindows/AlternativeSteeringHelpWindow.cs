/*
 * A help popup for alternative steering. It blanks the caption, shows the drag and steering icons
 * at 70% scale, and sets two black, centred, multiline hints beneath them. Every position is
 * derived from an element built before it, so the build order matters.
 */
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;

namespace ParkingMania.Menu.MenuWindows
{
	class AlternativeSteeringHelpWindow : InfoImage
	{
		public AlternativeSteeringHelpWindow() : base("alternativeSteerHelp")
		{
			WindowNameLabel.Text = " ";
			var accelImage = new Image("common/menu_button_icon_drag", "accel");
			accelImage.RenderNode.Scale = 0.7f;
			// The icons are centred at a quarter and three quarters of the width, each pulled 15
			// units toward the middle, and start 40 above the caption's bottom. For example, a
			// Width of 600 puts them at x = 165 and x = 435.
			accelImage.SetPosition(Width / 4 + 15, WindowNameLabel.Bottom - 40, Ixrivan.Engine.Gui.WindowHAlign.Center);
			AddChild(accelImage);

			var gyroscopeImage = new Image("common/menu_button_icon_steering", "accel");
			gyroscopeImage.RenderNode.Scale = 0.7f;
			gyroscopeImage.SetPosition(Width * 3 / 4 - 15, WindowNameLabel.Bottom - 40, Ixrivan.Engine.Gui.WindowHAlign.Center);
			AddChild(gyroscopeImage);

			var label = new Label("supafont_25.fnt", "Also you can steer by dragging or rotating wheel.");
			label.Color = Color.Black;
			label.IsMultiline = true;
			label.Size = new Vector2(Width - 30, 0);
			label.SetPosition(Width / 2, accelImage.Bottom, Ixrivan.Engine.Gui.WindowHAlign.Center);
			label.SetTextAlignment(Ixrivan.Engine.Gui.HorizontalAlignment.Center, Ixrivan.Engine.Gui.VerticalAlignment.Top);
			AddChild(label);

			var label2 = new Label("supafont_25.fnt", "To change controls go to Settings.");
			label2.Color = Color.Black;
			label2.IsMultiline = true;
			label2.Size = new Vector2(Width - 30, 0);
			// The second hint is placed from the first label's Bottom.
			label2.SetPosition(Width / 2, label.Bottom + 30, Ixrivan.Engine.Gui.WindowHAlign.Center);
			label2.SetTextAlignment(Ixrivan.Engine.Gui.HorizontalAlignment.Center, Ixrivan.Engine.Gui.VerticalAlignment.Top);
			AddChild(label2);
		}
	}
}

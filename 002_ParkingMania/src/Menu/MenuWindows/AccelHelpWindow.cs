/*
 * Builds a help panel that stacks an accelerometer icon and two centred black text lines below the
 * window title, which is set to a single space. Each element is placed from the bottom of the one
 * above it, so they must be created and positioned in this order.
 */
using Ixrivan.Engine;
using Ixrivan.Engine.Animation;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;

using Microsoft.Xna.Framework;

namespace ParkingMania.Menu.MenuWindows
{
	internal class AccelHelpWindow : InfoImage
	{

		public AccelHelpWindow()
			: base("accelHelp")
		{
			WindowNameLabel.Text = " ";

			var theAccel = new Image("common/menu_button_icon_accel", "accel");
			// The icon is centred horizontally, with its top 8 units above the title label's
			// bottom edge.
			theAccel.SetPosition(Width / 2, WindowNameLabel.Bottom - 8, WindowHAlign.Center, WindowVAlign.Top);
			AddChild(theAccel);

			var theFirst = new Label("supafont_25.fnt", "Tilt the phone to steer.");
			theFirst.IsMultiline = true;
			// The width leaves a 15-unit margin on each side of the centred, multiline label.
			theFirst.Size = new Vector2(Width - 30, 0);
			theFirst.Color = Color.Black;
			theFirst.SetPosition(Width / 2, theAccel.Bottom + 8, WindowHAlign.Center, WindowVAlign.Top);
			theFirst.SetTextAlignment(HorizontalAlignment.Center, VerticalAlignment.Top);
			AddChild(theFirst);

			var theSecond = new Label("supafont_25.fnt", "Drag the pedal to accelerate the car.");
			theSecond.IsMultiline = true;
			theSecond.Size = new Vector2(Width - 30, 0);
			theSecond.Color = Color.Black;
			// This uses theFirst.Bottom, so theFirst must already have its size and position.
			theSecond.SetPosition(Width / 2, theFirst.Bottom, WindowHAlign.Center, WindowVAlign.Top);
			theSecond.SetTextAlignment(HorizontalAlignment.Center, VerticalAlignment.Top);
			AddChild(theSecond);
		}



	}
}

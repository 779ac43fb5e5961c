/*
 * A radio option for the controls menu that stacks an image above a wrapped, centred caption and
 * spaces the two evenly inside the button.
 */
using Microsoft.Xna.Framework;
using Engine = Ixrivan.Engine;

namespace ParkingMania.Menu.MenuWindows
{
	class ControlsRadioButton : Engine.Gui.Element.RadioButton
	{
		public ControlsRadioButton(string imageName, string text) : base("menu/panel_controls_off", "menu/panel_controls_on", "menu/panel_controls_on", null)
		{
			var img = new Engine.Gui.Element.Image(imageName, "image");
			img.SetX(Width / 2f, Engine.Gui.WindowHAlign.Center);
			AddChild(img);

			var label = new Engine.Gui.Element.Label("supafont_23.fnt", text);
			label.IsMultiline = true;
			label.Size = new Vector2(Width - 10f, 0f);
			label.SetTextAlignment(Engine.Gui.HorizontalAlignment.Center, Engine.Gui.VerticalAlignment.Center);
			label.SetX(Width / 2f, Engine.Gui.WindowHAlign.Center);
			label.Color = Color.Black;
			AddChild(label);

			// Splits the leftover height into three equal gaps: above the image, between the image
			// and the label, and below the label. For example, height 200, image 80 and label 40
			// give gaps of about 26.7.
			var yDistBetweenElems = (Height - img.Height - label.Height) / 3f;
			img.Y = yDistBetweenElems;
			label.Y = img.Bottom + yDistBetweenElems;
		}
	}
}

/*
 * Image button that draws one extra picture centred over its normal and pressed images.
 */
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;

namespace ParkingMania.Menu.MenuWindows
{
    public class ButtonWithImage : Button
    {
        public ButtonWithImage(string image, string normalImage, string pressedImage, string name = "") : base(normalImage, pressedImage, name)
        {
            Image ic = new Image(image, "image");
            // Size is read here, so the picture is centred on the size the base constructor set.
            ic.SetPosition(Size / 2, WindowHAlign.CENTER, WindowVAlign.CENTER);
            AddChild(ic);
        }
    }
}

/*
 * Sliced button that uses the shared preset texture and slice offset, with one picture centred on
 * it. The caller chooses only the colours, size and picture.
 */
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;

namespace ParkingMania.Menu.MenuWindows
{
    public class SlicedButtonWithImage : SlicedButton
    {
        #region constructor
        public SlicedButtonWithImage(string image, Microsoft.Xna.Framework.Color normalColor, Microsoft.Xna.Framework.Color pressedColor, Microsoft.Xna.Framework.Vector2 size, string name = "") : base(MenuPresets.SlicedButtonName, normalColor, pressedColor, size, MenuPresets.SlicedButtonOffset, name)
        {
            Image ic = new Image(image, "image");
            ic.SetPosition(Size/2, WindowHAlign.CENTER, WindowVAlign.CENTER);
            AddChild(ic);
        }
        #endregion
    }
    
}

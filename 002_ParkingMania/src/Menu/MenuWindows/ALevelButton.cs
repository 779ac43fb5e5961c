/*
 * Base class for level-selection buttons: it keeps a level and a callback, and each click on the
 * sliced button passes that level to the callback.
 */
using Ixrivan.Engine.Gui.Element;
using ParkingMania.Services.GameContent;
using System;

namespace ParkingMania.Menu.MenuWindows
{
    public abstract class ALevelButton : SlicedButton, IDisposable
    {
        private ALevel _level;
        private LevelClicked _clicked;

        #region constructor
        protected ALevelButton(ALevel level, LevelClicked clicked, string image, Microsoft.Xna.Framework.Color normalColor, Microsoft.Xna.Framework.Color pressedColor, Microsoft.Xna.Framework.Vector2 size, Ixrivan.Engine.Services.Render2D.Nodes.SliceOffset offset, string name = "") : base(image, normalColor, pressedColor, size, offset, name)
        {
            _level = level;
            _clicked = clicked;
            // The handler reads the callback field when the click fires. After Dispose clears the
            // field, the null-conditional call makes further clicks do nothing.
            Clicked += (currentButton) => { _clicked?.Invoke(_level); };
        }
        #endregion

        public void Dispose()
        {
            _level = null;
            _clicked = null;
        }
    }
}

/*
 * Builds a help window for the magnifying glass. It places a search button at the given position,
 * points the help arrow left or right depending on whether controls are flipped, and stacks two
 * explanatory labels around the window's vertical centre.
 */
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;
using ParkingMania.Services.Data;

namespace ParkingMania.Menu.MenuWindows
{
    public class MagnifyingGlassHelpMenu : UIHelpWindow
    {
        //--------------------------------------------------------------------------
        public MagnifyingGlassHelpMenu(Vector2 magGlassPos) :
            base("magGlassHelpWnd")
        {
            //---
            _helpButton = new Button("game_common/button_search", "game_common/button_search");
            // magGlassPos is applied unchanged as the button position.
            _helpButton.Position = magGlassPos;
            AddChild(_helpButton);

            //---
            Init(DataService.Instance.Preferences.ControlsFlipped ? ArrowAlign.Left : ArrowAlign.Right);
            var info1 = new Label(MenuPresets.Font28, "When playing the level of the day you can use the magnifying glass to search for non-collected coins on the level.");
            info1.IsMultiline = true;
            info1.Size = new Vector2(760, 0);
            info1.SetTextAlignment(HorizontalAlignment.Center, VerticalAlignment.Bottom);
            // The first label hangs upward from 15 px above centre. The second label starts 15 px
            // below centre, so the two blocks keep a 30 px gap however many lines each wraps to.
            info1.SetPosition(Width / 2.0f, Height / 2.0f - 15, WindowHAlign.Center, WindowVAlign.Bottom);
            AddChild(info1);

            var info2 = new Label(MenuPresets.Font28, "You can purchase the permanent magnifying glass in shop to use it on other levels too.");
            info2.IsMultiline = true;
            info2.Size = new Vector2(760, 0);
            info2.SetTextAlignment(HorizontalAlignment.Center, VerticalAlignment.Top);
            // The top anchor lets extra wrapped lines grow downward, away from the first label.
            info2.SetPosition(Width / 2.0f, Height / 2.0f + 15, WindowHAlign.Center, WindowVAlign.Top);
            AddChild(info2);
        }
    }
}

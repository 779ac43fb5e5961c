/*
 * Builds a help window for the magnifying glass. It puts a search button at the given screen
 * position, and the help arrow points left or right depending on whether the player's controls are
 * flipped. Two wrapped 760-pixel labels are placed around the window's vertical centre. The first
 * ends 15 pixels above the centre and the second begins 15 pixels below it, so each grows away
 * from the centre as it wraps.
 */
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;
using ParkingMania.Services.Data;
using ParkingMania.Services.GameContent;

namespace ParkingMania.Menu.MenuWindows
{
	public class MagnifyingHelpMenu : UIHelpWindow {

		public MagnifyingHelpMenu(Vector2 magGlassPos) : base("magGlassHelpWnd") {
			_helpButton = new Button("game/button_search", "game/button_search");
			_helpButton.Position = magGlassPos;
			AddChild(_helpButton);
			// Init runs after the button is added, and the arrow side comes from the
			// controls-flipped preference.
			Init(DataService.Instance.Preferences.ControlsFlipped?ArrowAlign.Right: ArrowAlign.Left); 

            var helpLabel = new Label("supafont_28.fnt", "When playing the level of the day you can use the magnifying glass to search for non-collected coins on the level.");
			helpLabel.IsMultiline = true;
			helpLabel.Size = new Vector2(760, 0);
			helpLabel.SetTextAlignment(HorizontalAlignment.Center, VerticalAlignment.Bottom);
            // Bottom alignment here, with top alignment on the second label, keeps a fixed
            // 30-pixel gap between the two, however many lines each wraps to.
            helpLabel.SetPosition(Width / 2, Height / 2 - 15, WindowHAlign.Center, WindowVAlign.Bottom);
			AddChild(helpLabel);

            var helpLabel2 = new Label("supafont_28.fnt", "You can purchase the permanent magnifying glass in shop to use it on other levels too.");
			helpLabel2.IsMultiline = true;
			helpLabel2.Size = new Vector2(760, 0);
			helpLabel2.SetTextAlignment(HorizontalAlignment.Center, VerticalAlignment.Top);
            helpLabel2.SetPosition(Width / 2, Height / 2 + 15, WindowHAlign.Center, WindowVAlign.Top);
			AddChild(helpLabel2);
		}
	}
}

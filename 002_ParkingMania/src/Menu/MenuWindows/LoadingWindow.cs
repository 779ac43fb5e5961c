/*
 * Fills the whole menu area with a black overlay at 0.8 alpha and puts a "Loading..." label at its
 * centre.
 */
using Ixrivan.Engine;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;

namespace ParkingMania.Menu.MenuWindows
{
    public class LoadingWindow:UiRectangle
    {
        public LoadingWindow ()
        {
            Name = "loadingWnd";
            Size = PlatformPreferences.MenuSize;
			Color = Color.Black;
			Alpha = 0.8f;

            var loadLabel = new Label (MenuPresets.Font28, "Loading...");
			// The label is anchored at its own centre point, which is half of the overlay's size.
			loadLabel.SetPosition (this.Size / 2, Ixrivan.Engine.Gui.WindowHAlign.Center, Ixrivan.Engine.Gui.WindowVAlign.Center);
            AddChild(loadLabel);
		}
    }
}

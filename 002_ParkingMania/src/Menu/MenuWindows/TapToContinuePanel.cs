/*
 * Full-menu touch area that raises Tapped and marks the touch handled when a touch is released on
 * it; other touch states are ignored.
 */
using System;
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Services.Input;

namespace ParkingMania.Menu.MenuWindows
{
	public class TapToContinuePanel : Window
	{
		public event Action Tapped = delegate { };

		public TapToContinuePanel()
		{
			Size = PlatformPreferences.MenuSize;

			TouchEvent += (Window s, Touch t) =>
			{
				if (t.State == TouchState.Released)
				{
					t.IsHandled = true;
					Tapped();
				}
			};
		}
	}
}

/*
 * Full-menu black overlay with alpha 0.8 by default; a centred TapToContinuePanel inside it turns
 * each released tap into Clicked.
 */
using System;
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework.Graphics;

namespace ParkingMania.Menu.MenuWindows
{
	public sealed class BackPanel : UiRectangle
	{
		public event Action Clicked = delegate { };

		public BackPanel(float alpha = 0.8f)
		{
			Size = PlatformPreferences.MenuSize;
			Color = Microsoft.Xna.Framework.Color.Black;
			Alpha = alpha;

			var tapToContinuePanel = new TapToContinuePanel();
			tapToContinuePanel.SetPosition(Size / 2.0f, WindowHAlign.Center, WindowVAlign.Center);
			// The panel itself is not kept in a field, so Clicked is the only way callers can
			// react to the tap.
			tapToContinuePanel.Tapped += () => Clicked();
			AddChild(tapToContinuePanel);
		}
	}
}

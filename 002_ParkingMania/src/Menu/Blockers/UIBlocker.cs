/*
 * Blocks the menu by showing an empty, menu-sized modal window on Block and hiding it on Unblock,
 * keeping no state of its own.
 */
using System;
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;

namespace ParkingMania.Menu.Blockers
{
	internal class UIBlocker : IBlocker
	{
		private readonly Window _blockerWindow;

		public UIBlocker()
		{
			_blockerWindow = new Window {Size = PlatformPreferences.MenuSize};
		}

		#region Blocker implementation

		public override void Block()
		{
			GE.UiSystem.ShowModal(_blockerWindow, false);
		}

		public override void Unblock()
		{
			GE.UiSystem.HideModal(_blockerWindow);
		}

		#endregion
	}
}

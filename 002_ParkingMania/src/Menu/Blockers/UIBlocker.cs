using System;
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;

namespace ParkingMania.Menu.Blockers
{
	/// <summary>
	/// Blocks input with an empty modal window covering the whole menu; BlockRemovedManually is
	/// never raised here.
	/// </summary>
	internal class UIBlocker : IBlocker
	{
		public event Action BlockRemovedManually;

		private readonly Window _blockerWindow;

		public UIBlocker()
		{
			_blockerWindow = new Window {Size = PlatformPreferences.MenuSize};
		}

		#region Blocker implementation

		public void Block()
		{
			// No guard against being shown twice, unlike InAppUiBlocker.
			GE.UiSystem.ShowModal(_blockerWindow, false);
		}

		public void Unblock()
		{
			GE.UiSystem.HideModal(_blockerWindow);
		}

		#endregion
	}
}

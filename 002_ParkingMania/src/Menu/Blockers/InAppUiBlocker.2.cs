/*
 * Blocks the menu with a modal window that the player can dismiss. Block shows the window and
 * records the time. Clicks in the first three seconds are ignored, and later ones call
 * RaiseBlockRemovedManually. Unblock hides the window, and the back key goes through the same
 * click path.
 */
using System;
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using ParkingMania.Menu.MenuWindows;

namespace ParkingMania.Menu.Blockers
{
	internal class InAppUiBlocker : IBlocker, IBackKeyHandler
	{
		private static readonly TimeSpan MinWaitingTime = TimeSpan.FromSeconds(3);

		private readonly Button _blockerWindow;

		private DateTime _start;
		private bool _isBlocked;

		public InAppUiBlocker()
		{
			_isBlocked = false;
			_blockerWindow = new InAppUIBlockerWindow();
			_blockerWindow.Clicked += _OnBlockerWindowClicked;
		}

		#region Blocker implementation

		public override void Block()
		{
			// A repeated Block call keeps the first start time and shows the window only once.
			if (_isBlocked)
			{
				return;
			}
			_start = DateTime.Now;

			_isBlocked = true;
			GE.UiSystem.ShowModal(_blockerWindow, true);
		}

		public override void Unblock()
		{
			if (_isBlocked)
			{
				_HideBlockerWindow();
			}
		}

		#endregion

		#region private

		private bool _CanClick()
		{
			return DateTime.Now - _start >= MinWaitingTime;
		}

		private void _OnBlockerWindowClicked(ButtonBase button)
		{
			// The click never hides the window; only Unblock does that.
			if (_CanClick())
			{
				RaiseBlockRemovedManually();
			}
		}

		private void _HideBlockerWindow()
		{
			_isBlocked = false;
			GE.UiSystem.HideModal(_blockerWindow);
		}

		#endregion

		#region WindowsBackKeyPressEmul

		bool IBackKeyHandler.OnBackKeyPressed()
		{
			_blockerWindow.Click();
			return true;
		}

		#endregion
	}
}

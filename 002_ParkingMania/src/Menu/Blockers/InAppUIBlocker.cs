/*
 * Shows a full-screen modal blocker and lets the user dismiss it by tap or back key, but only
 * after a minimum wait. Block records the start time and shows the modal. A click at least three
 * seconds later raises the manual-removal notification. Unblock hides the window.
 */
using System;
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using ParkingMania.Menu.MenuWindows;
using Ixrivan.Engine.Gui.Element;

namespace ParkingMania.Menu.Blockers
{
	class InAppUIBlocker : IBlocker, IGuiMenu, IBackKeyHandler
	{
		private Button _blockerWindow;
		private DateTime _start;
		private bool _isBlocked;
		private static readonly TimeSpan MIN_WAITING_TIME = TimeSpan.FromSeconds(3);

		public InAppUIBlocker()
		{
			_isBlocked = false;
			_blockerWindow = new InAppUIBlockerWindow();
			_blockerWindow.Clicked += _OnBlockerWindowClicked;
		}

		public override void Block()
		{
			// Repeated Block calls keep the first start time, so the wait does not restart.
			if (_isBlocked) return;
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

		private bool _CanClick()
		{
			var time = DateTime.Now - _start;
			// Example: a click 2.5 s after Block gives false and is ignored, while a click at 3 s
			// or later passes.
			return time >= MIN_WAITING_TIME;
		}

		private void _OnBlockerWindowClicked(ButtonBase button)
		{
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

		Window[][] IGuiMenu.GuiMenuItems
		{
			get
			{
				return new[]
				{
					new[]
					{
						_blockerWindow
					}
				};
			}
		}

		Window IGuiMenuBase.GuiMenuItem { get { return _blockerWindow; } }

		bool IBackKeyHandler.OnBackKeyPressed()
		{
			// The back key goes through the same click handler, so it is subject to the same
			// three-second wait.
			_blockerWindow.Click();
			return true;
		}

	}
}

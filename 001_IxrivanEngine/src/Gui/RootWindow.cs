/*
 * Keeps two stacks of modal windows, normal and high priority, on top of the ordinary children;
 * the last element of each list is its top. Depths are handed out to visible children first, then
 * to normal modals, then to high-priority modals. High-priority modals therefore receive the
 * largest depth values.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Ixrivan.Engine.Gui
{
	//root window

	public class RootWindow : Window
	{
		public RootWindow(string name)
		: base(name)
		{}

		public RootWindow()
		{
		}

		// modal windows:
		public bool				IsModalWindow(Window window)
		{
			// Only the top of each stack counts, so a modal buried under another one reports
			// false.
			if (_modalWindowsHighPriority.Count > 0 && _modalWindowsHighPriority.Last() == window)
				return true;
			if (_modalWindowsNormalPriority.Count > 0 && _modalWindowsNormalPriority.Last() == window)
				return true;

			return false;
		}

		public Window		GetModalWindow(bool includeHighPriorityModals = false)
		{
			// The high-priority stack is consulted only on request; otherwise a high-priority
			// modal is ignored in favour of the top normal one.
			if (includeHighPriorityModals && _modalWindowsHighPriority.Count > 0)
			{
				return _modalWindowsHighPriority.Last();
			}
			else if (_modalWindowsNormalPriority.Count > 0)
			{
				return _modalWindowsNormalPriority.Last();
			}
			else
				return null;
		}

		public void				AddModalWindow(Window modalWindow, bool isHighPriority)
		{
			if (isHighPriority)
				_modalWindowsHighPriority.Add(modalWindow);
			else
				_modalWindowsNormalPriority.Add(modalWindow);
		}

		public void				RemoveModalWindow(Window modalWindow)
		{
			// Removal works only from a stack's top, and the high-priority stack is checked first;
			// any other window trips the assert.
			if (_modalWindowsHighPriority.Count > 0 && _modalWindowsHighPriority.Last() == modalWindow)
			{
				_modalWindowsHighPriority.RemoveAt(_modalWindowsHighPriority.Count - 1);
			}
			else if (_modalWindowsNormalPriority.Count > 0 && _modalWindowsNormalPriority.Last() == modalWindow)
			{
				_modalWindowsNormalPriority.RemoveAt(_modalWindowsNormalPriority.Count - 1);
			}
			else
			{
				Trace.Assert(false, "Modal window not found: " + modalWindow);
			}
		}

		// internal functions:
		private readonly List<Window>	_modalWindowsNormalPriority = new List<Window>();
		private readonly List<Window>	_modalWindowsHighPriority = new List<Window>();

		private float			RootChildrenDepthSum
		{
			get
			{
				// The sum is cached until the dirty flag is set again. Each counted window adds 1
				// for itself plus its own subtree sum. Modal windows are counted whether or not
				// they are visible.
				if (_childrenDepthSumDirty)
				{
					_childrenDepthSum = 0;
					foreach (var child in _children)
						if (child.IsVisible)
						{
							_childrenDepthSum++;
							_childrenDepthSum += child.ChildrenDepthSum;
						}
					foreach (var child in _modalWindowsNormalPriority)
					{
						_childrenDepthSum++;
						_childrenDepthSum += child.ChildrenDepthSum;
					}
					foreach (var child in _modalWindowsHighPriority)
					{
						_childrenDepthSum++;
						_childrenDepthSum += child.ChildrenDepthSum;
					}
					_childrenDepthSumDirty = false;
				}
				return _childrenDepthSum;
			}
		}

		internal float				BuildWindowDepths(float startingDepth)
		{
			var depth = startingDepth;
			// For example, with a startingDepth of 0 and two visible children whose
			// ChildrenDepthSum is 2 each, the first child gets depth 1 and the running depth
			// becomes 3; the second gets 4 and the running depth ends at 6.
			if (_needReassignDepth)
			{
				foreach (var child in _children)
				if (child.IsVisible)
				{
					depth++;
					child.AssignDepth(depth);
					depth += child.ChildrenDepthSum;
				}
				foreach (var child in _modalWindowsNormalPriority)
				{
					depth++;
					child.AssignDepth(depth);
					depth += child.ChildrenDepthSum;
				}
				foreach (var child in _modalWindowsHighPriority)
				{
					depth++;
					child.AssignDepth(depth);
					depth += child.ChildrenDepthSum;
				}
				_needReassignDepth = false;
			}
			// Returns the total depth span, not the last assigned depth, even when no reassignment
			// ran.
			return RootChildrenDepthSum;
		}
	}
}

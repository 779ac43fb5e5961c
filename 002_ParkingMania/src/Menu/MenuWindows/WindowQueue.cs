/*
 * Shows queued MenuWindows as modals one at a time. Start shows the first window, each window's
 * close hides it and shows the next, and Finished fires once the queue is empty.
 */
using System;
using System.Collections.Generic;
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;

namespace ParkingMania.Menu.MenuWindows
{
	public class WindowQueue
	{
		private readonly Queue<MenuWindow> _queue;

		public event Action Finished = delegate { }; 

		public WindowQueue()
		{
			_queue = new Queue<MenuWindow>();
		}

		public void Start()
		{
			_ShowFirst();
		}

		public void AddWindow(MenuWindow window)
		{
			// The handler is attached here, so each window advances the queue itself when it
			// closes.
			window.Closed += w =>
			{
				GE.UiSystem.HideModal(w);
				_ShowFirst();
			};
			_queue.Enqueue(window);
		}

		private void _ShowFirst()
		{
			// Calling Start on an empty queue raises Finished at once.
			if(_queue.Count > 0)
				GE.UiSystem.ShowModal(_queue.Dequeue());
			else
				Finished();
		}
	}
}

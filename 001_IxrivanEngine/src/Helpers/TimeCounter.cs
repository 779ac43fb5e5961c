/*
 * Start pushes the current time and End pops it and traces the elapsed milliseconds, so nested
 * pairs match last-in first-out; calling End without a matching Start throws, because the stack is
 * empty.
 */
using System;
using System.Collections.Generic;

namespace Ixrivan.Engine.Helpers
{
	public static class TimeCounter
	{
		private static readonly Stack<DateTime> _times = new Stack<DateTime>();

		public static void Start()
		{
			_times.Push(DateTime.Now);
		}

		public static void End(string message)
		{
			var deltaTime = (DateTime.Now - _times.Pop()).TotalMilliseconds;
			System.Diagnostics.Trace.WriteLine(message + string.Format(" draw time: {0}", deltaTime));
		}
	}
}

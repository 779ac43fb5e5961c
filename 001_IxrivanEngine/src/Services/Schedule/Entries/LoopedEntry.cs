/*
 * Schedule entries that run a callback every loopTime. The first call is due one period after the
 * creation time. Each Update advances a clock and runs the callback once for every period the
 * clock has passed, so one long frame can cause several calls. A count of 0 repeats until
 * Terminate; any other count stops the entry once that many calls have run. The three classes
 * differ only in how many bound arguments they pass.
 */
using System;

namespace Ixrivan.Engine.Services.Schedule.Entries
{
	internal class LoopedEntry : ScheduleEntry
	{
		private readonly int _count;

		private readonly TimeSpan _loopTime;
		private Action _action;
		private TimeSpan _actionTime;
		private int _callCount;
		private TimeSpan _currentTime;

		public LoopedEntry(TimeSpan currentTime, TimeSpan loopTime, int count, Action action)
		{
			_currentTime = currentTime;
			_loopTime = loopTime;
			_count = count;
			// The first call is due one full period after scheduling, not immediately.
			_actionTime = currentTime + loopTime;
			_action = action;
		}

		public override void Terminate()
		{
			base.Terminate();
			_action = null;
		}

		public override bool Update(TimeSpan elapsedTime)
		{
			if(ShouldTerminate)
				return true;

			_currentTime += elapsedTime;
			// Catches up on missed periods. With loopTime 1 s, creation at 0 and a 2.5 s frame,
			// the callback fires at 1 s and at 2 s, then 3 s > 2.5 s ends the loop. loopTime must
			// be positive for this loop to move past the clock.
			while(_currentTime >= _actionTime)
			{
				_action();
				// The callback may terminate its own entry; checking here stops further calls,
				// since Terminate has also released the delegate.
				if(ShouldTerminate)
					return true;
				_callCount++;
				_actionTime += _loopTime;
				// The call count starts at 1 after the first call, so a negative count never
				// matches and also repeats without end.
				if(_count != 0 && _count == _callCount)
					return true;
			}
			return false;
		}
	}
	internal class LoopedEntry<T> : ScheduleEntry
	{
		private readonly int _count;

		private readonly TimeSpan _loopTime;
		private Action<T> _action;
		private TimeSpan _actionTime;
		private readonly T _data;
		private int _callCount;
		private TimeSpan _currentTime;

		public LoopedEntry(TimeSpan currentTime, TimeSpan loopTime, int count, Action<T> action, T data)
		{
			_currentTime = currentTime;
			_loopTime = loopTime;
			_count = count;
			_actionTime = currentTime + loopTime;
			_action = action;
			_data = data;
		}

		public override void Terminate()
		{
			base.Terminate();
			_action = null;
		}

		public override bool Update(TimeSpan elapsedTime)
		{
			if(ShouldTerminate)
				return true;

			_currentTime += elapsedTime;
			while(_currentTime >= _actionTime)
			{
				_action(_data);
				if(ShouldTerminate)
					return true;
				_callCount++;
				_actionTime += _loopTime;
				if(_count != 0 && _count == _callCount)
					return true;
			}
			return false;
		}
	}

	internal class LoopedEntry<T1, T2> : ScheduleEntry
	{
		private readonly int _count;

		private readonly TimeSpan _loopTime;
		private Action<T1, T2> _action;
		private readonly T1 _data1;
		private readonly T2 _data2;
		private TimeSpan _actionTime;
		private int _callCount;
		private TimeSpan _currentTime;

		public LoopedEntry(TimeSpan currentTime, TimeSpan loopTime, int count, Action<T1, T2> action, T1 data1, T2 data2)
		{
			_currentTime = currentTime;
			_loopTime = loopTime;
			_count = count;
			_actionTime = currentTime + loopTime;
			_action = action;
			_data1 = data1;
			_data2 = data2;
		}

		public override void Terminate()
		{
			base.Terminate();
			_action = null;
		}

		public override bool Update(TimeSpan elapsedTime)
		{
			if(ShouldTerminate)
				return true;

			_currentTime += elapsedTime;
			while(_currentTime >= _actionTime)
			{
				_action(_data1, _data2);
				if(ShouldTerminate)
					return true;
				_callCount++;
				_actionTime += _loopTime;
				if(_count != 0 && _count == _callCount)
					return true;
			}
			return false;
		}
	}
}

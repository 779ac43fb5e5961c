/*
 * Schedule entries that run a callback once, when an accumulated clock reaches an absolute time.
 * The clock starts at the scheduler time passed in, and each Update adds the frame's elapsed time.
 * Returning true tells the owner to drop the entry. Terminate sets the shared flag and releases
 * the delegate, so the next Update returns true without calling it. The three classes differ only
 * in how many bound arguments they pass to the callback.
 */
using System;

namespace Ixrivan.Engine.Services.Schedule.Entries
{
	internal class GlobalTimeEntry : ScheduleEntry
	{
		private readonly TimeSpan _globalTime;
		private Action _action;
		private TimeSpan _currentTime;

		public GlobalTimeEntry(TimeSpan currentTime, TimeSpan globalTime, Action action)
		{
			_currentTime = currentTime;
			_globalTime = globalTime;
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
			// Example: created at 5 s with a global time of 8 s and 2 s frames, the clock reads 7
			// s (false), then 9 s (fires). A time already in the past fires on the first Update.
			if(_currentTime >= _globalTime)
			{
				_action();
				return true;
			}
			return false;
		}
	}
	/// <summary>
	/// Same firing rule, with one argument fixed at construction and passed when the entry fires.
	/// </summary>
	internal class GlobalTimeEntry<T> : ScheduleEntry
	{
		private readonly TimeSpan _globalTime;
		private Action<T> _action;
		private TimeSpan _currentTime;
		private readonly T _data;


		public GlobalTimeEntry(TimeSpan currentTime, TimeSpan globalTime, Action<T> action, T data)
		{
			_currentTime = currentTime;
			_globalTime = globalTime;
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
			if(_currentTime >= _globalTime)
			{
				_action(_data);
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Same firing rule, with two arguments fixed at construction.
	/// </summary>
	internal class GlobalTimeEntry<T1, T2> : ScheduleEntry
	{
		private readonly TimeSpan _globalTime;
		private Action<T1, T2> _action;
		private TimeSpan _currentTime;
		private readonly T1 _data1;
		private readonly T2 _data2;


		public GlobalTimeEntry(TimeSpan currentTime, TimeSpan globalTime, Action<T1, T2> action, T1 data1, T2 data2)
		{
			_currentTime = currentTime;
			_globalTime = globalTime;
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
			if(_currentTime >= _globalTime)
			{
				_action(_data1, _data2);
				return true;
			}
			return false;
		}
	}
}

using System;
using System.Collections.Generic;
using Ixrivan.Engine.Services.Schedule.Entries;
using Microsoft.Xna.Framework;

namespace Ixrivan.Engine.Services.Schedule
{
	/// <summary>
	/// All entries advance by the game's elapsed time, so they pause when the game stops updating.
	/// </summary>
	public class SchedulerService : GameComponent, ISchedulerService
	{
		private TimeSpan _currentTime;


		private readonly List<ScheduleEntry> _scheduledEntries = new List<ScheduleEntry>();
		private readonly List<ScheduleEntry> _entriesToRemove = new List<ScheduleEntry>();
		private readonly List<ScheduleEntry> _entriesToAdd = new List<ScheduleEntry>();

		internal SchedulerService(Game game) : base(game)
		{
			_currentTime = TimeSpan.Zero;
		}

		/// <summary>
		/// Runs the callback after the time elapses. The point might differ from the time so be careful
		/// </summary>
		/// <param name="time">Time.</param>
		/// <param name="action">Callback.</param>
		public ScheduleEntry CallAfter(TimeSpan time, Action action)
		{
			// New entries wait in a separate list and join only at the start of the next Update,
			// so callbacks may schedule more entries without changing the list being enumerated.
			var entry = new TimedEntry(_currentTime, time, action);
			_entriesToAdd.Add(entry);
			return entry;
		}

		public ScheduleEntry CallAfter<T>(TimeSpan time, Action<T> action, T data)
		{
			var entry = new TimedEntry<T>(_currentTime, time, action, data);
			_entriesToAdd.Add(entry);
			return entry;
		}

		/// <summary>
		/// Runs the callback after the time elapses. The returned value could be used to terminate the call
		/// </summary>
		/// <param name="time">Время до выполнения</param>
		/// <param name="action">Действие, выполняемое после истечения таймаута</param>
		/// <returns>Объект таймута</returns>
		public ScheduleEntry CallAfter<T1, T2>(TimeSpan time, Action<T1, T2> action, T1 data1, T2 data2)
		{
			var entry = new TimedEntry<T1, T2>(_currentTime, time, action, data1, data2);
			_entriesToAdd.Add(entry);
			return entry;
		}

		/// <summary>
		/// Runs the callback at the global game time value. I.e. when it will be time is globalTime from the game start 
		/// </summary>
		/// <returns>The timeout.</returns>
		/// <param name="globalTime">Точное время выполнения</param>
		/// <param name="action">Действие, выполняемое после истечения таймаута</param>
		public ScheduleEntry CallAt(TimeSpan globalTime, Action action)
		{
			var entry = new GlobalTimeEntry(_currentTime, globalTime, action);
			_entriesToAdd.Add(entry);
			return entry;
		}

		public ScheduleEntry CallAt<T>(TimeSpan globalTime, Action<T> action, T data)
		{
			var entry = new GlobalTimeEntry<T>(_currentTime, globalTime, action, data);
			_entriesToAdd.Add(entry);
			return entry;
		}

		public ScheduleEntry CallAt<T1, T2>(TimeSpan globalTime, Action<T1, T2> action, T1 data1, T2 data2)
		{
			var entry = new GlobalTimeEntry<T1, T2>(_currentTime, globalTime, action, data1, data2);
			_entriesToAdd.Add(entry);
			return entry;
		}

		public ScheduleEntry CallEach(TimeSpan time, int count, Action action)
		{
			var entry = new LoopedEntry(_currentTime, time, count, action);
			_entriesToAdd.Add(entry);
			return entry;
		}

		public ScheduleEntry CallEach<T>(TimeSpan time, int count, Action<T> action, T data)
		{
			var entry = new LoopedEntry<T>(_currentTime, time, count, action, data);
			_entriesToAdd.Add(entry);
			return entry;
		}

		public ScheduleEntry CallEach<T1, T2>(TimeSpan time, int count, Action<T1, T2> action, T1 data1, T2 data2)
		{
			var entry = new LoopedEntry<T1, T2>(_currentTime, time, count, action, data1, data2);
			_entriesToAdd.Add(entry);
			return entry;
		}

		public ScheduleEntry CallEachForever(TimeSpan time, Action action)
		{
			// A count of 0 means the entry repeats until terminated.
			var entry = new LoopedEntry(_currentTime, time, 0, action);
			_entriesToAdd.Add(entry);
			return entry;
		}

		public ScheduleEntry CallEachForever<T>(TimeSpan time, Action<T> action, T data)
		{
			var entry = new LoopedEntry<T>(_currentTime, time, 0, action, data);
			_entriesToAdd.Add(entry);
			return entry;
		}

		public ScheduleEntry CallEachForever<T1, T2>(TimeSpan time, Action<T1, T2> action, T1 data1, T2 data2)
		{
			var entry = new LoopedEntry<T1, T2>(_currentTime, time, 0, action, data1, data2);
			_entriesToAdd.Add(entry);
			return entry;
		}

		public override void Update(GameTime gameTime)
		{
			base.Update(gameTime);

			// Entries added here start counting from the next frame's elapsed time, so a zero
			// delay fires on the first Update after the call.
			_scheduledEntries.AddRange(_entriesToAdd);
			_entriesToAdd.Clear();

			// _currentTime is only the base time for new entries; each entry tracks its own clock.
			_currentTime += gameTime.ElapsedGameTime;
			_entriesToRemove.Clear();
			foreach(ScheduleEntry entry in _scheduledEntries)
			{
				if(entry.Update(gameTime.ElapsedGameTime))
					_entriesToRemove.Add(entry);
			}

			// Finished entries are removed after the loop because List cannot be changed while it
			// is enumerated.
			foreach(ScheduleEntry entry in _entriesToRemove)
			{
				_scheduledEntries.Remove(entry);
			}
		}
	}
}

using System;

namespace Ixrivan.Engine.Services.Schedule
{
	/// <summary>
	/// Update returns true once the entry is finished and should be dropped from the scheduler.
	/// </summary>
	public abstract class ScheduleEntry
	{
		public abstract bool Update(TimeSpan elapsedTime);

		/// <summary>
		/// Запрошено удаление записи из планировщика
		/// </summary>
		protected bool ShouldTerminate { get; private set; }

		/// <summary>
		/// Запрос - удалить запись из планировщика
		/// </summary>
		public virtual void Terminate()
		{
			// Only marks the entry; it is removed on the next scheduler update.
			ShouldTerminate = true;
		}
	}
}

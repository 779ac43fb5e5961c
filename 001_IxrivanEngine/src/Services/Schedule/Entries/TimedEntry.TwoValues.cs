/*
 * Calls a two-argument action once, with two stored values, after a delay measured from the given
 * current time and advanced by each update's elapsed time. Update returns true once the entry has
 * fired, or immediately when ShouldTerminate is set. Terminating also drops the action.
 */
using System;

namespace Ixrivan.Engine.Services.Schedule.Entries
{
    internal class TimedEntry<T1, T2> : ScheduleEntry
    {
        private TimeSpan _currentTime;
        private readonly TimeSpan _actionTime;
        private Action<T1, T2> _action;

        private readonly T1 _data1;
        private readonly T2 _data2;

        public TimedEntry(TimeSpan currentTime, TimeSpan time, Action<T1, T2> action, T1 data1, T2 data2)
        {
            _currentTime = currentTime;
            _actionTime = currentTime + time;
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
            if (ShouldTerminate)
            {
                return true;
            }

            _currentTime += elapsedTime;

            // The time must strictly pass the target: a one-second delay with half-second updates
            // fires on the third update.
            if (_currentTime > _actionTime)
            {
                _action(_data1, _data2);
                return true;
            }

            return false;
        }
    }
}

/*
 * Calls a one-argument action once, with a stored value, after a delay that starts at the given
 * current time and advances by each update's elapsed time. Update returns true when the entry is
 * finished: after firing, or as soon as ShouldTerminate is set.
 */
using System;

namespace Ixrivan.Engine.Services.Schedule.Entries
{
    internal class TimedEntry<T1> : ScheduleEntry
    {
        private TimeSpan _currentTime;
        private readonly TimeSpan _actionTime;
        private Action<T1> _action;

        private readonly T1 _data1;

        public TimedEntry(TimeSpan currentTime, TimeSpan time, Action<T1> action, T1 data1)
        {
            _currentTime = currentTime;
            _actionTime = currentTime + time;
            _action = action;

            _data1 = data1;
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

            // The comparison is strict: with a one-second delay and half-second updates, the
            // action fires on the third update, not the second.
            if (_currentTime > _actionTime)
            {
                _action(_data1);
                return true;
            }

            return false;
        }
    }
}

/*
 * Calls a parameterless action once after a delay that starts at the given current time and
 * advances by each update's elapsed time. Update reports true when the entry is done, either after
 * firing or once ShouldTerminate is set.
 */
using System;

namespace Ixrivan.Engine.Services.Schedule.Entries
{
    internal class TimedEntry : ScheduleEntry
    {
        private TimeSpan _currentTime;
        private readonly TimeSpan _actionTime;
        private Action _action;

        public TimedEntry(TimeSpan currentTime, TimeSpan time, Action action)
        {
            _currentTime = currentTime;
            _actionTime = currentTime + time;
            _action = action;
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

            // The target time itself counts as reached, so a one-second delay with half-second
            // updates fires on the second update.
            if (_currentTime >= _actionTime)
            {
                _action();
                return true;
            }

            return false;
        }
    }
}

/*
 * Drives SchedulerService with hand-made GameTime frames and checks when callbacks fire. It covers
 * one-shot delays, repeating calls that catch up within one long frame, and termination from
 * inside and outside a callback. It also covers entries added during a callback and CallAt
 * measured against absolute game time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixrivan.Engine.Services.Schedule;
using Microsoft.Xna.Framework;
using Xunit;

namespace ParkingMania.Tests.Engine
{
    public class SchedulerTests
    {
        static readonly TimeSpan Frame = TimeSpan.FromMilliseconds(50);

        // The constructor is internal and only stores the Game, so the service runs without one.
        static SchedulerService NewScheduler() =>
            (SchedulerService)Activator.CreateInstance(typeof(SchedulerService),
                BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { null }, null);

        /// <summary>
        /// Each update passes frameMs as the elapsed time and zero as the total, so the game times
        /// the tests name are the scheduler's own sums of elapsed time.
        /// </summary>
        static void Step(SchedulerService s, int frames = 1, int frameMs = 50)
        {
            for (int i = 0; i < frames; i++)
                s.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(frameMs)));
        }

        [Fact]
        public void CallAfter_PlainFiresWhenDelayReached_DataVariantsOnlyOncePassed_EachOnce()
        {
            var s = NewScheduler();
            int plain = 0;
            var withData = new List<string>();
            s.CallAfter(TimeSpan.FromMilliseconds(100), () => plain++);
            s.CallAfter(TimeSpan.FromMilliseconds(100), v => withData.Add(v), "a");
            // Three one-shot variants share the same 100 ms delay: no data, one argument and two
            // arguments.
            s.CallAfter(TimeSpan.FromMilliseconds(100), (a, b) => withData.Add(a + b), "b", 1);

            Step(s, 2); // exactly 100 ms: TimedEntry uses >=, TimedEntry<T>/<T1,T2> use >
            Assert.Equal(1, plain);
            Assert.Empty(withData);

            Step(s); // 150 ms
            // At 150 ms both data variants fire, in the order they were added.
            Assert.Equal(new[] { "a", "b1" }, withData);

            // Ten more frames show that each one-shot entry fires only once.
            Step(s, 10);
            Assert.Equal(1, plain);
            Assert.Equal(2, withData.Count);
        }

        [Fact]
        public void CallEach_CatchesUpInLongFrame_StopsAtCount_ForeverRunsUntilTerminated()
        {
            var s = NewScheduler();
            int each = 0, forever = 0, selfEnding = 0, selfEndingWithData = 0;
            s.CallEach(TimeSpan.FromMilliseconds(100), 3, () => each++);
            var foreverEntry = s.CallEachForever(TimeSpan.FromMilliseconds(100), () => forever++);
            ScheduleEntry selfEndingEntry = null, selfEndingWithDataEntry = null;
            selfEndingEntry = s.CallEachForever(TimeSpan.FromMilliseconds(100), () => { selfEnding++; selfEndingEntry.Terminate(); });
            // Each entry variable is assigned before the first update, so its callback can
            // terminate itself. The trailing 1 is the data passed to the callback as step.
            selfEndingWithDataEntry = s.CallEachForever(TimeSpan.FromMilliseconds(100), step => { selfEndingWithData += step; selfEndingWithDataEntry.Terminate(); }, 1);

            Step(s, 1, 250); // calls due at 100 and 200; the self-ending entries stop after their first call
            Assert.Equal(2, each);
            Assert.Equal(2, forever);
            Assert.Equal(1, selfEnding);
            Assert.Equal(1, selfEndingWithData);

            Step(s, 1, 1100); // 1350 ms: CallEach stops at 3, forever is due at 300..1300
            Assert.Equal(3, each);
            // Two calls in the first frame plus eleven due times from 300 to 1300 ms give 13.
            Assert.Equal(13, forever);

            foreverEntry.Terminate();
            // After Terminate from outside a callback, a further second of updates adds no calls.
            Step(s, 1, 1000);
            Assert.Equal(3, each);
            Assert.Equal(13, forever);
        }

        [Fact]
        public void EntryAddedInCallback_WaitsForNextUpdate_AndCallAtUsesAbsoluteGameTime()
        {
            var s = NewScheduler();
            var log = new List<string>();
            Step(s, 4); // game time 200 ms

            s.CallAt(TimeSpan.FromMilliseconds(300), () => log.Add("at300"));
            // Even a zero delay waits for the next update.
            s.CallAfter(TimeSpan.Zero, () =>
            {
                log.Add("outer");
                s.CallAfter(TimeSpan.Zero, () => log.Add("inner"));
            });

            Step(s); // 250 ms
            // inner was added while outer ran, so it does not run in that same update despite its
            // zero delay.
            Assert.Equal(new[] { "outer" }, log);

            Step(s); // 300 ms
            // Only the set of calls is asserted, not their order. at300 fires when the summed
            // clock reaches exactly 300 ms.
            Assert.Equal(new[] { "at300", "inner", "outer" }, log.ToArray().OrderBy(x => x));

            Step(s, 10);
            // Ten more frames add nothing, since every entry here is one-shot.
            Assert.Equal(3, log.Count);
        }
    }
}

/*
 * Checks how the trigger service ticks its triggers, with a fresh service for each test. A
 * one-shot trigger fires once when all its conditions hold, and fires again only after Reset. A
 * permanent trigger fires on every tick while all its conditions hold, and never fires if it has
 * no conditions. A second trigger with an existing name is refused, and an action may create a
 * trigger while Tick runs.
 */
using System;
using System.Reflection;
using Ixrivan.Engine;
using Ixrivan.Engine.Services.Trigger;
using Xunit;

namespace ParkingMania.Tests.Engine
{
    public class TriggerTests
    {
        /// <summary>
        /// TriggerService is built through reflection with NonPublic binding because its
        /// constructor is not public; the one argument passed is null.
        /// </summary>
        static TriggerService NewService() =>
            (TriggerService)Activator.CreateInstance(typeof(TriggerService),
                BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { null }, null);

        [Fact]
        public void OneShot_FiresOnceEvenIfConditionReturns_UntilReset()
        {
            var svc = NewService();
            var flag = new FlagTriggerCondition();
            int fired = 0;
            // The trigger fires only when the flag condition holds, so the first tick leaves the
            // count at 0.
            var trigger = svc.CreateTrigger("once", oneShot: true);
            trigger.Add(flag);
            trigger.Add(new DelegateTriggerAction(() => fired++));

            svc.Tick();
            Assert.Equal(0, fired);

            flag.IsTrue = true;
            // Two ticks with the flag true still count one firing.
            svc.Tick();
            svc.Tick();
            Assert.Equal(1, fired);

            // Dropping the flag and raising it again does not re-arm a one-shot trigger; only
            // Reset does.
            flag.IsTrue = false;
            svc.Tick();
            flag.IsTrue = true;
            svc.Tick();
            Assert.Equal(1, fired);

            trigger.Reset();
            svc.Tick();
            Assert.Equal(2, fired);
        }

        [Fact]
        public void Permanent_FiresEveryTickWhileAllConditionsHold_NeverWithoutConditions()
        {
            var svc = NewService();
            var flag = new FlagTriggerCondition(true);
            bool other = false;
            int fired = 0, emptyFired = 0;

            var trigger = svc.CreateTrigger("always", oneShot: false);
            trigger.Add(new DelegateTriggerCondition(() => other, 5));
            trigger.Add(flag);
            trigger.Add(new DelegateTriggerAction(() => fired++));
            // This trigger has an action but no condition, so emptyFired must stay 0 through every
            // tick below.
            svc.CreateTrigger("empty", oneShot: false).Add(new DelegateTriggerAction(() => emptyFired++));
            // The name is refused even though this call asks for a one-shot trigger.
            Assert.Throws<AlreadyExistsException>(() => svc.CreateTrigger("always", oneShot: true));

            svc.Tick(); // one condition false
            Assert.Equal(0, fired);

            other = true;
            svc.Tick();
            svc.Tick();
            svc.Tick();
            Assert.Equal(3, fired);

            flag.IsTrue = false;
            svc.Tick();
            Assert.Equal(3, fired);

            flag.IsTrue = true;
            svc.Tick();
            Assert.Equal(4, fired);
            Assert.Equal(0, emptyFired);

            // An action may add a trigger while Tick runs the list.
            var spawner = svc.CreateTrigger("spawner", oneShot: true);
            spawner.Add(new FlagTriggerCondition(true));
            spawner.Add(new DelegateTriggerAction(() => svc.CreateTrigger("spawned", oneShot: false)));
            svc.Tick();
            Assert.NotNull(svc.GetTrigger("spawned"));
            // In the same tick the spawner runs, "always" fires for the fifth time, so the count
            // goes from 4 to 5.
            Assert.Equal(5, fired);
        }
    }
}

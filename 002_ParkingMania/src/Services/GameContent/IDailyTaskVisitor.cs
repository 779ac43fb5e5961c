/*
 * Base of the visitor double dispatch: each task's `Accept` calls `Visit(this)`, and the compiler
 * picks the overload for that task's class. Every overload is an empty virtual, so a visitor
 * overrides only the tasks it handles and silently ignores the rest. A new task type needs its own
 * overload here before any visitor can see it.
 */
namespace ParkingMania.Services.GameContent
{
    public abstract class IDailyTaskVisitor
    {
        public virtual void Visit(DailyTaskBuyCarLives task) { }
        public virtual void Visit(DailyTaskCollectCoins task) { }
        public virtual void Visit(DailyTaskCompleteLevel task) { }
        public virtual void Visit(DailyTaskCompleteLevelUsingHandling task) { }
        public virtual void Visit(DailyTaskCompleteNumLevels task) { }
        public virtual void Visit(DailyTaskEarnMedal task) { }
        public virtual void Visit(DailyTaskExchangeCoins task) { }
        public virtual void Visit(DailyTaskLOTD task) { }
        public virtual void Visit(DailyTaskOpenBooster task) { }
        public virtual void Visit(DailyTaskParkColor task) { }
        public virtual void Visit(DailyTaskParkPlaneTrailer task) { }
        public virtual void Visit(DailyTaskParkSubType task) { }
        public virtual void Visit(DailyTaskParkTrailers task) { }
    }
}

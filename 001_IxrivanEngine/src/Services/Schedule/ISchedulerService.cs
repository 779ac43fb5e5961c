using System;

namespace Ixrivan.Engine.Services.Schedule
{
    /// <summary>
    /// 调度服务
    /// </summary>
    public interface ISchedulerService
    {
        /// <summary>
        /// 延后一次调用
        /// </summary>
        /// <param name="time">延迟时间</param>
        /// <param name="action">调用动作</param>
        /// <returns></returns>
        ScheduleEntry CallAfter(TimeSpan time, Action action);

        /// <summary>
        /// 延后一次调用
        /// </summary>
        /// <typeparam name="T">数据参数类型</typeparam>
        /// <param name="time">延时间</param>
        /// <param name="action">调用动作</param>
        /// <param name="data">数据参数</param>
        /// <returns></returns>
        ScheduleEntry CallAfter<T>(TimeSpan time, Action<T> action, T data);

        /// <summary>
        /// 延后一次调用
        /// </summary>
        /// <typeparam name="T1">数据参数类型</typeparam>
        /// <typeparam name="T2">数据参数类型</typeparam>
        /// <param name="time">延时间</param>
        /// <param name="action">调用动作</param>
        /// <param name="data1">数据参数</param>
        /// <param name="data2">数据参数</param>
        /// <returns></returns>
        ScheduleEntry CallAfter<T1, T2>(TimeSpan time, Action<T1, T2> action, T1 data1, T2 data2);

        /// <summary>
        /// 在某个全局时间调用
        /// </summary>
        /// <param name="globalTime">全局时间</param>
        /// <param name="action">调用动作</param>
        /// <returns></returns>
        ScheduleEntry CallAt(TimeSpan globalTime, Action action);

        /// <summary>
        /// 在某个全局时间调用
        /// </summary>
        /// <typeparam name="T">数据参数类型</typeparam>
        /// <param name="globalTime">全局时间</param>
        /// <param name="action">调用动作</param>
        /// <param name="data">数据参数</param>
        /// <returns></returns>
        ScheduleEntry CallAt<T>(TimeSpan globalTime, Action<T> action, T data);

        /// <summary>
        /// 在某个全局时间调用
        /// </summary>
        /// <typeparam name="T1">数据参数类型</typeparam>
        /// <typeparam name="T2">数据参数类型</typeparam>
        /// <param name="globalTime">全局时间</param>
        /// <param name="action">调用动作</param>
        /// <param name="data1">数据参数</param>
        /// <param name="data2">数据参数</param>
        /// <returns></returns>
        ScheduleEntry CallAt<T1, T2>(TimeSpan globalTime, Action<T1, T2> action, T1 data1, T2 data2);

        /// <summary>
        /// 每隔一段时间调用有限次数
        /// </summary>
        /// <param name="time">时间间隔</param>
        /// <param name="count">调用次数</param>
        /// <param name="action">调用动作</param>
        /// <returns></returns>
        ScheduleEntry CallEach(TimeSpan time, int count, Action action);

        /// <summary>
        /// 每隔一段时间调用有限次数
        /// </summary>
        /// <typeparam name="T">数据参数类型</typeparam>
        /// <param name="time">时间间隔</param>
        /// <param name="count">调用次数</param>
        /// <param name="action">调用动作</param>
        /// <param name="data">数据参数</param>
        /// <returns></returns>
        ScheduleEntry CallEach<T>(TimeSpan time, int count, Action<T> action, T data);

        /// <summary>
        /// 每隔一段时间调用有限次数
        /// </summary>
        /// <typeparam name="T1">数据参数类型</typeparam>
        /// <typeparam name="T2">数据参数类型</typeparam>
        /// <param name="time">时间间隔</param>
        /// <param name="count">调用次数</param>
        /// <param name="action">调用动作</param>
        /// <param name="data1">数据参数</param>
        /// <param name="data2">数据参数</param>
        /// <returns></returns>
        ScheduleEntry CallEach<T1, T2>(TimeSpan time, int count, Action<T1, T2> action, T1 data1, T2 data2);

        /// <summary>
        /// 每隔一段时间无限制调用直到取消
        /// </summary>
        /// <param name="time">时间间隔</param>
        /// <param name="action">调用动作</param>
        /// <returns></returns>
        ScheduleEntry CallEachForever(TimeSpan time, Action action);

        /// <summary>
        /// 每隔一段时间无限制调用直到取消
        /// </summary>
        /// <typeparam name="T">数据参数类型</typeparam>
        /// <param name="time">时间间隔</param>
        /// <param name="action">调用动作</param>
        /// <param name="data">数据参数</param>
        /// <returns></returns>
        ScheduleEntry CallEachForever<T>(TimeSpan time, Action<T> action, T data);

        /// <summary>
        /// 每隔一段时间无限制调用直到取消
        /// </summary>
        /// <typeparam name="T1">数据参数类型</typeparam>
        /// <typeparam name="T2">数据参数类型</typeparam>
        /// <param name="time">时间间隔</param>
        /// <param name="action">调用动作</param>
        /// <param name="data1">数据参数</param>
        /// <param name="data2">数据参数</param>
        /// <returns></returns>
        ScheduleEntry CallEachForever<T1, T2>(TimeSpan time, Action<T1, T2> action, T1 data1, T2 data2);
    }
}

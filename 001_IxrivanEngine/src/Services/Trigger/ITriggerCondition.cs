namespace Ixrivan.Engine.Services.Trigger
{
    /// <summary>
    /// 触发条件接口
    /// </summary>
    public interface ITriggerCondition
    {
        /// <summary>
        /// 判断是否成立
        /// </summary>
        bool IsTrue { get; }
        /// <summary>
        /// 条件复杂值，可用于进行优化排序
        /// </summary>
        int Complexity { get; }
    }
}

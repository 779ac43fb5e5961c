namespace Ixrivan.Engine.Services.Trigger
{
    /// <summary>
    /// 触发动作接口
    /// </summary>
    public interface ITriggerAction
    {
        /// <summary>
        /// 执行
        /// </summary>
        void Do();
    }
}

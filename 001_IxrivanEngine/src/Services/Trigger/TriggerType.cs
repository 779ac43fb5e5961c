namespace Ixrivan.Engine.Services.Trigger
{
    /// <summary>
    /// 触发器类型
    /// </summary>
    public enum TriggerType
    {
        /// <summary>
        /// 一次触发--触发后就算条件成立也不会再次触发。
        /// </summary>
        OneTime,
        /// <summary>
        /// 持续触发--每次更新中符合条件就会触发一次。
        /// </summary>
        Continuous,
        /// <summary>
        /// Same value as OneTime.
        /// </summary>
        OneShot = OneTime,
        /// <summary>
        /// Same value as Continuous.
        /// </summary>
        Permanent = Continuous,
    }
}

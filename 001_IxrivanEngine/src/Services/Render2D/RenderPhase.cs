namespace Ixrivan.Engine.Services.Render2D
{
    /// <summary>
    /// 渲染阶段
    /// </summary>
    internal enum RenderPhase
    {
        /// <summary>
        /// None is zero, so a default RenderPhase is no phase.
        /// </summary>
        None,
        Sprite,
        Custom,
    }

    /// <summary>
    /// All is zero, so a default inheritance takes the parent's full transform.
    /// </summary>
    public enum TransformInheritance
    {
        /// <summary>
        /// 继承所有
        /// </summary>
        All,
        /// <summary>
        /// 继承位置
        /// </summary>
        PositionOnly,
        /// <summary>
        /// 继承旋转和放大
        /// </summary>
        RotScaleOnly,
        /// <summary>
        /// 除自己的旋转和放大，继承父节点p的所有transform 
        /// </summary>
        PositionAndLocalRotScale,

        /// <summary>
        /// Same value as All.
        /// </summary>
        FullInheritance = All,
    }
}

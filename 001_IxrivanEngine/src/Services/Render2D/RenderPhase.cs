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

        /// <summary>
        /// Same value as PositionOnly: follows the parent's position and keeps its own rotation
        /// and scale, e.g. a name label that stays upright over a turning car.
        /// </summary>
        Position = PositionOnly,

        /// <summary>
        /// Same value as PositionAndLocalRotScale: follows the parent's position and turns with
        /// it, while its own offset is neither rotated nor scaled, e.g. a shadow that stays
        /// below and right of a turning car.
        /// </summary>
        PositionAndRotation = PositionAndLocalRotScale,
    }
}

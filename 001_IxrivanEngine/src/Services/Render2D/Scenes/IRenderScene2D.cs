using Ixrivan.Engine.Services.Render2D;

namespace Ixrivan.Engine.Services.Render2D.Scenes
{
    /// <summary>
    /// 场景器，多个场景器会按照场景中的z从小到大排序后依次复制一份遍历渲染
    /// </summary>
    public interface IRenderScene2D
    {
        /// <summary>
        /// 场景名字
        /// </summary>
        string Name { get; }
        /// <summary>
        /// 该场景的摄像机
        /// </summary>
        RenderNode2D Camera { get; }
        /// <summary>
        /// 渲染排序
        /// </summary>
        int Order { get; set; }

        /// <summary>
        /// 渲染
        /// </summary>
        void Render();
    }
}

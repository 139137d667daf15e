using Ralvatix.Tools;
using Ralvatix.InterfaceProvider;
namespace Ralvatix.GraphicEngine
{
    /// <summary>
    /// Tool action kinds an editor can be in; zero is None, so a default-initialized value means no
    /// active tool.
    /// </summary>
    public enum ToolTypes
    {
        /// <summary>
        /// Default when no tool action is active.
        /// </summary>
        None = 0,
        /// <summary>
        /// The pointer tool: no tool action active (the state the comments beside None call the pointer).
        /// </summary>
        Pointer = None,
        CreatePrimitive = 1,
        DrawFocusRect = 2,
        MoveSelection = 3,
        MoveHandle = 4,
    };

    namespace Manager
    {
        // 定义值对象
        struct VerbTag
        {
            //图元 対象物
            public Primitive oPrimitive;
            //用于显示的局部坐标 パスのノードの表示座標
            public System.Drawing.PointF ptLocal;
        }
    }
}

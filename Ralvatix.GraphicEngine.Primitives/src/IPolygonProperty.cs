using System.Collections;

namespace Ralvatix.GraphicEngine.Primitives
{
    /// <summary>
    /// Vertices can be read but not replaced through this interface.
    /// </summary>
    public interface IPolygonProperty:IClosedFigureProperty
    {
        /// <summary>
        /// —писок вершин примитива (READ).
        /// </summary>
        ArrayList VertexList { get; }
    }
}

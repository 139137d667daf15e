using System.Collections;

namespace Ralvatix.GraphicEngine.Primitives
{
    /// <summary>
    /// ¬ейс свойств примитива ломана¤.
    /// </summary>
    public interface IPolylineProperty : IFigureProperty
    {
        /// <summary>
        /// —писок вершин примитива (READ/WRITE).
        /// </summary>
        ArrayList VertexList { get; set; }
    }
}

/*
 * Properties of a closed figure: two float bounds, top and bottom, each with its own fill brush,
 * and an inversion flag.
 */
using Ralvatix.Tools.Colors;

namespace Ralvatix.GraphicEngine.Primitives
{
    /// <summary>
    /// ¬ейс интерфейса примитива "ќбъемный пр¤моугольник".
    /// </summary>
    public interface IVolumeRectProperty : IClosedFigureProperty
    {
        float TopBound { get; set; }
        float BottomBound { get; set; }

        BrushX FillBrushTopBound { get; set; }
        BrushX FillBrushBottomBound { get; set; }

        bool IsInversion { get; set; }
    }
}

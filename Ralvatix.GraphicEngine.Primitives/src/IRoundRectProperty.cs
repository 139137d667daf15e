namespace Ralvatix.GraphicEngine.Primitives
{
    /// <summary>
    /// ¬ейс свойств примитива закругленный пр¤моугольник.
    /// </summary>
    public interface IRoundRectProperty : IClosedFigureProperty
    {
        /// <summary>
        /// ѕроекци¤ шириной на ось Ox округлосте углов пр¤моугольника (READ/WRITE).
        /// </summary>
        float RoundRadiusX { get; set; }

        /// <summary>
        /// ѕроекци¤ шириной на ось Oy округлосте углов пр¤моугольника (READ/WRITE).
        /// </summary>
        float RoundRadiusY { get; set; }
    }
}

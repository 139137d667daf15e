namespace Ralvatix.GraphicEngine.Primitives
{
    /// <summary>
    /// »нтерфейс свойств примитива сегмент.
    /// </summary>
    public interface ISegmentProperty : IClosedFigureProperty
    {
        /// <summary>
        /// Ќачальный угол сегмента в градусах (READ/WRITE).
        /// </summary>
        float BeginAngle { get; set; }

        /// <summary>
        /// ”гол окончани¤ сегмента в градусах (READ/WRITE).
        /// </summary>
        float EndAngle { get; set; }
    }
}

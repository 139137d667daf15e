namespace Ralvatix.GraphicEngine.Primitives
{
    /// <summary>
    /// ¬ейс свойств примитива большая¬ дуга.
    /// </summary>
    public interface IBigArcProperty : IClosedFigureProperty
    {
        /// <summary>
        /// Ќачальный угол дуги в градусах (READ/WRITE).
        /// </summary>
        float BeginAngle { get; set; }

        /// <summary>
        /// ”гол окончани¤ дуги в градусах (READ/WRITE).
        /// </summary>
        float EndAngle { get; set; }

        /// <summary>
        /// ÷ентральный угол дуги в градусах (READ/WRITE).
        /// </summary>
        float ArcWidthX { get; set; }

        /// <summary>
        /// ÷ентральный угол дуги в градусах (READ/WRITE).
        /// </summary>
        float ArcWidthY { get; set; }
    }
}

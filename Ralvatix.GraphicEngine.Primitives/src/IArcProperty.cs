namespace Ralvatix.GraphicEngine.Primitives
{
    /// <summary>
    /// ¬ейс свойств примитива дуга.
    /// </summary>
    public interface IArcProperty : IFigureProperty
    {
        /// <summary>
        /// Ќачальный угол дуги в градусах (READ/WRITE).
        /// </summary>
        float BeginAngle { get; set; }

        /// <summary>
        /// ”гол окончани¤ дуги в градусах (READ/WRITE).
        /// </summary>
        float EndAngle { get; set; }
    }
}

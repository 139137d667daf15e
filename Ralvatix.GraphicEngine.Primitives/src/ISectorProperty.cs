namespace Ralvatix.GraphicEngine.Primitives
{
    /// <summary>
    /// »нтерфейс свойств примитива сектор.
    /// </summary>
    public interface ISectorProperty : IClosedFigureProperty
    {
        /// <summary>
        /// Ќачальный угол сектора в градусах (READ/WRITE).
        /// </summary>
        float BeginAngle { get; set; }
        
        /// <summary>
        /// ”гол окончани¤ сектора в градусах (READ/WRITE).
        /// </summary>
        float EndAngle { get; set; }
    }
}

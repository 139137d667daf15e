using Ralvatix.SCADA.WebControl.Lib.Resources;

namespace Ralvatix.SCADA.WebControl.Lib
{
    /// <summary>
    /// Тип нарисовки тренда
    /// </summary>
    public enum PenStyle
    {
        /// <summary>
        /// Линия
        /// </summary>
        [LDisplayName("PenStyle_Line")]
        Line = 0,
        /// <summary>
        /// Ломаная
        /// </summary>
        [LDisplayName("PenStyle_Broken")]
        Broken = 1,
        /// <summary>
        /// Сплайн
        /// </summary>
        [LDisplayName("PenStyle_Spline")]
        Spline = 2,
        /// <summary>
        /// Ступенчатый
        /// </summary>
        [LDisplayName("PenStyle_Stepped")]
        Stepped = 3,
        /// <summary>
        /// Гистограмма
        /// </summary>
        [LDisplayName("PenStyle_Histogram")]
        Histogram = 4,
        /// <summary>
        /// Точки
        /// </summary>
        [LDisplayName("PenStyle_Dotted")]
        Dotted = 5
    }
}

using System.Drawing;

namespace Ralvatix.GraphicEngine.Primitives
{
    /// <summary>
    /// ¬ейс интерфейса примитива "“екст".
    /// </summary>
    internal interface ITextStringProperty : IClosedFigureProperty
    {
        /// <summary>
        /// “екст примитива (READ/WRITE).
        /// </summary>
        string Text { get; set; }

        /// <summary>
        /// Ўрифт текста (READ/WRITE).
        /// </summary>
        Font Font { get; set; }
    }
}

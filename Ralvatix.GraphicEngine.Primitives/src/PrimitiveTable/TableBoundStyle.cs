using Ralvatix.GraphicEngine.Primitives.Resources;

namespace Ralvatix.GraphicEngine.Primitives.PrimitiveTable
{
    /// <summary>
    /// No explicit values, so inserting a member in the middle renumbers all that follow.
    /// </summary>
    public enum TableBoundStyle
    {
        /// <summary>
        /// Все удалены.
        /// </summary>
        None,
        /// <summary>
        /// Все в мелкую клетку.
        /// </summary>
        Thin,
        /// <summary>
        /// Все в крупную клетку.
        /// </summary>
        Thick,
        /// <summary>
        /// Смешанный.
        /// </summary>
        Mixed
    }
}

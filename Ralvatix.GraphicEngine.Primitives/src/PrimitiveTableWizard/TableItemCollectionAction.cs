namespace Ralvatix.GraphicEngine.Primitives.PrimitiveTableWizard
{
    /// <summary>
    /// Кодирует действие произведенное над элементом таблицы
    /// </summary>
    public enum TableItemCollectionAction
    {
        /// <summary>
        /// Вставка
        /// </summary>
        Insert,
        /// <summary>
        /// Удаление
        /// </summary>
        Remove,
        /// <summary>
        /// На шаг вверх
        /// </summary>
        MoveUp,
        /// <summary>
        /// На шаг вниз
        /// </summary>
        MoveDown
    }
}

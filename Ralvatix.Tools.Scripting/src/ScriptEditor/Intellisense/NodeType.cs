namespace Ralvatix.Tools.Scripting.ScriptEditor.Intellisense
{
    using System;

    /// <summary>
    /// Типы узлов DOM дерева типов
    /// </summary>
    internal enum NodeType
    {
        /// <summary>
        /// Класс
        /// </summary>
        Class,

        /// <summary>
        /// Делегат
        /// </summary>
        Delegate,

        /// <summary>
        /// Событие
        /// </summary>
        Event,

        /// <summary>
        /// Перечисление
        /// </summary>
        Enum,

        /// <summary>
        /// Поле
        /// </summary>
        Field,

        /// <summary>
        /// Интерфейс
        /// </summary>
        Interface,

        /// <summary>
        /// Метод
        /// </summary>
        Method,

        /// <summary>
        /// Свойство
        /// </summary>
        Property,

        /// <summary>
        /// Структура
        /// </summary>
        Struct,

        /// <summary>
        /// Аргумент
        /// </summary>
        Argument,

        /// <summary>
        /// Неймспейс
        /// </summary>
        Namespace
    }
}

using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Parameters
{
    /// <summary>
    /// Структура, представляющая элемент списка со свойствами
    /// Value и Label
    /// </summary>
    internal sealed class ListElement
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="label">Заголовок</param>
        /// <param name="value">Значение</param>
        public ListElement(string label, object value)
        {
            // Both arguments must be non-null because Equals and GetHashCode call into them
            // without null checks.
            Constraints.CheckNotNull(value, nameof(value));
            Constraints.CheckNotNull(label, nameof(label));
            
            Label = label;
            Value = value;
        }
        /// <summary>
        /// Значение
        /// </summary>
        public object Value { get; set; }
        /// <summary>
        /// Заголовок
        /// </summary>
        public string Label { get; set; }
        
        #region Overrides
        
        /// <summary>
        /// Сравнивает другой объект с данным
        /// </summary>
        /// <param name="obj">Другой объект</param>
        /// <returns>Истина, если объекты равны</returns>
        public override bool Equals(object obj)
        {
            if (obj is ListElement)
            {
                ListElement listElement = obj as ListElement;
                // Two elements are equal only when both the label and the value match; the value
                // uses its own Equals.
                return (string.Equals(Label, listElement.Label) &&
                    Value.Equals(listElement.Value)) ? true : false;
            }
            else
            {
                return false;
            }
        }
        
        /// <summary>
        /// Хеш код
        /// </summary>
        /// <returns>Хеш код объекта</returns>
        public override int GetHashCode()
        {
            // The hash combines label and value, which keeps it consistent with Equals, but it
            // changes if either property is set after the element is placed in a hashed
            // collection; the setters also accept null, which then makes this throw.
            return Label.GetHashCode() ^ Value.GetHashCode();
        }

        /// <summary>
        /// Строковое представление объекта
        /// </summary>
        /// <returns>Строковое представление объекта</returns>
        public override string ToString()
        {
            return Label;
        }
        
        #endregion
    }
}

using System;
using System.ComponentModel;

namespace Ralvatix.Clients.OPCDAClient.Resources
{
    /// <summary>
    /// Может использоваться для локализации текста, отображаемого в атрибутах (например, свойства).
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
    internal sealed class LCategoryAttribute : CategoryAttribute
    {
        /// <summary>
        /// Инициализация экземпляра данной категорией. 
        /// В текущей реализации производится попытка загрузить значение строкового ресурса,
        /// псевдоним которого равен переданному методу. 
        /// Само значение переданной категории при этом игнорируется.
        /// </summary>
        /// <param name="category">Псвдоним ресурса.</param>
        public LCategoryAttribute(String category): base(category)
        {
        }

        /// <summary>
        /// Загрузка из ресурсов строкового ресурса по его псевданиму,
        /// который равен переданному явно в конструкторе значению. 
        /// При этом само это явно переданное значение игнорируется.
        /// Такого поведения достигает тем, что перегружает данный метод.
        /// </summary>
        /// <param name="name">Явно переданное значение в конструкторе. 
        /// Параметр игнорируется. Загрузка производится по псевдониму.</param>
        /// <returns>Искомая строка или null, если данных нет.</returns>
        protected override String GetLocalizedString(String name)
        {
            // CategoryAttribute calls this once and caches the result; when the key has no
            // resource the null return keeps the key itself as the category.
            return LR.GetString(name);
        }
    }
}

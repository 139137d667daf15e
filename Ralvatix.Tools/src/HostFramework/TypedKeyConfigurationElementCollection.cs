using System.Configuration;

namespace Ralvatix.Tools.HostFramework
{
    /// <summary>
    /// Представляет типизированную коллекцию элементов конфигурации с заданным ключом.
    /// </summary>
    /// <typeparam name="T">Тип элементов конфигурации в коллекции.</typeparam>
    /// <typeparam name="K">Тип ключа в коллекции.</typeparam>
    public abstract class TypedKeyConfigurationElementCollection<T, K> : TypedConfigurationElementCollection<T>
        where T : ConfigurationElement, new()
    {
        #region Свойства

        /// <summary>
        /// Получает элемент конфигурации с указанным ключом.
        /// </summary>
        public T this[K key]
        {
            // Returns null when no element has the given key.
            get { return (T) BaseGet(key); }
        }

        #endregion

        #region Методы

        /// <summary>
        /// Удаляет объект конфигурации из свойств по заданному ключу.
        /// </summary>
        public void Remove(K key)
        {
            BaseRemove(key);
        }

        /// <summary>
        /// Для указанного номера индекса возвращает ключ элемента конфигурации.
        /// </summary>
        public K GetKey(int index)
        {
            // K must be the runtime type of the key the derived collection returns from
            // GetElementKey, for example string for a collection keyed by a name. Otherwise this
            // cast throws InvalidCastException.
            return (K) BaseGetKey(index);
        }

        #endregion
    }
}

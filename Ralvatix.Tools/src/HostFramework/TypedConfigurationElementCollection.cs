using System.Configuration;

namespace Ralvatix.Tools.HostFramework
{
    /// <summary>
    /// Базовый класс введения строго типизованных коллекций для ConfigurationSection объектов.
    /// </summary>
    /// <typeparam name="T"> Тип коллекции. </typeparam>
    public abstract class TypedConfigurationElementCollection<T> : ConfigurationElementCollection
        where T : ConfigurationElement, new()
    {
        /// <summary>
        /// Returns one static empty collection, shared by every instance with the same T. The
        /// elements themselves are held by the base collection.
        /// </summary>
        protected override ConfigurationPropertyCollection Properties
        {
            get
            {
                return s_properties;
            }
        }

        /// <summary>
        /// Получение объекта по индексу.
        /// </summary>
        /// <param name="index"> Индекс. </param>
        /// <returns> Объект. </returns>
        public T this[int index]
        {
            get
            {
                return ((T)(BaseGet(index)));
            }

            // Any element already at the index is removed first, so the new one takes that
            // position.
            set
            {
                if (BaseGet(index) != null)
                    BaseRemoveAt(index);

                BaseAdd(index, value);
            }
        }

        /// <summary>
        /// Получение объекта по имени.
        /// </summary>
        /// <param name="name"> Имя. </param>
        /// <returns> Объект. </returns>
        public new T this[string name]
        {
            get
            {
                return ((T)(BaseGet(name)));
            }
        }

        /// <summary>
        /// Метод добавления объекта в коллекцию.
        /// </summary>
        /// <param name="elemet"> Объект. </param>
        public void Add(T elemet)
        {
            BaseAdd(elemet);
        }

        /// <summary>
        /// Метод удаления объекта из коллекции. 
        /// </summary>
        /// <param name="name"> Имя объекта, который надо удалить. </param>
        public void Remove(string name)
        {
            BaseRemove(name);
        }

        /// <summary>
        /// Метод удаления объекта из коллекции. 
        /// </summary>
        /// <param name="elemet"> Объект, который надо удалить. </param>
        public void Remove(T elemet)
        {
            // The key comes from GetElementKey, which the derived class defines. Any element with
            // an equal key is removed, even if it is a different instance.
            BaseRemove(GetElementKey(elemet));
        }

        /// <summary>
        /// Метод очистки коллекции. 
        /// </summary>
        public void Clear()
        {
            BaseClear();
        }

        /// <summary>
        /// Метод удаления объекта из коллекции по индексу. 
        /// </summary>
        /// <param name="index"> Индекс объекта. </param>
        public void RemoveAt(int index)
        {
            BaseRemoveAt(index);
        }

        /// <summary>
        /// Assumes keys are strings. Any other key type makes the cast throw.
        /// </summary>
        public string GetKey(int index)
        {
            return (string)BaseGetKey(index);
        }

        /// <summary>
        /// The new() constraint on T is what lets the base class create elements while reading
        /// configuration.
        /// </summary>
        protected override ConfigurationElement CreateNewElement()
        {
            return (ConfigurationElement)new T();
        }

        private static readonly ConfigurationPropertyCollection s_properties = new ConfigurationPropertyCollection();
    }
}

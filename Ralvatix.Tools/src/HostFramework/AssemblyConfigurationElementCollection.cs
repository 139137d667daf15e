using System;
using System.Configuration;

namespace Ralvatix.Tools.HostFramework
{
    /// <summary>
    /// Класс представляет собой информацию о сборке компонентов,
    /// использующихся в системе.
    /// </summary>
    internal sealed class AssemblyDescriptionConfigurationElement : ConfigurationElementWithCachedProperties
    {
        /// <summary>
        /// Возаращает название сборки данного компонента.
        /// </summary>
        [ConfigurationProperty("name", IsRequired = true)]
        public string Name
        {
            // Required, because the name is also the key of the element in the collection.
            get { return (string) this["name"]; }
        }

        /// <summary>
        /// Возвращает описание сборки данного компонента.
        /// </summary>
        [ConfigurationProperty("description", IsRequired = false)]
        public string Description
        {
            get { return (string) this["description"]; }
        }
    }

    /// <summary>
    /// Вспомогательный класс, представляющий конфигурационную коллекцию компонентов,
    /// использующихся в системе.
    /// </summary>
    [ConfigurationCollection(typeof (AssemblyDescriptionConfigurationElement), CollectionType =
        ConfigurationElementCollectionType.AddRemoveClearMap)]
    internal sealed class AssemblyDescriptionConfigurationElementCollection : TypedConfigurationElementCollection<
        AssemblyDescriptionConfigurationElement>
    {
        /// <summary>
        /// Возвращает тип коллекции.
        /// </summary>
        public override ConfigurationElementCollectionType CollectionType
        {
            // Must agree with the ConfigurationCollection attribute on the class, so the file may
            // use add, remove and clear elements.
            get { return ConfigurationElementCollectionType.AddRemoveClearMap; }
        }

        /// <summary>
        /// Возвращает ключ для указанного элемента конфигурации.
        /// </summary>
        /// <param name="element">
        /// Элемент конфигурации, из которого требуется получить ключ свойств.
        /// </param>
        /// <returns>
        /// Объект, используемый в качестве идентификатора в коллекции.
        /// </returns>
        protected override Object GetElementKey(ConfigurationElement element)
        {
            // Entries are keyed by Name. A remove element therefore acts by name, and two add
            // elements with the same name at one level are rejected when the file is read.
            return ((AssemblyDescriptionConfigurationElement) element).Name;
        }
    }
}

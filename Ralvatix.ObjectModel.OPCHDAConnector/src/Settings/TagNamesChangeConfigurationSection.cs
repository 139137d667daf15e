using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;

namespace Ralvatix.ObjectModel.OPCHDAConnector.Settings
{
    /// <summary>
    /// Конфигурационный элемент с настройками изменения имён тегов сервера.
    /// </summary>
    public sealed class TagNamesChangeConfigurationElement : ConfigurationElementWithCachedProperties
    {
        /// <summary>
        /// Идентификатор сервера и имя компьютера.
        /// </summary>
        [ConfigurationProperty("serverIdAndComputer", IsRequired = true)]
        public string ServerIdAndComputer
        {
            get { return (string)this["serverIdAndComputer"]; }
            set { this["serverIdAndComputer"] = value; }
        }

        /// <summary>
        /// Настройки изменения имён тегов.
        /// </summary>
        public KeyValuePair<string, string>[] TagNamesChangeSettings
        {
            get
            {
                // Stored as Base64 of a BinaryFormatter stream. An absent setting makes
                // FromBase64String or Deserialize throw, so callers must write this before reading
                // it.
                var memoryStream = new MemoryStream(Convert.FromBase64String(TagNamesChangeSettingsInternal));
                var formatter = new BinaryFormatter();
                // The binder admits only the string pair array, its element type and string; any
                // other type in the stream fails deserialization.
                formatter.Binder = new TagNamesChangeSettingsBinder();
                return (KeyValuePair<string, string>[])formatter.Deserialize(memoryStream);
            }
            set
            {
                var memoryStream = new MemoryStream();
                // Serialized without the binder; only reading is restricted.
                new BinaryFormatter().Serialize(memoryStream, value);
                TagNamesChangeSettingsInternal = Convert.ToBase64String(memoryStream.ToArray());
            }
        }

        /// <summary>
        /// Внутреннее поле для работы свойства TagNamesChangeSettings.
        /// </summary>
        [ConfigurationProperty("tagNamesChangeSettings")]
        public string TagNamesChangeSettingsInternal
        {
            get { return (string)this["tagNamesChangeSettings"]; }
            set { this["tagNamesChangeSettings"] = value; }
        }

        /// <summary>
        /// Признак - показывать ли диалог изменения имён тегов.
        /// </summary>
        [ConfigurationProperty("isShowTagNamesChangeDialog")]
        public bool IsShowTagNamesChangeDialog
        {
            get { return (bool)this["isShowTagNamesChangeDialog"]; }
            set { this["isShowTagNamesChangeDialog"] = value; }
        }

        /// <summary>
        /// Признак - запускать ли коннектор.
        /// </summary>
        [ConfigurationProperty("startConnector", DefaultValue = true)]
        public bool IsStartConnector
        {
            // A missing attribute counts as true, so the connector starts unless this was
            // explicitly set to false.
            get { return this["startConnector"] == null || (bool)this["startConnector"]; }
            set { this["startConnector"] = value; }
        }

        /// <summary>
        /// Ограничивает десериализацию настроек изменения имён тегов их собственными типами.
        /// </summary>
        private sealed class TagNamesChangeSettingsBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Returns null for a type that cannot be resolved, which then fails the comparison
                // below and throws.
                var type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type == typeof(KeyValuePair<string, string>[]) ||
                    type == typeof(KeyValuePair<string, string>) ||
                    type == typeof(string))
                {
                    return type;
                }
                throw new SerializationException("Unexpected type in tag names change settings: " + typeName);
            }
        }
    }

    /// <summary>
    /// Коллекция конфигурационных элементов с настройками OPCHDA коннектора.
    /// </summary>
    [ConfigurationCollection(typeof(TagNamesChangeConfigurationElement), CollectionType = ConfigurationElementCollectionType.AddRemoveClearMap)]
    public sealed class TagNamesChangeConfigurationElementCollection : TypedConfigurationElementCollection<TagNamesChangeConfigurationElement>
    {
        /// <summary>
        /// Тип коллекции.
        /// </summary>
        public override ConfigurationElementCollectionType CollectionType
        {
            get { return ConfigurationElementCollectionType.AddRemoveClearMap; }
        }

        /// <summary>
        /// Ключ для элемента.
        /// </summary>
        /// <param name="element">Элемент.</param>
        /// <returns>Ключ.</returns>
        protected override object GetElementKey(ConfigurationElement element)
        {
            // Elements are keyed by ServerIdAndComputer, so one entry per server and computer
            // pair; adding a second with the same key replaces or clashes per AddRemoveClearMap
            // rules.
            return ((TagNamesChangeConfigurationElement)element).ServerIdAndComputer;
        }
    }

    /// <summary>
    /// Секция конфигурации OPCHDA коннектора.
    /// </summary>
    public sealed class TagNamesChangeConfigurationSection : ConfigurationSectionWithCachedProperties
    {
        /// <summary>
        /// Имя секции.
        /// </summary>
        public const string SectionName = "tagNamesChange";

        /// <summary>
        /// Секция конфигурации OPCHDA коннектора.
        /// </summary>
        public TagNamesChangeConfigurationSection()
        {
            // Lets the section be stored down to the roaming or local user level, so each user
            // keeps their own renaming settings.
            SectionInformation.AllowExeDefinition = ConfigurationAllowExeDefinition.MachineToLocalUser;
        }

        /// <summary>
        /// Коллекция конфигурационных элементов с настройками OPCHDA коннектора.
        /// </summary>
        [ConfigurationProperty("servers")]
        public TagNamesChangeConfigurationElementCollection Servers
        {
            get
            {
                return (TagNamesChangeConfigurationElementCollection)this["servers"];
            }
        }

        /// <summary>
        /// Метод для обработки макросов с путями к файлам, и получения имени для файла конфигурации коннектора.
        /// </summary>
        /// <param name="connector">Коннектор для которого необходимо обработать макросы расположения конфигурационного файла.</param>
        /// <returns>Обработанное название конфигурационного файла.</returns>
        public static string CreateConfigFileName(ProjectItemBoundObject connector)
        {
            // Config file sits beside the project file with ".opchda.config" appended after path
            // macros are expanded.
            return PathMacroses.ProcessPathMacroses(connector.ProjectItem.FileName) + ".opchda.config";
        }
    }
}

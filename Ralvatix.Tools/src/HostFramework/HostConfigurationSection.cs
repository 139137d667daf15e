using System.Configuration;

namespace Ralvatix.Tools.HostFramework
{
    internal sealed class HostConfigurationSection : ConfigurationSectionWithCachedProperties
    {
        #region Константы

        /// <summary>
        /// Must match the element name of the section in the configuration file, because the
        /// section is looked up under this name.
        /// </summary>
        public static readonly string SectionName = "hostConfiguration";

        #endregion

        #region Свойства

        /// <summary>
        /// Возвращает сокращённое имя компании.
        /// </summary>
        [ConfigurationProperty("groupName", IsRequired = true)]
        public string GroupName
        {
            // Each indexer name must stay equal to the name in the ConfigurationProperty attribute
            // above it.
            get { return (string) this["groupName"]; }
        }

        /// <summary>
        /// Возвращает полное имя компании.
        /// </summary>
        [ConfigurationProperty("groupNameFull", IsRequired = true)]
        public string GroupNameFull
        {
            get { return (string) this["groupNameFull"]; }
        }

        /// <summary>
        /// Возвращает путь расположения конфигурационных файлов программного комплекса.
        /// </summary>
        [ConfigurationProperty("settingsPath", IsRequired = true)]
        public string SettingsPath
        {
            get { return (string) this["settingsPath"]; }
        }

        /// <summary>
        /// Возвращает признак отображения графического интерфейса программного комплекса.
        /// </summary>
        [ConfigurationProperty("isUIEnable", IsRequired = true)]
        public bool IsUIEnable
        {
            // Converted to bool from the attribute text, e.g. "true". A missing attribute fails
            // already when the section is loaded, because it is required.
            get { return (bool) this["isUIEnable"]; }
        }

        /// <summary>
        /// Возвращает количество попыток получения соединения с сервером базы данных.
        /// </summary>
        [ConfigurationProperty("retryCount", IsRequired = false), DefaultSettingValue("5")]
        public string RetryCount
        {
            // Kept as a string; callers convert it to a number.
            get { return (string) this["retryCount"]; }
        }

        /// <summary>
        /// Возвращает время ожидания подключения к серверу базы данных.
        /// </summary>
        [ConfigurationProperty("loginTimeout", IsRequired = false), DefaultSettingValue("60")]
        public string LoginTimeout
        {
            get { return (string) this["loginTimeout"]; }
        }

        /// <summary>
        /// Возвращает версию CLR для запуска внедренного хоста.
        /// </summary>
        [ConfigurationProperty("CLRVersion", IsRequired = true)]
        public string CLRVersion
        {
            get { return (string) this["CLRVersion"]; }
        }

        /// <summary>
        /// Тип CLR для запуска внедренного хоста.
        /// </summary>
        [ConfigurationProperty("CLRType", IsRequired = true)]
        public string CLRType
        {
            get { return (string) this["CLRType"]; }
        }

        /// <summary>
        /// Указывает стартовый язык при запуске системы.
        /// </summary>
        [ConfigurationProperty("initialLanguage", IsRequired = true)]
        public string InitialLanguage
        {
            get { return (string) this["initialLanguage"]; }
        }

        /// <summary>
        /// Указывает тип запускаемой конфигурации.
        /// </summary>
        [ConfigurationProperty("startupType", IsRequired = true)]
        public string StartupType
        {
            get { return (string) this["startupType"]; }
        }

        /// <summary>
        /// Возавращает компоненты при запуске.
        /// </summary>
        [ConfigurationProperty("assemblies")]
        public AssemblyConfigurationElementCollection Assemblies
        {
            // The "assemblies" element is optional. When it is absent, an empty collection is
            // returned.
            get { return (AssemblyConfigurationElementCollection) this["assemblies"]; }
        }

        #endregion
    }
}

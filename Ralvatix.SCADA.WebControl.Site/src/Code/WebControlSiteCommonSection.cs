using System.ComponentModel;
using System.Configuration;

namespace Ralvatix.SCADA.WebControl.Site.Code
{
	/// <summary>
	/// Класс описывает секцию с информацией о доступных серверах приложений.
	/// </summary>
	public class WebControlSiteCommonSection : ConfigurationSection
	{
		#region Public constants

		/// <summary>
		/// Имя секции.
		/// </summary>
		public const string SectionName = "commonSettings";
		#endregion

        #region Constructors

		public WebControlSiteCommonSection()
			: base()
		{
			// Allows the section to be declared at machine, application, roaming-user and
			// local-user level. This setting applies to executable configuration files.
			this.SectionInformation.AllowExeDefinition = ConfigurationAllowExeDefinition.MachineToLocalUser;
		}
		#endregion

        #region Properties

        /// <summary>
        /// Значение по умолчанию для времени обновления изображение мнемосхемы.
        /// </summary>
        [Browsable(false)]
        [ConfigurationProperty(@"MnemoshemeDefaultRefreshRate", IsRequired = true)]
        public int MnemoshemeDefaultRefreshRate
        {
            // Required: if the attribute is absent, loading the section throws
            // ConfigurationErrorsException.
            get { return (int)this[@"MnemoshemeDefaultRefreshRate"]; }

            set { this[@"MnemoshemeDefaultRefreshRate"] = value; }
        }

        /// <summary>
        /// Значение по умолчанию для количества кликов, ассациированных с аудиофайлом.
        /// </summary>
        [Browsable(false)]
        [ConfigurationProperty(@"AssociatedClicksCount", DefaultValue = 3)]
        public int AssociatedClicksCount
        {
            // Reads as 3 when the attribute is omitted.
            get { return (int)this[@"AssociatedClicksCount"]; }

            set { this[@"AssociatedClicksCount"] = value; }
        }

        /// <summary>
        /// Значение по умолчанию для задержки воспроизводимых щелчков, в мсек.
        /// </summary>
        [Browsable(false)]
        [ConfigurationProperty(@"AssociatedClickDelay", DefaultValue = 5000)]
        public int AssociatedClickDelay
        {
            // In milliseconds. When the attribute is omitted it reads as 5000, that is five
            // seconds.
            get { return (int)this[@"AssociatedClickDelay"]; }

            set { this[@"AssociatedClickDelay"] = value; }
        }

        /// <summary>
        /// Почтовый адрес, на который пользователи будут получать уведомление о неполадках.
        /// </summary>
        [Browsable(false)]
        [ConfigurationProperty(@"SupportMailAdress")]
        public string SupportMailAdress
        {
            get { return (string)this[@"SupportMailAdress"]; }

            set { this[@"SupportMailAdress"] = value; }
        }

		/// <summary>
		/// Получение коллекции серверов приложений.
		/// </summary>
		[Browsable(false)]
		[ConfigurationProperty(@"applicationServers", IsDefaultCollection = false, IsRequired = true)]
		[ConfigurationCollection(typeof(ApplicationServerListConfigurationElementCollection),
			AddItemName = @"add", ClearItemsName = @"clear", RemoveItemName = @"remove")]
		public ApplicationServerListConfigurationElementCollection ApplicationServerList
		{
			// Required. In the XML, add, clear and remove elements build the list. There is no
			// setter, so the collection is changed in place.
			get { return (ApplicationServerListConfigurationElementCollection)this[@"applicationServers"]; }
		}

        /// <summary>
        /// Интервал обновления формы клиента.
        /// </summary>
        [Browsable(false)]
        [ConfigurationProperty(@"SoundDefaultRefreshRate", IsRequired = true)]
        public int SoundDefaultRefreshRate
        {
            // Also required. Omitting it fails the load in the same way.
            get { return (int)this[@"SoundDefaultRefreshRate"]; }

            set { this[@"SoundDefaultRefreshRate"] = value; }
        }
        #endregion
	}
}

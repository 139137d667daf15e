using System;
using System.ComponentModel;
using System.Configuration;
using Ralvatix.Tools.HostFramework;


namespace Ralvatix.SCADA.WebControl
{
	/// <summary>
	/// Описывает общие настройки приложения-контроллера клиентских сессий SCADA системы представления (WebControl)
	/// </summary>
	class WebControlApplicationCommonSection : ConfigurationSectionWithCachedProperties
	{
		public static readonly string SectionName = "commonSettings";
		
		public WebControlApplicationCommonSection()
		{
			// Allows these settings to be overridden down to the per-user local configuration
			// level.
			SectionInformation.AllowExeDefinition = ConfigurationAllowExeDefinition.MachineToLocalUser;
		}

		/// <summary>
		/// Получает период жизни неиспользуемой клиентской пользовательской сессии <see cref="RemoteProject"/>.
		/// </summary>
		[Browsable(false)]
		[ConfigurationProperty("userSessionLeasingTime", IsRequired = true)]
		public TimeSpan UserSessionLeasingTime
		{
			get
			{
				return (TimeSpan)this["userSessionLeasingTime"];
			}
			set
			{
				this["userSessionLeasingTime"] = value;
			}
		}

		/// <summary>
		/// Получает период жизни хоста проекта по отношению к клиентским сессиям
		/// </summary>
		[Browsable(false)]
		[ConfigurationProperty("projectLeasingTime", IsRequired = true)]
		public TimeSpan ProjectLeasingTime
		{
			get
			{
				return (TimeSpan)this["projectLeasingTime"];
			}
			set
			{
				this["projectLeasingTime"] = value;
			}
		}

        /// <summary>
        /// Получает номер стартового порта сервера веб-клиента
        /// </summary>
        [Browsable(false)]
        [ConfigurationProperty("startWebSessionsPort", IsRequired = false, DefaultValue = 49152)]
        public Int32 StartWebSessionsPort
        {
            get
            {
                return (Int32) this["startWebSessionsPort"];
            }
            set
            {
                this["startWebSessionsPort"] = value;
            }
        }

        /// <summary>
        /// Получает номер конечного порта сервера веб-клиента
        /// </summary>
        [Browsable(false)]
        [ConfigurationProperty("endWebSessionsPort", IsRequired = false, DefaultValue = 65535)]
        public Int32 EndWebSessionsPort
        {
            get {return (Int32) this["endWebSessionsPort"];}
            set
            {
                this["endWebSessionsPort"] = value;
            }
        }

        /// <summary>
        /// Освобождать ли неиспользуемые виды.
        /// </summary>
        [Browsable(false)]
        [ConfigurationProperty("collectUnusedViews", IsRequired = false, DefaultValue = false)]
        public Boolean CollectUnusedViews
        {
            get
            {
                return (bool) this["collectUnusedViews"];
            }
            set
            {
                this["collectUnusedViews"] = value;
            }
        }
	}
}

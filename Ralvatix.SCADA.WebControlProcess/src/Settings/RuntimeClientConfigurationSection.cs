using System.Configuration;
using Ralvatix.Tools.HostFramework;


namespace Ralvatix.SCADA.WebControl.Process.Settings
{
	/*****************************************************************************/
	/* class RuntimeClientConfigurationSection                                   */
	/*****************************************************************************/
    internal sealed class RuntimeClientConfigurationSection : 
		ConfigurationSectionWithCachedProperties
	{
		#region Members

		public const string SectionName = "runtimeClientConfiguration";

		#endregion

		#region Constructor

		public RuntimeClientConfigurationSection()
		{
            // Lets the section be defined at every level down to the roaming user file, which is
            // the level Utilities opens.
            SectionInformation.AllowExeDefinition =
                ConfigurationAllowExeDefinition.MachineToRoamingUser;
		}

		#endregion

		#region Properties

		[ConfigurationProperty("projects")]
		public RemoteProjectConfigurationElementCollection Projects
		{
			get => (RemoteProjectConfigurationElementCollection)this["projects"];
        }

        /// <summary>
        /// Свойство выгрузки данных из архивов при завершении
        /// работы с проектом
        /// </summary>
        [ConfigurationProperty("MovingOffHistoryOnExit")]
		public bool MovingOffHistoryOnExit
		{
			// An absent attribute reads as false.
			get => (bool)this["MovingOffHistoryOnExit"];
            set => this["MovingOffHistoryOnExit"] = value;
        }

        /// <summary>
        /// Сохранять в историю измерения,
        /// что значения в канале не изменились.
        /// </summary>
        [ConfigurationProperty("SaveRealData")]
		public bool SaveRealData
		{
			get => (bool)this["SaveRealData"];
            set => this["SaveRealData"] = value;
        }

        /// <summary>
        /// Объем дискового пространства, отведенного под хранение
        /// данных одного проекта (МБ).
        /// </summary>
        [ConfigurationProperty("DiskSpaceSize")]
		public int DiskSpaceSize
		{
			// An absent attribute reads as 0, which LoadConnectionHistorySettings treats as "use
			// 100 MB".
			get => (int)this["DiskSpaceSize"];
            set => this["DiskSpaceSize"] = value;
        }

        /// <summary>
        /// Пользовательская папка для хранения хранилища данных OI
        /// </summary>
        [ConfigurationProperty("DepositoryDirectory")]
		public string DepositoryDirectory
		{
			get => (string)this["DepositoryDirectory"];
            set => this["DepositoryDirectory"] = value;
        }
        #endregion
    }
}

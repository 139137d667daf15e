/*
 * Holds the DevEnv projects folder as a global settings item. The constructor reads the folder
 * from the per-user configuration of the DevEnv assembly, an editor control edits it through
 * ProjectsFolder, and Validate checks it. ApplyChanges then writes it back into the same section.
 * Both reading and writing open the configuration inside a FileSync keyed by ConfigurationMutexId,
 * and the in-memory value is guarded by m_sync.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Configuration;
using Ralvatix.ObjectModel;
using Ralvatix.SCADA.Devenv.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Synchronization;

namespace Ralvatix.SCADA.Devenv.Settings
{
	/// <summary>
	/// Глобальная конфигурация в группе папок
	/// </summary>
	[Serializable]
	[GlobalConfigurationMaker("DevEnv")]
	public class FoldersGlobalConfigurationItem : IConfigurationItem, IDirtyState, IHelpAvailable
	{
		public const string SectionName = "foldersGlobalConfiguration";

		/// <summary>
		/// The constructor and ApplyChanges both use this value, so both open the configuration
		/// under the same FileSync identity.
		/// </summary>
		private const string ConfigurationMutexId = "{FA63EFAF-288C-43e5-BE29-C0125CAC2982}";
		private const string DevEnvAssemblyFileName = "Ralvatix.SCADA.DevEnv.dll";

		#region Inner class

		/// <summary>
		/// Класс ConfigurationSection для доступа к параметрам из файла конфигурации
		/// </summary>
		private class FoldersGlobalConfigurationSection : ConfigurationSectionWithCachedProperties
		{
			#region ConstructorsDestructors

			/// <summary>
			/// Инициализировать экземпляр класса
			/// </summary>
			public FoldersGlobalConfigurationSection()
			{
				// Lets this section be declared in per-user files, matching the
				// PerUserRoamingAndLocal level used when the configuration is opened.
				SectionInformation.AllowExeDefinition =
					ConfigurationAllowExeDefinition.MachineToLocalUser;
			}

			#endregion // ConstructorsDestructors

			#region Propeties

			/// <summary>
			/// Получить или задать папку с проектами
			/// </summary>
			[ConfigurationProperty("projectsFolder", IsRequired = true)]
			public string ProjectsFolder
			{
				get { return (string) this["projectsFolder"]; }
				set { this["projectsFolder"] = value; }
			}

			#endregion // Propeties
		}

		#endregion // Inner class

		#region Fields

		/// <summary>
		/// Starts true, and nothing in this class clears it; callers change it through IsDirty.
		/// </summary>
		private bool m_isDirty = true;
		/// <summary>
		/// Used when the configuration holds no section yet; for example, a first run keeps the
		/// Personal folder plus 'DataRate Projects'.
		/// </summary>
		private string m_projectFolder =
			Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "DataRate Projects");

		private readonly object m_sync = new object();

		#endregion // Fields

		#region ConstructorsDestructors

		/// <summary>
		/// Инициализировать экземпляр класса
		/// </summary>
		public FoldersGlobalConfigurationItem()
		{
			Configuration config;
            using (var fileSync = new FileSync(ConfigurationMutexId))
			{
				config = HostConfiguration.Instance.OpenAssemblyConfiguration(
					DevEnvAssemblyFileName, ConfigurationUserLevel.PerUserRoamingAndLocal);
			}
			// Sections returns null when the section was never saved, and the cast throws if a
			// section of another type is stored under this name.
			var config2 = (FoldersGlobalConfigurationSection) config.Sections[SectionName];

			if ((config2 != null))
			{
				m_projectFolder = config2.ProjectsFolder;
			}
		}

		#endregion // ConstructorsDestructors

		#region Properties

		/// <summary>
		/// Получить или задать папку с проектами
		/// </summary>
		public string ProjectsFolder
		{
			get
			{
				// Reads and writes both take m_sync, so access from the editor and from other
				// threads is serialized.
				lock (m_sync)
				{
					return m_projectFolder;
				}
			}
			set
			{
				lock (m_sync)
				{
					m_projectFolder = value;
				}
			}
		}

		/// <summary>
		/// Создать конфигурацию
		/// </summary>
		/// <returns></returns>
		public static FoldersGlobalConfigurationItem Create()
		{
			return new FoldersGlobalConfigurationItem();
		}

		#endregion

        #region IConfigurationItem members

        /// <summary>
        /// Получить полное имя части конфигурации
        /// </summary>
        public string FullName
		{
			get { return Strings.FoldersSettingsGroup_path; }
		}

		/// <summary>
		/// Получить иконку
		/// </summary>
		public Icon Icon
		{
			get { return LR.GetIcon("Properties.ico"); }
		}

		/// <summary>
		/// Создать редактор параметров
		/// </summary>
		/// <returns></returns>
		public Control CreateEditor()
		{
			var control = new FoldersSettingsControl(this) ;
			return control;
		}

		/// <summary>
		/// Проверить допустимость введённых значений
		/// </summary>
		/// <param name="message">Сообщение об ошибке</param>
		/// <returns><c>true</c>, if value is valid, otherwise <c>false</c></returns>
		public bool Validate(out string message)
		{
			// The checks run in order and stop at the first failure, so an empty string reports
			// ProjectsFolderIsEmpty before the character test runs.
			if (ProjectsFolder.Length == 0)
			{
				message = Strings.ProjectsFolderIsEmpty;
				return false;
			}

			// For example, 'C:\Proj|A' fails here because '|' is among the invalid path
			// characters.
			if (ProjectsFolder.IndexOfAny(Path.GetInvalidPathChars()) != -1)
			{
				message = Strings.ProjectsFolderIsInvalid;
				return false;
			}

			message = string.Empty;
			return true;
		}

		/// <summary>
		/// Применить введённые параметры
		/// </summary>
		public void ApplyChanges()
		{
            // The configuration is reopened inside the FileSync block, so the save starts from the
            // file as it is now rather than from the copy read by the constructor.
            using (var fileSync = new FileSync(ConfigurationMutexId))
			{
				Configuration config = HostConfiguration.Instance.OpenAssemblyConfiguration(
					DevEnvAssemblyFileName, ConfigurationUserLevel.PerUserRoamingAndLocal);
				var configSection = (FoldersGlobalConfigurationSection) config.Sections[SectionName];

				// On the first save no section exists, so a new one is created and registered
				// under SectionName before the value is set.
				if (configSection == null)
				{
					configSection = new FoldersGlobalConfigurationSection();
					config.Sections.Add(SectionName, configSection);
				}

				configSection.ProjectsFolder = ProjectsFolder;

				// A failed save is only logged: the method returns normally and IsDirty is left
				// unchanged.
				try
				{
					config.Save();
				}
				catch (Exception ex)
				{
					Log.TraceError(ObjectModelLog.Trace, ex, null);
				}
			}
		}

		#endregion // IConfigurationItem members

		#region IDirtyState members

		/// <summary>
		/// Имеются ли изменения
		/// </summary>
		public bool IsDirty
		{
			get { return m_isDirty; }
			set { m_isDirty = value; }
		}

		#endregion

        #region IHelpAvailable Members

        /// <summary>
        /// Help availability
        /// </summary>
        public bool IsHelpAvailable
        {
            // No help is offered, and ShowHelp does nothing.
            get { return false; }
        }

        /// <summary>
        /// Show help
        /// </summary>
        public void ShowHelp() { }

        #endregion // IHelpAvailable Members
    }
}

using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.Utilities;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using System.Diagnostics;
using Ralvatix.Tools.Logging;
using System.IO;

namespace Ralvatix.Tools.HostFramework
{
	/// <summary>
	/// Синхронизированная секция в файле конфигурации.
	/// </summary>
	public sealed class HostConfiguration
	{
		#region Поля

		/// <summary>
		/// Guards creation of the single instance and every write of the language setting in this
		/// process.
		/// </summary>
		private static readonly object _sync = new object();

		/// <summary>
		/// Единственный экземпляр класса.
		/// </summary>
		private static HostConfiguration _instance;

		/// <summary>
		/// Папка настроек.
		/// </summary>
		public const string SettingsFolder = "Settings";

		/// <summary>
		/// Имя синхронизированной секции.
		/// </summary>
		public const string ConfigurationSyncName = "{FA63EFAF-288C-43e5-BE29-C0125CAC2982}";

		/// <summary>
		/// Полное имя файла конфигурации.
		/// </summary>
		private readonly string _configFullName;

		/// <summary>
		/// Имя приложения.
		/// </summary>
		private string _name = string.Empty;

		/// <summary>
		/// Имя группы.
		/// </summary>
		private string _groupName = string.Empty;

		/// <summary>
		/// Полное ниям группы.
		/// </summary>
		private string _groupNameFull = string.Empty;

		/// <summary>
		/// Путь для хранения настроек.
		/// </summary>
		private string _settingsPath = string.Empty;

		/// <summary>
		/// Глобальный путь для хранения настроек.
		/// </summary>
		private string _globalSettingsPath;

		/// <summary>
		/// Роуминговый путь для хранения настроек.
		/// </summary>
		private string _roamingSettingsPath;

		/// <summary>
		/// Локальный путь для хранения настроек.
		/// </summary>
		private string _localSettingsPath;

		/// <summary>
		/// Разрешить интерфейс пользователя?
		/// </summary>
		private bool _isUIEnabled = true;

		/// <summary>
		/// Файл справки.
		/// </summary>
		private string _helpFile = string.Empty;

		/// <summary>
		/// Адрес сайта.
		/// </summary>
		private string _site = string.Empty;

		/// <summary>
		/// Адрес сайта.
		/// </summary>
		private string _selmeNixSite = string.Empty;


		/// <summary>
		/// Адрес электронной почты.
		/// </summary>
		private string _supportEmail = string.Empty;

		/// <summary>
		/// Адрес электронной почты.
		/// </summary>
		private string _supportEmail2 = string.Empty;

		/// <summary>
		/// Текущий язык.
		/// </summary>
		private string _language = string.Empty;

		/// <summary>
		/// Тип запуска приложения.
		/// </summary>
		private string _startupType = string.Empty;

		/// <summary>
		/// Имена сборок.
		/// </summary>
		#pragma warning disable CS0649
		private string[] _assemblies = new string[0];
		#pragma warning restore CS0649

		/// <summary>
		/// Основные сборки
		/// </summary>
		#pragma warning disable CS0649
		private string[] _vitalAssemblies = new string[0];
		#pragma warning restore CS0649

		/// <summary>
		/// Описания сборок.
		/// </summary>
		private readonly Dictionary<string, string> _assemblyDescriptions = new Dictionary<string, string>();

		/// <summary>
		/// Количество попыток поключения к БД
		/// </summary>
		private string _retryCount = string.Empty;

		/// <summary>
		/// Таймаут при логине
		/// </summary>
		private string _loginTimeout = string.Empty;

		#endregion

		#region Конструкторы

		/// <summary>
		/// Инициализирует новый экземпляр класса.
		/// </summary>
		private HostConfiguration()
		{
			// Initialize reads _configFullName, so it stays null here and the config file is
			// derived from the running module's name.
			Initialize();
		}

		private HostConfiguration(string configFullName)
		{
			// Must be set before Initialize, because the default config name, the file map
			// directory and the non-localized load all read it.
			_configFullName = configFullName;
			Initialize();
		}
		#endregion

		#region Свойства

		/// <summary>
		/// Возвращает единственный экземпляр класса
		/// <see cref="HostConfiguration"/> 
		/// </summary>
		public static HostConfiguration Instance
		{
			// Builds the instance from the module's config file unless Create ran earlier. Once an
			// instance exists, later Create calls change nothing.
			get
			{
				if (_instance == null)
				{
					lock (_sync)
					{
						if (_instance == null)
						{
							_instance = new HostConfiguration();
						}
					}
				}
				return _instance;
			}
		}

		/// <summary>
		/// Имя файла конфигурации по умолчанию.
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "string")]
		public string DefaultConfigFileName
		{
			get
			{
				// Without an explicit file the name comes from the main module, so "Tool.exe"
				// gives "Tool.exe.config".
				if (_configFullName == null)
				{
					return Path.GetFileName(GetModuleName()) + ".config";
				}
				else
				{
					return Path.GetFileName(_configFullName);
				}

			}
		}

		/// <summary>
		/// Полное имя файла конфигурации по умолчанию.
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "string")]
		public string DefaultConfigFullFileName
		{
			get
			{
				if (_configFullName == null)
				{
					return GetModuleName() + ".config";
				}
				else
				{
					return _configFullName;
				}

			}
		}

		/// <summary>
		/// Возвращает имя приложения.
		/// </summary>
		public string Name
		{
			get
			{
				return _name;
			}
		}

		/// <summary>
		/// Возвращает имя группы.
		/// </summary>
		public string GroupName
		{
			get
			{
				return _groupName;
			}
		}

		/// <summary>
		/// Возвращает полное имя группы.
		/// </summary>
		public string GroupNameFull
		{
			get
			{
				return _groupNameFull;
			}
		}

		/// <summary>
		/// Возвращает путь для хранения настроек.
		/// </summary>
		public string SettingsPath
		{
			get
			{
				return _settingsPath;
			}
		}

		/// <summary>
		/// Возвращает глобальный путь для хранения настроек.
		/// </summary>
		public string GlobalSettingsPath
		{
			get
			{
				return _globalSettingsPath;
			}
		}

		/// <summary>
		/// Возвращает роуминговый путь для хранения настроек пользователя.
		/// </summary>
		public string RoamingSettingsPath
		{
			get
			{
				return _roamingSettingsPath;
			}
		}

		/// <summary>
		/// Возвращает локальный путь для хранения настроек пользователя.
		/// </summary>
		public string LocalSettingsPath
		{
			get
			{
				return _localSettingsPath;
			}
		}

		/// <summary>
		/// Разрешить интерфейс пользователя?
		/// </summary>
		public bool IsUIEnabled
		{
			get
			{
				return _isUIEnabled;
			}
			set
			{
				_isUIEnabled = value;
			}
		}

		/// <summary>
		/// Возвращает путь до файла справки.
		/// </summary>
		public string HelpFile
		{
			get
			{
				return _helpFile;
			}
		}

		/// <summary>
		/// Возвращает адрес сайта.
		/// </summary>
		public string Site
		{
			get
			{
				return _site;
			}
		}

		/// <summary>
		/// Возвращает адрес сайта.
		/// </summary>
		public string SelmeNixSite
		{
			get
			{
				return _selmeNixSite;
			}
		}

		/// <summary>
		/// Возвращает адрес электронной почты.
		/// </summary>
		public string SupportEmail
		{
			get
			{
				return _supportEmail;
			}
		}

		/// <summary>
		/// Возвращает адрес электронной почты.
		/// </summary>
		public string SupportEmail2
		{
			get
			{
				return _supportEmail2;
			}
		}

		/// <summary>
		/// Возвращает или задает текущий выбранный язык.
		/// </summary>
		public string Language
		{
			get
			{
				return _language;
			}
			// Writes the value to the per-user Language.config under the shared file sync. The
			// field returned by the getter is not updated here, so this instance keeps the
			// language it read at start-up.
			set
			{
				lock (_sync)
				{
					using (new FileSync(ConfigurationSyncName))
					{
						ConfigurationUserLevel level =
							ConfigurationUserLevel.PerUserRoamingAndLocal;
						Configuration configuration =
							OpenAssemblyConfiguration("Language", level);
						LanguageConfigurationSection section = (LanguageConfigurationSection)
														 configuration.GetSection(LanguageConfigurationSection.SectionName);
						if (section == null)
						{
							section = new LanguageConfigurationSection();
							// A first-time user file has no language section, so one is created
							// before the value is set.
							configuration.Sections.Add(LanguageConfigurationSection.SectionName, section);
						}
						section.Language = value;
						// Save failures are only logged. The caller gets no exception and the
						// value is not persisted.
						try
						{
							configuration.Save();
						}
						catch (Exception ex)
						{
							Log.TraceError(Log.System, ex, null);
						}
					}
				}
			}
		}

		/// <summary>
		/// Тип запуска приложения.
		/// </summary>
		public string StartupType
		{
			get
			{
				return _startupType;
			}
		}

		/// <summary>
		/// Возвращает имена сборок.
		/// </summary>
		public string[] Assemblies
		{
			get
			{
				return _assemblies;
			}
		}

		/// <summary>
		/// Описания сборок
		/// </summary>
		public IDictionary<string, string> AssemblyDescriptions
		{
			get
			{
				return _assemblyDescriptions;
			}
		}

		/// <summary>
		/// Опсновные сборки
		/// </summary>
		public string[] VitalAssemblies
		{
			get
			{
				return _vitalAssemblies;
			}
		}

		/// <summary>
		/// Количество попыток соединения с Базой данных
		/// </summary>
		public string RetryCount
		{
			get
			{
				return _retryCount;
			}
		}

		/// <summary>
		/// Таймаут при подключении к базе данных
		/// </summary>
		public string LoginTimeout
		{
			get
			{
				return _loginTimeout;
			}
		}
		#endregion

		#region Методы

		/// <summary>
		/// Создает экземпляр класса <see cref="HostConfiguration"/> 
		/// </summary>
		/// <param name="configFullName">Полное имя файла конфигурации.</param>
		public static void Create(string configFullName)
		{
			// Takes effect only when no instance exists yet, so it must run before the first
			// access to Instance.
			if (_instance == null)
			{
				lock (_sync)
				{
					if (_instance == null)
					{
						_instance = new HostConfiguration(configFullName);
					}
				}
			}
		}

		/// <summary>
		/// Загружает спеуифицированную область конфигурации.
		/// </summary>
		/// <param name="level">
		/// Область конфигурации (глобальная, локальная, пользовательская роумингованая, 
		/// пользовательская нероумингованая).
		/// </param>
		public Configuration OpenConfiguration(
			ConfigurationUserLevel level)
		{
			return OpenAssemblyConfiguration(null, level, false);
		}

		/// <summary>
		/// Загружает спеуифицированную область конфигурации.
		/// </summary>
		/// <param name="level">
		/// Область конфигурации (глобальная, локальная, пользовательская роумингованая, 
		/// пользовательская нероумингованая).
		/// </param>
		public Configuration OpenConfiguration(
			ConfigurationUserLevel level, bool isUseLanguage)
		{
			return OpenAssemblyConfiguration(null, level, isUseLanguage);
		}

		/// <summary>
		/// Загружает спеуифицированную область конфигурации для сборки.
		/// </summary>
		/// <param name="assemblyName">Имя сборки.</param>
		/// <param name="level">
		/// Область конфигурации (глобальная, локальная, пользовательская роумингованая, 
		/// пользовательская нероумингованая).
		/// </param>
		public Configuration OpenAssemblyConfiguration(
			string assemblyName,
			ConfigurationUserLevel level)
		{
			return OpenAssemblyConfiguration(assemblyName, level, false);
		}

		/// <summary>
		/// Загружает спеуифицированную область конфигурации для сборки.
		/// </summary>
		/// <param name="assemblyName">Имя сборки.</param>
		/// <param name="level">
		/// Область конфигурации (глобальная, локальная, пользовательская роумингованая, 
		/// пользовательская нероумингованая).
		/// </param>
		public Configuration OpenAssemblyConfiguration(
			string assemblyName,
			ConfigurationUserLevel level, bool isUseLanguage)
		{
			// A null assembly name selects the main config file; otherwise "Name" maps to
			// "Name.config".
			string fileName;
			if (assemblyName == null)
			{
				fileName = DefaultConfigFileName;
			}
			else
			{
				fileName = assemblyName + ".config";
			}
			ExeConfigurationFileMap map = CreateFileMap(fileName, isUseLanguage);

			// For per-user levels a missing user file is first seeded by copying the all-users
			// file, so the user starts from the shared settings rather than an empty file.
			if (level == ConfigurationUserLevel.PerUserRoaming ||
				level == ConfigurationUserLevel.PerUserRoamingAndLocal)
			{
				// For roaming-and-local this is the local user file, the most specific one for
				// that level.
				string bodyFullFileName = GetConfigFullFileNameFromType(level, map);
				string sourceFullFileName = GetAllUsersConfigFullFileName(fileName, isUseLanguage);
				if (!File.Exists(bodyFullFileName) && File.Exists(sourceFullFileName))
				{
					Directory.CreateDirectory(Path.GetDirectoryName(bodyFullFileName));
					File.Copy(sourceFullFileName, bodyFullFileName);
				}
			}

			return ConfigurationManager.OpenMappedExeConfiguration(map, level);
		}

		/// <summary>
		/// All three levels map to the same file, so reading or saving at any level touches only
		/// fullFileName.
		/// </summary>
		public static Configuration OpenCustomConfiguration(string fullFileName)
		{
			ExeConfigurationFileMap map = new ExeConfigurationFileMap();
			map.ExeConfigFilename = fullFileName;
			map.RoamingUserConfigFilename = fullFileName;
			map.LocalUserConfigFilename = fullFileName;

			return ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.PerUserRoamingAndLocal);
		}

		/// <summary>
		/// Возвращает имя глобального файла настроек.
		/// </summary>
		/// <param name="fileName">Имя файла настроек.</param>
		public string GetGlobalSettingsFileName(string fileName)
		{
			return GetGlobalSettingsFileName(fileName, false);
		}

		/// <summary>
		/// Builds
		/// CommonApplicationData\&lt;SettingsPath&gt;\Settings[\&lt;Language&gt;][\&lt;fileName&gt;].
		/// An empty fileName yields the folder itself.
		/// </summary>
		public string GetGlobalSettingsFileName(string fileName, bool isUseLanguage)
		{
			string result = GlobalSettingsPath;
			result = Path.Combine(result, SettingsFolder);
			if (isUseLanguage)
			{
				result = Path.Combine(result, Language);
			}
			if (!string.IsNullOrEmpty(fileName))
			{
				result = Path.Combine(result, fileName);
			}

			return result;
		}

		/// <summary>
		/// Возвращает имя локального файла настроек.
		/// </summary>
		/// <param name="fileName">Имя файла настроек.</param>
		public string GetLocalSettingsFileName(string fileName)
		{
			return GetLocalSettingsFileName(fileName, false);
		}

		/// <summary>
		/// Same layout as the global name, but rooted at LocalApplicationData.
		/// </summary>
		public string GetLocalSettingsFileName(string fileName, bool isUseLanguage)
		{
			string result = LocalSettingsPath;
			result = Path.Combine(result, SettingsFolder);
			if (isUseLanguage)
			{
				result = Path.Combine(result, Language);
			}
			if (!string.IsNullOrEmpty(fileName))
			{
				result = Path.Combine(result, fileName);
			}
			return result;
		}

		/// <summary>
		/// Устанавливает текущую культуру выбранную в конфигурационном файле 
		/// для текущей нити выполнения.
		/// </summary>
		public void ApplyLanguageToThread()
		{
			// Affects only the calling thread. A culture name the system does not know throws
			// here.
			Thread.CurrentThread.CurrentCulture = new CultureInfo(Language);
			Thread.CurrentThread.CurrentUICulture = new CultureInfo(Language);
		}

		/// <summary>
		/// Возвращает имя текущего модуля.
		/// </summary>
		public static string GetModuleName()
		{
			// Under Mono the main module is the runtime itself, so the entry assembly (the
			// program's exe) names the module when there is one.
			System.Reflection.Assembly entryAssembly = System.Reflection.Assembly.GetEntryAssembly();
			if (entryAssembly != null && !string.IsNullOrEmpty(entryAssembly.Location))
			{
				return entryAssembly.Location;
			}

			// MainModule can be null. The empty name then leads to a config file named just
			// ".config".
			if (System.Diagnostics.Process.GetCurrentProcess().MainModule == null)
			{
				return string.Empty;
			}
			string moduleName = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
			if (string.IsNullOrEmpty(moduleName))
			{
				return string.Empty;
			}

			// Under the Visual Studio hosting process the module is "Tool.vshost.exe". Removing
			// ".vshost" gives "Tool.exe", so the same config file is used.
			int vshostPosition = moduleName.IndexOf(".vshost");
			if (vshostPosition != -1)
				moduleName = moduleName.Remove(vshostPosition, ".vshost".Length);

			return moduleName;
		}
		#endregion

		#region Служебные методы

		/// <summary>
		/// Инициализирует свойства объекта.
		/// </summary>
		private void Initialize()
		{
			// Order matters. LoadConfiguration sets SettingsPath and the initial language.
			// LoadLanguageConfiguration needs SettingsPath to find the user file and overrides the
			// language. LoadLocalizedConfiguration needs that final language to pick its folder.
			LoadConfiguration();
			LoadLanguageConfiguration();
			LoadLocalizedConfiguration();
		}

		/// <summary>
		/// Загружает нелокализованные настройки конфигурационного файла.
		/// </summary>
		private void LoadConfiguration()
		{
			ExeConfigurationFileMap map = new ExeConfigurationFileMap();
			map.ExeConfigFilename = _configFullName ?? DefaultConfigFullFileName;
			Configuration configuration =
				ConfigurationManager.OpenMappedExeConfiguration(
					map,
					ConfigurationUserLevel.None);

			HostConfigurationSection section = (HostConfigurationSection)
				configuration.GetSection(HostConfigurationSection.SectionName);
			// Without the section every setting keeps its empty default, and the three settings
			// paths below are just the special folders themselves.
			if (section != null)
			{
				_groupName = section.GroupName;
				_groupNameFull = section.GroupNameFull;
				_settingsPath = section.SettingsPath;
				_isUIEnabled = section.IsUIEnable;
				_language = section.InitialLanguage;
				_startupType = section.StartupType;
				_retryCount = section.RetryCount;
				_loginTimeout = section.LoginTimeout;

				// Считывает имена сборок.
				AssemblyConfigurationElementCollection assemblyConfigurationCollection = section.Assemblies;
				if (assemblyConfigurationCollection != null)
				{
					// Assemblies keep the order of the config file. The vital list is the subset
					// marked IsVital, in the same order.
					_assemblies = new string[assemblyConfigurationCollection.Count];

					List<string> vitalsList = new List<string>(assemblyConfigurationCollection.Count);

					for (int i = 0; i < _assemblies.Length; i++)
					{
						_assemblies[i] = assemblyConfigurationCollection[i].Name;

						if (assemblyConfigurationCollection[i].IsVital)
							vitalsList.Add(assemblyConfigurationCollection[i].Name);
					}

					_vitalAssemblies = vitalsList.ToArray();
				}
			}
			// Computed after the section is read, because each path ends with _settingsPath.
			_globalSettingsPath =
				Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), _settingsPath);
			_roamingSettingsPath =
				Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), _settingsPath);
			_localSettingsPath =
				Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), _settingsPath);
		}

		/// <summary>
		/// Загружает конфигурацию языка.
		/// </summary>
		private void LoadLanguageConfiguration()
		{
			using (new FileSync(ConfigurationSyncName))
			{
				ConfigurationUserLevel level =
					ConfigurationUserLevel.PerUserRoamingAndLocal;
				Configuration configuration =
					OpenAssemblyConfiguration("Language", level);
				LanguageConfigurationSection section = (LanguageConfigurationSection)
												 configuration.GetSection(LanguageConfigurationSection.SectionName);
				// The user's saved choice overrides initialLanguage. With no section the initial
				// value stays.
				if (section != null)
				{
					_language = section.Language;
				}
			}
		}

		/// <summary>
		/// Загружает локализованные данные.
		/// </summary>
		private void LoadLocalizedConfiguration()
		{
			Configuration configuration;
			// Only opening the file is synchronized. The section is read afterwards from the
			// loaded object.
			using (new FileSync(ConfigurationSyncName))
			{
				// Level None with language reads <exe folder>\<Language>\<config name>, the
				// localized copy next to the executable.
				configuration =
					OpenConfiguration(ConfigurationUserLevel.None, true);
			}
			HostConfigurationLocalizedSection section = (HostConfigurationLocalizedSection)
				configuration.GetSection(HostConfigurationLocalizedSection.SectionName);
			if (section != null)
			{
				_name = section.Name;
				_helpFile = section.HelpFile;
				_site = section.Site;
				_selmeNixSite = section.SelmeNixSite;
				_supportEmail = section.SupportEmail;
				_supportEmail2 = section.SupportEmail2;
				foreach (AssemblyDescriptionConfigurationElement element in section.AssemblyDescriptions)
				{
					// Assigns through the indexer, so a repeated name keeps the last description
					// instead of throwing.
					_assemblyDescriptions[element.Name] = element.Description;
				}
			}
		}

		/// <summary>
		/// Создает карту конфигурационных файлов.
		/// </summary>
		/// <param name="fileName">Имя файла конфигурации.</param>
		private ExeConfigurationFileMap CreateFileMap(string fileName, bool isUseLanguage)
		{
			// Produces three candidates for one file name. With SettingsPath "Suite", language
			// "ru" and file "a.config": exe level <exe folder>\ru\a.config; roaming
			// ApplicationData\Suite\Settings\ru\a.config; local the same path under
			// LocalApplicationData.
			ExeConfigurationFileMap map = new ExeConfigurationFileMap();

			// The exe-level file sits beside the explicit config file when one was given,
			// otherwise beside the main module.
			string exeConfigFileName = _configFullName == null ? Path.GetDirectoryName(GetModuleName()) : Path.GetDirectoryName(_configFullName);
			if (isUseLanguage)
			{
				exeConfigFileName = Path.Combine(exeConfigFileName, Language);
			}
			exeConfigFileName = Path.Combine(exeConfigFileName, fileName);
			map.ExeConfigFilename = exeConfigFileName;

			string roamingUserConfigFileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), SettingsPath);
			roamingUserConfigFileName = Path.Combine(roamingUserConfigFileName, SettingsFolder);
			if (isUseLanguage)
			{
				roamingUserConfigFileName = Path.Combine(roamingUserConfigFileName, Language);
			}
			roamingUserConfigFileName = Path.Combine(roamingUserConfigFileName, fileName);
			map.RoamingUserConfigFilename = roamingUserConfigFileName;

			string localUserConfigFileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), SettingsPath);
			localUserConfigFileName = Path.Combine(localUserConfigFileName, SettingsFolder);
			if (isUseLanguage)
			{
				localUserConfigFileName = Path.Combine(localUserConfigFileName, Language);
			}
			localUserConfigFileName = Path.Combine(localUserConfigFileName, fileName);
			map.LocalUserConfigFilename = localUserConfigFileName;

			return map;
		}

		/// <summary>
		/// Возвращает полное имя файла конфигурации для всех пользователей.
		/// </summary>
		/// <param name="fileName">Имя файла конфигурации.</param>
		private string GetAllUsersConfigFullFileName(
			string fileName, bool isUseLanguage)
		{
			string path =
				Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), SettingsPath);
			if (isUseLanguage)
			{
				path = Path.Combine(path, Language);
			}
			string result = Path.Combine(path, fileName);
			return result;
		}

		/// <summary>
		/// Возвращает полное имя файла конфигурации согласно ifp.
		/// </summary>
		/// <param name="level">
		/// Зона.
		/// </param>
		/// <param name="map">Карта.</param>
		private static string GetConfigFullFileNameFromType(
			ConfigurationUserLevel level,
			ExeConfigurationFileMap map)
		{
			// Other levels give an empty path. The caller's File.Exists check is then false and
			// nothing is copied.
			switch (level)
			{
				case ConfigurationUserLevel.None:
					return map.ExeConfigFilename;
				case ConfigurationUserLevel.PerUserRoaming:
					return map.RoamingUserConfigFilename;
				case ConfigurationUserLevel.PerUserRoamingAndLocal:
					return map.LocalUserConfigFilename;
				default:
					return string.Empty;
			}
		}
		#endregion
	}
}

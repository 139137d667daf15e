/*
 * Holds the control server's settings (database provider and connection string, log path, message
 * language, reconnect policy, run mode) and stores them as attributes of the
 * ControlServiceSettings section in WT.Settings.config under WTSettingsPath.ControlServicePath.
 * ReadSettings and WriteSettings pass private per-node callbacks to CommonSettings, which supplies
 * the XML node. After saving, WriteSettings also sets up how Windows starts the program, based on
 * IsService and AutoStart. It uses either a Windows service registered through advapi32 calls or a
 * per-user Run registry value. Every service call uses the constant ServiceName, not the Name
 * property.
 */
using System;
using System.IO;
using System.ServiceProcess;
using Ralvatix.TDS.Tools;
using Ralvatix.TDS.Tools.Exceptions;
using System.Runtime.InteropServices;
using System.Xml;
using Microsoft.Win32;

namespace Ralvatix.ControlService
{
    /// <summary>
    /// Опции контрольного сервера
    /// </summary>
	public class ControlServiceOptions : ICloneable
	{
        //----------------------------------------
        // Константы
        //----------------------------------------
		private const string ServiceName = "ControlService";
        /// <summary>
        /// Shown in the service list, and passed both on creation and again on each start-type
        /// change.
        /// </summary>
        private const string ServiceDisplayName = "Сервер WideTrack";
        // Внутренние константы для windows service
        // SERVICE_CONFIG_FAILURE_ACTIONS Service failure actions.
        private const uint SERVICE_CONFIG_FAILURE_ACTIONS = 2;
        /// <summary>
        /// Action type written into each 8-byte restart entry that InstallService builds.
        /// </summary>
        private const int SC_ACTION_RESTART = 1;
        /// <summary>
        /// Access mask used for every OpenServiceW and CreateServiceW call in this class.
        /// </summary>
        private const uint SERVICE_ALL_ACCESS = 0xF01FF;
        // SERVICE_WIN32_OWN_PROCESS Service that runs in its own process.
        // SERVICE_DEMAND_START A service started by the service control manager when a process calls StartService.
        // SERVICE_ERROR_NORMAL The startup program logs the error in the event log but continues the startup operation.
        private const uint SERVICE_WIN32_OWN_PROCESS = 0x00000010;
        private const uint SERVICE_DEMAND_START = 0x00000003;
        private const uint SERVICE_ERROR_NORMAL = 0x00000001;
        // SC_MANAGER_ALL_ACCESS All possible access rights for the service control manager.
        private const uint SC_MANAGER_ALL_ACCESS = 0xF003F;
        //SERVICE_AUTO_START A service started automatically by the service control manager during system startup.
        private const uint SERVICE_AUTO_START = 0x00000002;
        //-------------------------------------------------
        // Импорты Windows-Api для управлением сервисами
        //-------------------------------------------------
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool ChangeServiceConfig2(
          uint hService, 
          uint dwInfoLevel,
          IntPtr lpInfo);

        /// <summary>
        /// A pointer argument of IntPtr.Zero leaves that setting unchanged, so WriteStartService
        /// and DeleteStartService change only the start type and display name.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool ChangeServiceConfigW(
          uint hService,
          uint dwServiceType,
          uint dwStartType,
          uint dwErrorControl,
          IntPtr lpBinaryPathName,
          IntPtr lpLoadOrderGroup,
          IntPtr lpdwTagId,
          IntPtr lpDependencies,
          IntPtr lpServiceStartName,
          IntPtr lpPassword,
          IntPtr lpDisplayName);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern uint OpenSCManager(
          IntPtr lpMachineName,
          IntPtr lpDatabaseName,
          uint dwDesiredAccess);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern uint OpenServiceW(
          uint hSCM,        
          IntPtr sServiceName,          
          uint nAccess);        

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool CloseServiceHandle(
          uint hService);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool DeleteService(
          uint hService);

        /// <summary>
        /// Returns 0 when creation fails; InstallService checks for that value.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern uint CreateServiceW(
          uint hSCM,
          IntPtr sServiceName,          
          IntPtr lpDisplayName,
          uint dwDesiredAccess,
          uint dwServiceType,
          uint dwStartType,
          uint dwErrorControl,          
          IntPtr lpBinaryPathName,
          IntPtr lpLoadOrderGroup,
          IntPtr lpdwTagId,
          IntPtr lpDependencies,
          IntPtr lpServiceStartName,
          IntPtr lpPassword);

        [DllImport("Kernel32.dll")]
        public static extern int GetLastError();
		//
		// Свойства
		//
		private string _providerName = string.Empty;
        /// <summary>
        /// Имя Провайдера
        /// </summary>
		public string ProviderName
		{
			get 
			{ 
				return _providerName; 
			}
			set
			{ 
				// Null is ignored and the old value is kept; an empty string is accepted, and
				// IsCorrect then rejects it.
				if (value != null && !_providerName.Equals(value))
				{
					_providerName = value;
				}
			}
		}

		private string _connectionString = string.Empty;
        /// <summary>
        /// Строка подключения к БД
        /// </summary>
		public string ConnectionString
		{
			get 
			{ 
				return _connectionString; 
			}
			set
			{
				// Same rule as ProviderName: null is ignored and empty is stored.
				if (value != null && !_connectionString.Equals(value))
				{
					_connectionString = value;
				}
			}
		}

		private string _logFilesPath = string.Empty;
		/// <summary>
		/// Путь к файлам журнала
		/// </summary>
		public string LogFilesPath
		{
			get 
			{ 
				return _logFilesPath; 
			}
			set
			{
				// Same rule as ProviderName, written with the != operator, which has the same
				// effect here.
				if (value != null && _logFilesPath != value)
				{
					_logFilesPath = value;
				}
			}
		}

		private string _textLanguage = string.Empty;
        /// <summary>
        /// Язык сообщений
        /// </summary>
		public string TextLanguage
		{
			get
			{
				return _textLanguage;
			}
			set
			{
				// Unlike the other string setters, this one stores any value, including null.
				_textLanguage = value ;
			}
		}

		private string _name;
        /// <summary>
        /// Имя сервиса
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // Null, empty or unchanged values are ignored, so once the named constructor sets
                // Name it stays non-empty; the parameterless constructor leaves it null.
                if ((value != null) && (value.Length > 0) && (value != _name))
                {
                    _name = value;
                }
            }
        }

		private bool _isService;
        /// <summary>
        /// В каком режиме запускается сервис
        /// </summary>
		public bool IsService
        {
            get
            {
                return _isService;
            }
            set
            {
                _isService = value;
            }
        }

		private bool _autoStart;
        /// <summary>
        /// Запускается ли автоматически сервис
        /// </summary>
		public bool AutoStart 
        {
            get
            {
                return _autoStart;
            }
            set
            {
                _autoStart = value;
            }
        }


		/// <summary>
		/// Result of the last ReadSettings call: true when loading finished without an exception,
		/// false otherwise.
		/// </summary>
		private bool _isLoadError;

		private int _retryConnectionNumber;
        /// <summary>
        /// Количество попыток переподключения к БД при потере связи
        /// </summary>
		public int RetryConnectionNumber
		{
			get
			{
				return this._retryConnectionNumber;
			}
			set
			{
				// Zero or negative values are ignored. Values loaded from XML skip this check
				// because they go straight to the field.
				if (value > 0)
				{
					this._retryConnectionNumber = value;
				}
			}
		}

		private int _retryConnectionIntreval;
        /// <summary>
        /// Интервал переподключения к БД при потере связи
        /// </summary>
		public int RetryConnectionInterval
		{
			get
			{
				return this._retryConnectionIntreval;
			}
			set
			{
				// Zero or negative values are ignored here as well; the XML loader writes the
				// field directly.
				if (value > 0)
				{
					_retryConnectionIntreval = value;
				}
			}
		}

        /// <summary>
        /// Все опции сконфигурированы попанительно
        /// </summary>
        /// <returns>Сконфигурированы ли все опции</returns>
        public bool IsCorrect()
        {
            // Only the four strings must be non-empty; Name, the two flags and the retry values
            // are not checked.
            if ((this.ProviderName == null) ||
                (this.ProviderName.Length == 0))
            {
                return false;
            }
            if ((this.ConnectionString == null) ||
                (this.ConnectionString.Length == 0))
            {
                return false;
            }
            if ((this.LogFilesPath == null) ||
                (this.LogFilesPath.Length == 0))
            {
                return false;
            }
            if ((this.TextLanguage == null) ||
                (this.TextLanguage.Length == 0))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="csOPtionsName">csOPtionsName</param>
		public ControlServiceOptions(string csOPtionsName)
		{
			// Both a null and an empty name throw ArgumentNullException.
			if ((csOPtionsName == null) || (csOPtionsName.Length == 0))
			{
				// Выдать ошибку! нужно указать имя
				throw new System.ArgumentNullException("csOPtionsName");
			}

			_name = csOPtionsName;

			this._connectionString = this._logFilesPath = this._providerName = string.Empty;
            // Starts with ru-RU, so a new object passes the language check in IsCorrect but fails
            // the other three until they are set.
            this._textLanguage = SupportLanguage.DefaultLanguage;
		}

        /// <summary>
        /// Leaves Name null and the strings empty, so IsCorrect returns false until settings are
        /// read or assigned.
        /// </summary>
        public ControlServiceOptions()
        {
        }
        /// <summary>
        /// Сравнение 2 обьектов на равенство
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
		public override bool Equals(object obj)
		{
			// Any argument that is not a ControlServiceOptions, null included, throws
			// ArgumentNullException instead of returning false.
			ControlServiceOptions options = obj as ControlServiceOptions;
			if (options == null)
			{
				throw new System.ArgumentNullException("obj");
			}
			// String fields are compared with string.Compare, so two nulls count as equal. The
			// order of checks only decides which mismatch is found first.
			if (string.Compare(this.Name, options.Name) != 0)
			{
				return false;
			}
			if (string.Compare(this.ConnectionString, options.ConnectionString) != 0)
			{
				return false;
			}
			if (string.Compare(this.ProviderName, options.ProviderName) != 0)
			{
				return false;
			}
			if (string.Compare(this.LogFilesPath, options.LogFilesPath) != 0)
			{
				return false;
			}
			if (this.IsService != options.IsService)
			{
				return false;
			}
			if (this.AutoStart != options.AutoStart)
			{
				return false;
			}
			// The language is compared with ordinal Equals, unlike the culture-aware Compare calls
			// above.
			if (!this.TextLanguage.Equals(options.TextLanguage))
			{
				return false;
			}
			if (this.RetryConnectionInterval != options.RetryConnectionInterval)
			{
				return false;
			}
			if (this.RetryConnectionNumber != options.RetryConnectionNumber)
			{
				return false;
			}
			return true;
		}


        /// <summary>
        /// Чтение настроек опций контрольного сервера
        /// </summary>
        /// <returns>Успешно загрузились настройки или нет</returns>
		public bool ReadSettings()
		{

            // Set before loading, so a callback that finishes keeps it true. Any exception is
            // caught below and turns it false, whether it comes from reading the file, a missing
            // attribute or a bad number.
            _isLoadError = true;

			try
			{

				// The delegate binds the private two-argument ReadSettings overload.
				CommonSettings.ReadData(Path.Combine(WTSettingsPath.ControlServicePath,"WT.Settings.config"),"ControlServiceSettings", new ReadWriteToXmlNode(this.ReadSettings));
			}
			catch
			{
				// Nothing is rolled back: fields assigned before the failing attribute keep their
				// new values. Example: if RetryConnectionNumber is missing, everything before it,
				// RetryConnectionIntreval included, is already loaded and the call returns false.
				_isLoadError = false;
			}
            return _isLoadError;
		}

        /// <summary>
        /// Запись настроек опций контрольного сервера
        /// </summary>
		public void WriteSettings()
		{
            // The file is written first, so the settings stay saved even if a service or registry
            // step below throws.
            CommonSettings.WriteData(Path.Combine(WTSettingsPath.ControlServicePath,"WT.Settings.config"),"ControlServiceSettings", 
                new ReadWriteToXmlNode(this.WriteSettings));

            // Example: with IsService false and AutoStart true, the service is set to demand
            // start, removed, and then the Run value is added. With IsService true, the Run value
            // is removed first so the program is not launched both ways.
            if (!_isService)
            {
                DeleteStartService();
                UninstallService();
                if (AutoStart)
                {
                    WriteRegAutoRun();
                }
                else
                {
                    DelteRegAutoRun();
                }
            }
            else
            {
                DelteRegAutoRun();
                // Does nothing if the service already exists. A new service is created with demand
                // start, which the branch below may switch to automatic.
                InstallService();
                if (AutoStart)
                {
                    WriteStartService();
                }
                else
                {
                    DeleteStartService();
                }
            }            
		}

	    public object Clone()
	    {
	        // Every field is a value type or a string, so the shallow copy shares no changeable
	        // state with the original.
	        return this.MemberwiseClone();
	    }

        #region Управление сервисом и автозапуском

        /// <summary>
        /// Value name under the current user's Run key.
        /// </summary>
        private const string _AutoRunKeyName = "WideTrackServer";

        private void WriteRegAutoRun()
        {
            
            // Windows launches the executables listed under HKEY_CURRENT_USER Run when that user
            // logs on. The stored path is ControlService.exe in the running application's startup
            // folder.
            RegistryKey autoRun = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run", true);
           autoRun.SetValue(_AutoRunKeyName,Path.Combine(System.Windows.Forms.Application.StartupPath, "ControlService.exe"),RegistryValueKind.String);
        }

        private void DelteRegAutoRun()
        {
            
            RegistryKey autoRun = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run", true);
            // With throwOnMissingValue set to false, this call does nothing when the value is
            // absent.
            autoRun.DeleteValue(_AutoRunKeyName,false); ;
        }
        private void WriteStartService()
        {
            
            // Opens the local service manager, then the service by its constant name, and switches
            // it to automatic start.
            uint scHendle = OpenSCManager(IntPtr.Zero, IntPtr.Zero, SC_MANAGER_ALL_ACCESS);                        
            IntPtr serviceName = Marshal.StringToHGlobalUni(ServiceName);
            IntPtr dispServiceName = Marshal.StringToHGlobalUni(ServiceDisplayName);
            
            uint serviceHendle = OpenServiceW(scHendle, serviceName, SERVICE_ALL_ACCESS);
            ChangeServiceConfigW(serviceHendle,SERVICE_WIN32_OWN_PROCESS,SERVICE_AUTO_START,SERVICE_ERROR_NORMAL,
                IntPtr.Zero,IntPtr.Zero,IntPtr.Zero,IntPtr.Zero,IntPtr.Zero,IntPtr.Zero,dispServiceName);
            CloseServiceHandle(scHendle);
            CloseServiceHandle(serviceHendle);            
            // The unmanaged strings are freed only after the calls that read them have returned.
            Marshal.FreeHGlobal(serviceName);
            Marshal.FreeHGlobal(dispServiceName);
        }
        private void DeleteStartService()
        {
            uint scHendle = OpenSCManager(IntPtr.Zero, IntPtr.Zero, SC_MANAGER_ALL_ACCESS);                        
            IntPtr serviceName = Marshal.StringToHGlobalUni(ServiceName);
            IntPtr dispServiceName = Marshal.StringToHGlobalUni(ServiceDisplayName);
            
            uint serviceHendle = OpenServiceW(scHendle, serviceName, SERVICE_ALL_ACCESS);
            // Same as WriteStartService except for demand start, so the service runs only when
            // started explicitly.
            ChangeServiceConfigW(serviceHendle,SERVICE_WIN32_OWN_PROCESS,SERVICE_DEMAND_START,SERVICE_ERROR_NORMAL,
                IntPtr.Zero,IntPtr.Zero,IntPtr.Zero,IntPtr.Zero,IntPtr.Zero,IntPtr.Zero,dispServiceName);
            CloseServiceHandle(scHendle);
            CloseServiceHandle(serviceHendle);            
            Marshal.FreeHGlobal(serviceName);
            Marshal.FreeHGlobal(dispServiceName);
        }
        private void InstallService()
        {
            if (IsServiceExists())
            {
                return;
            }
            uint scHendle = OpenSCManager(IntPtr.Zero, IntPtr.Zero, SC_MANAGER_ALL_ACCESS);                        
            IntPtr serviceName = Marshal.StringToHGlobalUni(ServiceName);
            IntPtr dispServiceName = Marshal.StringToHGlobalUni(ServiceDisplayName);
            string path = Path.Combine(System.Windows.Forms.Application.StartupPath, "ControlService.exe");
            IntPtr binPath=Marshal.StringToHGlobalUni(path);
            uint serviceHendle = CreateServiceW(scHendle,serviceName, dispServiceName,SERVICE_ALL_ACCESS,SERVICE_WIN32_OWN_PROCESS,              
                SERVICE_DEMAND_START, SERVICE_ERROR_NORMAL,binPath, IntPtr.Zero,IntPtr.Zero,IntPtr.Zero,IntPtr.Zero, IntPtr.Zero);    
            if (serviceHendle == 0)
            {
                throw new Exception();
            }
            // The 20 bytes hold the five 4-byte fields written below, in that order. The 24 bytes
            // hold three 8-byte entries, each an action type followed by a delay in milliseconds.
            IntPtr failureActions = Marshal.AllocHGlobal(20);
            IntPtr actions = Marshal.AllocHGlobal(24);
            // restart after 60, 30 and 30 seconds
            Marshal.WriteInt32(actions, 0, SC_ACTION_RESTART);
            // Within each 8-byte entry the type sits at offset 0 and the delay at offset 4: 60000
            // ms for the first entry, then 30000 ms for each of the other two.
            Marshal.WriteInt32(actions, 4, 60000);
            Marshal.WriteInt32(actions, 8, SC_ACTION_RESTART);
            Marshal.WriteInt32(actions, 12, 30000);
            Marshal.WriteInt32(actions, 16, SC_ACTION_RESTART);
            Marshal.WriteInt32(actions, 20, 30000);
            // Set the the members of the structure
            int offset = 0;
            // The reset period is written as 0.
            Marshal.WriteInt32(failureActions, offset, 0); // dwResetPeriod
            offset += 4;
            Marshal.WriteIntPtr(failureActions, offset, IntPtr.Zero); // lpRebootMsg
            offset += 4;
            Marshal.WriteIntPtr(failureActions, offset, IntPtr.Zero); // lpCommand
            offset += 4;
            // Must match the number of actions written into actions.
            Marshal.WriteInt32(failureActions, offset, 3);          // Number of actions
            offset += 4;
            // The last field points at the three entries built above.
            Marshal.WriteIntPtr(failureActions, offset, actions);
            // Neither failureActions nor actions is freed after this call.
            ChangeServiceConfig2(serviceHendle, SERVICE_CONFIG_FAILURE_ACTIONS, failureActions);       
            CloseServiceHandle(serviceHendle);
            CloseServiceHandle(scHendle);            
            Marshal.FreeHGlobal(serviceName);
            Marshal.FreeHGlobal(dispServiceName);
            Marshal.FreeHGlobal(binPath);
        }
        private void UninstallService()
        {
            // Returns early when no service named ControlService is registered.
            if (!IsServiceExists())
            {
                return;
            }
            uint scHendle = OpenSCManager(IntPtr.Zero, IntPtr.Zero, SC_MANAGER_ALL_ACCESS);                        
            IntPtr serviceName = Marshal.StringToHGlobalUni(ServiceName);            
            uint serviceHendle = OpenServiceW(scHendle, serviceName, SERVICE_ALL_ACCESS);
            // DeleteService marks the service for removal by the service control manager.
            DeleteService(serviceHendle);          
            CloseServiceHandle(serviceHendle);            
            CloseServiceHandle(scHendle);
            Marshal.FreeHGlobal(serviceName);
        }

        private bool IsServiceExists()
        {
            // Compares ServiceName with case-sensitive equality against each installed service and
            // returns false when none matches.
            ServiceController[] services = ServiceController.GetServices();
            bool findService = false;
            for (int i = 0; i < services.Length; i++)
            {
                if (services[i].ServiceName.Equals(ServiceName))
                {
                    findService = true;
                    break;
                }
            }
            return findService;
        }
        #endregion

        #region Members

		/// <summary>
		/// All nine attributes are required. The first one missing throws NotFoundException with
		/// its attribute name, which the public ReadSettings catches.
		/// </summary>
		private bool ReadSettings(XmlDocument xmlDocument, XmlNode xmlNode)
		{
			XmlNode xmlNodeSetting;

			// Считываем имя
			xmlNodeSetting = xmlNode.Attributes.GetNamedItem("Name");
			if (xmlNodeSetting != null)
			{
				// Name goes through its setter, so an empty attribute leaves the current name
				// unchanged. The values after it are written straight to the fields without the
				// property checks.
				this.Name = xmlNodeSetting.Value;
			}
			else
			{
				throw new NotFoundException("Name");
			}

			// Строка подключения
			xmlNodeSetting = xmlNode.Attributes.GetNamedItem("ConnectionString");
			if (xmlNodeSetting != null)
			{
				this._connectionString = xmlNodeSetting.Value;
			}
			else
			{
				throw new NotFoundException("ConnectionString");
			}

			// Имя Провайдера
			xmlNodeSetting = xmlNode.Attributes.GetNamedItem("DBProvider");
			if (xmlNodeSetting != null)
			{
				this._providerName = xmlNodeSetting.Value;
			}
			else
			{
				throw new NotFoundException("DBProvider");
			}

			// Путь к файлу журнала
			xmlNodeSetting = xmlNode.Attributes.GetNamedItem("LogPath");
			if (xmlNodeSetting != null)
			{
				this._logFilesPath = xmlNodeSetting.Value;
			}
			else
			{
				throw new NotFoundException("LogPath");
			}

			// IsService
			xmlNodeSetting = xmlNode.Attributes.GetNamedItem("IsService");
			if (xmlNodeSetting != null)
			{
				// Any integer other than 0 means true, so "2" also gives true; text that is not a
				// number throws FormatException.
				this._isService = Convert.ToInt32(xmlNodeSetting.Value)==0?false:true;
			}
			else
			{
				throw new NotFoundException("IsService");
			}

			// AutoStart
			xmlNodeSetting = xmlNode.Attributes.GetNamedItem("AutoStart");
			if (xmlNodeSetting != null)
			{
				this._autoStart = Convert.ToInt32(xmlNodeSetting.Value) == 0 ? false : true;
			}
			else
			{
				throw new NotFoundException("AutoStart");
			}

			// Язык сообщений событий
			xmlNodeSetting = xmlNode.Attributes.GetNamedItem("TextLanguage");
			if (xmlNodeSetting != null)
			{
				this._textLanguage = xmlNodeSetting.Value;
			}
			else
			{
				throw new NotFoundException("TextLanguage");
			}

			// Считываем интервал попытки переподключения к бд
			xmlNodeSetting = xmlNode.Attributes.GetNamedItem("RetryConnectionIntreval");
			if (xmlNodeSetting != null)
			{
				// The attribute name keeps the Intreval spelling that WriteSettings also uses.
				// int.Parse throws on text that is not an integer.
				this._retryConnectionIntreval = int.Parse(xmlNodeSetting.Value);
			}
			else
			{
				throw new NotFoundException("RetryConnectionIntreval");
			}

			// Считываем количество попыток переподключения к бд
			xmlNodeSetting = xmlNode.Attributes.GetNamedItem("RetryConnectionNumber");
			if (xmlNodeSetting != null)
			{
				this._retryConnectionNumber = int.Parse(xmlNodeSetting.Value);
			}
			else
			{
				throw new NotFoundException("RetryConnectionNumber");
			}
			
			return false;
		}

		/// <summary>
		/// Запись настроек ControlServiceOptions
		/// </summary>
		/// <param name="xmlNode">XmlNode 
		/// в котором должны сохраняться настройки</param>
		/// <returns>Всегда false</returns>
		private bool WriteSettings(XmlDocument xmlDocument, XmlNode xmlNode)
		{
			// Each attribute is updated in place when present and appended otherwise, so other
			// attributes on the node are left as they are.
			XmlNode xmlNodeSetting;
			XmlAttribute xmlAtrItem;

			// Провайдер
            xmlNodeSetting = xmlNode.Attributes.GetNamedItem("DBProvider");
			if (xmlNodeSetting != null)
			{
				xmlNodeSetting.Value = this._providerName;
			}
			else
			{
                xmlAtrItem = xmlDocument.CreateAttribute("DBProvider");
				xmlAtrItem.Value = this._providerName;
				xmlNode.Attributes.Append(xmlAtrItem);
			}

			// Строка подключения
            xmlNodeSetting = xmlNode.Attributes.GetNamedItem("ConnectionString");
			if (xmlNodeSetting != null)
			{
				xmlNodeSetting.Value = this._connectionString;
			}
			else
			{
                xmlAtrItem = xmlDocument.CreateAttribute("ConnectionString");
				xmlAtrItem.Value = this._connectionString;
				xmlNode.Attributes.Append(xmlAtrItem);
			}

            // Имя сервиса
            xmlNodeSetting = xmlNode.Attributes.GetNamedItem("ServiceName");
            if (xmlNodeSetting != null)
            {
                // Written from the constant; ReadSettings never reads it back.
                xmlNodeSetting.Value = ControlServiceOptions.ServiceName;
            }
            else
            {
                xmlAtrItem = xmlDocument.CreateAttribute("ServiceName");
                xmlAtrItem.Value = ControlServiceOptions.ServiceName;
                xmlNode.Attributes.Append(xmlAtrItem);
            }

			// Имя
            xmlNodeSetting = xmlNode.Attributes.GetNamedItem("Name");
			if (xmlNodeSetting != null)
			{
				xmlNodeSetting.Value = this._name;
			}
			else
			{
                xmlAtrItem = xmlDocument.CreateAttribute("Name");
				xmlAtrItem.Value = this._name;
				xmlNode.Attributes.Append(xmlAtrItem);
			}

			// Путь к файлу журнала
            xmlNodeSetting = xmlNode.Attributes.GetNamedItem("LogPath");
			if (xmlNodeSetting != null)
			{
				xmlNodeSetting.Value = this._logFilesPath;
			}
			else
			{
                xmlAtrItem = xmlDocument.CreateAttribute("LogPath");
				xmlAtrItem.Value = this._logFilesPath;
				xmlNode.Attributes.Append(xmlAtrItem);
			}

			// Язык сообщений событий
            xmlNodeSetting = xmlNode.Attributes.GetNamedItem("TextLanguage");
			if (xmlNodeSetting != null)
			{
                xmlNodeSetting.Value = _textLanguage;
			}
			else
			{
                xmlAtrItem = xmlDocument.CreateAttribute("TextLanguage");
                xmlAtrItem.Value = _textLanguage;
				xmlNode.Attributes.Append(xmlAtrItem);
			}


			// AutoStart
            xmlNodeSetting = xmlNode.Attributes.GetNamedItem("AutoStart");
			if (xmlNodeSetting != null)
			{
				// Booleans are stored as "1" or "0", the form ReadSettings converts back with
				// Convert.ToInt32.
				xmlNodeSetting.Value = (this._autoStart?1:0).ToString();
			}
			else
			{
                xmlAtrItem = xmlDocument.CreateAttribute("AutoStart");
				xmlAtrItem.Value = (this._autoStart ? 1 : 0).ToString();
				xmlNode.Attributes.Append(xmlAtrItem);
			}

			// IsService
            xmlNodeSetting = xmlNode.Attributes.GetNamedItem("IsService");
			if (xmlNodeSetting != null)
			{
				xmlNodeSetting.Value = (this._isService?1:0).ToString();
			}
			else
			{
                xmlAtrItem = xmlDocument.CreateAttribute("IsService");
				xmlAtrItem.Value = (this._isService ? 1 : 0).ToString();
				xmlNode.Attributes.Append(xmlAtrItem);
			}

			// IsService
            xmlNodeSetting = xmlNode.Attributes.GetNamedItem("IsService");
			if (xmlNodeSetting != null)
			{
				xmlNodeSetting.Value = (this._isService?1:0).ToString();
			}
			else
			{
                xmlAtrItem = xmlDocument.CreateAttribute("IsService");
				xmlAtrItem.Value = (this._isService ? 1 : 0).ToString();
				xmlNode.Attributes.Append(xmlAtrItem);
			}

			// Записываем количество попыток переподключения
            xmlNodeSetting = xmlNode.Attributes.GetNamedItem("RetryConnectionNumber");
			if (xmlNodeSetting != null)
			{
				// Written straight from the field, so a value loaded from XML without the setter
				// check is saved back unchanged.
				xmlNodeSetting.Value = this._retryConnectionNumber.ToString();
			}
			else
			{
                xmlAtrItem = xmlDocument.CreateAttribute("RetryConnectionNumber");
				xmlAtrItem.Value = this._retryConnectionNumber.ToString();
				xmlNode.Attributes.Append(xmlAtrItem);
			}

			// Записываем интервал переподключения к бд
            xmlNodeSetting = xmlNode.Attributes.GetNamedItem("RetryConnectionIntreval");
			if (xmlNodeSetting != null)
			{
				xmlNodeSetting.Value = this._retryConnectionIntreval.ToString();
			}
			else
			{
                xmlAtrItem = xmlDocument.CreateAttribute("RetryConnectionIntreval");
				xmlAtrItem.Value = this._retryConnectionIntreval.ToString();
				xmlNode.Attributes.Append(xmlAtrItem);
			}
			return false;
		}

		#endregion
    }
}

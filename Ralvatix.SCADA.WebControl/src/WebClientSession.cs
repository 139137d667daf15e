using System;
using System.Diagnostics;
using System.Runtime.Remoting;
using System.Text;
using System.Threading;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.Utilities;
using Path = System.IO.Path;

namespace Ralvatix.SCADA.WebControl
{
	/// <summary>
	/// Клиентская сессия - класс, который отвечает за создание и управление экземпляром процесса <see cref="System.Diagnostics.Process"/>, связанного с данной пользовательской сессией.
	/// </summary>
	public sealed class WebClientSession : DisposableType
	{
		private Process _webControlProcess;

		private const string PROCESS_URI_TEMPL = @"DataRateWebControlProcess.rem";
		private readonly string _processUri;
		private const string PROCESS_ADDRESS = @"localhost";
		private const string PROCESS_NAME = @"Ralvatix.SCADA.WebControlProcess.exe";

		private const ProcessWindowStyle WINDOW_STYLE = ProcessWindowStyle.Hidden;

		private readonly string _dataSource;
		private readonly string _sessionId;
		private readonly string _serverURL;
		private IApplicationServerProcess _serverProcess;
		private readonly int _dataExchangePeriod;

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="WebClientSession"/>.
		/// </summary>
		/// <param name="dataSource">Имя источника данных.</param>
		/// <param name="serverURL">Сетевой адрес сервера.</param>
		/// <param name="sessionId">Имя уникального объекта синхронизации потоков, который является идентификатором сессии.</param>
		public WebClientSession(string dataSource, string serverURL, string sessionId)
		{
			Constraints.ParameterNotNullOrEmpty(dataSource, "dataSource");
			Constraints.ParameterNotNullOrEmpty(serverURL, "serverURL");
			Constraints.ParameterNotNullOrEmpty(sessionId, "sessionId");

			_dataSource = dataSource;
			_sessionId = sessionId;
			_serverURL = serverURL;
			_processUri = PROCESS_URI_TEMPL;
			// A missing or non-numeric DataExchangePeriod setting falls back to 1000; the value is
			// passed on to the child process unchanged.
			if (!Int32.TryParse(System.Configuration.ConfigurationManager.AppSettings["DataExchangePeriod"], out _dataExchangePeriod))
				_dataExchangePeriod = 1000;
			// The constructor blocks until the child process is up and connected, or throws; a
			// constructed session always has a live remoting proxy.
			StartWebControlProcess();
		}

		/// <summary>
		/// Создает экземпляр процесса <see cref="System.Diagnostics.Process"/> для дочернего приложения, в котором будут запущен процесс представления клиентской сессии системы SCADA.
		/// </summary>
		/// <returns>Экземпляр процесса.</returns>
		private Process CreateWebControlProcess()
		{
			// The child executable is expected next to this application's own executable, not in
			// the current directory.
			string path = Path.Combine(System.Windows.Forms.Application.StartupPath, PROCESS_NAME);
			ProcessStartInfo info = new ProcessStartInfo(path, GetParametersString())
			{
				WindowStyle = WINDOW_STYLE,
			};
			return new Process()
			{
				StartInfo = info,
				EnableRaisingEvents = true,
			};
		}

		/// <summary>
		/// Инициализация запуска процесса контроллера клиентской сессии SCADA системы <see cref="WebControlApplication"/>.
		/// </summary>
		private void InitializeWebControlProcess()
		{
			// Overall startup budget is 60 seconds, polled in steps of about one second by
			// WaitForExit(1000).
			TimeSpan timeout = TimeSpan.FromSeconds(60.0);
			Stopwatch timer = new Stopwatch();
			Mutex mutex = null;

			_webControlProcess = CreateWebControlProcess();
			_webControlProcess.Start();
			timer.Start();

			//ждем запуска процесса или завершения (если произошла ошибка)
			do
			{
				// A child that exits early ends the wait at once; StartWebControlProcess then
				// reads its exit code.
				if (_webControlProcess.WaitForExit(1000))
					break;
				Debug.WriteLine(this.GetType().FullName + " ProcessMutex.WaitOne");
				try
				{
					// The child signals readiness by creating a named mutex equal to the session
					// id, so the id must be unique per session.
					mutex = Mutex.OpenExisting(_sessionId);

					// Subscribed only after the mutex is seen, so an early exit during startup
					// does not remove and dispose the session.
					_webControlProcess.Exited += OnWebControlProcess_Exited;
				}
				catch(WaitHandleCannotBeOpenedException)
				{
					if(timer.Elapsed > timeout)
					{
						base.Dispose();
						throw new WebControlException(Strings.InitializationTimeout);
					}
				}
				catch(UnauthorizedAccessException)
				{
					// The mutex exists but cannot be opened here, which still shows that the child
					// has created it, so the wait stops.
					_webControlProcess.Exited += OnWebControlProcess_Exited;
					break;
				}
			}
			while(mutex == null);

			if (mutex != null)
				mutex.Dispose();

			Debug.WriteLine(this.GetType().FullName + " ProcessMutex.Waited");
		}

		/// <summary>
		/// Устанавливает соединение с удаленным процессом клиентской сессии.
		/// </summary>
		private void ConnectWebControlProcess()
		{
			// Connecting gets a separate 15-second budget, retried once a second while the
			// remoting channel is not yet listening.
			TimeSpan timeout = TimeSpan.FromSeconds(15.0);
			Stopwatch timer = new Stopwatch();
			timer.Start();

			//ждем организации соединения
			while (true)
			{
				try
				{
					_serverProcess = (IApplicationServerProcess)RemotingServices.Connect(typeof(IApplicationServerProcess), SessionURL);
					// RemotingServices.Connect only builds a proxy; reading a property forces a
					// real call, so an unreachable endpoint fails here.
					_ = _serverProcess.IsInitializationComplete;
				}
				catch (RemotingException)
				{
					if (timer.Elapsed > timeout)
					{
						base.Dispose();
						throw;
					}
					Thread.Sleep(1000);
					continue;
				}
				catch (Exception)
				{
					// Errors other than RemotingException are not retried; the base object is
					// disposed before rethrowing.
					base.Dispose();
					throw;
				}
				break;
			}
		}

        private void StartWebControlProcess()
        {
            int startCount = 0;
            bool isStarted = false;
            // A free port is reserved before the first attempt and passed to the child on its
            // command line.
            this.ProcessPort = WebControlApplication.Instance.GetNotUsedPort();
            while (!isStarted)
            {
                // At most five start attempts; only exit code -3 leads to another attempt, and
                // other outcomes either connect or throw.
                if (startCount >= 5)
                    throw new WebControlException(Strings.CannotCreateWebControlProcess);
                this.InitializeWebControlProcess();
                ++startCount;
                if (this._webControlProcess.HasExited)
                {
                    switch (this._webControlProcess.ExitCode)
                    {
                        // Exit code -3 makes another attempt on a freshly picked port.
                        case -3:
                            this._webControlProcess.Dispose();
                            this.ProcessPort = WebControlApplication.Instance.GetNotUsedPort();
                            continue;
                        // Exit code -2 is fatal and is reported as an expired session.
                        case -2:
                            throw new WebControlException(Strings.SessionHasExpired);
                    }
                }
                // A child that exited with any other code still reaches the connect step, which
                // then times out after 15 seconds.
                this.ConnectWebControlProcess();
                isStarted = true;
            }
        }

        /// <summary>
        /// Получает строку аргументов командной строки, с которыми дочернее приложение будет запущено.
        /// </summary>
        /// <returns>Строка аргументов командной строки, с которыми дочернее приложение будет запущено.</returns>
        private string GetParametersString()
        {
            StringBuilder argumentsList = new StringBuilder();
            argumentsList.AppendFormat(
                @" /ProcessURI=""{0}""",
                _processUri);
            argumentsList.AppendFormat(
                @" /ProcessPort=""{0}""",
                ProcessPort);
            argumentsList.AppendFormat(
                @" /ServerURL=""{0}""",
                _serverURL);
            argumentsList.AppendFormat(
                @" /DataExchangePeriod=""{0}""",
                _dataExchangePeriod);
            argumentsList.AppendFormat(
                @" /UserSessionLeasingTime=""{0}""",
                WebControlApplication.Instance.UserSessionLeasingTime.TotalMilliseconds);
            argumentsList.AppendFormat(
                @" /WebRemoteControl=""{0}""",
                WebRemoteControlLicense.IsEnabled);
            argumentsList.AppendFormat(
                @" /ProjectName=""{0}""",
                _dataSource);
            argumentsList.AppendFormat(
                @" /SessionId=""{0}""",
                _sessionId);
            argumentsList.AppendFormat(
                @" /CollectUnusedViews=""{0}""",
                WebControlApplication.Instance.CollectUnusedViews);
            argumentsList.AppendFormat(
                @" /RegistrationInfo=""{0}""",
                Tools.HostFramework.ApplicationHost.Instance.RegistrationInformation.RegistrationInfo.Replace("=", "*"));
            argumentsList.AppendFormat(
                @" /RegistrationKey=""{0}""",
                Tools.HostFramework.ApplicationHost.Instance.RegistrationInformation.RegKey);
            argumentsList.AppendFormat(
                @" /IsProtect=""{0}""",
                Tools.HostFramework.ApplicationHost.Instance.RegistrationInformation.IsProtect);
            argumentsList.AppendFormat(
                @" /IsTrial=""{0}""",
                Tools.HostFramework.ApplicationHost.Instance.RegistrationInformation.IsTrial);
            return argumentsList.ToString();
        }

		/// <summary>
		/// Обработчик события <see cref="System.Diagnostics.Process.Exited"/> объекта <see cref="System.Diagnostics.Process"/>.
		/// </summary>
		/// <param name="sender">Объект-источник события.</param>
		/// <param name="eventArgs">Параметры события.</param>
		private void OnWebControlProcess_Exited(object sender, EventArgs eventArgs)
		{
			// Runs on a thread-pool thread when the child exits after startup; the session removes
			// itself from the application and disposes.
			WebControlApplication.Instance.RemoveWebClientSession(this);
			base.Dispose();
		}

		/// <summary>
		/// Получает имя источника данных.
		/// </summary>
		/// <value>Имя источника данных.</value>
		public string DataSource
		{
			get
			{
				return _dataSource;
			}
		}

		/// <summary>
		/// Получает имя уникального объекта синхронизации потоков (мьютекса) - идентификатор сессии.
		/// </summary>
		/// <value>Имя уникального объекта синхронизации потоков (мьютекса) - идентификатор сессии.</value>
		public string SessionId
		{
			get
			{
				return _sessionId;
			}
		}

		/// <summary>
		/// Получает URI процесса клиентской сессии системы SCADA.
		/// </summary>
		/// <value>URI процесса клиентской сессии системы SCADA.</value>
		public string ProcessURI
		{
			get
			{
				return _processUri;
			}
		}

		/// <summary>
		/// Получает IP-адрес процесса клиентской сессии системы SCADA.
		/// </summary>
		/// <value>IP-адрес процесса клиентской сессии системы SCADA.</value>
		public string ProcessAddress
		{
			get
			{
				return PROCESS_ADDRESS;
			}
		}

		/// <summary>
		/// Получает IP-порт процесса клиентской сессии системы SCADA.
		/// </summary>
		/// <value>IP-порт процесса клиентской сессии системы SCADA.</value>
		public Int32 ProcessPort { get; private set; }

		/// <summary>
		/// Получает URI сессии.
		/// </summary>
		/// <value>URI сессии.</value>
		public string SessionURL
		{
			get
			{
				return string.Format("tcp://{0}:{1}/{2}", PROCESS_ADDRESS, ProcessPort, _processUri);
			}
		}

		/// <summary>
		/// Получает время последнего доступа к объекту.
		/// </summary>
		public DateTime LastAccessTime
		{
			get
			{
				return _serverProcess.LastAccessTime;
			}
		}

		/// <summary>
		/// Получает имя последнего авторизованного пользователя.
		/// </summary>
		/// <value>Имя последнего авторизованного пользователя.</value>
		public string AuthorizedUserName { get; private set; }

        /// <summary>
        /// Получает информацию об открытых видах.
        /// </summary>
        /// <returns>Массив <see cref="OpenedViewInfo"/>.</returns>
        public OpenedViewInfo[] GetViewsInformation()
        {
            return this._serverProcess.GetOpenedViews;
        }

        /// <summary>
        /// Осуществляет вход пользователя под указанным именем и паролем.
        /// </summary>
        /// <param name="userName">Имя пользователя.</param>
        /// <param name="ipAddress">IP адрес рабочей станции.</param>
        /// <param name="userPassword">Пароль пользователя.</param>
        public void Login(string userName, string ipAddress, string userPassword)
		{
			var hashPassword = SecurityHelper.HashPassword(userPassword.ToCharArray());
			_serverProcess.Login(userName, ipAddress, hashPassword);
			AuthorizedUserName = userName;
		}

        /// <summary>
        /// Логинит пользователя.
        /// </summary>
        /// <param name="clientId">Идентификатор клиента. Значение <see cref="Guid.Empty" /> указывает, что нужно подключиться к общей сессии.</param>
        /// <param name="userName">Имя пользователя для подключения.</param>
        /// <param name="ipAddress">IP адрес рабочей станции.</param>
        /// <param name="userPassword">Пароль пользователя.</param>
        public void Login(Guid clientId, string userName, string ipAddress, string userPassword)
        {
            if (_serverProcess.IsADUser(userName))
            {
                _serverProcess.Login(clientId, userName, ipAddress, userPassword);
            }
            else
            {
                var hashPassword = SecurityHelper.HashPassword(userPassword.ToCharArray());
                _serverProcess.Login(clientId, userName, ipAddress, hashPassword);
            }
            AuthorizedUserName = userName;
        }

        /// <summary>
        /// Совершает выход из системы пользователя.
        /// </summary>
        /// <param name="userName">Имя пользователя.</param>
        public void LogOff(string userName)
		{
			_serverProcess.Logoff(userName);
		}

		/// <summary>
		/// Освобождает неуправляемые ресурсы, используемые объектом, и, при необходимости, освобождает управляемые ресурсы.
		/// </summary>
		/// <param name="disposing">Значение true позволяет освободить управляемые и неуправляемые ресурсы; значение false позволяет освободить только неуправляемые ресурсы.</param>
		protected override void Dispose(bool disposing)
		{
			if (_webControlProcess != null)
			{
				// The child is killed and waited for so that it cannot outlive its session; an
				// already exited process is only disposed.
				if (!_webControlProcess.HasExited)
				{
					_webControlProcess.Kill();
					_webControlProcess.WaitForExit();
				}
				_webControlProcess.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}

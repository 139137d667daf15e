using System;
using System.Diagnostics;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using System.Windows.Threading;
using Ralvatix.InterfaceProvider;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.ReservationManaging;
using Ralvatix.ObjectModel.Server;
using Ralvatix.SCADA.RuntimeClient.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;
using Timer = System.Timers.Timer;

namespace Ralvatix.SCADA.RuntimeClient
{
	/// <summary>
	/// Класс для управления настройками клиента для подключения к удаленному проекту
	/// </summary>
	public class ServerManager
	{
		private const int FirstServer = 1;
		private const int SecondServer = 2;

		private const int MaxCountConnectionAttempts = 4;

		private const int TimeoutBetweenConnectionAttempts = 5; //секунды

		/// <summary>
		/// Последняя ошибка, возникавшая при нарушении работоспособности клиента (скриптов, загрузки проекта)
		/// null - нет ошибок
		/// </summary>
		private Exception m_lastError;

		/// <summary>
		/// Настройки владельца управляемого проекта (настройки режима резервирования)
		/// </summary>
		private ConnectionSettings m_settings;

		/// <summary>
		/// Вспомогательный класс для выбора активного сервера
		/// </summary>
		private ConnectToRemoteProjectHelper m_helper;

		/// <summary>
		/// Номер активного сервера
		/// </summary>
		private int m_activeServerNumber;

		/// <summary>
		/// Таймер для опроса состояния серверов
		/// </summary>
		private readonly TimerThread m_serverCheckStateTimer = new TimerThread("CheckServerStatusTimer");

		/// <summary>
		/// Статус основного сервера
		/// </summary>
		private ServerStatusEnum m_masterServerStatus;

		/// <summary>
		/// Статус резервного сервера
		/// </summary>
		private ServerStatusEnum m_slaveServerStatus;

		/// <summary>
		/// Рабочий статус основного сервера
		/// </summary>
		private WorkingStatusEnum m_masterWorkingStatusEnum;

		/// <summary>
		/// Рабочий статус резервного сервера
		/// </summary>
		private WorkingStatusEnum m_slaveWorkingStatusEnum;

		/// <summary>
		/// Главный поток приложения
		/// </summary>
		private readonly Dispatcher m_dispUI;

		/// <summary>
		/// Признак, что активный сервер недоступен
		/// </summary>
		private bool m_activeServerNotAvailable;

		/// <summary>
		/// Диалог ожидания события
		/// </summary>
		private WaitAsyncOperationDialog m_waitDialog;

		/// <summary>
		/// Время начала ожидания события
		/// </summary>
		private DateTime m_dtStartWaitingOperation;

		/// <summary>
		/// Счетчик попыток подключения к активному серверу
		/// </summary>
		private int m_countConnectionAttempts;

		/// <summary>
		/// Счетчик опроса состояния активного сервера
		/// </summary>
		private int m_counterServerFailedStatus;

		/// <summary>
		/// Признак, что пользователь уже был проинформирован, что кол-во запросов превышено
		/// </summary>
		private bool m_countAttemptsFailedExceeded;

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="settings">Настройки соединения</param>
		public ServerManager(ConnectionSettings settings)
		{
			Constraints.CheckNotNull(settings, "settings");
			m_settings = settings;
			m_helper = new ConnectToRemoteProjectHelper(m_settings);
			// The constructor has to run on the UI thread, since its dispatcher is later used to
			// update the status bar.
			m_dispUI = Dispatcher.CurrentDispatcher;
		}

		/// <summary>
		/// Опрашивает сервера на предмет их состояния
		/// </summary>
		private void CheckServerStatus()
		{
			m_masterServerStatus = m_helper.CheckServerStatus(FirstServer);
			m_slaveServerStatus = m_helper.CheckServerStatus(SecondServer);
		}

		/// <summary>
		/// Опрашивает сервера на предмет их состояния
		/// </summary>
		private void CheckServerStatusAsync()
		{
			m_masterServerStatus = m_helper.CheckStatusServerAsync(FirstServer);
			m_slaveServerStatus = m_helper.CheckStatusServerAsync(SecondServer);
		}

		/// <summary>
		/// Подключиться к мастер - серверу
		/// </summary>
		public void Start()
		{
			if (m_settings.UseReservation == false)
			{
				m_activeServerNumber = FirstServer;
				if (Connect(m_activeServerNumber))
				{
					SetStatusToShell();
				}
			}
			else
			{
				// Both servers are polled before a server is chosen; exactly one of them must
				// report Master.
				CheckServerStatusAsync();

				if (MasterServerIsActive() == false && SlaveServerIsActive() == false)
				{
					MessageBox.Show(
						Strings.ErrorWhenConnectToRemoteProject,
						HostConfiguration.Instance.Name,
						MessageBoxButtons.OK,
						MessageBoxIcon.Warning);

					ReservationClientLog.Trace.TraceData(
						TraceEventType.Information,
						0,
						Strings.ErrorWhenConnectToRemoteProject);
					m_lastError =
						new ObjectModelException(Strings.ErrorWhenConnectToRemoteProject);
					return;
				}

				// A project mismatch only warns here; the client still connects to the active
				// server.
				if (MasterServerIsAvailable() && SlaveServerIsAvailable() && IsRemoteProjectsEquals() == false)
				{
					MessageBox.Show(
						Strings.RemoteProjectsNotEqualsReservedNotAvailable,
						HostConfiguration.Instance.Name,
						MessageBoxButtons.OK,
						MessageBoxIcon.Warning);

					ReservationClientLog.Trace.TraceData(
						TraceEventType.Information,
						0,
						Strings.RemoteProjectsNotEqualsReservedNotAvailable);
				}

				// This cannot throw here, because the check above already returned when neither
				// server is the only active one.
				m_activeServerNumber = GetNumberOfMasterServer();

				if (Connect(m_activeServerNumber) == false)
				{
					return;
				}

				// Loss events and the status timer are set up only in reservation mode and only
				// after a successful connect.
				SubscribeOnLossServerChanged();
				InitTimer();
				SetStatusToShell();
			}
		}

		/// <summary>
		/// Инициализирует таймер опроса состояния видимости активного сервера
		/// </summary>
		private void InitTimer()
		{
			// CheckServersTimeout is in seconds; for example 10 gives a 10000 ms period.
			m_serverCheckStateTimer.Period = m_settings.CheckServersTimeout * 1000;
			m_serverCheckStateTimer.Tick += OnCheckServerStatusTimer;
			m_serverCheckStateTimer.Start();
		}

		/// <summary>
		/// Возвращает признак, что мастер сервер активн
		/// </summary>
		private bool MasterServerIsActive()
		{
			// A server counts as active only when the other one is not also Master, so two Master
			// servers make both checks false.
			return m_masterServerStatus == ServerStatusEnum.Master && m_slaveServerStatus != ServerStatusEnum.Master;
		}

		/// <summary>
		/// Возвращает признак, что резервный сервер активен
		/// </summary>
		private bool SlaveServerIsActive()
		{
			return m_slaveServerStatus == ServerStatusEnum.Master && m_masterServerStatus != ServerStatusEnum.Master;
		}

		/// <summary>
		/// Возвращает признак, что мастер-сервер доступен
		/// </summary>
		private bool MasterServerIsAvailable()
		{
			return m_masterServerStatus != ServerStatusEnum.Undefined;
		}

		/// <summary>
		/// Возвращает признак, что резервный сервер доступен
		/// </summary>
		private bool SlaveServerIsAvailable()
		{
			return m_slaveServerStatus != ServerStatusEnum.Undefined;
		}

		/// <summary>
		/// Возвращает номер активного сервера, с которым необходимо работать клиенту
		/// </summary>
		private int GetNumberOfMasterServer()
		{
			if (MasterServerIsActive())
			{
				return FirstServer;
			}
			if (SlaveServerIsActive())
			{
				return SecondServer;
			}
			throw new ObjectModelException(Strings.ErrorWhenConnectToRemoteProject);
		}

		/// <summary>
		/// Для проверки совпадения базовых проектов
		/// </summary>
		private bool IsRemoteProjectsEquals()
		{
			return m_helper.IsRemoteProjectsEquals();
		}

		/// <summary>
		/// Устанавливает состояние активного сервера в главную форму
		/// </summary>
		private void SetStatusToShell()
		{
			string reservationStatus;
			if (m_settings.UseReservation)
			{
				string address = m_activeServerNumber == FirstServer
					? m_settings.Address
					: m_settings.ReservedAddress;
				reservationStatus = StringUtilities.Format(Strings.ClientConnectedToServer, address);
			}
			else
			{
				reservationStatus = Strings.ReservationDisabled;
			}

			// The status bar is updated through the UI dispatcher captured in the constructor,
			// because this can run on timer threads. Normal is the priority of BeginInvoke(method, args), which Mono's
			// WindowsBase does not implement.
			m_dispUI.BeginInvoke(DispatcherPriority.Normal, (Action) (() =>
				Shell.Instance.StatusBar.SetReservationStatus(reservationStatus)));
		}

		/// <summary>
		/// Подписаться на события о потере сервера
		/// </summary>
		private void SubscribeOnLossServerChanged()
		{
			foreach (RemoteProjectItem item in Project.Instance.ProjectItems)
			{
				item.LossServerChanged += OnLossServerChanged;
			}
		}

		/// <summary>
		/// Отписка от события о потере сервера
		/// </summary>
		private void UnSubscribeOnLossServerChanged()
		{
			foreach (RemoteProjectItem item in Project.Instance.ProjectItems)
			{
				item.LossServerChanged -= OnLossServerChanged;
			}
		}

		private bool Connect(int number)
		{
			ReservationClientLog.Trace.TraceData(
					TraceEventType.Information,
					0, Strings.WaitForConnectToRemoteProject);

			m_helper.Connect(number);

			m_lastError = m_helper.LastError;
			if (m_lastError != null)
			{
				ReservationClientLog.Trace.TraceData(
					TraceEventType.Error,
					0,
					Strings.ErrorWhenConnectToRemoteProject);
				m_lastError =
					new ObjectModelException(Strings.ErrorWhenConnectToRemoteProject);

				return false;
			}

			return true;
		}

		/// <summary>
		/// Выполняет попытку повторного подключения клиента к активному серверу
		/// </summary>
		private void TryConnectToActiveServer()
		{
			ReservationClientLog.Trace.TraceData(
					TraceEventType.Information,
					0, Strings.WaitForConnectToRemoteProject);

			// A new timer is created for every loss event and is stopped by its own handler once
			// it finishes.
			var waitConnectToActiveServerTimer = new Timer(TimeoutBetweenConnectionAttempts * 1000);
			waitConnectToActiveServerTimer.Elapsed += ConnectToActiveServer;

			OpenTryConnectingDialog();

			waitConnectToActiveServerTimer.Start();
		}

		/// <summary>
		/// Подготавливает к выполнению процесса переключения с одного сервера на другой при недоступности активного сервера
		/// </summary>
		private void PrepareToReConnectProcess()
		{
			//// Если сервер не доступен или клиент работал с резервным сервером - больше не выполняем переключение
			if (ReservationIsAvailable() == false)
			{
				m_activeServerNotAvailable = false;
				return;
			}

			var waitWorkingStatusTimer = new Timer(TimeoutBetweenConnectionAttempts * 1000);
			waitWorkingStatusTimer.Elapsed += WaitIsReservedServerReady;
			m_dtStartWaitingOperation = DateTime.UtcNow;

			OpenReconnectingDialog();

			waitWorkingStatusTimer.Start();
		}

		/// <summary>
		/// Переключает клиента на рабочий сервер и перезагружает проект
		/// </summary>
		private void ReConnectProcess()
		{
			try
			{
				//// Временно отписываемся от обработки событий о потере сервера
				UnSubscribeOnLossServerChanged();

				/// Определяем куда необходимо выполнять переключение
				m_activeServerNumber = ChangeServerNumber();

				ReservationClientLog.Trace.TraceData(
					TraceEventType.Information,
					0,
					m_activeServerNumber == FirstServer
						? Strings.WaitForConnectToMasterServer
						: Strings.WaitForConnectToSlaveServer);

				//// Подключаемся через хелпер
				m_helper.ReConnect(m_activeServerNumber);
				m_lastError = m_helper.LastError;

				if (m_lastError != null)
				{
					ReservationClientLog.Trace.TraceData(
						TraceEventType.Error,
						0,
						m_lastError.Message);

					MessageBox.Show(
						StringUtilities.Format(m_lastError.Message),
						HostConfiguration.Instance.Name,
						MessageBoxButtons.OK,
						MessageBoxIcon.Warning);

					m_activeServerNumber = ChangeServerNumber();
					SubscribeOnLossServerChanged();
					return;
				}

				//// Все операции успешны, обновляем статус в главной форме
				m_counterServerFailedStatus = 0;
				m_countAttemptsFailedExceeded = false;
				SetStatusToShell();

				ReservationClientLog.Trace.TraceData(
					TraceEventType.Error,
					0,
					Strings.SwitchingCompletedSuccess);
			}
			catch (Exception exc)
			{
				ReservationClientLog.Trace.TraceData(
					TraceEventType.Warning,
					0,
					exc.Message);
				RemoteErrorPublisher.Publish(this, exc);
				// Clearing the flag lets later loss events and timer ticks start handling again
				// after a failed switch.
				m_activeServerNotAvailable = false;
			}

			//// Не зависимо от счетчика успехов подходим опять подписываемся на оповещения о потере сервера
			SubscribeOnLossServerChanged();
		}

		/// <summary>
		/// Возвращает признак, что активный или резервный хост доступен и выполняем проверку совпадения
		/// проектов на мастер-сервере и резервном сервере.
		/// </summary>
		private bool ReservationIsAvailable()
		{
			// Если сервер не доступен или клиент работал с резервным сервером - больше не выполняем переключение
			if (m_settings.UseReservation == false)
			{
				ReservationClientLog.Trace.TraceData(
					TraceEventType.Information,
					0,
					Strings.ReservationDisabled);
				return false;
			}

			if (m_activeServerNumber == FirstServer)
			{
				if (m_slaveServerStatus == ServerStatusEnum.Undefined)
				{
					ReservationClientLog.Trace.TraceData(
						TraceEventType.Information,
						0,
						StringUtilities.Format(Strings.ServerNotAvailable, m_settings.ReservedAddress));

					return false;
				}
			}
			else if (m_masterServerStatus == ServerStatusEnum.Undefined)
			{
				ReservationClientLog.Trace.TraceData(
					TraceEventType.Information,
					0,
					StringUtilities.Format(Strings.ServerNotAvailable, m_settings.Address));

				return false;
			}

			if (IsRemoteProjectsEquals() == false)
			{
				ReservationClientLog.Trace.TraceData(
					TraceEventType.Information,
					0,
					Strings.RemoteProjectsNotEqualsReservedNotAvailable);

				MessageBox.Show(
					StringUtilities.Format(Strings.RemoteProjectsNotEqualsReservedNotAvailable),
					HostConfiguration.Instance.Name,
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning);

				return false;
			}

			return true;
		}

		/// <summary>
		/// Возвращает другой номер сервера
		/// </summary>
		private int ChangeServerNumber()
		{
			// With only two servers, switching always flips between 1 and 2.
			return m_activeServerNumber == FirstServer ? SecondServer : FirstServer;
		}

		/// <summary>
		/// Открывает диалог ожидания
		/// </summary>
		private void OpenWaitingDialog(string message)
		{
			try
			{
				// The dialog is shown modally on the UI thread with BeginInvoke, so the calling
				// timer thread is never blocked.
				Shell.Instance.MainFrame.BeginInvoke(new SimpleAction(() =>
				{
					if (m_waitDialog == null)
					{
						m_waitDialog = new WaitAsyncOperationDialog();
					}

					m_waitDialog.IsCancelButtonVisible = false;
					m_waitDialog.WaitDescription = message;

					m_waitDialog.ShowDialog(Shell.Instance.MainFrame);
				}));
			}
			catch (Exception exc)
			{
				ReservationClientLog.Trace.TraceData(
					TraceEventType.Error,
					0,
					exc.Message);
			}
		}

		/// <summary>
		/// Открывает диалог ожидания связи
		/// </summary>
		private void OpenReconnectingDialog()
		{
			string message = m_activeServerNumber == FirstServer
				? Strings.WaitIsSlaveServerReady
				: Strings.WaitIsMasterServerReady;

			ReservationClientLog.Trace.TraceData(
				TraceEventType.Information,
				0,
				message);

			OpenWaitingDialog(message);
		}

		/// <summary>
		/// Открывает диалог ожидания связи
		/// </summary>
		private void OpenTryConnectingDialog()
		{
			string message = Strings.WaitForConnectToRemoteProject;

			OpenWaitingDialog(message);
		}

		/// <summary>
		/// Закрывает диалог ожидания
		/// </summary>
		private void CloseWaitingDialog()
		{
			try
			{
				// Closing also goes through the UI thread; the field is set to null so the next
				// open creates a new dialog.
				Shell.Instance.MainFrame.BeginInvoke(new SimpleAction(() =>
				{
					if (m_waitDialog != null)
					{
						m_waitDialog.Close();
						m_waitDialog.Dispose();
						m_waitDialog = null;
					}
				}));
			}
			catch (Exception exc)
			{
				ReservationClientLog.Trace.TraceData(
					TraceEventType.Error,
					0,
					exc.Message);
			}
		}

		/// <summary>
		/// Обработчик события таймера
		/// </summary>
		void OnCheckServerStatusTimer(object sender, EventArgs e)
		{
			// The server statuses are refreshed before the switch-in-progress check, so the
			// switching handlers always read fresh values even while this tick is ignored.
			bool needWarningOfCurrentServerLoss = false;

			CheckServerStatus();
			//// если выполняется переключение - игнорим таймер
			if (m_activeServerNotAvailable)
			{
				return;
			}

			//// Активен мастер-сервер, проверяем доступность резервного сервера
			if (m_activeServerNumber == FirstServer && MasterServerIsActive())
			{
				// The warning state is cleared only while the other server reports Master;
				// any other status counts as a failed tick.
				needWarningOfCurrentServerLoss = m_slaveServerStatus == ServerStatusEnum.Master;
			}
			//// Активен резервный сервер, проверяем доступность мастера
			else if (m_activeServerNumber == SecondServer && SlaveServerIsActive())
			{
				needWarningOfCurrentServerLoss = m_masterServerStatus == ServerStatusEnum.Master;
			}
			//// Нужно проверить, чтобы текущий сервер был доступен
			else if (m_activeServerNumber == FirstServer && MasterServerIsAvailable() == false ||
				m_activeServerNumber == SecondServer && SlaveServerIsAvailable() == false)
			{
				m_activeServerNotAvailable = true;
				PrepareToReConnectProcess();
			}

			if (needWarningOfCurrentServerLoss)
			{
				m_counterServerFailedStatus = 0;
				m_countAttemptsFailedExceeded = false;
			}
			else
			{
				m_counterServerFailedStatus++;
			}

			// The warning is shown once after CountAttempts failed ticks in a row; a later healthy
			// tick resets both the counter and the shown flag, so a new run of failures can warn
			// again.
			if (m_counterServerFailedStatus < m_settings.CountAttempts)
			{
				return;
			}

			if (m_countAttemptsFailedExceeded)
			{
				return;
			}

			string activeServerNotAvailable = m_activeServerNumber == FirstServer
				? StringUtilities.Format(Strings.ServerNotAvailable, m_settings.ReservedAddress)
				: StringUtilities.Format(Strings.ServerNotAvailable, m_settings.Address);
			ReservationClientLog.Trace.TraceData(TraceEventType.Warning,
				0, activeServerNotAvailable);

			MessageBox.Show(
				activeServerNotAvailable,
				HostConfiguration.Instance.Name,
				MessageBoxButtons.OK,
				MessageBoxIcon.Warning);

			m_countAttemptsFailedExceeded = true;
		}

		/// <summary>
		/// Обработчик события потери сервера
		/// </summary>
		void OnLossServerChanged(object sender, EventArgs e)
		{
			//// Если сервер уже был не доступен - ничего не предпринимаем
			if (m_activeServerNotAvailable)
			{
				return;
			}

			//// Сервер недоступен - устанавливаем флаг и выполняем переключение
			m_activeServerNotAvailable = true;
			TryConnectToActiveServer();
		}

		/// <summary>
		/// Обработчик события срабатывания таймера
		/// ожидания готовности сервера излучающего признак рабочего хоста
		/// </summary>
		private void WaitIsReservedServerReady(object sender, ElapsedEventArgs e)
		{
			try
			{
				ServerStatusEnum nextServerStatus = ServerStatusEnum.Undefined;
				// While waiting for the other server, the status poll runs every five seconds; the
				// configured period is restored once the wait ends.
				m_serverCheckStateTimer.Period = TimeoutBetweenConnectionAttempts * 1000;

				//// Если необходимо переключить на мастер, опрашиваем резервный, он должен стать мастером,
				//// и наоборот
				if (m_activeServerNumber == FirstServer)
				{
					nextServerStatus = m_slaveServerStatus;
				}
				else if (m_activeServerNumber == SecondServer)
				{
					nextServerStatus = m_masterServerStatus;
				}

				// The wait ends when the other server turns Master or after 60 seconds; on timeout
				// no switch happens and the client stays on the current server.
				if (nextServerStatus == ServerStatusEnum.Master || (DateTime.UtcNow - m_dtStartWaitingOperation).TotalSeconds >= (double)60)
				{
					//// Останавливаем таймер ожидания
					((Timer) sender).Stop();

					if (nextServerStatus == ServerStatusEnum.Master)
					{
						ReConnectProcess();
					}
					CloseWaitingDialog();

					//// Активный сервер добрался - можно продолжать работу
					m_activeServerNotAvailable = false;
					m_serverCheckStateTimer.Period = m_settings.CheckServersTimeout * 1000;
				}
			}
			catch (Exception exc)
			{
				ReservationClientLog.Trace.TraceData(
					TraceEventType.Error,
					0,
					exc.Message);
				RemoteErrorPublisher.Publish(this, exc);
				throw;
			}
		}

		/// <summary>
		/// Обработчик события срабатывания таймера пере подключения
		/// к активному серверу
		/// </summary>
		private void ConnectToActiveServer(object sender, ElapsedEventArgs e)
		{
			try
			{
				//// Проверяем доступность активного сервера
				bool connectToActiveServerSuccess = m_helper.TryConnectToServer(m_activeServerNumber);
				// The connect attempt is counted before the limit check, so with
				// MaxCountConnectionAttempts of 4 and a five-second interval, switching starts
				// after about 20 seconds of failures.
				m_countConnectionAttempts++;

				//// Если подключились успешно или выполнили достаточное кол-во попыток - выходим и закукливаем признак подключения
				if (connectToActiveServerSuccess || m_countConnectionAttempts >= MaxCountConnectionAttempts)
				{
					// The counter is reset here so the next loss event starts a fresh run of
					// attempts.
					m_countConnectionAttempts = 0;
					////Останавливаем таймер ожидания 
					((Timer) sender).Stop();
					CloseWaitingDialog();

					//// Подключились успешно
					if (connectToActiveServerSuccess)
					{
						m_activeServerNotAvailable = false;
						ReservationClientLog.Trace.TraceData(
							TraceEventType.Information,
							0,
							Strings.ConnectionRestored);
					}
					//// Соединения не было - выполняем переключение
					else
					{
						// PrepareToReConnectProcess clears the switching flag itself when
						// reservation is unavailable, so loss events are handled again.
						PrepareToReConnectProcess();
					}
				}
			}
			catch (Exception exc)
			{
				ReservationClientLog.Trace.TraceData(
					TraceEventType.Error,
					0,
					exc.Message);
				RemoteErrorPublisher.Publish(this, exc);
				throw;
			}
		}

		/// <summary>
		/// Последняя зафиксированная ошибка
		/// null - нет ошибок
		/// </summary>
		public Exception LastError
		{
			get
			{
				return m_lastError;
			}
		}
	}
}

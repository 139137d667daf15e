namespace Ralvatix.ObjectModel.ConditionManaging.ActiveAlarmConditions {
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Drawing;
	using System.Runtime.InteropServices;
	using System.Threading;
	using System.Windows.Forms;

	using Ralvatix.GraphicEngine;
	using Ralvatix.InterfaceProvider;
	using Ralvatix.ObjectModel.ConditionManaging.ActiveAlarmConditions.Design;
	using Ralvatix.ObjectModel.ProjectManaging;
	using Ralvatix.ObjectModel.Resources;
	using Ralvatix.Tools.HostFramework;
	using Ralvatix.Tools.Scripting;
	using Ralvatix.Tools.Security;

	using Timer = System.Threading.Timer;

	/// <summary>
	/// Менеджер окна активных тревог.
	/// </summary>
	internal sealed class ActiveAlarmsWindowManager {
		/// <summary>
		/// Посылка обновления окна.
		/// </summary>
		/// <param name="client">Клиент для которого обновляется состояние окна.</param>
		private delegate void UpdateWindowCallback(IScriptModuleClient client);

		/// <summary>
		/// Интервал обновления окна.
		/// </summary>
		private const int TimerPeriod = 3000;

		/// <summary>
		/// Окно активных тревог.
		/// </summary>
		private Form m_activeAlarmsWindow;

		/// <summary>
		/// Таймер обновления окна.
		/// </summary>
		private Timer m_watchAlarmsTimer;

		/// <summary>
		/// Признак запуска менеджера.
		/// </summary>
		private long m_isWorked;

		private bool? m_isAutoShowWindow;

		#region FlashMethods

		public struct Flashwinfo {
			public uint cbSize;
			public IntPtr hwnd;
			public int dwFlags;
			public uint uCount;
			public int dwTimeout;
		}

		/// <summary>
		/// Отображение окна при необходимости.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "FlashWindowEx")]
		private static extern int FlashWindowEx(ref Flashwinfo flashwinfo);

		/// <summary>
		/// Мигание окна.
		/// </summary>
		/// <param name="handle">Дескриптор окна.</param>
		/// <param name="flag">Флаги мигания.</param>
		public static void Flash(IntPtr handle, int flag) {
			Flashwinfo flashwinfo = new Flashwinfo {
				cbSize = Convert.ToUInt32(Marshal.SizeOf(typeof(Flashwinfo))),
				hwnd = handle,
				dwFlags = flag,
				uCount = uint.MaxValue
			};
			try {
				FlashWindowEx(ref flashwinfo);
			}
			catch(EntryPointNotFoundException) {
				// No user32 (Mono on Linux): the window is not flashed.
			}
		}

		#endregion

		/// <summary>
		/// Запуск менеджера.
		/// </summary>
		public void Start() {
			// Окно требуется запускать только при работе клиента
			if(!HostConfiguration.Instance.IsUIEnabled) {
				return;
			}
			// Exchange makes Start idempotent: only the call that moves the flag from 0 to 1
			// subscribes handlers, so repeated starts never double-subscribe.
			if(Interlocked.Exchange(ref m_isWorked, 1) == 1) {
				return;
			}

			ILoginUser loginUser = GetLoginUser();
			if(loginUser != null) {
				loginUser.LoginUserChanged += OnLoginUserChanged;
			}

			var isAutoShowWindow = IsAutoShowWindow();
			var isLoginUsers = IsLoginUsers();
			var isActiveAlarm = IsActiveAlarm();

			var alarmsManagersServices = GetAlarmsManagersServices();
			foreach (IActiveAlarmsManager manager in alarmsManagersServices) {
				ActiveAlarmConditionsManager alarmConditionsManager = manager as ActiveAlarmConditionsManager;
				if(alarmConditionsManager != null) {
					alarmConditionsManager.NewAlarmOccurred += OnNewAlarmOccurred;
				}
			}

			// When all three conditions hold the window is shown immediately; otherwise polling
			// starts and waits for a new alarm.
			if(isAutoShowWindow && isLoginUsers && isActiveAlarm) {
				ShowWindow();
			}
			else {
				StartTimer();
			}
		}

		/// <summary>
		/// Остановка менеджера.
		/// </summary>
		public void Stop() {
			// Окно требуется запускать только при работе клиента
			if(!HostConfiguration.Instance.IsUIEnabled) {
				return;
			}
			// Mirrors Start: only the call that moves the flag from 1 to 0 unsubscribes, so Stop
			// without Start does nothing.
			if(Interlocked.Exchange(ref m_isWorked, 0) == 0) {
				return;
			}

			ILoginUser loginUser = GetLoginUser();
			if(loginUser != null) {
				loginUser.LoginUserChanged -= OnLoginUserChanged;
			}

			var alarmsManagersServices = GetAlarmsManagersServices();
			foreach(IActiveAlarmsManager manager in alarmsManagersServices) {
				ActiveAlarmConditionsManager alarmConditionsManager = manager as ActiveAlarmConditionsManager;
				if(alarmConditionsManager != null) {
					alarmConditionsManager.NewAlarmOccurred -= OnNewAlarmOccurred;
				}
			}

			// The timer is stopped before the window is closed so a tick cannot reopen it during
			// shutdown.
			StopTimer();
			UpdateWindow(HideWindowInternal);
		}

		/// <summary>
		/// Показать окно активных тревог.
		/// </summary>
		public void ShowWindow() {
			// Окно требуется запускать только при работе клиента
			if(!HostConfiguration.Instance.IsUIEnabled) {
				return;
			}
			if(!IsLoginUsers()) {
				return;
			}
			StopTimer();
			UpdateWindow(ShowWindowInternal);
		}

		/// <summary>
		/// Обновление окна.
		/// </summary>
		/// <param name="callback">Обработчик обновления.</param>
		private static void UpdateWindow(MethodInvoker callback) {
			Form mainFrame = Shell.Instance.MainFrame;
			// Without a created handle neither BeginInvoke nor Invoke can marshal, so the update
			// is dropped silently.
			if(mainFrame == null || !mainFrame.IsHandleCreated) {
				return;
			}
			if(mainFrame.InvokeRequired) {
				mainFrame.BeginInvoke(callback);
			}
			else {
				callback();
			}
		}

		/// <summary>
		/// Обновление окна.
		/// </summary>
		/// <param name="callback">Обработчик обновления.</param>
		/// <param name="client">Клиент для которого обновляется состояние окна.</param>
		private static void UpdateWindow(UpdateWindowCallback callback, IScriptModuleClient client) {
			Form mainFrame = Shell.Instance.MainFrame;
			if(mainFrame == null || !mainFrame.IsHandleCreated) {
				return;
			}
			// From a worker thread the update is queued on the UI thread and not awaited; on the
			// UI thread Invoke runs it synchronously.
			if(mainFrame.InvokeRequired) {
				mainFrame.BeginInvoke(callback, client);
			}
			else {
				mainFrame.Invoke(callback, client);
			}
		}

		/// <summary>
		/// Получить сервисы активных тревог.
		/// </summary>
		/// <returns>Список сервисов.</returns>
		private static IEnumerable<IActiveAlarmsManager> GetAlarmsManagersServices() {
			// With no project loaded the sequence is empty, so callers see no alarms and no
			// auto-show setting.
			Project project = Project.Instance;
			if(project == null) {
				yield break;
			}
			foreach(IProjectItem clusterItem in project.ProjectItems) {
				if(clusterItem.ProjectItemType != ProjectItemType.Normal) {
					continue;
				}
				IActiveAlarmsManager clusterItemService = clusterItem.GetService(typeof(IActiveAlarmsManager)) as IActiveAlarmsManager;
				if(clusterItemService != null) {
					yield return clusterItemService;
				}
				else {
					// A cluster without the alarm service is logged and skipped rather than
					// failing the whole enumeration.
					ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0, String.Format(Strings.ActiveAlarmsManagerNotFound, clusterItem.Name));
				}
			}
		}

		/// <summary>
		/// Показать окно активных тревог.
		/// </summary>
		private void ShowWindowInternal() {
			// A new form is built and installed only when no window is stored; if one already
			// exists, the existing one is activated instead.
			Form findWindow = m_activeAlarmsWindow ?? Interlocked.CompareExchange(ref m_activeAlarmsWindow, new ActiveAlarmsForm(), null);
			if(findWindow != null) {
				findWindow.Activate();
			}
			else {
				// Reached only when the swap succeeded, so the field now holds the new form and
				// the handlers are attached exactly once per window.
				findWindow = m_activeAlarmsWindow;
				findWindow.Closed += ActiveAlarmsWindow_OnClosed;
				findWindow.Resize += ActiveAlarmsWindow_OnResize;
				findWindow.Show(Shell.Instance.MainFrame);
			}
		}

		/// <summary>
		/// Показать окно активных тревог с учетом настроек на линзе.
		/// </summary>
		/// <param name="client">Настройки линзы.</param>
		private void ShowWindowInternal(IScriptModuleClient client) {
			Form findWindow = m_activeAlarmsWindow ?? Interlocked.CompareExchange(ref m_activeAlarmsWindow, new ActiveAlarmsForm(), null);
			if(findWindow != null) {
				findWindow.Activate();
			}
			else {
				findWindow = m_activeAlarmsWindow;
				findWindow.Closed += ActiveAlarmsWindow_OnClosed;
				findWindow.Resize += ActiveAlarmsWindow_OnResize;
				// The window is shown before being repositioned, so it may briefly appear at its
				// default place.
				findWindow.Show(Shell.Instance.MainFrame);

				// Размеры
				Point location = Point.Empty;
				Size size = findWindow.Size;
				// The default location is Point.Empty and the current size is passed in; the
				// helper may replace both based on the client settings.
				GetWindowLocationHelper.GetNewWindowLocation(client, ref location, ref size);

				findWindow.Location = location;
				findWindow.Size = size;
			}
		}

		/// <summary>
		/// Закрыть окно активных тревог.
		/// </summary>
		private void HideWindowInternal() {
			Form findWindow = m_activeAlarmsWindow;
			if(findWindow != null) {
				findWindow.Close();
			}
		}

		/// <summary>
		/// Высвобождение ресурсов окна активных тревог.
		/// </summary>
		private void DisposeWindow() {
			Form window = Interlocked.Exchange(ref m_activeAlarmsWindow, null);
			if(window == null) {
				return;
			}
			window.Closed -= ActiveAlarmsWindow_OnClosed;
			window.Resize -= ActiveAlarmsWindow_OnResize;
			window.Dispose();
		}

		/// <summary>
		/// Запустить таймер.
		/// </summary>
		private void StartTimer() {
			// Due time of TimerPeriod with an infinite period makes a single tick; the tick
			// handler re-arms it with Change, so ticks never overlap.
			m_watchAlarmsTimer = new Timer(OnWatchAlarmsTimerTick, null, TimerPeriod, Timeout.Infinite);
		}

		/// <summary>
		/// Остановить таймер.
		/// </summary>
		private void StopTimer() {
			Timer watchAlarmsTimer = Interlocked.Exchange(ref m_watchAlarmsTimer, null);
			if(watchAlarmsTimer != null) {
				watchAlarmsTimer.Dispose();
			}
		}

		/// <summary>
		/// Показать окно активных тревог при открытие линзы (Lens15.0).
		/// </summary>
		/// <param name="moduleClient">Клиент для которого необходимо состояние окна.</param>
		internal void ShowWindow(IScriptModuleClient moduleClient) {
			// Окно требуется запускать только при работе клиента
			if(!HostConfiguration.Instance.IsUIEnabled) {
				return;
			}
			if(!IsLoginUsers()) {
				return;
			}
			StopTimer();
			UpdateWindow(ShowWindowInternal, moduleClient);
		}

		/// <summary>
		/// Получить сервис аутентификации.
		/// </summary>
		private static ILoginUser GetLoginUser() {
			ILoginUser result = null;
			string projectName = string.Empty;
			Project project = Project.Instance;
			if(project != null) {
				result = (ILoginUser)project.GetService(typeof(ILoginUser));
				projectName = project.Name;
			}

			if(result == null) {
				ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0, String.Format(Strings.LoginServiceNotFound, projectName));
			}
			return result;
		}

		/// <summary>
		/// Получить наличие пользоватлей в системе.
		/// </summary>
		/// <returns>Наличие пользователей.</returns>
		private static bool IsLoginUsers() {
			ILoginUser loginUser = GetLoginUser();
			if(loginUser == null) {
				return false;
			}
			// Если система без защиты - то есть пользователь
			if(!loginUser.IsProtected) {
				return true;
			}
			return loginUser.LoginUsers.Length > 0;
		}

		/// <summary>
		/// Получить состояние "Автоотображения окна активных тревог".
		/// </summary>
		/// <returns>Признак "Автоотображения окна активных тревог".</returns>
		private bool IsAutoShowWindow() {
			// The setting is read from services once and cached; when several clusters exist, the
			// last one that answers without throwing wins. If none answer, false is returned and
			// the next call queries again.
			if(!m_isAutoShowWindow.HasValue) {
				var alarmsManagersServices = GetAlarmsManagersServices();
				foreach(IActiveAlarmsManager manager in alarmsManagersServices) {
					try {
						m_isAutoShowWindow = manager.ShowActiveAlarms;
					}
					catch(Exception exc) {
						ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0, exc);
					}
				}
				if(!m_isAutoShowWindow.HasValue) {
					return false;
				}
				return m_isAutoShowWindow.Value;
			}
			return m_isAutoShowWindow.Value;
		}

		/// <summary>
		/// Сбросить тревоги.
		/// </summary>
		private static void ResetActiveAlarm() {
			var alarmsManagersServices = GetAlarmsManagersServices();
			foreach(IActiveAlarmsManager manager in alarmsManagersServices) {
				try {
					manager.NewActiveAlarm = false;
				}
				catch(Exception exc) {
					ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0, exc);
				}
			}
		}

		/// <summary>
		/// Получить состояния активной тревоги.
		/// </summary>
		/// <returns>Наличие активных тревог.</returns>
		private static bool IsActiveAlarm() {
			var alarmsManagersServices = GetAlarmsManagersServices();
			foreach(IActiveAlarmsManager manager in alarmsManagersServices) {
				try {
					// True as soon as any cluster reports at least one active alarm; a manager
					// that throws is logged and skipped.
					if(manager.ActiveCount > 0) {
						return true;
					}
				}
				catch(Exception exc) {
					ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0, exc);
				}
			}
			return false;
		}

		/// <summary>
		/// Получить состояния новой активной тревоги.
		/// </summary>
		/// <returns>Наличие активных тревог.</returns>
		private static bool IsNewActiveAlarm() {
			var alarmsManagersServices = GetAlarmsManagersServices();
			foreach(IActiveAlarmsManager manager in alarmsManagersServices) {
				try {
					if(manager.NewActiveAlarm) {
						return true;
					}
				}
				catch(Exception exc) {
					ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0, exc);
				}
			}
			return false;
		}

		#region Login Handlers

		/// <summary>
		/// Обработчик события смены текущего пользователя.
		/// </summary>
		/// <param name="sender">Отправитель.</param>
		/// <param name="e">Инормация о сменившемся пользователе.</param>
		private void OnLoginUserChanged(object sender, UserEventArgs e) {
			var isAutoShowWindow = IsAutoShowWindow();
			var isLoginUsers = IsLoginUsers();
			var isActiveAlarm = IsActiveAlarm();

			// When auto-show is off or nobody is logged in, the window is closed; a login with no
			// active alarms leaves it as it is.
			if(isAutoShowWindow && isLoginUsers) {
				if(isActiveAlarm) {
					ShowWindow();
				}
			}
			else {
				UpdateWindow(HideWindowInternal);
			}
		}

		#endregion

		#region ActiveAlarmsWindowHandlers

		/// <summary>
		/// Обработчик события изменения размеров окна активных тревог.
		/// </summary>
		/// <param name="sender">Содержит ссылку на источник события.</param>
		/// <param name="e">Содержит данные о событии.</param>
		private void ActiveAlarmsWindow_OnResize(object sender, EventArgs e) {
			Form findWindow = m_activeAlarmsWindow;
			if(findWindow == null) {
				throw new NullReferenceException();
			}
			// При минимизации окна - окно все равно мигает
			if(findWindow.WindowState == FormWindowState.Minimized) {
				return;
			}
			ActiveAlarmsWindowManager.Flash(findWindow.Handle, 0);
		}

		/// <summary>
		/// Обработчик закрытия окна активных тревог.
		/// </summary>
		/// <param name="sender">Содержит ссылку на источник события.</param>
		/// <param name="e">Содержит данные о событии.</param>
		private void ActiveAlarmsWindow_OnClosed(object sender, EventArgs e) {
			// The window is released first so that later ShowWindow calls see a null field and
			// build a fresh form rather than activating a closed one.
			DisposeWindow();
			var isAutoShowWindow = IsAutoShowWindow();
			// Clearing NewActiveAlarm here means the timer reopens the window only for alarms
			// raised after this close, not for ones the user already saw.
			ResetActiveAlarm();
			// A close caused by Stop finds the flag already 0, so no new timer is started after
			// shutdown.
			var isWorked = Interlocked.Read(ref m_isWorked) == 1;
			if(!isWorked || !isAutoShowWindow) {
				return;
			}
			// The timer is one-shot; polling resumes only while the window is closed.
			StartTimer();
		}

		#endregion

		#region Timer's Handler

		/// <summary>
		/// Таймер обновления окна активных тревог.
		/// </summary>
		/// <param name="sender">Отправитель.</param>
		private void OnWatchAlarmsTimerTick(object sender) {
			var isWorked = Interlocked.Read(ref m_isWorked) == 1;
			if(!isWorked) {
				return;
			}
			var isAutoShowWindow = IsAutoShowWindow();
			if(!isAutoShowWindow) {
				return;
			}
			var isLoginUsers = IsLoginUsers();
			var isNewActiveAlarm = IsNewActiveAlarm();
			if(isLoginUsers && isNewActiveAlarm) {
				// ShowWindow stops the timer, so polling ends once the window is shown.
				ShowWindow();
			}
			else {
				// Read into a local because StopTimer may null the field concurrently; a timer
				// disposed in between is not re-armed.
				var timer = m_watchAlarmsTimer;
				if(timer != null) {
					try {
						timer.Change(TimerPeriod, Timeout.Infinite);
					}
					catch(ObjectDisposedException) {
					}
				}
			}
		}

		#endregion

		/// <summary>
		/// Обработчки события "Произошла новая тревога".
		/// </summary>
		/// <param name="sender">Источник события.</param>
		/// <param name="e">Аргументы.</param>
		private void OnNewAlarmOccurred(object sender, EventArgs e) {
			// Окно требуется запускать только при работе клиента
			if(!HostConfiguration.Instance.IsUIEnabled) {
				return;
			}
			if(m_activeAlarmsWindow == null) {
				return;
			}
			// Flashing is only requested for a minimized window; a visible window is left
			// unchanged.
			if(m_activeAlarmsWindow.WindowState == FormWindowState.Minimized) {
				// Flag 1 starts caption flashing, which the uCount set in Flash keeps going until
				// the window is restored.
				UpdateWindow(() => {
					Form window = m_activeAlarmsWindow;
					if(window != null) {
						ActiveAlarmsWindowManager.Flash(window.Handle, 1);
					}
				});
			}
		}
	}
}

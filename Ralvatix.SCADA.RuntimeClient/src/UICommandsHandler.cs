using System;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Server;
using Ralvatix.SCADA.Core;
using Ralvatix.SCADA.Core.Desktops;
using Ralvatix.SCADA.Core.Views;
using Ralvatix.SCADA.RuntimeClient.Resources;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.Utilities;
using System.Net.Sockets;

namespace Ralvatix.SCADA.RuntimeClient
{
	/// <summary>
	/// Обработчик команд пользоватея
	/// </summary>
	public class UICommandsHandler : IShellComponent, ICommandSink
	{
		#region Fields

		private readonly UICommandsManager m_manager;

		#endregion //Fields

		#region Constructor

		internal UICommandsHandler()
		{
			m_manager = new UICommandsManager(this);
		}

		#endregion //Constructor

		#region ICommandSink Members

		/// <summary>
		/// Обработчик комманды выхода из приложения,
		/// вызывается при выборе пользователем пункта меню Название команды -> Выход
		/// </summary>
		/// <param name="command">Комманда, соответствующяя данному действию</param>
		public void OnExit(Command command)
		{
			Application.Exit();
		}

		/// <summary>
		/// Обработчикок ShowSettingsEditorForm, срабатывает при выборе пользователем
		/// в меню пункта Окно -> Настройки
		/// </summary>
		public void OnShowSettingsEditorForm(Command command)
		{
			GlobalConfiguration.ShowDialog();
		}

		/// <summary>
		/// Обработчик для показа окна "Справка-Содержание"
		/// </summary>
		/// <param name="command">Команда с которой ассоциировано действие</param>
		public void OnShowHelpContents(Command command)
		{
			HelpUtilities.ShowContents(Shell.Instance.MainFrame);
		}

		/// <summary>
		/// Обработчик для показа окна "Справка-Указатель"
		/// </summary>
		/// <param name="command">Команда с которой ассоциировано действие</param>
		public void OnShowHelpIndex(Command command)
		{
			HelpUtilities.ShowIndex(Shell.Instance.MainFrame);
		}


		/// <summary>
		/// Вызывается при выборе из меню пункта Об Library Editor в группе
		/// Справка. Показывается окно "О программе" AboutForm.
		/// </summary>
		/// <param name="command"></param>
		public void OnCreateLibraryEditorShowAbout(Command command)
		{
			using (var aboutForm = new AboutForm()) aboutForm.ShowDialog();
		}


		/// <summary>
		/// Обработчик команды показа отладочной панели
		/// </summary>
		/// <param name="command"></param>
		public void OnShowDebugView(Command command)
		{
			DebugView.Instance.Show();
		}

		/// <summary>
		/// Обработчик для показа окна авторизации пользователя
		/// </summary>
		/// <param name="command">Команда</param>
		public void OnLoginUser(Command command)
		{
			try
			{
				//// Получаем список пользователей
				ILoginUser loginUser = null;
				Project loadedPoject = Project.Instance;
				if (loadedPoject != null)
				{
					// The service may be missing, and that case is reported as a warning instead
					// of throwing.
					loginUser = (ILoginUser) loadedPoject.GetService(typeof (ILoginUser));
				}
				if (loginUser == null)
				{
					Log.TraceWarning(
						ObjectModelLog.Trace,
						new ObjectModelException(Strings.FailedToGetLoginUserService),
						Shell.Instance.MainFrame);
					return;
				}
				//// Проверяем доступность пользователей
				if (loginUser.ProjectUsers.Length == 0)
				{
					Log.TraceWarning(
						ObjectModelLog.Trace,
						new ObjectModelException(Strings.NoUsersInProject),
						Shell.Instance.MainFrame);
					return;
				}
				//// Проверяем, что все пользователи уже залогинены
				if (loginUser.LoginUsers.Length >= loginUser.ProjectUsers.Length)
				{
					Log.TraceWarning(
						ObjectModelLog.Trace,
						new ObjectModelException(Strings.AllUsersAlreadyLogged),
						Shell.Instance.MainFrame);
					return;
				}
				Desktop desktop;
				// The permission checker is disposed after the desktop is read, and the desktop is
				// opened only when it returns one.
				using (
					var permissionChecker = new DesktopPermissionChecker
					{
						ClientId = loadedPoject.ClientId
					})
				{
					desktop = permissionChecker.CurrentDesktop;
				}
				if (desktop != null)
				{
					DesktopManager.OpenDesktop(desktop);
					Shell.Instance.MainFrame.Invalidate(true);
				}
			}
			catch (SocketException exc)
			{
				Log.TraceWarning(
						ObjectModelLog.Trace,
						new ObjectModelException(Strings.FailedToExecuteOperationConnectionError, exc),
						Shell.Instance.MainFrame);
				return;
			}
			catch (ObjectModelException exc)
			{
				Log.TraceWarning(
					ObjectModelLog.Trace,
					exc,
					Shell.Instance.MainFrame);
			}
		}

		/// <summary>
		/// Обработчик для показа окна выхода пользователя из системы
		/// </summary>
		/// <param name="command">Команда</param>
		public void OnLogoffUser(Command command)
		{
			try
			{
				ILoginUser loginUser = null;
				Project loadedPoject = Project.Instance;
				if (loadedPoject != null)
				{
					loginUser = (ILoginUser) loadedPoject.GetService(typeof (ILoginUser));
				}
				if (loginUser == null)
				{
					Log.TraceWarning(
						ObjectModelLog.Trace,
						new ObjectModelException(Strings.FailedToGetLoginUserService),
						Shell.Instance.MainFrame);
					return;
				}

				//// Проверяем, что есть залогиненные пользователи
				if (loginUser.LoginUsers.Length == 0)
				{
					Log.TraceWarning(
						ObjectModelLog.Trace,
						new ObjectModelException(Strings.NoUserLoggedIn),
						Shell.Instance.MainFrame);
					return;
				}
				using (
					var permissionChecker = new DesktopPermissionChecker {ClientId = loadedPoject.ClientId})
				{
					permissionChecker.LogoffUser();
				}
			}
			catch (SocketException exc)
			{
				Log.TraceWarning(
						ObjectModelLog.Trace,
						new ObjectModelException(Strings.FailedToExecuteOperationConnectionError, exc),
						Shell.Instance.MainFrame);
				return;
			}
		}

		#endregion //ICommandSink Members

		#region System.Windows.Forms.IHandler Members

		/// <summary>
		/// Выполняється при загрузке обработчика команд
		/// </summary>
		public void OnLoad()
		{
		}

		/// <summary>
		/// Вызывается перед открытием контекстного меню для
		/// определения реакции на это действие
		/// </summary>
		/// <param name="o">Объект для которого было вызвано контекстное меню</param>
		public void OnDisplayProperty(object o)
		{
		}

		///<summary>
		/// Обработчик уведомления, срабатывающий при активации окна MainFrame
		///</summary>
		/// <param name="wnd">IWnd интерфейс окна для которого вызвана эта функция</param>
		public void OnWndActivated(IWnd wnd)
		{
		}

		///<summary>
		/// Обработчик уведомления, срабатывающий при закрытии окна MainFrame
		///</summary>
		/// <param name="wnd">IWnd интерфейс окна для которого вызвана эта функция</param>
		public void OnWndClosed(IWnd wnd)
		{
		}

		/// <summary>
		/// Вызывается для обновления состояния команды
		/// </summary>
		/// <param name="commandToUpdate">Комманда</param>
		public void OnUIUpdate(Command commandToUpdate)
		{
			// Every command is always enabled here; whether it is available is decided in
			// CheckCommand.
			commandToUpdate.Enabled = true;
		}

		/// <summary>
		/// Обработчик уведомления срабатывающего перед открытием
		/// контекстного меню
		/// </summary>
		/// <param name="point">Координаты точки вызова меню</param>
		/// <param name="info">Информация для построения перед выводом (подгруппы и объекты)</param>
		/// <returns>true - если необходимо строить стандартное  контекстное меню,
		///	false - нужно вывести пользовательское меню</returns>
		public bool OnInitContextMenu(Point point, ContextMenuInfo info)
		{
			return false;
		}

		#endregion //IHandler Members

		#region ICommandChecker Members

		/// <summary>
		/// Обработчик проверки доступности команды.
		/// Запрет/разрешение контролов.
		/// </summary>
		/// <param name="checkingCommand">Команда</param>
		/// <returns>Если true, команда доступна, иначе false.</returns>
		public bool CheckCommand(Command checkingCommand)
		{
			// The sign-out command is available only when a project is loaded and at least one
			// user is signed in.
			if (checkingCommand.GUID == UICommandsRegistrator.FileLogoffUserCommandId)
			{
				Project loadedPoject = Project.Instance;
				if (loadedPoject == null)
				{
					return false;
				}
				ILoginUser loginUser = (ILoginUser) loadedPoject.GetService(typeof (ILoginUser));
				//// Проверяем, что пользователь залогинен
				if (loginUser == null || loginUser.LoginUsers.Length == 0)
				{
					return false;
				}
				return true;
			}
			// Commands in the File, View and Help groups are always allowed; all other commands
			// are refused.
			if (checkingCommand.GroupCommand.GUID.Equals(UICommandsRegistrator.FileGroupId))
			{
				return true;
			}
			if (checkingCommand.GroupCommand.GUID.Equals(UICommandsRegistrator.ViewGroupId))
			{
				return true;
			}
			if (checkingCommand.GroupCommand.GUID.Equals(UICommandsRegistrator.HelpGroupId))
			{
				return true;
			}
			return false;
		}

		#endregion

		#region IObjectCommandSink Members

		/// <summary>
		/// Обработчик для объектов с командами
		/// </summary>
		/// <param name="raisedCommand">Команда</param>
		public void OnCommand(Command raisedCommand)
		{
			// Commands are routed through the manager, which was created with this handler as its
			// sink.
			m_manager.OnCommand(raisedCommand);
		}

		#endregion //IObjectCommandSink Members
	}
}

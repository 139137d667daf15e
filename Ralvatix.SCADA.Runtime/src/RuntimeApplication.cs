/*
 * Hosts the SCADA runtime through a fixed call order: BeforeInit runs the license and process-name
 * checks, BeginInit shows a splash and loads the remoting configuration, EndInit builds the main
 * frame and its ApplicationContext, and Run starts the message loop on that context. Once the main
 * frame has loaded, the project is opened from a "/proj:" argument or a file dialog, runtime users
 * are loaded, the remote-access license is enforced and the first desktop is opened. Closing the
 * frame asks for confirmation unless an exit was forced, and then disposes the project. A
 * background task waits on the project's exit signal and exits through the UI thread when an
 * EndWorking status arrives.
 */
using System;
using Ralvatix.Tools.HostFramework;
using Ralvatix.InterfaceProvider;
using System.IO;
using System.Windows.Forms;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.SCADA.Core;
using Ralvatix.Tools.Logging;
using System.Runtime.Remoting;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using Ralvatix.Tools.Collections;
using Ralvatix.ObjectModel;
using Ralvatix.Tools.Synchronization;
using System.Threading.Tasks;
using Ralvatix.ObjectModel.ReservationManaging;
using Ralvatix.Tools.Utilities;
using Ralvatix.SCADA.Core.Views;
using Ralvatix.SCADA.Core.Desktops;
using Ralvatix.Tools;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.Security.Design;
using static System.Guid;

namespace Ralvatix.SCADA.Runtime
{
    public class RuntimeApplication : IApplicationControl2, IApplicationControl, IDisposable, IVerifyApplication
    {
        /// <summary>
        /// Passed to TerminalProcessInfo both to count terminal sessions and to detect a renamed
        /// executable in BeforeInit.
        /// </summary>
        private const string ApplicationProcessName = "Ralvatix.SCADA.RuntimeHost";
        /// <summary>
        /// Fixed identifier handed out unchanged through SingleInstanceName.
        /// </summary>
        private const string RuntimeApplicationMutexName = "{17217150-B653-412f-9CF9-47156819B36B}";

        /// <summary>
        /// Created in BeginInit only when UI is enabled. EndInit closes, disposes and clears it
        /// under the same condition, so EndInit relies on BeginInit having run first.
        /// </summary>
        private SplashForm m_splash;
        /// <summary>
        /// One handler serves the File, View and Help command groups. It is subscribed to the shell
        /// and to each group's sender in OnMainFrameLoad.
        /// </summary>
        private readonly UICommandsHandler m_UICommandHandler = new UICommandsHandler();
        /// <summary>
        /// Stays null when UI is disabled, because only EndInit creates it and only when there is a
        /// main frame. Run passes it to Application.Run as it is.
        /// </summary>
        private ApplicationContext m_applicationContext;
        /// <summary>
        /// Set when the main frame loads and cleared in OnMainFrameClosed. Exit, ExitEx,
        /// SendMessage and the key reminder methods all go through it.
        /// </summary>
        private Form m_mainForm;
        /// <summary>
        /// Set by Exit just before Application.Exit so that OnMainFrameClosing closes the frame
        /// without asking the user.
        /// </summary>
        private bool m_forceExit;

        /// <summary>
        /// A new id for each application instance. It is copied to the opened project and to the
        /// permission checker that picks the first desktop, so both see the same client.
        /// </summary>
        private Guid m_clientId = NewGuid();

        public RuntimeApplication()
        {
            // Each construction overwrites the static field, so Instance returns the most recently
            // constructed application.
            s_instance = this;
        }

        private static RuntimeApplication s_instance;
        public static RuntimeApplication Instance
        {
            get { return s_instance; }
        }

        public ApplicationContext Context
        {
            get { return m_applicationContext; }
        }
        
        public int TerminalServerSessionsCount
        {
            get
            {
                // Returns 0 outside a terminal session; otherwise it returns the session count
                // reported for the runtime host process. The using block disposes the info object
                // on both paths.
                using( TerminalProcessInfo processInfo = new TerminalProcessInfo(ApplicationProcessName) )
                {
                    if( !processInfo.InTerminalSession )
                        return 0 ;

                    return processInfo.GetSessionsCount() ;
                }
            }
        }

        public Guid ClientId
        {
            get { return m_clientId; }
        }

        public string SingleInstanceName
	    {
		    get {
                return RuntimeApplicationMutexName;
			}
	    }


        /// <summary>
        /// The splash is shown before anything else so it stays visible for the rest of startup.
        /// The remoting configuration is applied only when its file exists; a missing file is
        /// skipped without error.
        /// </summary>
        public Ralvatix.Tools.IOperationProgressCallback BeginInit()
        {
            if (HostConfiguration.Instance.IsUIEnabled)
            {
                // Создать и показать окно заставки
                m_splash = new SplashForm();
                // Update forces an immediate paint, since no message loop runs yet that could
                // paint the newly shown splash.
                m_splash.Show();
                // Обновить окно
                m_splash.Update();
            }

            // Получить имя файла настроек реалтинга
            string configFileName = HostConfiguration.Instance.DefaultConfigFullFileName;
            // Если файл с настройками существует
            if (File.Exists(configFileName))
            {
                // Оствить само файл настроек
                RemotingConfiguration.Configure(configFileName, false);
            }

            // The splash doubles as the progress callback and is null when UI is disabled.
            return m_splash;
        }

        public void EndInit()
        {
            if (HostConfiguration.Instance.IsUIEnabled)
            {
                // Marks the shell as running in runtime mode before CreateMainFrame builds the
                // frame.
                Shell.Instance.RunTime = true;

                // Создать главное окно приложения на основе настроек
                Shell.Instance.CreateMainFrame(HostConfiguration.Instance.Name);
                // Handlers are attached before the ApplicationContext is created, so they are in
                // place when Run first shows the frame.
                // Mono's Application.Exit disposes every form at once and raises no FormClosed: the load, which may
                // exit, runs once the loop has shown the frame, and an exit's closing closes the project as FormClosed does.
                Shell.Instance.MainFrame.Load += (sender, e) => Shell.Instance.MainFrame.BeginInvoke(new EventHandler(OnMainFrameLoad), sender, e);
                // The confirmation handler is attached before the next lambda, and handlers run in
                // subscription order, so the lambda sees the final Cancel value.
                Shell.Instance.MainFrame.FormClosing += OnMainFrameClosing;
                // For an uncancelled Application.Exit call, the project is closed during closing.
                // Example: Exit sets m_forceExit, so OnMainFrameClosing returns without asking,
                // and this lambda then runs OnMainFrameClosed.
                Shell.Instance.MainFrame.FormClosing += (sender, e) => { if (!e.Cancel && e.CloseReason == CloseReason.ApplicationExitCall) OnMainFrameClosed(sender, e); };
                Shell.Instance.MainFrame.FormClosed += OnMainFrameClosed;
                // An ApplicationContext built on a main form ends the message loop when that form
                // closes, so Run returns once the main frame has closed.
                m_applicationContext = new ApplicationContext(Shell.Instance.MainFrame);

                // Закрыть окно заставки
                m_splash.Close();
                
                // Снять окно заставки
                m_splash.Dispose();
                // Cleared so that the disposed splash is no longer referenced.
                m_splash = null;
            }
            
            // Зарегистрировать группу параметров конфигураций в глобальных настройках
            GlobalConfiguration.RegisterGroupMarker("InterfaceProvider");
        }

        /// <summary>
        /// Blocks until the message loop ends. ApplicationExit is subscribed first so that the
        /// project-closed log entry is written on exit.
        /// </summary>
        public void Run()
        {
            // Подписаться на обработку события выхода из приложения
            Application.ApplicationExit += this.OnApplicationExit;

            // Запуск приложения
            Application.Run(m_applicationContext);
        }

        /// <summary>
        /// When called from another thread, such as the idle-exit task, Exit marshals itself to the
        /// main form's thread with a blocking Invoke. On that thread it sets m_forceExit before
        /// Application.Exit so that closing does not ask the user.
        /// </summary>
        public void Exit()
        {
            if (!m_mainForm.InvokeRequired)
            {
                m_forceExit = true;
                Application.Exit();
            }
            else
            {
                Action exit = Exit;
                m_mainForm.Invoke(exit);
            }
        }

        /// <summary>
        /// Отобразить сообщение
        /// </summary>
        /// <param name="message"></param>
        public void SendMessage(string message)
        {
            // Without UI, only the log entry below is written. With UI, the message also goes to a
            // reminder on the main form, or to an ownerless message box while no main form is set;
            // a failure of that box is only logged.
            if (HostConfiguration.Instance.IsUIEnabled)
            {
                // Отображаем сообщение
                Form mainForm = m_mainForm;
                if (mainForm != null)
                {
                    LicenseReminderMessage.ShowMessage(m_mainForm, message);
                }
                else
                {
                    try
                    {
                        MessageBox.Show(
                            owner: null, // нет родительского окна, т.к. runtime работает в неинтерактиве
                            text: message,
                            caption: HostConfiguration.Instance.Name,
                            buttons: MessageBoxButtons.OK,
                            icon: MessageBoxIcon.Warning);
                    }
                    catch (Exception exc)
                    {
                        ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0, exc);
                    }
                }
            }

            // Отображаем сообщение в журнале системных событий
            ObjectModelLog.Trace.TraceData(TraceEventType.Information, 0, message);
        }

        /// <summary>
        /// These three reminder methods pass m_mainForm, which is null before the frame loads and
        /// after it closes.
        /// </summary>
        public void ShowNoKeyMessage()
        {
            KeyReminderWindow.ShowReminder(m_mainForm);
        }

        public void UpdateNoKeyMessage(TimeSpan shutdown)
        {
            KeyReminderWindow.UpdateReminder(m_mainForm, shutdown);
        }

        public void HideNoKeyMessage()
        {
            KeyReminderWindow.HideReminder(m_mainForm);
        }

        /// <summary>
        /// Runs three checks in order and stops at the first failure, showing a dialog and
        /// returning false: the application check, a renamed host process, then the terminal-server
        /// license. True means startup may continue.
        /// </summary>
        public bool BeforeInit()
        {
            // Проверить приложение на возможность запуска
            try
            {
                ApplicationChecker.CheckApplication();
            }
            catch (Ralvatix.Tools.Security.LicenseException excep)
            {
                using( MessageDialog dlg = new MessageDialog(excep) )
                    dlg.ShowDialog();

                // Завершить работу приложения
                return false;
            }

            using( TerminalProcessInfo processInfo = new TerminalProcessInfo(ApplicationProcessName) )
            {
                // A renamed executable is refused; the message includes the host group name.
                if( processInfo.IsProcessRenamed )
                {
                    using( MessageDialog dlg = new MessageDialog(
                        String.Format(Resources.Strings.Application_Renamed, HostConfiguration.Instance.GroupName)) )
                        dlg.ShowDialog();

                    // Завершить работу приложения
                    return false;
                }
            }
            
            try
            {
                // Checked with the value 0; any LicenseException it throws aborts startup through
                // the dialog below.
                new Ralvatix.SCADA.Runtime.Security.TerminalServerAccessLicense().Check(0);
            }
            catch (Ralvatix.Tools.Security.LicenseException excep)
            {
                using (MessageDialog dlg = new MessageDialog(excep))
                    dlg.ShowDialog();

                // Завершить работу приложения
                return false;
            }

            return true;
        }

        /// <summary>
        /// Disposes the global project if one is open; nothing else is released here.
        /// </summary>
        public void Dispose()
        {
            Project project = Project.Instance ;

            if( project != null )
            {
                project.Dispose();
            }
        }
        #region Private

        /// <summary>
        /// Обработать событие загрузки главного окна приложения
        /// </summary>
		void OnMainFrameLoad(object sender, EventArgs e)
		{
            // Получить главное окно приложения
            m_mainForm = Shell.Instance.MainFrame;
            // Установить иконку на главном окне приложения
            Shell.Instance.MainFrame.Icon = Resources.LR.GetIcon("RuntimeApp.ico");
            
            // Выйти из приложения, если ключ защиты не предъявлен
            if( !ApplicationHost.Instance.RegistrationInformation.IsProtect )
            {
                Application.Exit();
                // The return is needed because Application.Exit does not stop this method; without
                // it, the project would still be opened.
                return ;
            }

            // Loaded only after the key check passes, so nothing is read when the application is
            // about to exit.
            InterfaceProviderConfiguration.Load();

            // The same handler is advised to the shell and to the sender of each of the three
            // groups that its CheckCommand accepts.
            Shell.Instance.Advise(m_UICommandHandler);
            Shell.Instance.GetGroupCommand(UICommandsRegistrator.FileGroupId).CommandSender.Advise(m_UICommandHandler);
            Shell.Instance.GetGroupCommand(UICommandsRegistrator.ViewGroupId).CommandSender.Advise(m_UICommandHandler);
            Shell.Instance.GetGroupCommand(UICommandsRegistrator.HelpGroupId).CommandSender.Advise(m_UICommandHandler);

            Project project;
            
            // Попробовать открыть проект
            try
            {
                string[] args = System.Environment.GetCommandLineArgs();
                string fileName = string.Empty;
                // Arguments, including the executable path, are joined with spaces, so a path with
                // spaces survives. Everything after "/proj:" becomes the file name, e.g.
                // "app.exe /proj:C:\a b.prj" gives "C:\a b.prj" (the space after the last one is dropped).
                foreach (string s in args)
                {
                    fileName += s + " ";
                }
                // Removing the last character drops the trailing space. GetCommandLineArgs always
                // includes the executable path, so the string is never empty here.
                fileName = fileName.Remove(fileName.Length - 1);
                if (fileName.Contains("/proj:"))
                {
                    fileName = fileName.Substring(fileName.IndexOf("/proj:") + "/proj:".Length);
                    Log.System.TraceData(TraceEventType.Warning, 0, String.Format(Resources.Strings.OpeningProject, fileName));
                    Project.Open(fileName);
                    // The client id is stamped on the project right after it opens, so later
                    // permission checks use the same id as this application.
                    Project.Instance.ClientId = m_clientId;
                }

                project = Project.Instance;
                // The file dialog is the fallback when no project was opened from the command
                // line. Cancelling it leaves the project null, and the check below then exits.
                if (project == null)
                {
                    // Выбрать файл проекта
                    using OpenFileDialog dialog = new OpenFileDialog();
                    dialog.Filter = Resources.Strings.Project_filter;
                    dialog.FilterIndex = 1;
                    dialog.RestoreDirectory = true;

                    // Если файл выбран
                    if ( dialog.ShowDialog(Shell.Instance.MainFrame) == DialogResult.OK)
                    {
                        Log.System.TraceData(TraceEventType.Warning, 0, String.Format(Resources.Strings.OpeningProject, dialog.FileName));
                        Project.Open(dialog.FileName);
                        Project.Instance.ClientId = m_clientId;
                    }
                }

                // Runs whichever way the project was opened, and does nothing when no project is
                // open.
                LoadRuntimeUsers();

            }
            catch (Exception exc)
            {
                // Any failure while opening is logged with the main frame as owner, and the
                // application exits without showing a desktop.
                Log.TraceError(ObjectModelLog.Trace, exc, Shell.Instance.MainFrame);
                Application.Exit();
                return;
            }

            // Если открыть проект не удалось
            project = Project.Instance;
            if (project == null)
            {
                Application.Exit();
                return ;
            }
            Log.System.TraceData(TraceEventType.Warning, 0, String.Format(Resources.Strings.OpenedProject, project.Name));

            // Найти все рабочие столы проекта
            IProjectItem projectItem = project.ProjectItems.Find(
                delegate(IProjectItem item)
                {
                    // Items without a DesktopManager service yield null and are skipped. The first
                    // normal item with at least one desktop is chosen, and everything below
                    // depends on it.
                    DesktopManager desktopManager = (DesktopManager)item.GetService(typeof(DesktopManager)) ;

                    if (desktopManager != null && 
                        item.ProjectItemType == ProjectItemType.Normal &&
                        desktopManager.Desktops != null &&
                        desktopManager.Desktops.Count > 0)
                    {
                        return true;
                    }
                    return false;
                });

            // Если в проекте есть рабочие столы
            if (projectItem != null)
            {
                #region Проверить лицензию на удаленный доступ
                // When the project asks for remote access but the license is not enabled, remote
                // access is switched off for this run and, with UI, the user is warned. The
                // project still opens.
                if (project.IsRemoteAccessEnabled && !RemoteAccessLicense.IsEnabled)
                {
                    project.IsRemoteAccessEnabled = false;

                    if (HostConfiguration.Instance.IsUIEnabled)
                    {
                        MessageBox.Show(
                            Resources.Strings.RemoteAccessNotLicensed,
                            HostConfiguration.Instance.Name,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning,
                            MessageBoxDefaultButton.Button1,
                            UIUtilities.CreateMessageBoxOptions(this)
                        );
                    }
                }
                #endregion

                // Switches the project to runtime mode before the desktop options are applied and
                // a desktop is opened.
                project.IsDesignMode = false ;
                
                // Получить менеджер рабочих столов
                DesktopManager desktopManager = (DesktopManager)projectItem.GetService(typeof(DesktopManager)) ;

                // Получить параметры отображения формы в соответствии с настройками проекта
                SetFormShowOptions(desktopManager);

                if (desktopManager.ShowTitle)
                {
                    // Example: a project named "Plant" in a host named "Runtime" gives the title
                    // "Plant - Runtime".
                    Shell.Instance.MainFrame.Text = string.Format("{0} - {1}", project.Name, HostConfiguration.Instance.Name);
                }

                Desktop desktop ;
                using( DesktopPermissionChecker permission = new DesktopPermissionChecker() )
                {
                    permission.ClientId = m_clientId;

                    // The default desktop wins, and the current desktop is used only when there is
                    // no default. The checker is disposed before the chosen desktop is opened.
                    desktop = permission.DefaultDesktop ?? permission.CurrentDesktop;
                }

                if (desktop != null)
                {
                    // Открыть рабочий стол
                    DesktopManager.OpenDesktop(desktop);
                }
                else
                {
                    IdleTimeoutWatcher.Instance().Stop();
                }

                // Принудительная перерисовка рабочего стола
                Shell.Instance.MainFrame.Invalidate(true);

                // Idle-exit monitoring starts only on this path, where a project item with
                // desktops was found.
                InitNonoperabilityExit(project);
            }
            else
            {
                if (HostConfiguration.Instance.IsUIEnabled)
                {
                    MessageBox.Show(
                        Resources.Strings.DesktopNotFound,
                        HostConfiguration.Instance.Name,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning,
                        MessageBoxDefaultButton.Button1,
                        UIUtilities.CreateMessageBoxOptions(this)
                    );                    
                }

                // A project without any desktop is not run, so the application exits after the
                // optional warning.
                Application.Exit();
                return ;
            }
        }


        /// <summary>
        /// Загрузка настроек пользователей
        /// </summary>
        private void LoadRuntimeUsers()
        {
            // Users edited at run time are kept in a "settings.users" file in the project folder.
            // They replace the project's security settings only when runtime user editing is
            // allowed, the file exists, its project id matches this project and it holds at least
            // one user.
            Project project = Project.Instance;
            if (project != null)
            {
                ProjectSecuritySettings pss = (ProjectSecuritySettings)project.GetService(typeof (ProjectSecuritySettings));
                if (pss.IsEditUsersRuntime)
                {
                    var protectedSettings = (ProjectSecuritySettings) Project.Instance.SecuritySettings.Clone();

                    Guid id = project.Id;
                    ProjectSecuritySettings tr = new ProjectSecuritySettings();

                    string projName = Path.GetDirectoryName(Project.Instance.FileName);
                    projName = Path.Combine(projName, "settings");
                    // Example: a project at C:\p\plant.prj gives C:\p\settings, then
                    // C:\p\settings.users.
                    projName = projName + "." + "users";
                    if (PathUtilities.IsValidPath(projName) && File.Exists(projName))
                    {
                        SecuritySettingsHelper.LoadSettingsFromFile(projName, out tr);
                        if (SecuritySettingsHelper.CheckProjectId(id, tr))
                        {
                            if (tr.Users.Count > 0)
                            {
                                project.UpdateSecuritySettingsRuntime(tr);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Подготовка к контролю простоя приложения
        /// </summary>
        private void InitNonoperabilityExit(Project project)
        {
            // Gives the project a new exit signal, then starts a task that blocks in Receive until
            // a status arrives and passes it to ExitEx. The task ends after that first status, so
            // each call makes one exit attempt at most.
            Constraints.CheckNotNull(project, "project");

            ISignal<WorkingStatus> signalExit = SignalFactory.GetInstanse<WorkingStatus>();
            project.ExitSignal = signalExit;
            //выход если превышено время простоя станции
            Task t = Task.Factory.StartNew(
                () =>
                    {
                        WorkingStatus workingStatus = signalExit.Receive();
                        ExitEx(workingStatus);
                    }
                );
        }

        /// <summary>
        /// Выход из приложения при превышении времени простоя
        /// </summary>
        /// <param name="workingStatus"></param>
        public void ExitEx(WorkingStatus workingStatus)
        {
            // Exits only on the EndWorking status with a real change time; a DateTime.MinValue
            // time is ignored. Invoke needs m_mainForm to still be set.
            if (workingStatus.Value == WorkingStatusEnum.EndWorking &&
                workingStatus.LastChangingTime != DateTime.MinValue)
            {
                Action exit = Exit;
                // ExitEx runs on the waiting task's thread, so Invoke blocks that thread until
                // Exit has finished on the UI thread.
                m_mainForm.Invoke(exit);
            }
        }

        /// <summary>
        /// Установить параметры отображения формы в соответствии с настройками проекта
        /// </summary>
        /// <param name="desktopManager">Менеджер рабочих столов</param>
        private void SetFormShowOptions(DesktopManager desktopManager)
        {
            // Options are applied only when the main frame implements IFormShowOptions; otherwise
            // the frame keeps its current look.
            Ralvatix.Tools.IFormShowOptions formShowOptions = Shell.Instance.MainFrame as Ralvatix.Tools.IFormShowOptions;

            if (formShowOptions != null)
            {
                formShowOptions.SetShowFormOptions(
                    desktopManager.ShowTitle,
                    desktopManager.ShowMenu,
                    desktopManager.ShowToolbar,
                    desktopManager.ShowStatus,
                    desktopManager.FullScreen);
            }
        }



        /// <summary>
        /// Обработать событие закрытия окна приложения
        /// </summary>
        private void OnMainFrameClosing(object sender, CancelEventArgs e)
        {
            // Если необходимо принудительное закрытие
            if (m_forceExit)
                return ;

            // Any answer but Yes cancels the close, so the frame stays open and the project stays
            // loaded.
            if( MessageBox.Show(
                Resources.Strings.ExitQuestion,
                HostConfiguration.Instance.Name,
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question,
                MessageBoxDefaultButton.Button1,
                UIUtilities.CreateMessageBoxOptions(null)
            ) != DialogResult.Yes )
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Closes the open desktop before the project is disposed, logs the closed project, and
        /// clears m_mainForm last.
        /// </summary>
        private void OnMainFrameClosed(object sender, EventArgs e)
        {
            // Закрываем открытый рабочий стол
            DesktopWindowManager.CloseDesktop() ;

            Project project = Project.Instance ;

            if( project != null )
            {
                Log.System.TraceData(TraceEventType.Warning, 0, 
                    String.Format(Resources.Strings.ClozedProject, Project.Instance.Name));
                project.Dispose();
            }
            m_mainForm = null;
        }

        /// <summary>
        /// Only logs the project as closed; disposing the project is done in OnMainFrameClosed and
        /// Dispose.
        /// </summary>
        private void OnApplicationExit(object sender, EventArgs e)
        {
            Project project = Project.Instance;
            if (project != null)
            {
                Log.System.TraceData(TraceEventType.Warning, 0,
                    String.Format(Resources.Strings.ClozedProject, Project.Instance.Name));
            }
        }
        #endregion
    }
}

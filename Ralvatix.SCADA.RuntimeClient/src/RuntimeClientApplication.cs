/*
 * Starts and runs the SCADA runtime client. BeforeInit checks the license and the process name,
 * BeginInit shows a splash, EndInit builds the main frame, Run pumps its messages, and Exit or
 * Dispose end the run. Once the main frame has loaded, OnMainFrameLoad finds the server from the
 * command line or a selection dialog, connects, and opens a desktop chosen by a permission
 * checker. If the connection or the desktop fails, it disposes the project and exits. Closing the
 * frame closes the desktop and disposes the project. The nested provider and sink count remoting
 * bytes by method and type, and trace the totals every minute.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Channels;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Server;
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.Utilities;
using Ralvatix.SCADA.Core;
using Ralvatix.SCADA.Core.Desktops;
using Ralvatix.SCADA.Core.Server;
using Ralvatix.SCADA.RuntimeClient.Resources;
using Ralvatix.SCADA.RuntimeClient.Security;

namespace Ralvatix.SCADA.RuntimeClient
{
    /// <summary>
    /// Each constructed instance replaces the static Instance, so Instance returns the most
    /// recently created one. m_mainForm is null until the main frame has loaded and again after it
    /// closes, so messages and reminders have no owner form outside that window of time.
    /// </summary>
    public class RuntimeClientApplication : IApplicationControl2, IApplicationControl, IDisposable, IVerifyApplication
    {
        /// <summary>
        /// Passed to TerminalProcessInfo both for counting terminal sessions and for checking
        /// whether the running process has been renamed.
        /// </summary>
        private const string ApplicationProcessName = "Ralvatix.SCADA.RuntimeClientHost";

        private readonly UICommandsHandler m_UICommandHandler = new UICommandsHandler();

        private SplashForm m_splash;
        private ApplicationContext m_applicationContext;
        private Form m_mainForm;
        private string m_remoteProjectName = string.Empty;
        private static RuntimeClientApplication s_instance;
        /// <summary>
        /// A new id is made for each instance. It is copied to Project.Instance after each
        /// connection and given to DesktopPermissionChecker, so a change made through the setter
        /// only takes effect on the next connection or desktop choice.
        /// </summary>
        private Guid m_clientId = Guid.NewGuid();

        public RuntimeClientApplication()
        {
            s_instance = this;
        }

        #region IApplicationControl Members

        public static RuntimeClientApplication Instance
        {
            get { return s_instance; }
        }

        public int TerminalClientSessionsCount
        {
            get
            {
                // Outside a terminal session the count is 0 without asking for sessions; the
                // process info is disposed either way.
                using (var process = new TerminalProcessInfo(ApplicationProcessName))
                {
                    if (!process.InTerminalSession)
                    {
                        return 0;
                    }
                    return process.GetSessionsCount();
                }
            }
        }

        public Guid ClientId
        {
            get { return m_clientId; }
            set { m_clientId = value; }
        }

        /// <summary>
        /// Получить наименование единственного экземпляра приложения.
        /// </summary>
        public string SingleInstanceName
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Действия, выполняемые перед началом инициализации приложения.
        /// </summary>
        /// <returns>
        /// Обратный вызов, используемый для передачи информации о прогрессе инициализации приложения.
        /// </returns>
        public IOperationProgressCallback BeginInit()
        {
            // With the UI disabled no splash is made and null is returned, so callers get no
            // progress callback in that mode.
            if (HostConfiguration.Instance.IsUIEnabled)
            {
                m_splash = new SplashForm();
                m_splash.Show();
                m_splash.Update();
            }

            return m_splash;
        }

        /// <summary>
        /// Действия, выполняемые после завершения инициализации приложения.
        /// </summary>
        public void EndInit()
        {
            if (HostConfiguration.Instance.IsUIEnabled)
            {
                // The frame is created before the splash is closed, so something stays on screen
                // while the frame is built.
                Shell.Instance.RunTime = true;
                Shell.Instance.CreateMainFrame(HostConfiguration.Instance.Name);

                // Mono's Application.Exit disposes every form at once and raises no FormClosed: the load, which may
                // exit, runs once the loop has shown the frame, and an exit's closing closes the project as FormClosed does.
                Shell.Instance.MainFrame.Load += (sender, e) => Shell.Instance.MainFrame.BeginInvoke(new EventHandler(OnMainFrameLoad), sender, e);
                // On an ApplicationExitCall close that is not cancelled, this runs the same
                // cleanup as FormClosed. A close by the user reaches OnMainFrameClosed through
                // FormClosed instead.
                Shell.Instance.MainFrame.FormClosing += (sender, e) => { if (!e.Cancel && e.CloseReason == CloseReason.ApplicationExitCall) OnMainFrameClosed(sender, e); };
                Shell.Instance.MainFrame.FormClosed += OnMainFrameClosed;

                // The context is tied to the main frame, so the loop started by Run ends when that
                // frame closes.
                m_applicationContext = new ApplicationContext(Shell.Instance.MainFrame);

                m_splash.Close();
                m_splash.Dispose();
                m_splash = null;
            }

            // Runs whether or not the UI is enabled.
            GlobalConfiguration.RegisterGroupMarker("InterfaceProvider");
        }

        /// <summary>
        /// Запустить приложение.
        /// </summary>
        public void Run()
        {
            // Blocks until the application context ends, either when the main frame closes or on
            // Application.Exit. It uses the context built by EndInit, which exists only when the
            // UI is enabled.
            Application.Run(m_applicationContext);
        }

        /// <summary>
        /// Закрыть приложение.
        /// </summary>
        public void Exit()
        {
            Application.Exit();
        }

        /// <summary>
        /// Отправить сообщение.
        /// </summary>
        /// <param name="message">Сообщение.</param>
        public void SendMessage(string message)
        {
            if (HostConfiguration.Instance.IsUIEnabled)
            {
                // The dialog is shown only when the UI is enabled, but the message is always
                // written to the log. Before the frame has loaded, m_mainForm is null and the
                // dialog has no owner.
                LicenseReminderMessage.ShowMessage(m_mainForm, message);
            }

            // Запись в журнал
            ObjectModelLog.Trace.TraceData(TraceEventType.Information, 0, message);
        }

        /// <summary>
        /// Показать напоминание о ключе безопасности.
        /// </summary>
        public void ShowNoKeyMessage()
        {
            KeyReminderWindow.ShowReminder(m_mainForm);
        }

        /// <summary>
        /// Обновить напоминание о ключе безопасности.
        /// </summary>
        /// <param name="shutdown">Оставшееся время до выключения.</param>
        public void UpdateNoKeyMessage(TimeSpan shutdown)
        {
            KeyReminderWindow.UpdateReminder(m_mainForm, shutdown);
        }

        /// <summary>
        /// Скрыть напоминание о ключе безопасности.
        /// </summary>
        public void HideNoKeyMessage()
        {
            KeyReminderWindow.HideReminder(m_mainForm);
        }

        #endregion

        #region Члены IVerifyApplication

        /// <summary>
        /// Runs three checks in order, and the first to fail shows a dialog and returns false: the
        /// application check, the renamed-process check, and the terminal client access license.
        /// Later checks don't run after a failure.
        /// </summary>
        public bool BeforeInit()
        {
            try
            {
                ApplicationChecker.CheckApplication();
            }
            catch (LicenseException ex)
            {
                using (var dlg = new MessageDialog(ex))
                {
                    dlg.ShowDialog();
                }
                return false;
            }

            using (var process = new TerminalProcessInfo(ApplicationProcessName))
            {
                if (process.IsProcessRenamed)
                {
                    using (var dlg = new MessageDialog(string.Format(Strings.Application_Renamed, HostConfiguration.Instance.GroupName)))
                    {
                        dlg.ShowDialog();
                    }
                    return false;
                }
            }

            try
            {
                var license = new TerminalClientAccessLicense();
                // Checked with 0; a LicenseException from here is shown like the one from the
                // application check.
                license.Check(0);
            }
            catch (LicenseException ex)
            {
                using (var dlg = new MessageDialog(ex))
                {
                    dlg.ShowDialog();
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Disposes any open project, then reads the connection history settings. Only the enabled
        /// flag and the depository path are used here. When auto-clear is on, the cached depository
        /// is moved off.
        /// </summary>
        public void Dispose()
        {
            Project project = Project.Instance;
            if (project != null)
            {
                project.Dispose();
            }

            bool autoClearCacheEnabled;
            bool autoClearCacheIsTimeout;
            int autoClearCache;
            string depositoryPath;
            Utilities.LoadConnectionHistorySettings(out autoClearCacheEnabled, out autoClearCacheIsTimeout,
                                                    out autoClearCache, out depositoryPath);

            if (autoClearCacheEnabled)
            {
                ProjectCachingHelper.MovingOffDepository(depositoryPath);
            }
        }

        #endregion

        /// <summary>
        /// Runs through BeginInvoke after the loop has shown the frame, so Application.Exit here
        /// closes the frame through the ApplicationExitCall path. m_mainForm is set first so later
        /// messages and reminders have the frame as owner.
        /// </summary>
        private void OnMainFrameLoad(object sender, EventArgs e)
        {
            m_mainForm = Shell.Instance.MainFrame;
            Shell.Instance.MainFrame.Icon = LR.GetIcon("RuntimeClientApp.ico");

            InterfaceProviderConfiguration.Load();

            // The command handler is subscribed both to the shell and to the File, View and Help
            // command groups, so it gets commands from all four sources.
            Shell.Instance.Advise(m_UICommandHandler);
            Shell.Instance.GetGroupCommand(UICommandsRegistrator.FileGroupId).CommandSender.Advise(m_UICommandHandler);
            Shell.Instance.GetGroupCommand(UICommandsRegistrator.ViewGroupId).CommandSender.Advise(m_UICommandHandler);
            Shell.Instance.GetGroupCommand(UICommandsRegistrator.HelpGroupId).CommandSender.Advise(m_UICommandHandler);

            RemoteErrorsForm.Initialize();

            // Starts from the default connection settings. Only the first argument matching either
            // switch is used, because every branch of both switches breaks out of the loop.
            ConnectionSettings settings = ConnectionSettings.Default;
            string[] args = Environment.GetCommandLineArgs();
            foreach (string arg in args)
            {
                // Example: /RemoteProjectName:"Plant A" becomes Plant A after the prefix is cut
                // and the quotes are trimmed, and that name is looked up in the saved
                // configurations. If it isn't found, a warning is shown and m_remoteProjectName
                // stays empty.
                if (arg.StartsWith("/RemoteProjectName:"))
                {
                    string projectName = arg.Substring("/RemoteProjectName:".Length);
                    projectName = projectName.Trim('"');
                    if (!Utilities.TryGetConnectionSettings(projectName, out settings))
                    {
                        MessageBox.Show(StringUtilities.Format(Strings.ErrorProjectNameNotFoundInConfiguration, projectName),
                                            HostConfiguration.Instance.Name, MessageBoxButtons.OK, MessageBoxIcon.Warning,
                                            MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(null));
                        break;
                    }
                    m_remoteProjectName = projectName;
                    break;
                }
                if (arg.StartsWith("/RemoteProjectAddress:"))
                {
                    // Example: /RemoteProjectAddress:host@8085 splits to host and 8085, giving
                    // address host and port 8085, and the address is used as the project name in
                    // the title. "host@" gives one part and "a@b@c" gives three, so both show the
                    // usage text, as does a port that does not parse as an Int32.
                    var connectionSettings = arg.Substring("/RemoteProjectAddress:".Length).Split(new[] { '@' }, StringSplitOptions.RemoveEmptyEntries);
                    if (connectionSettings.Length != 2)
                    {
                        ShowUsages();
                        break;
                    }
                    int port;
                    if (!Int32.TryParse(connectionSettings[1], out port))
                    {
                        ShowUsages();
                        break;
                    }
                    settings.Port = port;
                    settings.Address = connectionSettings[0];
                    m_remoteProjectName = settings.Address;
                    break;
                }
            }

            // A non-empty address from the switches or the defaults connects directly with no
            // dialog. Otherwise the machine selection dialog loop runs.
            if (settings.Address.Length != 0)
            {
                // The channel is registered with the settings' timeout before the ServerManager
                // starts.
                Utilities.RegisterChannel(settings.Timeout);

                var connectionManager = new ServerManager(settings);
                connectionManager.Start();
                if (Project.Instance != null)
                {
                    Project.Instance.ClientId = ClientId;
                }

                // The desktop is only tried when the manager reports no error. An exception while
                // opening counts as a failure and is traced as critical. Any failure disposes the
                // project and exits the application.
                if (connectionManager.LastError == null)
                {
                    bool desctopLoaded;
                    try
                    {
                        desctopLoaded = OpenDesktop();
                    }
                    catch (Exception ex)
                    {
                        desctopLoaded = false;
                        Log.TraceCritical(ObjectModelLog.Trace, ex);
                    }

                    if (desctopLoaded)
                    {
                        return;
                    }
                }

                if (Project.Instance != null)
                {
                    Project.Instance.Dispose();
                }
                Application.Exit();
            }
            else
            {
                // Repeats until a desktop opens, the dialog is cancelled, or a
                // SerializationException ends the application. An OK that leaves no project shows
                // the dialog again. A failed desktop disposes the project before the next try.
                while (true)
                {
                    using (var dlg = new SelectRemoteMachineDialog())
                    {
                        if (dlg.ShowDialog(Shell.Instance.MainFrame) == DialogResult.OK)
                        {
                            m_remoteProjectName = dlg.SelectedProjectName;

                            if (Project.Instance == null)
                            {
                                continue;
                            }

                            // Times only the desktop opening; the elapsed time goes to Trace
                            // whether or not the opening succeeded.
                            var stopWatch = new System.Diagnostics.Stopwatch();
                            stopWatch.Reset();
                            stopWatch.Start();

                            Project.Instance.ClientId = ClientId;

                            bool desctopLoaded;
                            try
                            {
                                desctopLoaded = OpenDesktop();
                            }
                            catch (Exception ex)
                            {
                                // A SerializationException is taken as a sign that a module could
                                // not be loaded. It is reported through
                                // ConvertFileNotFoundException and the application exits instead
                                // of offering the dialog again.
                                if (ex is System.Runtime.Serialization.SerializationException)
                                {
                                    ConvertFileNotFoundException(ex);
                                    Application.Exit();
                                    break;
                                }
                                desctopLoaded = false;
                                // Object model errors are traced as warnings with the main frame
                                // as owner; any other error is traced as critical.
                                if (ex is ObjectModelException)
                                {
                                    Log.TraceWarning(ObjectModelLog.Trace, ex, Shell.Instance.MainFrame);
                                }
                                else
                                {
                                    Log.TraceCritical(ObjectModelLog.Trace, ex);
                                }
                            }

                            stopWatch.Stop();
                            Trace.WriteLine("Открытие рабочего стола" + stopWatch.Elapsed);

                            if (desctopLoaded)
                            {
                                break;
                            }
                            Project.Instance.Dispose();
                        }
                        else
                        {
                            Application.Exit();
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each configured assembly, the last dot-separated part of its name is looked for in
        /// the exception message. Example: Ralvatix.SCADA.Trends gives Trends. On a match, the full
        /// name is loaded. If that throws FileNotFoundException, a module-not-found error naming
        /// the description is logged with the original exception inside, and the search stops. A
        /// load that succeeds moves on to the next entry, and if nothing matches nothing is logged.
        /// </summary>
        private static void ConvertFileNotFoundException(Exception exception)
        {
            foreach (KeyValuePair<string, string> info in HostConfiguration.Instance.AssemblyDescriptions)
            {
                var temp = info.Key.Split('.');
                if (exception.Message.Contains(temp[temp.Length - 1]))
                {
                    try
                    {
                        // ReSharper disable once ReturnValueOfPureMethodIsNotUsed
                        Assembly.Load(info.Key);
                    }
                    catch (FileNotFoundException)
                    {
                        Log.TraceError(ObjectModelLog.Trace, new FileNotFoundException(StringUtilities.Format(Strings.ModuleNotFound, info.Value), exception), Shell.Instance.MainFrame);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Shared by the FormClosed handler and the ApplicationExitCall branch of FormClosing. It
        /// closes the desktop window, disposes the current project and clears m_mainForm, so later
        /// reminders and messages have no owner form.
        /// </summary>
        private void OnMainFrameClosed(object sender, EventArgs e)
        {
            DesktopWindowManager.CloseDesktop();

            Project project = Project.Instance;
            if (project != null)
            {
                project.Dispose();
            }

            m_mainForm = null;
        }

        private static void ShowUsages()
        {
            MessageBox.Show(Strings.Usages, HostConfiguration.Instance.Name, MessageBoxButtons.OK, MessageBoxIcon.Information,
                            MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(null));
        }

        /// <summary>
        /// Returns false only when no project item has a desktop, after a warning when the UI is
        /// enabled. Exceptions, such as a null project or a cast failure in the search, reach the
        /// caller, which treats them as a failed opening.
        /// </summary>
        private bool OpenDesktop()
        {
            Project project = Project.Instance;
            // Picks the first normal item whose DesktopManager has at least one desktop. The
            // lambda casts GetService for every item, so each item must be able to answer it.
            IProjectItem desktopProjectItem = project.ProjectItems.Find(item =>
                {
                    var desktopManager = (DesktopManager)item.GetService(typeof(DesktopManager));
                    if (item.ProjectItemType == ProjectItemType.Normal && desktopManager.Desktops != null &&
                        desktopManager.Desktops.Count > 0)
                    {
                        return true;
                    }
                    return false;
                });
            if (desktopProjectItem != null)
            {
                // The manager is fetched again for the item that was found, and its display flags
                // are applied to the frame before a desktop is opened.
                var desktopManager = (DesktopManager)desktopProjectItem.GetService(typeof(DesktopManager));
                if (desktopManager != null)
                {
                    SetFormShowOptions(desktopManager);
                }

                Desktop desktop;
                using (var permissionChecker = new DesktopPermissionChecker { ClientId = ClientId })
                {
                    // The default desktop is preferred, and the current one is used only when
                    // there is no default. If both are null no desktop opens, yet the title is
                    // still set and true is returned.
                    desktop = (permissionChecker.DefaultDesktop ?? permissionChecker.CurrentDesktop);
                }

                if (desktop != null)
                {
                    DesktopManager.OpenDesktop(desktop);
                }

                // Example: project Plant, remote name host, application Client gives the title
                // "Plant(host) - Client".
                Shell.Instance.MainFrame.Text = StringUtilities.Format("{0}({1}) - {2}", project.Name, m_remoteProjectName,
                                                                       HostConfiguration.Instance.Name);
            }
            else
            {
                if (HostConfiguration.Instance.IsUIEnabled)
                {
                    MessageBox.Show(Strings.DesktopNotFound, HostConfiguration.Instance.Name, MessageBoxButtons.OK,
                                    MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(null));
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Nothing happens unless the main frame implements IFormShowOptions. Otherwise the title,
        /// menu, toolbar, status and full-screen flags are copied from the desktop manager.
        /// </summary>
        private static void SetFormShowOptions(DesktopManager desktopManager)
        {
            var showOptions = Shell.Instance.MainFrame as IFormShowOptions;
            if (showOptions != null)
            {
                showOptions.SetShowFormOptions(desktopManager.ShowTitle, desktopManager.ShowMenu,
                                               desktopManager.ShowToolbar, desktopManager.ShowStatus, desktopManager.FullScreen);
            }
        }

        /// <summary>
        /// A client remoting sink made by CalculateTrafficChannelSinkProvider.CreateSink for each
        /// channel. It reports request and response sizes to its owner and passes calls on to the
        /// next sink unchanged.
        /// </summary>
        private class CalculateTrafficChannelSink : IClientChannelSink
        {
            private readonly CalculateTrafficChannelSinkProvider m_owner;

            public CalculateTrafficChannelSink(CalculateTrafficChannelSinkProvider owner, IClientChannelSink sink)
            {
                m_owner = owner;
                Properties = new System.Collections.Hashtable();
                NextChannelSink = sink;
            }

            public System.Collections.IDictionary Properties { get; private set; }

            /// <summary>
            /// The request size is counted before forwarding. The response is then copied into a
            /// MemoryStream, so its Length is known and the caller reads it from the start, and
            /// that length is counted as input. With no next sink, the request headers and stream
            /// are returned as the response and nothing is counted.
            /// </summary>
            public void ProcessMessage(System.Runtime.Remoting.Messaging.IMessage msg, ITransportHeaders requestHeaders, Stream requestStream,
                                       out ITransportHeaders responseHeaders, out Stream responseStream)
            {
                if (NextChannelSink != null)
                {
                    m_owner.AddOutputTraffic(requestStream.Length, msg);
                    NextChannelSink.ProcessMessage(msg, requestHeaders, requestStream, out responseHeaders, out responseStream);

                    var copy = new MemoryStream();
                    CopyTo(responseStream, copy);
                    copy.Position = 0;
                    responseStream = copy;

                    m_owner.AddInputTraffic(responseStream.Length, msg);
                    return;
                }
                responseHeaders = requestHeaders;
                responseStream = requestStream;
            }

            public void AsyncProcessRequest(IClientChannelSinkStack sinkStack, System.Runtime.Remoting.Messaging.IMessage msg, ITransportHeaders headers,
                                            Stream stream)
            {
                // Output is counted even when there is no next sink, and in that case the request
                // is not passed on.
                m_owner.AddOutputTraffic(stream.Length, msg);
                if (NextChannelSink != null)
                {
                    NextChannelSink.AsyncProcessRequest(sinkStack, msg, headers, stream);
                }
            }

            public void AsyncProcessResponse(IClientResponseChannelSinkStack sinkStack, object state, ITransportHeaders headers, Stream responseStream)
            {
                // The copy is handed on instead of the original stream, because CopyTo leaves the
                // original stream read to its end. The size is counted from the copy, and the
                // message is passed as null, so ProcessMessage skips it and
                // async responses are never added to the input tables.
                var copy = new MemoryStream();
                CopyTo(responseStream, copy);
                copy.Position = 0;

                m_owner.AddInputTraffic(copy.Length, null);
                if (NextChannelSink != null)
                {
                    NextChannelSink.AsyncProcessResponse(sinkStack, state, headers, copy);
                }
            }

            public Stream GetRequestStream(System.Runtime.Remoting.Messaging.IMessage msg, ITransportHeaders headers)
            {
                // Returns null when there is no next sink; otherwise the next sink's stream is
                // used.
                return NextChannelSink == null ? null : NextChannelSink.GetRequestStream(msg, headers);
            }

            public IClientChannelSink NextChannelSink { get; private set; }

            /// <summary>
            /// Reads in 1024-byte chunks until Read returns 0; the last Write has a length of 0 and
            /// adds nothing. Example: 2500 bytes are read as 1024, 1024, 452 and then 0.
            /// </summary>
            private static void CopyTo(Stream copyFrom, Stream copyTo)
            {
                byte[] bytes = new byte[1024];
                int len;
                do
                {
                    len = copyFrom.Read(bytes, 0, 1024);
                    copyTo.Write(bytes, 0, len);
                }
                while (len > 0);
            }
        }

        /// <summary>
        /// Keeps two tables per direction, keyed by method and type: one with totals since creation
        /// and one for the current minute. The one-minute timer traces both, and the per-minute
        /// tables are emptied each time.
        /// </summary>
        public sealed class CalculateTrafficChannelSinkProvider : IClientChannelSinkProvider
        {
            /// <summary>
            /// The interval is 60000 ms, one minute. Elapsed is raised on thread-pool threads,
            /// which is why each table is locked when written and when read.
            /// </summary>
            private readonly System.Timers.Timer m_timer = new System.Timers.Timer(60000);
            private readonly Dictionary<string, long> m_inputMessages = new Dictionary<string, long>();
            private readonly Dictionary<string, long> m_outputMessages = new Dictionary<string, long>();
            private Dictionary<string, long> m_inputMessagesOnTime = new Dictionary<string, long>();
            private Dictionary<string, long> m_outputMessagesOnTime = new Dictionary<string, long>();

            public CalculateTrafficChannelSinkProvider()
            {
                m_timer.Start();
                m_timer.Elapsed += OnTimerElapsed;
            }

            public void AddInputTraffic(long size, System.Runtime.Remoting.Messaging.IMessage msg)
            {
                ProcessMessage(msg, size, m_inputMessages, m_inputMessagesOnTime);
            }

            public void AddOutputTraffic(long size, System.Runtime.Remoting.Messaging.IMessage msg)
            {
                ProcessMessage(msg, size, m_outputMessages, m_outputMessagesOnTime);
            }

            #region IClientChannelSinkProvider Members

            /// <summary>
            /// The next provider's sink is built first and wrapped, so this sink sits in front of
            /// the rest of the chain. With no next provider it wraps null and answers calls on its
            /// own.
            /// </summary>
            public IClientChannelSink CreateSink(IChannelSender channel, string url, object remoteChannelData)
            {
                IClientChannelSink nextSink = null;
                if (Next != null)
                {
                    nextSink = Next.CreateSink(channel, url, remoteChannelData);
                }
                return new CalculateTrafficChannelSink(this, nextSink);
            }

            public IClientChannelSinkProvider Next { get; set; }

            #endregion

            /// <summary>
            /// Each table is copied under its own lock, so publishing doesn't hold the locks. The
            /// per-minute tables are replaced with empty ones, so counting for the next minute
            /// starts at zero. Nothing is published unless the trace switch allows Information.
            /// Otherwise the order is per-minute input, per-minute output, total input and total
            /// output.
            /// </summary>
            private void OnTimerElapsed(object sender, ElapsedEventArgs e)
            {
                Dictionary<string, long> inputMessages;
                Dictionary<string, long> outputMessages;
                Dictionary<string, long> inputMessagesOnTime;
                Dictionary<string, long> outputMessagesOnTime;
                lock (m_inputMessages)
                {
                    inputMessages = new Dictionary<string, long>(m_inputMessages);
                }
                lock (m_outputMessages)
                {
                    outputMessages = new Dictionary<string, long>(m_outputMessages);
                }
                lock (m_inputMessagesOnTime)
                {
                    inputMessagesOnTime = new Dictionary<string, long>(m_inputMessagesOnTime);
                    m_inputMessagesOnTime = new Dictionary<string, long>();
                }
                lock (m_outputMessagesOnTime)
                {
                    outputMessagesOnTime = new Dictionary<string, long>(m_outputMessagesOnTime);
                    m_outputMessagesOnTime = new Dictionary<string, long>();
                }

                if (RemoteErrorPublisher.Trace.Switch.ShouldTrace(TraceEventType.Information))
                {
                    PublishMessages(string.Format("Входящий трафик в минуту: {0}", GetSum(inputMessagesOnTime)),
                                    inputMessagesOnTime);
                    PublishMessages(string.Format("Исходящий трафик в минуту: {0}", GetSum(outputMessagesOnTime)),
                                    outputMessagesOnTime);

                    PublishMessages(string.Format("Входящий трафик: {0}", GetSum(inputMessages)), inputMessages);
                    PublishMessages(string.Format("Исходящий трафик: {0}", GetSum(outputMessages)), outputMessages);
                }
            }

            /// <summary>
            /// A null message is ignored, which is how async responses are left out. Each recorded
            /// call adds its size to both the total table and the per-minute table.
            /// </summary>
            private static void ProcessMessage(System.Runtime.Remoting.Messaging.IMessage msg, long size, IDictionary<string, long> messages, IDictionary<string, long> messagesOnTime)
            {
                if (msg == null)
                {
                    return;
                }

                string methodName = (string)msg.Properties["__MethodName"];
                // The type name is cut at the first ',' or '+'. Example: "Ralvatix.X.Server,
                // Ralvatix.X" gives Ralvatix.X.Server, and "Outer+Inner, Asm" gives Outer, so
                // nested types are counted under their outer type.
                var typeName = ((string)msg.Properties["__TypeName"]).TakeWhile(ch => ch != ',' && ch != '+');
                string key = string.Format("Method: {0}, Type: {1}", methodName, new string(typeName.ToArray()));

                if (methodName == "GetService")
                {
                    var args = (object[])msg.Properties["__Args"];
                    // The seed is empty, so args A and B give ", A" and then ", A, B", and the key
                    // ends with " , Args: , A, B". GetService calls are therefore split by their
                    // arguments.
                    key += string.Format(" , Args: {0}", args.Aggregate(string.Empty, (str, item) => string.Format("{0}, {1}", str, item)));
                }

                WriteValue(key, messages, size);
                WriteValue(key, messagesOnTime, size);
            }

            /// <summary>
            /// Adds size to the key's running total, starting from 0 for a new key. Example: 300
            /// and then 200 bytes for one key leave 500.
            /// </summary>
            private static void WriteValue(string key, IDictionary<string, long> messages, long size)
            {
                lock (messages)
                {

                    long traffic;
                    if (!messages.TryGetValue(key, out traffic))
                    {
                        traffic = 0L;
                    }
                    messages[key] = traffic + size;
                }
            }

            /// <summary>
            /// Empty tables publish nothing. Otherwise one line "key - bytes" is written per entry,
            /// largest first. The builder starts with a newline so the list starts on its own line
            /// after the description.
            /// </summary>
            private static void PublishMessages(string descr, ICollection<KeyValuePair<string, long>> messages)
            {
                if (messages.Count < 1)
                {
                    return;
                }

                var builder = new System.Text.StringBuilder(Environment.NewLine);
                foreach (var pair in messages.OrderByDescending(item => item.Value))
                {
                    builder.AppendLine(StringUtilities.Format("{0} - {1}", pair.Key, pair.Value));
                }

                RemoteErrorPublisher.Trace.TraceData(TraceEventType.Information, 0, StringUtilities.Format("{0} : {1}", descr, builder.ToString()));
            }

            private static long GetSum(IDictionary<string, long> dictionary)
            {
                // Returns 0 for an empty table; otherwise the sum of all byte counts.
                return dictionary.Values.Count > 0 ? dictionary.Values.Sum() : 0;
            }
        }

    }
}

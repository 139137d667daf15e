/*
 * Connects the runtime client to a remote project server over .NET Remoting, with an optional
 * reserve server. Server number 1 maps to the primary Address/Port in ConnectionSettings and 2
 * maps to ReservedAddress/ReservedPort. Status checks first probe a raw TCP socket, then ask the
 * reservation server for the project id and working status, and keep the first id seen per server
 * so the two can be compared. Connect builds the project items and then creates the local remote
 * Project; ReConnect keeps the existing items and points them at a new server proxy. With the UI
 * enabled, the slow step runs on a BackgroundWorker while a modal wait dialog blocks, and the
 * completion handlers close that dialog; failures are logged and kept in LastError.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.HostFramework;
using System.ComponentModel;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.ObjectModel.Server;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Security;
using System.Windows.Forms;
using Ralvatix.InterfaceProvider;
using System.Runtime.Remoting;
using Ralvatix.Tools.Logging;
using Ralvatix.SCADA.RuntimeClient.Resources;
using System.Net;
using Ralvatix.ObjectModel.ReservationManaging;
using System.Diagnostics;

namespace Ralvatix.SCADA.RuntimeClient
{   
    /// <summary>
    /// One instance carries state across calls: m_activeServerNumber, set by Connect and ReConnect,
    /// chooses the server, and m_projectItems passes items from the network step to the completion
    /// step.
    /// </summary>
    internal class ConnectToRemoteProjectHelper
    {
        /// <summary>
        /// A server counts as working only if its Operability state changed within the last 120
        /// seconds.
        /// </summary>
        private const Int32 NonoperabilityTimeout = 120; // sec
        /// <summary>
        /// Only 1 and 2 are mapped by GetAddressServer and GetPortServer; any other number gives an
        /// empty address and port 0.
        /// </summary>
        private const Int32 FirstServer = 1;
        private const Int32 SecondServer = 2;
        
        /// <summary>
        /// Created lazily by CheckStatusServerAsync with status-check handlers; Connect and
        /// ReConnect each create a fresh worker with their own handlers.
        /// </summary>
        private BackgroundWorker m_backgroundWorker;
        /// <summary>
        /// The dialog currently shown; completion handlers close it, which is what makes the
        /// blocking ShowDialog call that started the worker return.
        /// </summary>
        private WaitAsyncOperationDialog m_waitDialog;
        private ConnectionSettings m_settings;
        /// <summary>
        /// Starts as an empty array, so the loops over it do nothing before items have been loaded.
        /// </summary>
        private RemoteProjectItem[] m_projectItems = new RemoteProjectItem[0];
        private ProjectServer m_server;
        /// <summary>
        /// Last status obtained; CheckStatusServerAsync returns it, and a failed check leaves the
        /// previous value in place.
        /// </summary>
        private ServerStatusEnum m_serverStatus = ServerStatusEnum.Undefined;
        /// <summary>
        /// Each id is written only while it is still Guid.Empty, so later status checks never
        /// replace the first id a server reported.
        /// </summary>
        private Guid m_masterProjectId = Guid.Empty;
        private Guid m_slaveProjectId = Guid.Empty;

        /// <summary>
        /// Set by Connect and ReConnect; 1 selects the primary settings and 2 the reserve settings.
        /// </summary>
        private Int32 m_activeServerNumber;
        /// <summary>
        /// Latest recorded failure; only the UI-mode completion handlers reset it to null on
        /// success.
        /// </summary>
        private Exception m_lastError;

        public ConnectToRemoteProjectHelper(ConnectionSettings settings)
        {
            m_settings = settings;
        }

        public Boolean TryConnectToServer(Int32 serverNumber)
        {
            String addressServer = GetAddressServer(m_activeServerNumber);
            Int32 portServer = GetPortServer(m_activeServerNumber);

            return CheckServerConnection(addressServer, portServer);
        }

        /// <summary>
        /// Returns the server's own status only when the TCP probe succeeds, the reservation server
        /// answers, and its working status is a recent Operability. Every other path, including
        /// exceptions caught inside the try, returns Undefined. The Constraints checks and the
        /// probe run outside the try, so their exceptions reach the caller.
        /// </summary>
        public ServerStatusEnum CheckServerStatus(Int32 serverNumber)
        {
            String addressServer = GetAddressServer(serverNumber);
            Int32 portServer = GetPortServer(serverNumber);

            Constraints.CheckNotNull(portServer, "port");
            Constraints.CheckNotNullOrEmpty(addressServer, "address");

            if (CheckServerConnection(addressServer, portServer))
            {
                try
                {                
                    // The ReservationServer is queried only after a raw TCP probe succeeds, so an
                    // unreachable host gives Undefined without a remoting timeout.
                    ReservationServer reservationServerObject = (ReservationServer)RemotingServices.Connect(typeof(ReservationServer), StringUtilities.Format(
                        "tcp://{0}:{1}/Ralvatix.ObjectModel.ReservationServer.50rem", addressServer, portServer));

                    if (reservationServerObject != null)
                    {
                        ProjectStatusExchange projectStatusManager = (ProjectStatusExchange)reservationServerObject.
                            GetService(typeof(ProjectStatusExchange));

                        // The same id is passed back below so the status asked for is that of the
                        // project the server reports.
                        Guid projectId = projectStatusManager.ProjectId;

                        // Any number other than 1 is treated as the slave server here.
                        if (serverNumber == FirstServer)
                        {
                            if (m_masterProjectId == Guid.Empty)
                            {
                                m_masterProjectId = projectId;
                            }
                        }
                        else
                        {
                            if (m_slaveProjectId == Guid.Empty)
                            {
                                m_slaveProjectId = projectId;
                            }
                        }
                        
                        WorkingStatus workingStatus;
                        ServerStatusEnum serverStatusMaster = projectStatusManager.GetServerStatus(projectId, out workingStatus);

                        // Any state other than a recent Operability is reported as Undefined,
                        // whatever status the server returned.
                        if (!CheckWorkingStatus(workingStatus))
                        {
                            return ServerStatusEnum.Undefined;
                        }
                        
                        return serverStatusMaster;
                    }
                }
                // Если не существует или не доступен объект атом.
                catch (Exception exception)
                {
                    ReservationClientLog.Trace.TraceData(TraceEventType.Error, 0, exception.Message);

                    // Kept for LastError; control then falls through to return Undefined.
                    m_lastError = exception;
                }
            }
            return ServerStatusEnum.Undefined;
        }

        /// <summary>
        /// With the UI enabled this blocks inside the modal wait dialog until the worker completes,
        /// so the returned m_serverStatus already reflects the check. Without UI the check runs
        /// inline on the calling thread.
        /// </summary>
        public ServerStatusEnum CheckStatusServerAsync(Int32 serverNumber)
        {
            if (HostConfiguration.Instance.IsUIEnabled)
            {
                // Handlers are attached only once; later calls reuse the same worker.
                if (m_backgroundWorker == null)
                {
                    m_backgroundWorker = new BackgroundWorker();
                    m_backgroundWorker.DoWork += OnBackgroundWorkerCheckServerConnection;
                    m_backgroundWorker.RunWorkerCompleted += OnBackgroundWorkerCheckServerConnectionCompleted;
                }
                    
                CheckServerConnectionAsync(serverNumber);                   
            }
            else
            {
                try
                {
                    m_serverStatus = CheckServerStatus(serverNumber);
                }
                catch (Exception exception)
                {
                    ParseException(exception);

                    m_lastError = exception;
                }
            }

            return m_serverStatus;
        }

        private void CheckServerConnectionAsync(Int32 serverNumber)
        {
            // The dialog is also stored in m_waitDialog so the completed handler can close the
            // same instance that this using block disposes.
            using (WaitAsyncOperationDialog waitDialog = m_waitDialog = new WaitAsyncOperationDialog())
            {
                m_waitDialog.IsCancelButtonVisible = false;
                m_waitDialog.WaitDescription = 
                    (serverNumber == FirstServer) ?
                     Strings.CheckMasterServerConnection : Strings.CheckSlaveServerConnection;

                // The worker is started before ShowDialog; ShowDialog then blocks this thread
                // until the completed handler closes the dialog.
                m_backgroundWorker.RunWorkerAsync(serverNumber);
                
                m_waitDialog.ShowDialog(Shell.Instance.MainFrame);            
            }            
        }

        private void OnBackgroundWorkerCheckServerConnection(Object sender, DoWorkEventArgs e)
        {
            // Applied on the worker thread so any localized text produced during the check uses
            // the host's language.
            HostConfiguration.Instance.ApplyLanguageToThread();
            
            Int32 argument = (Int32)e.Argument;
            e.Result = CheckServerStatus(argument);
        }

        private void OnBackgroundWorkerCheckServerConnectionCompleted(Object sender, RunWorkerCompletedEventArgs e)
        {
            // The dialog is closed on both the error path and the success path; otherwise the
            // caller's ShowDialog would never return.
            if (e.Error != null)
            {
                ParseException(e.Error);

                m_lastError = e.Error;

                m_waitDialog.Close();

                return;
            }

            m_serverStatus = (ServerStatusEnum)e.Result;

            m_lastError = null;

            m_waitDialog.Close();
        }

        /// <summary>
        /// True only for Operability whose LastChangingTime is within the last 120 seconds,
        /// compared against UtcNow. For example, a change 90 s ago passes and one 150 s ago fails.
        /// </summary>
        private Boolean CheckWorkingStatus(WorkingStatus workingStatus)
        {
            if (workingStatus.Value == WorkingStatusEnum.Operability)
            {
                if (workingStatus.LastChangingTime >= DateTime.UtcNow.AddSeconds(-NonoperabilityTimeout))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Tests reachability with a plain IPv4 TCP connect followed by a close. The address must
        /// be a literal IP because IPAddress.Parse does not resolve host names. Only
        /// SocketException is caught and logged (returning false); a parse failure goes to the
        /// caller.
        /// </summary>
        public Boolean CheckServerConnection(String address, Int32 port)
        {
            Boolean result = false;

            //проверяем доступен ли сервер
            try
            {
                IPAddress ipAddress = IPAddress.Parse(address);

                Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

                socket.Connect(ipAddress, port);

                if (socket.Connected)
                {
                    result = true;
                }

                socket.Close();
            }
            catch (SocketException exception)
            {
                ReservationClientLog.Trace.TraceData(TraceEventType.Error, 0, exception.ErrorCode + " " + exception.Message);
            }

            return result;
        }

        /// <summary>
        /// With the UI enabled, ConnectToRemoteProject runs on the worker and
        /// CompleteConnectToRemoteProject runs in the completed handler. Without UI both run inline
        /// in that order, because completion needs the m_server and m_projectItems that the first
        /// step fills.
        /// </summary>
        public void Connect(Int32 number)
        {
            m_activeServerNumber = number;

            if (HostConfiguration.Instance.IsUIEnabled)
            {
                m_backgroundWorker = new BackgroundWorker();
                m_backgroundWorker.DoWork += OnBackgroundWorkerConnect;
                m_backgroundWorker.RunWorkerCompleted += OnBackgroundWorkerConnectCompleted;
                ConnectToRemoteProjectAsync();
            }
            else
            {
                try
                {
                    ConnectToRemoteProject();

                    CompleteConnectToRemoteProject();
                }
                catch (Exception exception)
                {
                    ParseException(exception);

                    m_lastError = exception;
                }
            }
        }

        /// <summary>
        /// Copies the current project's items first so ReConnectToRemoteProject can point each one
        /// at the new proxy; the foreach casts every item to RemoteProjectItem.
        /// </summary>
        public void ReConnect(Int32 number)
        {
            m_activeServerNumber = number;

            List<RemoteProjectItem> remoteProjectItemList = new List<RemoteProjectItem>();

            // Копируем объекты проекта
            foreach (RemoteProjectItem remoteProjectItem in Project.Instance.ProjectItems)
            {
                remoteProjectItemList.Add(remoteProjectItem);
            }

            m_projectItems = remoteProjectItemList.ToArray();

            if (HostConfiguration.Instance.IsUIEnabled)
            {
                m_backgroundWorker = new BackgroundWorker();
                m_backgroundWorker.DoWork += OnBackgroundWorkerReConnect;
                m_backgroundWorker.RunWorkerCompleted += OnBackgroundWorkerReConnectCompleted;
                ReConnectToRemoteProjectAsync();
            }
            else
            {
                try
                {
                    ReConnectToRemoteProject();
                }
                catch (Exception exception)
                {
                    ParseException(exception);

                    m_lastError = exception;
                }
            }
        }

        /// <summary>
        /// Null is ignored. LicenseException is traced as an error as it stands; any other
        /// exception is wrapped in an ObjectModelException carrying the connect-failure text and
        /// traced as a warning.
        /// </summary>
        private void ParseException(Exception e)
        {
            if (e == null)
            {
                return;
            }

            if (e is Ralvatix.Tools.Security.LicenseException)
            {
                Log.TraceError(ObjectModelLog.Trace, e, Shell.Instance.MainFrame);
            }
            else
            {
                Log.TraceWarning(ObjectModelLog.Trace, new ObjectModelException(Strings.ErrorWhenConnectToRemoteProject, e),
                    Shell.Instance.MainFrame);
            }
        }

        private void ConnectToRemoteProjectAsync()
        {
            // Cleared so that the items of an earlier attempt are not kept while this one runs.
            m_projectItems = new RemoteProjectItem[0];

            using (WaitAsyncOperationDialog waitDialog = m_waitDialog = new WaitAsyncOperationDialog())
            {
                m_waitDialog.IsCancelButtonVisible = false;
                m_waitDialog.WaitDescription = Strings.WaitForConnectToRemoteProject;

                m_backgroundWorker.RunWorkerAsync();
                
                m_waitDialog.ShowDialog(Shell.Instance.MainFrame);
            }
        }

        public void ReConnectToRemoteProjectAsync()
        {
            using (WaitAsyncOperationDialog waitDialog = m_waitDialog = new WaitAsyncOperationDialog())
            {
                m_waitDialog.IsCancelButtonVisible = false;
                // устанавливаем тексты в зависимости от того в какой дилоговое окно отображается 
                m_waitDialog.WaitDescription = (m_activeServerNumber == FirstServer) ? Strings.WaitForConnectToMasterServer : Strings.WaitForConnectToSlaveServer;

                ReservationClientLog.Trace.TraceData(TraceEventType.Information, 0, 
                    (m_activeServerNumber == FirstServer) ? Strings.WaitForConnectToMasterServer : Strings.WaitForConnectToSlaveServer);
                
                m_backgroundWorker.RunWorkerAsync();

                m_waitDialog.ShowDialog();                
            }
        }

        /// <summary>
        /// RemotingServices.Connect only builds a proxy for the primary Address and Port; the first
        /// network call is the ClientId assignment. Every listed item except Library ones is
        /// wrapped in a RemoteProjectItem and stored in m_projectItems; nothing is added to Project
        /// here.
        /// </summary>
        public void ConnectToRemoteProject()
        {
            m_server = (ProjectServer)RemotingServices.Connect(typeof(ProjectServer), StringUtilities.Format(
                    "tcp://{0}:{1}/Ralvatix.ObjectModel.ProjectServer.31rem", m_settings.Address, m_settings.Port));

            m_server.ClientId = RuntimeClientApplication.Instance.ClientId;

            ProjectItemInfo[] projectItems = ((ProjectStructure)m_server.GetService(typeof(ProjectStructure))).ListProjectItems();

            List<RemoteProjectItem> remoteProjectItemList = new List<RemoteProjectItem>(projectItems.Length);

            foreach (ProjectItemInfo projectItem in projectItems)
            {
                // На данный момент сценарии с клиентской стороны не отображаются
                if (projectItem.ProjectItemType == ProjectItemType.Library)
                {
                    continue;
                }

                RemoteProjectItem remoteProjectItem = new RemoteProjectItem(m_server, projectItem.Id,m_settings.Address,m_settings.DataQueryPeriod);                                

                remoteProjectItemList.Add(remoteProjectItem);
            }

            m_projectItems = remoteProjectItemList.ToArray();
        }

        /// <summary>
        /// Only the proxy is replaced; the existing items keep their state and just receive the new
        /// Server.
        /// </summary>
        private void ReConnectToRemoteProject()
        {
            String addressServer = GetAddressServer(m_activeServerNumber);
            Int32 portServer = GetPortServer(m_activeServerNumber);

            m_server = (ProjectServer)RemotingServices.Connect(typeof(ProjectServer), StringUtilities.Format(
                    "tcp://{0}:{1}/Ralvatix.ObjectModel.ProjectServer.31rem", addressServer, portServer));

            foreach (RemoteProjectItem remoteProjectItem in m_projectItems)
            {
                remoteProjectItem.Server = m_server;
            }
        }

        /// <summary>
        /// Runs from the reconnect completion handler, after the worker has rebound every item to
        /// the new server.
        /// </summary>
        private void InitializeExchangeServices()
        {
            foreach (RemoteProjectItem remoteProjectItem in m_projectItems)
            {
                remoteProjectItem.InitializeExchangeServices();
            }
        }

        /// <summary>
        /// Creates the remote Project from m_server, records the active server's address and
        /// runtime mode, then adds the items gathered by ConnectToRemoteProject.
        /// </summary>
        private void CompleteConnectToRemoteProject()
        {
            String addressServer = GetAddressServer(m_activeServerNumber);
            
            Project.CreateRemote(m_server,RemoteControlLicense.IsEnabled);

            Project.Instance.ServerIPAddress = addressServer;
            Project.Instance.IsDesignMode = false;

            Project project = Project.Instance;

            if (project != null)
            {
                foreach (RemoteProjectItem remoteProjectItem in m_projectItems)
                {
                    project.ProjectItems.Add(remoteProjectItem);
                }             
            }
        }

        private void CompleteReConnectToRemoteProject()
        {
            InitializeExchangeServices();
        }

        /// <summary>
        /// Maps 1 to Address and 2 to ReservedAddress; null settings or any other number give an
        /// empty string.
        /// </summary>
        private String GetAddressServer(Int32 number)
        {
            if (m_settings == null)
            {
                return String.Empty;
            }

            if (number == FirstServer)
            {
                return m_settings.Address;
            }
            // number == 2
            else if (number == SecondServer)
            {
                return m_settings.ReservedAddress;
            }

            return String.Empty;
        }

        /// <summary>
        /// Maps 1 to Port and 2 to ReservedPort; null settings or any other number give 0.
        /// </summary>
        private Int32 GetPortServer(Int32 number)
        {
            if (m_settings == null)
            {
                return 0;
            }

            if (number == FirstServer)
            {
                return  m_settings.Port;
            }
            // number == 2
            else if (number == SecondServer)
            {
                return m_settings.ReservedPort;
            }

            return 0;
        }

        /// <summary>
        /// Throws through Constraints while either id is still empty, so CheckServerStatus must
        /// have read a ProjectId from both servers first.
        /// </summary>
        public Boolean IsRemoteProjectsEquals()
        {
            Constraints.NotEmptyGuid(m_masterProjectId, "masterProjectId");
            Constraints.NotEmptyGuid(m_slaveProjectId, "slaveProjectId");

            return m_masterProjectId.Equals(m_slaveProjectId);
        }

        private void OnBackgroundWorkerConnect(Object sender, DoWorkEventArgs e)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();
            ConnectToRemoteProject();
        }

        private void OnBackgroundWorkerReConnect(Object sender, DoWorkEventArgs e)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();
            ReConnectToRemoteProject();
        }

        /// <summary>
        /// A worker error means ConnectToRemoteProject failed, and completion is skipped. LastError
        /// is cleared only when both steps succeed.
        /// </summary>
        private void OnBackgroundWorkerConnectCompleted(Object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                ParseException(e.Error);

                m_lastError = e.Error;

                m_waitDialog.Close();

                return;
            }
            
            try
            {
                CompleteConnectToRemoteProject();
            }
            catch (Exception exception)
            {
                ParseException(exception);

                m_lastError = exception;

                m_waitDialog.Close();

                return;
            }

            m_lastError = null;

            m_waitDialog.Close();
        }

        /// <summary>
        /// A worker error means the proxy swap failed, and exchange services are not initialized.
        /// LastError is cleared only when both steps succeed.
        /// </summary>
        private void OnBackgroundWorkerReConnectCompleted(Object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                ParseException(e.Error);

                m_lastError = e.Error;

                m_waitDialog.Close();

                return;
            }

            try
            {
                CompleteReConnectToRemoteProject();
            }
            catch (Exception exception)
            {
                ParseException(exception);

                m_lastError = exception;
                
                m_waitDialog.Close();

                return;
            }

            m_lastError = null;

            m_waitDialog.Close();
        }

        /// <summary>
        /// Callers read this after Connect, ReConnect or a status check returns to learn whether
        /// the attempt failed.
        /// </summary>
        public Exception LastError { get { return this.m_lastError; } }
    }
}

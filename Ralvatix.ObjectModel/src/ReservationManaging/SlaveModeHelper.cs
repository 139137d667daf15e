/*
 * Runs the slave side of reservation by connecting over .NET Remoting to a master's
 * ReservationServer. It verifies that the master holds the same project with reservation enabled
 * and identical item checksums. It then pulls replicated data through services looked up on that
 * server, such as tag attributes, history, user input, acknowledgments, alarm log and data source
 * parameters. Connect must run first: it stores the settings, project id and checksums that
 * attempts read and leads to m_server, which the query methods need. Until then queries return
 * empty or default results. With a UI, connecting runs on a BackgroundWorker behind a modal wait
 * dialog; otherwise it runs inline.
 */
namespace Ralvatix.ObjectModel.ReservationManaging
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Diagnostics;
  using System.Windows.Forms;

  using Ralvatix.Tools.HostFramework;
  using Ralvatix.Tools.UIBlocks;
  using Ralvatix.Tools.Utilities;
  using Ralvatix.ObjectModel.ProjectManaging;
  using Ralvatix.ObjectModel.TagManaging;
  using Ralvatix.Tools.Logging;
  using System.Net.Sockets;
  using System.Net;
  using Ralvatix.ObjectModel.Server;
  using Ralvatix.ObjectModel.Resources;
  using System.Runtime.Remoting;
  using Ralvatix.Tools;
  using Ralvatix.Tools.Security;
  using Ralvatix.ObjectModel.OPCHDAConnector.ReserveSharedClient;
  using Ralvatix.InterfaceProvider;
  using System.Linq;

  public sealed class SlaveModeHelper
  {
    #region Constants

    /// <summary>
    /// The number of seconds an Operability status may stay unchanged before CheckWorkingStatus
    /// treats it as stale.
    /// </summary>
    private const int MaxChangingWorkingStatusTimeout = 300;
    /// <summary>
    /// Milliseconds CheckServerConnection waits for a TCP connect before counting the master as
    /// unreachable.
    /// </summary>
    private const int ConnectTimeout = 5000; // 5 seconds

    #endregion

    #region Private fields

    private BackgroundWorker m_backgroundWorker;
    private WaitAsyncOperationDialog m_waitDialog;
    private ConnectionSettings m_settings;
    private Guid m_projectId;
    /// <summary>
    /// The local checksums, replaced by Connect and matched key by key against the master's map in
    /// CheckServersProjItemsMd5.
    /// </summary>
    private Dictionary<string, byte[]> m_projectItemsMD5 = new Dictionary<string, byte[]>();
    /// <summary>
    /// This is true only after an attempt found the master in Master status with a fresh
    /// Operability status.
    /// </summary>
    private bool m_connectResult;
    /// <summary>
    /// Set to true together with m_connectResult; cleared at the start of the UI path and on a
    /// Slave or Undefined reply.
    /// </summary>
    private bool m_lastStatus;
    private Exception m_lastError;
    /// <summary>
    /// The proxy from the latest attempt whose port probe succeeded; it is set even if the project
    /// checks that follow fail.
    /// </summary>
    private ReservationServer m_server;

    #endregion... Private fields.

    #region Properties

    /// <summary>
    /// Written by each connection attempt, by the completion handler on the UI path, and by the
    /// catch in Connect on the non-UI path.
    /// </summary>
    public Exception LastError
    {
      get { return m_lastError; }
    }

    /// <summary>
    /// Reflects only the final attempt made by ConnectToRemoteProject.
    /// </summary>
    public bool LastConnectResult
    {
      get { return m_connectResult; }
    }

    public bool LastStatus
    {
      get { return m_lastStatus; }
    }
    #endregion.. Properties.

    #region Operation

    private void OnBackgroundWorkerDoWork(object sender, DoWorkEventArgs e)
    {
      // This runs on a worker thread, so the host language is applied before the connection code
      // formats its resource strings.
      HostConfiguration.Instance.ApplyLanguageToThread();
      // An exception thrown here reaches OnBackgroundWorkerRunWorkerCompleted through e.Error
      // instead of propagating.
      ConnectToRemoteProject();
    }

    private void OnBackgroundWorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      // Both branches close the wait dialog, which ends the modal ShowDialog in
      // ConnectToRemoteProjectAsync and lets Connect return.
      if (e.Error != null)
      {
        this.ParseException(e.Error);
        m_lastError = e.Error;
        m_waitDialog.Close();
      }
      else
      {
        m_lastError = null;
        m_waitDialog.Close();
      }
    }

    /// <summary>
    /// Connects to remote project.
    /// </summary>
    public void Connect(ConnectionSettings settings, Guid projectId, Dictionary<string, byte[]> projectItemsMd5)
    {
      // These are stored before either path runs, because TryConnectToServer and CheckMasterServer
      // read them later.
      m_settings = settings;
      m_projectId = projectId;
      m_projectItemsMD5 = projectItemsMd5;
      
      if (HostConfiguration.Instance.IsUIEnabled)
      {
        // The worker and its handlers are created once and reused by later Connect calls, so the
        // handlers are never attached twice.
        if (m_backgroundWorker == null)
        {

          m_backgroundWorker = new BackgroundWorker();
          m_backgroundWorker.DoWork += OnBackgroundWorkerDoWork;
          m_backgroundWorker.RunWorkerCompleted += OnBackgroundWorkerRunWorkerCompleted;
        }

        // Because the wait dialog is modal, this call does not return until the worker has
        // finished and closed the dialog.
        ConnectToRemoteProjectAsync();
      }
      else
      {
        // Without a UI the attempts run on the calling thread, and a failure is logged and kept in
        // LastError rather than thrown to the caller.
        try
        {
          ConnectToRemoteProject();
        }
        catch (Exception ex)
        {
          this.ParseException(ex);
          m_lastError = ex;
        }
      }
    }

    private void ParseException(Exception e)
    {
      if (e == null)
        return;

      // License failures are logged as errors as they are, while any other failure is wrapped in
      // an ObjectModelException and logged as a warning.
      if (e is Ralvatix.Tools.Security.LicenseException)
        Log.TraceError(ObjectModelLog.Trace, e, Shell.Instance.MainFrame);
      else
        Log.TraceWarning(ObjectModelLog.Trace, new ObjectModelException(Strings.ErrorWhenConnectToRemoteProject, e), Shell.Instance.MainFrame);
    }

    private void ConnectToRemoteProjectAsync()
    {
      // Cleared first so that an attempt which never sets the status does not report a true value
      // from an earlier connection.
      m_lastStatus = false;

      using (WaitAsyncOperationDialog dlg = new WaitAsyncOperationDialog())
      {
        // Kept in a field so the completion handler can close it; the using block disposes it once
        // ShowDialog returns.
        m_waitDialog = dlg;
        m_waitDialog.IsCancelButtonVisible = false;
        m_waitDialog.WaitDescription = Strings.WaitForConnectoToRemoteProject;

        // The worker starts before the dialog is shown, so DoWork runs while ShowDialog blocks the
        // UI thread.
        m_backgroundWorker.RunWorkerAsync();
        m_waitDialog.ShowDialog(Shell.Instance.MainFrame);
      }
    }

    public void ConnectToRemoteProject()
    {
      // Up to three attempts are made, and the loop stops at the first one that sets
      // m_connectResult. For example, a ReservationException on attempt one and a Master reply on
      // attempt two leave m_connectResult true and m_lastError null.
      const int attemptCount = 3;

      for (int attempt = 0; attempt < attemptCount; attempt++)
      {
        TryConnectToServer();
        if (m_connectResult)
          break;
      }

      // Each attempt resets m_lastError, so only the last attempt's SocketException or
      // ReservationException is rethrown. A success, or an attempt whose port probe just returned
      // false, throws nothing.
      if (m_lastError != null)
        throw m_lastError;
    }

    private void TryConnectToServer()
    {
      try
      {
        // Reset on every attempt so results from a previous attempt cannot leak into this one.
        m_connectResult = false;
        m_lastError = null;

        string address = m_settings.Address;
        // An empty address falls back to the IPv4 loopback address, so the master is looked for on
        // this machine.
        if (string.IsNullOrEmpty(address))
        {
          address = "127.0.0.1";
        }

        // A short TCP probe runs before any Remoting call; if it fails, the attempt ends with no
        // error and m_connectResult false.
        if (CheckServerConnection(address, m_settings.Port))
        {
          // The URI path is the same string as ReservationServer.RemotingId, and the port comes
          // from the connection settings.
          m_server = (ReservationServer)RemotingServices.Connect(typeof(ReservationServer), StringUtilities.Format(
                      @"tcp://{0}:{1}/Ralvatix.ObjectModel.ReservationServer.50rem", address, m_settings.Port));
          // This is null when the master has no ProjectStatusExchange registered, and then the
          // attempt ends as unsuccessful without an error.
          ProjectStatusExchange statusExchange = (ProjectStatusExchange)m_server.GetService(typeof(ProjectStatusExchange));

          if (statusExchange != null)
          {
            // Both checks run before the status query: the master must report the same project id
            // with reservation on, and every item checksum must match.
            bool serverSettingsStatus = statusExchange.GetServerSettingsStatus(m_projectId);
            Dictionary<string, byte[]> serverProjectItemsMd5 = statusExchange.GetServerProjectItemsMd5();
            bool projectItemsMd5Status = CheckServersProjItemsMd5(serverProjectItemsMd5);

            if (serverSettingsStatus && projectItemsMd5Status)
            {
              WorkingStatus serverWorkingStatus;
              ServerStatusEnum status = statusExchange.GetServerStatus(m_projectId, out serverWorkingStatus);
              
              bool stat = CheckWorkingStatus(serverWorkingStatus);

              // Only a Master reply with a fresh Operability status is success. A Master reply
              // with a stale or non-operable status matches neither branch, so m_connectResult
              // stays false from the reset and m_lastStatus keeps its previous value.
              if (status == ServerStatusEnum.Master && stat)
              {
                m_lastStatus = true;
                m_connectResult = true;
              }
              else if (status == ServerStatusEnum.Slave || status == ServerStatusEnum.Undefined)
              {
                m_lastStatus = false;
                m_connectResult = false;
              }
            }
            else
            {
              // Thrown so that the catch below records the project mismatch as this attempt's
              // LastError.
              throw new ReservationException(Ralvatix.ObjectModel.Resources.Strings.ProjectsNonEqualsOrNotReservationError);
            }
          }
        }
      }
      catch (SocketException ex)
      {
        // Only socket and reservation failures are absorbed per attempt; any other exception type
        // leaves the retry loop at once.
        m_lastError = ex;
        m_connectResult = false;
      }
      catch (ReservationException ex)
      {
        m_lastError = ex;
        m_connectResult = false;
      }
    }

    private bool CheckServersProjItemsMd5(Dictionary<string, byte[]> serverProjectItemsMd5)
    {
      // When the sizes differ, the projects are reported as different without comparing any
      // contents.
      if (serverProjectItemsMd5.Count == m_projectItemsMD5.Count)
      {
        int count = 0;
        foreach (KeyValuePair<string, byte[]> kpServer in serverProjectItemsMd5)
        {
          string kp1ServerString = kpServer.Key;
          byte[] kp2Server = kpServer.Value;
          foreach (KeyValuePair<string, byte[]> kp in m_projectItemsMD5)
          {
            // Hashes are compared as BitConverter's hyphenated hex strings, so they are equal only
            // when every byte matches. Dictionary keys are unique, so each master entry adds at
            // most one to count.
            if (kp1ServerString.Equals(kp.Key) && BitConverter.ToString(kp2Server).Equals(BitConverter.ToString(kp.Value)))
            {
              count++;
            }
          }
        }
        // Example: three entries on each side with one hash differing gives a count of 2, which is
        // unequal to 3, so the result is false.
        if (serverProjectItemsMd5.Count.Equals(count))
        {
          ReservationSlaveLog.Trace.TraceData(TraceEventType.Information, 0, Strings.ProjectsEquals);
          return true;
        }
        else
        {
          ReservationSlaveLog.Trace.TraceData(TraceEventType.Information, 0, Strings.CheckSumOfProjectsNotEquals);
          return false;
        }
      }
      else
      {
        ReservationSlaveLog.Trace.TraceData(TraceEventType.Information, 0, Strings.ProjectsNonEquals);
        return false;
      }
    }

    private bool CheckWorkingStatus(WorkingStatus workingStatus)
    {
      // Undefined and Nonoperability are rejected here, and any other unlisted value also falls
      // through to false at the end.
      if (workingStatus.Value == WorkingStatusEnum.Undefined ||
        workingStatus.Value == WorkingStatusEnum.Nonoperability)
      {
        return false;
      }
      else if (workingStatus.Value == WorkingStatusEnum.Operability)
      {
        DateTime time = workingStatus.LastChangingTime;
        DateTime now = DateTime.UtcNow;
        // The limit is the current UTC time minus 300 seconds. A change 301 seconds ago is earlier
        // than the limit and gives false, while one exactly 300 seconds ago is not earlier and
        // gives true.
        if (time < now.AddSeconds(-MaxChangingWorkingStatusTimeout))
        {
          ReservationSlaveLog.Trace.TraceData(TraceEventType.Information, 0, string.Format(Resources.Strings.NotChangingWorkingStatusTimeout, MaxChangingWorkingStatusTimeout, time, now)); 
          return false;
        }
        return true;
      }
      return false;
    }

    /// <summary>
    /// Rechecks the master after Connect and reports its status only when the port answers, a proxy
    /// exists and the working status is fresh; in every other case the out value is Undefined.
    /// </summary>
    public void CheckMasterServer(out ServerStatusEnum serverStatus)
    {
      string address = m_settings.Address;
      if (string.IsNullOrEmpty(address))
      {
        address = "127.0.0.1";
      }

      if (CheckServerConnection(address, m_settings.Port))
      {
        // When no proxy exists from an earlier probe, control falls through to Undefined without
        // logging anything.
        if (m_server != null)
        {
          ProjectStatusExchange statusExchange = (ProjectStatusExchange)m_server.GetService(typeof(ProjectStatusExchange));
          WorkingStatus workingStatus;
          serverStatus = statusExchange.GetServerStatus(m_projectId, out workingStatus);

          bool stat = CheckWorkingStatus(workingStatus);
          if (stat)
          {
            return;
          }
          else
          {
            // A Master reply with a stale or non-operable working status is downgraded to
            // Undefined.
            serverStatus = ServerStatusEnum.Undefined;
            ReservationSlaveLog.Trace.TraceData(TraceEventType.Error, 0, "ServerStatusEnum.Undefined ==" + serverStatus); 
            return;
          }
        }
      }
      else
      {
        ReservationSlaveLog.Trace.TraceData(TraceEventType.Error, 0, Strings.MasterServerNoConnected);
      }
      // Reached when the probe fails or m_server is null.
      serverStatus = ServerStatusEnum.Undefined;
    }

    /// <summary>
    /// Returns true only if a TCP connection to the resolved address completes within
    /// ConnectTimeout; timeouts and refusals are logged and return false.
    /// </summary>
    private bool CheckServerConnection(string address, int port)
    {
      Ralvatix.Tools.Utilities.Constraints.CheckNotNull(port, "port");
      Ralvatix.Tools.Utilities.Constraints.CheckNotNullOrEmpty(address, "address");

      bool result = false;
      // Only the first address returned by DNS is probed.
      IPAddress addr = Dns.GetHostAddresses(address)[0];

      try
      {
        Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

        // Connect using a timeout (5 seconds).
        IAsyncResult e = socket.BeginConnect(addr, port, null, null);
        // The socket is closed as soon as the connect succeeds, because the probe only tests
        // whether the port answers.
        bool success = e.AsyncWaitHandle.WaitOne(ConnectTimeout, true);

        if (success)
        {
          socket.EndConnect(e);
          socket.Close();
          result = true;
        }
        else
        {
          socket.Close();
          // The timeout is raised as a SocketException so the catch below logs it like any other
          // socket error, leaving result false.
          throw new SocketException((int)SocketError.TimedOut);
        }
      }
      catch (SocketException e)
      {
        if (e.ErrorCode == (int)SocketError.TimedOut)
        {
          ReservationSlaveLog.Trace.TraceData(TraceEventType.Error, 0, e.ErrorCode + " " + e.Message);
        }
        else if (e.ErrorCode == (int)SocketError.ConnectionRefused)
        {
          ReservationSlaveLog.Trace.TraceData(TraceEventType.Error, 0, e.ErrorCode + " " + e.Message);
        }
        else
        {
          ReservationSlaveLog.Trace.TraceData(TraceEventType.Error, 0, e.ErrorCode + " " + e.Message);
        }
      }

      return result;
    }

    public int GetItemsHashCode()
    {
      try
      {
        // Returns 0 before any proxy exists, and a remote failure is logged to the slave trace and
        // then rethrown to the caller.
        if (m_server != null)
        {
          ObjectTagsAttributeValuesExchange objectTagsAttributeValuesExchange = 
            (ObjectTagsAttributeValuesExchange)m_server.GetService(typeof(ObjectTagsAttributeValuesExchange));

          int result;
          objectTagsAttributeValuesExchange.GetItemsHashCode(out result);

          return result;
        }
        return 0;
      }
      catch (Exception e)
      {
         ReservationSlaveLog.Trace.TraceData(TraceEventType.Error, 0, e.Message);  
        throw;
      }
    }

    public List<TagAttributeValues> QueryAttributeValues(string fullName, List<string> tagsName)
    {
      try
      {
        List<TagAttributeValues> result = new List<TagAttributeValues>();
        // Without a proxy the result is a new empty list; otherwise the master's list is returned
        // as received.
        if (m_server != null)
        {
          ObjectTagsAttributeValuesExchange objectTagsAttributeValuesExchange = (ObjectTagsAttributeValuesExchange)m_server.GetService(typeof(ObjectTagsAttributeValuesExchange));

          List<TagAttributeValues> values = objectTagsAttributeValuesExchange.GetAttributeValues(fullName, tagsName);
          return values;
        }
        return result;

      }
      catch (Exception e)
      {
         ReservationSlaveLog.Trace.TraceData(TraceEventType.Error, 0, e.Message); 
        throw;
      }
    }

    #region OpcHdaClient Support

    /// <summary>
    /// Query OPCHDAServer status
    /// </summary>
    /// <param name="projItemId">Projitem id. OPCHDAClientComponent </param>
    /// <param name="serverId">Server id. OPCHDAServerComponent</param>
    /// <param name="computerName">NetMachineName. OPCHDAServerComponent</param>
    /// <returns>true - project id, item id AND server id are equals, 
    /// false - otherwise </returns>
    public bool QueryOPCHDAServerStatus(Guid projItemId, Guid serverId, string computerName)
    {
      try
      {
        // Without a proxy this returns false, the same as a mismatch reported by the master.
        if (m_server != null)
        {
          HistoryValuesExchange historyValuesExchange =
          (HistoryValuesExchange)m_server.GetService(typeof(HistoryValuesExchange));

          bool result = historyValuesExchange.QueryOPCHDAServerStatus(projItemId, serverId, computerName);
          return result;
        }
        return false;
      }
      catch (Exception e)
      {
         ReservationSlaveLog.Trace.TraceData(TraceEventType.Error, 0, e.Message); 
        throw;
      }
    }

    public List<AttributeValue> QueryHistoryValues(Guid projectItemId, HistoryTagInfo historyTagInfo, DateTime startTime, DateTime endTime, int numberOfValues, bool bounds)
    {
      try
      {
        List<AttributeValue> result = new List<AttributeValue>();
        // The time range, value count and bounds flag are passed unchanged to the master's
        // HistoryValuesExchange.
        if (m_server != null)
        {
          HistoryValuesExchange historyValuesExchange =
                (HistoryValuesExchange)m_server.GetService(typeof(HistoryValuesExchange));

         List<AttributeValue> values = historyValuesExchange.GetHistoryValues(projectItemId,
            historyTagInfo, startTime, endTime, numberOfValues, bounds);

         return values;
        }
        return result;

      }
      catch (Exception e)
      {
         ReservationSlaveLog.Trace.TraceData(TraceEventType.Error, 0, e.Message); 
        throw;
      }
    }
    #endregion... OpcHdaClient Support.

    #region Input user data methods
    /// <summary>
    /// Get last input user change time.
    /// </summary>
    public void GetLastInputUserValuesChanges(Guid projItemId, out DateTime lastMasterChangeTime)
    {
      try
      {
        if (m_server != null)
        {
          InputUserValuesExchange inputUserValuesExchange =
            (InputUserValuesExchange)m_server.GetService(typeof(InputUserValuesExchange));
          // Unlike the tag and history queries, this method also tolerates a missing service on
          // the master.
          if (inputUserValuesExchange != null)
          {
            DateTime result;
            result = inputUserValuesExchange.GetLastInputUserValuesChanges(projItemId);

            lastMasterChangeTime = result;
            return;
          }
        }
        // With no proxy or service, the time is DateTime.MinValue, the earliest value a DateTime
        // can hold.
        lastMasterChangeTime = DateTime.MinValue;
      }
      catch (Exception e)
      {
         ReservationSlaveLog.Trace.TraceData(TraceEventType.Error, 0, e.Message); 
        throw;
      }
    }

    /// <summary>
    /// Get last input user change values.
    /// </summary>
    public void GetLastInputUserValues(Guid projItemId, DateTime lastMasterChangeTime, out List<InputUserValue> values)
    {
      try
      {
        if (m_server != null)
        {
          InputUserValuesExchange inputUserValuesExchange =
            (InputUserValuesExchange)m_server.GetService(typeof(InputUserValuesExchange));
          if (inputUserValuesExchange != null)
          {
            List<InputUserValue> result;
            result = inputUserValuesExchange.GetLastInputUserValues(projItemId, lastMasterChangeTime);
            values = result;
            return;
          }
        }
        // The result is null rather than an empty list when nothing could be queried.
        values = null;
      }
      catch (Exception e)
      {
         ReservationSlaveLog.Trace.TraceData(TraceEventType.Error, 0, e.Message); 
        throw;
      }
    }
    #endregion... Input user data methods.

    #region Acknowledgment consumer methods
    /// <summary>
    /// Get last acknowledgment values time.
    /// </summary>
    public void GetLastAckValuesChangesTime(Guid projItemId, out DateTime lastMasterChangeTime)
    {
      try
      {
        if (m_server != null)
        {
          AcknowledgmentValuesExchange ackValuesExchange =
            (AcknowledgmentValuesExchange)m_server.GetService(typeof(AcknowledgmentValuesExchange));
          // This follows the same pattern as the input-value pair: this call reads a change time,
          // and GetLastAckValues takes a time and returns the values.
          if (ackValuesExchange != null)
          {
            DateTime result;
            result = ackValuesExchange.GetLastAckValuesChanges(projItemId);
            lastMasterChangeTime = result;
            return;
          }
        }
        lastMasterChangeTime = DateTime.MinValue;
      }
      catch (Exception e)
      {
         ReservationSlaveLog.Trace.TraceData(TraceEventType.Error, 0, e.Message); 
        throw;
      }
    }

    /// <summary>
    /// Get last acknowledgment values.
    /// </summary>
    public void GetLastAckValues(Guid projItemId, DateTime lastMasterChangeTime, out List<AcknowledgmentValue> lastAckValues,
                                out List<AckConditionValue> lastAckConditionsValues)
    {
      try
      {
        if (m_server != null)
        {
          AcknowledgmentValuesExchange ackValuesExchange =
            (AcknowledgmentValuesExchange)m_server.GetService(typeof(AcknowledgmentValuesExchange));
          if (ackValuesExchange != null)
          {
            // The remote call fills both out lists directly.
            ackValuesExchange.GetLastAckValues(projItemId, lastMasterChangeTime, out lastAckValues, out lastAckConditionsValues);
            return;
          }
        }
        // Both outputs are null when no proxy or acknowledgment service is available.
        lastAckValues = null;
        lastAckConditionsValues = null;
      }
      catch (Exception e)
      {
         ReservationSlaveLog.Trace.TraceData(TraceEventType.Error, 0, e.Message); 
        throw;
      }
    }
    #endregion... Acknowledgment consumer methods.

    #region Alarm log com consumer methods

    /// <summary>
    /// Get last alarm log values time.
    /// </summary>
    public void GetLastAlarmLogChangesTime(Guid projItemId, out DateTime lastMasterChangeTime)
    {
      try
      {
        if (m_server != null)
        {
          AlarmLogValuesExchange alarmLogValuesExchange =
            (AlarmLogValuesExchange)m_server.GetService(typeof(AlarmLogValuesExchange));
          if (alarmLogValuesExchange != null)
          {
            DateTime result;
            result = alarmLogValuesExchange.GetLastAlarmLogValuesChanges(projItemId);
            lastMasterChangeTime = result;
            return;
          }
        }
        // DateTime.MinValue is returned when no proxy or alarm log service is available.
        lastMasterChangeTime = DateTime.MinValue;
      }
      catch (Exception e)
      {
         ReservationSlaveLog.Trace.TraceData(TraceEventType.Error, 0, e.Message); 
        throw;
      }
    }

    /// <summary>
    /// Get last alarm log values.
    /// </summary>
    public void GetLastAlarmLogValues(Guid projItemId, DateTime lastMasterChangeTime, out List<Ralvatix.Tools.Alarms.IAlarmLogItem> lastAlarmLogValues)
    {
      try
      {
        if (m_server != null)
        {
          AlarmLogValuesExchange alarmLogValuesExchange =
            (AlarmLogValuesExchange)m_server.GetService(typeof(AlarmLogValuesExchange));
          if (alarmLogValuesExchange != null)
          {          
            alarmLogValuesExchange.GetLastAlarmLogValues(projItemId, lastMasterChangeTime, out lastAlarmLogValues);
            return;
          }
        }
        // The result is null when nothing could be queried.
        lastAlarmLogValues = null;
      }
      catch (Exception e)
      {
         ReservationSlaveLog.Trace.TraceData(TraceEventType.Error, 0, e.Message); 
        throw;
      }
    }
    #endregion... Alarm log com consumer methods.

    #region Data source parameters consumer methods
    /// <summary>
    /// Get last data sources parameters values.
    /// </summary>
    public void GetLastDataSourcesParametersValues(Guid projItemId, DateTime lastMasterChangeTime, out List<DataSourcesParametersItem> lastDataSourcesParametersValues)
    {
      try
      {
        if (m_server != null)
        {
          DataSourcesParametersValuesExchange dataSourcesParametersValuesExchange =
            (DataSourcesParametersValuesExchange)m_server.GetService(typeof(DataSourcesParametersValuesExchange));
          if (dataSourcesParametersValuesExchange != null)
          {
            List<DataSourcesParametersItem> result;
            dataSourcesParametersValuesExchange.GetLastDataSourcesParametersValues(projItemId, lastMasterChangeTime, out result);
            lastDataSourcesParametersValues = result;
            return;
          }
        }
        // The result is null, not an empty list, when no proxy or data source service is
        // available.
        lastDataSourcesParametersValues = null;
      }
      catch (Exception e)
      {
         ReservationSlaveLog.Trace.TraceData(TraceEventType.Error, 0, e.Message); 
        throw;
      }
    }

    /// <summary>
    /// Get last data sources parameters values time.
    /// </summary>
    public void GetLastDataSourcesParametersChangesTime(Guid projItemId, out DateTime lastMasterChangeTime)
    {
      try
      {
        if (m_server != null)
        {
          DataSourcesParametersValuesExchange dataSourcesParametersValuesExchange =
            (DataSourcesParametersValuesExchange)m_server.GetService(typeof(DataSourcesParametersValuesExchange));
          if (dataSourcesParametersValuesExchange != null)
          {
            DateTime result;
            result = dataSourcesParametersValuesExchange.GetDataSourcesParametersValuesChanges(projItemId);
            lastMasterChangeTime = result;
            return;
          }
        }
        // DateTime.MinValue is returned when no proxy or data source service is available.
        lastMasterChangeTime = DateTime.MinValue;
      }
      catch (Exception e)
      {
         ReservationSlaveLog.Trace.TraceData(TraceEventType.Error, 0, e.Message); 
        throw;
      }
    }
    #endregion... Data source parameters consumer methods.
    #endregion... Operation.
  }
}

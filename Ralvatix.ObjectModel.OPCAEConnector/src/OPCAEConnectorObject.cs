namespace Ralvatix.ObjectModel.OPCAEConnector
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Diagnostics.CodeAnalysis;
  using System.Globalization;
  using System.Runtime.Serialization;
  using System.Security.Permissions;
  using System.Windows.Forms;
  using Ralvatix.Clients.OPCAEClient;
  using Ralvatix.Clients.OPCClient;
  using Ralvatix.ObjectModel;
  using Ralvatix.ObjectModel.OPCAEConnector.Design;
  using Ralvatix.ObjectModel.OPCAEConnector.Resources;
  using Ralvatix.ObjectModel.OPCAEConnector.TagManaging;
  using Ralvatix.ObjectModel.Trees;
  using Ralvatix.Tools;
  using Ralvatix.Tools.Collections;
  using Ralvatix.Tools.CustomSerialize;
  using Ralvatix.Tools.HostFramework;
  using Ralvatix.Tools.PropertyGridCustomize;
  using Ralvatix.Tools.UIBlocks;
  using Ralvatix.Tools.UndoServices;
  using Ralvatix.Tools.Utilities;

  /// <summary>
  /// Representation of OPCAEConnector object from object model.
  /// </summary>
  [Serializable]
  [ValidParent(typeof(TaggedObjectTree))]
  [ValidParent(typeof(TaggedObjectHolderTreeNode))]
  [LDisplayName("OPCAEConnectorObjectName")]
  internal class OPCAEConnectorObject : OPCAESubscription
  {
    /// <summary>
    /// Version of serialization.
    /// </summary>
    private const int Version = 1;

    /// <summary>
    /// Name of IsRefreshEnabled member.
    /// </summary>
    private const string IsRefreshEnabledProperty = "IsRefreshEnabled";

    /// <summary>
    /// Name of ServerID member.
    /// </summary>
    private const string ServerIdProperty = "ServerId";

    /// <summary>
    /// Name of ServerName member.
    /// </summary>
    private const string ServerNameProperty = "ServerName";

    /// <summary>
    /// Name of ServerDescription member.
    /// </summary>
    private const string ServerDescriptionProperty = "ServerDescription";

    /// <summary>
    /// Name of Computer member.
    /// </summary>
    private const string ComputerProperty = "Computer";

    /// <summary>
    /// Name of CheckServerPeriod member.
    /// </summary>
    private const string CheckServerPeriodProperty = "CheckServerPeriod";

    /// <summary>
    /// Name of AttemptsToReinitializeServer member.
    /// </summary>
    private const string AttemptsToReinitializeServerProperty = "AttemptsToReinitializeServer";

    /// <summary>
    /// Minimum value of CheckServerPeriod.
    /// </summary>
    internal const int MinCheckServerPeriod = 1000;

    /// <summary>
    /// Maximum value of CheckServerPeriod.
    /// </summary>
    internal const int MaxCheckServerPeriod = 1000000;

    /// <summary>
    /// Minimum value of AttemptsToReinitializeServer.
    /// </summary>
    internal const int MinAttemptsToReinitializeServer = 1;

    /// <summary>
    /// Maximum value of AttemptsToReinitializeServer.
    /// </summary>
    internal const int MaxAttemptsToReinitializeServer = 100;

    #region OPCSettings changes
    /// <summary>
    /// The stored name differs from the constant's name; handlers are keyed by this string, so it
    /// must match the key used wherever this change is raised.
    /// </summary>
    private const string IsOpenTagNamesChangeDialogProperty = "IsOpenTagNamesChangeDialogChanged";

    private const string TagNamesChangeSettingsProperty = "TagNamesChangeSettings";
    #endregion
    
    /// <summary>
    /// OPCAEServer ID.
    /// </summary>
    private Guid m_serverId = Guid.Empty;

    /// <summary>
    /// OPCAE Server program ID.
    /// </summary>
    private string m_serverName = string.Empty;

    /// <summary>
    /// Server description.
    /// </summary>
    private string m_serverDescription = string.Empty;

    /// <summary>
    /// Server computer.
    /// </summary>
    private string m_computerName = string.Empty;

    /// <summary>
    /// If event is false - client doesn't refresh subscription.
    /// </summary>
    private bool m_isRefreshEnabled = true;

    #region Silent mode support

    /// <summary>
    /// Client must check status of server every this time (msec), after connection is lost.
    /// </summary>
    private int m_checkServerPeriod = 1000;

    /// <summary>
    /// Client tries to reinitialize server a few seconds and informs this number with
    /// canceled ICS_Change request. If the client was not able to reinitialize the server
    /// for a few times, it informs automation server.
    /// </summary>
    private int m_attemptsToReinitializeServer = 3;

    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="OPCAEConnectorObject" /> class.
    /// </summary>
    /// <param name="name">Name of the object.</param>
    protected OPCAEConnectorObject(string name)
      : base(name)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="OPCAEConnectorObject" /> class.
    /// </summary>
    /// <param name="info">Serialized object info.</param>
    /// <param name="context">The structure that includes the source stream and the serialization options.</param>
    /// <exception cref="SerializationException">If serialized data is invalid.</exception>
    protected OPCAEConnectorObject(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
      // The base constructor has already read its own values from the same info before this check
      // runs.
      Constraints.CheckNotNull(info, "info");

      m_isRefreshEnabled = info.GetBoolean(IsRefreshEnabledProperty);

      // Values that may be absent from older saved data are read only when present; otherwise the
      // field defaults declared above remain, for example a check period of 1000 and three
      // reinitialization attempts.
      if (SerializationUtilities.IsValueExists(ServerIdProperty, info))
      {
        m_serverId = (Guid)info.GetValue(ServerIdProperty, typeof(Guid));
      }

      // Server name, computer and the refresh flag are read without an existence check, so data
      // lacking any of them fails to load.
      m_serverName = info.GetString(ServerNameProperty);

      if (SerializationUtilities.IsValueExists(ServerDescriptionProperty, info))
      {
        m_serverDescription = info.GetString(ServerDescriptionProperty);
      }

      m_computerName = info.GetString(ComputerProperty);

      if (SerializationUtilities.IsValueExists(CheckServerPeriodProperty, info))
      {
        m_checkServerPeriod = info.GetInt32(CheckServerPeriodProperty);
      }

      if (SerializationUtilities.IsValueExists(AttemptsToReinitializeServerProperty, info))
      {
        m_attemptsToReinitializeServer = info.GetInt32(AttemptsToReinitializeServerProperty);
      }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="OPCAEConnectorObject" /> class.
    /// </summary>
    /// <param name="deserializer">Deserializer to read data from.</param>
    /// <exception cref="SerializationException">If serialized data is invalid.</exception>
    protected OPCAEConnectorObject(ICustomDeserializer deserializer)
      : base(deserializer)
    {
      // The version is read first and must match before any field is read; the fields below must
      // be read in exactly the order Serialize writes them.
      Constraints.CheckVersion(deserializer.ReadInt32(), Version);

      m_isRefreshEnabled = deserializer.ReadBoolean();
      m_serverId = CustomSerializerHelper.ReadGuid(deserializer);
      m_serverName = deserializer.ReadString();
      m_serverDescription = deserializer.ReadString();
      m_computerName = deserializer.ReadString();
      m_checkServerPeriod = deserializer.ReadInt32();
      m_attemptsToReinitializeServer = deserializer.ReadInt32();
    }

    /// <summary>
    /// The event OPCAEConnectorObject.IsRefreshEnabled changed.
    /// </summary>
    public event PropertyChangedEventHandler IsRefreshEnabledChanged
    {
      add
      {
        // Handlers are stored in a shared map keyed by the property name, so the raise methods
        // below must use the same constant.
        PropertyChangedEventHandlerMap.AddHandler(IsRefreshEnabledProperty, value);
      }

      remove
      {
        PropertyChangedEventHandlerMap.RemoveHandler(
          PropertyChangedEventHandlerMap, IsRefreshEnabledProperty, value);
      }
    }

    /// <summary>
    /// The event OPCAEConnectorObject.IsOpenNameChangeDialog changed.
    /// </summary>
    public event PropertyChangedEventHandler IsOpenNameChangeDialogChanged
    {
      add
      {
        PropertyChangedEventHandlerMap.AddHandler(IsOpenTagNamesChangeDialogProperty, value);
      }

      remove
      {
        PropertyChangedEventHandlerMap.RemoveHandler(
          PropertyChangedEventHandlerMap,
          IsOpenTagNamesChangeDialogProperty,
          value);
      }
    }

    /// <summary>
    /// The event OPCAEConnectorObject.TagNamesChangeSettings changed.
    /// </summary>
    public event PropertyChangedEventHandler TagNamesChangeSettingsChanged
    {
      add
      {
        PropertyChangedEventHandlerMap.AddHandler(TagNamesChangeSettingsProperty, value);
      }

      remove
      {
        PropertyChangedEventHandlerMap.RemoveHandler(
          PropertyChangedEventHandlerMap, 
          TagNamesChangeSettingsProperty, 
          value);
      }
    }

    /// <summary>
    /// The event OPCAEConnectorObject.ServerID changed.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1119:MapEnumValuesToReturnStatements", Justification = "Nothing to do.")]
    public event PropertyChangedEventHandler ServerIdChanged
    {
      add
      {
        PropertyChangedEventHandlerMap.AddHandler(ServerIdProperty, value);
      }

      remove
      {
        PropertyChangedEventHandlerMap.RemoveHandler(
          PropertyChangedEventHandlerMap, ServerIdProperty, value);
      }
    }

    /// <summary>
    /// The event OPCAEConnectorObject.ServerName changed.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1119:MapEnumValuesToReturnStatements", Justification = "Nothing to do.")]
    public event PropertyChangedEventHandler ServerNameChanged
    {
      add
      {
        PropertyChangedEventHandlerMap.AddHandler(ServerNameProperty, value);
      }

      remove
      {
        PropertyChangedEventHandlerMap.RemoveHandler(
          PropertyChangedEventHandlerMap, ServerNameProperty, value);
      }
    }

    /// <summary>
    /// The event OPCAEConnectorObject.Computer changed.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1119:MapEnumValuesToReturnStatements", Justification = "Nothing to do.")]
    public event PropertyChangedEventHandler ComputerChanged
    {
      add
      {
        PropertyChangedEventHandlerMap.AddHandler(ComputerProperty, value);
      }

      remove
      {
        PropertyChangedEventHandlerMap.RemoveHandler(
          PropertyChangedEventHandlerMap, ComputerProperty, value);
      }
    }

    /// <summary>
    /// Gets or sets OPCAEServer ID.
    /// </summary>
    /// <value>OPCAEServer ID.</value>
    [LCategory("OPCAEConnector")]
    [LDisplayName("ServerId")]
    [LDescription("OPCAEConnectorServerId")]
    [SortIndex(4)]
    public Guid ServerId
    {
      get
      {
        return m_serverId;
      }

      set
      {
        // Every setter checks read-only first, so a read-only object throws even when the new
        // value equals the current one.
        Constraints.CheckNotIsReadOnly(IsReadOnly);

        // Assigning the current value records no undo step, raises no event and does not re-check
        // tags.
        if (m_serverId.Equals(value))
        {
          return;
        }

        // The old value is handed to the undo command so the change can be reversed; the
        // transaction may be null when undo is not recorded, and then the change is applied
        // without a commit.
        using (
          Transaction transaction =
            PropertyCommand<Guid>.CreateTransaction(
              UndoPolicy,
              string.Format(
                CultureInfo.InvariantCulture,
                Strings.OPCAEConnectorServerIdChanged,
                Name),
              this,
              ServerIdProperty,
              m_serverId))
        {
          m_serverId = value;
          // The change event is raised inside the transaction, before commit, so handlers already
          // see the new value.
          OnServerIdChanged();
          if (transaction != null)
          {
            transaction.Commit();
          }
        }

        // Tags are re-checked only for a change made directly by the user; while the undo manager
        // is replaying an undo or redo, the check is skipped so that restoring an old server ID
        // does not open the deletion dialog again.
        if (!UndoManager.Instance.IsInOperation)
        {
          // Update all tags
          CheckAllTags(this);
        }
      }
    }

    /// <summary>
    /// Gets or sets OPCAE Server program ID.
    /// </summary>
    /// <value>OPCAE Server program ID.</value>
    [LCategory("OPCAEConnector")]
    [LDisplayName("ServerName")]
    [LDescription("OPCAEConnectorServerName")]
    [SortIndex(3)]
    public string ServerName
    {
      get
      {
        return m_serverName;
      }

      set
      {
        Constraints.CheckNotIsReadOnly(IsReadOnly);
        // Null is rejected, so the string fields are never null and the Equals call below cannot
        // fail on the stored value.
        Constraints.CheckNotNull(value, ServerNameProperty);

        // The comparison is ordinal and case sensitive, so a change in letter case alone is
        // recorded as a change.
        if (m_serverName.Equals(value))
        {
          return;
        }

        using (
          Transaction transaction =
            PropertyCommand<string>.CreateTransaction(
              UndoPolicy,
              string.Format(
                CultureInfo.InvariantCulture,
                Strings.OPCAEConnectorServerNameChanged,
                Name),
              this,
              ServerNameProperty,
              m_serverName))
        {
          m_serverName = value;
          OnServerNameChanged();
          if (transaction != null)
          {
            transaction.Commit();
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets server description.
    /// </summary>
    /// <value>Server description.</value>
    [LCategory("OPCAEConnector")]
    [LDisplayName("ServerDescription")]
    [LDescription("OPCAEConnectorServerDescription")]
    [SortIndex(2)]
    public string ServerDescription
    {
      get
      {
        return m_serverDescription;
      }

      set
      {
        Constraints.CheckNotIsReadOnly(IsReadOnly);
        Constraints.CheckNotNull(value, ServerDescriptionProperty);

        if (m_serverDescription.Equals(value))
        {
          return;
        }

        using (
          Transaction transaction =
            PropertyCommand<string>.CreateTransaction(
              UndoPolicy,
              string.Format(
                CultureInfo.InvariantCulture,
                Strings.OPCAEConnectorServerDescriptionChanged,
                Name),
              this,
              ServerDescriptionProperty,
              m_serverDescription))
        {
          m_serverDescription = value;
          OnServerDescriptionChanged();
          if (transaction != null)
          {
            transaction.Commit();
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets server computer.
    /// </summary>
    /// <value>Server computer.</value>
    [LCategory("OPCAEConnector")]
    [LDisplayName("Computer")]
    [LDescription("OPCAEConnectorComputerName")]
    [SortIndex(7)]
    public string Computer
    {
      get
      {
        return m_computerName;
      }

      set
      {
        Constraints.CheckNotIsReadOnly(IsReadOnly);
        Constraints.CheckNotNull(value, ComputerProperty);

        if (m_computerName.Equals(value))
        {
          return;
        }

        using (
          Transaction transaction =
            PropertyCommand<string>.CreateTransaction(
              UndoPolicy,
              string.Format(
                CultureInfo.InvariantCulture,
                Strings.OPCAEConnectorComputerChanged,
                Name),
              this,
              ComputerProperty,
              m_computerName))
        {
          m_computerName = value;
          OnComputerChanged();
          if (transaction != null)
          {
            transaction.Commit();
          }
        }

        if (!UndoManager.Instance.IsInOperation)
        {
          // Update all tags
          CheckAllTags(this);
        }
      }
    }

    /// <summary>
    /// Gets or sets if event is false - client doesn't refresh subscription.
    /// </summary>
    /// <value>If true - client refreshes subscription.</value>
    [LCategory("OPCAEConnector")]
    [LDisplayName("IsRefreshEnabled")]
    [LDescription("OPCAEConnectorObjectIsRefreshEnabled")]
    [SortIndex(6)]
    public bool IsRefreshEnabled
    {
      get
      {
        return m_isRefreshEnabled;
      }

      set
      {
        Constraints.CheckNotIsReadOnly(IsReadOnly);

        if (m_isRefreshEnabled == value)
        {
          return;
        }

        using (Transaction transaction = PropertyCommand<bool>.CreateTransaction(
          UndoPolicy,
          StringUtilities.Format(
            Strings.OPCAEConnectorObjectIsRefreshEnabledChanged,
            Name),
          this,
          IsRefreshEnabledProperty,
          m_isRefreshEnabled))
        {
          m_isRefreshEnabled = value;
          OnIsRefreshEnabledChanged();
          if (transaction != null)
          {
            transaction.Commit();
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets client must check status of server every this time (msec), after connection is lost.
    /// </summary>
    /// <value>CheckServerPeriod.</value>
    [LCategory("OPCAEConnector")]
    [LDisplayName("CheckServerPeriod")]
    [LDescription("OPCAEConnectorCheckServerPeriod")]
    [SortIndex(5)]
    public int CheckServerPeriod
    {
      get
      {
        return m_checkServerPeriod;
      }

      set
      {
        Constraints.CheckNotIsReadOnly(IsReadOnly);
        // Values outside 1000 to 1000000 milliseconds are rejected before comparison, so an
        // out-of-range value throws even if nothing would change.
        Constraints.CheckBounds(
          value, MinCheckServerPeriod, MaxCheckServerPeriod, CheckServerPeriodProperty);

        if (m_checkServerPeriod == value)
        {
          return;
        }

        using (Transaction transaction = PropertyCommand<int>.CreateTransaction(
          UndoPolicy,
          string.Format(
            CultureInfo.InvariantCulture,
            Strings.OPCAEConnectorCheckServerPeriodChanged,
            Name),
          this,
          CheckServerPeriodProperty,
          m_checkServerPeriod))
        {
          m_checkServerPeriod = value;
          OnCheckServerPeriodChanged();
          if (transaction != null)
          {
            transaction.Commit();
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets client tries to reinitialize server a few seconds and informs this number with
    /// canceled ICS_Change request. If the client was not able to reinitialize the server
    /// for a few times, it informs automation server.
    /// </summary>
    /// <value>AttemptsToReinitializeServer.</value>
    [LCategory("OPCAEConnector")]
    [LDisplayName("AttemptsToReinitializeServer")]
    [LDescription("OPCAEConnectorAttemptsToReinitializeServer")]
    [SortIndex(1)]
    public int AttemptsToReinitializeServer
    {
      get
      {
        return m_attemptsToReinitializeServer;
      }

      set
      {
        Constraints.CheckNotIsReadOnly(IsReadOnly);
        // Only values from 1 to 100 are accepted, so at least one reinitialization attempt is
        // always configured.
        Constraints.CheckBounds(
          value,
          MinAttemptsToReinitializeServer,
          MaxAttemptsToReinitializeServer,
          AttemptsToReinitializeServerProperty);

        if (m_attemptsToReinitializeServer == value)
        {
          return;
        }

        using (Transaction transaction = PropertyCommand<int>.CreateTransaction(
          UndoPolicy,
          string.Format(
            CultureInfo.InvariantCulture,
            Strings.OPCAEConnectorAttemptsToReinitializeServerChanged,
            Name),
          this,
          AttemptsToReinitializeServerProperty,
          m_attemptsToReinitializeServer))
        {
          m_attemptsToReinitializeServer = value;
          OnAttemptsToReinitializeServerChanged();
          if (transaction != null)
          {
            transaction.Commit();
          }
        }
      }
    }
    #region Loading/saving methods

    /// <summary>
    /// Object loader.
    /// </summary>
    /// <param name="deserializer">Data accessor.</param>
    /// <returns>Read subscription object.</returns>
    public static object Load(ICustomDeserializer deserializer)
    {
      // Registered as the loader for the custom serializer; it returns a new object built by the
      // matching deserializing constructor.
      return new OPCAEConnectorObject(deserializer);
    }

    #endregion

    /// <summary>
    /// Allows create OPCAEConnectorObject.
    /// </summary>
    /// <param name="name">Name of object.</param>
    /// <param name="id">OPCAEServer ID.</param>
    /// <param name="programId">OPCAEServer program ID.</param>
    /// <param name="description">Server description string.</param>
    /// <param name="computer">Server computer name.</param>
    /// <returns>OPCAEConnectorObject.</returns>
    public static OPCAEConnectorObject Create(
      string name, Guid id, string programId, string description, string computer)
    {
      Constraints.CheckNotNull(name, "name");
      Constraints.CheckNotNull(programId, "programId");
      Constraints.CheckNotNull(description, "description");
      Constraints.CheckNotNull(computer, "computer");

      // Fields are assigned directly rather than through the properties, so no undo transaction is
      // recorded, no change events fire and no tag check runs during creation.
      var result = new OPCAEConnectorObject(name)
      {
        m_serverId = id,
        m_serverName = programId,
        m_serverDescription = description,
        m_computerName = computer
      };

      // Finish initialization process.
      result.AfterCreate();
      return result;
    }

    /// <summary>
    /// Called on creating appropriate runtime object.
    /// </summary>
    /// <param name="node"><see cref="TaggedObjectRuntime"/>'s node.</param>
    /// <returns>Created runtime object.</returns>
    public override TaggedObjectRuntime CreateRuntimeObject(TaggedObjectPrimaryTreeNode node)
    {
      // Each call creates a new runtime object bound to the given node.
      return new OPCAEConnectorRuntime(node);
    }

    /// <summary>
    /// Gets state of specified read only property.
    /// </summary>
    /// <param name="propertyName">Property for check. Should be property name of this class.</param>
    /// <returns>True if read only, false in another case.</returns>
    /// <exception cref="ArgumentException">If specified propertyName not found.</exception>
    public override bool GetPropertyReadOnlyState(string propertyName)
    {
      // Server ID, name and description are always reported read only, so they can be set only
      // through Create or from code; the computer and the other settings fall through to the base
      // rule.
      if (propertyName.Equals(ServerIdProperty))
      {
        return true;
      }

      if (propertyName.Equals(ServerNameProperty))
      {
        return true;
      }

      if (propertyName.Equals(ServerDescriptionProperty))
      {
        return true;
      }

      // The base implementation decides for every other property, including unknown names.
      return base.GetPropertyReadOnlyState(propertyName);
    }

    /// <summary>
    /// Checks all tags in one and ask user to decide about deleting invalid tags.
    /// </summary>
    /// <param name="connector">OPCAEConnector to check tags for.</param>
    public static void CheckAllTags(OPCAEConnectorObject connector)
    {
      // Without a user interface no one can answer the dialog, so the check is skipped entirely
      // and invalid sources are left in place.
      if (!HostConfiguration.Instance.IsUIEnabled)
      {
        return;
      }

      // The server is created from the stored ID and computer, so a change to either of them is
      // what this check validates; it is disposed when the check ends.
      using (var server = OPCAEServer.Create(connector.ServerId, connector.Computer))
      {
        string[] opcSources = connector.GetOPCSourcesNames();
        var tags = new List<KeyValuePair<string, KeyValuePair<int, string>>>(opcSources.Length);
        for (int i = 0; i < opcSources.Length; ++i)
        {
          try
          {
            // Check server
            server.QueryConditionNames(opcSources[i]);
          }
          catch (Exception error)
          {
            // This default code is kept only when the failure does not wrap a COMException;
            // otherwise the COM error code replaces it.
            int errorCode = 15;
            // Only the inner exception is examined, so a COMException thrown directly rather than
            // wrapped keeps the default code.
            var resultError = error.InnerException as System.Runtime.InteropServices.COMException;
            if (resultError != null)
            {
              errorCode = resultError.ErrorCode;
            }

            // Each entry pairs the source name with its error code and the full exception text,
            // which the dialog shows to the user.
            tags.Add(
              new KeyValuePair<string, KeyValuePair<int, string>>(
                opcSources[i],
                new KeyValuePair<int, string>(errorCode, error.ToString())));
          }
        }

        // With no failed sources no dialog is shown and nothing is removed.
        if (tags.Count != 0)
        {
          using (QuestionToDeleteInvalidTagsDialog dialog = new QuestionToDeleteInvalidTagsDialog(tags))
          {
            if (dialog.ShowDialog() == DialogResult.OK)
            {
              object operation = null;
              // A transaction sequence is opened only when the undo policy can record it, so the
              // operation passed to commit or rollback below may be null.
              if (connector.UndoPolicy.CanUndo())
              {
                operation = connector.UndoPolicy.BeginTransactionSequence(
                  string.Format(
                    CultureInfo.CurrentUICulture, Strings.OPCAEConnectorUpdateTags, connector.Name));
              }

              try
              {
                using (new LongProcessUI(1, Strings.RemoveOldTags))
                {
                  // One dialog answer removes every failed source; the user cannot keep some of
                  // them.
                  foreach (KeyValuePair<string, KeyValuePair<int, string>> tagName in tags)
                  {
                    // The progress display shows the name of the source currently being removed.
                    LongProcessUI.DoStep(tagName.Key);
                    foreach (var item in connector.TagDescriptors)
                    {
                      var descriptor = item as OPCAETagDescriptor;
                      if (descriptor != null && descriptor.OPCName.Equals(tagName.Key))
                      {
                        connector.TagDescriptors.Remove(descriptor);
                        // The break is required because the descriptor collection has just been
                        // modified and its enumeration cannot continue; only the first descriptor
                        // with a matching OPC name is removed for each failed source.
                        break;
                      }
                    }
                  }
                }
              }
              catch
              {
                // Any failure while removing descriptors rolls back the removals already made in
                // this sequence, so the connector never keeps only part of the user's choice; the
                // exception is then rethrown.
                connector.UndoPolicy.RollbackTransactionSequence(operation);
                throw;
              }

              // The commit happens outside the try block, so an exception thrown by the commit is
              // not followed by a rollback.
              connector.UndoPolicy.CommitTransactionSequence(operation);
            }

            // The method returns after the dialog closes whatever the user chose; declining leaves
            // every source in place.
            return;
          }
        }
      }
    }

    #region Serialization members

    /// <summary>
    /// Gets all object data that needed for serialization.
    /// </summary>
    /// <param name="info">Serialized object info.</param>
    /// <param name="context">The structure that includes the source stream and the serialization options.</param>
    [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      Constraints.CheckNotNull(info, "info");

      base.GetObjectData(info, context);

      // Every field is written here, including the optional ones, so data saved by this code
      // always passes the existence checks in the deserializing constructor.
      info.AddValue(ServerIdProperty, m_serverId);
      info.AddValue(ServerNameProperty, m_serverName);
      info.AddValue(ServerDescriptionProperty, m_serverDescription);
      info.AddValue(ComputerProperty, m_computerName);
      info.AddValue(IsRefreshEnabledProperty, m_isRefreshEnabled);
      info.AddValue(CheckServerPeriodProperty, m_checkServerPeriod);
      info.AddValue(AttemptsToReinitializeServerProperty, m_attemptsToReinitializeServer);
    }

    /// <summary>
    /// Supports object serialization process.
    /// </summary>
    /// <param name="serializer">Serializer that performs writing.</param>
    public override void Serialize(ICustomSerializer serializer)
    {
      base.Serialize(serializer);

      // The version is written after the base data and before this class's fields, matching the
      // order the custom-deserializing constructor reads them.
      serializer.Write(Version);

      // This order must stay identical to the reads in the custom-deserializing constructor;
      // inserting or reordering a field breaks loading of saved projects unless the version
      // changes too.
      serializer.Write(m_isRefreshEnabled);
      CustomSerializerHelper.WriteGuid(serializer, m_serverId);
      serializer.Write(m_serverName);
      serializer.Write(m_serverDescription);
      serializer.Write(m_computerName);
      serializer.Write(m_checkServerPeriod);
      serializer.Write(m_attemptsToReinitializeServer);
    }
    #endregion

    /// <summary>
    /// Called on project item changed.
    /// </summary>
    protected override void OnProjectItemChanged()
    {
      base.OnProjectItemChanged();

      // With no project item there is nothing to update the descriptors against, so the loop is
      // skipped.
      if (ProjectItem != null)
      {
        // In case of LOAD action - it is not set in OPCSubscription.Load.
        foreach (Ralvatix.ObjectModel.TagManaging.TagDescriptor descriptor in TagDescriptors)
        {
          Utilities.UpdateTagDescriptorTypeAfterProjectItemChanged(descriptor, ProjectItem);
        }
      }
    }

    /// <summary>
    /// Called when ServerID is changed.
    /// </summary>
    [SuppressMessage(
      "Microsoft.Design",
      "CA1031:DoNotCatchGeneralExceptionTypes",
      Justification = "All exceptions have same behaviour.")]
    [SuppressMessage(
      "Microsoft.Design",
      "CA1004:GenericMethodsShouldProvideTypeParameter",
      Justification = "Compatible with helper class.")]
    private void OnServerIdChanged()
    {
      // Every change marks the object dirty so the project knows it has to be saved; the event is
      // raised only when a handler is registered.
      IsDirty = true;

      if (PropertyChangedEventHandlerMap.CanInvoke(PropertyChangedEventHandlerMap, ServerIdProperty))
      {
        PropertyChangedEventHandlerMap.InvokeHandler(
          PropertyChangedEventHandlerMap, ServerIdProperty, this, new PropertyChangedEventArgs(ServerIdProperty));
      }
    }

    /// <summary>
    /// Called when ServerName is changed.
    /// </summary>
    [SuppressMessage(
      "Microsoft.Design",
      "CA1031:DoNotCatchGeneralExceptionTypes",
      Justification = "All exceptions have same behaviour.")]
    [SuppressMessage(
      "Microsoft.Design",
      "CA1004:GenericMethodsShouldProvideTypeParameter",
      Justification = "Compatible with helper class.")]
    private void OnServerNameChanged()
    {
      IsDirty = true;

      if (PropertyChangedEventHandlerMap.CanInvoke(PropertyChangedEventHandlerMap, ServerNameProperty))
      {
        PropertyChangedEventHandlerMap.InvokeHandler(
          PropertyChangedEventHandlerMap, ServerNameProperty, this, new PropertyChangedEventArgs(ServerNameProperty));
      }
    }

    /// <summary>
    /// Called when ServerDescription is changed.
    /// </summary>
    [SuppressMessage(
      "Microsoft.Design",
      "CA1004:GenericMethodsShouldProvideTypeParameter",
      Justification = "Compatible with helper class.")]
    private void OnServerDescriptionChanged()
    {
      IsDirty = true;

      if (PropertyChangedEventHandlerMap.CanInvoke(PropertyChangedEventHandlerMap, ServerDescriptionProperty))
      {
        PropertyChangedEventHandlerMap.InvokeHandler(
          PropertyChangedEventHandlerMap,
          ServerDescriptionProperty,
          this,
          new PropertyChangedEventArgs(ServerDescriptionProperty));
      }
    }

    /// <summary>
    /// Called when Computer is changed.
    /// </summary>
    [SuppressMessage(
      "Microsoft.Design",
      "CA1031:DoNotCatchGeneralExceptionTypes",
      Justification = "All exceptions have same behaviour.")]
    [SuppressMessage(
      "Microsoft.Design",
      "CA1004:GenericMethodsShouldProvideTypeParameter",
      Justification = "Compatible with helper class.")]
    private void OnComputerChanged()
    {
      IsDirty = true;

      if (PropertyChangedEventHandlerMap.CanInvoke(PropertyChangedEventHandlerMap, ComputerProperty))
      {
        PropertyChangedEventHandlerMap.InvokeHandler(
          PropertyChangedEventHandlerMap, ComputerProperty, this, new PropertyChangedEventArgs(ComputerProperty));
      }
    }

    /// <summary>
    /// Called when IsRefreshEnabled is changed.
    /// </summary>
    [SuppressMessage(
      "Microsoft.Design",
      "CA1031:DoNotCatchGeneralExceptionTypes",
      Justification = "All exceptions have same behaviour.")]
    [SuppressMessage(
      "Microsoft.Design",
      "CA1004:GenericMethodsShouldProvideTypeParameter",
      Justification = "Compatible with helper class.")]
    private void OnIsRefreshEnabledChanged()
    {
      IsDirty = true;

      if (PropertyChangedEventHandlerMap.CanInvoke(PropertyChangedEventHandlerMap, IsRefreshEnabledProperty))
      {
        PropertyChangedEventHandlerMap.InvokeHandler(
          PropertyChangedEventHandlerMap,
          IsRefreshEnabledProperty,
          this,
          new PropertyChangedEventArgs(IsRefreshEnabledProperty));
      }
    }

    /// <summary>
    /// Called when CheckServerPeriod is changed.
    /// </summary>
    [SuppressMessage(
      "Microsoft.Design",
      "CA1031:DoNotCatchGeneralExceptionTypes",
      Justification = "All exceptions have same behaviour.")]
    [SuppressMessage(
      "Microsoft.Design",
      "CA1004:GenericMethodsShouldProvideTypeParameter",
      Justification = "Compatible with helper class.")]
    private void OnCheckServerPeriodChanged()
    {
      IsDirty = true;

      if (PropertyChangedEventHandlerMap.CanInvoke(PropertyChangedEventHandlerMap, CheckServerPeriodProperty))
      {
        PropertyChangedEventHandlerMap.InvokeHandler(
          PropertyChangedEventHandlerMap,
          CheckServerPeriodProperty,
          this,
          new PropertyChangedEventArgs(CheckServerPeriodProperty));
      }
    }

    /// <summary>
    /// Called when AttemptsToReinitializeServer is changed.
    /// </summary>
    [SuppressMessage(
      "Microsoft.Design",
      "CA1031:DoNotCatchGeneralExceptionTypes",
      Justification = "All exceptions have same behaviour.")]
    [SuppressMessage(
      "Microsoft.Design",
      "CA1004:GenericMethodsShouldProvideTypeParameter",
      Justification = "Compatible with helper class.")]
    private void OnAttemptsToReinitializeServerChanged()
    {
      IsDirty = true;

      if (PropertyChangedEventHandlerMap.CanInvoke(
        PropertyChangedEventHandlerMap, AttemptsToReinitializeServerProperty))
      {
        PropertyChangedEventHandlerMap.InvokeHandler(
          PropertyChangedEventHandlerMap,
          AttemptsToReinitializeServerProperty,
          this,
          new PropertyChangedEventArgs(AttemptsToReinitializeServerProperty));
      }
    }
  }
}

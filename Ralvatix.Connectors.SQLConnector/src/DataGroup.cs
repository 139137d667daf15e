/*
 * Represents one data group of an SQL connector. It keeps a select command and an update command,
 * each with its text, command type and parameter list. It builds a DbDataAdapter from the owning
 * connector's data provider and connection string, and it turns the rows of the select result into
 * tags. Edits go through IEditableObject: BeginEdit takes a snapshot, and EndEdit checks the
 * parameters against those the provider finds, then rebuilds the tags; a failure restores the
 * snapshot. The four browsable setters wrap each change in an undo transaction and raise a change
 * event. The object persists through both a SerializationInfo pair and a versioned custom stream.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Ralvatix.Connectors.SQLConnector.DataAccess;
using Ralvatix.Connectors.SQLConnector.Resources;
using Ralvatix.ObjectModel.SQLConnector.TypeConverters;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Connectors.SQLConnector
{
    /// <summary>
    /// Serializable together with a SerializationInfo constructor and GetObjectData, so both sides
    /// must use the same keys.
    /// </summary>
    [Serializable]
    public class DataGroup : TaggedObject, IEditableObject, IDataTableProvider
    {
        #region Constants

        /// <summary>
        /// Written right after the base data in Serialize and checked by Constraints.CheckVersion
        /// when the custom stream is read back.
        /// </summary>
        private const int Version = 1;
        /// <summary>
        /// Bounds used by the PoolingPeriod setter; the field starts at 250, inside this range.
        /// </summary>
        public const int MinPoolingPeriod = 0;
        public const int MaxPoolingPeriod = 100000;

        /// <summary>
        /// Row tags are named this template followed by the row index, so the third row becomes the
        /// template text followed by "2".
        /// </summary>
        public static readonly string TagNameTemplate = Strings.Tag + "# ";
        public static readonly string SystemTagName = "System";
        /// <summary>
        /// These attribute names are the keys of the attribute descriptors that CreateSystemTag
        /// puts on the system tag type.
        /// </summary>
        public static readonly string ConnectionStringAttributeName = "ConnectionString";
        public static readonly string IsRefreshEnabledAttributeName = "IsRefreshEnabled";
        public static readonly string SelectCommandTextAttributeName = "SelectCommandText";
        public static readonly string UpdateCommandTextAttributeName = "UpdateCommandText";
        public static readonly string PoolingPeriodAttributeName = "PoolingPeriod";
        public static readonly string SelectErrorAttributeName = "SelecteError";
        public static readonly string UpdateErrorAttributeName = "UpdateError";
        public static readonly string RowCountAttributeName = "RowCount";
        public static readonly string ColumnCountAttributeName = "ColumnCount";
        /// <summary>
        /// Property names used as undo command targets, as BeginEdit backup keys, as serialization
        /// keys and in GetPropertyReadOnlyState.
        /// </summary>
        public const string ConnectionStringProperty = "ConnectionString";
        public const string InsertCommandTextProperty = "InsertCommandText";
        public const string DeleteCommandTextProperty = "DeleteCommandText";
        public const string SelectCommandTextProperty = "SelectCommandText";
        public const string UpdateCommandTextProperty = "UpdateCommandText";
        public const string PoolingPeriodProperty = "PoolingPeriod";
        public const string DataFlowDirectionProperty = "DataFlowDirection";

        #endregion

        #region Fields

        /// <summary>
        /// Identity of this group: read back when deserialized, replaced in CloneWithContext, and
        /// used as the library name of the row tag type in AddNewDataGroupTagDescriptors.
        /// </summary>
        private Guid m_id = Guid.NewGuid();
        private int m_poolingPeriod = 250;
        private string m_selectCommandText = string.Empty;
        private string m_updateCommandText = string.Empty;
        private CommandType m_selectCommandType = CommandType.Text;
        private CommandType m_updateCommandType = CommandType.Text;
        /// <summary>
        /// True between BeginEdit and EndEdit or CancelEdit; while set, further BeginEdit calls
        /// keep the first snapshot.
        /// </summary>
        private bool m_isEdited;
        /// <summary>
        /// Snapshot taken by BeginEdit. It holds the same parameter List instances as the fields,
        /// so changes made to those lists in place are not reverted by CancelEdit.
        /// </summary>
        private IDictionary m_backupData;
        /// <summary>
        /// May be null; CreateAdapter and GetUserParameters both treat null as no parameters.
        /// </summary>
        private List<IDataParameter> m_selectCommandParameters;
        private List<IDataParameter> m_updateCommandParameters;
        /// <summary>
        /// Also the value used when serialized data has no DataFlowDirection entry.
        /// </summary>
        private DataFlowDirection m_dataFlowDirection = DataFlowDirection.ReadAndWrite;
        /// <summary>
        /// Set by the connector constructor or by OnProjectItemChanged, and cleared by
        /// CloneWithContext. CreateAdapter, GetAutoParameters, CheckParameters and ReBuildTags
        /// dereference it, so it must be set before they run.
        /// </summary>
        private SQLConnector m_connector;

        #endregion

        #region Events

        [Browsable(false)]
        public event EventHandler SelectCommandTextChanged;
        [Browsable(false)]
        public event EventHandler UpdateCommandTextChanged;
        [Browsable(false)]
        public event EventHandler PoolingPeriodChanged;
        [Browsable(false)]
        public event EventHandler DataFlowDirectionChanged;

        #endregion

        #region Initialization

        /// <summary>
        /// Leaves the connector unset; it is filled in later by OnProjectItemChanged.
        /// </summary>
        protected DataGroup()
        {
        }

        protected DataGroup(SQLConnector connector)
            : this()
        {
            m_connector = connector;
        }

        /// <summary>
        /// ID and DataFlowDirection are optional, falling back to a new Guid and ReadAndWrite. The
        /// other keys are read unconditionally, so SerializationInfo throws if any of them is
        /// absent.
        /// </summary>
        protected DataGroup(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            if (info == null) throw new ArgumentNullException("info", Strings.ArgumentNull);

            if (SerializationUtilities.IsValueExists("ID", info))
                m_id = ((Guid)(info.GetValue("ID", typeof(Guid))));
            else
                m_id = Guid.NewGuid();
            m_poolingPeriod = info.GetInt32(PoolingPeriodProperty);
            m_selectCommandText = info.GetString("SelectCommand");
            m_updateCommandText = info.GetString("UpdateCommand");
            m_selectCommandType = (CommandType)(info.GetValue("SelectCommandType", typeof(CommandType)));
            m_updateCommandType = (CommandType)(info.GetValue("UpdateCommandType", typeof(CommandType)));
            m_selectCommandParameters = (List<IDataParameter>)info.GetValue("SelectCommandParameters", typeof(List<IDataParameter>));
            m_updateCommandParameters = (List<IDataParameter>)info.GetValue("UpdateCommandParameters", typeof(List<IDataParameter>));
            if (SerializationUtilities.IsValueExists(DataFlowDirectionProperty, info))
                m_dataFlowDirection = (DataFlowDirection)(info.GetValue(DataFlowDirectionProperty, typeof(DataFlowDirection)));
            else
                m_dataFlowDirection = DataFlowDirection.ReadAndWrite;
        }

        /// <summary>
        /// Reads in exactly the order Serialize writes: version, pooling period, id, select text,
        /// type and parameters, update text, type and parameters, direction. The connector is not
        /// restored here.
        /// </summary>
        DataGroup(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            int version = deserializer.ReadInt32();
            Constraints.CheckVersion(version, Version);
            m_poolingPeriod = deserializer.ReadInt32();
            m_id = CustomSerializerHelper.ReadGuid(deserializer);
            m_selectCommandText = deserializer.ReadString();
            m_selectCommandType = (CommandType)(deserializer.ReadInt32());
            m_selectCommandParameters = (List<IDataParameter>)CustomSerializerHelper.ReadWithBinaryFormatter(deserializer);
            m_updateCommandText = deserializer.ReadString();
            m_updateCommandType = (CommandType)(deserializer.ReadInt32());
            m_updateCommandParameters = (List<IDataParameter>)CustomSerializerHelper.ReadWithBinaryFormatter(deserializer);
            m_dataFlowDirection = (DataFlowDirection)(deserializer.ReadInt32());
        }

        #endregion

        #region Properties

        /// <summary>
        /// Runs a fresh query on each read, through a new adapter that is disposed afterwards. The
        /// getter is synchronized on this instance, so concurrent reads of the same group queue up.
        /// Errors are traced as warnings and rethrown unchanged.
        /// </summary>
        [Browsable(false)]
        public DataTable DataTable
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                DataTable dataTable = new DataTable(Name);
                try
                {
                    using (DbDataAdapter adapter = CreateAdapter())
                        adapter.Fill(dataTable);
                }
                catch (Exception ex)
                {
                    Trace.TraceData(TraceEventType.Warning, 0, ex);
                    throw;
                }
                return dataTable;
            }
        }

        /// <summary>
        /// Localized designer metadata; the strings are resource keys that LDescription and
        /// LDisplayName translate on first read.
        /// </summary>
        [LDescription("SelectCommandTextDescription")]
        [LDisplayName("SelectCommandText")]
        [LCategory("Basic")]
        public string SelectCommandText
        {
            get { return m_selectCommandText; }
            // The read-only and null checks come before any undo transaction is opened, so a
            // rejected value leaves nothing to roll back.
            set
            {
                if (IsReadOnly) throw new InvalidOperationException(Strings.NotSupported_ReadOnly);
                if (value == null) throw new ArgumentNullException(SelectCommandTextProperty, Strings.ArgumentNull);

                object undoBuilder = null;
                // The undo command records the old text. When undo is not possible the builder
                // stays null and is still passed to rollback and commit.
                if (UndoPolicy.CanUndo())
                    undoBuilder = UndoPolicy.BeginTransaction(new SimpleUndoCommand(string.Format(Strings.Query_changed, Strings.SelectCommandText), this, DataGroup.SelectCommandTextProperty, m_selectCommandText));
                try
                {
                    m_selectCommandText = value;
                    IsDirty = true;
                    OnSelectCommandTextChanged();
                }
                catch
                {
                    UndoPolicy.RollbackTransaction(undoBuilder);
                    throw;
                }
                // Commit runs only when the assignment and the change event succeeded; an
                // exception from a handler rolls the transaction back and propagates.
                UndoPolicy.CommitTransaction(undoBuilder);
            }
        }

        [LDisplayName("UpdateCommandText")]
        [LDescription("UpdateCommandTextDescription")]
        [LCategory("Basic")]
        public string UpdateCommandText
        {
            get { return m_updateCommandText; }
            // Same sequence as SelectCommandText: checks, undo transaction holding the old text,
            // assignment, dirty flag, event, then commit.
            set
            {
                if (IsReadOnly) throw new InvalidOperationException(Strings.NotSupported_ReadOnly);
                if (value == null) throw new ArgumentNullException(UpdateCommandTextProperty, Strings.ArgumentNull);

                object undoBuilder = null;
                if (UndoPolicy.CanUndo())
                    undoBuilder = UndoPolicy.BeginTransaction(new SimpleUndoCommand(string.Format(Strings.Query_changed, Strings.UpdateCommandText), this, DataGroup.UpdateCommandTextProperty, m_updateCommandText));
                try
                {
                    m_updateCommandText = value;
                    IsDirty = true;
                    OnUpdateCommandTextChanged();
                }
                catch
                {
                    UndoPolicy.RollbackTransaction(undoBuilder);
                    throw;
                }
                UndoPolicy.CommitTransaction(undoBuilder);
            }
        }

        [Browsable(true)]
        [LDescription("PoolingPeriodDescription")]
        [LDisplayName("PoolingPeriod")]
        [LCategory("Basic")]
        public int PoolingPeriod
        {
            get { return m_poolingPeriod; }
            // Unlike the text setters, this one has no IsReadOnly check.
            set
            {
                // Out-of-range values throw in design mode and are clamped otherwise, so -5
                // becomes 0 and 200000 becomes 100000.
                if ((value < 0) || (value > MaxPoolingPeriod))
                {
                    if (IsDesignMode)
                        throw new ArgumentOutOfRangeException(Strings.PoolingPeriod, string.Format(Strings.ArgumentOutOfRange, Strings.PoolingPeriod, value, MinPoolingPeriod, MaxPoolingPeriod));
                    else
                        value = (value < 0) ? MinPoolingPeriod : MaxPoolingPeriod;
                }
                object undoBuilder = null;
                if (UndoPolicy.CanUndo())
                    undoBuilder = UndoPolicy.BeginTransaction(new SimpleUndoCommand(Strings.PoolingPeriod_changed, this, DataGroup.PoolingPeriodProperty, m_poolingPeriod));
                try
                {
                    // The old value is kept so it can be handed to OnPoolingPeriodChanged after
                    // the field changes.
                    int oldPoolingPeriod = m_poolingPeriod;
                    m_poolingPeriod = value;
                    IsDirty = true;
                    OnPoolingPeriodChanged(oldPoolingPeriod);
                }
                catch
                {
                    UndoPolicy.RollbackTransaction(undoBuilder);
                    throw;
                }
                UndoPolicy.CommitTransaction(undoBuilder);
            }
        }


        [LCategory("Basic")]
        [LDescription("DataFlowDirectionDescription")]
        [Browsable(true)]
        [LDisplayName("DataFlowDirection")]
        public DataFlowDirection DataFlowDirection
        {
            get { return m_dataFlowDirection; }
            // Any enum value is accepted, including undefined numbers; the change is wrapped in
            // undo like the other browsable properties.
            set
            {
                if (IsReadOnly) throw new InvalidOperationException(Strings.NotSupported_ReadOnly);

                object undoBuilder = null;
                if (UndoPolicy.CanUndo())
                    undoBuilder = UndoPolicy.BeginTransaction(new SimpleUndoCommand(string.Format(Strings.Query_changed, Strings.DataFlowDirection), this, DataGroup.DataFlowDirectionProperty, m_dataFlowDirection));
                try
                {
                    m_dataFlowDirection = value;
                    IsDirty = true;
                    OnDataFlowDirectionChanged();
                }
                catch
                {
                    UndoPolicy.RollbackTransaction(undoBuilder);
                    throw;
                }
                UndoPolicy.CommitTransaction(undoBuilder);
            }
        }

        /// <summary>
        /// Hidden from the property grid, and set without undo, dirty flag or change event, unlike
        /// the text properties.
        /// </summary>
        [Browsable(false)]
        [TypeConverter(typeof(CommandTypeTypeConverter))]
        public CommandType UpdateCommandType
        {
            get { return m_updateCommandType; }
            set { m_updateCommandType = value; }
        }

        [Browsable(false)]
        [TypeConverter(typeof(CommandTypeTypeConverter))]
        public CommandType SelectCommandType
        {
            get { return m_selectCommandType; }
            set { m_selectCommandType = value; }
        }

        /// <summary>
        /// Exposes the stored list itself. Replacing it neither marks the group dirty nor raises an
        /// event, and the lists are checked only at EndEdit.
        /// </summary>
        [Browsable(false)]
        public List<IDataParameter> SelectCommandParameters
        {
            get { return m_selectCommandParameters; }
            set { m_selectCommandParameters = value; }
        }

        [Browsable(false)]
        public List<IDataParameter> UpdateCommandParameters
        {
            get { return m_updateCommandParameters; }
            set { m_updateCommandParameters = value; }
        }

        /// <summary>
        /// Shares the connector's trace source, so the warnings traced by DataTable go to the same
        /// listeners as the connector's.
        /// </summary>
        [Browsable(false)]
        public static TraceSource Trace
        {
            get { return SQLConnector.Trace; }
        }

        [Browsable(false)]
        public SQLConnector Connector
        {
            get { return m_connector; }
        }

        /// <summary>
        /// Returns true for every data group.
        /// </summary>
        [Browsable(false)]
        public bool IsRefreshEnabled
        {
            get { return true; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Registered as this type's factory delegate so the custom loader can rebuild instances
        /// through the private constructor.
        /// </summary>
        public static object Load(ICustomDeserializer deserializer)
        {
            return new DataGroup(deserializer);
        }

        /// <summary>
        /// AfterCreate runs once the connector is set, so its base logic sees a fully constructed
        /// group.
        /// </summary>
        public static DataGroup Create(SQLConnector connector)
        {
            DataGroup dataGroup = new DataGroup(connector);
            dataGroup.AfterCreate();
            return dataGroup;
        }

        /// <summary>
        /// The copy starts with no subscribers on these four events, so listeners of the original
        /// are not notified of changes to the copy.
        /// </summary>
        public override object Clone()
        {
            DataGroup res = (DataGroup)base.Clone();
            res.SelectCommandTextChanged = null;
            res.UpdateCommandTextChanged = null;
            res.PoolingPeriodChanged = null;
            res.DataFlowDirectionChanged = null;
            return res;
        }

        public override TaggedObjectRuntime CreateRuntimeObject(Ralvatix.ObjectModel.Trees.TaggedObjectPrimaryTreeNode node)
        {
            return new DataGroupRuntime(node);
        }

        /// <summary>
        /// Both commands share one connection that is created here but not opened.
        /// DbDataAdapter.Fill opens a closed connection and closes it again afterwards. The caller
        /// owns the returned adapter and must dispose it.
        /// </summary>
        public DbDataAdapter CreateAdapter()
        {
            DataProviderBase dataProvider = m_connector.DataProvider;
            DbDataAdapter adapter = dataProvider.CreateDataAdapter();

            IDbConnection connection = dataProvider.CreateConnection();
            connection.ConnectionString = m_connector.ConnectionString;

            DbCommand selectCommand = (DbCommand)dataProvider.CreateCommand(connection);
            selectCommand.CommandText = m_selectCommandText;
            selectCommand.CommandType = m_selectCommandType;
            // The stored parameters are reproduced on each new command rather than attached, so
            // one list can serve any number of adapters.
            if (m_selectCommandParameters != null && m_selectCommandParameters.Count != 0)
                FillCommandParametersList(selectCommand, m_selectCommandParameters);
            adapter.SelectCommand = selectCommand;

            DbCommand updateCommand = (DbCommand)dataProvider.CreateCommand(connection);
            updateCommand.CommandText = m_updateCommandText;
            updateCommand.CommandType = m_updateCommandType;
            if (m_updateCommandParameters != null && m_updateCommandParameters.Count != 0)
                FillCommandParametersList(updateCommand, m_updateCommandParameters);
            adapter.UpdateCommand = updateCommand;

            return adapter;
        }

        /// <summary>
        /// A copy gets a new id, which gives it its own row tag type in the library. It also gets
        /// no connector, which OnProjectItemChanged sets again once the copy is placed, and no open
        /// edit.
        /// </summary>
        protected override TaggedObject CloneWithContext(CloneContext context)
        {
            DataGroup res = (DataGroup)base.CloneWithContext(context);
            res.m_id = Guid.NewGuid();
            res.m_isEdited = false;
            res.m_connector = null;
            res.m_backupData = null;
            return res;
        }

        /// <summary>
        /// Reports the connection string and the four command texts as read-only whatever the base
        /// decides; all other names go to the base. The setters still enforce IsReadOnly
        /// separately.
        /// </summary>
        public override bool GetPropertyReadOnlyState(string propertyName)
        {
            if (propertyName.Equals(ConnectionStringProperty)
                || propertyName.Equals(SelectCommandTextProperty)
                || propertyName.Equals(UpdateCommandTextProperty)
                || propertyName.Equals(DeleteCommandTextProperty)
                || propertyName.Equals(InsertCommandTextProperty)
                )
                return true;
            else
                return base.GetPropertyReadOnlyState(propertyName);
        }

        /// <summary>
        /// Keys must match those read by the SerializationInfo constructor; the select and update
        /// texts are stored as "SelectCommand" and "UpdateCommand".
        /// </summary>
        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue(PoolingPeriodProperty, m_poolingPeriod);
            info.AddValue("ID", m_id);
            info.AddValue("SelectCommand", m_selectCommandText);
            info.AddValue("SelectCommandType", m_selectCommandType);
            info.AddValue("SelectCommandParameters", m_selectCommandParameters);
            info.AddValue("UpdateCommand", m_updateCommandText);
            info.AddValue("UpdateCommandType", m_updateCommandType);
            info.AddValue("UpdateCommandParameters", m_updateCommandParameters);
            info.AddValue(DataFlowDirectionProperty, m_dataFlowDirection);
        }

        /// <summary>
        /// Order must match the custom deserializing constructor field for field. The parameter
        /// lists go through a binary formatter, while enums are written as ints.
        /// </summary>
        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);
            serializer.Write(Version);
            serializer.Write(m_poolingPeriod);
            CustomSerializerHelper.WriteGuid(serializer, m_id);
            serializer.Write(m_selectCommandText);
            serializer.Write((int)m_selectCommandType);
            CustomSerializerHelper.WriteWithBinaryFormatter(serializer, m_selectCommandParameters);
            serializer.Write(m_updateCommandText);
            serializer.Write((int)m_updateCommandType);
            CustomSerializerHelper.WriteWithBinaryFormatter(serializer, m_updateCommandParameters);
            serializer.Write((int)m_dataFlowDirection);
        }

        #endregion

        #region IEditableObject Members

        /// <summary>
        /// The snapshot includes Name, so a rename made during the edit can be reverted by
        /// CancelEdit.
        /// </summary>
        public void BeginEdit()
        {
            if (m_isEdited == false)
            {
                m_backupData = new Hashtable();
                m_backupData[SelectCommandTextProperty] = m_selectCommandText;
                m_backupData["SelectCommandParameters"] = m_selectCommandParameters;
                m_backupData[UpdateCommandTextProperty] = m_updateCommandText;
                m_backupData["UpdateCommandParameters"] = m_updateCommandParameters;
                m_backupData[PoolingPeriodProperty] = m_poolingPeriod;
                m_backupData["Name"] = Name;
                m_backupData[DataFlowDirectionProperty] = m_dataFlowDirection;
                m_isEdited = true;
            }
        }

        /// <summary>
        /// Parameters are checked first, so a mismatch throws before any tags are touched. On any
        /// failure the snapshot is restored and a new edit opens on the restored values, so the
        /// caller stays in edit mode and can retry; the exception still propagates.
        /// </summary>
        public void EndEdit()
        {
            if (m_isEdited == true)
            {
                try
                {
                    CheckParameters();
                    ReBuildTags();
                    m_backupData = null;
                    m_isEdited = false;
                }
                catch
                {
                    ((IEditableObject)this).CancelEdit();

                    BeginEdit();
                    throw;
                }
            }
        }

        private static List<string> GetUserParameters(CommandType commandType, IEnumerable<IDataParameter> dataParameters)
        {
            List<string> list = new List<string>();
            foreach (IDataParameter parameter in dataParameters ?? new IDataParameter[0])
            {
                string p = string.Empty;
                // When data parameters count is not equal with parameters count in text,
                // that will be treated as error.
                if (commandType == CommandType.StoredProcedure)
                    p = parameter.Direction.ToString() + parameter.DbType;
                list.Add(parameter.ParameterName + p);
            }
            return list;
        }

        /// <summary>
        /// Text commands are parsed by the provider without touching the database. Stored
        /// procedures open a real connection and let the provider derive the parameters, formatted
        /// like GetUserParameters. Any other command type yields an empty list.
        /// </summary>
        private List<string> GetAutoParameters(CommandType commandType, string text)
        {
            List<string> list = new List<string>();

            DataProviderBase provider = m_connector.DataProvider;
            if (commandType == CommandType.Text)
                list = provider.GetParameters(text);
            else if (commandType == CommandType.StoredProcedure)
            {
                using (IDbConnection connection = provider.CreateConnection())
                {
                    connection.ConnectionString = m_connector.ConnectionString;
                    using (DbCommand command = (DbCommand)provider.CreateCommand(connection))
                    {
                        command.CommandText = text;
                        command.CommandType = commandType;
                        if (command.Connection.State != ConnectionState.Open) command.Connection.Open();
                        if (command.Connection.State == ConnectionState.Open)
                        {
                            provider.DeriveParameters(command);
                            foreach (DbParameter parameter in command.Parameters)
                                list.Add(parameter.ParameterName + parameter.Direction + parameter.DbType);
                            command.Connection.Close();
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// A count mismatch fails for both parameter styles. Names are compared only for Named
        /// providers, so Positioned providers are checked by count alone.
        /// </summary>
        private static void CompareLists(bool write, ProviderParametersType parametersType, string text, ICollection<string> userParameters, ICollection<string> autoParameters)
        {
            if (userParameters.Count != autoParameters.Count)
                throw new SQLConnectorException(
                    string.Format(Strings.QueryParametersError,
                    (write) ? Strings.Writing : Strings.Reading,
                    Strings.Count,
                    "(" + userParameters.Count + " <> " + autoParameters.Count + ")",
                    text)
                    );
            if (parametersType == ProviderParametersType.Named)
            {
                // Each user key only needs to appear somewhere in the other list, so user
                // ["@a","@a"] against derived ["@a","@b"] passes.
                foreach (string parameter in userParameters)
                {
                    if (autoParameters.Contains(parameter) == false)
                        throw new SQLConnectorException(
                            string.Format(Strings.QueryParametersError,
                            (write) ? Strings.Writing : Strings.Reading,
                            Strings.Names,
                            Strings.Different,
                            text)
                            );
                }
            }
        }

        /// <summary>
        /// TableDirect commands are skipped. The select command is checked before the update
        /// command, so a select mismatch is the one reported when both differ.
        /// </summary>
        private void CheckParameters()
        {
            if (SelectCommandType != CommandType.TableDirect)
                CompareLists(false, m_connector.DataProvider.ParametersType, SelectCommandText,
                    GetUserParameters(SelectCommandType, SelectCommandParameters), GetAutoParameters(SelectCommandType, SelectCommandText));
            if (UpdateCommandType != CommandType.TableDirect)
                CompareLists(true, m_connector.DataProvider.ParametersType, UpdateCommandText,
                    GetUserParameters(UpdateCommandType, UpdateCommandParameters), GetAutoParameters(UpdateCommandType, UpdateCommandText));
        }

        /// <summary>
        /// Restores the fields directly, with no undo records and no change events, then clears the
        /// dirty flag. Name is restored only if it changed and the saved name is not empty.
        /// </summary>
        public void CancelEdit()
        {
            if (m_isEdited == true && m_backupData != null)
            {
                this.m_selectCommandText = (string)m_backupData[SelectCommandTextProperty];
                this.m_selectCommandParameters = (List<IDataParameter>)m_backupData["SelectCommandParameters"];
                this.m_updateCommandText = (string)m_backupData[UpdateCommandTextProperty];
                this.m_updateCommandParameters = (List<IDataParameter>)m_backupData["UpdateCommandParameters"];
                this.m_poolingPeriod = (int)m_backupData[PoolingPeriodProperty];
                string oldName = (string)m_backupData["Name"];
                if (!Name.Equals(oldName) && !string.IsNullOrEmpty(oldName)) Name = oldName;
                this.m_dataFlowDirection = (DataFlowDirection)m_backupData[DataFlowDirectionProperty];
                m_backupData = null;
                m_isEdited = false;
                IsDirty = false;
            }
        }

        #endregion

        #region Virtuals

        /// <summary>
        /// Once the group is placed in a project, its connector is taken from the stored object of
        /// its owner's owner tree node. A group without a system tag gets one; otherwise the types
        /// of its existing tags are updated for the new project item.
        /// </summary>
        protected override void OnProjectItemChanged()
        {
            base.OnProjectItemChanged();
            if (ProjectItem != null)
            {
                m_connector = (SQLConnector)((ITaggedObjectTreeNode)Owner.Owner).StoredObject;

                bool createSystemTag = true;
                foreach (TagDescriptor tagDescriptor in TagDescriptors)
                {
                    if (tagDescriptor is SQLSystemTagDescriptor)
                    {
                        createSystemTag = false;
                        break;
                    }
                }

                if (createSystemTag == true)
                    CreateSystemTag();
                else
                    foreach (TagDescriptor tagDescriptor in TagDescriptors)
                        Utilities.UpdateTagDescriptorTypeAfterProjectItemChanged(tagDescriptor, ProjectItem);
            }
        }

        protected virtual void OnSelectCommandTextChanged()
        {
            if (SelectCommandTextChanged != null) SelectCommandTextChanged(this, EventArgs.Empty);
        }

        protected virtual void OnUpdateCommandTextChanged()
        {
            if (UpdateCommandTextChanged != null) UpdateCommandTextChanged(this, EventArgs.Empty);
        }

        protected virtual void OnPoolingPeriodChanged(int oldPoolingPeriod)
        {
            if (PoolingPeriodChanged != null) PoolingPeriodChanged(this, EventArgs.Empty);
        }

        protected virtual void OnDataFlowDirectionChanged()
        {
            if (DataFlowDirectionChanged != null) DataFlowDirectionChanged(this, EventArgs.Empty);
        }

        #endregion

        #region Internal Services

        /// <summary>
        /// Builds the system tag type with nine attributes: connection string, both command texts,
        /// both errors, row and column counts, pooling period and refresh flag. When a project item
        /// is found, the type is first ensured in the library under this type's full name with dots
        /// turned to underscores.
        /// </summary>
        void CreateSystemTag()
        {
            TagDescriptorType typeDescriptor = new TagDescriptorType();
            typeDescriptor.AttributeDescriptors.Add(new AttributeDescriptor(ConnectionStringAttributeName, Strings.ConnectionStringAttributeName, AttributeValue.TypeCode.String));
            typeDescriptor.AttributeDescriptors.Add(new AttributeDescriptor(SelectCommandTextAttributeName, Strings.SelectCommandTextAttributeName, AttributeValue.TypeCode.String));
            typeDescriptor.AttributeDescriptors.Add(new AttributeDescriptor(UpdateCommandTextAttributeName, Strings.UpdateCommandTextAttributeName, AttributeValue.TypeCode.String));
            typeDescriptor.AttributeDescriptors.Add(new AttributeDescriptor(SelectErrorAttributeName, Strings.SelectErrorAttributeName, AttributeValue.TypeCode.String));
            typeDescriptor.AttributeDescriptors.Add(new AttributeDescriptor(UpdateErrorAttributeName, Strings.UpdateErrorAttributeName, AttributeValue.TypeCode.String));
            typeDescriptor.AttributeDescriptors.Add(new AttributeDescriptor(RowCountAttributeName, Strings.RowCountAttributeName, AttributeValue.TypeCode.Int32));
            typeDescriptor.AttributeDescriptors.Add(new AttributeDescriptor(ColumnCountAttributeName, Strings.ColumnCountAttributeName, AttributeValue.TypeCode.Int32));
            typeDescriptor.AttributeDescriptors.Add(new AttributeDescriptor(PoolingPeriodAttributeName, Strings.PoolingPeriodAttributeName, AttributeValue.TypeCode.Int32));
            typeDescriptor.AttributeDescriptors.Add(new AttributeDescriptor(IsRefreshEnabledAttributeName, Strings.IsRefreshEnabledAttributeName, AttributeValue.TypeCode.Boolean));
            IProjectItem projectItem = ProjectItem ?? ((Connector != null) ? Connector.ProjectItem : null);
            if (projectItem != null)
                typeDescriptor = Utilities.EnsureTagDescriptorTypeExistsInLib(projectItem, typeDescriptor, this.GetType().FullName.Replace('.', '_'), false);
            // Undo is switched off so inserting the system tag is not recorded, and the finally
            // block turns it back on even if the insert throws.
            if (Connector != null) Connector.UndoPolicy.DisableUndo();
            try
            {
                typeDescriptor = Utilities.EnsureTagDescriptorTypeExistsInLib(ProjectItem, typeDescriptor);
                // Inserted at index 0, so the system tag stays ahead of the row tags that
                // AddNewDataGroupTagDescriptors appends.
                TagDescriptors.Insert(0, new SQLSystemTagDescriptor(SystemTagName, typeDescriptor));
            }
            finally
            {
                if (Connector != null) Connector.UndoPolicy.EnableUndo();
            }
        }

        /// <summary>
        /// Creates provider-specific parameters through the command itself and copies six
        /// properties from each stored parameter, so the stored parameters can be of any
        /// IDataParameter type.
        /// </summary>
        static void FillCommandParametersList(IDbCommand command, IList commandParameters)
        {
            foreach (IDataParameter oldParameter in commandParameters)
            {
                IDataParameter parameter = command.CreateParameter();
                parameter.ParameterName = oldParameter.ParameterName;
                parameter.Direction = oldParameter.Direction;
                parameter.DbType = oldParameter.DbType;
                parameter.SourceVersion = oldParameter.SourceVersion;
                parameter.SourceColumn = oldParameter.SourceColumn;
                parameter.Value = oldParameter.Value;
                command.Parameters.Add(parameter);
            }
        }

        /// <summary>
        /// The query runs before the undo sequence opens, so a failing select leaves the tags
        /// unchanged. Removal and re-creation then share one undo sequence that is rolled back as a
        /// whole on error.
        /// </summary>
        void ReBuildTags()
        {
            using (DataTable dataTable = new DataTable(Name))
            using (DbDataAdapter adapter = CreateAdapter())
            {
                adapter.Fill(dataTable);
                object undoBuilder = null;
                if (m_connector.UndoPolicy.CanUndo())
                    undoBuilder = m_connector.UndoPolicy.BeginTransactionSequence(StringUtilities.Format(Strings.SQLConnectorUpdateTags, Name));
                try
                {
                    // Progress total is three steps per row plus one per existing tag, for example
                    // 10 rows and 4 tags give 34.
                    using (new LongProcessUI(dataTable.Rows.Count * 3 + TagDescriptors.Count, StringUtilities.Format(Strings.ApplyDataToConnector, Name)))
                    {
                        // Remove all current data group tags.
                        RemoveAllDataGroupTagDescriptors();

                        // Create new tags.
                        AddNewDataGroupTagDescriptors(dataTable);
                    }
                }
                catch
                {
                    m_connector.UndoPolicy.RollbackTransactionSequence(undoBuilder);
                    throw;
                }
                m_connector.UndoPolicy.CommitTransactionSequence(undoBuilder);
            }
        }

        /// <summary>
        /// Each pass rescans the collection and removes the last SQLTagDescriptor found, avoiding
        /// removal during enumeration; three row tags take four passes, the last finding none.
        /// </summary>
        void RemoveAllDataGroupTagDescriptors()
        {
            while (true)
            {
                TagDescriptor tagDescriptor = null;
                foreach (TagDescriptor tag in TagDescriptors)
                    if (tag is SQLTagDescriptor)
                        tagDescriptor = tag;
                if (tagDescriptor == null)
                    break;
                TagDescriptors.Remove(tagDescriptor);
                LongProcessUI.DoStep(tagDescriptor.Name);
            }

            // One progress step is reported for each tag that remains, such as the system tag.
            foreach (TagDescriptor item in TagDescriptors)
            {
                LongProcessUI.DoStep( item.Name);
            }
        }

        /// <summary>
        /// Builds one attribute per result column. Dots become underscores, the name is made unique
        /// among the attributes already added, and then adjusted by CreateNameWithRequireLength;
        /// the original column name is kept as the display text.
        /// </summary>
        void AddNewDataGroupTagDescriptors(DataTable dataTable)
        {
            TagDescriptorType typeDescriptor = new TagDescriptorType();
            foreach (DataColumn column in dataTable.Columns)
            {
                string attributeName = Ralvatix.Tools.Utilities.ArrayUtilities.CreateUniqueName(typeDescriptor.AttributeDescriptors, column.ColumnName.Replace('.', '_'));
                typeDescriptor.AttributeDescriptors.Add(
                    new AttributeDescriptor(ObjectModel.Utilities.CreateNameWithRequireLength(attributeName), column.ColumnName, AttributeValue.GetValueTypeAsTypeCode(column.DataType)));
            }
            // The type is stored in the library under this group's id, so each group keeps its own
            // row tag type.
            typeDescriptor = ObjectModel.Utilities.EnsureTagDescriptorTypeExistsInLib(Connector.ProjectItem, typeDescriptor, m_id.ToString(), true);
            {

                List<TagDescriptor> list = new List<TagDescriptor>();
                // One tag is created per row, named by its index; this method assigns no row
                // values to the tags.
                for (int i = 0; i < dataTable.Rows.Count; i++)
                {
                    {
                        TagDescriptor tagDescriptor = new SQLTagDescriptor(DataGroup.TagNameTemplate + i, typeDescriptor);
                        list.Add(tagDescriptor);
                        LongProcessUI.DoStep(tagDescriptor.Name);
                    }
                }
                TagDescriptors.AddRange(list, false);
            }
        }

        #endregion
    }
}

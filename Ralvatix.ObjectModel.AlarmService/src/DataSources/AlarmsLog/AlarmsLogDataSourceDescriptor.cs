/*
 * Describes an alarm-log data source: a list of chosen column names, a start and end time, and
 * optional names of parameters for those two times, from which it builds a DataTable schema. The
 * column names are kept twice: _namesOfColumnsList is the stored list that is serialized and
 * deep-cloned, and Initialize wraps it in an ExtendedCollection whose change event marks the
 * descriptor dirty. The time and parameter setters run inside undo transactions, set IsDirty and
 * raise property-changed events. QuerySchema caches its table until a full refresh is asked for or
 * the descriptor is dirty. The deserializing constructor leaves the wrapper unset, so Load or
 * OnDeserialization must call Initialize before NameOfColumns is used.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using Ralvatix.ObjectModel.AlarmService.AlarmLog;
using Ralvatix.ObjectModel.AlarmService.Helpers;
using Ralvatix.ObjectModel.AlarmService.Resources;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.AlarmService.DataSources.AlarmsLog
{
    [Serializable]
    public class AlarmsLogDataSourceDescriptor : DataSourceDescriptor
    {
        /// <summary>
        /// Format version: Serialize writes it right after the base data, and the deserializing
        /// constructor reads it back at that same position before any field of this class.
        /// </summary>
        private const int Version = 1;
        private object _owner;
        /// <summary>
        /// Schema cached by QuerySchema; Clone clears it so a copy builds its own table.
        /// </summary>
        private DataTable _dataTable;
        /// <summary>
        /// Backing list of column names: this is what Serialize writes and Clone deep-copies, while
        /// m_namesOfColumns is the wrapper Initialize creates over it.
        /// </summary>
        private List<string> _namesOfColumnsList;
        /// <summary>
        /// Null until Initialize runs; its ItemsChanged handler sets IsDirty so the next
        /// QuerySchema call rebuilds the table.
        /// </summary>
        private ExtendedCollection<string> m_namesOfColumns;
        private DateTime m_startDateTime;
        private DateTime m_endDateTime;
        private string m_endTimeParameter;
        private string m_startTimeParameter;

        public AlarmsLogDataSourceDescriptor(string name, object owner)
            : this(name, owner, false)
        {              
        }

        public AlarmsLogDataSourceDescriptor(string name, object owner, bool isReadOnly)
            : base(name, isReadOnly)
        {
            // The base constructor has already received the name by the time this check runs.
            Constraints.CheckNotNullOrEmpty(name, "name");
            Owner = owner;

            // Both times start at the current UTC time; because they go through the setters, each
            // assignment also sets IsDirty and raises a property-changed event.
            StartDateTime = DateTime.UtcNow;
            EndDateTime = DateTime.UtcNow;

            StartTimeParameter = string.Empty;
            EndTimeParameter = string.Empty;

            // The list must exist before Initialize wraps it.
            _namesOfColumnsList = new List<string>();

            Initialize();
        }

        [Browsable(false)]
        public ExtendedCollection<string> NameOfColumns
        {
            get { return m_namesOfColumns; }
        }

        [LCategory("General")]
        [LDisplayName("EventsDataSourceStartDateTime")]
        [LDescription("EventsDataSourceStartDateTimeDescription")]
        public DateTime StartDateTime
        {
            get { return m_startDateTime; }
            set
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);
                // Returning early on an equal value avoids an undo entry and a dirty flag; the two
                // parameter-name setters have no such check.
                if (m_startDateTime == value) return;

                // The old value is passed before the field is overwritten so the undo command can
                // restore it; CreateTransaction may return null, which is why Commit is guarded.
                using (var transaction = PropertyCommand<DateTime>.CreateTransaction(UndoPolicy, Strings.EventsDataSourceStartDateTimeChanged, this, "StartDateTime", m_startDateTime))
                {
                    m_startDateTime = value;
                    IsDirty = true;
                    OnPropertyChanged("StartDateTime");

                    if (transaction != null)
                        transaction.Commit();
                }
            }
        }

        [LCategory("General")]
        [LDisplayName("EventsDataSourceEndDateTime")]
        [LDescription("EventsDataSourceEndDateTimeDescription")]
        public DateTime EndDateTime
        {
            get { return m_endDateTime; }
            set
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);
                if (m_endDateTime == value) return;

                using (var transaction = PropertyCommand<DateTime>.CreateTransaction(UndoPolicy, Strings.EventsDataSourceEndDateTimeChanged, this, "EndDateTime", m_endDateTime))
                {
                    m_endDateTime = value;
                    IsDirty = true;
                    OnPropertyChanged("EndDateTime");

                    if (transaction != null)
                        transaction.Commit();
                }
            }
        }

        [Browsable(false)]
        public string EndTimeParameter
        {
            get { return m_endTimeParameter; }
            set
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);

                // Even assigning the same name again opens a transaction and marks the descriptor
                // dirty; null is stored as an empty string, which GetExplotableParameters treats
                // as no parameter.
                using (var transaction = PropertyCommand<string>.CreateTransaction(UndoPolicy,
                    StringUtilities.Format(Strings.EventsReportEndTimeParamDataSourceChanged, Name),
                    this, "EndTimeParameter", m_endTimeParameter))
                {
                    m_endTimeParameter = value ?? string.Empty;
                    IsDirty = true;
                    OnPropertyChanged("EndTimeParameter");

                    if (transaction != null)
                        transaction.Commit();
                }
            }
        }

        [Browsable(false)]
        public string StartTimeParameter
        {
            get { return m_startTimeParameter; }
            set
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);

                using (var transaction = PropertyCommand<string>.CreateTransaction(UndoPolicy,
                    StringUtilities.Format(Strings.EventsReportStartTimeParamDataSourceChanged, Name),
                    this, "StartTimeParameter", m_startTimeParameter))
                {
                    m_startTimeParameter = value ?? string.Empty;
                    IsDirty = true;
                    OnPropertyChanged("StartTimeParameter");

                    if (transaction != null)
                        transaction.Commit();
                }
            }
        }

        /// <summary>
        /// Returns the same wrapper as NameOfColumns, for derived classes.
        /// </summary>
        protected ExtendedCollection<string> ColumnsNames
        {
            get { return m_namesOfColumns; }
        }

        #region ISerializable & ICustomSerializable Members

        /// <summary>
        /// Reads fields in exactly the order Serialize writes them, assigning fields directly so no
        /// transaction, dirty flag or event is produced; m_namesOfColumns stays null until
        /// OnDeserialization calls Initialize.
        /// </summary>
        public AlarmsLogDataSourceDescriptor(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            Constraints.CheckVersion(deserializer.ReadInt32(), Version);
            _namesOfColumnsList = new List<string>(CustomSerializerHelper.ReadStrings(deserializer));
            m_startDateTime = deserializer.ReadDateTime();
            m_endDateTime = deserializer.ReadDateTime();
            m_startTimeParameter = deserializer.ReadString();
            m_endTimeParameter = deserializer.ReadString();
        }

        /// <summary>
        /// Any change to this order must be matched in the deserializing constructor and in
        /// Version.
        /// </summary>
        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);
            serializer.Write(Version);
            CustomSerializerHelper.WriteStrings(serializer, _namesOfColumnsList.ToArray());
            serializer.Write(m_startDateTime);
            serializer.Write(m_endDateTime);
            serializer.Write(m_startTimeParameter);
            serializer.Write(m_endTimeParameter);
        }

        #endregion

        public sealed override object Owner
        {
            get { return _owner; }
            set { _owner = value; }
        }

        public override DataSource CreateDataSource(IDataSourcesAndParametersRuntimeProvider dataRuntimeProvider)
        {
            return new AlarmsLogDataSource(this, dataRuntimeProvider);
        }

        /// <summary>
        /// Adds each time parameter name that is set to the base list; for example
        /// StartTimeParameter "From" and an empty EndTimeParameter give the base names plus "From".
        /// A name used for both times appears twice.
        /// </summary>
        public override string[] GetExplotableParameters()
        {
            var list = new List<string>(base.GetExplotableParameters());
            if (!string.IsNullOrEmpty(m_startTimeParameter))
                list.Add(m_startTimeParameter);
            if (!string.IsNullOrEmpty(m_endTimeParameter))
                list.Add(m_endTimeParameter);
            return list.ToArray();
        }

        /// <summary>
        /// Rebuilds when there is no cached table, on fullRefresh, or while IsDirty; since IsDirty
        /// is not cleared here, every call rebuilds while the descriptor stays dirty.
        /// </summary>
        protected override DataTable QuerySchema(Tools.Parameters.ParameterValuesCollection parameters, bool fullRefresh)
        {
            if (_dataTable == null || fullRefresh || IsDirty)
            {
                _dataTable = new DataTable(TableName);

                foreach (string name in m_namesOfColumns)
                {
                    Type fieldType;
                    // Names the helper does not recognise are skipped, so the table can have fewer
                    // columns than NameOfColumns; Caption keeps the name as given while ColumnName
                    // comes from GetCLSColumnName.
                    if (AlarmLogItemColumnTypeHelper.TryGetAlarmLogItemFiledsType(name, out fieldType))
                    {
                        var column = new DataColumn()
                        {
                            Caption = name,
                            ColumnName = AlarmLogItemColumnTypeHelper.GetCLSColumnName(name),
                            DataType = fieldType,
                        };

                        if (fieldType == typeof(DateTime))
                        {
                            // DateTime columns are marked UTC, in line with the UTC start and end
                            // times.
                            column.DateTimeMode = DataSetDateTime.Utc;
                        }
                        _dataTable.Columns.Add(column);
                    }
                }
            }

            return _dataTable;
        }

        public override string GetInfoExportToExcel()
        {
            // Produces the table name and then one column name per line, each followed by a
            // newline; a table "T" with columns A and B gives "T", "A", "B" on three lines.
            DataTable dt = QuerySchema();
            StringBuilder sb = new StringBuilder();
            sb.Append(dt.TableName);
            sb.Append(Environment.NewLine);
            for (int i = 0; i < dt.Columns.Count; i++)
            {
                sb.Append(dt.Columns[i].ColumnName);
                sb.Append(Environment.NewLine);
            }
            return sb.ToString();
        }

        public override void AcceptVisitor(Visitor visitor)
        {
            visitor.Visit(this, null);
        }

        #region ICloneable Members

        /// <summary>
        /// Rebuilds the column wrapper over the deserialized list before the base handling runs.
        /// </summary>
        public override void OnDeserialization(object sender)
        {
            Initialize();
            base.OnDeserialization(sender);
        }

        public override object Clone()
        {
            // The copy loses its owner and cached table, and gets a deep copy of the column list;
            // Initialize then wraps that new list, so edits to the copy's columns mark the copy
            // dirty and leave the original's list alone.
            var clone = ((AlarmsLogDataSourceDescriptor)base.Clone());
            clone._owner = null;
            clone._dataTable = null;
            clone._namesOfColumnsList = ArrayUtilities.DeepClone(_namesOfColumnsList);
            clone.Initialize();
            return clone;
        }

        #endregion

        /// <summary>
        /// Keeps the time parameter references in step with a renamed parameter; assignment goes
        /// through the setters, so each match also records an undo step.
        /// </summary>
        protected override void OnParameterNameChanged(string oldName, string newName)
        {
            base.OnParameterNameChanged(oldName, newName);

            if (EndTimeParameter == oldName)
                EndTimeParameter = newName;

            if (StartTimeParameter == oldName)
                StartTimeParameter = newName;
        }

        /// <summary>
        /// Construction alone leaves the column wrapper unset; OnDeserialization finishes the
        /// object.
        /// </summary>
        public static AlarmsLogDataSourceDescriptor Load(ICustomDeserializer deserializer)
        {
            var source = new AlarmsLogDataSourceDescriptor(deserializer);
            source.OnDeserialization(null);
            return source;
        }

        private void Initialize()
        {
            m_namesOfColumns = new ExtendedCollection<string>(_namesOfColumnsList);
            m_namesOfColumns.ItemsChanged += (c, e) => IsDirty = true;
        }
    }
}

/*
 * Describes an active-alarms data source by the field names chosen as its columns. The names live
 * in a plain list that Serialize writes after a version number. Initialize wraps that list in an
 * ExtendedCollection whose changes mark the descriptor dirty. QuerySchema turns the names into a
 * cached DataTable layout and rebuilds it when the descriptor is dirty or a full refresh is asked
 * for. Load has to follow the deserializing constructor with OnDeserialization, because only
 * Initialize creates the names collection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using Ralvatix.ObjectModel.AlarmService.AlarmLog;
using Ralvatix.ObjectModel.AlarmService.Helpers;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.AlarmService.DataSources.ActiveAlarms
{
    /// <summary>
    /// Active-alarms source settings: the chosen alarm fields.
    /// </summary>
    [Serializable]
    public class ActiveAlarmDataSourceDescriptor : DataSourceDescriptor
    {
        private const int Version = 1;
        private object m_owner;
        /// <summary>
        /// Cached column layout, rebuilt by QuerySchema when it is null, when fullRefresh is set or
        /// when IsDirty is set. Clone clears it.
        /// </summary>
        private DataTable m_dataTable;
        /// <summary>
        /// Serialize writes this list. The collection below is created from it in Initialize and is
        /// what editors change.
        /// </summary>
        private List<string> m_namesOfColumnsList;
        private ExtendedCollection<string> m_namesOfColumns;

        public ActiveAlarmDataSourceDescriptor(string name, object owner)
            : this(name, owner, false)
        {
        }

        public ActiveAlarmDataSourceDescriptor(string name, object owner, bool isReadOnly)
            : base(name, isReadOnly)
        {
            // Only this constructor rejects a null or empty name; the deserializing constructor
            // does not check.
            Constraints.CheckNotNullOrEmpty(name, "name");
            Owner = owner;
            m_namesOfColumnsList = new List<string>();
            Initialize();
        }

        /// <summary>
        /// Owner is not stored, so it stays null here, and m_namesOfColumns stays null until
        /// OnDeserialization runs Initialize.
        /// </summary>
        public ActiveAlarmDataSourceDescriptor(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            Constraints.CheckVersion(deserializer.ReadInt32(), Version);
            m_namesOfColumnsList = new List<string>(CustomSerializerHelper.ReadStrings(deserializer));
        }

        [Browsable(false)]
        public ExtendedCollection<string> NameOfColumns
        {
            get { return m_namesOfColumns; }
        }

        public sealed override object Owner
        {
            get { return m_owner; }
            set { m_owner = value; }
        }

        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);
            serializer.Write(Version);
            CustomSerializerHelper.WriteStrings(serializer, m_namesOfColumnsList.ToArray());
        }

        public override DataSource CreateDataSource(IDataSourcesAndParametersRuntimeProvider dataRuntimeProvider)
        {
            return new ActiveAlarmDataSource(this, dataRuntimeProvider);
        }

        /// <summary>
        /// Names that AlarmLogItemColumnTypeHelper does not know are skipped. For example, the
        /// names {known, unknown} give a one-column table. Caption keeps the display name for
        /// matching in the data source, while ColumnName takes the CLS form of the name.
        /// </summary>
        protected override DataTable QuerySchema(Tools.Parameters.ParameterValuesCollection parameters, bool fullRefresh)
        {
            if (m_dataTable == null || fullRefresh || IsDirty)
            {
                m_dataTable = new DataTable(TableName);
                foreach (string name in m_namesOfColumns)
                {
                    Type fieldType;
                    if (AlarmLogItemColumnTypeHelper.TryGetAlarmLogItemFiledsType(name, out fieldType))
                    {
                        var column = new DataColumn
                        {
                            Caption = name,
                            ColumnName = AlarmLogItemColumnTypeHelper.GetCLSColumnName(name),
                            DataType = fieldType
                        };
                        // DateTime columns are marked UTC.
                        if (fieldType == typeof(DateTime))
                            column.DateTimeMode = DataSetDateTime.Utc;
                        m_dataTable.Columns.Add(column);
                    }
                }
            }
            return m_dataTable;
        }

        public override void AcceptVisitor(Visitor visitor)
        {
            visitor.Visit(this, null);
        }

        /// <summary>
        /// The deserializing constructor leaves out Initialize, so it runs here first: the names
        /// collection and its dirty handler exist before the base hook runs.
        /// </summary>
        public override void OnDeserialization(object sender)
        {
            Initialize();
            base.OnDeserialization(sender);
        }

        /// <summary>
        /// The copy drops the owner and the cached table and gets its own list. Initialize then
        /// gives it its own collection and handler, so editing the copy's names marks only the copy
        /// dirty.
        /// </summary>
        public override object Clone()
        {
            var clone = (ActiveAlarmDataSourceDescriptor)base.Clone();
            clone.m_owner = null;
            clone.m_dataTable = null;
            clone.m_namesOfColumnsList = new List<string>(m_namesOfColumnsList);
            clone.Initialize();
            return clone;
        }

        public static ActiveAlarmDataSourceDescriptor Load(ICustomDeserializer deserializer)
        {
            var source = new ActiveAlarmDataSourceDescriptor(deserializer);
            source.OnDeserialization(null);
            return source;
        }

        private void Initialize()
        {
            m_namesOfColumns = new ExtendedCollection<string>(m_namesOfColumnsList);
            // Any item change sets IsDirty, which makes the next QuerySchema rebuild the layout.
            m_namesOfColumns.ItemsChanged += (c, e) => IsDirty = true;
        }
    }
}

/*
 * Describes an events-report data source: chosen column names, per-filter on/off entries, fixed or
 * parameter-driven start and end times, a unification flag and saved filter parameters, from which
 * it builds the EventsReportDataSource and its column schema. Setters wrap each change in an undo
 * transaction and set IsDirty, and the two collections set IsDirty on change, which makes
 * QuerySchema rebuild its cached table. The filter list is resynchronised with the alarm manager
 * reached through the owner whenever Owner is set or EventsFilters is read. The deserializing
 * constructor must be followed by OnDeserialization, as Load does, to build the collection
 * wrappers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using Ralvatix.ObjectModel.AlarmService.Filtration;
using Ralvatix.ObjectModel.AlarmService.Helpers;
using Ralvatix.ObjectModel.AlarmService.Resources;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.UndoServices;

namespace Ralvatix.ObjectModel.AlarmService.DataSources.EventsReport
{
    ///<summary>
    ///   Специфицирует источник данных для EventsReport по протоколу EventsReport.
    ///</summary>
    [Serializable]
    public class EventsReportDataSourceDescriptor : DataSourceDescriptor
    {
        /// <summary>
        /// Format version written by Serialize and checked on read; the deserializing constructor
        /// branches on older values 1 to 3.
        /// </summary>
        private const int Version = 4;

        /// <summary>
        /// Saved filter parameters, filled by SaveParameters, read by SetParameters and written
        /// last by Serialize; the initializer also runs for deserialized objects, so streams of
        /// version 1 or 2 leave it empty.
        /// </summary>
        private List<FilterParametersInfo> m_parameters = new List<FilterParametersInfo>();
       
        #region Constructors

        ///<summary>
        ///   Создает источник данных по протоколу EventsReport.
        ///</summary>
        ///<param name="name"> Имя. </param>
        ///<param name="owner"> Владелец. </param>
        public EventsReportDataSourceDescriptor(string name, Object owner)
            : this(name, owner, false)
        {
        }

        ///<summary>
        ///   Создает источник данных по протоколу EventsReport.
        ///</summary>
        ///<param name="name"> Имя. </param>
        ///<param name="owner"> Владелец. </param>
        ///<param name="isReadOnly"> Режим чтения. </param>
        public EventsReportDataSourceDescriptor(string name, Object owner, bool isReadOnly)
            : base(name, isReadOnly)
        {
            // The base constructor has already run with the name, so this check comes after it.
            Constraints.CheckNotNullOrEmpty(name, "name");

            // Both dates go through their setters; the fields start at DateTime.MinValue, so the
            // change check passes and each assignment records a transaction and marks the object
            // dirty.
            StartDateTime = DateTime.UtcNow;
            EndDateTime = DateTime.UtcNow;
            StartTimeParameter = string.Empty;
            EndTimeParameter = string.Empty;
            // The backing lists must exist before Initialize, which wraps them in the observable
            // collections.
            _namesOfColumnsList = new List<string>();
            _currentFiltersList = new List<FilterInfo>();
            Initialize();
            // Set last: the owner syncs the filter list, which must exist by then.
            Owner = owner;
        }

        #endregion

        #region Properties
        /// <summary>
        /// Exposes the wrapper, so edits through it raise ItemsChanged and set IsDirty.
        /// </summary>
        [Browsable(false)]
        public ExtendedCollection<string> NameOfColumns
        {
            get { return m_namesOfColumns; }
        }

        [Browsable(false)]
        public ExtendedCollection<FilterInfo> EventsFilters
        {
            // Each read first resynchronises with the owner's alarm manager, adding missing
            // filters as disabled and removing ones the manager no longer lists.
            get
            {
                if (_owner != null)
                {
                    UpdateListOfFilters();
                }
                return m_currentFilters;
            }
        }

        ///<summary>
        ///   Режим объединения при работе со старыми событиями.
        ///</summary>
        [LCategory("General")]
        [LDisplayName("EventsDataSourceUnification")]
        [LDescription("EventsDataSourceUnificationDescription")]
        public bool Unification
        {
            get { return m_unification; }
            set
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);
                if (m_unification != value)
                {
                    // The old value is handed to the transaction so undo can restore it; a null
                    // transaction means no undo record is taken and the change is applied without
                    // commit.
                    using (Transaction transaction = PropertyCommand<bool>.CreateTransaction(UndoPolicy, Strings.EventsDataSourceUnificationChanged,
                                                                                             this, "Unification", m_unification))
                    {
                        m_unification = value;
                        IsDirty = true;
                        OnPropertyChanged("Unification");
                        if (transaction != null)
                        {
                            transaction.Commit();
                        }
                    }
                }
            }
        }

        ///<summary>
        ///   Нижняя граница помодификационному времени в строках источника данных.
        ///</summary>
        [LCategory("General")]
        [LDisplayName("EventsDataSourceStartDateTime")]
        [LDescription("EventsDataSourceStartDateTimeDescription")]
        public DateTime StartDateTime
        {
            get { return m_startDateTime; }
            set
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);
                // Assigning the same value is skipped, so no empty undo step and no IsDirty change
                // are produced.
                if (m_startDateTime != value)
                {
                    using (Transaction transaction = PropertyCommand<DateTime>.CreateTransaction(UndoPolicy, Strings.EventsDataSourceStartDateTimeChanged,
                                                                                                 this, "StartDateTime", m_startDateTime))
                    {
                        m_startDateTime = value;
                        IsDirty = true;
                        OnPropertyChanged("StartDateTime");
                        if (transaction != null)
                        {
                            transaction.Commit();
                        }
                    }
                }
            }
        }

        ///<summary>
        ///   Верхняя граница помодификационному времени в строках источника данных.
        ///</summary>
        [LCategory("General")]
        [LDisplayName("EventsDataSourceEndDateTime")]
        [LDescription("EventsDataSourceEndDateTimeDescription")]
        public DateTime EndDateTime
        {
            get { return m_endDateTime; }
            set
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);
                if (m_endDateTime != value)
                {
                    using (Transaction transaction = PropertyCommand<DateTime>.CreateTransaction(UndoPolicy, Strings.EventsDataSourceEndDateTimeChanged,
                                                                                                 this, "EndDateTime", m_endDateTime))
                    {
                        m_endDateTime = value;
                        IsDirty = true;
                        base.OnPropertyChanged("EndDateTime");
                        if (transaction != null)
                        {
                            transaction.Commit();
                        }
                    }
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

                // Unlike the date setters there is no equality check, so every assignment,
                // including OnParameterNameChanged renames, records a transaction and sets
                // IsDirty.
                using (Transaction transaction = PropertyCommand<string>.CreateTransaction(UndoPolicy,
                                                                                           StringUtilities.Format(Strings.EventsReportEndTimeParamDataSourceChanged, Name),
                                                                                           this, "EndTimeParameter", m_endTimeParameter))
                {
                    // Null is stored as an empty string, which GetExplotableParameters treats as
                    // no parameter.
                    m_endTimeParameter = value ?? string.Empty;
                    IsDirty = true;
                    OnPropertyChanged("EndTimeParameter");
                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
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

                using (Transaction transaction = PropertyCommand<string>.CreateTransaction(UndoPolicy,
                                                                                           StringUtilities.Format(Strings.EventsReportStartTimeParamDataSourceChanged,
                                                                                                                  Name),
                                                                                           this, "StartTimeParameter", m_startTimeParameter))
                {
                    m_startTimeParameter = value ?? string.Empty;
                    IsDirty = true;
                    OnPropertyChanged("StartTimeParameter");
                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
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
        #endregion
         #region Serialize
        /// <summary>
        /// The read order must mirror Serialize exactly; the collection wrappers are not built
        /// here, so OnDeserialization must be called before the collections are used.
        /// </summary>
        public EventsReportDataSourceDescriptor(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            int version = deserializer.ReadInt32();
            Constraints.CheckVersion(version, Version);

            _namesOfColumnsList = new List<string>(CustomSerializerHelper.ReadStrings(deserializer));
            _currentFiltersList = new List<FilterInfo>();
            CustomSerializerHelper.ReadCollection<FilterInfo>(deserializer, _currentFiltersList);
            m_startDateTime = deserializer.ReadDateTime();
            m_endDateTime = deserializer.ReadDateTime();
            m_unification = deserializer.ReadBoolean();
            // Version 1 streams carry no parameter names, so both default to empty.
            if (version > 1)
            {
                m_startTimeParameter = deserializer.ReadString();
                m_endTimeParameter = deserializer.ReadString();
            }
            else
            {
                m_startTimeParameter = string.Empty;
                m_endTimeParameter = string.Empty;
            }
            // A version-3 stream holds a count followed by that many byte blocks; they are read
            // only to move past them, and the saved parameters start empty.
            if (version == 3)
            {
                var tempParameters = new List<byte[]>();
                var cntParam = deserializer.ReadInt32();
                for (int i = 0; i < cntParam; i++)
                {
                    tempParameters.Add(deserializer.ReadBytes());
                }

                m_parameters = new List<FilterParametersInfo>();
            }

            if (version == 4)
            {
                m_parameters = new List<FilterParametersInfo>();
                CustomSerializerHelper.ReadCollection<FilterParametersInfo>(deserializer, m_parameters);
                if (m_parameters == null)
                {
                    m_parameters = new List<FilterParametersInfo>();
                }
            }
        }

        /// <summary>
        /// Always writes the version-4 layout, so any older stream that is loaded and saved again
        /// is upgraded.
        /// </summary>
        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);
            serializer.Write(Version);
            CustomSerializerHelper.WriteStrings(serializer, _namesOfColumnsList.ToArray());
            CustomSerializerHelper.WriteCollection<FilterInfo>(serializer, _currentFiltersList);
            serializer.Write(m_startDateTime);
            serializer.Write(m_endDateTime);
            serializer.Write(m_unification);
            serializer.Write(m_startTimeParameter);
            serializer.Write(m_endTimeParameter);
            // Guards the write against a null list so the stream always contains a collection
            // where version 4 expects one.
            if (m_parameters == null)
            {
                m_parameters = new List<FilterParametersInfo>();
            }
            CustomSerializerHelper.WriteCollection<FilterParametersInfo>(serializer, m_parameters);
        }
        #endregion

        #region DataSourceDescriptor Members

        ///<summary>
        ///   Владелец.
        ///</summary>
        ///<remarks>
        ///   Все источники должны принадлежать какому-либо объекту, способному предоставить
        /// список(Или что-то иное) доступных клиенту источников данных.
        ///</remarks>
        public sealed override Object Owner
        {
            set
            {
                // Setting a null owner skips the synchronisation and leaves the current filter
                // list unchanged.
                _owner = value;
                if (_owner != null)
                {
                    UpdateListOfFilters();
                }
            }
            get { return _owner; }
        }

        ///<summary>
        ///   Создает источник данных.
        ///</summary>
        ///<param name="dataRuntimeProvider"> Провайдер тегов. </param>
        ///<returns> Источник данных. </returns>
        public override DataSource CreateDataSource(IDataSourcesAndParametersRuntimeProvider dataRuntimeProvider)
        {
            return new EventsReportDataSource(this, dataRuntimeProvider);
        }

        /// <summary>
        /// Adds the start and end parameter names to the base list when set, e.g. base ["P"] with
        /// start "S" and empty end gives ["P","S"].
        /// </summary>
        public override string[] GetExplotableParameters()
        {
            List<string> parameters = new List<string>(base.GetExplotableParameters());
            if (!string.IsNullOrEmpty(m_startTimeParameter))
            {
                parameters.Add(m_startTimeParameter);
            }
            if (!string.IsNullOrEmpty(m_endTimeParameter))
            {
                parameters.Add(m_endTimeParameter);
            }
            return parameters.ToArray();
        }

        protected override DataTable QuerySchema(ParameterValuesCollection parameters, bool fullRefresh)
        {
            // The cached table is reused unless none exists, a full refresh is asked for, or
            // IsDirty is set.
            if (_dataTable == null || fullRefresh || IsDirty)
            {
                _dataTable = new DataTable(TableName);
                foreach (String name in m_namesOfColumns)
                {
                    Type type;
                    // Names the helper does not recognise are skipped, so the table can have fewer
                    // columns than NameOfColumns: with two names of which one is known, one column
                    // results.
                    if (EventColumnTypeHelper.TryGetAlarmFiledsType(name, out type))
                    {
                        DataColumn column = new DataColumn {Caption = name, ColumnName = EventColumnTypeHelper.GetCLSColumnName(name), DataType = type};
                        if (type == typeof(DateTime))
                        {
                            // DateTime columns are marked as UTC so values are not shifted to
                            // local time.
                            column.DateTimeMode = DataSetDateTime.Utc;
                        }
                        _dataTable.Columns.Add(column);
                    }
                }
            }
            return _dataTable;
        }

        /// <summary>
        /// Produces the table name followed by each column name, one per line; a table "T" with
        /// columns X and Y gives "T", "X", "Y", each ended by a newline.
        /// </summary>
        public override string GetInfoExportToExcel()
        {
            DataTable schemaTable = base.QuerySchema();
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            stringBuilder.Append(schemaTable.TableName);
            stringBuilder.Append(Environment.NewLine);
            for (int index = 0; index < schemaTable.Columns.Count; index++)
            {
                stringBuilder.Append(schemaTable.Columns[index].ColumnName);
                stringBuilder.Append(Environment.NewLine);
            }
            return stringBuilder.ToString();
        }

        public override void AcceptVisitor(Visitor visitor)
        {
            visitor.Visit(this, null);
        }

        public override void OnDeserialization(Object sender)
        {
            // Rebuilds the collection wrappers before the base handler runs.
            Initialize();
            base.OnDeserialization(sender);
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>A new object that is a copy of this Instance</returns>
        public override Object Clone()
        {
            EventsReportDataSourceDescriptor source = (EventsReportDataSourceDescriptor)base.Clone();
            // The clone starts with no owner and no cached table, so it neither resynchronises
            // filters nor shares the schema with this instance.
            source._owner = null;
            source._dataTable = null;
            // Deep copies keep the clone's lists independent; Initialize then wraps these copies
            // instead of the lists taken from base.Clone.
            source._namesOfColumnsList = ArrayUtilities.DeepClone(_namesOfColumnsList);
            source._currentFiltersList = ArrayUtilities.DeepClone(_currentFiltersList);
            source.Initialize();
            return source;
        }

        protected override void OnParameterNameChanged(string oldName, string newName)
        {
            base.OnParameterNameChanged(oldName, newName);

            // Both checks run independently, so when start and end use the same parameter both are
            // renamed.
            if (EndTimeParameter == oldName)
            {
                EndTimeParameter = newName;
            }
            if (StartTimeParameter == oldName)
            {
                StartTimeParameter = newName;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Runs the deserializing constructor and then OnDeserialization, which builds the wrappers
        /// the constructor leaves unset.
        /// </summary>
        public static EventsReportDataSourceDescriptor Load(ICustomDeserializer deserializer)
        {
            EventsReportDataSourceDescriptor spec = new EventsReportDataSourceDescriptor(deserializer);
            spec.OnDeserialization(null);
            return spec;
        }

        /// <summary>
        /// Applies the saved parameters and the given values to the filters through the helper;
        /// when the helper returns false in design mode, the filters' current parameters replace
        /// the saved ones. The same list is returned.
        /// </summary>
        public List<IEventsProtocolFilterOptions> SetParameters(List<IEventsProtocolFilterOptions> filters, IList<ParameterValue> parameters, bool designMode)
        {
            if (!FilterParametrizationHelper.SetParameters(filters, m_parameters, new List<ParameterValue>(parameters).ToArray())
               && designMode)
            {
                SaveParameters(filters);
            }
            return filters;
        }

        public void SaveParameters(List<IEventsProtocolFilterOptions> filters)
        {
            // Replaces the saved parameters with those the helper takes from the filters; this
            // does not touch IsDirty.
            m_parameters = FilterParametrizationHelper.GetParameters(filters);
        }

        #endregion

        #region Impl
        private void Initialize()
        {
            m_namesOfColumns = new ExtendedCollection<string>(_namesOfColumnsList);
            // Any change in either collection marks the descriptor dirty, which forces QuerySchema
            // to rebuild.
            m_namesOfColumns.ItemsChanged += (c, e) => IsDirty = true;

            m_currentFilters = new ExtendedCollection<FilterInfo>(_currentFiltersList);
            m_currentFilters.ItemsChanged += (c, e) => IsDirty = true;
        }

        private void UpdateListOfFilters()
        {
            // Without an alarm manager for the owner, the list stays as it is.
            IAlarmManager alarmManager = EventsReportDataSourceHelper.GetAlarmManager(_owner);
            if (alarmManager == null)
            {
                return;
            }
            if (alarmManager.FilterSettings != null && alarmManager.FilterSettings.Count > 0)
            {
                List<IEventsProtocolFilterOptions> filterOptions = alarmManager.FilterSettings.GetAllFilterOptions();
                if (filterOptions != null && filterOptions.Count > 0)
                {
                    foreach (IEventsProtocolFilterOptions filter in filterOptions)
                    {
                        string filterName = filter.Name;
                        // Matching is by name, so existing entries keep their Enabled state and
                        // new ones are added disabled.
                        if (_currentFiltersList.Find(delegate(FilterInfo item) { return item.Name == filterName; }) == null)
                        {
                            var currentFilter = new FilterInfo()
                                                   {
                                                       Name = filter.Name, 
                                                       Enabled = false,
                                                       Id = filter.Id
                                                   };
                            _currentFiltersList.Add(currentFilter);
                        }
                    }
                }
            }
            // Runs even when the manager has no filter settings, but removes nothing in that case.
            DeleteUnusedFilter(alarmManager);
        }

        private void DeleteUnusedFilter(IAlarmManager alarmManager)
        {
            if (alarmManager == null)
            {
                return;
            }

            // Entries are collected first and removed in a second loop, since removing while
            // enumerating _currentFiltersList would throw.
            List<FilterInfo> filtersList = new List<FilterInfo>();
            foreach (FilterInfo item in _currentFiltersList)
            {
                // An entry is dropped only when the manager has settings and none of them has the
                // entry's name.
                if (alarmManager.FilterSettings != null && alarmManager.FilterSettings.Count > 0
                    && alarmManager.FilterSettings.GetSettings(item.Name) == null)
                {
                    filtersList.Add(item);
                }
            }
            foreach (FilterInfo item in filtersList)
            {
                _currentFiltersList.Remove(item);
            }
        }

        #endregion

        #region Fields
        private Object _owner;
        /// <summary>
        /// Schema cache built by QuerySchema and cleared by Clone.
        /// </summary>
        private DataTable _dataTable;
        private List<string> _namesOfColumnsList;
        private ExtendedCollection<string> m_namesOfColumns;
        private List<FilterInfo> _currentFiltersList;
        private ExtendedCollection<FilterInfo> m_currentFilters;
        private DateTime m_startDateTime;
        private DateTime m_endDateTime;
        private bool m_unification;
        private string m_endTimeParameter;
        private string m_startTimeParameter;
        #endregion
    }
}

/*
 * Describes a data source over a list of history items and a date-time interval, and builds its
 * table schema: one UTC DateTime column, then a value, a text quality and a numeric quality column
 * per item. The setters for the interval, the item list and the three parameter names each run
 * inside an undo transaction, drop the cached table and mark the descriptor dirty. Serialize
 * writes a version number and then the fields in a fixed order, and the deserializing constructor
 * reads them back in that same order. Load pairs that constructor with OnDeserialization, and
 * parameter renames are passed on to the matching parameter-name properties.
 */
using System;
using System.Data;
using System.Text;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;
using System.Runtime.Serialization;

using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.DateTimeTools;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.HistoricalService;
using Ralvatix.ObjectModel.HistoricalService.DataSources.Design;

namespace Ralvatix.ObjectModel.HistoricalService.DataSources
{
    /// <summary>
    /// Carries both standard serialization (the attribute and OptionalField markers) and custom
    /// serialization through ICustomSerializer.
    /// </summary>
    [Serializable]
    internal sealed class HistoryGroupDataSource2Descriptor : DataSourceDescriptor
    {
        #region Constructors

        public HistoryGroupDataSource2Descriptor(string name, object owner) :
            this(name, owner, false)
        {
        }

        public HistoryGroupDataSource2Descriptor(string name, object owner, bool isReadOnly) :
            base(name, isReadOnly)
        {
            // The name must be neither null nor empty. The owner goes through the overridable
            // Owner property, which stores it in m_owner.
            Constraints.CheckNotNullOrEmpty(name, "name");
            Owner = owner;
        }

        public HistoryGroupDataSource2Descriptor(ICustomDeserializer deserializer) :
            base(deserializer)
        {
            // The version is read right after the base data and before any field, matching the
            // order Serialize writes them.
            int version = deserializer.ReadInt32();

            // Compares the stored version with the Version constant (2) before any field of this
            // class is read.
            Constraints.CheckVersion(version, Version);

            m_interval = deserializer.ReadRegisteregObject<DateTimeInterval>();
            // Fills the list created by the field initializer, which already exists at this point,
            // so it is never null after loading.
            CustomSerializerHelper.ReadCollection(deserializer, m_historyGroup);

            m_endTimeParameter = deserializer.ReadString();
            m_intervalParameter = deserializer.ReadString();

            // Version 1 streams end before the granulation parameter, so m_granulationParameter
            // stays null for them.
            if (version > 1)
            {
                m_granulationParameter = deserializer.ReadString();
            }
        }

        #endregion

        #region DataSourceDescriptor overrides

        /// <summary>
        /// Base data is written first, then Version, so the deserializing constructor can read the
        /// version before any field of this class.
        /// </summary>
        public override void Serialize(ICustomSerializer serializer)
        {
            Constraints.CheckNotNull(serializer, "serializer");

            base.Serialize(serializer);

            serializer.Write(Version);
            serializer.Write(m_interval);
            CustomSerializerHelper.WriteCollection(serializer, m_historyGroup);
            serializer.Write(m_endTimeParameter);
            serializer.Write(m_intervalParameter);
            // The granulation parameter is always written, so every stream written here has the
            // layout of version 2.
            serializer.Write(m_granulationParameter);
        }

        #endregion

        #region Properties

        [Browsable(false)]
        public DateTimeInterval Interval
        {
            get
            {
                return m_interval;
            }
            set
            {
                Constraints.CheckNotNull(value, "Interval");

                // An equal value returns early, so no undo entry, dirty flag or PropertyChanged
                // event is produced.
                if (m_interval == value)
                    return;

                // The transaction records the old value for undo. It can come back null, depending
                // on UndoPolicy, and the change is applied either way; only Commit depends on it.
                using (Transaction transaction = PropertyCommand<DateTimeInterval>.
                    CreateTransaction(
                        UndoPolicy,
                        StringUtilities.Format(HistoricalService.Resources.Strings.HistoryGroupDataSourceChanged, Name),
                        this,
                        "Interval",
                        m_interval))
                {
                    m_interval = value;
                    // Dropping the cached table forces the schema to be rebuilt with the new
                    // settings.
                    m_dataTable = null;
                    IsDirty = true;

                    OnPropertyChanged("Interval");

                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
        }

        [Browsable(false)]
        public string GranulationParameter
        {
            get
            {
                return m_granulationParameter;
            }

            set
            {
                // Unlike EndTimeParameter and IntervalParameter, this setter rejects null.
                Constraints.CheckNotNull(value, "GranulationParameter");

                if (m_granulationParameter == value)
                    return;

                using (Transaction transaction = PropertyCommand<String>.CreateTransaction(
                    UndoPolicy,
                    StringUtilities.Format(HistoricalService.Resources.Strings.HistoryGroupDataSourceChanged, Name),
                    this,
                    "GranulationParameter",
                    m_granulationParameter))
                {
                    m_granulationParameter = value;
                    m_dataTable = null;
                    IsDirty = true;

                    OnPropertyChanged("GranulationParameter");

                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
        }

        [Browsable(false)]
        public List<HistoryItemSettings> HistoryGroup
        {
            get
            {
                return m_historyGroup;
            }
            set
            {
                Constraints.CheckNotNull(value, "HistoryGroup");

                // Compares references, so a different list with the same items still counts as a
                // change and is recorded.
                if (m_historyGroup == value)
                    return;

                using (Transaction transaction = PropertyCommand<List<HistoryItemSettings>>.
                    CreateTransaction(UndoPolicy,
                    StringUtilities.Format(HistoricalService.Resources.Strings.HistoryGroupDataSourceChanged, Name),
                    this,
                    "HistoryGroup",
                    m_historyGroup))
                {
                    m_historyGroup = value;
                    m_dataTable = null;
                    IsDirty = true;

                    OnPropertyChanged("HistoryGroup");

                    if (transaction != null)
                        transaction.Commit();
                }
            }
        }

        [Browsable(false)]
        public string EndTimeParameter
        {
            get
            {
                return m_endTimeParameter;
            }
            set
            {
                // Null is accepted here; GetExplotableParameters skips a null or empty name.
                if (m_endTimeParameter == value)
                    return;

                using (Transaction transaction = PropertyCommand<string>.CreateTransaction(
                    UndoPolicy,
                    StringUtilities.Format(HistoricalService.Resources.Strings.HistoryGroupDataSourceChanged, Name),
                    this,
                    "EndTimeParameter",
                    m_endTimeParameter))
                {
                    m_endTimeParameter = value;
                    m_dataTable = null;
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
        public string IntervalParameter
        {
            get
            {
                return m_intervalParameter;
            }
            set
            {
                if (m_intervalParameter == value)
                    return;

                using (Transaction transaction = PropertyCommand<string>.CreateTransaction(
                    UndoPolicy,
                    StringUtilities.Format(HistoricalService.Resources.Strings.HistoryGroupDataSourceChanged, Name),
                    this,
                    "IntervalParameter",
                    m_intervalParameter))
                {
                    m_intervalParameter = value;
                    m_dataTable = null;
                    IsDirty = true;

                    OnPropertyChanged("IntervalParameter");

                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// A plain field with no undo transaction or dirty flag. Serialize does not write it, and
        /// Clone resets it to null.
        /// </summary>
        public override object Owner
        {
            get { return m_owner; }
            set { m_owner = value; }
        }

        #endregion

        #region Public methods

        public override DataSource CreateDataSource(IDataSourcesAndParametersRuntimeProvider dataSourcesProvider)
        {
            return new HistoryGroupDataSource2(this, dataSourcesProvider);
        }

        /// <summary>
        /// Adds the interval and end-time parameter names to the base list when they are set. The
        /// granulation parameter is not added.
        /// </summary>
        public override string[] GetExplotableParameters()
        {
            List<string> parameters = new List<string>(base.GetExplotableParameters());
            if (!string.IsNullOrEmpty(m_intervalParameter))
                parameters.Add(m_intervalParameter);
            if (!string.IsNullOrEmpty(m_endTimeParameter))
                parameters.Add(m_endTimeParameter);

            return parameters.ToArray();
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Walks Owner, then its IPresentation owner, then that owner's Owner, and casts the last
        /// to ObjectTreeNode. It returns null if Owner is not an IPresentation or has no owner, and
        /// the cast throws if the node is another type.
        /// </summary>
        public ObjectTreeNode GetOnwnerNode()
        {
            IPresentation ipresentation = this.Owner as IPresentation;
            if (ipresentation == null || ipresentation.Owner == null)
                return null;

            return (ObjectTreeNode)ipresentation.Owner.Owner;
        }


        #endregion

        #region Protected methods

        /// <summary>
        /// Builds a fresh table on every call and caches it in m_dataTable. The columns come only
        /// from m_historyGroup and the owner tree.
        /// </summary>
        protected override DataTable QuerySchema(ParameterValuesCollection parameters, bool fullRefresh)
        {
            m_dataTable = new DataTable(TableName);
            // Capacity is three per item plus two. Only the DateTime name and one base name per
            // item are stored.
            List<String> names = new List<string>(m_historyGroup.Count * 3 + 2);

            DataColumn colDateTime = new DataColumn(Resources.Strings.DateTime);
            colDateTime.DataType = typeof(DateTime);
            colDateTime.DateTimeMode = DataSetDateTime.Utc;
            m_dataTable.Columns.Add(colDateTime);
            // Putting the DateTime name in the list first keeps an item's base name from clashing
            // with it.
            names.Add(Resources.Strings.DateTime);

            foreach (HistoryItemSettings item in m_historyGroup)
            {
                // Find tag and attribute descriptors that define these columns
                TagDescriptor tagDescriptor = (TagDescriptor)item.Locator.Find(GetOnwnerNode());

                // If the tag is not found under the owner node, attributeDescriptor stays null and
                // the value column falls back to object.
                AttributeDescriptor attributeDescriptor = null;
                if (tagDescriptor != null)
                    attributeDescriptor = tagDescriptor.AttributeDescriptors[item.Locator.AttributeDescriptorName];

                // The base is "tag_attribute". MakeUniqueCLSCompliantName checks it against the
                // names already taken, so two items with the same tag and attribute get different
                // bases.
                string itemColumnNamesBase = item.Locator.TagDescriptorName + "_" + item.Locator.AttributeDescriptorName;
                string itemColumnNamesBaseOk = StringUtilities.MakeUniqueCLSCompliantName(itemColumnNamesBase, names);
                // Only the base is registered; the three column names add fixed suffixes to it.
                names.Add(itemColumnNamesBaseOk);

                // Create table columns
                DataColumn colValue = new DataColumn(itemColumnNamesBaseOk + "_" + Resources.Strings.Value);
                // The column type comes from the attribute's value type, or object when the
                // attribute is unknown.
                colValue.DataType = attributeDescriptor != null ? AttributeValue.GetValueTypeAsType(attributeDescriptor.ValueType) : typeof(object);
                    
                m_dataTable.Columns.Add(colValue);

                DataColumn colQuality = new DataColumn(itemColumnNamesBaseOk + "_" + Resources.Strings.Quality);
                colQuality.DataType = typeof(string);
                m_dataTable.Columns.Add(colQuality);

                DataColumn colQualityNumeric = new DataColumn(itemColumnNamesBaseOk + "_" + Resources.Strings.QualityN);
                colQualityNumeric.DataType = typeof(int);
                m_dataTable.Columns.Add(colQualityNumeric);
            }

            return m_dataTable;
        }

        public override string GetInfoExportToExcel()
        {
            // Calls the parameterless QuerySchema overload to get the current column layout.
            DataTable dataTable = QuerySchema();
            // Nomnre de la tabla
            StringBuilder info = new StringBuilder();
            info.Append(dataTable.TableName);
            info.Append(Environment.NewLine);

            // Starting at 1 skips the DateTime column. With three columns per item, i % 3 == 0
            // falls on each item's numeric-quality column, so each item's three names share one
            // line. For example, two items give columns 1 to 6, with line breaks after 3 and 6.
            for (int i = 1; i < dataTable.Columns.Count; i++)
            {
                info.Append(dataTable.Columns[i].ColumnName);
                info.Append(i % 3 == 0 ? Environment.NewLine : CultureInfo.CurrentUICulture.TextInfo.ListSeparator);
            }

            return info.ToString();
        }

        public override void AcceptVisitor(Visitor visitor)
        {
            // Passes null as the second Visit argument.
            visitor.Visit(this, null);
        }

        /// <summary>
        /// base.Clone copies the fields. The new list below holds the same HistoryItemSettings
        /// instances, so the items themselves are shared with the original.
        /// </summary>
        public override object Clone()
        {
            // Shallow copy
            HistoryGroupDataSource2Descriptor clone = (HistoryGroupDataSource2Descriptor)base.Clone();

            // Deep copy. Owner not deep-copied
            clone.m_owner = null;

            // Cleanup data and schema
            clone.m_dataTable = null;

            // Deep copy `historyGroup`
            clone.m_historyGroup = new List<HistoryItemSettings>(m_historyGroup);

            // Deep copy `interval`
            clone.m_interval = m_interval != null ? (DateTimeInterval)m_interval.Clone() : null;

            return clone;
        }

        /// <summary>
        /// Each match goes through the public setter, so each rename gets its own undo transaction
        /// and change event. GranulationParameter's setter throws if newName is null.
        /// </summary>
        protected override void OnParameterNameChanged(string oldName, string newName)
        {
            base.OnParameterNameChanged(oldName, newName);
            if (EndTimeParameter == oldName)
                EndTimeParameter = newName;
            if (GranulationParameter == oldName)
                GranulationParameter = newName;
            if (IntervalParameter == oldName)
                IntervalParameter = newName;
        }

        #endregion

        #region Static methods

        /// <summary>
        /// Builds the descriptor from the stream, then runs OnDeserialization, so callers get a
        /// fully initialised instance.
        /// </summary>
        public static HistoryGroupDataSource2Descriptor Load(ICustomDeserializer deserializer)
        {
            HistoryGroupDataSource2Descriptor descriptor = new HistoryGroupDataSource2Descriptor(deserializer);
            descriptor.OnDeserialization(null);

            return descriptor;
        }

        #endregion


        #region Constants
        /// <summary>
        /// Written by Serialize and checked by the deserializing constructor. The constructor reads
        /// the granulation parameter only when the stored version is above 1.
        /// </summary>
        private const int Version = 2;
        #endregion
        #region Attributes

        /// <summary>
        /// Initialised here so the deserializing constructor can read items into it.
        /// </summary>
        private List<HistoryItemSettings> m_historyGroup = new List<HistoryItemSettings>();
        private DateTimeInterval m_interval;
        /// <summary>
        /// OptionalField lets standard deserialization accept data without these fields, which then
        /// stay null.
        /// </summary>
        [OptionalField]
        private string m_granulationParameter;
        [OptionalField]
        private string m_endTimeParameter;
        [OptionalField]
        private string m_intervalParameter;

        /// <summary>
        /// Not part of the serialized data.
        /// </summary>
        private object m_owner;

        /// <summary>
        /// Cached schema table. It is rebuilt by QuerySchema and cleared by every setter and by
        /// Clone.
        /// </summary>
        private DataTable m_dataTable;
        #endregion
    }
}

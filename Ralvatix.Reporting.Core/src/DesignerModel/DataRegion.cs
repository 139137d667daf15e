/*
 * Abstract report item that ties a region to a named data set and carries page-break and
 * keep-together flags, a no-rows text and a filter list. Each property setter ignores an unchanged
 * value; otherwise it opens an undo transaction holding the old value, stores the new one, sets
 * IsDirty and commits when a transaction was created. Only DataSetName also raises
 * DataSetNameChanged, the event a presenter listens to. The constructor and Clone register XML
 * member descriptors whose delegates read and write the backing fields directly. The nested
 * converter gives the property grid a drop-down of table names from the data source provider
 * service.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml;
using Ralvatix.Reporting.Core.DesignerModel.XmlSerialization;
using Ralvatix.Reporting.Core.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Reporting.Core.DesignerModel
{
    public abstract class DataRegion : ReportItem
    {
        #region Properties

        /// <summary>
        /// Starts as an empty string in the constructor, and the setter rejects null, so it is
        /// non-null unless XML reading stores null.
        /// </summary>
        private string _DataSetName;
        private bool _keepTogether;
        /// <summary>
        /// Has no initializer and stays null until set or read from XML.
        /// </summary>
        private string _noRows;
        private bool _pageBreakAtStart;
        private bool _pageBreakAtEnd;
        /// <summary>
        /// Clone replaces this with a deep copy, so a clone and its original do not share filter
        /// descriptors.
        /// </summary>
        private FiltersCollection _filters;

        /// <summary>
        /// Called only after the field is updated and before the transaction commits, so handlers
        /// read the new value.
        /// </summary>
        private void OnDataSetNameChanged()
        {
            if (DataSetNameChanged != null)
                DataSetNameChanged(this, new PropertyChangedEventArgs("DataSetName"));
        }
        [LCategory("Data")]
        [LDisplayName("DataSetName")]
        [LDescription("DataSetNameDescr")]
        [TypeConverter(typeof(DataSetNameConverter))]
        public string DataSetName
        {
            get
            {
                return _DataSetName;
            }
            set
            {
                Constraints.CheckNotNull(value, "value");
                // Object.Equals also covers a null field, such as one left by deserialization.
                if (Object.Equals(_DataSetName, value))
                    return;
                // The transaction receives the old value so undo can restore it; a null
                // transaction means the change is applied with nothing to commit.
                using (Transaction transaction = CreatePropertyChangeUndoTransaction(Strings.DataSetNameSet, "DataSetName", _DataSetName))
                {
                    _DataSetName = value;
                    this.IsDirty = true;
                    OnDataSetNameChanged();
                    if (transaction != null)
                        transaction.Commit();
                }
            }
        }
        #endregion
        #region Constructors

        protected DataRegion()
        {
            this._filters = new FiltersCollection();
            _DataSetName = string.Empty;
            // Member descriptors must be registered so the XML serializer knows which fields to
            // write and read back.
            RegisterXmlSerializableMembers();            
        }
        #endregion

        [Browsable(true)]
        [LDisplayName("KeepTogether")]
        [LDescription("KeepTogetherDescr")]
        [LCategory("Layout")]
        public bool KeepTogether
        {
            get { return _keepTogether; }
            set
            {
                if (value == _keepTogether) return;
                // The transaction is built from this item, the property name and the old value
                // under the current UndoPolicy.
                using (Transaction transaction = PropertyCommand<bool>.CreateTransaction(UndoPolicy, Strings.KeepTogetherSet, this, "KeepTogether", _keepTogether))
                {
                    _keepTogether = value;
                    IsDirty = true;
                    if (transaction != null)
                        transaction.Commit();
                }
            }
        }

        [Browsable(true)]
        [LDisplayName("NoRows")]
        [LDescription("NoRowsDescr")]
        [LCategory("Data")]
        public string NoRows
        {
            get { return _noRows; }
            set
            {
                Constraints.CheckNotNull(value, "value");
                // Calling Equals on value is possible because null was rejected above; a null
                // _noRows compares unequal, so the first assignment goes through.
                if (value.Equals(_noRows))
                    return;
                using (Transaction transaction = PropertyCommand<string>.CreateTransaction(UndoPolicy, Strings.NoRowsSet, this, "NoRows", _noRows))
                {
                    _noRows = value;
                    IsDirty = true;
                    if (transaction != null)
                        transaction.Commit();
                }
            }
        }

        [Browsable(true)]
        [LDisplayName("PageBreakAtStart")]
        [LDescription("PageBreakAtStartDescr")]
        [LCategory("Layout")]
        public bool PageBreakAtStart
        {
            get { return _pageBreakAtStart; }
            set
            {
                if (value == _pageBreakAtStart) return;
                using (Transaction transaction = PropertyCommand<bool>.CreateTransaction(UndoPolicy, Strings.PageBreakAtStartSet, this, "PageBreakAtStart", _pageBreakAtStart))
                {
                    _pageBreakAtStart = value;
                    IsDirty = true;
                    if (transaction != null)
                        transaction.Commit();
                }               
            }
        }

        [Browsable(true)]
        [LDisplayName("PageBreakAtEnd")]
        [LDescription("PageBreakAtEndDescr")]
        [LCategory("Layout")]
        public bool PageBreakAtEnd
        {
            get { return _pageBreakAtEnd; }
            set
            {
                if (value == _pageBreakAtEnd) return;
                using (Transaction transaction = PropertyCommand<bool>.CreateTransaction(UndoPolicy, Strings.PageBreakAtEndSet, this, "PageBreakAtEnd", _pageBreakAtEnd))
                {
                    _pageBreakAtEnd = value;
                    IsDirty = true;
                    if (transaction != null)
                        transaction.Commit();
                }                
            }
        }

        [Browsable(false)]
        public IList<FilterDescriptor> Filters 
        {
            // Returns the live collection, so callers edit filters directly, with no transaction
            // or IsDirty change made here.
            get { return _filters;}
        }

        #region ICloneable Members

        public override object Clone()
        {
            DataRegion clone = (DataRegion)base.Clone();
            // Drops any subscribers carried over from the original so its handlers do not fire for
            // changes to the copy.
            clone.DataSetNameChanged = null;
            clone._filters = new FiltersCollection(ArrayUtilities.DeepClone<FilterDescriptor>(_filters));
            // Registers fresh descriptors whose delegates read and write the clone's own fields.
            clone.RegisterXmlSerializableMembers();
            return clone;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// The reading delegates assign fields directly, so loading XML skips the null checks, undo
        /// transactions, IsDirty and DataSetNameChanged. Filters are read into the existing
        /// _filters instance instead of replacing it.
        /// </summary>
        private void RegisterXmlSerializableMembers()
        {
            RegisterXmlSerializableMember(new XmlSerializableMemberDescriptor<bool>("KeepTogether",
        delegate { return _keepTogether; },
        delegate(XmlReader reader) { _keepTogether = XmlDeserializationUtils.DeserializeBoolMember(reader); }));
            RegisterXmlSerializableMember(new XmlSerializableMemberDescriptor<string>("NoRows",
        delegate { return _noRows; },
        delegate(XmlReader reader) { _noRows = XmlDeserializationUtils.DeserializeStringMember(reader); }));
            RegisterXmlSerializableMember(new XmlSerializableMemberDescriptor<string>("DataSetName",
        delegate { return _DataSetName; },
        delegate(XmlReader reader) { _DataSetName = XmlDeserializationUtils.DeserializeStringMember(reader); }));
            RegisterXmlSerializableMember(new XmlSerializableMemberDescriptor<bool>("PageBreakAtStart",
        delegate { return _pageBreakAtStart; },
        delegate(XmlReader reader) { _pageBreakAtStart = XmlDeserializationUtils.DeserializeBoolMember(reader); }));
            RegisterXmlSerializableMember(new XmlSerializableMemberDescriptor<bool>("PageBreakAtEnd",
     delegate { return _pageBreakAtEnd; },
     delegate(XmlReader reader) { _pageBreakAtEnd = XmlDeserializationUtils.DeserializeBoolMember(reader); }));
             RegisterXmlSerializableMember(new CollectionXmlSerializableMemberDescriptor("Filters", 
                delegate {return _filters; },
                delegate(XmlReader reader) { XmlDeserializationUtils.ReadXmlSerializableMember(reader, _filters); }));
   
            
        }

        #endregion
        private sealed class DataSetNameConverter : StringConverter
        {
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            /// <summary>
            /// Returning true makes the grid accept only values from the standard list, not free
            /// text.
            /// </summary>
            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return true;
            }

            /// <summary>
            /// Follows context, then the PropertyDescriptorWrapper, its owning DataRegion and that
            /// region's provider service; if any link is missing, it falls back to the base
            /// StringConverter values.
            /// </summary>
            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                if (context != null)
                {
                    PropertyDescriptorWrapper wrapper = context.PropertyDescriptor as PropertyDescriptorWrapper;
                    if (wrapper != null)
                    {
                        DataRegion dataRegion = wrapper.Owner as DataRegion;
                        if (dataRegion != null)
                        {
                            // A direct cast, so a service of another type throws
                            // InvalidCastException here instead of falling back.
                            IDataSourcesAndParametersDescriptorsProvider provider = (IDataSourcesAndParametersDescriptorsProvider)dataRegion.ExternalServices.GetService(typeof(IDataSourcesAndParametersDescriptorsProvider));
                            if (provider != null)
                                return new StandardValuesCollection(
                                    new List<Ralvatix.Tools.DataSources.DataSourceDescriptor>(provider.DataSourceDescriptors).ConvertAll<string>(delegate(Ralvatix.Tools.DataSources.DataSourceDescriptor item) { return item.TableName; }));
                        }
                    }
                }              
                return base.GetStandardValues(context);
            }
        }
        #region Events

        public event PropertyChangedEventHandler DataSetNameChanged;
        #endregion
    }
}

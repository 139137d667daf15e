/*
 * Models one data point of a chart series. A point holds a collection of data values, a data
 * label, a style, a marker, an optional action, and data-element name and output settings. The
 * point creates its children with itself as Owner, so service lookups and data-value notifications
 * climb from a child through this point to the series and then the chart. Dirty tracking,
 * ResetDirty and Clone cover the same four owned children: Values, DataLabel, Style and Marker.
 * IsOverridden tells whether anything differs from the defaults, and the XML descriptors skip the
 * label, style and marker when they are unchanged.
 */
using System;
using System.ComponentModel;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Reporting.Core.Resources;
using Ralvatix.Reporting.Core.DesignerModel.Utils;
using Ralvatix.Reporting.Core.DesignerModel.XmlSerialization;
using Ralvatix.Reporting.Core.DesignerModel.Styles;

namespace Ralvatix.Reporting.Core.DesignerModel.Chart
{
    /// <summary>
    /// Represents a data point in the Chart report item.
    /// </summary>
    public class DataPoint : ModelItem, IOwnedObject<ChartSeries>, IXmlNameProvider
    {
        /// <summary>
        /// Null means no action; IsOverridden and Clone both treat null as the absent case.
        /// </summary>
        private ActionDescriptor _Action     = null;
        private string _DataElementName;
        /// <summary>
        /// Output is the default; any other value makes IsOverridden true.
        /// </summary>
        private DataPointDataElementOutput _DataElementOutput = DataPointDataElementOutput.Output;
        private ChartSeries _owner           = null;

        #region Custom Events

        public event PropertyChangedEventHandler ActionChanged;
        private void OnActionChanged()
        {
            if (ActionChanged != null)
            {
                ActionChanged(this, new PropertyChangedEventArgs("Action"));
            }
        }

        public event PropertyChangedEventHandler DataElementNameChanged;
        private void OnDataElementNameChanged()
        {
            if (DataElementNameChanged != null)
            {
                DataElementNameChanged(this, new PropertyChangedEventArgs("DataElementName"));
            }
        }

        public event PropertyChangedEventHandler DataElementOutputChanged;
        private void OnDataElementOutputChanged()
        {
            if (DataElementOutputChanged != null)
            {
                DataElementOutputChanged(this, new PropertyChangedEventArgs("DataElementOutput"));
            }
        }
        #endregion

        #region Custom Properties

        [LCategory("Layout")]
        [LDisplayName("DataPointAction")]
        [LDescription("DataPointActionDesc")]
        public ActionDescriptor Action
        {
            get { return _Action; }
            set
            {
                // When both are non-null this calls the descriptor's own Equals; null over null
                // returns early.
                if (Object.Equals(_Action, value)) return;
                // The old action goes to the undo transaction, and the new descriptor reference is
                // stored as given.
                using (Transaction transaction = this.CreatePropertyChangeUndoTransaction(
                    Strings.ActionSet, "Action", _Action))
                {
                    _Action = value;

                    IsDirty = true;
                    OnActionChanged();

                    if (transaction != null) transaction.Commit();
                }
            }
        }
        [Browsable(false)]
        public string DataElementName
        {
            get { return _DataElementName; }
            set
            {
                if (Object.Equals(_DataElementName, value)) return;
                using (Transaction transaction = this.CreatePropertyChangeUndoTransaction(
                    Strings.DataElementNameSet, "DataElementName", _DataElementName))
                {
                    _DataElementName = value;

                    IsDirty = true;
                    OnDataElementNameChanged();

                    if (transaction != null) transaction.Commit();
                }
            }
        }

        [Browsable(false)]
        public DataPointDataElementOutput DataElementOutput
        {
            get { return _DataElementOutput; }
            set
            {
                if (Object.Equals(_DataElementOutput, value)) return;
                using (Transaction transaction = this.CreatePropertyChangeUndoTransaction(
                    Strings.DataElementOutputSet, "DataElementOutput", _DataElementOutput))
                {
                    _DataElementOutput = value;

                    IsDirty = true;
                    OnDataElementOutputChanged();

                    if (transaction != null) transaction.Commit();
                }
            }
        }
        #endregion

        public DataPoint()
            : base()
        {
            // Each child is created with this point as owner. Their setters are private, so only
            // the constructor and Clone replace them.
            Values = new DataValuesCollection(this);

            DataLabel = new DataLabel
            {
                Owner = this
            };
            // The nested initializer assigns Default on the existing BorderColor object instead of
            // creating a new one, setting the default border colour to opaque black.
            Style = new StyleDescriptor()
            {
                Owner = this,
                BorderColor = 
                { 
                    Default = new ReportColor(System.Drawing.Color.FromArgb(0,0,0))
                }
            };

            Marker = new Marker()
            {
                Owner = this
            };

            RegisterXmlSerializableMembers();
        }

        public override IServiceProvider ExternalServices
        {
            get
            {
                // Lookups go through the owning series and then its chart. A detached point
                // returns null.
                if (_owner == null) return null;
                return _owner.ExternalServices;
            }
        }
        /// <summary>
        /// Gets the list of data values.
        /// </summary>
        public DataValuesCollection Values { get; private set; }

        /// <summary>
        /// Gets StyleDescriptor to use to set the style.
        /// </summary>
        public StyleDescriptor Style { get; private set; }

        /// <summary>
        /// Gets Marker to use to set the marker.
        /// </summary>
        public Marker Marker { get; private set; }

        /// <summary>
        /// Gets Data Label to use to display label on PlotPoint.
        /// </summary>
        public DataLabel DataLabel { get; private set; }

        /// <summary>
        /// Check if there are any modification to the DataPoint
        /// </summary> 
        [Browsable(false)]
        public bool IsOverridden
        {
            get
            {
                // True when the point carries anything beyond its defaults. For example, a point
                // with one data value and nothing else set counts as overridden. So does a point
                // whose DataElementOutput is anything other than Output.
                return Values.Count != 0 ||
                       DataLabel.IsOverridden ||
                       Style.IsOverridden ||
                       Marker.IsOverridden ||
                       _Action != null ||
                       !string.IsNullOrEmpty(_DataElementName) ||
                       DataElementOutput != DataPointDataElementOutput.Output;
            }
        }

        [Browsable(false)]
        public ChartSeries Owner
        {
            get { return _owner; }
            set { _owner = value; }
        }

        public string RdlName
        {
            get { return "DataPoint"; }
        }

        public override bool IsDirty
        {
            get
            {
                // The own flag is checked first, then each owned child in turn; the first dirty
                // one ends the check.
                if (base.IsDirty) return true;

                if (Values.IsDirty) return true;

                if (DataLabel.IsDirty) return true;

                if (Style.IsDirty) return true;

                if (Marker.IsDirty) return true;

                return false;
            }
            set { base.IsDirty = value; }
        }

        public override void ResetDirty()
        {
            base.ResetDirty();
            // Each child's flag must be cleared too, otherwise IsDirty would still return true
            // through that child.
            Values.ResetDirty();
            DataLabel.ResetDirty();
            Style.ResetDirty();
            Marker.ResetDirty();
        }

        public override object Clone()
        {
            DataPoint cloned = (DataPoint)base.Clone();

            // A new collection of copied values owned by the clone, so the two points do not share
            // data values.
            cloned.Values = new DataValuesCollection(cloned, Values.DeepClone());
            // A null action needs no copy.
            if (_Action != null) cloned._Action = (ActionDescriptor)_Action.Clone();

            // Each child is copied and re-parented to the clone, so its service lookups and
            // notifications reach the clone and not the original.
            cloned.Style = (StyleDescriptor)Style.Clone();
            cloned.Style.Owner = cloned;
            cloned.Marker = (Marker)Marker.Clone();
            cloned.Marker.Owner = cloned;
            cloned.DataLabel = (DataLabel)DataLabel.Clone();
            cloned.DataLabel.Owner = cloned;

            // The clone is detached from any series, so its ExternalServices is null until Owner
            // is set.
            cloned._owner = null;
            // Handlers subscribed to the original must not fire for the clone's changes.
            cloned.ActionChanged = null;
            cloned.DataElementNameChanged = null;
            cloned.DataElementOutputChanged = null;

            // The constructor's descriptors capture the original instance, so the clone registers
            // its own.
            cloned.RegisterXmlSerializableMembers();

            return cloned;
        }

        #region Data Value Managment
        /// <summary>
        /// Forwarded to the series, which adds this point's index before passing the notification
        /// to the chart. Without an owning series the notification is dropped.
        /// </summary>
        internal void OnDataValueAdded(int dataValueIndex, DataValue dataValue)
        {
            if (Owner != null)
            {
                Owner.OnDataValueAdded(this, dataValueIndex, dataValue);
            }
        }

        /// <summary>
        /// Same upward route as an added value, carrying only the index of the removed value.
        /// </summary>
        internal void OnDataValueRemoved(int dataValueIndex)
        {
            if (Owner != null)
            {
                Owner.OnDataValueRemoved(this, dataValueIndex);
            }
        }

        internal void OnDataValueChanged(int dataValueIndex, DataValue dataValue)
        {
            if (Owner != null)
            {
                Owner.OnDataValueChanged(this, dataValueIndex, dataValue);
            }
        }
        #endregion

        private void RegisterXmlSerializableMembers()
        {
            // Reads into the existing collection, so its owner link to this point is kept.
            RegisterXmlSerializableMember(
                new CollectionXmlSerializableMemberDescriptor(
                    "DataValues",
                    delegate() { return Values; },
                    delegate(System.Xml.XmlReader reader)
                    {
                        XmlDeserializationUtils.ReadXmlSerializableMember(reader, Values);
                    }
                )
            );
            // The label is written only when IsOverridden reports a change. On reading, the
            // existing label is filled in place and keeps this point as its owner.
            RegisterXmlSerializableMember(
                new ConditionalXmlSerializableMemberDescriptor<DataLabel>(
                    "DataLabel",
                    delegate() { return DataLabel; },
                    delegate(System.Xml.XmlReader reader)
                    {
                        XmlDeserializationUtils.ReadXmlSerializableMember(reader, DataLabel);
                    },
                    delegate(DataLabel value) { return value.IsOverridden; }
                )
            );
            // Reading replaces the field with the returned descriptor without going through the
            // setter.
            RegisterXmlSerializableMember(
                new XmlSerializableMemberDescriptor<ActionDescriptor>(
                    "Action",
                    delegate() { return _Action; },
                    delegate(System.Xml.XmlReader reader)
                    {
                        _Action = XmlDeserializationUtils.DeserializeXmlSerializableMember<ActionDescriptor>(reader);
                    }
                )
            );
            // Like the label, the style is written only when overridden and is read into the
            // existing object.
            RegisterXmlSerializableMember(
                new ConditionalXmlSerializableMemberDescriptor<StyleDescriptor>(
                    "Style",
                    delegate() { return Style; },
                    delegate(System.Xml.XmlReader reader)
                    {
                        XmlDeserializationUtils.ReadXmlSerializableMember(reader, Style);
                    },
                    delegate(StyleDescriptor value) { return value.IsOverridden; }
                )
            );
            RegisterXmlSerializableMember(
                new ConditionalXmlSerializableMemberDescriptor<Marker>(
                    "Marker",
                    delegate() { return Marker; },
                    delegate(System.Xml.XmlReader reader)
                    {
                        // The marker also keeps its owner link because it is filled in place.
                        XmlDeserializationUtils.ReadXmlSerializableMember(reader, Marker);
                    },
                    delegate(Marker value) { return value.IsOverridden; }
                )
            );
            RegisterXmlSerializableMember(
                new XmlSerializableMemberDescriptor<string>(
                    "DataElementName",
                    delegate() { return _DataElementName; },
                    delegate(System.Xml.XmlReader reader)
                    {
                        // XML reads assign the fields directly, so no undo step, dirty flag or
                        // change event results.
                        _DataElementName = XmlDeserializationUtils.DeserializeStringMember(reader);
                    }
                )
            );
            RegisterXmlSerializableMember(
                new EnumXmlSerializableMemberDescriptor<DataPointDataElementOutput>(
                    "DataElementOutput",
                    delegate() { return _DataElementOutput; },
                    delegate(System.Xml.XmlReader reader)
                    {
                        _DataElementOutput = XmlDeserializationUtils.DeserializeEnumMember<DataPointDataElementOutput>(reader);
                    }
                )
            );
        }
    }
}

/*
 * Models one series of a chart in the report designer. It holds a plot type and a collection of
 * data points, and links upward to its owning chart through Owner. Setting the plot type opens an
 * undo transaction, sets the dirty flag and raises a change event. The series' dirty state also
 * covers its data-point collection. Data-value notifications climb from a data point through this
 * series, which adds the point's position, to the chart. XML reading and writing run through
 * member descriptors whose delegates read and write this instance's fields.
 */
using System;
using System.ComponentModel;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Reporting.Core.Resources;
using Ralvatix.Reporting.Core.DesignerModel.Utils;
using Ralvatix.Reporting.Core.DesignerModel.XmlSerialization;


namespace Ralvatix.Reporting.Core.DesignerModel.Chart
{
    /// <summary>
    /// Represents the chart series of the chart report item.
    /// </summary>
    public class ChartSeries : ModelItem, IOwnedObject<ChartReportItem>, IXmlNameProvider
    {
        private PlotType _PlotType           = PlotType.Auto;
        private ChartReportItem _owner       = null;

        /// <summary>
        /// Created in the constructor with this series as owner and replaced only in Clone, so it
        /// is non-null after construction.
        /// </summary>
        private DataPointsCollection _dataPoints;

        #region Custom Events

        public event PropertyChangedEventHandler PlotTypeChanged;
        private void OnPlotTypeChanged()
        {
            if (PlotTypeChanged != null)
            {
                PlotTypeChanged(this, new PropertyChangedEventArgs("PlotType"));
            }
        }

        #endregion
        #region Custom Properties

        [LCategory("Layout")]
        [LDisplayName("PlotType")]
        [LDescription("PlotTypeDesc")]
        public PlotType PlotType
        {
            get { return _PlotType; }
            set
            {
                // Equal values return early, so assigning the current plot type creates no undo
                // step, leaves the dirty flag alone and raises no event.
                if (Object.Equals(_PlotType, value)) return;
                // The old value goes to the undo transaction. The transaction may be null, and it
                // is committed only after the field, the dirty flag and the event have all been
                // updated.
                using (Transaction transaction = this.CreatePropertyChangeUndoTransaction(
                    Strings.PlotTypeSet, "PlotType", _PlotType))
                {
                    _PlotType = value;

                    IsDirty = true;
                    OnPlotTypeChanged();

                    if (transaction != null) transaction.Commit();
                }
            }
        }
        #endregion

        public ChartSeries() 
            : base()
        {
            _dataPoints = new DataPointsCollection(this);

            RegisterXmlSerializableMembers();
        }

        public override IServiceProvider ExternalServices
        {
            get
            {
                // Services come from the owning chart, so a series not attached to a chart has
                // none.
                if (_owner == null) return null;
                return _owner.ExternalServices;
            }
        }
        public DataPointsCollection DataPoints
        {
            get { return _dataPoints; }
        }
        [Browsable(false)]
        public ChartReportItem Owner
        {
            get { return _owner; }
            set { _owner = value; }
        }

        public string RdlName
        {
            get { return "ChartSeries"; }
        }

        public override bool IsDirty
        {
            get
            {
                // Dirty if the series' own flag is set or its data points report a change. Setting
                // IsDirty touches only the series' own flag.
                if (base.IsDirty) return true;

                if (_dataPoints.IsDirty) return true;

                return false;
            }
            set { base.IsDirty = value; }
        }
        public override void ResetDirty()
        {
            base.ResetDirty();
            // Both must be cleared, otherwise IsDirty would keep returning true through the data
            // points.
            _dataPoints.ResetDirty();
        }

        public override object Clone()
        {
            ChartSeries cloned = (ChartSeries) base.Clone();

            // The clone gets its own collection of copied points owned by the clone, so edits to
            // one series' points do not show in the other.
            cloned._dataPoints = new DataPointsCollection(cloned, _dataPoints.DeepClone());
            cloned.Owner = null;
            // Handlers subscribed to the original must not fire for the clone's changes.
            cloned.PlotTypeChanged = null;

            // The constructor's descriptors use delegates bound to the original instance's fields,
            // so the clone registers a set bound to itself.
            cloned.RegisterXmlSerializableMembers();

            return cloned;
        }

        #region Data Value Managment
        internal void OnDataValueAdded(DataPoint dataPoint, int dataValueIndex, DataValue dataValue)
        {
            if(Owner != null)
            {
                // The point is turned into its index within this series before forwarding. For
                // example, a value added at index 1 of the fourth point reaches the chart as
                // (this, 3, 1, value). Without an owner the notification is dropped.
                Owner.OnDataValueAdded(this, DataPoints.IndexOf(dataPoint), dataValueIndex, dataValue);
            }
        }

        internal void OnDataValueRemoved(DataPoint dataPoint,int dataValueIndex)
        {
            if (Owner != null)
            {
                Owner.OnDataValueRemoved(this, DataPoints.IndexOf(dataPoint), dataValueIndex);               
            }
        }

        internal void OnDataValueChanged(DataPoint dataPoint, int dataValueIndex, DataValue dataValue)
        {
            if (Owner != null)
            {
                Owner.OnDataValueChanged(this, DataPoints.IndexOf(dataPoint), dataValueIndex, dataValue);               
            }
        }
        #endregion

        private void RegisterXmlSerializableMembers()
        {
            RegisterXmlSerializableMember(
                new EnumXmlSerializableMemberDescriptor<PlotType>(
                    "PlotType",
                    delegate() { return _PlotType; },
                    delegate(System.Xml.XmlReader reader) 
                    {
                        // Writes the field directly, bypassing the setter, so loading creates no
                        // undo step, dirty flag or event.
                        _PlotType = XmlDeserializationUtils.DeserializeEnumMember<PlotType>(reader);
                    }
                )
            );
            RegisterXmlSerializableMember(
                new CollectionXmlSerializableMemberDescriptor(
                    "DataPoints",
                    delegate() { return _dataPoints; },
                    delegate(System.Xml.XmlReader reader)
                    {
                        // Fills the existing collection instead of replacing it, so the
                        // collection's owner link to this series stays in place.
                        XmlDeserializationUtils.ReadXmlSerializableMember(reader, _dataPoints);
                    }
                )
            );
        }
    }
}

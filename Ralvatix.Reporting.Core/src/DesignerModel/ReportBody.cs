/*
 * Models the body section of a report template, adding a column count and column spacing to the
 * section behavior inherited from ReportSection. Both setters follow one pattern: skip when
 * unchanged, validate, open an undo transaction that records the old value, assign, mark the model
 * dirty, raise the property's own change event and then commit. Both members are registered for
 * XML serialization through delegates that read and write the backing fields, so loading bypasses
 * validation, undo and events. Clone clears the copy's event subscribers and registers the members
 * again so the copy serializes its own fields.
 */
#region Using Directives

using System;
using System.ComponentModel;
using Ralvatix.Reporting.Core.DesignerModel.Utils;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.Reporting.Core.DesignerModel.XmlSerialization;
using Ralvatix.Reporting.Core.Resources;
using Strings = Ralvatix.Reporting.Core.Resources.Strings;
using System.Collections.Generic;

#endregion

namespace Ralvatix.Reporting.Core.DesignerModel
{
    public sealed class ReportBody : ReportSection
    {
        #region Fields

        /// <summary>
        /// Spacing between columns; starts at ReportLayoutConstants.ColumnSpacingDefault and is
        /// written to XML only when it differs from that default.
        /// </summary>
        private Dimension _ColumnSpacing;
        /// <summary>
        /// Column count, left at zero by the constructor until it is set or loaded.
        /// </summary>
        private int _columns;

        #endregion

        #region Construcors

        internal ReportBody(ReportTemplate owner)
            : 
            base(owner)
        {          
            _ColumnSpacing = ReportLayoutConstants.ColumnSpacingDefault;
            
            SetHeightInternal(ReportLayoutConstants.BodyHeightDefault);

            RegisterXmlSerializableMembers();
        }

        #endregion

        #region Properties

        [Browsable(true)]
        [LDisplayName("ColumnSpacing")]
        [LDescription("ColumnSpacingDescr")]
        [LCategory("Layout")]
        public Dimension ColumnSpacing
        {
            get
            {
                return _ColumnSpacing;
            }
            set
            {
                // An unchanged value returns before validation, so it produces no transaction, no
                // dirty flag and no event.
                if (_ColumnSpacing == value)
                    return;

                // The allowed range is half-open: MinColumnSpacing itself is accepted, while
                // MaxColumnSpacing is rejected.
                if (value >= ReportLayoutConstants.MaxColumnSpacing ||
                    value < ReportLayoutConstants.MinColumnSpacing)
                {
                    // The message gives both bounds in points, millimetres, centimetres and
                    // inches, in that order, as eight format arguments.
                    throw new ArgumentOutOfRangeException("value", 
                        String.Format(Strings.StyleValueNotInToleranceRangeofColumnSpacing,
                                      ReportLayoutConstants.MinColumnSpacing.ToString(DimensionUnit.Point),
                                      ReportLayoutConstants.MaxColumnSpacing.ToString(DimensionUnit.Point),
                                      
                                      ReportLayoutConstants.MinColumnSpacing.ToString(DimensionUnit.Mm),
                                      ReportLayoutConstants.MaxColumnSpacing.ToString(DimensionUnit.Mm),
                                    
                                      ReportLayoutConstants.MinColumnSpacing.ToString(DimensionUnit.Cm),
                                      ReportLayoutConstants.MaxColumnSpacing.ToString(DimensionUnit.Cm),
                                    
                                      ReportLayoutConstants.MinColumnSpacing.ToString(DimensionUnit.Inch),
                                      ReportLayoutConstants.MaxColumnSpacing.ToString(DimensionUnit.Inch)
                                      ));
                }
                
                // The old value is captured before assignment so undoing the transaction can
                // restore it. When no transaction is returned, the change is still applied, just
                // without a commit.
                using (Transaction transaction = PropertyCommand<Dimension>.CreateTransaction(
                                                         UndoPolicy,
                                                         Strings.ColumnSpacingSet,
                                                         this,
                                                         "ColumnSpacing",
                                                         _ColumnSpacing))
                {
                    _ColumnSpacing = value;
                    IsDirty = true;
                    // The event fires before Commit, so handlers see the new value while the
                    // transaction is still open.
                    OnColumnsSpacingChanged();

                    if (transaction != null)
                        transaction.Commit();
                }
            }
        }

        [Browsable(true)]
        [LCategory("Layout")]
        [LDisplayName("Columns")]
        [LDescription("ColumnsDescr")]
        public int Columns
        {
            get { return _columns; }

            set
            {
                if (Object.Equals(_columns, value))
                    return;

                // Out-of-range counts are rejected by Constraints.CheckBounds before any undo
                // record is made.
                Constraints.CheckBounds(value, 0, 1000, "value");

                using (Transaction transaction = PropertyCommand<int>.CreateTransaction(
                                                         UndoPolicy,
                                                         Strings.ColumnsSet,
                                                         this,
                                                         "Columns",
                                                         _columns))
                {
                    _columns = value;
                    IsDirty = true;
                    OnColumnsChanged();

                    if (transaction != null)
                        transaction.Commit();
                }
            }
        }

        #endregion

        #region PropertyChangedEventHandlers

        public event PropertyChangedEventHandler ColumnsChanged;

        public event PropertyChangedEventHandler ColumnSpacingChanged;

        #endregion

        #region ReportSection overrides

        /// <summary>
        /// Keeps the spacing's unit in step with the section when the size unit changes.
        /// </summary>
        public override void OnSizeUnitChanged(DimensionUnit newDimensionUnit)
        {
            base.OnSizeUnitChanged(newDimensionUnit);

            _ColumnSpacing.OnSizeUnitChanged(newDimensionUnit);
        }

        public override System.Collections.Generic.ICollection<string> ToggleItems
        {
            get
            {
                // Toggle names are gathered from the body's report items by ContainerModelHelper.
                return ContainerModelHelper.GetToggleItemNames(ReportItems);
            }
        }
        #endregion
        #region ICloneable implementation

        public override object Clone()
        {
            ReportBody cloned = (ReportBody)base.Clone();

            // zero all events
            cloned.ColumnsChanged = null;
            cloned.ColumnSpacingChanged = null;

            // Registering again gives the clone serializer delegates that capture the clone
            // itself; the ones made in its constructor capture the original instance.
            cloned.RegisterXmlSerializableMembers();
            return cloned;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Raised only when there are subscribers, with event args carrying the property name
        /// "Columns".
        /// </summary>
        private void OnColumnsChanged()
        {
            if (ColumnsChanged != null)
                ColumnsChanged(this, new PropertyChangedEventArgs("Columns"));
        }

        private void OnColumnsSpacingChanged()
        {
            if (ColumnSpacingChanged != null)
                ColumnSpacingChanged(this, new PropertyChangedEventArgs("ColumnSpacing"));
        }

        #endregion

        private void RegisterXmlSerializableMembers()
        {
            // The last delegate decides whether the member is written, so spacing equal to the
            // default is left out of the XML. Reading sets the field directly and skips the range
            // check.
            RegisterXmlSerializableMember(new ConditionalXmlSerializableMemberDescriptor<Dimension>(
                "ColumnSpacing",
                delegate { return _ColumnSpacing; },
                delegate(System.Xml.XmlReader reader) { _ColumnSpacing = XmlDeserializationUtils.DeserializeXmlSerializableMember<Dimension>(reader); },
                delegate(Dimension value) { return value != ReportLayoutConstants.ColumnSpacingDefault; }
                ));

            // Columns is always written. Reading assigns _columns directly, so the bounds check,
            // undo, IsDirty and ColumnsChanged are all bypassed.
            RegisterXmlSerializableMember(new XmlSerializableMemberDescriptor<int>(
                "Columns",
                delegate { return Columns; },
                delegate(System.Xml.XmlReader reader) { _columns = XmlDeserializationUtils.DeserializeIntMember(reader); }
                ));
        }
    }
}

/*
 * Holds the settings of the label drawn for one chart data point: text value, visibility,
 * position, rotation and a style. Each setter follows the same steps: skip equal values, wrap the
 * change in an undo transaction, mark the label dirty and raise that property's event.
 * IsOverridden tells whether anything differs from the defaults. The owning data point uses it to
 * decide whether the label is written to XML at all. Service lookups go upward through the owning
 * data point, and the style is owned and cloned together with the label.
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
    public class DataLabel : ModelItem, IOwnedObject<DataPoint>
    {
        private string _Value;
        private bool _Visible;
        /// <summary>
        /// Auto is the value IsOverridden treats as unchanged.
        /// </summary>
        private DataLabelPosition _Position     = DataLabelPosition.Auto;
        /// <summary>
        /// Zero is the unchanged value for IsOverridden. The setter stores any int without a range
        /// check.
        /// </summary>
        private int _Rotation;

        private DataPoint _owner                = null;

        #region Custom Events

        public event PropertyChangedEventHandler ValueChanged;
        private void OnValueChanged()
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, new PropertyChangedEventArgs("Value"));
            }
        }

        public event PropertyChangedEventHandler VisibleChanged;
        private void OnVisibleChanged()
        {
            if (VisibleChanged != null)
            {
                VisibleChanged(this, new PropertyChangedEventArgs("Visible"));
            }
        }

        public event PropertyChangedEventHandler PositionChanged;
        private void OnPositionChanged()
        {
            if (PositionChanged != null)
            {
                PositionChanged(this, new PropertyChangedEventArgs("Position"));
            }
        }

        public event PropertyChangedEventHandler RotationChanged;
        private void OnRotationChanged()
        {
            if (RotationChanged != null)
            {
                RotationChanged(this, new PropertyChangedEventArgs("Rotation"));
            }
        }
        #endregion

        #region Custom Properties

        [LCategory("Data")]
        [LDisplayName("DataLabelValue")]
        [LDescription("DataLabelValueDesc")]
        public string Value
        {
            get { return _Value; }
            set
            {
                // Object.Equals handles null on either side, so assigning the same text, or null
                // over null, returns before any undo step, dirty flag or event.
                if (Object.Equals(_Value, value)) return;
                // The previous value is handed to the undo transaction. When no transaction is
                // returned, the change is still applied and nothing is committed.
                using (Transaction transaction = this.CreatePropertyChangeUndoTransaction(
                    Strings.ValueSet, "Value", _Value))
                {
                    _Value = value;

                    IsDirty = true;
                    OnValueChanged();

                    if (transaction != null) transaction.Commit();
                }
            }
        }

        [LCategory("Layout")]
        [LDisplayName("DataLabelVisible")]
        [LDescription("DataLabelVisibleDesc")]
        public bool Visible
        {
            get { return _Visible; }
            set
            {
                if (Object.Equals(_Visible, value)) return;
                using (Transaction transaction = this.CreatePropertyChangeUndoTransaction(
                    Strings.VisibleSet, "Visible", _Visible))
                {
                    _Visible = value;

                    IsDirty = true;
                    OnVisibleChanged();

                    if (transaction != null) transaction.Commit();
                }
            }
        }

        [LCategory("Layout")]
        [LDisplayName("DataLabelVisiblePosition")]
        [LDescription("DataLabelVisiblePositionDesc")]
        public DataLabelPosition Position
        {
            get { return _Position; }
            set
            {
                if (Object.Equals(_Position, value)) return;
                using (Transaction transaction = this.CreatePropertyChangeUndoTransaction(
                    Strings.PositionSet, "Position", _Position))
                {
                    _Position = value;

                    IsDirty = true;
                    OnPositionChanged();

                    if (transaction != null) transaction.Commit();
                }
            }
        }

        [LCategory("Layout")]
        [LDisplayName("DataLabelVisibleRotation")]
        [LDescription("DataLabelVisibleRotationDesc")]
        public int Rotation
        {
            get { return _Rotation; }
            set
            {
                // Boxed comparison of two ints. An equal rotation returns before the transaction
                // is opened.
                if (Object.Equals(_Rotation, value)) return;
                using (Transaction transaction = this.CreatePropertyChangeUndoTransaction(
                    Strings.RotationSet, "Rotation", _Rotation))
                {
                    _Rotation = value;

                    IsDirty = true;
                    OnRotationChanged();

                    if (transaction != null) transaction.Commit();
                }
            }
        }
        #endregion

        public DataLabel()
            : base()
        {
            // The style is created with this label as its owner. Its setter is private, so only
            // the constructor and Clone replace it.
            Style = new StyleDescriptor()
            {
                Owner = this
            };

            RegisterXmlSerializableMembers();
        }

        public override IServiceProvider ExternalServices
        {
            get
            {
                // Services come through the owning data point, which asks its series, which asks
                // its chart. A missing link anywhere in that chain yields null.
                if (_owner == null) return null;
                return _owner.ExternalServices;
            }
        }
        /// <summary>
        /// Check if there are any modification to the data label
        /// </summary> 
        public bool IsOverridden
        {
            get
            {
                // True if any setting differs from its default: a style override, a non-Auto
                // position, a non-zero rotation, a visible label or non-empty text. For example, a
                // hidden label whose only change is Rotation = 45 still counts as overridden. A
                // label with Visible = false and everything else at its defaults does not.
                return  Style.IsOverridden ||
                        Position != DataLabelPosition.Auto ||
                        Rotation != 0 ||
                        Visible ||
                        !string.IsNullOrEmpty(Value);
            }
        }

        public StyleDescriptor Style { get; private set; }

        [Browsable(false)]
        public DataPoint Owner
        {
            get { return _owner; }
            set { _owner = value; }
        }

        public override bool IsDirty
        {
            get
            {
                // Style edits count as edits to the label.
                if (base.IsDirty) return true;

                if (Style.IsDirty) return true;

                return false;
            }
            set { base.IsDirty = value; }
        }

        public override void ResetDirty()
        {
            base.ResetDirty();
            // Clearing only the base flag would leave IsDirty true while the style is still dirty.
            Style.ResetDirty();
        }

        public override object Clone()
        {
            DataLabel cloned = (DataLabel) base.Clone();

            // The clone gets its own copy of the style, re-parented to the clone, so style edits
            // on one label do not affect the other.
            cloned.Style = (StyleDescriptor) Style.Clone();
            cloned.Style.Owner = cloned;
            // The clone starts detached, so its ExternalServices is null until Owner is set.
            cloned.Owner = null;
            // Handlers subscribed to the original must not receive the clone's change events.
            cloned.PositionChanged = null;
            cloned.RotationChanged = null;
            cloned.ValueChanged = null;
            cloned.VisibleChanged = null;

            // The constructor's descriptors capture the original instance, so the clone registers
            // its own.
            cloned.RegisterXmlSerializableMembers();

            return cloned;
        }

        private void RegisterXmlSerializableMembers()
        {
            RegisterXmlSerializableMember(
                new ConditionalXmlSerializableMemberDescriptor<StyleDescriptor>(
                    "Style",
                    delegate() { return Style; },
                    delegate(System.Xml.XmlReader reader)
                    {
                        // Reads into the existing style object, so the style keeps its owner link
                        // to this label.
                        XmlDeserializationUtils.ReadXmlSerializableMember(reader, Style);
                    },
                    delegate(StyleDescriptor value) { return value.IsOverridden; }
                )
            );
            RegisterXmlSerializableMember(
                new ConditionalXmlSerializableMemberDescriptor<string>(
                    "Value",
                    delegate() { return _Value; },
                    delegate(System.Xml.XmlReader reader)
                    {
                        // Assigns the field directly, so loading XML creates no undo step, dirty
                        // flag or change event.
                        _Value = XmlDeserializationUtils.DeserializeStringMember(reader);
                    },
                    delegate(string value) { return !String.IsNullOrEmpty(value); }
                )
            );
            RegisterXmlSerializableMember(
                new XmlSerializableMemberDescriptor<bool>(
                    "Visible",
                    delegate() { return _Visible; },
                    delegate(System.Xml.XmlReader reader) 
                    {
                        _Visible = XmlDeserializationUtils.DeserializeBoolMember(reader);
                    }
                )
            );
            RegisterXmlSerializableMember(
                new EnumXmlSerializableMemberDescriptor<DataLabelPosition>(
                    "Position",
                    delegate() { return _Position; },
                    delegate(System.Xml.XmlReader reader)
                    {
                        // Like the other reads here, this bypasses the setter and its event.
                        _Position = XmlDeserializationUtils.DeserializeEnumMember<DataLabelPosition>(reader);
                    }
                )
            );
            RegisterXmlSerializableMember(
                new XmlSerializableMemberDescriptor<int>(
                    "Rotation",
                    delegate() { return _Rotation; },
                    delegate(System.Xml.XmlReader reader) 
                    {
                        _Rotation = XmlDeserializationUtils.DeserializeIntMember(reader);
                    }
                )
            );
        }
    }
}

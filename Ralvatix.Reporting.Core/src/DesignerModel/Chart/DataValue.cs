/*
 * Holds one text value of a chart data point. Its setter is undoable, marks the item dirty and
 * raises ValueChanged. Ownership and service lookups go upward to the data point, and the value is
 * read and written as XML through a single descriptor.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Xml;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Reporting.Core.Resources;
using Ralvatix.Reporting.Core.DesignerModel.Utils;
using Ralvatix.Reporting.Core.DesignerModel.XmlSerialization;

namespace Ralvatix.Reporting.Core.DesignerModel.Chart
{
    /// <summary>
    /// Represents a data value in the DataPoint collection.
    /// </summary>
    public class DataValue : ModelItem, IOwnedObject<DataPoint>, IXmlNameProvider
    {
        /// <summary>
        /// Null until set; IsEmpty treats null and empty text the same way.
        /// </summary>
        private string _Value        = default(string);
        private DataPoint _owner     = null;

        #region Custom Events

        public event PropertyChangedEventHandler ValueChanged;
        private void OnValueChanged()
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, new PropertyChangedEventArgs("Value"));
            }
        }
        #endregion

        #region Custom Properties

        [LCategory("Data")]
        [LDisplayName("DataValueValue")]
        [LDescription("DataValueValueDesc")]
        public string Value
        {
            get { return _Value; }
            set
            {
                // Assigning the same text, or null over null, returns before any undo step, dirty
                // flag or event.
                if (Object.Equals(_Value, value)) return;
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
        #endregion

        #region Construction
        public DataValue()
            : base()
        {
            RegisterXmlSerializableMembers();
        }
        #endregion

        public override IServiceProvider ExternalServices
        {
            get
            {
                // A value not yet attached to a point has no services.
                if (_owner == null) return null;
                return _owner.ExternalServices;
            }
        }
        public bool IsEmpty
        {
            // True for both null and the empty string, so a value cleared to "" counts as empty.
            get { return string.IsNullOrEmpty(Value); }
        }

        [Browsable(false)]
        public DataPoint Owner
        {
            get { return _owner; }
            set { _owner = value; }
        }

        public string RdlName
        {
            get { return "DataValue"; }
        }

        public override object Clone()
        {
            DataValue cloned = (DataValue)base.Clone();

            // The clone starts without handlers or an owner, so it neither notifies the original's
            // subscribers nor looks up services through the original's point.
            cloned.ValueChanged = null;
            cloned.Owner = null;

            // The constructor's descriptor captures the original instance, so the clone registers
            // its own.
            cloned.RegisterXmlSerializableMembers();

            return cloned;
        }

        private void RegisterXmlSerializableMembers()
        {
            RegisterXmlSerializableMember(
                new PersistentXmlSerializableMemberDescriptor<string>(
                    "Value",
                    delegate() { return _Value; },
                    delegate(XmlReader reader)
                    {
                        // Loading assigns the field directly, bypassing the undo step, dirty
                        // tracking and ValueChanged.
                        _Value = XmlDeserializationUtils.DeserializeStringMember(reader);
                    }
                )
            );
        }
    }
}

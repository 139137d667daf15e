/*
 * Describes whether a report item is hidden, through a value that can be parametrized, and which
 * toggle item controls its visibility. Both properties appear in the property grid. Changing
 * either one records an undo step through UndoPolicy and sets IsDirty. Both values are read and
 * written as XML through member descriptors registered with the base model item.
 */
using System;
using System.Xml;
using System.ComponentModel;
using Ralvatix.Reporting.Core.Resources;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Reporting.Core.DesignerModel.Utils;
using Ralvatix.Reporting.Core.DesignerModel.XmlSerialization;
using System.Drawing.Design;

namespace Ralvatix.Reporting.Core.DesignerModel
{
    [TypeConverter(typeof(ExpandablePropertiesConverter))]
    public class VisibilityDescriptor : ModelItem,
        IOwnedObject<ReportItem>
    {
        private ParametrizeableValue<bool> _Hidden;
        private string _ToggleItem;

        public VisibilityDescriptor()
        {
            // Hidden starts as false.
            _Hidden = new ParametrizeableValue<bool>(false);

            RegisterXmlSerializableMembers();
        }
        [LDisplayName("Hidden")]
        [LDescription("HiddenDesc")]
        [Editor(typeof(ParametrizedBooleanTypeEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(ParametrizedBooleanTypeConverter))]
        public virtual ParametrizeableValue<bool> Hidden
        {
            get { return _Hidden; }
            set
            {
                // Assigning an equal value records nothing and leaves IsDirty unchanged.
                if (value != _Hidden)
                {
                    // The transaction is created with the old value before the field is
                    // overwritten.
                    using (var transaction = Ralvatix.Tools.UndoServices.PropertyCommand<ParametrizeableValue<bool>>.CreateTransaction(UndoPolicy, Strings.VisibilityHiddenChanged, this, "Hidden", _Hidden))
                    {
                        _Hidden = value;

                        IsDirty = true;
                        if (transaction != null) transaction.Commit();
                    }
                }
            }
        }

        [LDisplayName("VisibilityToggleItem")]
        [LDescription("VisibilityToggleItemDesc")]
        [TypeConverter(typeof(ToggleItemNameConverter))]
        public virtual string ToggleItem
        {
            get { return _ToggleItem; }
            set
            {
                if (_ToggleItem != value)
                {
                    // The name is checked against the section's ToggleItems only when the
                    // descriptor is attached to an item that has an OwnerSection. A detached
                    // descriptor accepts any name, and null or empty always passes.
                    if (Owner != null && Owner.OwnerSection != null && !string.IsNullOrEmpty(value) && !Owner.OwnerSection.ToggleItems.Contains(value))
                    {
                        throw new ArgumentException(Strings.InvalidToggleItem);
                    }

                    using (var transaction = Ralvatix.Tools.UndoServices.PropertyCommand<string>.CreateTransaction(UndoPolicy, Strings.ToggleItemChanged, this, "ToggleItem", _ToggleItem))
                    {
                        _ToggleItem = value;

                        IsDirty = true;
                        if (transaction != null) transaction.Commit();
                    }
                }
            }
        }

        [Browsable(false)]
        public bool IsOverridden
        {
            // && binds tighter than ||, so this is true when Hidden is not empty or ToggleItem is
            // a non-empty string.
            get { return !_Hidden.IsEmpty || _ToggleItem != null && _ToggleItem != string.Empty; }
        }

        public override IServiceProvider ExternalServices
        {
            get
            {
                // Services come from the owning report item, so a detached descriptor has none.
                return Owner == null ? null : Owner.ExternalServices;
            }
        }

        [Browsable(false)]
        public ReportItem Owner { get; set; }

        public override object Clone()
        {
            VisibilityDescriptor descriptor = (VisibilityDescriptor)base.Clone();
            // The registered delegates read and write this instance's fields, so the copy
            // registers its own set bound to itself.
            descriptor.RegisterXmlSerializableMembers();
            return descriptor;
        }

        private void RegisterXmlSerializableMembers()
        {
            // The reader callbacks assign the fields directly, bypassing the property setters with
            // their validation, undo and IsDirty updates.
            RegisterXmlSerializableMember(new XmlSerializableMemberDescriptor<ParametrizeableValue<bool>>("Hidden", delegate() { return _Hidden; }, delegate(XmlReader reader) { _Hidden = XmlDeserializationUtils.DeserializeXmlSerializableMember<ParametrizeableValue<bool>>(reader); }));
            RegisterXmlSerializableMember(new XmlSerializableMemberDescriptor<string>("ToggleItem", delegate() { return _ToggleItem; }, delegate(XmlReader reader) { _ToggleItem = XmlDeserializationUtils.DeserializeStringMember(reader); }));
        }
    }
}

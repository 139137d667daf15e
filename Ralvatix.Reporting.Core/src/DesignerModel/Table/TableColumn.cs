namespace Ralvatix.Reporting.Core.DesignerModel.Table
{
    using System;
    using System.ComponentModel;

    using Ralvatix.Reporting.Core.DesignerModel.Utils;
    using Ralvatix.Reporting.Core.DesignerModel.XmlSerialization;
    using Ralvatix.Reporting.Core.Resources;
    using Ralvatix.Tools.UndoServices;

    using Strings = Ralvatix.Reporting.Core.Resources.Strings;

    /// <summary>
    /// Represents a table column.
    /// </summary>
    public class TableColumn : ModelItem, IOwnedObject<TableReportItem>, IXmlNameProvider
    {
        /// <summary>
        /// Indicates whether this column is included in the table headers
        /// </summary>
        private bool _fixedHeader;

        /// <summary>
        /// Owner report, may be null.
        /// </summary>
        private TableReportItem _owner;

        /// <summary>
        /// Visibility of the column.
        /// </summary>
        private VisibilityDescriptor _visibility;

        /// <summary>
        /// Width of the column within the table.
        /// </summary>
        private Dimension _width;

        /// <summary>
        /// Initializes a new instance of the <see cref="TableColumn"/> class.
        /// </summary>
        public TableColumn()
        {
            // Visibility is created once and never replaced outside Clone, so the property has no
            // setter and is edited in place.
            _visibility = new VisibilityDescriptor();
            RegisterXmlSerializableMembers();
        }

        /// <summary>
        /// External services provided.
        /// </summary>
        public override IServiceProvider ExternalServices
        {
            get
            {
                if (Owner == null)
                {
                    return null;
                }

                return Owner.ExternalServices;
            }
        }

        /// <summary>
        /// Column width
        /// </summary>
        [Browsable(true)]
        [LDisplayName("Width")]
        [LDescription("TableColWidthDesc")]
        [LCategory("Layout")]
        public Dimension Width
        {
            get
            {
                return _width;
            }

            set
            {
                // Setting the same width records no undo step and does not mark the column dirty.
                if (value == _width)
                {
                    return;
                }

                // The old width is captured before the change so undo can restore it.
                using (Transaction tran = PropertyCommand<Dimension>.CreateTransaction(UndoPolicy, Strings.TableColumnWidthSet, this, "Width", _width))
                {
                    _width = value;
                    IsDirty = true;
                    // The owner is told only after the field changes, so a table relayout reads
                    // the new width.
                    OnWidthChanged();

                    if (tran != null)
                    {
                        tran.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Column visibility properties.
        /// </summary>
        public VisibilityDescriptor Visibility
        {
            get
            {
                return _visibility;
            }
        }

        /// <summary>
        /// Gets or sets boolean value indicating if the particular column is part of the table header
        /// </summary>
        [Browsable(true)]
        [LDisplayName("FixedHeader")]
        [LDescription("FixedHeaderDesc")]
        [LCategory("Layout")]
        public bool FixedHeader
        {
            get { return _fixedHeader; }

            set
            {
                if (value == _fixedHeader)
                {
                    return;
                }

                // FixedHeader does not notify the owner; it only affects what is saved.
                using (Transaction tran = PropertyCommand<bool>.CreateTransaction(UndoPolicy, Strings.FixedHeaderChanged, this, "FixedHeader", _fixedHeader))
                {
                    _fixedHeader = value;
                    IsDirty = true;

                    if (tran != null)
                    {
                        tran.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Owner report of the column
        /// </summary>
        [Browsable(false)]
        public TableReportItem Owner
        {
            get
            {
                return _owner;
            }
        }

        /// <summary>
        /// See <see cref="IXmlNameProvider"/>
        /// </summary>
        string IXmlNameProvider.RdlName
        {
            get
            {
                return "TableColumn";
            }
        }

        /// <summary>
        /// See <see cref="IOwnedObject{TableEntity}"/>
        /// </summary>
        TableReportItem IOwnedObject<TableReportItem>.Owner
        {
            get
            {
                return _owner;
            }

            // Only the owning collection sets this, through the interface, so the public Owner
            // stays read-only.
            set
            {
                _owner = value;
            }
        }

        /// <summary>
        /// Determines whether the item has unsaved changes. 
        /// </summary>
        public override bool IsDirty
        {
            get
            {
                if (base.IsDirty)
                {
                    return true;
                }

                // Edits inside the visibility descriptor count as column changes even though the
                // descriptor itself is never replaced.
                if (_visibility.IsDirty)
                {
                    return true;
                }

                return false;
            }

            set
            {
                base.IsDirty = value;
            }
        }

        /// <summary>
        /// Marks the item as not dirty.
        /// </summary>
        public override void ResetDirty()
        {
            base.ResetDirty();
            _visibility.ResetDirty();
        }

        /// <summary>
        /// Clones the object.
        /// </summary>
        public override object Clone()
        {
            TableColumn clone = (TableColumn)base.Clone();

            // visibility is not read-only property, it has concrete value that should be 
            // retained.
            clone._visibility = (VisibilityDescriptor)_visibility.Clone();

            // owner is not copied, must be null.
            clone._owner = null;

            // restore xml declarations
            clone.RegisterXmlSerializableMembers();

            return clone;
        }

        #region Events

        /// <summary>
        /// Fires event and notifies the owner of width change.
        /// </summary>
        private void OnWidthChanged()
        {
            if (Owner != null)
            {
                Owner.OnColumnWidthChanged(this);
            }
        }

        #endregion

        #region Xml serialization

        /// <summary>
        /// Registers members that should be serialized.
        /// </summary>
        private void RegisterXmlSerializableMembers()
        {
            // Width always appears in the XML, even when unset.
            RegisterXmlSerializableMember(new PersistentXmlSerializableMemberDescriptor<Dimension>("Width",
                delegate
                {
                    return _width;
                },
                delegate(System.Xml.XmlReader reader)
                {
                    _width = XmlDeserializationUtils.DeserializeXmlSerializableMember<Dimension>(reader);
                }
                ));

            RegisterXmlSerializableMember(new ConditionalXmlSerializableMemberDescriptor<VisibilityDescriptor>("Visibility",
                delegate
                {
                    return _visibility;
                },
                delegate(System.Xml.XmlReader reader)
                {
                    XmlDeserializationUtils.ReadXmlSerializableMember(reader, _visibility);
                },
                delegate(VisibilityDescriptor value)
                {
                    // Visibility is written only when it overrides the defaults, which keeps the
                    // saved XML short.
                    return value != null && value.IsOverridden;
                }
                ));


            RegisterXmlSerializableMember(new XmlSerializableMemberDescriptor<bool>("FixedHeader",
                delegate
                {
                    return _fixedHeader;
                },
                delegate(System.Xml.XmlReader reader)
                {
                    _fixedHeader = XmlDeserializationUtils.DeserializeBoolMember(reader);
                }
                ));
        }

        #endregion
    }
}

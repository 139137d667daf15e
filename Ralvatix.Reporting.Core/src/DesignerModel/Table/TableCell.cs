namespace Ralvatix.Reporting.Core.DesignerModel.Table
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel.Design;

    using Ralvatix.Reporting.Core.DesignerModel.Styles;
    using Ralvatix.Reporting.Core.DesignerModel.Utils;
    using Ralvatix.Reporting.Core.DesignerModel.XmlSerialization;
    using Ralvatix.Reporting.Core.Resources;
    using Ralvatix.Tools.UndoServices;

    using Strings = Ralvatix.Reporting.Core.Resources.Strings;

    /// <summary>
    /// A cell within the <see cref="TableRow"/> of the <see cref="TableReportItem"/>. 
    /// The cell may contain <see cref="ReportItem"/> strictly one <see cref="ReportItem"/> and 
    /// <see cref="ReportStyle"/> of the embedded item has no relevance in the final report.
    /// </summary>
    internal class TableCell : ModelItem, IOwnedObject<TableRow>, IXmlNameProvider
    {
        /// <summary>
        /// Row owner of the cell. Can be <see langword="null"/> if no item was ever inserted.
        /// </summary>
        private TableRow _owner;

        /// <summary>
        /// Column span
        /// </summary>
        private int _colSpan = 1;

        /// <summary>
        /// <see cref="ReportItem"/> contained within cell. 
        /// </summary>
        private ReportItemsCollection _reportItems;

        /// <summary>
        /// Initializes a new instance of the <see cref="TableCell"/> class.
        /// </summary>
        public TableCell()
        {
            // The cell starts empty; Initialize or XML loading must supply its single report item
            // before NestedReportItem or Clone are used.
            _reportItems = new ReportItemsCollection();

            // Registration happens after the collection exists because the serializer delegates
            // read the field directly.
            RegisterXmlSerializableMembers();
        }

        /// <summary>
        /// A report item that is included in given cell. 
        /// </summary>
        public ICollection<ReportItem> ReportItems => _reportItems;

        /// <summary>
        /// External services provided.
        /// </summary>
        public override IServiceProvider ExternalServices
        {
            get
            {
                // A cell not yet placed in a row has no services, so callers get null rather than
                // an exception.
                if (Owner == null)
                {
                    return null;
                }

                return Owner.ExternalServices;
            }
        }

        /// <summary>
        /// Table of owner of the row containing the cell (if any)
        /// </summary>
        public TableReportItem OwnerTable
        {
            get
            {
                if (Owner == null)
                {
                    return null;
                }

                return Owner.OwnerTable;
            }
        }

        /// <summary>
        /// Returns the owner row (if any).
        /// </summary>
        internal TableRow Owner
        {
            get
            {
                return _owner;
            }

            set
            {
                // The field is set first so RenewOwnerTable reads the new row's table when it
                // rebinds the item collection.
                _owner = value;
                RenewOwnerTable();
            }
        }

        /// <summary>
        /// Reference to the nested report item. Returns <see langword="null"/> if cell is empty.
        /// </summary>
        public ReportItem NestedReportItem
        {
            get
            {
                if (_reportItems.Count > 0)
                {
                    return _reportItems[0];
                }
                else
                {
                    return null;
                }
            }

            internal set
            {
                // Assigning the same item is a no-op, except during undo or redo, where the row is
                // still told so the UI can resync with the restored state.
                if (value == NestedReportItem)
                {
                    if (UndoManager.Instance.IsInOperation)
                    {
                        OnNestedReportItemChanged();
                    }

                    return;
                }

                // The previous item is recorded before the swap so undo can put it back through
                // the same property.
                using (Transaction tran = PropertyCommand<ReportItem>.CreateTransaction(UndoPolicy, Strings.NestedReportItemChanged, this, "NestedReportItem", NestedReportItem))
                {
                    ReportItem previousItem = NestedReportItem;
                    // This assumes the cell already holds exactly one item; an empty cell makes
                    // RemoveAt and the style clone below fail.
                    _reportItems.RemoveAt(0);
                    _reportItems.Add(value);
                    // The new item takes over a copy of the old item's style, so replacing content
                    // never changes the cell's look, and the two items never share one style
                    // object.
                    value.ReportStyle = (StyleDescriptor)previousItem.ReportStyle.Clone();
                    // Both flags are flipped so only the item actually in the cell counts as
                    // nested.
                    previousItem.IsNestedInCell = false;
                    value.IsNestedInCell = true;

                    IsDirty = true;
                    OnNestedReportItemChanged();

                    if (tran != null)
                    {
                        tran.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Column span. 1 is default value, meaning the cell is standing alone. If the colspan is 2, the cell is standing
        /// above the other columns and is being hidden.
        /// </summary>
        public int ColSpan
        {
            get { return _colSpan; }

            set
            {
                if (value == _colSpan)
                {
                    return;
                }

                // An outer transaction on the whole table groups the span change with whatever the
                // row does to neighbouring cells, so one undo step reverts all of it.
                using (Transaction tran = TableRowColumnChangeUndoCommand.CreateTransaction(UndoPolicy, Strings.ColSpanChanged, OwnerTable))
                {
                    // During undo or redo the row is told not to redo its internal processing,
                    // because the recorded table-level command restores that state itself.
                    SetColSpanInternal(value, !UndoManager.Instance.IsInOperation);

                    IsDirty = true;

                    if (tran != null)
                    {
                        tran.Commit();
                    }
                }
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

                // Changes to the nested item count as changes to the cell, so saving a report sees
                // edits made inside a cell.
                if (_reportItems.IsDirty)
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
        /// See <see cref="IOwnedObject{TableRow}"/>
        /// </summary>
        TableRow IOwnedObject<TableRow>.Owner
        {
            get { return Owner; }
            set { Owner = value; }
        }

        /// <summary>
        /// See <see cref="IXmlNameProvider"/>
        /// </summary>
        string IXmlNameProvider.RdlName
        {
            get
            {
                return "TableCell";
            }
        }

        /// <summary>
        /// Marks the item as not dirty.
        /// </summary>
        public override void ResetDirty()
        {
            base.ResetDirty();
            _reportItems.ResetDirty();
        }

        /// <summary>
        /// Prepares a new instance of the table item cell.
        /// </summary>
        public void Initialize()
        {
            // The default item gets a fresh name from the services before it is added, so names
            // stay unique across the report.
            ReportItem cellItem = ReportItemsCreationManager.CreateDefaultReportItemInstance(ExternalServices);
            cellItem.IsNestedInCell = true;
            cellItem.AcquireNewName(ExternalServices);

            _reportItems.Add(cellItem);

            // New cells get a solid border by default so the grid is visible in the designer.
            cellItem.ReportStyle.BorderStyle.Default = new ParametrizeableValue<ReportBorderStyleEnum>(ReportBorderStyleEnum.Solid);
        }

        /// <summary>
        /// Creates a detailed copy of the object. Row and cell merging is not allowed.
        /// </summary>
        public override object Clone()
        {
            // The base clone copies fields shallowly; every reference below is replaced so the
            // clone shares nothing with this cell.
            TableCell clone = (TableCell)base.Clone();

            // initialize all collections, references and events that were maybe copied as references by the base clone
            // method

            clone._reportItems = new ReportItemsCollection();

            // report items must be cloned
            ReportItem clonedItem = (ReportItem)NestedReportItem.Clone();
            // ZIndex is copied explicitly because the item clone is not relied on to keep it.
            clonedItem.ZIndex = NestedReportItem.ZIndex;

            clone._reportItems.Add(clonedItem);

            // cloned cell is not added anywhere
            clone._owner = null;

            // The serializer delegates registered by the base clone capture the original's fields,
            // so they are registered again against the clone.
            clone.RegisterXmlSerializableMembers();

            return clone;
        }

        /// <summary>
        /// Renews references to the owner of the table, whenever the row is added, removed or the row itself is cloned
        /// </summary>
        internal void RenewOwnerTable()
        {
            // Keeps the nested items pointed at the current table, or at null once the cell leaves
            // a table.
            _reportItems.Owner = OwnerTable;
        }

        /// <summary>
        /// Increments internal property of the <see cref="ColSpan"/> without checks and events.
        /// </summary>
        internal void IncrementColSpanInternal()
        {
            // Used by the row when adjusting spans around inserted or removed columns; passing
            // false stops the row from reacting to its own adjustment again.
            SetColSpanInternal(_colSpan + 1, false);
        }

        /// <summary>
        /// Decrements internal property of the <see cref="ColSpan"/> without checks and events.
        /// </summary>
        internal void DescrementColSpanInternal()
        {
            SetColSpanInternal(_colSpan - 1, false);
        }

        /// <summary>
        /// Sets the colspan property.
        /// </summary>
        /// <param name="value">New column span.</param>
        /// <param name="internalProcessingNeeded">If <see langword="true"/> internal property was set, 
        /// this means there should not be any parenting in the future and so be it. No security
        /// checks. <paramref name="internalProcessingNeeded"/> tells us if there is not other internal stuff
        /// needed and if whole thing must be gone through.</param>
        private void SetColSpanInternal(int value, bool internalProcessingNeeded)
        {
            using (Transaction tran = PropertyCommand<int>.CreateTransaction(UndoPolicy, Strings.ColSpanChanged, this, "ColSpan", _colSpan))
            {
                int previousColSpan = _colSpan;
                // The old value is kept so the row can compute how many columns the span gained or
                // lost.
                _colSpan = value;
                OnColSpanChanged(previousColSpan, internalProcessingNeeded);

                if (tran != null)
                {
                    tran.Commit();
                }
            }
        }

        #region Events

        /// <summary>
        /// Notifies the row about the nested report item change.
        /// </summary>
        private void OnNestedReportItemChanged()
        {
            // dirty flag is not touching, since the row item just notifies it's parent about the event.
            if (_owner != null)
            {
                _owner.OnCellNestedReportItemChanged(this, NestedReportItem);
            }
        }

        /// <summary>
        /// Raises the colspan changed event.
        /// </summary>
        /// <param name="oldValue">Previous colspan value.</param>
        /// <param name="internalProcessingNeeded">If <see langword="true"/> internal property was set, 
        /// this means there should not be any parenting in the future and so be it. No security
        /// checks. <paramref name="internalProcessingNeeded"/> tells us if there is no other internal stuff
        /// needed and if whole thing must be gone through.</param>
        private void OnColSpanChanged(int oldValue, bool internalProcessingNeeded)
        {
            if (_owner != null)
            {
                _owner.OnCellColSpanChanged(this, _colSpan, oldValue, internalProcessingNeeded);
            }
        }
        #endregion

        #region Xml serialization

        /// <summary>
        /// Registers all members that should be serialized to Xml.
        /// </summary>
        private void RegisterXmlSerializableMembers()
        {
            RegisterXmlSerializableMember(new CollectionXmlSerializableMemberDescriptor("ReportItems",
                delegate
                {
                    return _reportItems;
                },
                delegate(System.Xml.XmlReader reader)
                {
                    XmlDeserializationUtils.ReadXmlSerializableMember(reader, _reportItems);

                    // Exactly one item is required; zero or several nested items in the XML make
                    // the load fail rather than leave a cell NestedReportItem cannot handle.
                    if (_reportItems.Count != 1)
                    {
                        throw new ReportingException(Strings.CellMustContainExactlyOneReportItem);
                    }

                    // The flag is not stored in the XML, so it is restored here after loading.
                    _reportItems[0].IsNestedInCell = true;
                }
                ));

            RegisterXmlSerializableMember(new XmlSerializableMemberDescriptor<int>("ColSpan",
                delegate
                {
                    return _colSpan;
                },
                delegate(System.Xml.XmlReader reader)
                {
                    // The span is set straight into the field while loading, so no undo entry or
                    // row event is produced.
                    _colSpan = XmlDeserializationUtils.DeserializeIntMember(reader);
                }
                ));
        }
        #endregion
    }
}

/*
 * Models a table data region for the report designer. A column collection is shared by three row
 * sections (header, details and footer), each of which can be switched off, and each cell can hold
 * a nested report item. Structural edits open an undo transaction, lock view notification on the
 * table and its nested items, apply the change, unlock, reload the view and then commit. The
 * internal On... handlers react to added or removed rows and columns: they resize the table to
 * match and raise the table-level events. The Height and Width setters work the other way, scaling
 * every row or column proportionally, and _isInitialized together with the undo manager's
 * IsInOperation state decides when these automatic adjustments run.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using Ralvatix.Reporting.Core.DesignerModel.ReportItemsTypeDescriptors;
using Ralvatix.Reporting.Core.DesignerModel.Utils;
using Ralvatix.Reporting.Core.DesignerModel.XmlSerialization;
using Ralvatix.Reporting.Core.Resources;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

#endregion

namespace Ralvatix.Reporting.Core.DesignerModel.Table
{
    /// <summary>
    /// The description provider attribute lets designers and property grids get this item's
    /// property descriptors from TableReportItemTypeDescriptionProvider instead of plain
    /// reflection. The class implements several container interfaces, but z-order operations on its
    /// nested items are rejected further down.
    /// </summary>
    [TypeDescriptionProvider(typeof (TableReportItemTypeDescriptionProvider))]
    public sealed class TableReportItem : DataRegion, IInitializableReportItem, IInternalReportItemsContainer,
        IReportItemsContainer, IUndoPolicyProvider, IDesignMode, ICellularReportItemsContainer
    {
        /// <summary>
        /// Returned by ReportItemClassName, so every instance reports the same class name.
        /// </summary>
        public const string ClassName = "Table";
        /// <summary>
        /// Used by Initialize both as the number of starting columns and as the divisor for the
        /// starting row height, so a fresh table gets three columns and three rows (one each in
        /// header, details and footer).
        /// </summary>
        private const int DefaultTableColumnsCount = 3;

        private TableColumnsCollection _columns;
        private TableDetails _details;

        /// <summary>
        /// The three presence flags start true. The section objects are created empty in the
        /// constructor either way, and the flags decide which sections count towards row totals,
        /// dirtiness, nested items and serialization.
        /// </summary>
        private bool _detailsPresent = true;
        private bool _footerPresent = true;
        private bool _headerPresent = true;
        /// <summary>
        /// Stays false until Initialize or ReadXml finishes. While it is false, adding rows or
        /// columns does not grow the table's Height or Width.
        /// </summary>
        private bool _isInitialized;
        /// <summary>
        /// Fallback service provider set by Initialize and cleared on clones. ExternalServices
        /// returns it only when the base class has none.
        /// </summary>
        private IServiceProvider _externalServices;

        /// <summary>
        /// Starts with no columns and three sections that have no rows, all flagged present.
        /// Initialize or ReadXml is expected to fill in columns and rows afterwards. The
        /// serializable members are registered here because their accessors read this instance's
        /// fields.
        /// </summary>
        public TableReportItem()
        {
            _columns = new TableColumnsCollection(this);
            Header = new TableHeaderFooter(this);
            Footer = new TableHeaderFooter(this);
            _details = new TableDetails(this);
            _headerPresent = true;
            _footerPresent = true;

            RegisterXmlSerializableMembers();
        }

        /// <summary>
        /// Counts every column in the collection. Unlike the row counts, this is not affected by
        /// any presence flag.
        /// </summary>
        [Browsable(false)]
        public int ColumnsCount
        {
            get
            {
                return _columns.Count;
            }
        }

        public override string ReportItemClassName
        {
            get
            {
                return ClassName;
            }
        }

        [LCategory("Layout")]
        [LDisplayName("TableHeaderPresent")]
        [LDescription("TableHeaderPresentDesc")]
        public bool HeaderPresent
        {
            get
            {
                return _headerPresent;
            }
            // Rejects a change that would leave all three sections absent. Otherwise it records an
            // undo entry holding the old value, flips the flag inside a view-notification lock and
            // then reloads the view. OnHeaderPresentChanged adds or removes the rows inside the
            // same transaction.
            set
            {
                if (value == _headerPresent)
                {
                    return;
                }
                // Checks the combination as it would be after the change. For example, with
                // details and footer already absent, setting false here throws ArgumentException
                // before anything is modified.
                if (!CheckSectionsPresentValues(value, _detailsPresent, _footerPresent))
                {
                    throw new ArgumentException(Strings.AtLeastOneSectionMustBePresent);
                }

                using (Transaction ut = PropertyCommand<bool>.CreateTransaction(UndoPolicy,
                    Strings.HeaderPresentChanged, this, "HeaderPresent", _headerPresent))
                {
                    LockViewNotification();
                    try
                    {
                        _headerPresent = value;
                        IsDirty = true;
                        OnHeaderPresentChanged();
                    }
                    finally
                    {
                        UnlockViewNotification();
                    }
                    // ReloadView runs only after the lock is released, so the view rebuilds once
                    // from the final state. The commit comes last, so a failure before it leaves
                    // the transaction uncommitted when it is disposed.
                    ReloadView();

                    // CreateTransaction can return null, so the commit is guarded here and in
                    // every other transaction block of this class.
                    if (ut != null)
                    {
                        ut.Commit();
                    }
                }
            }
        }

        [LCategory("Layout")]
        [LDisplayName("TableDetailsPresent")]
        [LDescription("TableDetailsPresentDesc")]
        public bool DetailsPresent
        {
            get
            {
                return _detailsPresent;
            }
            // Same sequence as HeaderPresent. The section check passes the new value in the
            // details position, and OnDetailsPresentChanged inserts a details row at index 0 when
            // switched on or removes every details row when switched off.
            set
            {
                if (value == _detailsPresent)
                {
                    return;
                }
                if (!CheckSectionsPresentValues(_headerPresent, value, _footerPresent))
                {
                    throw new ArgumentException(Strings.AtLeastOneSectionMustBePresent);
                }
                using (Transaction ut = PropertyCommand<bool>.CreateTransaction(UndoPolicy,
                    Strings.DetailsPresentChanged, this, "DetailsPresent", _detailsPresent))
                {
                    LockViewNotification();
                    try
                    {
                        _detailsPresent = value;
                        IsDirty = true;
                        OnDetailsPresentChanged();
                    }
                    finally
                    {
                        UnlockViewNotification();
                    }
                    ReloadView();

                    if (ut != null)
                    {
                        ut.Commit();
                    }
                }
            }
        }

        [LCategory("Layout")]
        [LDisplayName("TableFooterPresent")]
        [LDescription("TableFooterPresentDesc")]
        public bool FooterPresent
        {
            get
            {
                return _footerPresent;
            }
            // Same sequence as HeaderPresent for the footer. Switching it on adds one footer row
            // of the default height, which grows the table, and switching it off removes all
            // footer rows.
            set
            {
                if (value == _footerPresent)
                {
                    return;
                }
                if (!CheckSectionsPresentValues(_headerPresent, _detailsPresent, value))
                {
                    throw new ArgumentException(Strings.AtLeastOneSectionMustBePresent);
                }
                using (Transaction ut = PropertyCommand<bool>.CreateTransaction(UndoPolicy,
                    Strings.FooterPresentChanged, this, "FooterPresent", _footerPresent))
                {
                    LockViewNotification();
                    try
                    {
                        _footerPresent = value;
                        IsDirty = true;
                        OnFooterPresentChanged();
                    }
                    finally
                    {
                        UnlockViewNotification();
                    }
                    ReloadView();

                    if (ut != null)
                    {
                        ut.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Returns 0 for an absent header even if its row collection still holds rows. Callers that
        /// need the physical rows, such as GetRows, read the collections directly.
        /// </summary>
        [Browsable(false)]
        public int HeaderRowsCount
        {
            get
            {
                if (!_headerPresent)
                {
                    return 0;
                }
                return Header.TableRows.Count;
            }
        }

        [Browsable(false)]
        public int DetailsRowsCount
        {
            get
            {
                if (!_detailsPresent)
                {
                    return 0;
                }
                return _details.TableRows.Count;
            }
        }

        [Browsable(false)]
        public int FooterRowsCount
        {
            get
            {
                if (!_footerPresent)
                {
                    return 0;
                }
                return Footer.TableRows.Count;
            }
        }

        /// <summary>
        /// The table counts as dirty if its own flag, the columns or any present section is dirty.
        /// Changes inside an absent section are ignored. The setter only touches the base flag, so
        /// setting false does not clear child flags; ResetDirty does that.
        /// </summary>
        public override bool IsDirty
        {
            get
            {
                if (base.IsDirty)
                {
                    return true;
                }
                if (_columns.IsDirty)
                {
                    return true;
                }
                if (_detailsPresent && _details.IsDirty)
                {
                    return true;
                }
                if (_headerPresent && Header.IsDirty)
                {
                    return true;
                }
                if (_footerPresent && Footer.IsDirty)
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
        /// Reads as false whenever the header is absent. Setting the value with no header throws
        /// ReportingException instead of storing it for later.
        /// </summary>
        [LCategory("Layout")]
        [LDisplayName("TableHeaderRepeatOnNewPage")]
        [LDescription("TableHeaderRepeatOnNewPageDesc")]
        public bool HeaderRepeatOnNewPage
        {
            get
            {
                return _headerPresent && Header.RepeatOnNewPage;
            }
            set
            {
                if (_headerPresent)
                {
                    Header.RepeatOnNewPage = value;
                }
                else
                {
                    throw new ReportingException(Strings.HeaderIsNotPresent);
                }
            }
        }

        /// <summary>
        /// Same presence rule as HeaderRepeatOnNewPage: false when there is no header, and setting
        /// it throws ReportingException.
        /// </summary>
        [LCategory("Layout")]
        [LDisplayName("TableFixedHeader")]
        [LDescription("TableFixedHeaderDesc")]
        public bool FixedHeader
        {
            get
            {
                return _headerPresent && Header.FixedHeader;
            }
            set
            {
                if (_headerPresent)
                {
                    Header.FixedHeader = value;
                }
                else
                {
                    throw new ReportingException(Strings.HeaderIsNotPresent);
                }
            }
        }

        /// <summary>
        /// Mirrors HeaderRepeatOnNewPage for the footer: it reads false and rejects writes with
        /// ReportingException when the footer is absent.
        /// </summary>
        [LCategory("Layout")]
        [LDisplayName("TableFooterRepeatOnNewPage")]
        [LDescription("TableFooterRepeatOnNewPageDesc")]
        public bool FooterRepeatOnNewPage
        {
            get
            {
                return _footerPresent && Footer.RepeatOnNewPage;
            }
            set
            {
                if (_footerPresent)
                {
                    Footer.RepeatOnNewPage = value;
                }
                else
                {
                    throw new ReportingException(Strings.FooterIsNotPresent);
                }
            }
        }

        /// <summary>
        /// Prefers the provider from the base class. The one passed to Initialize is used only when
        /// the base returns null.
        /// </summary>
        public override IServiceProvider ExternalServices
        {
            get
            {
                return base.ExternalServices ?? _externalServices;
            }
        }

        public override Dimension Height
        {
            get
            {
                return base.Height;
            }
            // The requested height is clamped and then spread over all rows proportionally inside
            // an undo transaction.
            set
            {
                if (Height == value)
                {
                    return;
                }
                // The count covers present sections only and sets the minimum height. For example,
                // with header and details present and two rows each, any value below 4 ×
                // SectionHeightMin is raised to that.
                int rowsCount = HeaderRowsCount + DetailsRowsCount + FooterRowsCount;
                // The upper clamp uses one pixel less than SectionHeightMax. The lower clamp is
                // applied afterwards, so if SectionHeightMin times the row count is above the
                // maximum, the minimum wins.
                if (value.Pixels > ReportLayoutConstants.SectionHeightMax.Pixels)
                {
                    value = new Dimension(ReportLayoutConstants.SectionHeightMax.Pixels - 1);
                }
                if (value.Pixels < ReportLayoutConstants.SectionHeightMin.Pixels*rowsCount)
                {
                    value = new Dimension(ReportLayoutConstants.SectionHeightMin.Pixels*rowsCount);
                }
                using (Transaction ut = TableRowColumnChangeUndoCommand.CreateTransaction(
                    UndoPolicy, Strings.TableHeightChanged, this))
                {
                    // A zero previous height skips row scaling, because the proportional factor
                    // would divide by zero. The new height is still stored.
                    Dimension oldHeight = Height;
                    base.Height = value;
                    if (oldHeight.Pixels != 0)
                    {
                        SetItemsHeight(oldHeight, Height);
                    }
                    if (ut != null)
                    {
                        ut.Commit();
                    }
                }
            }
        }

        public override Dimension Width
        {
            get
            {
                return base.Width;
            }
            // Clamps to SectionWidthMax and to SectionWidthMin per column, then rescales every
            // column by the same factor inside an undo transaction. During Initialize the width is
            // set before any column exists, so the minimum is then zero.
            set
            {
                if (Width == value)
                {
                    return;
                }
                if (value.Pixels > ReportLayoutConstants.SectionWidthMax.Pixels)
                {
                    value = new Dimension(ReportLayoutConstants.SectionWidthMax.Pixels);
                }
                if (value.Pixels < ReportLayoutConstants.SectionWidthMin.Pixels*ColumnsCount)
                {
                    value = new Dimension(ReportLayoutConstants.SectionWidthMin.Pixels*ColumnsCount);
                }
                using (Transaction ut = TableRowColumnChangeUndoCommand.CreateTransaction(UndoPolicy,
                    Strings.TableWidthChanged, this))
                {
                    // Scaling is skipped when the old width is zero. Otherwise SetItemsWidth
                    // multiplies each column width by new width divided by current column total.
                    Dimension oldWidth = Width;
                    base.Width = value;
                    if (oldWidth.Pixels != 0)
                    {
                        SetItemsWidth(oldWidth, Width);
                    }
                    if (ut != null)
                    {
                        ut.Commit();
                    }
                }
            }
        }

        #region Internals

        /// <summary>
        /// The header and footer sections are replaced only by Clone, on the copy. The private
        /// setters keep outside code from swapping sections, which would detach handlers added
        /// through the forwarding events.
        /// </summary>
        internal TableHeaderFooter Header { get; private set; }
        internal TableHeaderFooter Footer { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Sets the table size, then builds three equal columns and one row per section. For
        /// example, width 300 and height 90 give columns of 100 each and header, details and footer
        /// rows of 30 each. Since _isInitialized is still false during these additions, the row and
        /// column handlers leave Height and Width as set here. The default border style becomes
        /// solid before the item is marked initialized.
        /// </summary>
        public void Initialize(Dimension width, Dimension height, IServiceProvider services)
        {
            Width = width;
            Height = height;
            _externalServices = services;

            Dimension colWidth = width/(double) DefaultTableColumnsCount;
            for (int i = 0; i < DefaultTableColumnsCount; i++)
            {
                var column = new TableColumn { Width = colWidth };
                _columns.Add(column);
            }

            Dimension rowHeight = height/(double) DefaultTableColumnsCount;
            Header.TableRows.Add(new TableRow {Height = rowHeight});
            _details.TableRows.Add(new TableRow {Height = rowHeight});
            Footer.TableRows.Add(new TableRow {Height = rowHeight});

            ReportStyle.BorderStyle.Default = new ParametrizeableValue<Styles.ReportBorderStyleEnum>(Styles.ReportBorderStyleEnum.Solid);
            _isInitialized = true;
        }

        /// <summary>
        /// Clears the base flag and the columns, but only the present sections, matching how
        /// IsDirty ignores absent ones.
        /// </summary>
        public override void ResetDirty()
        {
            base.ResetDirty();
            _columns.ResetDirty();
            if (_detailsPresent)
            {
                _details.ResetDirty();
            }
            if (_headerPresent)
            {
                Header.ResetDirty();
            }
            if (_footerPresent)
            {
                Footer.ResetDirty();
            }
        }

        /// <summary>
        /// Inserts a column of DefaultTableColWidth at the given position. The table handles the
        /// resulting OnTableColumnAdded by giving each section a cell at that index and widening
        /// the table by the column's width. All of this happens under one undo transaction.
        /// </summary>
        public void AddColumn(int columnOrdNum)
        {
            using (Transaction ut = TableRowColumnChangeUndoCommand.CreateTransaction(UndoPolicy, 
                   Strings.TableColumnAdded, this))
            {
                LockViewNotification();
                try
                {
                    var newColumn = new TableColumn {Width = ReportLayoutConstants.DefaultTableColWidth};
                    _columns.Insert(columnOrdNum, newColumn);
                }
                finally
                {
                    UnlockViewNotification();
                }
                ReloadView();

                if (ut != null)
                {
                    ut.Commit();
                }
            }
        }

        /// <summary>
        /// Removes the column at the given position inside an undo transaction.
        /// OnTableColumnRemoved drops that cell index from every section and narrows the table by
        /// the removed width when no undo operation is running.
        /// </summary>
        public void RemoveColumn(int ordNum)
        {
            using (Transaction ut = TableRowColumnChangeUndoCommand.CreateTransaction(UndoPolicy,
                   Strings.TableColumnRemoved, this))
            {
                LockViewNotification();
                try
                {
                    _columns.RemoveAt(ordNum);
                }
                finally
                {
                    UnlockViewNotification();
                }
                ReloadView();

                if (ut != null)
                {
                    ut.Commit();
                }
            }
        }

        /// <summary>
        /// Starts from the base clone, then gives the copy its own deep-cloned columns and
        /// sections, pointing each section's Owner at the copy. Event fields and the external
        /// services are set to null so handlers subscribed to the source are not carried over. The
        /// serializable members are registered again because the lambdas registered in the
        /// constructor refer to the source instance's fields.
        /// </summary>
        public override object Clone()
        {
            var newItem = (TableReportItem) base.Clone();
            newItem._columns = new TableColumnsCollection(newItem, ArrayUtilities.DeepClone<TableColumn>(_columns));
            newItem.Footer = (TableHeaderFooter) Footer.Clone();
            newItem.Footer.Owner = newItem;
            newItem.Header = (TableHeaderFooter) Header.Clone();
            newItem.Header.Owner = newItem;
            newItem._details = (TableDetails) _details.Clone();
            newItem._details.Owner = newItem;
            newItem._externalServices = null;
            newItem.ReportItemZindexChanged = null;
            newItem.ReportItemsChanged = null;
            newItem.UpdateLockNeeded = null;
            newItem.UpdateUnlockPossible = null;
            newItem.TableColumnAdded = null;
            newItem.TableColumnRemoved = null;
            newItem.TableColumnWidthChanged = null;
            newItem.HeaderPresentChanged = null;
            newItem.DetailsPresentChanged = null;
            newItem.FooterPresentChanged = null;
            newItem.RegisterXmlSerializableMembers();
            return newItem;
        }

        /// <summary>
        /// All presence flags are cleared first, and each section descriptor sets its flag back to
        /// true when its element is read. A section missing from the XML therefore stays absent.
        /// </summary>
        public override void ReadXml(XmlReader reader)
        {
            _headerPresent = _footerPresent = _detailsPresent = false;
            base.ReadXml(reader);

            // After loading, the table is resized to the sum of its rows and columns. Setting
            // Height to that sum rescales rows by the sum divided by itself, which is 1, so the
            // loaded row heights are kept unless a clamp changes the value. _isInitialized is set
            // only afterwards.
            Dimension rowsHeight = GetRowsHeight();
            if (Height != rowsHeight)
            {
                Height = rowsHeight;
            }
            Dimension columnsWidth = GetColumnsWidth();
            if (Width != columnsWidth)
            {
                Width = columnsWidth;
            }
            _isInitialized = true;
        }

        /// <summary>
        /// Direct indexed access into the column collection, with no presence or range checks here.
        /// </summary>
        public Dimension GetColumnWidth(int ordNum)
        {
            return _columns[ordNum].Width;
        }

        /// <summary>
        /// Assigns the column width without opening a transaction in this method.
        /// OnColumnWidthChanged reports the change with the column's index.
        /// </summary>
        public void SetColumnWidth(int ordNum, Dimension width)
        {
            _columns[ordNum].Width = width;
        }

        /// <summary>
        /// Inserts a footer row of DefaultTableRowHeight at the given index under an undo
        /// transaction. Once the table is initialized, OnTableRowAdded then grows the table height
        /// by that row's height.
        /// </summary>
        public void AddFooterRow(int ordNum)
        {
            using (Transaction ut = TableRowColumnChangeUndoCommand.CreateTransaction(UndoPolicy,
                Strings.TableRowAdded, this))
            {
                LockViewNotification();
                try
                {
                    var newRow = new TableRow {Height = ReportLayoutConstants.DefaultTableRowHeight};
                    Footer.TableRows.Insert(ordNum, newRow);
                }
                finally
                {
                    UnlockViewNotification();
                }
                ReloadView();

                if (ut != null)
                {
                    ut.Commit();
                }
            }
        }

        /// <summary>
        /// Removes one details row. Removing the last one also switches DetailsPresent off inside
        /// the same transaction. If details is the only present section, that setter throws
        /// ArgumentException.
        /// </summary>
        public void RemoveDetailsRow(int rowOrdNum)
        {
            using (Transaction ut = TableRowColumnChangeUndoCommand.CreateTransaction(
                UndoPolicy, Strings.TableRowRemoved, this))
            {
                LockViewNotification();
                try
                {
                    _details.TableRows.RemoveAt(rowOrdNum);
                    if (_details.TableRows.Count == 0)
                    {
                        // This nested setter opens its own transaction and calls
                        // OnDetailsPresentChanged, which tries to remove all details rows; the
                        // collection is already empty at this point.
                        DetailsPresent = false;
                    }
                }
                finally
                {
                    UnlockViewNotification();
                }
                ReloadView();

                if (ut != null)
                {
                    ut.Commit();
                }
            }
        }

        /// <summary>
        /// Inserts a details row of DefaultTableRowHeight at the given index.
        /// OnDetailsPresentChanged also calls this with index 0 when details is switched back on.
        /// </summary>
        public void AddDetailsRow(int ordNum)
        {
            using (Transaction ut = TableRowColumnChangeUndoCommand.CreateTransaction(UndoPolicy,
                Strings.TableRowAdded, this))
            {
                LockViewNotification();
                try
                {
                    var newRow = new TableRow {Height = ReportLayoutConstants.DefaultTableRowHeight};
                    _details.TableRows.Insert(ordNum, newRow);
                }
                finally
                {
                    UnlockViewNotification();
                }
                ReloadView();

                if (ut != null)
                {
                    ut.Commit();
                }
            }
        }

        /// <summary>
        /// Removes a header row and, when none remain, sets HeaderPresent to false, which throws
        /// ArgumentException if the header is the only present section.
        /// </summary>
        public void RemoveHeaderRow(int rowOrdNum)
        {
            using (Transaction ut = TableRowColumnChangeUndoCommand.CreateTransaction(UndoPolicy,
                Strings.TableRowRemoved, this))
            {
                LockViewNotification();
                try
                {
                    Header.TableRows.RemoveAt(rowOrdNum);
                    if (Header.TableRows.Count == 0)
                    {
                        HeaderPresent = false;
                    }
                }
                finally
                {
                    UnlockViewNotification();
                }
                ReloadView();

                if (ut != null)
                {
                    ut.Commit();
                }
            }
        }

        /// <summary>
        /// Inserts a header row of the default height at the given index, and is also used by
        /// OnHeaderPresentChanged to give a newly shown header its first row.
        /// </summary>
        public void AddHeaderRow(int rowOrdNum)
        {
            using (Transaction ut = TableRowColumnChangeUndoCommand.CreateTransaction(UndoPolicy,
                Strings.TableRowAdded, this))
            {
                LockViewNotification();
                try
                {
                    var newRow = new TableRow {Height = ReportLayoutConstants.DefaultTableRowHeight};
                    Header.TableRows.Insert(rowOrdNum, newRow);
                }
                finally
                {
                    UnlockViewNotification();
                }
                ReloadView();

                if (ut != null)
                {
                    ut.Commit();
                }
            }
        }

        /// <summary>
        /// The row height accessors index the section's row collection directly and do not consult
        /// the presence flags.
        /// </summary>
        public Dimension GetFooterRowHeight(int rowOrdNum)
        {
            return Footer.TableRows[rowOrdNum].Height;
        }

        public Dimension GetDetailsRowHeight(int rowOrdNum)
        {
            return _details.TableRows[rowOrdNum].Height;
        }

        public Dimension GetHeaderRowHeight(int rowOrdNum)
        {
            return Header.TableRows[rowOrdNum].Height;
        }

        /// <summary>
        /// Removes a footer row and hides the footer once its last row is gone. The table height
        /// shrinks through OnTableRowRemoved.
        /// </summary>
        public void RemoveFooterRow(int rowOrdNum)
        {
            using (Transaction ut = TableRowColumnChangeUndoCommand.CreateTransaction(UndoPolicy,
                Strings.TableRowRemoved, this))
            {
                LockViewNotification();
                try
                {
                    Footer.TableRows.RemoveAt(rowOrdNum);
                    if (Footer.TableRows.Count == 0)
                    {
                        FooterPresent = false;
                    }
                }
                finally
                {
                    UnlockViewNotification();
                }
                ReloadView();

                if (ut != null)
                {
                    ut.Commit();
                }
            }
        }

        /// <summary>
        /// The row height setters assign directly with no transaction of their own. Any
        /// notification comes from the row and section, surfaced through the RowHeightChanged
        /// forwarding events.
        /// </summary>
        public void SetFooterRowHeight(int rowOrdNum, Dimension height)
        {
            Footer.TableRows[rowOrdNum].Height = height;
        }

        public void SetDetailsRowHeight(int rowOrdNum, Dimension height)
        {
            _details.TableRows[rowOrdNum].Height = height;
        }

        public void SetHeaderRowHeight(int rowOrdNum, Dimension height)
        {
            Header.TableRows[rowOrdNum].Height = height;
        }

        /// <summary>
        /// The cell accessors use the section's indexers with a row index and a column index. None
        /// of them check whether the section is present.
        /// </summary>
        public ReportItem GetHeaderCellReportItem(int row, int col)
        {
            return Header[row, col].NestedReportItem;
        }

        public ReportItem GetDetailsCellReportItem(int row, int col)
        {
            return _details[row, col].NestedReportItem;
        }

        public ReportItem GetFooterCellReportItem(int row, int col)
        {
            return Footer[row, col].NestedReportItem;
        }

        /// <summary>
        /// Sets the span on the indicated cell. Subscribers of the matching CellColSpanChanged
        /// event are notified through the forwarding events further down.
        /// </summary>
        public void SetHeaderCellColSpan(int row, int col, int colSpan)
        {
            Header[row, col].ColSpan = colSpan;
        }

        public void SetDetailsCellColSpan(int row, int col, int colSpan)
        {
            _details[row, col].ColSpan = colSpan;
        }

        public void SetFooterCellColSpan(int row, int col, int colSpan)
        {
            Footer[row, col].ColSpan = colSpan;
        }

        public void SetFooterCellReportItem(int row, int col, ReportItem reportItem)
        {
            Footer[row, col].NestedReportItem = reportItem;
        }

        public void SetDetailsCellReportItem(int row, int col, ReportItem reportItem)
        {
            _details[row, col].NestedReportItem = reportItem;
        }

        public void SetHeaderCellReportItem(int row, int col, ReportItem reportItem)
        {
            Header[row, col].NestedReportItem = reportItem;
        }

        /// <summary>
        /// The cell count comes from the row itself, so it can differ from ColumnsCount when cells
        /// span columns.
        /// </summary>
        public int GetHeaderRowCellsCount(int row)
        {
            return Header[row].Cells.Count;
        }

        public int GetHeaderCellColSpan(int row, int col)
        {
            return Header[row, col].ColSpan;
        }

        public int GetDetailsRowCellsCount(int row)
        {
            return _details[row].Cells.Count;
        }

        public int GetDetailsCellColSpan(int row, int col)
        {
            return _details[row, col].ColSpan;
        }

        public int GetFooterRowCellsCount(int row)
        {
            return Footer[row].Cells.Count;
        }

        public int GetFooterCellColSpan(int row, int col)
        {
            return Footer[row, col].ColSpan;
        }

        #endregion

        #region IInternalReportItemsContainer Members

        void IInternalReportItemsContainer.OnReportItemChanging(ReportItem item, CollectionChangeAction action)
        {
        }

        void IInternalReportItemsContainer.OnReportItemChanged(ReportItem item, CollectionChangeAction action)
        {
        }

        /// <summary>
        /// Collects toggle item names from the nested items of the present sections, using the
        /// snapshot ReportItems returns.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
        [Browsable(false)]
        public ICollection<string> ToggleItems
        {
            get
            {
                return ContainerModelHelper.GetToggleItemNames(ReportItems);
            }
        }

        /// <summary>
        /// Returns null rather than an empty collection, so callers have to handle null.
        /// </summary>
        [Browsable(false)]
        public ICollection DataRegionNames
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Z-order changes are rejected for items nested in table cells, both through this
        /// interface and through OnReportItemZindexChanged.
        /// </summary>
        void IInternalReportItemsContainer.OnReportItemBroughtToFront(ReportItem reportItem)
        {
            throw new NotSupportedException();
        }

        void IInternalReportItemsContainer.OnReportItemSentToBack(ReportItem reportItem)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region IReportItemsContainer Members

        public void OnReportItemZindexChanged(ReportItem itemInAction)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Builds a new array on each call from the present sections, in header, details, footer
        /// order. Changes to the returned collection do not affect the table, and absent sections
        /// contribute nothing.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
        [Browsable(false)]
        public ICollection<ReportItem> ReportItems
        {
            get
            {
                var items = new List<ReportItem>();
                if (_headerPresent)
                {
                    Header.AcquireNestedReportItemsFromSection(items);
                }
                if (_detailsPresent)
                {
                    _details.AcquireNestedReportItemsFromSection(items);
                }
                if (_footerPresent)
                {
                    Footer.AcquireNestedReportItemsFromSection(items);
                }
                return items.ToArray();
            }
        }

        public event EventHandler<ReportItemEventArgs> ReportItemZindexChanged;

        public event CollectionChangeEventHandler ReportItemsChanged;

        #endregion

        #region Sizing

        /// <summary>
        /// Searches the present sections in header, details, footer order and returns the height
        /// reported by the first section that holds the item. If none does, it throws
        /// ReportingException.
        /// </summary>
        public Dimension GetNestedReportItemHeight(ReportItem reportItem)
        {
            Dimension height;
            if (_headerPresent && Header.TryGetReportItemHeight(reportItem, out height))
            {
                return height;
            }
            if (_detailsPresent && _details.TryGetReportItemHeight(reportItem, out height))
            {
                return height;
            }
            if (_footerPresent && Footer.TryGetReportItemHeight(reportItem, out height))
            {
                return height;
            }

            throw new ReportingException(Strings.ReportItemNotFoundInContainer);
        }

        /// <summary>
        /// An item's width is the width of the column at its cell index, as found by
        /// TryGetNestedReportItemColumnIndex.
        /// </summary>
        public Dimension GetNestedReportItemWidth(ReportItem reportItem)
        {
            int index;
            if (TryGetNestedReportItemColumnIndex(reportItem, out index))
            {
                return _columns[index].Width;
            }
            throw new ReportingException(Strings.ReportItemNotFoundInContainer);
        }

        /// <summary>
        /// Stops at the first present section that accepts the height. If no section holds the
        /// item, it throws ReportingException.
        /// </summary>
        public void SetNestedReportItemHeight(ReportItem reportItem, Dimension height)
        {
            if (_headerPresent && Header.TrySetReportItemHeight(reportItem, height))
            {
                return;
            }
            if (_detailsPresent && _details.TrySetReportItemHeight(reportItem, height))
            {
                return;
            }
            if (_footerPresent && Footer.TrySetReportItemHeight(reportItem, height))
            {
                return;
            }
            throw new ReportingException(Strings.ReportItemNotFoundInContainer);
        }

        /// <summary>
        /// Sets the width of the whole column that contains the item, so every other cell in that
        /// column changes width too.
        /// </summary>
        public void SetNestedReportItemWidth(ReportItem reportItem, Dimension width)
        {
            int index;
            if (TryGetNestedReportItemColumnIndex(reportItem, out index))
            {
                _columns[index].Width = width;
                return;
            }
            throw new ReportingException(Strings.ReportItemNotFoundInContainer);
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised by the internal handlers below and set to null on clones. The row and cell events
        /// that follow are stored on the sections instead.
        /// </summary>
        public event EventHandler<TableRowColEventArgs> TableColumnAdded;
        public event EventHandler<TableRowColEventArgs> TableColumnRemoved;
        public event EventHandler<TableRowColDimensionEventArgs> TableColumnWidthChanged;
        public event PropertyChangedEventHandler HeaderPresentChanged;
        public event PropertyChangedEventHandler DetailsPresentChanged;
        public event PropertyChangedEventHandler FooterPresentChanged;
        public event EventHandler UpdateLockNeeded;
        public event EventHandler UpdateUnlockPossible;

        /// <summary>
        /// The forwarding events add and remove handlers directly on the current section object, so
        /// subscribers are notified by the section itself.
        /// </summary>
        public event EventHandler<TableRowColEventArgs> HeaderRowAdded
        {
            add
            {
                Header.RowAdded += value;
            }
            remove
            {
                Header.RowAdded -= value;
            }
        }

        public event EventHandler<TableRowColEventArgs> FooterRowAdded
        {
            add
            {
                Footer.RowAdded += value;
            }
            remove
            {
                Footer.RowAdded -= value;
            }
        }

        public event EventHandler<TableRowColEventArgs> DetailsRowAdded
        {
            add
            {
                _details.RowAdded += value;
            }
            remove
            {
                _details.RowAdded -= value;
            }
        }

        public event EventHandler<TableRowColEventArgs> HeaderRowRemoved
        {
            add
            {
                Header.RowRemoved += value;
            }
            remove
            {
                Header.RowRemoved -= value;
            }
        }

        public event EventHandler<TableRowColEventArgs> FooterRowRemoved
        {
            add
            {
                Footer.RowRemoved += value;
            }
            remove
            {
                Footer.RowRemoved -= value;
            }
        }

        public event EventHandler<TableRowColEventArgs> DetailsRowRemoved
        {
            add
            {
                _details.RowRemoved += value;
            }
            remove
            {
                _details.RowRemoved -= value;
            }
        }

        public event EventHandler<TableRowColDimensionEventArgs> HeaderRowHeightChanged
        {
            add
            {
                Header.RowHeightChanged += value;
            }
            remove
            {
                Header.RowHeightChanged -= value;
            }
        }

        public event EventHandler<TableRowColDimensionEventArgs> DetailsRowHeightChanged
        {
            add
            {
                _details.RowHeightChanged += value;
            }
            remove
            {
                _details.RowHeightChanged -= value;
            }
        }

        public event EventHandler<TableRowColDimensionEventArgs> FooterRowHeightChanged
        {
            add
            {
                Footer.RowHeightChanged += value;
            }
            remove
            {
                Footer.RowHeightChanged -= value;
            }
        }

        public event EventHandler<TableCellReportItemEventArgs> HeaderCellReportItemChanged
        {
            add
            {
                Header.CellNestedReportItemChanged += value;
            }
            remove
            {
                Header.CellNestedReportItemChanged -= value;
            }
        }

        public event EventHandler<TableCellReportItemEventArgs> DetailsCellReportItemChanged
        {
            add
            {
                _details.CellNestedReportItemChanged += value;
            }
            remove
            {
                _details.CellNestedReportItemChanged -= value;
            }
        }

        public event EventHandler<TableCellReportItemEventArgs> FooterCellReportItemChanged
        {
            add
            {
                Footer.CellNestedReportItemChanged += value;
            }
            remove
            {
                Footer.CellNestedReportItemChanged -= value;
            }
        }

        public event EventHandler<TableCellColSpanEventArgs> HeaderCellColSpanChanged
        {
            add
            {
                Header.CellColSpanChanged += value;
            }
            remove
            {
                Header.CellColSpanChanged -= value;
            }
        }

        public event EventHandler<TableCellColSpanEventArgs> DetailsCellColSpanChanged
        {
            add
            {
                _details.CellColSpanChanged += value;
            }
            remove
            {
                _details.CellColSpanChanged -= value;
            }
        }

        public event EventHandler<TableCellColSpanEventArgs> FooterCellColSpanChanged
        {
            add
            {
                Footer.CellColSpanChanged += value;
            }
            remove
            {
                Footer.CellColSpanChanged -= value;
            }
        }

        #region ViewNotifications

        /// <summary>
        /// Locks the table first and then each nested item in present sections, so edits inside
        /// cells do not refresh the view one by one.
        /// </summary>
        protected internal override void LockViewNotification()
        {
            base.LockViewNotification();
            foreach (ReportItem item in ReportItems)
            {
                item.LockViewNotification();
            }
        }

        /// <summary>
        /// Unlocks in the same order as the lock. The nested items are collected again through
        /// ReportItems at this point.
        /// </summary>
        protected internal override void UnlockViewNotification()
        {
            base.UnlockViewNotification();
            foreach (ReportItem item in ReportItems)
            {
                item.UnlockViewNotification();
            }
        }

        #endregion

        #endregion

        #region Internal Events

        /// <summary>
        /// The index lookup runs only when someone listens. A column that is no longer in the
        /// collection raises ReportingException instead of an event with index -1.
        /// </summary>
        internal void OnColumnWidthChanged(TableColumn column)
        {
            if (TableColumnWidthChanged != null)
            {
                int index = _columns.IndexOf(column);
                if (index == -1)
                {
                    throw new ReportingException(Strings.ColumnNotFound);
                }
                TableColumnWidthChanged(this, new TableRowColDimensionEventArgs(index, column.Width));
            }
        }

        internal void OnRowHeightChanged()
        {
        }

        /// <summary>
        /// The change is wrapped in UpdateLockNeeded and UpdateUnlockPossible, and unlock is raised
        /// even if processing fails. Subscribers of TableColumnAdded run before the sections
        /// receive their new cells.
        /// </summary>
        internal void OnTableColumnAdded(int index)
        {
            LockViewUpdate();
            try
            {
                if (TableColumnAdded != null)
                {
                    TableColumnAdded(this, new TableRowColEventArgs(index));
                }
                OnTableColumnAddedInternalProcessing(index);
            }
            finally
            {
                UnlockViewUpdate();
            }
        }

        /// <summary>
        /// Opposite order to adding: the sections drop their cells and the width shrinks first,
        /// then TableColumnRemoved is raised.
        /// </summary>
        internal void OnTableColumnRemoved(TableColumn removedColumn, int index)
        {
            OnTableColumnRemovedInternalProcessing(removedColumn, index);
            if (TableColumnRemoved != null)
            {
                TableColumnRemoved(this, new TableRowColEventArgs(index));
            }
        }

        /// <summary>
        /// Growth happens only after initialization, so building or loading a table does not add
        /// row heights twice. For example, rows 30, 30 and 30 in a 90-high table: if the new 20 row
        /// is already counted, Height becomes 110, SetItemsHeight takes the row sum of 110 as
        /// basis, the factor is 1 and no row changes.
        /// </summary>
        internal void OnTableRowAdded(TableRow addedRow)
        {
            if (_isInitialized)
            {
                Height = Height + addedRow.Height;
            }
        }

        /// <summary>
        /// Unlike OnTableRowAdded, this has no _isInitialized check. The setter's clamps still
        /// apply, so the result never drops below SectionHeightMin per present row.
        /// </summary>
        internal void OnTableRowRemoved(TableRow removedRow)
        {
            Height = Height - removedRow.Height;
        }

        #endregion

        #region Helpers

        private void UnlockViewUpdate()
        {
            if (UpdateUnlockPossible != null)
            {
                UpdateUnlockPossible(this, null);
            }
        }

        private void LockViewUpdate()
        {
            if (UpdateLockNeeded != null)
            {
                UpdateLockNeeded(this, null);
            }
        }

        /// <summary>
        /// Uses non-short-circuit OR and is true when any section stays present. For example,
        /// (false, false, true) passes and (false, false, false) fails.
        /// </summary>
        private static bool CheckSectionsPresentValues(bool headerPresent, bool detailsPresent, bool footerPresent)
        {
            return headerPresent | footerPresent | detailsPresent;
        }

        /// <summary>
        /// Checks present sections in header, details, footer order. The out value is -1 when the
        /// item is in none of them.
        /// </summary>
        private bool TryGetNestedReportItemColumnIndex(
            ReportItem reportItem, out int columnIndex)
        {
            if (_headerPresent && Header.TryGetReportItemColumnIndex(reportItem, out columnIndex))
            {
                return true;
            }
            if (_detailsPresent && _details.TryGetReportItemColumnIndex(reportItem, out columnIndex))
            {
                return true;
            }
            if (_footerPresent && Footer.TryGetReportItemColumnIndex(reportItem, out columnIndex))
            {
                return true;
            }
            columnIndex = -1;
            return false;
        }

        /// <summary>
        /// Every section drops the cell at the removed index, even an absent one. The width is left
        /// unchanged while the undo manager is in an operation.
        /// </summary>
        private void OnTableColumnRemovedInternalProcessing(TableColumn removedColumn, int index)
        {
            Header.OnColumnRemoved(index);
            _details.OnColumnRemoved(index);
            Footer.OnColumnRemoved(index);
            if (!UndoManager.Instance.IsInOperation)
            {
                Width = Width - removedColumn.Width;
            }
        }

        /// <summary>
        /// Each section gets a cell at the new index. The table widens by that column only once it
        /// is initialized and no undo operation is running; Initialize sets the width itself.
        /// </summary>
        private void OnTableColumnAddedInternalProcessing(int index)
        {
            Header.OnColumnAdded(index);
            _details.OnColumnAdded(index);
            Footer.OnColumnAdded(index);
            if (_isInitialized && !UndoManager.Instance.IsInOperation)
            {
                Width = Width + _columns[index].Width;
            }
        }

        /// <summary>
        /// The event fires first. During an undo or redo only the flag changes; otherwise showing
        /// details adds one row at index 0 and hiding it removes every details row.
        /// </summary>
        private void OnDetailsPresentChanged()
        {
            if (DetailsPresentChanged != null)
            {
                DetailsPresentChanged(this, new PropertyChangedEventArgs("DetailsPresent"));
            }

            if (UndoManager.Instance.IsInOperation)
            {
                return;
            }
            if (_detailsPresent)
            {
                AddDetailsRow(0);
            }
            else
            {
                _details.RemoveAllRows();
            }
        }

        /// <summary>
        /// Handles the header toggle the same way as details: event first, then one new row or no
        /// rows, unless an undo operation is running.
        /// </summary>
        private void OnHeaderPresentChanged()
        {
            if (HeaderPresentChanged != null)
            {
                HeaderPresentChanged(this, new PropertyChangedEventArgs("HeaderPresent"));
            }

            if (UndoManager.Instance.IsInOperation)
            {
                return;
            }
            if (_headerPresent)
            {
                AddHeaderRow(0);
            }
            else
            {
                Header.RemoveAllRows();
            }
        }

        /// <summary>
        /// Handles the footer toggle the same way as header and details.
        /// </summary>
        private void OnFooterPresentChanged()
        {
            if (FooterPresentChanged != null)
            {
                FooterPresentChanged(this, new PropertyChangedEventArgs("FooterPresent"));
            }

            if (UndoManager.Instance.IsInOperation)
            {
                return;
            }
            if (_footerPresent)
            {
                AddFooterRow(0);
            }
            else
            {
                Footer.RemoveAllRows();
            }
        }

        #endregion

        #region XmlSerialization

        /// <summary>
        /// Registers the column collection and the three sections. Each section is written only
        /// while its presence flag is true, and reading its element sets the flag again. ReadXml
        /// relies on this after clearing all flags.
        /// </summary>
        private void RegisterXmlSerializableMembers()
        {
            RegisterXmlSerializableMember(new CollectionXmlSerializableMemberDescriptor("TableColumns",
                () => _columns,
                reader => XmlDeserializationUtils.ReadXmlSerializableMember(reader, _columns)));

            RegisterXmlSerializableMember(new ConditionalXmlSerializableMemberDescriptor<TableHeaderFooter> ("Header",
                () => Header,
                reader =>
                {
                    _headerPresent = true;
                    XmlDeserializationUtils.ReadXmlSerializableMember(reader, Header);
                },
                c => _headerPresent));

            RegisterXmlSerializableMember(new ConditionalXmlSerializableMemberDescriptor<TableHeaderFooter>("Footer",
                () => Footer,
                reader =>
                {
                    _footerPresent = true;
                    XmlDeserializationUtils.ReadXmlSerializableMember(reader, Footer);
                },
                c => _footerPresent));

            RegisterXmlSerializableMember(new ConditionalXmlSerializableMemberDescriptor<TableDetails>("Details",
                () => _details,
                reader =>
                {
                    _detailsPresent = true;
                    XmlDeserializationUtils.ReadXmlSerializableMember(reader,_details);
                },
                c => _detailsPresent));
        }

        #endregion

        #region Sizing

        /// <summary>
        /// The current column total replaces the passed old width as the basis, so the columns end
        /// up summing to the new width. For example, columns 100, 100 and 100 with new width 450
        /// give a factor of 1.5 and 150 each. A factor within double.Epsilon of 1 returns early.
        /// </summary>
        private void SetItemsWidth(Dimension oldWidth, Dimension newWidth)
        {
            Dimension oldW = GetColumnsWidth();
            if (oldWidth != oldW)
            {
                oldWidth = oldW;
            }

            double factor = ((double) newWidth.Pixels)/oldWidth.Pixels;
            if (Math.Abs(factor - 1.0) < double.Epsilon)
            {
                return;
            }
            foreach (TableColumn tc in _columns)
            {
                // Each column's owner is detached while its width is scaled and restored
                // afterwards, so the scaled value is assigned while no owner is attached.
                TableReportItem c = ((IOwnedObject<TableReportItem>) tc).Owner;
                ((IOwnedObject<TableReportItem>) tc).Owner = null;
                tc.Width = tc.Width * factor;
                ((IOwnedObject<TableReportItem>) tc).Owner = c;
            }
        }

        private Dimension GetColumnsWidth()
        {
            var res = new Dimension(0);
            foreach (TableColumn tc in _columns)
            {
                res += tc.Width;
            }
            return res;
        }

        /// <summary>
        /// Scales rows by the new height divided by the current row total. Old heights 30, 40 and
        /// 30 with a new height of 150 give a factor of 1.5 and rows of 45, 60 and 45. Unlike the
        /// width path, this always runs, even when the factor is 1.
        /// </summary>
        private void SetItemsHeight(Dimension oldHeight, Dimension newHeight)
        {
            Dimension oldH = GetRowsHeight();
            if (oldHeight != oldH)
            {
                oldHeight = oldH;
            }

            float factor = ((float) newHeight.Pixels)/oldHeight.Pixels;
            foreach (TableRow tr in GetRows())
            {
                // As with the columns, the row is detached from its section during the assignment
                // and reattached afterwards.
                TableSection c = tr.Owner;
                tr.Owner = null;
                tr.Height = tr.Height*factor;
                tr.Owner = c;
            }
        }

        private Dimension GetRowsHeight()
        {
            var res = new Dimension(0);
            foreach (TableRow tr in GetRows())
            {
                res += tr.Height;
            }
            return res;
        }

        /// <summary>
        /// Yields header, details and footer rows in that order, regardless of the presence flags,
        /// so GetRowsHeight and row scaling also cover rows kept in an absent section.
        /// </summary>
        private IEnumerable<TableRow> GetRows()
        {
            foreach (TableRow tr in Header.TableRows)
            {
                yield return tr;
            }
            foreach (TableRow tr in _details.TableRows)
            {
                yield return tr;
            }
            foreach (TableRow tr in Footer.TableRows)
            {
                yield return tr;
            }
        }

        #endregion
    }
}

/*
 * Declares the table view contract as three row bands (header, details and footer) that share one
 * set of columns. Each band has a presence flag with a change event, a row count, and per-row add,
 * remove and height get and set by ordinal. Each band also has per-cell column span and report
 * item view setters addressed by row and column, and every per-band member is mirrored by its own
 * Header, Details and Footer events. Columns are added, removed and resized by ordinal and raise
 * their own events.
 */
using System;
using System.ComponentModel;
using Ralvatix.Reporting.Core.Resources;
using Ralvatix.Tools;

namespace Ralvatix.Reporting.Core.DesignerModel.Table
{
    public interface ITableReportItemView : IDataRegionView, IReportItemView, IReportWidgetView, IModelItemView
    {
        bool HeaderPresent { get; set; }
        bool DetailsPresent { get; set; }
        bool FooterPresent { get; set; }
        /// <summary>
        /// ColumnsCount and the three row counts are settable but, unlike the presence flags, have
        /// no change events of their own; only the ordinal-based add and remove methods have Added
        /// and Removed events.
        /// </summary>
        int ColumnsCount { get; set; }
        int HeaderRowsCount { get; set; }
        int DetailsRowsCount { get; set; }
        int FooterRowsCount { get; set; }

        event PropertyChangedEventHandler HeaderPresentChanged;
        event PropertyChangedEventHandler DetailsPresentChanged;
        event PropertyChangedEventHandler FooterPresentChanged;

        event EventHandler<TableRowColEventArgs> TableColumnAdded;
        event EventHandler<TableRowColEventArgs> TableColumnRemoved;
        event EventHandler<TableRowColDimensionEventArgs> TableColumnWidthChanged;

        /// <summary>
        /// BeginInitializing/EndInitializing and LockUpdate/UnlockUpdate are declared as start and
        /// end pairs; keep each start call matched by its end call.
        /// </summary>
        void BeginInitializing();
        void EndInitializing();
        Dimension GetColumnWidth(int colOrdNum);
        void AddColumn(int ordNum, Dimension width);
        void RemoveColumn(int ordNum);
        void SetColumnWidth(int ordNum, Dimension width);

        event EventHandler<TableRowColEventArgs> HeaderRowAdded;
        event EventHandler<TableRowColEventArgs> FooterRowAdded;
        event EventHandler<TableRowColEventArgs> DetailsRowAdded;
        event EventHandler<TableRowColEventArgs> HeaderRowRemoved;
        event EventHandler<TableRowColEventArgs> FooterRowRemoved;
        event EventHandler<TableRowColEventArgs> DetailsRowRemoved;
        /// <summary>
        /// The default item type is passed as a Type, as in the cell view methods below, so views
        /// are chosen by type rather than supplied as instances.
        /// </summary>
        void SetDefaultReportItemType(Type defaultReportItemType);
        Dimension GetHeaderRowHeight(int rowOrdNum);
        Dimension GetDetailsRowHeight(int rowOrdNum);
        Dimension GetFooterRowHeight(int rowOrdNum);
        void RemoveFooterRow(int rowOrdNum);
        void AddFooterRow(int rowOrdNum, Dimension dimension);
        void RemoveDetailsRow(int rowOrdNum);
        /// <summary>
        /// Here num and x play the roles that rowOrdNum and the height play in the other Add*Row
        /// methods.
        /// </summary>
        void AddDetailsRow(int num, Dimension x);
        void RemoveHeaderRow(int rowOrdNum);
        void AddHeaderRow(int rowOrdNum, Dimension height);

        event EventHandler<TableRowColDimensionEventArgs> HeaderRowHeightChanged;
        event EventHandler<TableRowColDimensionEventArgs> DetailsRowHeightChanged;
        event EventHandler<TableRowColDimensionEventArgs> FooterRowHeightChanged;

        void SetFooterRowHeight(int rowOrdNum, Dimension height);
        void SetDetailsRowHeight(int rowOrdNum, Dimension height);
        void SetHeaderRowHeight(int rowOrdNum, Dimension height);

        event EventHandler<TableCellReportItemViewEventArgs> HeaderCellReportItemViewChanged;
        event EventHandler<TableCellReportItemViewEventArgs> DetailsCellReportItemViewChanged;
        event EventHandler<TableCellReportItemViewEventArgs> FooterCellReportItemViewChanged;

        event EventHandler<TableCellColSpanEventArgs> HeaderCellColSpanChanged;
        event EventHandler<TableCellColSpanEventArgs> DetailsCellColSpanChanged;
        event EventHandler<TableCellColSpanEventArgs> FooterCellColSpanChanged;

        /// <summary>
        /// The row and col arguments index a cell within that one band, and the band is given by
        /// the method name, not by an argument.
        /// </summary>
        void SetHeaderCellColSpan(int row, int col, int colSpan);
        void SetDetailsCellColSpan(int row, int col, int colSpan);
        void SetFooterCellColSpan(int row, int col, int colSpan);
        IReportItemView SetHeaderCellReportItemView(int row, int col, Type viewType);
        IReportItemView SetDetailsCellReportItemView(int row, int col, Type viewType);
        IReportItemView SetFooterCellReportItemView(int row, int col, Type viewType);
        /// <summary>
        /// Each Init*Cell method sets the span and the view type in one call and returns the
        /// resulting view, where the Set* methods need two separate calls; only the cell view
        /// setters and the Init methods return an IReportItemView.
        /// </summary>
        IReportItemView InitHeaderCell(int row, int col, int colSpan, Type viewType);
        IReportItemView InitDetailsCell(int row, int col, int colSpan, Type viewType);
        IReportItemView InitFooterCell(int row, int col, int colSpan, Type viewType);
        void LockUpdate();
        void UnlockUpdate();
    }
}

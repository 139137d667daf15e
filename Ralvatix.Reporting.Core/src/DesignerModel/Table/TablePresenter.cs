/*
 * Keeps a table report item's model and its designer view in step in both directions. On Advise it
 * copies columns, rows, row heights, section flags and cells from the model into the view, then
 * wires handlers to the events of both. Handlers named OnTableView… push a view edit into the
 * model, and handlers named OnTable… push a model change into the view. Each direction turns off a
 * notification flag on the far side for the length of its update and turns it back on in a finally
 * block, so one edit does not echo back. Adding a row or column and creating a cell's nested
 * report item also builds that item's own presenter through MVPRegistrator.
 */
using System;
using System.ComponentModel;
using Ralvatix.Reporting.Core.DesignerModel.Services;
using Ralvatix.Tools.UndoServices;
namespace Ralvatix.Reporting.Core.DesignerModel.Table
{
	/// <summary>
	/// Presenter for a table data region: GetModel and GetView give the TableReportItem and
	/// ITableReportItemView it binds, and every handler reads them again on each call rather than
	/// caching them.
	/// </summary>
	public class TablePresenter : DataRegionPresenter
	{
        /// <summary>
        /// Order matters here: the view is filled from the model before any handler is attached.
        /// Because of that, the setters run during InitializeView cannot reach the handlers in this
        /// class.
        /// </summary>
        protected override void Advise()
		{
			base.Advise();
			TableReportItem tableModel = GetModel<TableReportItem>();
			ITableReportItemView tableView = GetView<ITableReportItemView>();
			// Looks up the view type that MVPRegistrator has registered for TextReportItem, so the
			// table view knows which cell view type to use by default.
			Type defaultReportItemViewType = MVPRegistrator.GetView(typeof(TextReportItem));

			tableView.SetDefaultReportItemType(defaultReportItemViewType);
			// Copies the whole model state into the view inside one Begin/EndInitializing bracket;
			// see InitializeView.
			InitializeView(tableView, tableModel);
			// Model handlers go on before view handlers, and UnAdvise detaches them in the same
			// order.
			SuscribeToModelEvents(tableModel);
			SubscribeToViewEvents(tableView);
		}
		/// <summary>
		/// Undoes Advise. It asks for the model and view again at this point, so detaching only
		/// works if GetModel and GetView still return the instances that were subscribed.
		/// </summary>
		protected override void UnAdvise()
		{
			base.UnAdvise();
			TableReportItem tableModel = GetModel<TableReportItem>();
			ITableReportItemView tableView = GetView<ITableReportItemView>();
			// Unlike Advise, the base class is handled first here, and then the handlers of this
			// class are detached.
			UnsubscribeFromModelEvents(tableModel);
			UnsubscribeFromViewEvents(tableView);
		}
		/// <summary>
		/// Detaches every view handler that SubscribeToViewEvents attached. The two lists must be
		/// kept identical, or a handler stays attached to the view after UnAdvise.
		/// </summary>
		private void UnsubscribeFromViewEvents(ITableReportItemView view)
		{
			view.HeaderPresentChanged -= OnTableViewHeaderPresentChanged;
			view.DetailsPresentChanged -= OnTableViewDetailsPresentChanged;
			view.FooterPresentChanged -= OnTableViewFooterPresentChanged;

			view.TableColumnAdded -= OnTableViewColumnAdded;
			view.TableColumnRemoved -= OnTableViewColumnRemoved;
			view.TableColumnWidthChanged -= OnTableViewColumnWidthChanged;

			view.HeaderRowAdded -= OnTableViewHeaderRowAdded;
			view.HeaderRowRemoved -= OnTableViewHeaderRowRemoved;
			view.DetailsRowAdded -= OnTableViewDetailsRowAdded;
			view.DetailsRowRemoved -= OnTableViewDetailsRowRemoved;
			view.FooterRowAdded -= OnTableViewFooterRowAdded;
			view.FooterRowRemoved -= OnTableViewFooterRowRemoved;

			view.HeaderRowHeightChanged -= OnTableViewHeaderRowHeightChanged;
			view.DetailsRowHeightChanged -= OnTableViewDetailsRowHeightChanged;
			view.FooterRowHeightChanged -= OnTableViewFooterRowHeightChanged;

			view.HeaderCellReportItemViewChanged -= OnTableViewHeaderCellReportItemViewChanged;
			view.HeaderCellColSpanChanged -= OnTableViewHeaderCellColSpanChanged;
			view.DetailsCellReportItemViewChanged -= OnTableViewDetailsCellReportItemViewChanged;
			view.DetailsCellColSpanChanged -= OnTableViewDetailsCellColSpanChanged;
			view.FooterCellReportItemViewChanged -= OnTableViewFooterCellReportItemViewChanged;
			view.FooterCellColSpanChanged -= OnTableViewFooterCellColSpanChanged;
		}
		/// <summary>
		/// Detaches every model handler that SuscribeToModelEvents attached, including the two
		/// update-lock handlers that have no view counterpart.
		/// </summary>
		private void UnsubscribeFromModelEvents(TableReportItem table)
		{
			table.DetailsPresentChanged -= OnTableDetailsPresentChanged;
			table.HeaderPresentChanged -= OnTableHeaderPresentChanged;
			table.FooterPresentChanged -= OnTableFooterPresentChanged;

			table.TableColumnAdded -= OnTableColumnAdded;
			table.TableColumnRemoved -= OnTableColumnRemoved;
			table.TableColumnWidthChanged -= OnTableColumnWidthChanged;

			table.HeaderRowAdded -= OnTableHeaderRowAdded;
			table.HeaderRowRemoved -= OnTableHeaderRowRemoved;
			table.DetailsRowAdded -= OnTableDetailsRowAdded;
			table.DetailsRowRemoved -= OnTableDetailsRowRemoved;
			table.FooterRowAdded -= OnTableFooterRowAdded;
			table.FooterRowRemoved -= OnTableFooterRowRemoved;

			table.HeaderRowHeightChanged -= OnTableHeaderRowHeightChanged;
			table.DetailsRowHeightChanged -= OnTableDetailsRowHeightChanged;
			table.FooterRowHeightChanged -= OnTableFooterRowHeightChanged;

			table.HeaderCellReportItemChanged -= OnTableHeaderCellReportItemChanged;
			table.HeaderCellColSpanChanged -= OnTableHeaderCellColSpanChanged;
			table.DetailsCellReportItemChanged -= OnTableDetailsCellReportItemChanged;
			table.DetailsCellColSpanChanged -= OnTableDetailsCellColSpanChanged;
			table.FooterCellReportItemChanged -= OnTableFooterCellReportItemChanged;
			table.FooterCellColSpanChanged -= OnTableFooterCellColSpanChanged;

			// These two model events have no matching view event. They only forward a lock or
			// unlock request to the view.
			table.UpdateLockNeeded -= OnTableUpdateLockNeeded;
			table.UpdateUnlockPossible -= OnTableUpdateUnlockPossible;
		}
		/// <summary>
		/// Each subscription here pairs with a handler that writes the view's change into the model
		/// and temporarily turns off the specific notification that has the same name on the model
		/// side.
		/// </summary>
		private void SubscribeToViewEvents(ITableReportItemView view)
		{
			view.HeaderPresentChanged += OnTableViewHeaderPresentChanged;
			view.DetailsPresentChanged += OnTableViewDetailsPresentChanged;
			view.FooterPresentChanged += OnTableViewFooterPresentChanged;

			view.TableColumnAdded += OnTableViewColumnAdded;
			view.TableColumnRemoved += OnTableViewColumnRemoved;
			view.TableColumnWidthChanged += OnTableViewColumnWidthChanged;

			view.HeaderRowAdded += OnTableViewHeaderRowAdded;
			view.HeaderRowRemoved += OnTableViewHeaderRowRemoved;
			view.DetailsRowAdded += OnTableViewDetailsRowAdded;
			view.DetailsRowRemoved += OnTableViewDetailsRowRemoved;
			view.FooterRowAdded += OnTableViewFooterRowAdded;
			view.FooterRowRemoved += OnTableViewFooterRowRemoved;

			view.HeaderRowHeightChanged += OnTableViewHeaderRowHeightChanged;
			view.DetailsRowHeightChanged += OnTableViewDetailsRowHeightChanged;
			view.FooterRowHeightChanged += OnTableViewFooterRowHeightChanged;

			view.HeaderCellReportItemViewChanged += OnTableViewHeaderCellReportItemViewChanged;
			view.HeaderCellColSpanChanged += OnTableViewHeaderCellColSpanChanged;
			view.DetailsCellReportItemViewChanged += OnTableViewDetailsCellReportItemViewChanged;
			view.DetailsCellColSpanChanged += OnTableViewDetailsCellColSpanChanged;
			view.FooterCellReportItemViewChanged += OnTableViewFooterCellReportItemViewChanged;
			view.FooterCellColSpanChanged += OnTableViewFooterCellColSpanChanged;
		}
		/// <summary>
		/// The model-side list matches the view-side list one for one, plus the update lock and
		/// unlock events.
		/// </summary>
		private void SuscribeToModelEvents(TableReportItem table)
		{
			table.DetailsPresentChanged += OnTableDetailsPresentChanged;
			table.HeaderPresentChanged += OnTableHeaderPresentChanged;
			table.FooterPresentChanged += OnTableFooterPresentChanged;

			table.TableColumnAdded += OnTableColumnAdded;
			table.TableColumnRemoved += OnTableColumnRemoved;
			table.TableColumnWidthChanged += OnTableColumnWidthChanged;

			table.HeaderRowAdded += OnTableHeaderRowAdded;
			table.HeaderRowRemoved += OnTableHeaderRowRemoved;
			table.DetailsRowAdded += OnTableDetailsRowAdded;
			table.DetailsRowRemoved += OnTableDetailsRowRemoved;
			table.FooterRowAdded += OnTableFooterRowAdded;
			table.FooterRowRemoved += OnTableFooterRowRemoved;

			table.HeaderRowHeightChanged += OnTableHeaderRowHeightChanged;
			table.DetailsRowHeightChanged += OnTableDetailsRowHeightChanged;
			table.FooterRowHeightChanged += OnTableFooterRowHeightChanged;

			table.HeaderCellReportItemChanged += OnTableHeaderCellReportItemChanged;
			table.HeaderCellColSpanChanged += OnTableHeaderCellColSpanChanged;
			table.DetailsCellReportItemChanged += OnTableDetailsCellReportItemChanged;
			table.DetailsCellColSpanChanged += OnTableDetailsCellColSpanChanged;
			table.FooterCellReportItemChanged += OnTableFooterCellReportItemChanged;
			table.FooterCellColSpanChanged += OnTableFooterCellColSpanChanged;

			// UpdateLockNeeded and UpdateUnlockPossible map straight onto view.LockUpdate and
			// view.UnlockUpdate.
			table.UpdateLockNeeded += OnTableUpdateLockNeeded;
			table.UpdateUnlockPossible += OnTableUpdateUnlockPossible;
		}
		/// <summary>
		/// Fills the view from the model in a fixed order: section flags, then row counts, then
		/// column widths, then row heights, then cells. Counts come first so that the later
		/// per-index setters address rows and columns that already exist in the view.
		/// </summary>
		private void InitializeView(ITableReportItemView view, TableReportItem table)
		{
			// EndInitializing sits in a finally block, so the view leaves initializing mode even
			// if copying a row or cell throws part way through.
			view.BeginInitializing();
			try
			{
				view.DetailsPresent = table.DetailsPresent;
				view.HeaderPresent = table.HeaderPresent;
				view.FooterPresent = table.FooterPresent;

				// Row counts are set here in bulk. The loops below then index rows 0 to count−1 in
				// each section.
				view.HeaderRowsCount = table.HeaderRowsCount;
				view.DetailsRowsCount = table.DetailsRowsCount;
				view.FooterRowsCount = table.FooterRowsCount;

				// Columns go in before the cells because each cell is placed with a column span
				// measured against ColumnsCount.
				InitializeViewColumns(view, table);
				InitializeViewHeaderRows(view, table);
				InitializeViewDetailsRows(view, table);
				InitializeViewFooterRows(view, table);

				// Header, details and footer cells are built by the same per-row routines that the
				// row-added handlers reuse later.
				InitializeHeaderCells(view, table);
				InitializeDetailsCells(view, table);
				InitializeFooterCells(view, table);
			}
			finally
			{
				view.EndInitializing();
			}
		}
		/// <summary>
		/// Runs InitializeFooterRow once for each footer row. With FooterRowsCount of 0 nothing
		/// happens.
		/// </summary>
		private void InitializeFooterCells(ITableReportItemView view, TableReportItem table)
		{
			for (int rowIdx = 0; rowIdx < table.FooterRowsCount; rowIdx++)
			{
				InitializeFooterRow(rowIdx, table, view);
			}
		}
		/// <summary>
		/// Builds every cell of one footer row. For each cell it asks the view to create a cell
		/// with the model's column span and the view type registered for that cell's report item,
		/// then links the item and the new view through MVPRegistrator with this presenter as
		/// parent.
		/// </summary>
		private void InitializeFooterRow(int rowIdx, TableReportItem table, ITableReportItemView view)
		{
			// The bound is read from the model on each pass, so rows whose cells span several
			// columns can have fewer cells than ColumnsCount. For example, 4 columns with spans
			// 2,1,1 give 3 cells.
			for (int cellIdx = 0; cellIdx < table.GetFooterRowCellsCount(rowIdx); cellIdx++)
			{
				ReportItem reportItemInCell = table.GetFooterCellReportItem(rowIdx, cellIdx);
				// The view type is chosen from the cell's own report item, and the view returns
				// the item view it created for that slot.
				IReportItemView reportItemView = view.InitFooterCell(rowIdx, cellIdx, table.GetFooterCellColSpan(rowIdx, cellIdx),
																	 MVPRegistrator.GetView(reportItemInCell));
				// Wiring happens after the cell view exists, because InitializeReportItemMvp needs
				// both halves; this presenter is passed as the parent of the nested item.
				MVPRegistrator.InitializeReportItemMvp(reportItemInCell, reportItemView, this);
			}
		}
		/// <summary>
		/// Details counterpart of InitializeFooterCells: one InitializeDetailsRow call per details
		/// row.
		/// </summary>
		private void InitializeDetailsCells(ITableReportItemView view, TableReportItem table)
		{
			for (int rowIdx = 0; rowIdx < table.DetailsRowsCount; rowIdx++)
			{
				InitializeDetailsRow(rowIdx, table, view);
			}
		}
		/// <summary>
		/// Same steps as InitializeFooterRow, against the details section's cell count, colspan and
		/// cell report item.
		/// </summary>
		private void InitializeDetailsRow(int rowIdx, TableReportItem table, ITableReportItemView view)
		{
			for (int cellIdx = 0; cellIdx < table.GetDetailsRowCellsCount(rowIdx); cellIdx++)
			{
				ReportItem reportItemInCell = table.GetDetailsCellReportItem(rowIdx, cellIdx);
				IReportItemView reportItemView = view.InitDetailsCell(rowIdx, cellIdx, table.GetDetailsCellColSpan(rowIdx, cellIdx),
																	  MVPRegistrator.GetView(reportItemInCell));
				MVPRegistrator.InitializeReportItemMvp(reportItemInCell, reportItemView, this);
			}
		}
		/// <summary>
		/// Header counterpart: one InitializeHeaderRow call per header row in the model.
		/// </summary>
		private void InitializeHeaderCells(ITableReportItemView view, TableReportItem table)
		{
			for (int rowIdx = 0; rowIdx < table.HeaderRowsCount; rowIdx++)
			{
				InitializeHeaderRow(rowIdx, table, view);
			}
		}
		/// <summary>
		/// Same steps as InitializeFooterRow, for header cells. OnTableHeaderRowAdded also calls
		/// this to fill a single newly inserted row.
		/// </summary>
		private void InitializeHeaderRow(int rowIdx, TableReportItem table, ITableReportItemView view)
		{
			for (int cellIdx = 0; cellIdx < table.GetHeaderRowCellsCount(rowIdx); cellIdx++)
			{
				ReportItem reportItemInCell = table.GetHeaderCellReportItem(rowIdx, cellIdx);
				IReportItemView reportItemView = view.InitHeaderCell(rowIdx, cellIdx, table.GetHeaderCellColSpan(rowIdx, cellIdx),
																	 MVPRegistrator.GetView(reportItemInCell));
				MVPRegistrator.InitializeReportItemMvp(reportItemInCell, reportItemView, this);
			}
		}
		/// <summary>
		/// Copies each footer row height by index. This relies on view.FooterRowsCount having
		/// already been set by InitializeView.
		/// </summary>
		private static void InitializeViewFooterRows(ITableReportItemView view, TableReportItem table)
		{
			for (int rowIdx = 0; rowIdx < table.FooterRowsCount; rowIdx++)
			{
				view.SetFooterRowHeight(rowIdx, table.GetFooterRowHeight(rowIdx));
			}
		}
		private static void InitializeViewDetailsRows(ITableReportItemView view, TableReportItem table)
		{
			for (int rowIdx = 0; rowIdx < table.DetailsRowsCount; rowIdx++)
			{
				view.SetDetailsRowHeight(rowIdx, table.GetDetailsRowHeight(rowIdx));
			}
		}
		private static void InitializeViewHeaderRows(ITableReportItemView view, TableReportItem table)
		{
			for (int rowIdx = 0; rowIdx < table.HeaderRowsCount; rowIdx++)
			{
				view.SetHeaderRowHeight(rowIdx, table.GetHeaderRowHeight(rowIdx));
			}
		}
		/// <summary>
		/// Sets the view's column count first and then each width by index, so SetColumnWidth never
		/// refers to a column the view has not been told about.
		/// </summary>
		private static void InitializeViewColumns(ITableReportItemView view, TableReportItem table)
		{
			view.ColumnsCount = table.ColumnsCount;

			for (int colIdx = 0; colIdx < table.ColumnsCount; colIdx++)
			{
				view.SetColumnWidth(colIdx, table.GetColumnWidth(colIdx));
			}
		}

		#region View & Model event handlers

		/// <summary>
		/// Model asks for the view to stop updating; the request goes straight to the view with no
		/// notification-flag check.
		/// </summary>
		private void OnTableUpdateLockNeeded(object sender, EventArgs e)
		{
			ITableReportItemView view = GetView<ITableReportItemView>();
			view.LockUpdate();
		}
		/// <summary>
		/// Pairs with OnTableUpdateLockNeeded, releasing the view's update lock when the model
		/// signals it.
		/// </summary>
		private void OnTableUpdateUnlockPossible(object sender, EventArgs e)
		{
			ITableReportItemView view = GetView<ITableReportItemView>();
			view.UnlockUpdate();
		}

		/// <summary>
		/// View → model for a footer cell's colspan. Turning off "FooterCellColSpan" while the
		/// model is updated makes OnTableFooterCellColSpanChanged return early, so the change is
		/// not sent back to the view that started it.
		/// </summary>
		private void OnTableViewFooterCellColSpanChanged(object sender, TableCellColSpanEventArgs e)
		{
			TableReportItem table = GetModel<TableReportItem>();
			SetSpecificViewNotificationNeeded("FooterCellColSpan", false);
			try
			{
				// Row and column come straight from the view's event args. The finally block turns
				// the flag back on even if the model rejects the span.
				table.SetFooterCellColSpan(e.Row, e.Col, e.ColSpan);
			}
			finally
			{
				SetSpecificViewNotificationNeeded("FooterCellColSpan", true);
			}
		}
		/// <summary>
		/// View → model when a footer cell's nested view is swapped. The view is turned back into
		/// its report item through MapServiceUtils before the model is set.
		/// </summary>
		private void OnTableViewFooterCellReportItemViewChanged(object sender, TableCellReportItemViewEventArgs e)
		{
			TableReportItem table = GetModel<TableReportItem>();
			SetSpecificViewNotificationNeeded("FooterCellReportItem", false);
			try
			{
				// GetReportItemForView resolves the model object behind the view.
				// "FooterCellReportItem" stays off until this returns, so the model's event does
				// not rebuild the cell.
				table.SetFooterCellReportItem(e.Row, e.Col, MapServiceUtils.GetReportItemForView(this, e.View));
			}
			finally
			{
				SetSpecificViewNotificationNeeded("FooterCellReportItem", true);
			}
		}
		/// <summary>
		/// Details counterpart of the footer colspan handler, guarded by the "DetailsCellColSpan"
		/// flag.
		/// </summary>
		private void OnTableViewDetailsCellColSpanChanged(object sender, TableCellColSpanEventArgs e)
		{
			TableReportItem table = GetModel<TableReportItem>();
			SetSpecificViewNotificationNeeded("DetailsCellColSpan", false);
			try
			{
				table.SetDetailsCellColSpan(e.Row, e.Col, e.ColSpan);
			}
			finally
			{
				SetSpecificViewNotificationNeeded("DetailsCellColSpan", true);
			}
		}
		/// <summary>
		/// Details counterpart of the footer cell-item handler, guarded by "DetailsCellReportItem".
		/// </summary>
		private void OnTableViewDetailsCellReportItemViewChanged(object sender, TableCellReportItemViewEventArgs e)
		{
			TableReportItem table = GetModel<TableReportItem>();
			SetSpecificViewNotificationNeeded("DetailsCellReportItem", false);
			try
			{
				table.SetDetailsCellReportItem(e.Row, e.Col, MapServiceUtils.GetReportItemForView(this, e.View));
			}
			finally
			{
				SetSpecificViewNotificationNeeded("DetailsCellReportItem", true);
			}
		}
		/// <summary>
		/// Model → view for a footer cell's colspan. It runs only when view notification is on in
		/// general and the "FooterCellColSpan" flag is set. That flag is off exactly while the
		/// view-side handler is writing the same change.
		/// </summary>
		private void OnTableFooterCellColSpanChanged(object sender, TableCellColSpanEventArgs e)
		{
			// Both checks are needed: ViewNotificationNeeded is a switch for all model-to-view
			// updates, and the named flag blocks only the echo of one kind of change.
			if (!ViewNotificationNeeded || !GetSpecificViewNotificationNeeded("FooterCellColSpan"))
				return;
			ITableReportItemView view = GetView<ITableReportItemView>();
			// The view's ModelNotificationNeeded is turned off while the view is changed, as the
			// view-side counterpart of the named flags this presenter uses. The finally block
			// turns it back on.
			view.ModelNotificationNeeded = false;
			try
			{
				view.SetFooterCellColSpan(e.Row, e.Col, e.ColSpan);
			}
			finally
			{
				view.ModelNotificationNeeded = true;
			}
		}
		/// <summary>
		/// Model → view when a footer cell's report item is replaced. It creates a matching cell
		/// view, or clears the cell when the item is null, and then wires up the nested item's
		/// presenter.
		/// </summary>
		private void OnTableFooterCellReportItemChanged(object sender, TableCellReportItemEventArgs e)
		{
			if (!ViewNotificationNeeded || !GetSpecificViewNotificationNeeded("FooterCellReportItem"))
				return;
			ITableReportItemView view = GetView<ITableReportItemView>();
			view.ModelNotificationNeeded = false;
			try
			{
				// The report template presenter may be absent, so both toggles of its
				// "ReportItemInViewCreated" flag are guarded by a null check.
				ReportTemplatePresenter reportTemplatePresenter = MapServiceUtils.GetReportTemplatePresenter(this);
				if (reportTemplatePresenter != null)
					reportTemplatePresenter.SetSpecificViewNotificationNeeded("ReportItemInViewCreated", false);
				// Stays null when the new item is null, and that null is what skips the MVP wiring
				// below.
				IReportItemView newReportItemView = null;
				try
				{
					// A null ReportItem empties the cell; otherwise the view creates a cell view
					// of the type registered for the item and returns it.
					if (e.ReportItem != null)
						newReportItemView = view.SetFooterCellReportItemView(
							e.Row, e.Col, MVPRegistrator.GetView(e.ReportItem));
					else
						view.SetFooterCellReportItemView(e.Row, e.Col, null);
				}
				finally
				{
					// The template presenter's flag is turned back on before
					// InitializeReportItemMvp runs, so only the creation of the view itself
					// happens with it off.
					if (reportTemplatePresenter != null)
						reportTemplatePresenter.SetSpecificViewNotificationNeeded("ReportItemInViewCreated", true);
				}
				// Wiring happens outside the inner try/finally but still while
				// view.ModelNotificationNeeded is false.
				if (newReportItemView != null)
					MVPRegistrator.InitializeReportItemMvp(e.ReportItem, newReportItemView, this);
			}
			finally
			{
				view.ModelNotificationNeeded = true;
			}
		}
		/// <summary>
		/// Details counterpart of OnTableFooterCellColSpanChanged.
		/// </summary>
		private void OnTableDetailsCellColSpanChanged(object sender, TableCellColSpanEventArgs e)
		{
			if (!ViewNotificationNeeded || !GetSpecificViewNotificationNeeded("DetailsCellColSpan"))
				return;
			ITableReportItemView view = GetView<ITableReportItemView>();
			view.ModelNotificationNeeded = false;
			try
			{
				view.SetDetailsCellColSpan(e.Row, e.Col, e.ColSpan);
			}
			finally
			{
				view.ModelNotificationNeeded = true;
			}
		}
		/// <summary>
		/// Details counterpart of OnTableFooterCellReportItemChanged: same null handling, same
		/// toggling of the template flag, and wiring after the cell view is created.
		/// </summary>
		private void OnTableDetailsCellReportItemChanged(object sender, TableCellReportItemEventArgs e)
		{
			if (!ViewNotificationNeeded || !GetSpecificViewNotificationNeeded("DetailsCellReportItem"))
				return;
			ITableReportItemView view = GetView<ITableReportItemView>();
			view.ModelNotificationNeeded = false;
			try
			{
				ReportTemplatePresenter reportTemplatePresenter = MapServiceUtils.GetReportTemplatePresenter(this);
				if (reportTemplatePresenter != null)
					reportTemplatePresenter.SetSpecificViewNotificationNeeded("ReportItemInViewCreated", false);
				IReportItemView newReportItemView = null;
				try
				{
					if (e.ReportItem != null)
						newReportItemView = view.SetDetailsCellReportItemView(
							e.Row, e.Col, MVPRegistrator.GetView(e.ReportItem));
					else
						view.SetDetailsCellReportItemView(e.Row, e.Col, null);
				}
				finally
				{
					if (reportTemplatePresenter != null)
						reportTemplatePresenter.SetSpecificViewNotificationNeeded("ReportItemInViewCreated", true);
				}
				if (newReportItemView != null)
					MVPRegistrator.InitializeReportItemMvp(e.ReportItem, newReportItemView, this);
			}
			finally
			{
				view.ModelNotificationNeeded = true;
			}
		}

		/// <summary>
		/// Header counterpart of the view-to-model colspan handler, flag "HeaderCellColSpan".
		/// </summary>
		private void OnTableViewHeaderCellColSpanChanged(object sender, TableCellColSpanEventArgs e)
		{
			TableReportItem table = GetModel<TableReportItem>();
			SetSpecificViewNotificationNeeded("HeaderCellColSpan", false);
			try
			{
				table.SetHeaderCellColSpan(e.Row, e.Col, e.ColSpan);
			}
			finally
			{
				SetSpecificViewNotificationNeeded("HeaderCellColSpan", true);
			}
		}
		/// <summary>
		/// Header counterpart of the view-to-model cell-item handler, flag "HeaderCellReportItem".
		/// </summary>
		private void OnTableViewHeaderCellReportItemViewChanged(object sender, TableCellReportItemViewEventArgs e)
		{
			TableReportItem table = GetModel<TableReportItem>();
			SetSpecificViewNotificationNeeded("HeaderCellReportItem", false);
			try
			{
				table.SetHeaderCellReportItem(e.Row, e.Col, MapServiceUtils.GetReportItemForView(this, e.View));
			}
			finally
			{
				SetSpecificViewNotificationNeeded("HeaderCellReportItem", true);
			}
		}
		/// <summary>
		/// Header counterpart of the model-to-view colspan handler.
		/// </summary>
		private void OnTableHeaderCellColSpanChanged(object sender, TableCellColSpanEventArgs e)
		{
			if (!ViewNotificationNeeded || !GetSpecificViewNotificationNeeded("HeaderCellColSpan"))
				return;
			ITableReportItemView view = GetView<ITableReportItemView>();
			view.ModelNotificationNeeded = false;
			try
			{
				view.SetHeaderCellColSpan(e.Row, e.Col, e.ColSpan);
			}
			finally
			{
				view.ModelNotificationNeeded = true;
			}
		}
		/// <summary>
		/// Header counterpart of OnTableFooterCellReportItemChanged.
		/// </summary>
		private void OnTableHeaderCellReportItemChanged(object sender, TableCellReportItemEventArgs e)
		{
			if (!ViewNotificationNeeded || !GetSpecificViewNotificationNeeded("HeaderCellReportItem"))
				return;
			ITableReportItemView view = GetView<ITableReportItemView>();
			view.ModelNotificationNeeded = false;
			try
			{
				ReportTemplatePresenter reportTemplatePresenter = MapServiceUtils.GetReportTemplatePresenter(this);
				if (reportTemplatePresenter != null)
					reportTemplatePresenter.SetSpecificViewNotificationNeeded("ReportItemInViewCreated", false);
				IReportItemView newReportItemView = null;
				try
				{
					if (e.ReportItem != null)
						newReportItemView = view.SetHeaderCellReportItemView(
							e.Row, e.Col, MVPRegistrator.GetView(e.ReportItem));
					else
						view.SetHeaderCellReportItemView(e.Row, e.Col, null);
				}
				finally
				{
					if (reportTemplatePresenter != null)
						reportTemplatePresenter.SetSpecificViewNotificationNeeded("ReportItemInViewCreated", true);
				}
				if (newReportItemView != null)
					MVPRegistrator.InitializeReportItemMvp(e.ReportItem, newReportItemView, this);
			}
			finally
			{
				view.ModelNotificationNeeded = true;
			}
		}

		/// <summary>
		/// View → model for a footer row height. RowColOrdNum is the row index within the footer
		/// section, and Dimension is the new height.
		/// </summary>
		private void OnTableViewFooterRowHeightChanged(object sender, TableRowColDimensionEventArgs e)
		{
			TableReportItem table = GetModel<TableReportItem>();
			SetSpecificViewNotificationNeeded("FooterRowHeight", false);
			try
			{
				table.SetFooterRowHeight(e.RowColOrdNum, e.Dimension);
			}
			finally
			{
				SetSpecificViewNotificationNeeded("FooterRowHeight", true);
			}
		}
		private void OnTableViewDetailsRowHeightChanged(object sender, TableRowColDimensionEventArgs e)
		{
			TableReportItem table = GetModel<TableReportItem>();
			SetSpecificViewNotificationNeeded("DetailsRowHeight", false);
			try
			{
				table.SetDetailsRowHeight(e.RowColOrdNum, e.Dimension);
			}
			finally
			{
				SetSpecificViewNotificationNeeded("DetailsRowHeight", true);
			}
		}
		private void OnTableViewHeaderRowHeightChanged(object sender, TableRowColDimensionEventArgs e)
		{
			TableReportItem table = GetModel<TableReportItem>();
			SetSpecificViewNotificationNeeded("HeaderRowHeight", false);
			try
			{
				table.SetHeaderRowHeight(e.RowColOrdNum, e.Dimension);
			}
			finally
			{
				SetSpecificViewNotificationNeeded("HeaderRowHeight", true);
			}
		}
		/// <summary>
		/// Model → view for a footer row height, skipped while "FooterRowHeight" is off because the
		/// view-side handler is already applying it.
		/// </summary>
		private void OnTableFooterRowHeightChanged(object sender, TableRowColDimensionEventArgs e)
		{
			if (!ViewNotificationNeeded || !GetSpecificViewNotificationNeeded("FooterRowHeight"))
				return;
			ITableReportItemView view = GetView<ITableReportItemView>();
			view.ModelNotificationNeeded = false;
			try
			{
				view.SetFooterRowHeight(e.RowColOrdNum, e.Dimension);
			}
			finally
			{
				view.ModelNotificationNeeded = true;
			}
		}
		private void OnTableDetailsRowHeightChanged(object sender, TableRowColDimensionEventArgs e)
		{
			if (!ViewNotificationNeeded || !GetSpecificViewNotificationNeeded("DetailsRowHeight"))
				return;
			ITableReportItemView view = GetView<ITableReportItemView>();
			view.ModelNotificationNeeded = false;
			try
			{
				view.SetDetailsRowHeight(e.RowColOrdNum, e.Dimension);
			}
			finally
			{
				view.ModelNotificationNeeded = true;
			}
		}
		private void OnTableHeaderRowHeightChanged(object sender, TableRowColDimensionEventArgs e)
		{
			if (!ViewNotificationNeeded || !GetSpecificViewNotificationNeeded("HeaderRowHeight"))
				return;
			ITableReportItemView view = GetView<ITableReportItemView>();
			view.ModelNotificationNeeded = false;
			try
			{
				view.SetHeaderRowHeight(e.RowColOrdNum, e.Dimension);
			}
			finally
			{
				view.ModelNotificationNeeded = true;
			}
		}
		/// <summary>
		/// View → model row removal. RowColOrdNum is the removed row's position in the footer
		/// section.
		/// </summary>
		private void OnTableViewFooterRowRemoved(object sender, TableRowColEventArgs e)
		{
			TableReportItem table = GetModel<TableReportItem>();
			SetSpecificViewNotificationNeeded("FooterRowRemoved", false);
			try
			{
				table.RemoveFooterRow(e.RowColOrdNum);
			}
			finally
			{
				SetSpecificViewNotificationNeeded("FooterRowRemoved", true);
			}
		}
		/// <summary>
		/// View → model row insertion at the index given by the view. The model's resulting
		/// FooterRowAdded event is blocked by "FooterRowAdded", so cells are not built twice.
		/// </summary>
		private void OnTableViewFooterRowAdded(object sender, TableRowColEventArgs e)
		{
			TableReportItem table = GetModel<TableReportItem>();
			SetSpecificViewNotificationNeeded("FooterRowAdded", false);
			try
			{
				table.AddFooterRow(e.RowColOrdNum);
			}
			finally
			{
				SetSpecificViewNotificationNeeded("FooterRowAdded", true);
			}
		}
		private void OnTableViewDetailsRowRemoved(object sender, TableRowColEventArgs e)
		{
			TableReportItem table = GetModel<TableReportItem>();
			SetSpecificViewNotificationNeeded("DetailsRowRemoved", false);
			try
			{
				table.RemoveDetailsRow(e.RowColOrdNum);
			}
			finally
			{
				SetSpecificViewNotificationNeeded("DetailsRowRemoved", true);
			}
		}
		private void OnTableViewDetailsRowAdded(object sender, TableRowColEventArgs e)
		{
			TableReportItem table = GetModel<TableReportItem>();
			SetSpecificViewNotificationNeeded("DetailsRowAdded", false);
			try
			{
				table.AddDetailsRow(e.RowColOrdNum);
			}
			finally
			{
				SetSpecificViewNotificationNeeded("DetailsRowAdded", true);
			}
		}
		private void OnTableViewHeaderRowRemoved(object sender, TableRowColEventArgs e)
		{
			TableReportItem table = GetModel<TableReportItem>();
			SetSpecificViewNotificationNeeded("HeaderRowRemoved", false);
			try
			{
				table.RemoveHeaderRow(e.RowColOrdNum);
			}
			finally
			{
				SetSpecificViewNotificationNeeded("HeaderRowRemoved", true);
			}
		}
		/// <summary>
		/// Header insertion from the view. The view it fetches is not used; only the model is
		/// changed, under "HeaderRowAdded".
		/// </summary>
		private void OnTableViewHeaderRowAdded(object sender, TableRowColEventArgs e)
		{
			TableReportItem table = GetModel<TableReportItem>();
			ITableReportItemView view = GetView<ITableReportItemView>();
			SetSpecificViewNotificationNeeded("HeaderRowAdded", false);
			try
			{
				table.AddHeaderRow(e.RowColOrdNum);
			}
			finally
			{
				SetSpecificViewNotificationNeeded("HeaderRowAdded", true);
			}
		}
		/// <summary>
		/// Model → view removal of a footer row, skipped while the view-side removal handler is
		/// running.
		/// </summary>
		private void OnTableFooterRowRemoved(object sender, TableRowColEventArgs e)
		{
			if (!ViewNotificationNeeded || !GetSpecificViewNotificationNeeded("FooterRowRemoved"))
				return;
			ITableReportItemView view = GetView<ITableReportItemView>();
			view.ModelNotificationNeeded = false;
			try
			{
				view.RemoveFooterRow(e.RowColOrdNum);
			}
			finally
			{
				view.ModelNotificationNeeded = true;
			}
		}
		/// <summary>
		/// Model → view footer row insertion: the row goes in with the model's height and then its
		/// cells are built. For example, inserting at 1 reads GetFooterRowHeight(1) and then
		/// initializes cells 0..GetFooterRowCellsCount(1)−1 of that row.
		/// </summary>
		private void OnTableFooterRowAdded(object sender, TableRowColEventArgs e)
		{
			if (!ViewNotificationNeeded || !GetSpecificViewNotificationNeeded("FooterRowAdded"))
				return;
			TableReportItem table = GetModel<TableReportItem>();
			ITableReportItemView view = GetView<ITableReportItemView>();
			view.ModelNotificationNeeded = false;
			try
			{
				// The model has already inserted the row, so reading its height at the new index
				// gives the new row's value.
				view.AddFooterRow(e.RowColOrdNum, table.GetFooterRowHeight(e.RowColOrdNum));
				// Reuses the start-up routine so the new row's cells get views and presenters
				// exactly as the initial rows did.
				InitializeFooterRow(e.RowColOrdNum, table, view);
			}
			finally
			{
				view.ModelNotificationNeeded = true;
			}
		}
		private void OnTableDetailsRowRemoved(object sender, TableRowColEventArgs e)
		{
			if (!ViewNotificationNeeded || !GetSpecificViewNotificationNeeded("DetailsRowRemoved"))
				return;
			ITableReportItemView view = GetView<ITableReportItemView>();
			view.ModelNotificationNeeded = false;
			try
			{
				view.RemoveDetailsRow(e.RowColOrdNum);
			}
			finally
			{
				view.ModelNotificationNeeded = true;
			}
		}
		/// <summary>
		/// Details counterpart of OnTableFooterRowAdded.
		/// </summary>
		private void OnTableDetailsRowAdded(object sender, TableRowColEventArgs e)
		{
			if (!ViewNotificationNeeded || !GetSpecificViewNotificationNeeded("DetailsRowAdded"))
				return;
			TableReportItem table = GetModel<TableReportItem>();
			ITableReportItemView view = GetView<ITableReportItemView>();
			view.ModelNotificationNeeded = false;
			try
			{
				view.AddDetailsRow(e.RowColOrdNum, table.GetDetailsRowHeight(e.RowColOrdNum));
				InitializeDetailsRow(e.RowColOrdNum, table, view);
			}
			finally
			{
				view.ModelNotificationNeeded = true;
			}
		}
		private void OnTableHeaderRowRemoved(object sender, TableRowColEventArgs e)
		{
			if (!ViewNotificationNeeded || !GetSpecificViewNotificationNeeded("HeaderRowRemoved"))
				return;
			ITableReportItemView view = GetView<ITableReportItemView>();
			view.ModelNotificationNeeded = false;
			try
			{
				view.RemoveHeaderRow(e.RowColOrdNum);
			}
			finally
			{
				view.ModelNotificationNeeded = true;
			}
		}
		/// <summary>
		/// Header counterpart of OnTableFooterRowAdded.
		/// </summary>
		private void OnTableHeaderRowAdded(object sender, TableRowColEventArgs e)
		{
			if (!ViewNotificationNeeded || !GetSpecificViewNotificationNeeded("HeaderRowAdded"))
				return;
			ITableReportItemView view = GetView<ITableReportItemView>();
			TableReportItem table = GetModel<TableReportItem>();
			view.ModelNotificationNeeded = false;
			try
			{
				view.AddHeaderRow(e.RowColOrdNum, table.GetHeaderRowHeight(e.RowColOrdNum));
				InitializeHeaderRow(e.RowColOrdNum, table, view);
			}
			finally
			{
				view.ModelNotificationNeeded = true;
			}
		}

		/// <summary>
		/// View → model column width, keyed by column index, with echo suppressed through
		/// "ColumnWidth".
		/// </summary>
		private void OnTableViewColumnWidthChanged(object sender, TableRowColDimensionEventArgs e)
		{
			TableReportItem table = GetModel<TableReportItem>();
			SetSpecificViewNotificationNeeded("ColumnWidth", false);
			try
			{
				table.SetColumnWidth(e.RowColOrdNum, e.Dimension);
			}
			finally
			{
				SetSpecificViewNotificationNeeded("ColumnWidth", true);
			}
		}
		/// <summary>
		/// Model → view column width, skipped while "ColumnWidth" is off.
		/// </summary>
		private void OnTableColumnWidthChanged(object sender, TableRowColDimensionEventArgs e)
		{
			if (!ViewNotificationNeeded || !GetSpecificViewNotificationNeeded("ColumnWidth"))
				return;
			ITableReportItemView view = GetView<ITableReportItemView>();
			view.ModelNotificationNeeded = false;
			try
			{
				view.SetColumnWidth(e.RowColOrdNum, e.Dimension);
			}
			finally
			{
				view.ModelNotificationNeeded = true;
			}
		}
		/// <summary>
		/// View → model column removal at the given index.
		/// </summary>
		private void OnTableViewColumnRemoved(object sender, TableRowColEventArgs e)
		{
			TableReportItem table = GetModel<TableReportItem>();
			SetSpecificViewNotificationNeeded("ColumnRemoved", false);
			try
			{
				table.RemoveColumn(e.RowColOrdNum);
			}
			finally
			{
				SetSpecificViewNotificationNeeded("ColumnRemoved", true);
			}
		}
		private void OnTableColumnRemoved(object sender, TableRowColEventArgs e)
		{
			if (!ViewNotificationNeeded || !GetSpecificViewNotificationNeeded("ColumnRemoved"))
				return;
			ITableReportItemView view = GetView<ITableReportItemView>();
			view.ModelNotificationNeeded = false;
			try
			{
				view.RemoveColumn(e.RowColOrdNum);
			}
			finally
			{
				view.ModelNotificationNeeded = true;
			}
		}
		/// <summary>
		/// View → model column insertion; "ColumnAdded" is held off so OnTableColumnAdded does not
		/// add a second column to the view.
		/// </summary>
		private void OnTableViewColumnAdded(object sender, TableRowColEventArgs e)
		{
			TableReportItem table = GetModel<TableReportItem>();
			SetSpecificViewNotificationNeeded("ColumnAdded", false);
			try
			{
				table.AddColumn(e.RowColOrdNum);
			}
			finally
			{
				SetSpecificViewNotificationNeeded("ColumnAdded", true);
			}
		}
		/// <summary>
		/// Model → view column insertion. Only the column and its width are passed to the view; no
		/// cell initialization runs here.
		/// </summary>
		private void OnTableColumnAdded(object sender, TableRowColEventArgs e)
		{
			if (!ViewNotificationNeeded || !GetSpecificViewNotificationNeeded("ColumnAdded"))
				return;
			TableReportItem table = GetModel<TableReportItem>();
			ITableReportItemView view = GetView<ITableReportItemView>();
			view.ModelNotificationNeeded = false;
			try
			{
				// Width is read from the model after the insert, at the new column's index.
				view.AddColumn(e.RowColOrdNum, table.GetColumnWidth(e.RowColOrdNum));
			}
			finally
			{
				view.ModelNotificationNeeded = true;
			}
		}
		/// <summary>
		/// View → model toggle of the header section, recorded as one undoable transaction. The
		/// model's per-change view notifications are locked during the assignment, and ReloadView
		/// is called after the lock is released.
		/// </summary>
		private void OnTableViewHeaderPresentChanged(object sender, PropertyChangedEventArgs e)
		{
			TableReportItem table = GetModel<TableReportItem>();
			ITableReportItemView view = GetView<ITableReportItemView>();
			SetSpecificViewNotificationNeeded("HeaderPresent", false);
			try
			{
				// Returning here still runs the outer finally block, so "HeaderPresent" is always
				// turned back on even when nothing changed.
				if (view.HeaderPresent == table.HeaderPresent)
					return;
				// CreateTransaction may give null, as the check before Commit allows. The using
				// block disposes the transaction whether or not Commit was reached.
				using (Transaction tran =
					TableRowColumnChangeUndoCommand.CreateTransaction(
						table.UndoPolicy, Ralvatix.Reporting.Core.Resources.Strings.HeaderPresentChanged, table))
				{
					// LockViewNotification/UnlockViewNotification bracket only the property set;
					// UnlockViewNotification sits in a finally block so an exception still
					// releases the lock.
					table.LockViewNotification();
					try
					{
						table.HeaderPresent = view.HeaderPresent;
					}
					finally
					{
						table.UnlockViewNotification();
					}
					// ReloadView runs inside the transaction and after the unlock, and Commit
					// comes only after it returns.
					table.ReloadView();
					// If the assignment or reload throws, Commit is skipped and the transaction is
					// only disposed.
					if (tran != null)
						tran.Commit();
				}
			}
			finally
			{
				SetSpecificViewNotificationNeeded("HeaderPresent", true);
			}
		}
		/// <summary>
		/// Footer counterpart of OnTableViewHeaderPresentChanged, with its own undo label and the
		/// "FooterPresent" flag.
		/// </summary>
		private void OnTableViewFooterPresentChanged(object sender, PropertyChangedEventArgs e)
		{
			TableReportItem table = GetModel<TableReportItem>();
			ITableReportItemView view = GetView<ITableReportItemView>();
			SetSpecificViewNotificationNeeded("FooterPresent", false);
			try
			{
				if (view.FooterPresent == table.FooterPresent)
					return;
				using (Transaction tran =
					TableRowColumnChangeUndoCommand.CreateTransaction(
						table.UndoPolicy, Ralvatix.Reporting.Core.Resources.Strings.FooterPresentChanged, table))
				{
					table.LockViewNotification();
					try
					{
						table.FooterPresent = view.FooterPresent;
					}
					finally
					{
						table.UnlockViewNotification();
					}
					table.ReloadView();
					if (tran != null)
						tran.Commit();
				}
			}
			finally
			{
				SetSpecificViewNotificationNeeded("FooterPresent", true);
			}
		}
		/// <summary>
		/// Details counterpart of OnTableViewHeaderPresentChanged, flag "DetailsPresent".
		/// </summary>
		private void OnTableViewDetailsPresentChanged(object sender, PropertyChangedEventArgs e)
		{
			TableReportItem table = GetModel<TableReportItem>();
			ITableReportItemView view = GetView<ITableReportItemView>();
			SetSpecificViewNotificationNeeded("DetailsPresent", false);
			try
			{
				if (view.DetailsPresent == table.DetailsPresent)
					return;
				using (Transaction tran =
					TableRowColumnChangeUndoCommand.CreateTransaction(
						table.UndoPolicy, Ralvatix.Reporting.Core.Resources.Strings.DetailsPresentChanged, table))
				{
					table.LockViewNotification();
					try
					{
						table.DetailsPresent = view.DetailsPresent;
					}
					finally
					{
						table.UnlockViewNotification();
					}
					table.ReloadView();
					if (tran != null)
						tran.Commit();
				}
			}
			finally
			{
				SetSpecificViewNotificationNeeded("DetailsPresent", true);
			}
		}
		/// <summary>
		/// Model → view copy of the footer flag. It is skipped while "FooterPresent" is off, which
		/// is the case for the whole of the view-side transaction above.
		/// </summary>
		private void OnTableFooterPresentChanged(object sender, PropertyChangedEventArgs e)
		{
			if (!ViewNotificationNeeded || !GetSpecificViewNotificationNeeded("FooterPresent"))
				return;
			TableReportItem table = GetModel<TableReportItem>();
			ITableReportItemView view = GetView<ITableReportItemView>();
			view.ModelNotificationNeeded = false;
			try
			{
				// Only the flag is copied here; this handler does not rebuild rows.
				view.FooterPresent = table.FooterPresent;
			}
			finally
			{
				view.ModelNotificationNeeded = true;
			}
		}
		/// <summary>
		/// Model → view copy of the header flag, guarded like the footer one.
		/// </summary>
		private void OnTableHeaderPresentChanged(object sender, PropertyChangedEventArgs e)
		{
			if (!ViewNotificationNeeded || !GetSpecificViewNotificationNeeded("HeaderPresent"))
				return;
			TableReportItem table = GetModel<TableReportItem>();
			ITableReportItemView view = GetView<ITableReportItemView>();
			view.ModelNotificationNeeded = false;
			try
			{
				view.HeaderPresent = table.HeaderPresent;
			}
			finally
			{
				view.ModelNotificationNeeded = true;
			}
		}
		/// <summary>
		/// Model → view copy of the details flag, guarded by "DetailsPresent".
		/// </summary>
		private void OnTableDetailsPresentChanged(object sender, PropertyChangedEventArgs e)
		{
			if (!ViewNotificationNeeded || !GetSpecificViewNotificationNeeded("DetailsPresent"))
				return;
			TableReportItem table = GetModel<TableReportItem>();
			ITableReportItemView view = GetView<ITableReportItemView>();
			view.ModelNotificationNeeded = false;
			try
			{
				view.DetailsPresent = table.DetailsPresent;
			}
			finally
			{
				view.ModelNotificationNeeded = true;
			}
		}

		#endregion
	}
}

/*
 * Edits which web service operations a group exposes as tags, using two grids side by side. The
 * left grid lists the contract's operations, optionally filtered by a wildcard mask. The right
 * grid is bound to SelectedTags. Checking or unchecking an operation goes through CellValueChanged
 * to CheckOperation, which adds or removes an item. Every list change then re-derives all check
 * boxes from SelectedTags. Load must fill the operations grid before the saved tags, because each
 * tag resolves its operation from the grid's row Tags.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using Ralvatix.ObjectModel.WebServiceConnector.TagManaging;
using Ralvatix.ObjectModel.WebServiceConnector.Resources;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.Tools;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.WebServiceConnector.Design
{
	/// <summary>
	/// SelectedTags is the single source of truth for both grids: the right grid shows it directly,
	/// and the left grid's check column is recomputed from it after every change.
	/// </summary>
	public class WebServiceTagsControl: UserControl, IPropertySheet, IDirtyState, IHelpAvailable
	{
		private const string HELP_TOPIC_ID = "webservice_connector_tags_selection";
		private const string FILTER_PATTERN_DEFAULT = "*";

		/// <summary>
		/// Replaced only by the select-by-mask button. Toggling the mask or rebuilding the list
		/// reuses the regex already stored here.
		/// </summary>
		private Regex _filterRegex;

		public IWebSvcContract WebServiceContract { get; set; }

		public WebServiceGroup WebServiceGroup { get; set; }

		/// <summary>
		/// Created once in the constructor and never reassigned, so the ListChanged subscription
		/// and the grid binding keep pointing at the same list.
		/// </summary>
		public BindingList<SelectedTagItem> SelectedTags { get; private set; }

		/// <summary>
		/// One row of the right grid. Status, Name and CallAsync reach the grid through the
		/// columns' DataPropertyName.
		/// </summary>
		public class SelectedTagItem
		{
			private static readonly Image _statusOk;
			private static readonly Image _statusError;

			/// <summary>
			/// Shows an error when no operation was resolved, or when the stored tag reports its
			/// operation has changed. New entries have no Tag and show OK. The icons are handed out as
			/// bitmaps: Mono's image cell draws only an Image and converts no Icon to one.
			/// </summary>
			public Image Status
			{
				get
				{
					if (Operation == null)
						return _statusError;

					return Tag != null && Tag.IsOperationChanged(Operation) ? _statusError : _statusOk;
				}
			}

			public string Name { get; set; }

			public IWebSvcOperation Operation { get; set; }

			/// <summary>
			/// Set only for items loaded from WebServiceGroup. Items created by checking an
			/// operation have no Tag.
			/// </summary>
			public WebServiceTagDescriptor Tag { get; set; }

			/// <summary>
			/// For loaded items this starts from CallOperationAsynchronously; for new items it
			/// starts false. Edits in the bound check column write back here.
			/// </summary>
			public bool CallAsync { get; set; }

			/// <summary>
			/// Both icons are loaded once and shared by all items.
			/// </summary>
			static SelectedTagItem()
			{
				_statusOk = LR.GetIcon("check.ico").ToBitmap();
				_statusError = LR.GetIcon("exclamation_small.ico").ToBitmap();
			}
		}

		public WebServiceTagsControl()
		{
			InitializeComponent();
			LocalizeComponent();

			// A default regex exists so the list can be built before any mask is applied.
			_filterRegex = new Regex(RegexUtilities.WildcardToRegex(FILTER_PATTERN_DEFAULT));

			// Only the designer columns are shown, bound through their DataPropertyName.
			_dataGridView_selected.AutoGenerateColumns = false;
			_dataGridView_operations.AutoGenerateColumns = false;

			SelectedTags = new BindingList<SelectedTagItem>();
			// Any change to SelectedTags, including removals in the right grid, refreshes the
			// operation checkboxes.
			SelectedTags.ListChanged += SelectedTagsOnListChanged;

			IsHelpAvailable = true;
		}

		/// <summary>
		/// Runs after InitializeComponent, so these icons replace any images the resource file
		/// applied.
		/// </summary>
		private void LocalizeComponent()
		{
			_toolStripButton_selectAllOperations.Image = (Bitmap)LR.GetIcon("SelectAllRows.ico").ToBitmap();
			_toolStripButton_operationsMaskSelect.Image = (Bitmap)LR.GetIcon("EditMask.ico").ToBitmap();
			_toolStripButton_selectOperationsByMask.Image = (Bitmap)LR.GetIcon("CheckAllMask.ico").ToBitmap();
			_toolStripButton_checkSelected.Image = (Bitmap)LR.GetIcon("CheckOne.ico").ToBitmap();
			_toolStripButton_uncheckSelected.Image = (Bitmap)LR.GetIcon("UnCheck.ico").ToBitmap();
			_toolStripButton_checkAll.Image = (Bitmap)LR.GetIcon("CheckAll.ico").ToBitmap();
			_toolStripButton_uncheckAll.Image = (Bitmap)LR.GetIcon("UnCheckAll.ico").ToBitmap();
			_toolStripButton_selectAll.Image = (Bitmap)LR.GetIcon("SelectAllRows.ico").ToBitmap();
			_toolStripButton_removeSelected.Image = (Bitmap)LR.GetIcon("DeleteItem.ico").ToBitmap();
			_toolStripButton_removeAll.Image = (Bitmap)LR.GetIcon("Remove.ico").ToBitmap();
		}

		/// <summary>
		/// Called from Load and from both mask buttons. Each call discards all rows and adds one
		/// row per operation that passes the filter.
		/// </summary>
		public void InitializeOperationsList()
		{
			// Rows are rebuilt on every filter change, so the checks are restored from
			// SelectedTags at the end, not kept from old rows.
			_dataGridView_operations.Rows.Clear();

			// Clearing rows leaves SelectedTags untouched. Entries for operations hidden by the
			// mask stay selected and reappear checked once the filter admits them again. With no
			// contract the grid stays empty.
			if (WebServiceContract == null)
				return;

			// The mask applies only while the toggle button is checked; otherwise every operation
			// is listed.
			bool filterEnabled = _toolStripButton_operationsMaskSelect.Checked;

			WebServiceContract.Operations.Where(operation => !filterEnabled || _filterRegex.IsMatch(operation.Name)).ToList().ForEach(
				operation =>
				{
					var dataIndex = _dataGridView_operations.Rows.Add(
						false,
						operation.Name,
						operation.FullName);
					// Later handlers read the operation back from the row Tag.
					_dataGridView_operations.Rows[dataIndex].Tag = operation;
				});

			// The new rows were added unchecked. This pass checks those whose operation is
			// referenced by an item in SelectedTags.
			UpdateOperationsCheck();
		}

		/// <summary>
		/// Descriptors that are not WebServiceTagDescriptor are skipped. With no group, the method
		/// returns before binding, so the right grid stays without a DataSource. Each call appends,
		/// with no check for items already present.
		/// </summary>
		public void InitializeTagsList()
		{
			if (WebServiceGroup == null)
				return;

			// Each add raises ListChanged, so the matching operation row is checked as soon as its
			// tag is added.
			foreach (WebServiceTagDescriptor tag in WebServiceGroup.TagDescriptors.OfType<WebServiceTagDescriptor>())
				AddSelectedTag(tag);

			// The grid is bound only after the saved tags are added.
			_dataGridView_selected.DataSource = SelectedTags;
		}

		/// <summary>
		/// Operations are matched by Id, only among rows now in the grid. A tag whose operation is
		/// missing or filtered out gets a null Operation and shows the error icon.
		/// </summary>
		private void AddSelectedTag(WebServiceTagDescriptor tag)
		{
			// If several rows carry the same Id, the first row wins.
			IWebSvcOperation operation =
				_dataGridView_operations.Rows.OfType<DataGridViewRow>().Where(row => row.Tag is IWebSvcOperation).Select(
					row => row.Tag as IWebSvcOperation).FirstOrDefault(op => op.Id == tag.WebSvcOperationId);

			SelectedTags.Add(
				new SelectedTagItem()
				{
					Name = tag.Name,
					Tag = tag,
					CallAsync = tag.CallOperationAsynchronously,
					Operation = operation
				});
			IsDirty = true;
		}

		private void CheckOperation(IWebSvcOperation operation, bool checkState)
		{
			Constraints.ParameterNotNull(operation, "operation");

			// A new item takes the operation's name, has no Tag and has CallAsync false.
			if (checkState)
			{
				// Operations are compared by reference, so each operation gets at most one entry.
				// Checking it again adds nothing.
				if (SelectedTags.All(tag => tag.Operation != operation))
				{
					//add tag for operation
					SelectedTags.Add(new SelectedTagItem()
					                 {
						                 Operation = operation, Name = operation.Name
					                 });
				}
			}
			else
			{
				// Unchecking removes the first item for the operation, including a loaded tag.
				// That tag's descriptor then leaves SelectedTags, and checking the operation again
				// creates a fresh item without it.
				var operationTag = SelectedTags.FirstOrDefault(tag => tag.Operation == operation);
				if (operationTag != null)
					SelectedTags.Remove(operationTag);
			}

			// Set even when nothing was added or removed, for example when an already selected
			// operation is checked again.
			IsDirty = true;
		}

		private void WebServiceTagsControl_Load(object sender, EventArgs e)
		{
			// The operations grid must be filled first, because AddSelectedTag looks up each tag's
			// operation among its row Tags.
			InitializeOperationsList();
			InitializeTagsList();

			// Filling both lists sets IsDirty through AddSelectedTag and CheckOperation, so the
			// flag is cleared only after loading finishes.
			IsDirty = false;
		}

		private void OnToolStripButton_selectAll_Click(object sender, EventArgs e)
		{
			// Only changes the selection; the remove buttons act on it afterwards.
			foreach (DataGridViewRow row in
				_dataGridView_selected.Rows.OfType<DataGridViewRow>().Where(row => !row.Selected))
				row.Selected = true;
		}

		private void OnToolStripButton_removeSelected_Click(object sender, EventArgs e)
		{
			// Grouping the selected cells by row index yields each row once. The list is built in
			// full before any removal changes the grid's rows.
			var removingItems =
				_dataGridView_selected.SelectedCells.OfType<DataGridViewCell>().GroupBy(cell => cell.RowIndex).Select(
					group => (SelectedTagItem) _dataGridView_selected.Rows[group.Key].DataBoundItem).ToList();

			// Each removal raises ListChanged, so the operation rows of the removed items are
			// unchecked.
			foreach (var removingItem in removingItems)
				SelectedTags.Remove(removingItem);

			IsDirty = true;
		}

		private void OnToolStripButton_removeAll_Click(object sender, EventArgs e)
		{
			// Clear raises a reset, and UpdateOperationsCheck then unchecks every visible
			// operation.
			SelectedTags.Clear();
			IsDirty = true;
		}

		private void OnToolStripButton_selectAllOperations_Click(object sender, EventArgs e)
		{
			foreach (DataGridViewRow row in
				_dataGridView_operations.Rows.OfType<DataGridViewRow>().Where(row => !row.Selected))
				row.Selected = true;
		}

		/// <summary>
		/// With CheckOnClick the button's Checked state has already flipped when this runs, so the
		/// rebuild sees the new state. Text typed in the box is not used here; only the regex
		/// already stored is applied.
		/// </summary>
		private void OnToolStripButton_operationsMaskSelect_Click(object sender, EventArgs e)
		{
			_toolStripTextBox_operationsMask.Enabled = !_toolStripTextBox_operationsMask.Enabled;

			InitializeOperationsList();
		}

		/// <summary>
		/// The new regex filters the list only while the mask toggle is checked. Otherwise the list
		/// is rebuilt unfiltered and the regex waits for the toggle.
		/// </summary>
		private void OnToolStripButton_selectOperationsByMask_Click(object sender, EventArgs e)
		{
			// A null mask text falls back to the default pattern.
			var filterPattern = RegexUtilities.WildcardToRegex(_toolStripTextBox_operationsMask.Text ?? FILTER_PATTERN_DEFAULT);
			_filterRegex = new Regex(filterPattern);

			InitializeOperationsList();
		}

		private void OnToolStripButton_checkSelected_Click(object sender, EventArgs e)
		{
			// Commits any edit in progress before check values are set in code.
			_dataGridView_operations.EndEdit();
			// Each cell write goes through CellValueChanged to CheckOperation, which adds nothing
			// for an operation that is already selected.
			var checkingItems =
				_dataGridView_operations.SelectedCells.OfType<DataGridViewCell>().GroupBy(cell => cell.RowIndex).Select(
					group => _dataGridView_operations.Rows[group.Key]).ToList();

			foreach (var checkingItem in checkingItems)
				checkingItem.Cells[_column_check.Index].Value = true;

		}

		private void OnToolStripButton_uncheckSelected_Click(object sender, EventArgs e)
		{
			_dataGridView_operations.EndEdit();
			
			var checkingItems =
				_dataGridView_operations.SelectedCells.OfType<DataGridViewCell>().GroupBy(cell => cell.RowIndex).Select(
					group => _dataGridView_operations.Rows[group.Key]).ToList();

			foreach (var checkingItem in checkingItems)
				checkingItem.Cells[_column_check.Index].Value = false;
		}

		private void OnToolStripButton_checkAll_Click(object sender, EventArgs e)
		{
			_dataGridView_operations.EndEdit();
			// Only rows in the grid are touched, so operations hidden by the mask keep their
			// selection state.
			foreach (DataGridViewRow row in _dataGridView_operations.Rows)
				row.Cells[_column_check.Index].Value = true;
		}

		private void OnToolStripButton_uncheckAll_Click(object sender, EventArgs e)
		{
			_dataGridView_operations.EndEdit();

			foreach (DataGridViewRow row in _dataGridView_operations.Rows)
				row.Cells[_column_check.Index].Value = false;
		}

		/// <summary>
		/// Checkbox cells only raise CellValueChanged once their edit is committed. Committing here
		/// makes each click reach CheckOperation at once, not when focus leaves the cell.
		/// </summary>
		private void OnDataGridView_operations_CurrentCellDirtyStateChanged(object sender, EventArgs e)
		{
			if (_dataGridView_operations.IsCurrentCellDirty)
				_dataGridView_operations.CommitEdit(DataGridViewDataErrorContexts.Commit);
		}

		private void OnDataGridView_operations_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			// Only the check column changes the selection; its value is expected to be a bool.
			// Mono raises this event while Rows.Add fills a new row, before its Tag holds the operation.
			if (e.ColumnIndex == _column_check.Index && _dataGridView_operations.Rows[e.RowIndex].Tag != null)
				CheckOperation(
					(IWebSvcOperation) _dataGridView_operations.Rows[e.RowIndex].Tag,
					(bool) _dataGridView_operations.Rows[e.RowIndex].Cells[e.ColumnIndex].Value);
		}
		
		private void SelectedTagsOnListChanged(object sender, ListChangedEventArgs e)
		{
			UpdateOperationsCheck();
		}

		/// <summary>
		/// Each row's check mirrors SelectedTags. If writing a cell raises CellValueChanged, the
		/// resulting CheckOperation finds the list already matching and neither adds nor removes.
		/// </summary>
		private void UpdateOperationsCheck()
		{
			foreach (var row in
				_dataGridView_operations.Rows.OfType<DataGridViewRow>().Where(row => row.Tag is IWebSvcOperation))
			{
				var operation = ((IWebSvcOperation) row.Tag);
				// A row counts as checked when some item refers to the very operation object
				// stored in its Tag. Loaded tags resolved from these rows therefore match too.
				row.Cells[_column_check.Index].Value = SelectedTags.Any(tag => tag.Operation == operation);
			}
		}

		/// <summary>
		/// Set by every edit path and by the checks written during loading; Load clears it only
		/// after both lists are filled.
		/// </summary>
		public bool IsDirty { get; set; }

		public bool IsHelpAvailable { get; private set; }

		public void ShowHelp()
		{
			HelpUtilities.ShowTopic(this, HELP_TOPIC_ID);
		}

		/// <summary>
		/// Always succeeds with an empty message.
		/// </summary>
		public bool Validate(out string message)
		{
			message = String.Empty;

			return true;
		}

		public void ApplyChanges()
		{
		}

		private IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();

			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds both grids and tool strips, wires every click and grid handler, and hooks Load.
		/// Layout, captions and sizes come from the resource file through ApplyResources.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(WebServiceTagsControl));
			_splitContainer = new SplitContainer();
			_dataGridView_operations = new DataGridView();
			_column_check = new DataGridViewCheckBoxColumn();
			_column_operationName = new DataGridViewTextBoxColumn();
			_column_fullname = new DataGridViewTextBoxColumn();
			_toolStrip_operations = new ToolStrip();
			_toolStripButton_selectAllOperations = new ToolStripButton();
			_toolStripTextBox_operationsMask = new ToolStripTextBox();
			_toolStripButton_operationsMaskSelect = new ToolStripButton();
			_toolStripButton_selectOperationsByMask = new ToolStripButton();
			_toolStripSeparator3 = new ToolStripSeparator();
			_toolStripButton_checkSelected = new ToolStripButton();
			_toolStripButton_uncheckSelected = new ToolStripButton();
			_toolStripSeparator2 = new ToolStripSeparator();
			_toolStripButton_checkAll = new ToolStripButton();
			_toolStripButton_uncheckAll = new ToolStripButton();
			_dataGridView_selected = new DataGridView();
			_сolumn_status = new DataGridViewImageColumn();
			_column_tagName = new DataGridViewTextBoxColumn();
			_column_callAsync = new DataGridViewCheckBoxColumn();
			_toolStrip_tags = new ToolStrip();
			_toolStripButton_selectAll = new ToolStripButton();
			_toolStripSeparator1 = new ToolStripSeparator();
			_toolStripButton_removeSelected = new ToolStripButton();
			_toolStripButton_removeAll = new ToolStripButton();
			_dataGridViewCheckBoxColumn1 = new DataGridViewCheckBoxColumn();
			_dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
			_dataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
			_dataGridViewImageColumn1 = new DataGridViewImageColumn();
			_dataGridViewTextBoxColumn3 = new DataGridViewTextBoxColumn();
			_dataGridViewCheckBoxColumn2 = new DataGridViewCheckBoxColumn();
			_splitContainer.Panel1.SuspendLayout();
			_splitContainer.Panel2.SuspendLayout();
			_splitContainer.SuspendLayout();
			((ISupportInitialize)_dataGridView_operations).BeginInit();
			_toolStrip_operations.SuspendLayout();
			((ISupportInitialize)_dataGridView_selected).BeginInit();
			_toolStrip_tags.SuspendLayout();
			SuspendLayout();
			// 
			// _splitContainer
			// 
			_splitContainer.AccessibleDescription = null;
			_splitContainer.AccessibleName = null;
			resources.ApplyResources(_splitContainer, "_splitContainer");
			_splitContainer.BackgroundImage = null;
			_splitContainer.Font = null;
			_splitContainer.Name = "_splitContainer";
			// 
			// _splitContainer.Panel1
			// 
			_splitContainer.Panel1.AccessibleDescription = null;
			_splitContainer.Panel1.AccessibleName = null;
			resources.ApplyResources(_splitContainer.Panel1, "_splitContainer.Panel1");
			_splitContainer.Panel1.BackgroundImage = null;
			_splitContainer.Panel1.Controls.Add(_dataGridView_operations);
			_splitContainer.Panel1.Controls.Add(_toolStrip_operations);
			_splitContainer.Panel1.Font = null;
			// 
			// _splitContainer.Panel2
			// 
			_splitContainer.Panel2.AccessibleDescription = null;
			_splitContainer.Panel2.AccessibleName = null;
			resources.ApplyResources(_splitContainer.Panel2, "_splitContainer.Panel2");
			_splitContainer.Panel2.BackgroundImage = null;
			_splitContainer.Panel2.Controls.Add(_dataGridView_selected);
			_splitContainer.Panel2.Controls.Add(_toolStrip_tags);
			_splitContainer.Panel2.Font = null;
			// 
			// _dataGridView_operations
			// 
			_dataGridView_operations.AccessibleDescription = null;
			_dataGridView_operations.AccessibleName = null;
			_dataGridView_operations.AllowUserToAddRows = false;
			_dataGridView_operations.AllowUserToDeleteRows = false;
			resources.ApplyResources(_dataGridView_operations, "_dataGridView_operations");
			_dataGridView_operations.BackgroundColor = SystemColors.Window;
			_dataGridView_operations.BackgroundImage = null;
			_dataGridView_operations.BorderStyle = BorderStyle.Fixed3D;
			_dataGridView_operations.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			_dataGridView_operations.Columns.AddRange(new DataGridViewColumn[] {
				_column_check,
				_column_operationName,
				_column_fullname});
			_dataGridView_operations.Font = null;
			_dataGridView_operations.Name = "_dataGridView_operations";
			_dataGridView_operations.RowHeadersVisible = false;
			_dataGridView_operations.CellValueChanged += new DataGridViewCellEventHandler(OnDataGridView_operations_CellValueChanged);
			_dataGridView_operations.CurrentCellDirtyStateChanged += new EventHandler(OnDataGridView_operations_CurrentCellDirtyStateChanged);
			// 
			// _column_check
			// 
			_column_check.FillWeight = 30F;
			resources.ApplyResources(_column_check, "_column_check");
			_column_check.Name = "_column_check";
			// 
			// _column_operationName
			// 
			_column_operationName.FillWeight = 150F;
			resources.ApplyResources(_column_operationName, "_column_operationName");
			_column_operationName.Name = "_column_operationName";
			_column_operationName.ReadOnly = true;
			// 
			// _column_fullname
			// 
			_column_fullname.FillWeight = 200F;
			resources.ApplyResources(_column_fullname, "_column_fullname");
			_column_fullname.Name = "_column_fullname";
			_column_fullname.ReadOnly = true;
			// 
			// _toolStrip_operations
			// 
			_toolStrip_operations.AccessibleDescription = null;
			_toolStrip_operations.AccessibleName = null;
			resources.ApplyResources(_toolStrip_operations, "_toolStrip_operations");
			_toolStrip_operations.BackgroundImage = null;
			_toolStrip_operations.Font = null;
			_toolStrip_operations.GripStyle = ToolStripGripStyle.Hidden;
			_toolStrip_operations.Items.AddRange(new ToolStripItem[] {
				_toolStripButton_selectAllOperations,
				_toolStripTextBox_operationsMask,
				_toolStripButton_operationsMaskSelect,
				_toolStripButton_selectOperationsByMask,
				_toolStripSeparator3,
				_toolStripButton_checkSelected,
				_toolStripButton_uncheckSelected,
				_toolStripSeparator2,
				_toolStripButton_checkAll,
				_toolStripButton_uncheckAll});
			_toolStrip_operations.Name = "_toolStrip_operations";
			_toolStrip_operations.RenderMode = ToolStripRenderMode.System;
			// 
			// _toolStripButton_selectAllOperations
			// 
			_toolStripButton_selectAllOperations.AccessibleDescription = null;
			_toolStripButton_selectAllOperations.AccessibleName = null;
			resources.ApplyResources(_toolStripButton_selectAllOperations, "_toolStripButton_selectAllOperations");
			_toolStripButton_selectAllOperations.BackgroundImage = null;
			_toolStripButton_selectAllOperations.DisplayStyle = ToolStripItemDisplayStyle.Image;
			_toolStripButton_selectAllOperations.Name = "_toolStripButton_selectAllOperations";
			_toolStripButton_selectAllOperations.Click += new EventHandler(OnToolStripButton_selectAllOperations_Click);
			// 
			// _toolStripTextBox_operationsMask
			// 
			_toolStripTextBox_operationsMask.AccessibleDescription = null;
			_toolStripTextBox_operationsMask.AccessibleName = null;
			resources.ApplyResources(_toolStripTextBox_operationsMask, "_toolStripTextBox_operationsMask");
			_toolStripTextBox_operationsMask.Name = "_toolStripTextBox_operationsMask";
			// 
			// _toolStripButton_operationsMaskSelect
			// 
			_toolStripButton_operationsMaskSelect.AccessibleDescription = null;
			_toolStripButton_operationsMaskSelect.AccessibleName = null;
			resources.ApplyResources(_toolStripButton_operationsMaskSelect, "_toolStripButton_operationsMaskSelect");
			_toolStripButton_operationsMaskSelect.BackgroundImage = null;
			_toolStripButton_operationsMaskSelect.CheckOnClick = true;
			_toolStripButton_operationsMaskSelect.DisplayStyle = ToolStripItemDisplayStyle.Image;
			_toolStripButton_operationsMaskSelect.Name = "_toolStripButton_operationsMaskSelect";
			_toolStripButton_operationsMaskSelect.Click += new EventHandler(OnToolStripButton_operationsMaskSelect_Click);
			// 
			// _toolStripButton_selectOperationsByMask
			// 
			_toolStripButton_selectOperationsByMask.AccessibleDescription = null;
			_toolStripButton_selectOperationsByMask.AccessibleName = null;
			resources.ApplyResources(_toolStripButton_selectOperationsByMask, "_toolStripButton_selectOperationsByMask");
			_toolStripButton_selectOperationsByMask.BackgroundImage = null;
			_toolStripButton_selectOperationsByMask.DisplayStyle = ToolStripItemDisplayStyle.Image;
			_toolStripButton_selectOperationsByMask.Name = "_toolStripButton_selectOperationsByMask";
			_toolStripButton_selectOperationsByMask.Click += new EventHandler(OnToolStripButton_selectOperationsByMask_Click);
			// 
			// _toolStripSeparator3
			// 
			_toolStripSeparator3.AccessibleDescription = null;
			_toolStripSeparator3.AccessibleName = null;
			resources.ApplyResources(_toolStripSeparator3, "_toolStripSeparator3");
			_toolStripSeparator3.Name = "_toolStripSeparator3";
			// 
			// _toolStripButton_checkSelected
			// 
			_toolStripButton_checkSelected.AccessibleDescription = null;
			_toolStripButton_checkSelected.AccessibleName = null;
			resources.ApplyResources(_toolStripButton_checkSelected, "_toolStripButton_checkSelected");
			_toolStripButton_checkSelected.BackgroundImage = null;
			_toolStripButton_checkSelected.DisplayStyle = ToolStripItemDisplayStyle.Image;
			_toolStripButton_checkSelected.Name = "_toolStripButton_checkSelected";
			_toolStripButton_checkSelected.Click += new EventHandler(OnToolStripButton_checkSelected_Click);
			// 
			// _toolStripButton_uncheckSelected
			// 
			_toolStripButton_uncheckSelected.AccessibleDescription = null;
			_toolStripButton_uncheckSelected.AccessibleName = null;
			resources.ApplyResources(_toolStripButton_uncheckSelected, "_toolStripButton_uncheckSelected");
			_toolStripButton_uncheckSelected.BackgroundImage = null;
			_toolStripButton_uncheckSelected.DisplayStyle = ToolStripItemDisplayStyle.Image;
			_toolStripButton_uncheckSelected.Name = "_toolStripButton_uncheckSelected";
			_toolStripButton_uncheckSelected.Click += new EventHandler(OnToolStripButton_uncheckSelected_Click);
			// 
			// _toolStripSeparator2
			// 
			_toolStripSeparator2.AccessibleDescription = null;
			_toolStripSeparator2.AccessibleName = null;
			resources.ApplyResources(_toolStripSeparator2, "_toolStripSeparator2");
			_toolStripSeparator2.Name = "_toolStripSeparator2";
			// 
			// _toolStripButton_checkAll
			// 
			_toolStripButton_checkAll.AccessibleDescription = null;
			_toolStripButton_checkAll.AccessibleName = null;
			resources.ApplyResources(_toolStripButton_checkAll, "_toolStripButton_checkAll");
			_toolStripButton_checkAll.BackgroundImage = null;
			_toolStripButton_checkAll.DisplayStyle = ToolStripItemDisplayStyle.Image;
			_toolStripButton_checkAll.Name = "_toolStripButton_checkAll";
			_toolStripButton_checkAll.Click += new EventHandler(OnToolStripButton_checkAll_Click);
			// 
			// _toolStripButton_uncheckAll
			// 
			_toolStripButton_uncheckAll.AccessibleDescription = null;
			_toolStripButton_uncheckAll.AccessibleName = null;
			resources.ApplyResources(_toolStripButton_uncheckAll, "_toolStripButton_uncheckAll");
			_toolStripButton_uncheckAll.BackgroundImage = null;
			_toolStripButton_uncheckAll.DisplayStyle = ToolStripItemDisplayStyle.Image;
			_toolStripButton_uncheckAll.Name = "_toolStripButton_uncheckAll";
			_toolStripButton_uncheckAll.Click += new EventHandler(OnToolStripButton_uncheckAll_Click);
			// 
			// _dataGridView_selected
			// 
			_dataGridView_selected.AccessibleDescription = null;
			_dataGridView_selected.AccessibleName = null;
			_dataGridView_selected.AllowUserToAddRows = false;
			_dataGridView_selected.AllowUserToDeleteRows = false;
			resources.ApplyResources(_dataGridView_selected, "_dataGridView_selected");
			_dataGridView_selected.BackgroundColor = SystemColors.Window;
			_dataGridView_selected.BackgroundImage = null;
			_dataGridView_selected.BorderStyle = BorderStyle.Fixed3D;
			_dataGridView_selected.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			_dataGridView_selected.Columns.AddRange(new DataGridViewColumn[] {
				_сolumn_status,
				_column_tagName,
				_column_callAsync});
			_dataGridView_selected.Font = null;
			_dataGridView_selected.Name = "_dataGridView_selected";
			_dataGridView_selected.RowHeadersVisible = false;
			// 
			// _сolumn_status
			// 
			_сolumn_status.DataPropertyName = "Status";
			_сolumn_status.FillWeight = 30F;
			resources.ApplyResources(_сolumn_status, "_сolumn_status");
			_сolumn_status.Name = "_сolumn_status";
			_сolumn_status.ReadOnly = true;
			// 
			// _column_tagName
			// 
			_column_tagName.DataPropertyName = "Name";
			_column_tagName.FillWeight = 150F;
			resources.ApplyResources(_column_tagName, "_column_tagName");
			_column_tagName.Name = "_column_tagName";
			// 
			// _column_callAsync
			// 
			_column_callAsync.DataPropertyName = "CallAsync";
			resources.ApplyResources(_column_callAsync, "_column_callAsync");
			_column_callAsync.Name = "_column_callAsync";
			// 
			// _toolStrip_tags
			// 
			_toolStrip_tags.AccessibleDescription = null;
			_toolStrip_tags.AccessibleName = null;
			resources.ApplyResources(_toolStrip_tags, "_toolStrip_tags");
			_toolStrip_tags.BackgroundImage = null;
			_toolStrip_tags.Font = null;
			_toolStrip_tags.GripStyle = ToolStripGripStyle.Hidden;
			_toolStrip_tags.Items.AddRange(new ToolStripItem[] {
				_toolStripButton_selectAll,
				_toolStripSeparator1,
				_toolStripButton_removeSelected,
				_toolStripButton_removeAll});
			_toolStrip_tags.Name = "_toolStrip_tags";
			_toolStrip_tags.RenderMode = ToolStripRenderMode.System;
			// 
			// _toolStripButton_selectAll
			// 
			_toolStripButton_selectAll.AccessibleDescription = null;
			_toolStripButton_selectAll.AccessibleName = null;
			resources.ApplyResources(_toolStripButton_selectAll, "_toolStripButton_selectAll");
			_toolStripButton_selectAll.BackgroundImage = null;
			_toolStripButton_selectAll.DisplayStyle = ToolStripItemDisplayStyle.Image;
			_toolStripButton_selectAll.Name = "_toolStripButton_selectAll";
			_toolStripButton_selectAll.Click += new EventHandler(OnToolStripButton_selectAll_Click);
			// 
			// _toolStripSeparator1
			// 
			_toolStripSeparator1.AccessibleDescription = null;
			_toolStripSeparator1.AccessibleName = null;
			resources.ApplyResources(_toolStripSeparator1, "_toolStripSeparator1");
			_toolStripSeparator1.Name = "_toolStripSeparator1";
			// 
			// _toolStripButton_removeSelected
			// 
			_toolStripButton_removeSelected.AccessibleDescription = null;
			_toolStripButton_removeSelected.AccessibleName = null;
			resources.ApplyResources(_toolStripButton_removeSelected, "_toolStripButton_removeSelected");
			_toolStripButton_removeSelected.BackgroundImage = null;
			_toolStripButton_removeSelected.DisplayStyle = ToolStripItemDisplayStyle.Image;
			_toolStripButton_removeSelected.Name = "_toolStripButton_removeSelected";
			_toolStripButton_removeSelected.Click += new EventHandler(OnToolStripButton_removeSelected_Click);
			// 
			// _toolStripButton_removeAll
			// 
			_toolStripButton_removeAll.AccessibleDescription = null;
			_toolStripButton_removeAll.AccessibleName = null;
			resources.ApplyResources(_toolStripButton_removeAll, "_toolStripButton_removeAll");
			_toolStripButton_removeAll.BackgroundImage = null;
			_toolStripButton_removeAll.DisplayStyle = ToolStripItemDisplayStyle.Image;
			_toolStripButton_removeAll.Name = "_toolStripButton_removeAll";
			_toolStripButton_removeAll.Click += new EventHandler(OnToolStripButton_removeAll_Click);
			// 
			// _dataGridViewCheckBoxColumn1
			// 
			_dataGridViewCheckBoxColumn1.FillWeight = 30F;
			resources.ApplyResources(_dataGridViewCheckBoxColumn1, "_dataGridViewCheckBoxColumn1");
			_dataGridViewCheckBoxColumn1.Name = "_dataGridViewCheckBoxColumn1";
			// 
			// _dataGridViewTextBoxColumn1
			// 
			_dataGridViewTextBoxColumn1.FillWeight = 150F;
			resources.ApplyResources(_dataGridViewTextBoxColumn1, "_dataGridViewTextBoxColumn1");
			_dataGridViewTextBoxColumn1.Name = "_dataGridViewTextBoxColumn1";
			_dataGridViewTextBoxColumn1.ReadOnly = true;
			// 
			// _dataGridViewTextBoxColumn2
			// 
			_dataGridViewTextBoxColumn2.FillWeight = 200F;
			resources.ApplyResources(_dataGridViewTextBoxColumn2, "_dataGridViewTextBoxColumn2");
			_dataGridViewTextBoxColumn2.Name = "_dataGridViewTextBoxColumn2";
			_dataGridViewTextBoxColumn2.ReadOnly = true;
			// 
			// _dataGridViewImageColumn1
			// 
			_dataGridViewImageColumn1.DataPropertyName = "Status";
			_dataGridViewImageColumn1.FillWeight = 30F;
			resources.ApplyResources(_dataGridViewImageColumn1, "_dataGridViewImageColumn1");
			_dataGridViewImageColumn1.Name = "_dataGridViewImageColumn1";
			_dataGridViewImageColumn1.ReadOnly = true;
			// 
			// _dataGridViewTextBoxColumn3
			// 
			_dataGridViewTextBoxColumn3.DataPropertyName = "Name";
			_dataGridViewTextBoxColumn3.FillWeight = 150F;
			resources.ApplyResources(_dataGridViewTextBoxColumn3, "_dataGridViewTextBoxColumn3");
			_dataGridViewTextBoxColumn3.Name = "_dataGridViewTextBoxColumn3";
			// 
			// _dataGridViewCheckBoxColumn2
			// 
			_dataGridViewCheckBoxColumn2.DataPropertyName = "CallAsync";
			resources.ApplyResources(_dataGridViewCheckBoxColumn2, "_dataGridViewCheckBoxColumn2");
			_dataGridViewCheckBoxColumn2.Name = "_dataGridViewCheckBoxColumn2";
			// 
			// WebServiceTagsControl
			// 
			AccessibleDescription = null;
			AccessibleName = null;
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			BackgroundImage = null;
			Controls.Add(_splitContainer);
			Font = null;
			Name = "WebServiceTagsControl";
			Load += new EventHandler(WebServiceTagsControl_Load);
			_splitContainer.Panel1.ResumeLayout(false);
			_splitContainer.Panel1.PerformLayout();
			_splitContainer.Panel2.ResumeLayout(false);
			_splitContainer.Panel2.PerformLayout();
			_splitContainer.ResumeLayout(false);
			((ISupportInitialize)_dataGridView_operations).EndInit();
			_toolStrip_operations.ResumeLayout(false);
			_toolStrip_operations.PerformLayout();
			((ISupportInitialize)_dataGridView_selected).EndInit();
			_toolStrip_tags.ResumeLayout(false);
			_toolStrip_tags.PerformLayout();
			ResumeLayout(false);
		}

		private DataGridView _dataGridView_selected;
		private SplitContainer _splitContainer;
		private ToolStrip _toolStrip_tags;
		private ToolStripButton _toolStripButton_selectAll;
		private ToolStripSeparator _toolStripSeparator1;
		private ToolStripButton _toolStripButton_removeSelected;
		private ToolStripButton _toolStripButton_removeAll;
		private DataGridView _dataGridView_operations;
		private ToolStrip _toolStrip_operations;
		private ToolStripButton _toolStripButton_selectAllOperations;
		private ToolStripTextBox _toolStripTextBox_operationsMask;
		private ToolStripButton _toolStripButton_operationsMaskSelect;
		private ToolStripButton _toolStripButton_selectOperationsByMask;
		private ToolStripSeparator _toolStripSeparator3;
		private ToolStripButton _toolStripButton_checkSelected;
		private ToolStripButton _toolStripButton_uncheckSelected;
		private ToolStripSeparator _toolStripSeparator2;
		private ToolStripButton _toolStripButton_checkAll;
		private ToolStripButton _toolStripButton_uncheckAll;
		private DataGridViewCheckBoxColumn _dataGridViewCheckBoxColumn1;
		private DataGridViewTextBoxColumn _dataGridViewTextBoxColumn1;
		private DataGridViewTextBoxColumn _dataGridViewTextBoxColumn2;
		private DataGridViewImageColumn _dataGridViewImageColumn1;
		private DataGridViewTextBoxColumn _dataGridViewTextBoxColumn3;
		private DataGridViewCheckBoxColumn _dataGridViewCheckBoxColumn2;
		private DataGridViewImageColumn _сolumn_status;
		private DataGridViewTextBoxColumn _column_tagName;
		private DataGridViewCheckBoxColumn _column_callAsync;
		/// <summary>
		/// Handlers find the check cell through this column's Index, not through a fixed position.
		/// </summary>
		private DataGridViewCheckBoxColumn _column_check;
		private DataGridViewTextBoxColumn _column_operationName;
		private DataGridViewTextBoxColumn _column_fullname;
	}
}

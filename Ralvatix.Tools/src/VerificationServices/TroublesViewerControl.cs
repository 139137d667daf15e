/*
 * A two-pane viewer over the VerificationManager singleton. The left virtual-mode grid lists the
 * manager's trouble groups, the right one lists the troubles of the selected group, and a
 * read-only text box shows the details of the selected trouble. Neither grid stores data: the
 * CellValueNeeded handlers read the live collections by row index on every paint, so a change only
 * needs a new row count and an Invalidate. Selection flows from the group grid to
 * SelectedTroubleGroup, then to the trouble grid's row count, then to SelectedTrouble and finally
 * to the details text. Manager events go through UIUtilities.InvokeIfRequed before they touch any
 * control, and bursts of group changes are coalesced by m_updateTimer.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Resources;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.VerificationServices
{
	public class TroublesViewerControl : UserControl
	{
		public TroublesViewerControl()
		{
			InitializeComponent();
			// Must follow InitializeComponent, which creates m_fixColumn; the replacement template
			// applies only to cells created afterwards.
			m_fixColumn.CellTemplate = new DataGridViewTextBoxLikeLinkCell();
			// The manager is a singleton that outlives this control, so these three subscriptions
			// are matched by removals in Dispose.
			VerificationManager.Instance.VerificationStarted += new EventHandler(OnVerificationStarted);
			VerificationManager.Instance.VerificationCompleted += new EventHandler(OnVerificationCompleted);
			VerificationManager.Instance.TroubleGroupsChanged += new CollectionChangeEventHandler(OnTroubleGroupsChanged);
			// Shows groups that already exist before any manager event fires; it also resets the
			// trouble grid to zero rows through SelectedTroubleGroup.
			UpdateTroubleGroupGridRowCount();
		} // TroublesViewerControl

		private TroubleGroup SelectedTroubleGroup
		{
			get
			{
				return m_selectedTroubleGroup;
			}
			set
			{
				// Detach from the previous group before attaching to the new one, so that only the
				// current group's changes reach OnTroublesChanged.
				if (m_selectedTroubleGroup != null)
				{
					// Removal works with a freshly built delegate because delegates compare equal
					// when their target and method match.
					m_selectedTroubleGroup.TroublesChanged -= new CollectionChangeEventHandler(OnTroublesChanged);
				} // if
				m_selectedTroubleGroup = value;
				if (m_selectedTroubleGroup != null)
				{
					m_selectedTroubleGroup.TroublesChanged += new CollectionChangeEventHandler(OnTroublesChanged);
				} // if
				// A new group invalidates any trouble picked from the old one, so the trouble
				// selection and details are cleared before the trouble rows are recounted.
				SelectedTrouble = null;
				UpdateTroubleGridRowCount();
			} // set
		} // SelectedTroubleGroup

		/// <summary>
		/// Set-only: assigning it is how the details box is updated, and null empties the box.
		/// </summary>
		private Trouble SelectedTrouble
		{
			set
			{
				m_selectedTrouble = value;
				if (m_selectedTrouble != null)
				{
					m_detailsTextBox.Text = m_selectedTrouble.Details;
				} // if
				else
				{
					m_detailsTextBox.Text = string.Empty;
				} // else
			} // set
		} // SelectedTrouble

		private void OnVerificationStarted(object sender, EventArgs e)
		{
			// Start and completion recount at once rather than through the timer; either way both
			// selections are reset.
			UIUtilities.InvokeIfRequed(this, (SimpleAction)delegate()
			{
				UpdateTroubleGroupGridRowCount();
			});
		} // OnVerificationStarted

		private void OnVerificationCompleted(object sender, EventArgs e)
		{
			UIUtilities.InvokeIfRequed(this,
				(SimpleAction)delegate()
				{
					UpdateTroubleGroupGridRowCount();
				});
		} // OnVerificationCompleted

		private void OnTroubleGroupsChanged(object sender, CollectionChangeEventArgs e)
		{
			UIUtilities.InvokeIfRequed(this,
				(SimpleAction)delegate()
				{
					// Stop then Start restarts the interval, so a burst of collection changes
					// leads to a single refresh when the timer ticks.
					m_updateTimer.Stop();
					m_updateTimer.Start();
				});
		} // OnTroubleGroupsChanged

		/// <summary>
		/// Any change inside the selected group keeps the group selection, recounts the trouble
		/// rows and repaints the group list.
		/// </summary>
		void OnTroublesChanged(object sender, CollectionChangeEventArgs e)
		{
			UIUtilities.InvokeIfRequed(this,
				(SimpleAction)delegate()
				{
					// Recounting clears the trouble selection and details but keeps the group
					// selected. The group grid is repainted because its icon depends on whether
					// all of the group's troubles are warnings.
					UpdateTroubleGridRowCount();
					m_troubleGroupGrid.Invalidate();
				});
		} // OnTroublesChanged

		/// <summary>
		/// Columns are 0 status icon, 1 group name and 2 re-verify icon, in the order given to
		/// AddRange in InitializeComponent. With 3 groups, a request for row 3 is ignored.
		/// </summary>
		private void OnTroubleGroupGridCellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
		{
			// In virtual mode the grid can ask for rows outside the current collection, so those
			// requests leave the cell value unset.
			if (e.RowIndex >= 0 && e.RowIndex < VerificationManager.Instance.TroubleGroups.Count)
			{
				if (e.ColumnIndex == 0)
				{
					// A group shows the warning icon only when every trouble in it is a warning. A
					// group with no troubles also counts as warnings only.
					e.Value = HasTroubleGroupOnlyWarnings(e.RowIndex) ? m_warningIcon : m_icon;
					return;
				}
				if (e.ColumnIndex == 1)
				{
					e.Value = VerificationManager.Instance.TroubleGroups[e.RowIndex].Name;
					return;
				}
				if (e.ColumnIndex == 2)
				{
					e.Value = m_refreshVerifyIcon;
					return;
				}
			}
		} // OnTroubleGroupGridCellValueNeeded

		private void OnTroubleGridCellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
		{
			// With no group selected, the trouble grid's row count is 0, and any stray request is
			// ignored here.
			if (SelectedTroubleGroup != null && e.RowIndex >= 0 && e.RowIndex < SelectedTroubleGroup.Troubles.Count)
			{
				if (e.ColumnIndex == 0)
				{
					// Fixed takes precedence over warning, so a fixed warning shows the ok icon.
					e.Value = SelectedTroubleGroup.Troubles[e.RowIndex].IsFixed ? m_okIcon : ( SelectedTroubleGroup.Troubles[e.RowIndex].IsWarning ? m_warningIcon : m_icon);
					return;
				} //if
				if (e.ColumnIndex == 1)
				{
					e.Value = SelectedTroubleGroup.Troubles[e.RowIndex].Name;
					return;
				} //if
				if (e.ColumnIndex == 2)
				{
					e.Value = SelectedTroubleGroup.Troubles[e.RowIndex].Description;
					return;
				} // if
				if (e.ColumnIndex == 3)
				{
					// Troubles without a remedy get empty link text. The click handler checks
					// IsHasFix again, so clicking such a cell does nothing.
					e.Value = SelectedTroubleGroup.Troubles[e.RowIndex].IsHasFix ? Resources.Strings.FixIt : string.Empty;
					return;
				} // if
			} //if
		} // OnTroubleGridCellValueNeeded

		private void OnTroubleGridCellContentClick(object sender, DataGridViewCellEventArgs e)
		{
			// Column 3 is m_fixColumn, the fourth column added to the trouble grid. The bounds
			// check matters because the troubles may change between painting and clicking.
			if (e.ColumnIndex == 3 && SelectedTroubleGroup != null && e.RowIndex >= 0 && e.RowIndex < SelectedTroubleGroup.Troubles.Count && SelectedTroubleGroup.Troubles[e.RowIndex].IsHasFix)
			{
				// The row count is unchanged by a fix; only the repaint is needed to show the new
				// icon.
				SelectedTroubleGroup.Troubles[e.RowIndex].Fix();
				m_troubleGrid.Invalidate();
			} // if
		} // OnTroubleGridCellContentClick

		private void OnTroubleGroupGridSelectionChanged(object sender, EventArgs e)
		{
			// MultiSelect is false, so at most one row is selected. The index is still checked
			// against the manager's current count, which may differ from RowCount until the next
			// recount.
			if (m_troubleGroupGrid.SelectedRows.Count > 0 && m_troubleGroupGrid.SelectedRows[0].Index >= 0 && m_troubleGroupGrid.SelectedRows[0].Index < VerificationManager.Instance.TroubleGroups.Count)
			{
				SelectedTroubleGroup = VerificationManager.Instance.TroubleGroups[m_troubleGroupGrid.SelectedRows[0].Index];
			} // if
			else
			{
				SelectedTroubleGroup = null;
			} // else
		} // OnTroubleGroupGridSelectionChanged

		private void OnTroubleGridSelectionChanged(object sender, EventArgs e)
		{
			if (SelectedTroubleGroup != null)
			{
				// Same bounds check as for the group grid, against the selected group's current
				// trouble count.
				if (m_troubleGrid.SelectedRows.Count > 0 && m_troubleGrid.SelectedRows[0].Index >= 0 && m_troubleGrid.SelectedRows[0].Index < SelectedTroubleGroup.Troubles.Count)
				{
					SelectedTrouble = SelectedTroubleGroup.Troubles[m_troubleGrid.SelectedRows[0].Index];
				}
				else
				{
					SelectedTrouble = null;
				}
			} // if
			else
			{
				SelectedTrouble = null;
			} // else
		} // OnTroubleGridSelectionChanged

		private void OnUpdateTimer(object sender, EventArgs e)
		{
			// Stopping first makes the timer fire once per burst rather than repeatedly.
			m_updateTimer.Stop();
			// Recounting clears the group selection, so a user's chosen group is lost each time
			// the groups change.
			UpdateTroubleGroupGridRowCount();
		} // OnUpdateTimer

		private void OnTroubleGroupGridCellContentClick(object sender, DataGridViewCellEventArgs e)
		{
			// Only the trouble grid is repainted here; a change in the number of troubles reaches
			// this control only through the group's TroublesChanged event, handled by
			// OnTroublesChanged.
			if (e.ColumnIndex == 2 && SelectedTroubleGroup != null)
			{
				// This acts on the selected group. Full-row selection normally makes that the
				// clicked row.
				SelectedTroubleGroup.ReVerify();
				m_troubleGrid.Invalidate();
			}
		} // OnTroubleGroupGridCellContentClick

		/// <summary>
		/// The group selection is cleared first because row indices may point at different groups
		/// once the count changes.
		/// </summary>
		private void UpdateTroubleGroupGridRowCount()
		{
			// Setting null also unsubscribes from the old group and empties the trouble grid and
			// the details box.
			SelectedTroubleGroup = null;
			m_troubleGroupGrid.ClearSelection();
			// In virtual mode RowCount alone decides how many rows exist; values are then fetched
			// through OnTroubleGroupGridCellValueNeeded on repaint.
			m_troubleGroupGrid.RowCount = VerificationManager.Instance.TroubleGroups.Count;
			m_troubleGroupGrid.Invalidate();
		} // UpdateTroubleGroupGridRowCount

		private void UpdateTroubleGridRowCount()
		{
			SelectedTrouble = null;
			m_troubleGrid.ClearSelection();
			if (SelectedTroubleGroup != null)
			{
				// A group with 5 troubles gives 5 rows, indexed 0 to 4 in
				// OnTroubleGridCellValueNeeded.
				m_troubleGrid.RowCount = SelectedTroubleGroup.Troubles.Count;
			} // if
			else
			{
				m_troubleGrid.RowCount = 0;
			} // else
			m_troubleGrid.Invalidate();
		} // UpdateTroubleGridRowCount

		/// <summary>
		/// Stops at the first trouble that is not a warning.
		/// </summary>
		private bool HasTroubleGroupOnlyWarnings(int index)
		{
			// An out-of-range index yields false, which shows the error icon.
			if (index < 0 || index >= VerificationManager.Instance.TroubleGroups.Count)
			{
				return false;
			}
			TroubleGroup troubleGroup = VerificationManager.Instance.TroubleGroups[index];
			bool result = true;
			// For troubles [warning, error, warning] the loop stops at i = 1 and returns false;
			// with no troubles it never runs and returns true.
			for (int i = 0; i < troubleGroup.Troubles.Count; i++)
			{
				if (!troubleGroup.Troubles[i].IsWarning)
				{
					result = false;
					break;
				}
			}
			return result;
		} // HasTroubleGroupOnlyWarnings

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Detaches from the selected group's event. The singleton manager's events would
				// otherwise keep this control referenced after disposal.
				SelectedTroubleGroup = null;
				VerificationManager.Instance.VerificationStarted -= new EventHandler(OnVerificationStarted);
				VerificationManager.Instance.VerificationCompleted -= new System.EventHandler(OnVerificationCompleted);
				VerificationManager.Instance.TroubleGroupsChanged -= new CollectionChangeEventHandler(OnTroubleGroupsChanged);
				// components owns m_updateTimer, which was created with it, so this also disposes
				// the timer.
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		} // Dispose

		#region Component Designer generated code
		/// <summary>
		/// The order of each Columns.AddRange call fixes the ColumnIndex values the cell handlers
		/// test, so reordering columns here requires changing those handlers too. Both grids are
		/// read-only, allow no added or deleted rows and use full-row selection in virtual mode.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TroublesViewerControl));
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
			this.m_splitContainer = new System.Windows.Forms.SplitContainer();
			this.m_troubleGroupGrid = new System.Windows.Forms.DataGridView();
			this.m_iconColumn = new System.Windows.Forms.DataGridViewImageColumn();
			this.m_troubleGroupNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.m_refreshVerifyIconColumn = new System.Windows.Forms.DataGridViewImageColumn();
			this.m_rightSplitContainer = new System.Windows.Forms.SplitContainer();
			this.m_troubleGrid = new System.Windows.Forms.DataGridView();
			this.m_detailsTextBox = new System.Windows.Forms.TextBox();
			this.m_updateTimer = new System.Windows.Forms.Timer(this.components);
			this.dataGridViewImageColumn1 = new System.Windows.Forms.DataGridViewImageColumn();
			this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewImageColumn2 = new System.Windows.Forms.DataGridViewImageColumn();
			this.dataGridViewImageColumn3 = new System.Windows.Forms.DataGridViewImageColumn();
			this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.m_troubleFixedColumn = new System.Windows.Forms.DataGridViewImageColumn();
			this.m_troubleNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.m_howToFixColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.m_fixColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.m_splitContainer.Panel1.SuspendLayout();
			this.m_splitContainer.Panel2.SuspendLayout();
			this.m_splitContainer.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_troubleGroupGrid)).BeginInit();
			this.m_rightSplitContainer.Panel1.SuspendLayout();
			this.m_rightSplitContainer.Panel2.SuspendLayout();
			this.m_rightSplitContainer.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_troubleGrid)).BeginInit();
			this.SuspendLayout();
			// 
			// m_splitContainer
			// 
			resources.ApplyResources(this.m_splitContainer, "m_splitContainer");
			this.m_splitContainer.Name = "m_splitContainer";
			// 
			// m_splitContainer.Panel1
			// 
			resources.ApplyResources(this.m_splitContainer.Panel1, "m_splitContainer.Panel1");
			this.m_splitContainer.Panel1.Controls.Add(this.m_troubleGroupGrid);
			// 
			// m_splitContainer.Panel2
			// 
			resources.ApplyResources(this.m_splitContainer.Panel2, "m_splitContainer.Panel2");
			this.m_splitContainer.Panel2.Controls.Add(this.m_rightSplitContainer);
			// 
			// m_troubleGroupGrid
			// 
			this.m_troubleGroupGrid.AllowUserToAddRows = false;
			this.m_troubleGroupGrid.AllowUserToDeleteRows = false;
			this.m_troubleGroupGrid.AllowUserToResizeRows = false;
			resources.ApplyResources(this.m_troubleGroupGrid, "m_troubleGroupGrid");
			this.m_troubleGroupGrid.BackgroundColor = System.Drawing.SystemColors.Window;
			this.m_troubleGroupGrid.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_troubleGroupGrid.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
			dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.m_troubleGroupGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
			this.m_troubleGroupGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.m_troubleGroupGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.m_iconColumn,
            this.m_troubleGroupNameColumn,
            this.m_refreshVerifyIconColumn});
			this.m_troubleGroupGrid.MultiSelect = false;
			this.m_troubleGroupGrid.Name = "m_troubleGroupGrid";
			this.m_troubleGroupGrid.ReadOnly = true;
			this.m_troubleGroupGrid.RowHeadersVisible = false;
			this.m_troubleGroupGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.m_troubleGroupGrid.VirtualMode = true;
			this.m_troubleGroupGrid.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.OnTroubleGroupGridCellValueNeeded);
			this.m_troubleGroupGrid.SelectionChanged += new System.EventHandler(this.OnTroubleGroupGridSelectionChanged);
			this.m_troubleGroupGrid.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnTroubleGroupGridCellContentClick);
			// 
			// m_iconColumn
			// 
			resources.ApplyResources(this.m_iconColumn, "m_iconColumn");
			this.m_iconColumn.Name = "m_iconColumn";
			this.m_iconColumn.ReadOnly = true;
			// 
			// m_troubleGroupNameColumn
			// 
			resources.ApplyResources(this.m_troubleGroupNameColumn, "m_troubleGroupNameColumn");
			this.m_troubleGroupNameColumn.Name = "m_troubleGroupNameColumn";
			this.m_troubleGroupNameColumn.ReadOnly = true;
			this.m_troubleGroupNameColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.m_troubleGroupNameColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// 
			// m_refreshVerifyIconColumn
			// 
			resources.ApplyResources(this.m_refreshVerifyIconColumn, "m_refreshVerifyIconColumn");
			this.m_refreshVerifyIconColumn.Name = "m_refreshVerifyIconColumn";
			this.m_refreshVerifyIconColumn.ReadOnly = true;
			this.m_refreshVerifyIconColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			// 
			// m_rightSplitContainer
			// 
			resources.ApplyResources(this.m_rightSplitContainer, "m_rightSplitContainer");
			this.m_rightSplitContainer.Name = "m_rightSplitContainer";
			this.m_rightSplitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// m_rightSplitContainer.Panel1
			// 
			resources.ApplyResources(this.m_rightSplitContainer.Panel1, "m_rightSplitContainer.Panel1");
			this.m_rightSplitContainer.Panel1.Controls.Add(this.m_troubleGrid);
			// 
			// m_rightSplitContainer.Panel2
			// 
			resources.ApplyResources(this.m_rightSplitContainer.Panel2, "m_rightSplitContainer.Panel2");
			this.m_rightSplitContainer.Panel2.Controls.Add(this.m_detailsTextBox);
			// 
			// m_troubleGrid
			// 
			this.m_troubleGrid.AllowUserToAddRows = false;
			this.m_troubleGrid.AllowUserToDeleteRows = false;
			this.m_troubleGrid.AllowUserToResizeRows = false;
			resources.ApplyResources(this.m_troubleGrid, "m_troubleGrid");
			this.m_troubleGrid.BackgroundColor = System.Drawing.SystemColors.Window;
			this.m_troubleGrid.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_troubleGrid.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
			dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.m_troubleGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
			this.m_troubleGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.m_troubleGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.m_troubleFixedColumn,
            this.m_troubleNameColumn,
            this.m_howToFixColumn,
            this.m_fixColumn});
			this.m_troubleGrid.MultiSelect = false;
			this.m_troubleGrid.Name = "m_troubleGrid";
			this.m_troubleGrid.ReadOnly = true;
			this.m_troubleGrid.RowHeadersVisible = false;
			this.m_troubleGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.m_troubleGrid.VirtualMode = true;
			this.m_troubleGrid.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.OnTroubleGridCellValueNeeded);
			this.m_troubleGrid.SelectionChanged += new System.EventHandler(this.OnTroubleGridSelectionChanged);
			this.m_troubleGrid.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnTroubleGridCellContentClick);
			// 
			// m_detailsTextBox
			// 
			resources.ApplyResources(this.m_detailsTextBox, "m_detailsTextBox");
			this.m_detailsTextBox.BackColor = System.Drawing.SystemColors.Window;
			this.m_detailsTextBox.Name = "m_detailsTextBox";
			this.m_detailsTextBox.ReadOnly = true;
			// 
			// m_updateTimer
			// 
			this.m_updateTimer.Tick += new System.EventHandler(this.OnUpdateTimer);
			// 
			// dataGridViewImageColumn1
			// 
			resources.ApplyResources(this.dataGridViewImageColumn1, "dataGridViewImageColumn1");
			this.dataGridViewImageColumn1.Name = "dataGridViewImageColumn1";
			// 
			// dataGridViewTextBoxColumn1
			// 
			resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
			this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
			this.dataGridViewTextBoxColumn1.ReadOnly = true;
			this.dataGridViewTextBoxColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.dataGridViewTextBoxColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// 
			// dataGridViewImageColumn2
			// 
			resources.ApplyResources(this.dataGridViewImageColumn2, "dataGridViewImageColumn2");
			this.dataGridViewImageColumn2.Name = "dataGridViewImageColumn2";
			this.dataGridViewImageColumn2.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			// 
			// dataGridViewImageColumn3
			// 
			resources.ApplyResources(this.dataGridViewImageColumn3, "dataGridViewImageColumn3");
			this.dataGridViewImageColumn3.Name = "dataGridViewImageColumn3";
			// 
			// dataGridViewTextBoxColumn2
			// 
			resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
			this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
			this.dataGridViewTextBoxColumn2.ReadOnly = true;
			this.dataGridViewTextBoxColumn2.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.dataGridViewTextBoxColumn2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// 
			// dataGridViewTextBoxColumn3
			// 
			resources.ApplyResources(this.dataGridViewTextBoxColumn3, "dataGridViewTextBoxColumn3");
			this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
			this.dataGridViewTextBoxColumn3.ReadOnly = true;
			this.dataGridViewTextBoxColumn3.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.dataGridViewTextBoxColumn3.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// 
			// dataGridViewTextBoxColumn4
			// 
			dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.dataGridViewTextBoxColumn4.DefaultCellStyle = dataGridViewCellStyle3;
			resources.ApplyResources(this.dataGridViewTextBoxColumn4, "dataGridViewTextBoxColumn4");
			this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
			this.dataGridViewTextBoxColumn4.ReadOnly = true;
			this.dataGridViewTextBoxColumn4.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.dataGridViewTextBoxColumn4.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// 
			// m_troubleFixedColumn
			// 
			resources.ApplyResources(this.m_troubleFixedColumn, "m_troubleFixedColumn");
			this.m_troubleFixedColumn.Name = "m_troubleFixedColumn";
			this.m_troubleFixedColumn.ReadOnly = true;
			// 
			// m_troubleNameColumn
			// 
			resources.ApplyResources(this.m_troubleNameColumn, "m_troubleNameColumn");
			this.m_troubleNameColumn.Name = "m_troubleNameColumn";
			this.m_troubleNameColumn.ReadOnly = true;
			this.m_troubleNameColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.m_troubleNameColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// 
			// m_howToFixColumn
			// 
			resources.ApplyResources(this.m_howToFixColumn, "m_howToFixColumn");
			this.m_howToFixColumn.Name = "m_howToFixColumn";
			this.m_howToFixColumn.ReadOnly = true;
			this.m_howToFixColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.m_howToFixColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// 
			// m_fixColumn
			// 
			dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.m_fixColumn.DefaultCellStyle = dataGridViewCellStyle4;
			resources.ApplyResources(this.m_fixColumn, "m_fixColumn");
			this.m_fixColumn.Name = "m_fixColumn";
			this.m_fixColumn.ReadOnly = true;
			this.m_fixColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.m_fixColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// 
			// TroublesViewerControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_splitContainer);
			this.Name = "TroublesViewerControl";
			this.m_splitContainer.Panel1.ResumeLayout(false);
			this.m_splitContainer.Panel2.ResumeLayout(false);
			this.m_splitContainer.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.m_troubleGroupGrid)).EndInit();
			this.m_rightSplitContainer.Panel1.ResumeLayout(false);
			this.m_rightSplitContainer.Panel2.ResumeLayout(false);
			this.m_rightSplitContainer.Panel2.PerformLayout();
			this.m_rightSplitContainer.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.m_troubleGrid)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region Data Members
		/// <summary>
		/// The images are static, so they are created once and shared by all instances. They are
		/// never disposed here.
		/// </summary>
		static readonly Image m_icon = Resources.LR.GetIcon("exclamation_small.ico").ToBitmap();
		static readonly Image m_okIcon = Resources.LR.GetIcon("Ok_small.ico").ToBitmap();
		static readonly Image m_warningIcon = Resources.LR.GetIcon("Warning.ico").ToBitmap();
		static readonly Image m_refreshVerifyIcon = Resources.LR.GetIcon("Refresh_circle.ico").ToBitmap();
		/// <summary>
		/// Assign only through SelectedTroubleGroup so the TroublesChanged subscription stays in
		/// step with the selected group.
		/// </summary>
		private TroubleGroup m_selectedTroubleGroup;
		private Trouble m_selectedTrouble;
		private IContainer components;
		private SplitContainer m_splitContainer;
		private DataGridView m_troubleGroupGrid;
		private DataGridView m_troubleGrid;
		private SplitContainer m_rightSplitContainer;
		private TextBox m_detailsTextBox;
		/// <summary>
		/// Used as a debounce: OnTroubleGroupsChanged restarts it and OnUpdateTimer stops it before
		/// recounting.
		/// </summary>
		private System.Windows.Forms.Timer m_updateTimer;
		private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
		private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
		private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
		private DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
		private DataGridViewImageColumn m_iconColumn;
		private DataGridViewTextBoxColumn m_troubleGroupNameColumn;
		private DataGridViewImageColumn m_refreshVerifyIconColumn;
		private DataGridViewImageColumn dataGridViewImageColumn1;
		private DataGridViewImageColumn dataGridViewImageColumn2;
		private DataGridViewImageColumn dataGridViewImageColumn3;
		private DataGridViewImageColumn m_troubleFixedColumn;
		private DataGridViewTextBoxColumn m_troubleNameColumn;
		private DataGridViewTextBoxColumn m_howToFixColumn;
		/// <summary>
		/// Its cell template is replaced in the constructor after InitializeComponent creates it.
		/// </summary>
		private DataGridViewTextBoxColumn m_fixColumn;
		#endregion
	} // TroublesViewerControl
} // Ralvatix.Tools.VerificationServices

/*
 * Lets the user pick which table columns a query uses: either all of them, or a chosen subset. The
 * constructor trims the incoming selection to names found in the table's column info. The Load
 * handler then fills a three-cell list view (name, data type, checked text) from that state.
 * Toolbar buttons, double-clicks on the checked cell and the all-columns check box edit the shared
 * Columns list and the row text together, raising SetDirtyEvent when something changes. Verify
 * refuses Next when neither all columns nor any named column is selected.
 */
using System;
using System.Data.SqlClient;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Ralvatix.Tools.UIBlocks.Wizard;

namespace DataBase.Tools
{
	internal class SqlQueryWizardPage2 : UserControl, IWizardPage
	{
		#region -------------- Data Members ----------------------
		/// <summary>
		/// Source of fresh column info when Refresh is clicked.
		/// </summary>
		private readonly SqlQueryWizard m_wizard;
		private bool m_loaded = false;

		/// <summary>
		/// Table columns the rows are built from; null when no table info was given, which leaves
		/// both the list and Columns empty.
		/// </summary>
		private System.Collections.Generic.List<DataBase.Tools.Data.ColumnInfo> m_tableColumns;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label _lbTableColumns;
		private System.Windows.Forms.ToolBar _tbColumns;
		private System.Windows.Forms.ImageList _images;
		private System.Windows.Forms.ToolBarButton _tbbCheckAll;
		private System.Windows.Forms.ToolBarButton _tbbUncheckAll;
		private System.Windows.Forms.ListView _lvColumns;
		private System.Windows.Forms.ColumnHeader _lvcName;
		private System.Windows.Forms.ColumnHeader _lvcDataType;
		private System.Windows.Forms.ColumnHeader _lvcChecked;
		private System.Windows.Forms.ToolBarButton _tbbRefresh;
		private System.Windows.Forms.CheckBox _ckAllColumns;

		/// <summary>
		/// Starts on cell 0 ascending, because Column defaults to 0 and Mode to true.
		/// </summary>
		private readonly ListViewComparer m_comparer = new ListViewComparer();
		#endregion

		/// <summary>
		/// AllColumns is stored here without touching any control; the list and buttons are enabled
		/// to match it only when Load runs. Columns must be set here, because BeLoadColumns and the
		/// handlers read it without a null check.
		/// </summary>
		public SqlQueryWizardPage2(bool allColumns, List<string> columns, DataBase.Tools.Data.TableInfo tableInfo, SqlQueryWizard wizard)
		{
			InitializeComponent();

			m_wizard = wizard;

			AllColumns = allColumns;
			m_tableColumns = tableInfo != null ? tableInfo.Columns : null;
			BeUpdateColumns(columns);
		}

		public bool AllColumns { get; private set; }
		public List<string> Columns { get; private set; }

		public Control Control { get { return this; } }
		public bool Verify(WizardAction action)
		{
			if (action == WizardAction.Next)
			{
				// Only moving forward is checked. Other actions always pass, even with nothing
				// chosen.
				if (!AllColumns && Columns.Count == 0)
				{
					// Warns, then focuses the list so a column can be picked; returning false
					// reports the page as not ready for Next.
					MessageBox.Show(SqlQueryWizardStrings.Error_Columns_Is_Empty,
									SqlQueryWizardStrings.Attention,
									MessageBoxButtons.OK,
									MessageBoxIcon.Warning);
					_lvColumns.Focus();
					return false;
				}
			}
			return true;
		}
		public event SetDirtyDelegate SetDirtyEvent;
		/// <summary>
		/// Copying the event to a local first means a handler removed between the null check and
		/// the call cannot cause a null call.
		/// </summary>
		private void SetDirty()
		{
			SetDirtyDelegate handler = SetDirtyEvent;
			if (handler != null)
			{
				handler();
			}
		}

		#region -------------- Load ("Columns" list) ----------------------
		/// <summary>
		/// While all columns are taken, the list and its buttons are disabled.
		/// </summary>
		private void BeAllColumns(bool value)
		{
			AllColumns = value;

			_tbbRefresh.Enabled = !AllColumns;
			_tbbCheckAll.Enabled = !AllColumns;
			_tbbUncheckAll.Enabled = !AllColumns;
			_lvColumns.Enabled = !AllColumns;
		}
		/// <summary>
		/// Clears and rebuilds every row, marking a row checked when its name is in Columns; with
		/// no table columns the list is just left empty.
		/// </summary>
		private void BeLoadColumns()
		{
			_lvColumns.Items.Clear();
			if (m_tableColumns != null)
			{
				ListViewItem item;
				foreach (DataBase.Tools.Data.ColumnInfo column in m_tableColumns)
				{
					item = new ListViewItem(column.Name);
					item.SubItems.Add(new ListViewItem.ListViewSubItem(item, column.DataType.ToString()));
					// Sub-item 2 carries the checked text, and the toolbar and double-click
					// handlers index it directly.
					if (Columns.IndexOf(column.Name) == -1)
					{
						item.SubItems.Add(new ListViewItem.ListViewSubItem(item, SqlQueryWizardStrings.Unchecked));
					}
					else
					{
						item.SubItems.Add(new ListViewItem.ListViewSubItem(item, SqlQueryWizardStrings.Checked));
					}
					_lvColumns.Items.Add(item);
				}
			}
		}
		/// <summary>
		/// Rebuilds Columns keeping only names that exist in m_tableColumns, in the given order.
		/// Null or empty input, or no table columns, gives an empty list.
		/// </summary>
		private void BeUpdateColumns(List<string> columns)
		{
			// The nested loops keep the caller's order, and a name given twice is kept twice, e.g.
			// [id, x, id] against table columns id and name gives [id, id].
			Columns = new List<string>();

			if (m_tableColumns == null || columns == null || columns.Count <= 0)
			{
				return;
			}

			foreach (string column in columns)
			{
				foreach (DataBase.Tools.Data.ColumnInfo ci in m_tableColumns)
				{
					if (column == ci.Name)
					{
						Columns.Add(column);
						break;
					}
				}
			}
		}
		#endregion

		#region --------- "Page2" Controls ----------------------
		private void SqlQueryPage2Control_Load(object sender, EventArgs e)
		{
			// Setting _ckAllColumns.Checked below raises CheckedChanged. With this flag still
			// false, the handler returns early, so the stored selection is not overwritten by a
			// tick-all or clear-all.
			m_loaded = false;

			// columns
			BeAllColumns(AllColumns);
			BeLoadColumns();

			_ckAllColumns.Checked = AllColumns;
			// Attaching the comparer sorts the rows by its starting state, name ascending.
			_lvColumns.ListViewItemSorter = m_comparer;

			m_loaded = true;
		}
		// columns
		private void _tbColumns_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
		{
			if (e.Button == _tbbRefresh)
			{
				_tbbRefresh_Click();
			}
			else if (e.Button == _tbbCheckAll)
			{
				_tbbCheckAll_Click();
			}
			else if (e.Button == _tbbUncheckAll)
			{
				_tbbUncheckAll_Click();
			}
		}
		private void _tbbRefresh_Click()
		{
			// Replaces the table columns; selected names no longer present drop out of Columns in
			// the next step.
			m_tableColumns = m_wizard.GetColumnsInfo();
			// Columns is passed in before BeUpdateColumns replaces it, so the parameter still
			// holds the old list. This must run before BeLoadColumns, which reads Columns to mark
			// rows.
			BeUpdateColumns(Columns);
			BeLoadColumns();
		}
		/// <summary>
		/// Adds each listed row's name that is missing from Columns and marks its cell checked;
		/// rows already selected are left as they are.
		/// </summary>
		private void _tbbCheckAll_Click()
		{
			foreach (ListViewItem item in _lvColumns.Items)
			{
				// SetDirty fires once per row that actually changes.
				if (Columns.IndexOf(item.Text) == -1)
				{
					Columns.Add(item.Text);
					item.SubItems[2].Text = SqlQueryWizardStrings.Checked;
					SetDirty();
				}
			}
		}
		/// <summary>
		/// List.Remove drops only the first match, so a name held twice in Columns keeps one copy
		/// after this pass.
		/// </summary>
		private void _tbbUncheckAll_Click()
		{
			foreach (ListViewItem item in _lvColumns.Items)
			{
				if (Columns.IndexOf(item.Text) != -1)
				{
					Columns.Remove(item.Text);
					item.SubItems[2].Text = SqlQueryWizardStrings.Unchecked;
					SetDirty();
				}
			}
		}
		private void _lvColumns_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			// GetItemAt returns null on empty space below the rows, which ends the handler without
			// sorting.
			ListViewItem item = _lvColumns.GetItemAt(e.X, e.Y);
			if (item == null)
			{
				return;
			}
			// Cell index is 0 for the name, 1 for the data type and 2 for the checked text.
			ListViewItem.ListViewSubItem subItem = item.GetSubItemAt(e.X, e.Y);
			int idx = item.SubItems.IndexOf(subItem);

			// Only a double-click on the checked cell toggles the selection.
			if (idx == 2)
			{
				if (Columns.IndexOf(item.Text) == -1)
				{
					Columns.Add(item.Text);
					item.SubItems[2].Text = SqlQueryWizardStrings.Checked;
				}
				else
				{
					Columns.Remove(item.Text);
					item.SubItems[2].Text = SqlQueryWizardStrings.Unchecked;
				}
				SetDirty();
			}

			// Re-sorts so a row whose checked text changed moves to its place in the current
			// order.
			_lvColumns.Sort();
		}
		private void _lvColumns_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			// Clicking the same header flips the direction; a new header starts ascending.
			if (e.Column == m_comparer.Column)
			{
				m_comparer.Mode = !m_comparer.Mode;
			}
			else
			{
				m_comparer.Column = e.Column;
				m_comparer.Mode = true;
			}
			_lvColumns.Sort();
		}
		private void _ckAllColumns_CheckedChanged(object sender, EventArgs e)
		{
			if (!m_loaded)
			{
				return;
			}

			BeAllColumns(_ckAllColumns.Checked);
			// Ticking "all" also adds every listed name to Columns, and clearing it empties
			// Columns. So Verify sees an empty selection once "all" is turned off.
			if (_ckAllColumns.Checked)
			{
				_tbbCheckAll_Click();
			}
			else
			{
				_tbbUncheckAll_Click();
			}
		}
		#endregion

		#region -------------- Component Designer generated code ----------------------
		/// <summary>
		/// The designer container holds the image list; the child controls are disposed by the base
		/// class.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Most text, positions and images come from the page's resources. The toolbar, list view
		/// header clicks and double-clicks, the check box and the Load event are wired to the
		/// handlers above.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SqlQueryWizardPage2));
			this._lbTableColumns = new System.Windows.Forms.Label();
			this._tbColumns = new System.Windows.Forms.ToolBar();
			this._tbbRefresh = new System.Windows.Forms.ToolBarButton();
			this._tbbCheckAll = new System.Windows.Forms.ToolBarButton();
			this._tbbUncheckAll = new System.Windows.Forms.ToolBarButton();
			this._images = new System.Windows.Forms.ImageList(this.components);
			this._lvColumns = new System.Windows.Forms.ListView();
			this._lvcName = new System.Windows.Forms.ColumnHeader();
			this._lvcDataType = new System.Windows.Forms.ColumnHeader();
			this._lvcChecked = new System.Windows.Forms.ColumnHeader();
			this._ckAllColumns = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// _lbTableColumns
			// 
			this._lbTableColumns.AccessibleDescription = null;
			this._lbTableColumns.AccessibleName = null;
			resources.ApplyResources(this._lbTableColumns, "_lbTableColumns");
			this._lbTableColumns.Font = null;
			this._lbTableColumns.Name = "_lbTableColumns";
			// 
			// _tbColumns
			// 
			this._tbColumns.AccessibleDescription = null;
			this._tbColumns.AccessibleName = null;
			resources.ApplyResources(this._tbColumns, "_tbColumns");
			this._tbColumns.BackgroundImage = null;
			this._tbColumns.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
				this._tbbRefresh,
				this._tbbCheckAll,
				this._tbbUncheckAll});
			this._tbColumns.Divider = false;
			this._tbColumns.Font = null;
			this._tbColumns.ImageList = this._images;
			this._tbColumns.Name = "_tbColumns";
			this._tbColumns.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this._tbColumns_ButtonClick);
			// 
			// _tbbRefresh
			// 
			resources.ApplyResources(this._tbbRefresh, "_tbbRefresh");
			this._tbbRefresh.Name = "_tbbRefresh";
			// 
			// _tbbCheckAll
			// 
			resources.ApplyResources(this._tbbCheckAll, "_tbbCheckAll");
			this._tbbCheckAll.Name = "_tbbCheckAll";
			// 
			// _tbbUncheckAll
			// 
			resources.ApplyResources(this._tbbUncheckAll, "_tbbUncheckAll");
			this._tbbUncheckAll.Name = "_tbbUncheckAll";
			// 
			// _images
			// 
			this._images.ImageStream = (System.Windows.Forms.ImageListStreamer)resources.GetObject("_images.ImageStream");
			this._images.TransparentColor = System.Drawing.Color.Transparent;
			this._images.Images.SetKeyName(0, "Refresh.png");
			this._images.Images.SetKeyName(1, "CheckAll.png");
			this._images.Images.SetKeyName(2, "UncheckAll.png");
			// 
			// _lvColumns
			// 
			this._lvColumns.AccessibleDescription = null;
			this._lvColumns.AccessibleName = null;
			resources.ApplyResources(this._lvColumns, "_lvColumns");
			this._lvColumns.BackgroundImage = null;
			this._lvColumns.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this._lvcName,
				this._lvcDataType,
				this._lvcChecked});
			this._lvColumns.Font = null;
			this._lvColumns.FullRowSelect = true;
			this._lvColumns.GridLines = true;
			this._lvColumns.Name = "_lvColumns";
			this._lvColumns.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this._lvColumns.UseCompatibleStateImageBehavior = false;
			this._lvColumns.View = System.Windows.Forms.View.Details;
			this._lvColumns.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this._lvColumns_MouseDoubleClick);
			this._lvColumns.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this._lvColumns_ColumnClick);
			// 
			// _lvcName
			// 
			resources.ApplyResources(this._lvcName, "_lvcName");
			// 
			// _lvcDataType
			// 
			resources.ApplyResources(this._lvcDataType, "_lvcDataType");
			// 
			// _lvcChecked
			// 
			resources.ApplyResources(this._lvcChecked, "_lvcChecked");
			// 
			// _ckAllColumns
			// 
			this._ckAllColumns.AccessibleDescription = null;
			this._ckAllColumns.AccessibleName = null;
			resources.ApplyResources(this._ckAllColumns, "_ckAllColumns");
			this._ckAllColumns.BackgroundImage = null;
			this._ckAllColumns.Font = null;
			this._ckAllColumns.Name = "_ckAllColumns";
			this._ckAllColumns.UseVisualStyleBackColor = true;
			this._ckAllColumns.CheckedChanged += new System.EventHandler(this._ckAllColumns_CheckedChanged);
			// 
			// SqlQueryWizardPage2
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = null;
			this.Controls.Add(this._ckAllColumns);
			this.Controls.Add(this._lvColumns);
			this.Controls.Add(this._tbColumns);
			this.Controls.Add(this._lbTableColumns);
			this.Font = null;
			this.MinimumSize = new System.Drawing.Size(320, 240);
			this.Name = "SqlQueryWizardPage2";
			this.Load += new System.EventHandler(this.SqlQueryPage2Control_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		#region -------------- ListViewComparer class ----------------------
		/// <summary>
		/// Orders list rows by the text of one cell, ascending when Mode is true and descending
		/// when false.
		/// </summary>
		private class ListViewComparer : IComparer
		{
			public int Column { get; set; }
			private bool m_mode = true;
			public bool Mode
			{
				get { return m_mode; }
				set { m_mode = value; }
			}
			public int Compare(object x, object y)
			{
				ListViewItem a = (ListViewItem)x;
				ListViewItem b = (ListViewItem)y;
				// Data type and checked cells compare as plain text with the current culture, not
				// by any type order.
				int result = string.Compare(a.SubItems[Column].Text, b.SubItems[Column].Text);
				// Ties on data type or checked text fall back to the name, e.g. two "int" rows
				// order by name.
				if (result == 0 && Column != 0)
				{
					result = string.Compare(a.SubItems[0].Text, b.SubItems[0].Text);
				}
				// Negating flips the order, so a negative result for "a" against "b" becomes
				// positive when descending.
				return Mode ? result : -1 * result;
			}
		}
		#endregion
	}
}

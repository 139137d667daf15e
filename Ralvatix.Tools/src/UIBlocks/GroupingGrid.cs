using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.UIBlocks
{
	/// <summary>
	/// A DataGridView which permits grouping of rows
	/// </summary>
	public class GroupingGrid : DataGridView
	{
		private const int MinimumColumnWidth = 50;
		private const int GroupColumnWidth = 18;

		private int m_lastGroupOrder;
		private bool m_isUpdatingColumns;

		/// <summary>
		/// Initializes a new instance of the <see cref="GroupingGrid"/> class.
		/// </summary>
		public GroupingGrid()
		{
			CreateGroupColumn();

			AllowUserToAddRows = false;
			AllowUserToDeleteRows = false;
			AllowUserToOrderColumns = true;
			AllowUserToResizeColumns = true;
			AllowUserToResizeRows = false;

			AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.DisplayedCells;

			BackgroundColor = SystemColors.Window;
			BorderStyle = BorderStyle.Fixed3D;
			CellBorderStyle = DataGridViewCellBorderStyle.None;

			ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableWithAutoHeaderText;

			ColumnHeadersVisible = true;
			ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.False;

			GridColor = SystemColors.GrayText;

			MultiSelect = false;

			ReadOnly = true;

			RowHeadersVisible = false;
			RowTemplate.Resizable = DataGridViewTriState.False;
			SelectionMode = DataGridViewSelectionMode.FullRowSelect;

			Groups = new Dictionary<string, GroupingRow>();

			DoubleClick += OnClick;
		}

		/// <summary>Gets or sets the stretch column index.</summary>
		public int StretchColIndex { get; set; }

		/// <summary>Gets the width of the vertical scroll bar when it is visible.</summary>
		private int VerticalScrollbarVisibleWidth
		{
			get
			{
				if (VerticalScrollBar != null && VerticalScrollBar.Visible)
					return VerticalScrollBar.Width;

				return 0;
			}
		}

		/// <summary>Gets the groups.</summary>
		public Dictionary<string, GroupingRow> Groups { get; private set; }

		/// <summary>Adds the group.</summary>
		/// <param name="groupTitle">The group title.</param>
		public GroupingRow AddGroup(string groupTitle)
		{
			Constraints.CheckNotNullOrEmpty(groupTitle, "groupTitle");
			return AddGroup(groupTitle, m_lastGroupOrder + 1);
		}

		/// <summary>Adds the group.</summary>
		/// <param name="groupTitle">The group title.</param>
		/// <param name="groupOrder">The group order.</param>
		public GroupingRow AddGroup(string groupTitle, int groupOrder)
		{
			Constraints.CheckNotNullOrEmpty(groupTitle, "groupTitle");

			GroupingRow group;
			// Titles are keyed in lower case, so titles differing only in case share one group and
			// the first title given is kept.
			if (!Groups.TryGetValue(groupTitle.ToLower(), out group))
			{
				group = new GroupingRow(this, groupTitle, groupOrder);
				Groups[groupTitle.ToLower()] = group;
				// Tracks the highest order seen, so AddGroup without an order places the new group
				// after every existing one; for example, orders 1 and 5 give 6 next.
				m_lastGroupOrder = Math.Max(groupOrder, m_lastGroupOrder);
				// The header is added hidden and is shown only once a child row is added.
				Rows.Add(group);
			}

			return group;
		}

		/// <summary>Removes all the groups.</summary>
		public void RemoveAllGroups()
		{
			Groups.Clear();
			Rows.Clear();

			m_lastGroupOrder = 0;
		}

		/// <summary>Adds a GridRow to the group, using the Values parameter to set the row's cell Value property</summary>
		/// <param name="groupTitle"></param>
		/// <param name="values">The values.</param>
		public virtual GridRow AddRowBasedOnValues(string groupTitle, params object[] values)
		{
			Constraints.CheckNotNullOrEmpty(groupTitle, "groupTitle");
			Constraints.CheckNotNull(values, "values");

			GroupingRow group = AddGroup(groupTitle);
			// The row gets one cell per grid column, including the hidden group column at index 0.
			var result = new GridRow(this);
			result.SetValues(values);
			group.AddChildRow(result);

			return result;
		}

		/// <summary>Adds a GridRow to the group, using existing DataGridViewCell objects to build the row</summary>
		/// <param name="groupTitle">The group title.</param>
		/// <param name="cells">The DataGridViewCell objects.</param>
		public virtual GridRow AddRowBasedOnCells(string groupTitle, params DataGridViewCell[] cells)
		{
			Constraints.CheckNotNullOrEmpty(groupTitle, "groupTitle");
			Constraints.CheckNotNull(cells, "cells");

			GroupingRow group = AddGroup(groupTitle);
			var result = new GridRow(this);
			
			// Cells are placed by position, so more cells than grid columns goes beyond the row's
			// cell count; null entries become empty text cells.
			for (int i = 0; i < cells.Length; i++)
				result.Cells[i] = cells[i] ?? new DataGridViewTextBoxCell();
			
			group.AddChildRow(result);

			return result;
		}

		/// <summary>Stretches the columns to fit width.</summary>
		/// <param name="stretchColIndex">Index of the stretch col.</param>
		public void StretchColumnsToFitWidth(int stretchColIndex)
		{
			// Setting the stretch column's width can raise resize work that calls back in here;
			// this flag stops that recursion.
			if (m_isUpdatingColumns)
				return;

			int totalColumnsWidth = 0;
			DataGridViewColumn stretchCol = null;

			StretchColIndex = stretchColIndex;

			foreach (DataGridViewColumn col in this.Columns)
			{
				// The stretch column is chosen by display position, not by Index, so it follows
				// the user reordering columns.
				if (col.DisplayIndex == stretchColIndex)
					stretchCol = col;
				else if (col.Visible)
					totalColumnsWidth += col.Width;
			}

			// The visible scroll bar's width counts as used space so the stretched column does not
			// run under it.
			totalColumnsWidth += VerticalScrollbarVisibleWidth;

			if (stretchCol == null)
				return;

			try
			{
				m_isUpdatingColumns = true;

				// Take the border into account while calculating column width
				int borderWidth = BorderStyle == BorderStyle.Fixed3D ? 4 : (BorderStyle == BorderStyle.FixedSingle ? 2 : 0);

				// For example, width 600, other columns 400 and a Fixed3D border give 600 - 400 -
				// 4 = 196; the result never goes below 50.
				stretchCol.Width = Math.Max(Width - totalColumnsWidth - borderWidth, MinimumColumnWidth);
			}
			finally
			{
				m_isUpdatingColumns = false;
			}
		}

		/// <summary>Expands or collapses all groups.</summary>
		/// <param name="expand">if set to <c>true</c> [expand].</param>
		public void ExpandCollapseAll(bool expand)
		{
			foreach (DataGridViewRow row in Rows)
			{
				GroupingRow group = row as GroupingRow;
				if (group != null)
					group.ExpandCollapse(expand);
			}
		}

		/// <summary>Formats the group title.</summary>
		/// <param name="groupingRow">The grouping row.</param>
		protected virtual string FormatGroupTitle(GroupingRow groupingRow)
		{
			// Strings.GroupTitle is given the title as argument 0 and the child count as argument
			// 1.
			return string.Format(Strings.GroupTitle, groupingRow.GroupTitle, groupingRow.ChildrenCount);
		}

		/// <summary>Gets the color of the group title.</summary>
		/// <param name="groupingRow">The grouping row.</param>
		/// <returns>Color.</returns>
		protected virtual Color GetGroupTitleColor(GroupingRow groupingRow)
		{
			// Selected headers use the grid's selection text color so the title remains readable
			// on the selection background.
			if (!groupingRow.Selected)
				return SystemColors.ControlDarkDark;

			return groupingRow.DataGridView.DefaultCellStyle.SelectionForeColor;
		}

		/// <summary>Called when [cell mouse down].</summary>
		protected override void OnCellMouseDown(DataGridViewCellMouseEventArgs e)
		{
			// A left click in column 0 of a group row toggles that group, and the base handler is
			// skipped so the click does not also change the selection.
			if (e.RowIndex > -1 && e.Button == MouseButtons.Left && e.ColumnIndex == 0 && Rows[e.RowIndex] is GroupingRow)
			{
				((GroupingRow)Rows[e.RowIndex]).ToggleExpansion();
			}
			else
			{
				base.OnCellMouseDown(e);
			}
		}

		/// <summary>Called when [key down].</summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			switch (e.KeyData)
			{
				case Keys.Left:
				case Keys.Subtract:
					ExpandCollapseSelected(false);
					break;
				case Keys.Right:
				case Keys.Add:
					ExpandCollapseSelected(true);
					break;
				case Keys.Multiply:
				case Keys.Shift | Keys.Right:
					ExpandCollapseAll(true);
					break;
				case Keys.Divide:
				case Keys.Shift | Keys.Left:
					ExpandCollapseAll(false);
					break;
			}
			// The base handler runs for every key, including those handled above, so default
			// navigation still happens.
			base.OnKeyDown(e);
		}

		/// <summary>Called when [resize].</summary>
		protected override void OnResize(EventArgs e)
		{
			// An index of 0 means no stretch column, since column 0 is the hidden group column.
			if (StretchColIndex != 0)
				StretchColumnsToFitWidth(StretchColIndex);

			base.OnResize(e);
		}

		/// <summary>Called when [sort compare].</summary>
		/// <param name="e">The <see cref="DataGridViewSortCompareEventArgs"/> instance containing the event data.</param>
		protected override void OnSortCompare(DataGridViewSortCompareEventArgs e)
		{
			// Every row in this grid is expected to be a GridRow; a row of another type gives null
			// here and fails inside Compare.
			e.SortResult = Compare(Rows[e.RowIndex1] as GridRow, Rows[e.RowIndex2] as GridRow, e.Column.Index);
			e.Handled = true;
			base.OnSortCompare(e);
		}

		// --- PRIVATE METODS -------------------------

		/// <summary>
		/// On double click, toggles the expand state of current selected groups
		/// </summary>
		private void OnClick(object sender, EventArgs e)
		{
			ClickExpandCollapseSelected();
		}

		/// <summary>
		/// Click-toggles the selected groups.
		/// </summary>
		private void ClickExpandCollapseSelected()
		{
			foreach (object item in SelectedRows)
			{
				GroupingRow group = item as GroupingRow;
				if (group != null)
					group.ToggleExpansion();
			}
		}

		/// <summary>Compares the specified rows.</summary>
		/// <param name="r1">The row1.</param>
		/// <param name="r2">The row2.</param>
		/// <param name="sortColumnIndex">Index of the sort column.</param>
		/// <returns>A signed number indicating the relative values.</returns>
		private int Compare(GridRow r1, GridRow r2, int sortColumnIndex)
		{
			int reverser = this.SortOrder == SortOrder.Descending ? -1 : 1;

			// Group order decides first, so every row stays with its group whatever column is
			// sorted; descending reverses the group order too.
			if (r1.Group.GroupOrder != r2.Group.GroupOrder)
				return Comparer.Default.Compare(r1.Group.GroupOrder, r2.Group.GroupOrder) * reverser;

			// Within one group the header row is always placed before its children, in both sort
			// directions, because the reverser is applied.
			if (r1 is GroupingRow)
				return -1 * reverser;

			if (r2 is GroupingRow)
				return reverser;

			if (sortColumnIndex == -1)
				return 0;

			// Child rows compare by cell value only; this result is not multiplied by the
			// reverser.
			return Comparer.Default.Compare(r1.Cells[sortColumnIndex].Value, r2.Cells[sortColumnIndex].Value);
		}

		/// <summary>Creates the group column.</summary>
		private void CreateGroupColumn()
		{
			// This column sits at index 0 and the expand toggle relies on that; it is frozen,
			// fixed in size and hidden.
			DataGridViewColumn groupColumn = new DataGridViewTextBoxColumn()
			{
				Width = GroupColumnWidth,
				Frozen = true,
				Resizable = DataGridViewTriState.False,
				ReadOnly = true
			};

			Columns.Add(groupColumn);
			Columns[0].Visible = false;
		}

		/// <summary>Expand or collapse current group</summary>
		/// <param name="expand">If true, expands the group.
		/// if false, collapses the group.</param>
		private void ExpandCollapseSelected(bool expand)
		{
			foreach (object item in SelectedRows)
			{
				GroupingRow group = item as GroupingRow;
				if (group != null)
					group.ExpandCollapse(expand);
			}
		}

		/// <summary>
		/// A data grid row that belongs to a group
		/// </summary>
		public class GridRow : DataGridViewRow
		{
			private GroupingRow m_group;

			/// <summary>
			/// Initializes a new instance of the <see cref="GridRow"/> class.
			/// </summary>
			public GridRow()
			{ }

			/// <summary>
			/// Initializes a new instance of the <see cref="GridRow"/> class.
			/// </summary>
			public GridRow(GroupingGrid grid)
			{
				Constraints.CheckNotNull(grid, "grid");
				Owner = grid;
				CreateCells(grid, "");
				// Fixes the row at its current height as a minimum so automatic row sizing does
				// not shrink it.
				MinimumHeight = Height;
			}

			/// <summary>Gets the DataGridView instance that owns this row.</summary>
			public GroupingGrid Owner { get; private set; }

			/// <summary>The group that this row belongs to</summary>
			public GroupingRow Group
			{
				get { return m_group; }
				set
				{
					Constraints.CheckNotNull(value, "Group");
					m_group = value;
				}
			}

			/// <summary>Clone the row.</summary>
			public override object Clone()
			{
				GridRow row = (GridRow)base.Clone();

				// Keeps Owner on the copy, because base cloning does not set this property.
				if (row != null)
					row.Owner = Owner;

				return row;
			}
		}

		/// <summary>
		/// A data grid group row
		/// </summary> 
		public class GroupingRow : GridRow
		{
			private const int BottomMargin = 3;
			private const int LeftMargin = 3;
			private const int TopMargin = 8;

			private string m_groupTitle;

			/// <summary>
			/// Initializes a new instance of the <see cref="GroupingRow"/> class.
			/// </summary>
			public GroupingRow(GroupingGrid grid, string groupTitle, int groupOrder) : base(grid)
			{
				Constraints.CheckNotNull(grid, "grid");
				Constraints.CheckNotNullOrEmpty(groupTitle, "groupTitle");

				GroupTitle = groupTitle;
				GroupOrder = groupOrder;
				// Adds room above and below the content for the title and icon drawn in Paint.
				MinimumHeight = Height + TopMargin + BottomMargin;
				IsExpanded = true;
				// A header row is its own group, so Compare can read Group.GroupOrder for headers
				// and children alike.
				Group = this;

				// Don't display this row until it has a child
				Visible = false;
			}

			/// <summary>The number of rows that belong to this group</summary>
			public int ChildrenCount { get; internal set; }

			/// <summary>The order in which this group will appear in the grid</summary>
			public int GroupOrder { get; set; }

			/// <summary>The group title string</summary>
			public string GroupTitle
			{
				get { return m_groupTitle; }
				set
				{
					Constraints.CheckNotNullOrEmpty(value, "GroupTitle");
					m_groupTitle = value;
				}
			}

			/// <summary>True if the group is currently expanded</summary>
			public bool IsExpanded { get; internal set; }

			/// <summary>
			/// True if the group should be shown in a unique font.
			/// </summary> 
			public bool IsGropDirty { get; set; }

			/// <summary>Add a child row to the group</summary>
			/// <param name="row">The GridRow that belongs to this group</param>
			public void AddChildRow(GridRow row)
			{
				Constraints.CheckNotNull(row, "row");

				row.Group = this;
				// The count also sets how many following rows SetChildrenVisibility changes, so it
				// must match the rows really placed after this header.
				ChildrenCount++;
				Visible = true;

				if (!DataGridView.Rows.Contains(row))
					DataGridView.Rows.Insert(Index + ChildrenCount, row);
			}

			/// <summary>Collapse the current group</summary>
			public void Collapse()
			{
				SetChildrenVisibility(false);
			}

			/// <summary>Expand the current group</summary>
			public void Expand()
			{
				SetChildrenVisibility(true);
			}

			/// <summary>Expand or collapse the current group</summary>
			/// <param name="expand">If True, the group is expanded.
			/// If false, the group is collapsed.</param>
			public void ExpandCollapse(bool expand)
			{
				SetChildrenVisibility(expand);
			}

			/// <summary>Remove a child row from the group</summary>
			/// <param name="row">The row to remove from the group</param>
			public void RemoveChildRow(GridRow row)
			{
				// The count is lowered even when the row is not in the grid, and the header is
				// hidden once it reaches zero.
				ChildrenCount--;

				if (DataGridView.Rows.Contains(row))
					DataGridView.Rows.Remove(row);

				Visible = ChildrenCount > 0;
			}

			/// <summary>Toggles the expansion state of the group</summary>
			public void ToggleExpansion()
			{
				SetChildrenVisibility(!IsExpanded);
			}

			/// <summary>
			/// Paints the group
			/// </summary>
			protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle rowBounds, int rowIndex, DataGridViewElementStates rowState, bool isFirstDisplayedRow, bool isLastVisibleRow)
			{
				DataGridViewPaintParts paintParts = DataGridViewPaintParts.Background | DataGridViewPaintParts.Border |
				                                    DataGridViewPaintParts.SelectionBackground;
				// Only background, border and selection are painted by the base; the cell contents
				// are replaced by the title and icon drawn below.
				PaintCells(graphics, clipBounds, rowBounds, rowIndex, rowState, isFirstDisplayedRow, isLastVisibleRow, paintParts);

				// This line draws a bottom on the group row
				var p1 = new Point(rowBounds.Left, rowBounds.Bottom - 2);
				var p2 = new Point(rowBounds.Left + rowBounds.Width, rowBounds.Bottom - 2);
				using (var pen = new Pen(SystemColors.ControlDark))
					graphics.DrawLine(pen, p1, p2);

				string title = Owner.FormatGroupTitle(this);

				Bitmap icon = IsExpanded ? LR.GetBitmap("Expanded.png") : LR.GetBitmap("Collapsed.png");

				Font font = DataGridView.DefaultCellStyle.Font;

				if (IsGropDirty)
					font = FontHelper.CreateFont(font, FontStyle.Bold);

				Color titleColor = Owner.GetGroupTitleColor(this);

				// Draw the group title text
				using (var brush = new SolidBrush(titleColor))
					graphics.DrawString(title, font, brush, rowBounds.Left + LeftMargin * 2 + icon.Width, rowBounds.Top + TopMargin);

				// Draw the icon
				int iconMarginTop = TopMargin + (font.Height - icon.Height)/2;
				graphics.DrawImage(icon, rowBounds.Left + LeftMargin, rowBounds.Top + iconMarginTop);

				if (IsGropDirty && font != FontHelper.DefaultFont)
					font.Dispose();
			}

			/// <summary>
			/// Sets the children's visibility state.
			/// </summary>
			/// <param name="visible">if set to <c>true</c> [visible].</param>
			private void SetChildrenVisibility(bool visible)
			{
				// Children are taken to be the ChildrenCount rows directly after the header, so
				// this only works while rows keep that layout, which the group-first sort order
				// preserves.
				int firstChildIndex = Index + 1;
				for (int i = firstChildIndex; i < firstChildIndex + ChildrenCount; i++)
					DataGridView.Rows[i].Visible = visible;

				IsExpanded = visible;

				// Column 0 is the hidden group column, so the current cell is moved to column 1;
				// the grid needs at least two columns here.
				if (Cells[1].Visible)
					DataGridView.CurrentCell = Cells[1];
			}
		}
	}
}

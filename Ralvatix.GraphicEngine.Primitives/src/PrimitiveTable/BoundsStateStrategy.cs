/*
 * Keeps the borders that adjacent table items share in step, so that changing one side of an item
 * rewrites the matching side of the neighbours that touch it. Change receives an item whose Bounds
 * already hold the new value, along with its previous bounds. It works out which collection or row
 * owns the item and calls the matching Change* method, which compares the two bounds side by side.
 * For each changed side it calls Update* methods on the neighbouring cells and on the aggregate
 * header, column header, row header, row or footer items. Each Update* method rebuilds one item's
 * sides from its neighbours or cells, folds cell values that disagree into TableBoundStyle.Mixed,
 * and writes Bounds only when a side differs. GetState reports, side by side, whether an item has
 * a neighbour to share that side with.
 */
using Ralvatix.GraphicEngine.Primitives.PrimitiveTableWizard;
namespace Ralvatix.GraphicEngine.Primitives.PrimitiveTable
{
    /// <summary>
    /// Layout as the code reads it, top to bottom: headers, then column headers, then row headers
    /// beside rows, then footers. Row headers stand side by side to the left of the rows. Cells of
    /// a column header run left to right, and cell n lines up with cell n of every row. Cells of a
    /// row header run top to bottom, and cell n lines up with row n.
    /// </summary>
    public class BoundsStateStrategy
    {
        /// <summary>
        /// The table whose Headers, ColumnHeaders, RowHeaders, Rows and Footers collections are
        /// compared by reference to decide where an item lives and who its neighbours are.
        /// </summary>
        private Table _table;
        /// <summary>
        /// Set for the length of one Change call, so that a Change call made while propagation is
        /// under way returns at once and neighbour updates are not propagated a second time.
        /// </summary>
        private bool _inProgress;

        public BoundsStateStrategy(Table table)
        {
            _table = table;
        }

        /// <summary>
        /// Entry point after an item's bounds have been set: tableItem.Bounds must already be the
        /// new value and prevBounds the old one, because only the sides that differ between the two
        /// are propagated.
        /// </summary>
        public void Change(TableItem tableItem, TableBounds prevBounds)
        {
            // This check sits outside the try block, so a nested call that returns here does not
            // clear the flag that the outer call still owns.
            if (_inProgress) return;

            try
            {
                // Once the flag is set, the early returns below still reach the finally block and
                // reset it.
                _inProgress = true;

                // An item that is in no collection, or whose collection has no owner, has no
                // neighbours, and nothing is changed.
                TableItemCollection ownerCollection = tableItem.Owner;
                if (ownerCollection == null) return;

                object owner = ownerCollection.Owner;
                if (owner == null) return;

                // An owner of type Table means the item is a whole header, column header, row
                // header, row or footer; any other owner listed below means the item is a cell
                // inside that owner.
                if (owner is Table)
                {
                    // The item's position in its own collection; the Change* methods use it to
                    // find the previous and next siblings.
                    int idx = ownerCollection.InnerList.IndexOf(tableItem);
                    // The collection is matched by reference against this strategy's table, so a
                    // collection owned by some other Table matches no branch and nothing is
                    // updated.
                    if (ownerCollection == _table.Headers)
                    {
                        ChangeHeaderBounds(idx, tableItem.Bounds, prevBounds);
                    }
                    else  if (ownerCollection == _table.ColumnHeaders)
                    {
                        ChangeColumnHeaderBounds(idx, tableItem.Bounds, prevBounds);
                    }
                    else if (ownerCollection == _table.RowHeaders)
                    {
                        ChangeRowHeaderBounds(idx, tableItem.Bounds, prevBounds);
                    }
                    else if (ownerCollection == _table.Rows)
                    {
                        ChangeRowBounds(idx, tableItem.Bounds, prevBounds);
                    }
                    else if (ownerCollection == _table.Footers)
                    {
                        ChangeFooterBounds(idx, tableItem.Bounds, prevBounds);
                    }
                }
                else if (owner is TableColumnHeader)
                {
                    // When the owner is a column header, row header or row, the item is cast to
                    // TableCell, so only cells may be placed in those collections.
                    ChangeColumnHeaderCellBounds((TableColumnHeader)owner, (TableCell)tableItem, prevBounds);
                }
                else if (owner is TableRowHeader)
                {
                    ChangeRowHeaderCellBounds((TableRowHeader)owner, (TableCell)tableItem, prevBounds);
                }
                else if (owner is TableRow)
                {
                    ChangeRowCellBounds((TableRow)owner, (TableCell)tableItem, prevBounds);
                }
            }
            finally
            {
                _inProgress = false;
            }
        }

        /// <summary>
        /// Builds four flags for the sides of tableItem, each true when a neighbouring item exists
        /// on that side to share the border. An item with no collection, no owner or an
        /// unrecognised owner gets the default state.
        /// </summary>
        public TableBoundsState GetState(TableItem tableItem)
        {
            TableItemCollection ownerCollection = tableItem.Owner;
            if (ownerCollection == null) return new TableBoundsState();

            object owner = ownerCollection.Owner;
            if (owner == null) return new TableBoundsState();

            if (owner is Table)
            {
                int idx = ownerCollection.InnerList.IndexOf(tableItem);
                if (ownerCollection == _table.Headers)
                {
                    // Example with three headers and nothing else: idx 0 gets bottom only, idx 1
                    // gets both, and idx 2 gets top only. Once anything follows the headers, the
                    // last header's bottom is enabled as well.
                    bool topEnabled = idx > 0;
                    bool bottomEnabled = (idx < _table.Headers.Count - 1) ||
                                         _table.ColumnHeaders.Count > 0 ||
                                         _table.RowHeaders.Count > 0 ||
                                         _table.Rows.Count > 0 ||
                                         _table.Footers.Count > 0;
                    return new TableBoundsState(topEnabled, false, bottomEnabled, false);
                }
                else if (ownerCollection == _table.ColumnHeaders)
                {
                    // For a column header, the first flag tests for a previous column header or a
                    // header above it. The third flag tests for a later column header, row headers
                    // or footers.
                    bool leftEnabled = idx > 0 || _table.Headers.Count > 0;
                    bool rightEnabled = (idx < _table.ColumnHeaders.Count - 1) ||
                                        _table.RowHeaders.Count > 0 ||
                                        _table.Footers.Count > 0;
                    // True only when the column header has at least one cell, which is the side
                    // that ChangeColumnHeaderBounds pushes into cell 0.
                    bool innerEnabled = ((TableColumnHeader)_table.ColumnHeaders[idx]).Cells.Count > 0;
                    return new TableBoundsState(leftEnabled, false, rightEnabled, innerEnabled);
                }
                else if (ownerCollection == _table.RowHeaders)
                {
                    // A row header borders whatever sits above the row area, the previous row
                    // header on its left, the footers below it, and either the next row header or
                    // the rows on its right.
                    bool topEnabled = (_table.ColumnHeaders.Count > 0) || (_table.Headers.Count > 0);
                    bool leftEnabled = idx > 0;
                    bool bottomEnabled = (_table.Footers.Count > 0);
                    bool rightEnabled = (idx < _table.RowHeaders.Count - 1) || (_table.Rows.Count > 0);
                    return new TableBoundsState(topEnabled, leftEnabled, bottomEnabled, rightEnabled);
                }
                else if (ownerCollection == _table.Rows)
                {
                    // A row borders the previous row or, for row 0, the column headers or headers.
                    // Its left side borders the row headers and its bottom borders the next row or
                    // the footers. The right flag stays false because nothing lies to the right of
                    // the rows.
                    bool topEnabled = (idx > 0) || (_table.ColumnHeaders.Count > 0) || (_table.Headers.Count > 0);
                    bool leftEnabled = (_table.RowHeaders.Count > 0);
                    bool bottomEnabled = (idx < _table.Rows.Count - 1) || (_table.Footers.Count > 0);
                    return new TableBoundsState(topEnabled, leftEnabled, bottomEnabled, false);
                }
                else if (ownerCollection == _table.Footers)
                {
                    // Only the first footer (idx 0) looks above the footer area, and any rows, row
                    // headers, column headers or headers make its top enabled. A later footer
                    // borders the previous footer.
                    bool topEnabled = (idx > 0) || 
                                      (_table.Rows.Count > 0) ||
                                      (_table.RowHeaders.Count > 0) ||
                                      (_table.ColumnHeaders.Count > 0) ||
                                      (_table.Headers.Count > 0);
                    bool bottomEnabled = idx < _table.Footers.Count - 1;
                    return new TableBoundsState(topEnabled, false, bottomEnabled, false);
                }
            }
            else if (owner is TableColumnHeader)
            {
                // columnIdx places the owning column header among its siblings, and cellIdx places
                // the cell inside it; both are compared against collection sizes below.
                TableColumnHeader columnHeader = (TableColumnHeader)owner;
                int columnIdx = _table.ColumnHeaders.InnerList.IndexOf(columnHeader);
                int cellIdx = columnHeader.Cells.InnerList.IndexOf(tableItem);

                // The top borders the previous column header or, for the first one, the last header.
                bool topEnabled = (columnIdx > 0) || (_table.Headers.Count > 0);
                bool leftEnabled = (columnIdx < _table.ColumnHeaders.Count - 1) ||
                                    _table.RowHeaders.Count > 0 ||
                                    _table.Footers.Count > 0;
                bool bottomEnabled = (cellIdx < columnHeader.Cells.Count - 1);
                return new TableBoundsState(topEnabled, true, leftEnabled, bottomEnabled);
            }
            else if (owner is TableRowHeader)
            {
                TableRowHeader rowHeader = (TableRowHeader)owner;
                int rowIdx = _table.RowHeaders.InnerList.IndexOf(rowHeader);
                int cellIdx = rowHeader.Cells.InnerList.IndexOf(tableItem);

                // A row-header cell's top is shared with the cell above it in the same row header
                // or, for cell 0, with anything above the row area. Its left and right sides are
                // shared with the neighbouring row headers, or with the rows for the last one.
                bool topEnabled = (cellIdx > 0) || (_table.ColumnHeaders.Count > 0) || (_table.Headers.Count > 0);
                bool leftEnabled = (rowIdx > 0);
                bool bottomEnabled = (cellIdx < rowHeader.Cells.Count - 1) || (_table.Footers.Count > 0);
                bool rightEnabled = (rowIdx < _table.RowHeaders.Count - 1) || (_table.Rows.Count > 0);
                return new TableBoundsState(topEnabled, leftEnabled, bottomEnabled, rightEnabled);
            }
            else if (owner is TableRow)
            {
                TableRow row = (TableRow)owner;
                int rowIdx = _table.Rows.InnerList.IndexOf(row);
                int cellIdx = row.Cells.InnerList.IndexOf(tableItem);

                // A row cell shares top and bottom with the rows above and below, falling back to
                // the column headers or headers above and the footers below. It shares left with
                // the previous cell or, for cell 0, the row headers.
                bool topEnabled = (rowIdx > 0) || (_table.ColumnHeaders.Count > 0) || (_table.Headers.Count > 0);
                bool leftEnabled = (cellIdx > 0) || (_table.RowHeaders.Count > 0);
                bool bottomEnabled = (rowIdx < _table.Rows.Count - 1) || (_table.Footers.Count > 0);
                bool rightEnabled = (cellIdx < row.Cells.Count - 1);
                return new TableBoundsState(topEnabled, leftEnabled, bottomEnabled, rightEnabled);
            }

            // Reached when the owner is of a type not handled above.
            return new TableBoundsState();
        }

        /// <summary>
        /// Pushes a changed top to the previous header and a changed bottom to whatever comes next.
        /// Left and right are not propagated.
        /// </summary>
        private void ChangeHeaderBounds(int idx, TableBounds newBounds, TableBounds prevBounds)
        {
            if (newBounds.Top != prevBounds.Top && 
                idx > 0)
            {
                // Recomputing the previous header makes its Bottom take this header's new Top.
                UpdateHeaderBounds(idx - 1);
            }
            
            if (newBounds.Bottom != prevBounds.Bottom) 
            {
                // The search for the next item stops at the first that exists: the next header,
                // then the first column header, then the row area, then the first footer.
                if (idx < _table.Headers.Count - 1)
                {
                    UpdateHeaderBounds(idx + 1);
                }
                else if (_table.ColumnHeaders.Count > 0)
                {
                    // True makes the first column header recompute every cell from its neighbours
                    // before it rebuilds its own aggregate sides.
                    UpdateColumnHeaderBounds(0, true);
                }
                else if (_table.Rows.Count > 0)
                {
                    // Each row header's first cell borders the last header, so that cell is
                    // refreshed first and then the row header's aggregate bounds are rebuilt from
                    // its cells.
                    for (int r = 0; r < _table.RowHeaders.Count; r++)
                    {
                        UpdateRowHeaderCellBounds(r, 0);
                        UpdateRowHeaderBounds(r, false);
                    }

                    if (_table.Rows.Count > 0)
                    {
                        // Row 0 is rebuilt cell by cell, since every one of its cells takes its
                        // top from the last header.
                        UpdateRowBounds(0, true);
                    }
                }
                else if (_table.Footers.Count > 0)
                {
                    UpdateFooterBounds(0);
                }
            }
        }

        /// <summary>
        /// Handles a change to one cell of a column header. Each changed side is pushed to the cell
        /// or item across that border, matched by the cell index idx in the next or previous column
        /// header.
        /// </summary>
        private void ChangeColumnHeaderCellBounds(TableColumnHeader columnHeader, TableCell cell, TableBounds prevBounds)
        {
            int colIdx = _table.ColumnHeaders.InnerList.IndexOf(columnHeader);
            int idx = columnHeader.Cells.InnerList.IndexOf(cell);
            TableBounds newBounds = cell.Bounds;

            // Each flag compares one side of the cell's new bounds with prevBounds; unchanged
            // sides cause no updates.
            bool topChanged = (newBounds.Top != prevBounds.Top);
            bool leftChanged = (newBounds.Left != prevBounds.Left);
            bool bottomChanged = (newBounds.Bottom != prevBounds.Bottom);
            bool rightChanged = (newBounds.Right != prevBounds.Right);

            if (topChanged)
            {
                if (colIdx > 0)
                {
                    // The cell at the same index in the previous column header takes the new top
                    // as its bottom, and then that column header's aggregate is rebuilt without
                    // touching its other cells.
                    UpdateColumnHeaderCellBounds(colIdx - 1, idx);
                    UpdateColumnHeaderBounds(colIdx - 1, false);
                }
                else if (_table.Headers.Count > 0)
                {
                    // For the first column header, the last header rebuilds its bottom, which
                    // becomes Mixed if the cells of column header 0 no longer agree.
                    UpdateHeaderBounds(_table.Headers.Count - 1);
                }
            }

            if (leftChanged)
            {
                if (idx > 0)
                {
                    // Cell 0 has no cell to its left; its Left is shared with the column header's
                    // Right, so the header itself is rebuilt instead.
                    UpdateColumnHeaderCellBounds(colIdx, idx - 1);
                }
                else
                {
                    UpdateColumnHeaderBounds(colIdx, false);
                }
            }

            if (bottomChanged)
            {
                if (colIdx < _table.ColumnHeaders.Count - 1)
                {
                    // Below the last column header, cell idx borders cell idx of row 0. After that
                    // cell is refreshed, row 0's aggregate is rebuilt; otherwise the first footer
                    // is refreshed.
                    UpdateColumnHeaderCellBounds(colIdx + 1, idx);
                }
                else if (_table.Rows.Count > 0)
                {
                    UpdateRowCellBounds(0, idx);
                    UpdateRowBounds(0, false);
                }
                else if (_table.Footers.Count > 0)
                {
                    UpdateFooterBounds(0);
                }
            }

            // The last cell has no right neighbour inside the column header, so a change to its
            // right side stays local.
            if (rightChanged && 
                idx < columnHeader.Cells.Count - 1)
            {
                UpdateColumnHeaderCellBounds(colIdx, idx + 1);
            }
        }

        /// <summary>
        /// Mirrors ChangeColumnHeaderCellBounds for the column header as a whole; its Right side is
        /// shared with cell 0.
        /// </summary>
        private void ChangeColumnHeaderBounds(int idx, TableBounds newBounds, TableBounds prevBounds)
        {
            // A column header's top is shared with the previous column header or, for the first
            // one, the last header. Only the aggregates are rebuilt here.
            if (newBounds.Top != prevBounds.Top) 
            {
                if (idx > 0)
                {
                    UpdateColumnHeaderBounds(idx - 1, false);
                }
                else if (_table.Headers.Count > 0)
                {
                    UpdateHeaderBounds(_table.Headers.Count - 1);
                }
            }

            if (newBounds.Bottom != prevBounds.Bottom)
            {
                if (idx < _table.ColumnHeaders.Count - 1)
                {
                    // Passing false rebuilds only the next column header's own sides from its
                    // current cells and neighbours.
                    UpdateColumnHeaderBounds(idx + 1, false);
                }
                else if (_table.Rows.Count > 0)
                {
                    // Below the last column header, each row header's first cell is refreshed and
                    // its aggregate rebuilt; the loop runs only when rows exist as well.
                    for (int r = 0; r < _table.RowHeaders.Count; r++)
                    {
                        UpdateRowHeaderCellBounds(r, 0);
                        UpdateRowHeaderBounds(r, false);
                    }
                }
            }

            // A column header's Right is shared with its first cell's Left, so the change is pushed
            // into cell 0.
            if (newBounds.Right != prevBounds.Right)
            {
                UpdateColumnHeaderCellBounds(idx, 0);
            }
        }

        /// <summary>
        /// Handles a change to one cell of a row header, where the cell index idx is also the index
        /// of the row the cell lines up with. The owner's aggregate is rebuilt at the end.
        /// </summary>
        private void ChangeRowHeaderCellBounds(TableRowHeader rowHeader, TableCell cell, TableBounds prevBounds)
        {
            int rowIdx = _table.RowHeaders.InnerList.IndexOf(rowHeader);
            int idx = rowHeader.Cells.InnerList.IndexOf(cell);
            TableBounds newBounds = cell.Bounds;

            bool topChanged = (newBounds.Top != prevBounds.Top);
            bool leftChanged = (newBounds.Left != prevBounds.Left);
            bool bottomChanged = (newBounds.Bottom != prevBounds.Bottom);
            bool rightChanged = (newBounds.Right != prevBounds.Right);

            if (topChanged)
            {
                if (idx > 0)
                {
                    // Cells are stacked vertically in a row header, so a top change reaches the
                    // cell above; for cell 0 it reaches the last column header's aggregate.
                    UpdateRowHeaderCellBounds(rowIdx, idx - 1);
                }
                else if (_table.ColumnHeaders.Count > 0)
                {
                    UpdateColumnHeaderBounds(_table.ColumnHeaders.Count - 1, false);
                }
            }

            if (leftChanged && 
                rowIdx > 0)
            {
                // The previous row header's cell at the same index takes the new left as its
                // right, and then that row header's aggregate is rebuilt.
                UpdateRowHeaderCellBounds(rowIdx - 1, idx);
                UpdateRowHeaderBounds(rowIdx - 1, false);
            }

            if (bottomChanged && 
                idx < rowHeader.Cells.Count - 1)
            {
                // The last cell's bottom is not pushed anywhere from here.
                UpdateRowHeaderCellBounds(rowIdx, idx + 1);
            }

            if (rightChanged)
            {
                if (rowIdx < _table.RowHeaders.Count - 1)
                {
                    // The next row header's cell idx takes this cell's right as its left, and its
                    // aggregate is rebuilt.
                    UpdateRowHeaderCellBounds(rowIdx + 1, idx);
                    UpdateRowHeaderBounds(rowIdx + 1, false);
                }
                else if (_table.Rows.Count > 0)
                {
                    // In the last row header, cell idx borders cell 0 of row idx. Example:
                    // changing the right of cell 2 refreshes Rows[2].Cells[0] and then row 2's
                    // aggregate.
                    UpdateRowCellBounds(idx, 0);
                    UpdateRowBounds(idx, false);
                }
            }

            // The owner's aggregate, including its Horz value, depends on every cell, so it is
            // rebuilt after any side of one cell changes.
            if (topChanged || 
                leftChanged || 
                bottomChanged || 
                rightChanged)
            {
                UpdateRowHeaderBounds(rowIdx, false);
            }
        }

        /// <summary>
        /// Handles a change to a whole row header. The change is first written down into its cells,
        /// and then the sides of neighbouring items are refreshed.
        /// </summary>
        private void ChangeRowHeaderBounds(int idx, TableBounds newBounds, TableBounds prevBounds)
        {
            bool topChanged = (newBounds.Top != prevBounds.Top);
            bool leftChanged = (newBounds.Left != prevBounds.Left);
            bool bottomChanged = (newBounds.Bottom != prevBounds.Bottom);
            bool rightChanged = (newBounds.Right != prevBounds.Right);
            // Horz is the style of the horizontal borders between this row header's cells; it is
            // written into the cells' shared top and bottom sides.
            bool horzChanged = (newBounds.Horz != prevBounds.Horz);

            TableRowHeader rowHeader = (TableRowHeader)_table.RowHeaders[idx];
            if (rowHeader.Cells.Count > 0)
            {
                // With a single cell, the cell's four sides are the header's four sides, so each
                // changed side is copied across.
                if (rowHeader.Cells.Count == 1)
                {
                    TableBounds cellBounds = rowHeader.Cells[0].Bounds;
                    rowHeader.Cells[0].Bounds = new TableBounds(topChanged ? newBounds.Top : cellBounds.Top,
                                                                leftChanged ? newBounds.Left : cellBounds.Left,
                                                                bottomChanged ? newBounds.Bottom : cellBounds.Bottom,
                                                                rightChanged ? newBounds.Right : cellBounds.Right);
                }
                else if (leftChanged || 
                         rightChanged ||
                         horzChanged)
                {
                    // First cell: header top, left and right, with Horz as its bottom.
                    TableBounds cellBounds = rowHeader.Cells[0].Bounds;
                    rowHeader.Cells[0].Bounds = new TableBounds(topChanged ? newBounds.Top : cellBounds.Top,
                                                                leftChanged ? newBounds.Left : cellBounds.Left,
                                                                horzChanged ? newBounds.Horz : cellBounds.Bottom,
                                                                rightChanged ? newBounds.Right : cellBounds.Right);

                    // Middle cells take Horz as both top and bottom. With exactly two cells this
                    // loop does not run.
                    for (int i = 1; i < rowHeader.Cells.Count - 1; i++)
                    {
                        cellBounds = rowHeader.Cells[i].Bounds;
                        rowHeader.Cells[i].Bounds = new TableBounds(horzChanged ? newBounds.Horz : cellBounds.Top,
                                                                    leftChanged ? newBounds.Left : cellBounds.Left,
                                                                    horzChanged ? newBounds.Horz : cellBounds.Bottom,
                                                                    rightChanged ? newBounds.Right : cellBounds.Right);
                    }

                    // Last cell: Horz as its top and the header's bottom as its bottom.
                    cellBounds = rowHeader.Cells[rowHeader.Cells.Count - 1].Bounds;
                    rowHeader.Cells[rowHeader.Cells.Count - 1].Bounds = 
                        new TableBounds(horzChanged ? newBounds.Horz : cellBounds.Top,
                                        leftChanged ? newBounds.Left : cellBounds.Left,
                                        bottomChanged ? newBounds.Bottom : cellBounds.Bottom,
                                        rightChanged ? newBounds.Right : cellBounds.Right);
                }
                else if (topChanged || bottomChanged)
                {
                    // Only the outer borders moved, so just the first cell's top and the last
                    // cell's bottom are written.
                    if (topChanged)
                    {
                        TableBounds cellBounds = rowHeader.Cells[0].Bounds;
                        rowHeader.Cells[0].Bounds = new TableBounds(newBounds.Top, 
                                                                    cellBounds.Left, 
                                                                    cellBounds.Bottom, 
                                                                    cellBounds.Right);
                    }

                    if (bottomChanged)
                    {
                        TableBounds cellBounds = rowHeader.Cells[rowHeader.Cells.Count - 1].Bounds;
                        rowHeader.Cells[rowHeader.Cells.Count - 1].Bounds = 
                            new TableBounds(cellBounds.Top,
                                            cellBounds.Left,
                                            newBounds.Bottom,
                                            cellBounds.Right);
                    }
                }
            }
            
            // The top of the row area borders the last column header or, without column headers,
            // the last header.
            if (topChanged)
            {
                if (_table.ColumnHeaders.Count > 0)
                {
                    UpdateColumnHeaderBounds(_table.ColumnHeaders.Count - 1, false);
                }
                else if (_table.Headers.Count > 0)
                {
                    UpdateHeaderBounds(_table.Headers.Count - 1);
                }
            }

            if (leftChanged && 
                idx > 0)
            {
                // True makes the previous row header refresh every cell's right from this header's
                // cells before it rebuilds its aggregate.
                UpdateRowHeaderBounds(idx - 1, true);
            }

            // Only the first footer lies directly below the row area.
            if (bottomChanged && _table.Footers.Count > 0)
            {
                UpdateFooterBounds(0);
            }

            if (rightChanged)
            {
                if (idx < _table.RowHeaders.Count - 1)
                {
                    UpdateRowHeaderBounds(idx + 1, true);
                }
                else if (_table.Rows.Count > 0)
                {
                    // The last row header's right borders cell 0 of every row, so each row is
                    // rebuilt cell by cell.
                    for (int r = 0; r < _table.Rows.Count; r++)
                    {
                        UpdateRowBounds(r, true);
                    }
                }
            }
        }

        /// <summary>
        /// Handles a change to one cell of a row, where the cell index idx also matches the
        /// column-header cell above it. The row's aggregate is rebuilt at the end.
        /// </summary>
        private void ChangeRowCellBounds(TableRow row, TableCell cell, TableBounds prevBounds)
        {
            int rowIdx = _table.Rows.InnerList.IndexOf(row);
            int idx = row.Cells.InnerList.IndexOf(cell);
            TableBounds newBounds = cell.Bounds;

            bool topChanged = (newBounds.Top != prevBounds.Top);
            bool leftChanged = (newBounds.Left != prevBounds.Left);
            bool bottomChanged = (newBounds.Bottom != prevBounds.Bottom);
            bool rightChanged = (newBounds.Right != prevBounds.Right);
                
            if (topChanged)
            {
                if (rowIdx > 0)
                {
                    // The same cell index in the row above takes the new top as its bottom, and
                    // that row's aggregate is rebuilt.
                    UpdateRowCellBounds(rowIdx - 1, idx);
                    UpdateRowBounds(rowIdx - 1, false);
                }
                else if (_table.ColumnHeaders.Count > 0)
                {
                    // Row 0's cell idx borders cell idx of the last column header; otherwise the
                    // last header is refreshed.
                    UpdateColumnHeaderCellBounds(_table.ColumnHeaders.Count - 1, idx);
                }
                else if (_table.Headers.Count > 0)
                {
                    UpdateHeaderBounds(_table.Headers.Count - 1);
                }
            }

            if (leftChanged)
            {
                if (idx > 0)
                {
                    UpdateRowCellBounds(rowIdx, idx - 1);
                }
                else if (_table.RowHeaders.Count > 0)
                {
                    // Cell 0's left borders the last row header's cell at index rowIdx, because
                    // row-header cells line up with rows.
                    UpdateRowHeaderCellBounds(_table.RowHeaders.Count - 1, rowIdx);
                    UpdateRowHeaderBounds(_table.RowHeaders.Count - 1, false);
                }
            }

            if (bottomChanged)
            {
                if (rowIdx < _table.Rows.Count - 1)
                {
                    // The next row's cell idx takes the new bottom as its top; after the last row,
                    // the first footer is refreshed instead.
                    UpdateRowCellBounds(rowIdx + 1, idx);
                    UpdateRowBounds(rowIdx + 1, false);
                }
                else if (_table.Footers.Count > 0)
                {
                    UpdateFooterBounds(0);
                }
            }

            // The last cell has no right neighbour, so a change to its right side is not pushed
            // further.
            if (rightChanged && 
                idx < row.Cells.Count - 1)
            {
                UpdateRowCellBounds(rowIdx, idx + 1);
            }

            // Rebuilding the row's aggregate recomputes its Top, Bottom and Vert, which can turn
            // Mixed once this cell differs from its siblings.
            if (topChanged || 
                leftChanged || 
                bottomChanged || 
                rightChanged)
            {
                UpdateRowBounds(rowIdx, false);
            }
        }

        /// <summary>
        /// Handles a change to a whole row by writing it into the row's cells and then refreshing
        /// the neighbours above, to the left and below.
        /// </summary>
        private void ChangeRowBounds(int idx, TableBounds newBounds, TableBounds prevBounds)
        {
            bool topChanged = (newBounds.Top != prevBounds.Top);
            bool leftChanged = (newBounds.Left != prevBounds.Left);
            bool bottomChanged = (newBounds.Bottom != prevBounds.Bottom);
            bool rightChanged = (newBounds.Right != prevBounds.Right);
            // Vert is the style of the vertical borders between the row's cells, shared by one
            // cell's right and the next cell's left.
            bool vertChanged = (newBounds.Vert != prevBounds.Vert);

            TableRow row = (TableRow)_table.Rows[idx];
            if (row.Cells.Count > 0)
            {
                // With a single cell, the cell's four sides are the row's four sides, so each
                // changed side is copied across.
                if (row.Cells.Count == 1)
                {
                    TableBounds cellBounds = row.Cells[0].Bounds;
                    row.Cells[0].Bounds = new TableBounds(topChanged ? newBounds.Top : cellBounds.Top,
                                                          leftChanged ? newBounds.Left : cellBounds.Left,
                                                          bottomChanged ? newBounds.Bottom : cellBounds.Bottom,
                                                          rightChanged ? newBounds.Right : cellBounds.Right);
                }
                else if (topChanged || bottomChanged || vertChanged)
                {
                    TableBounds cellBounds = row.Cells[0].Bounds;
                    row.Cells[0].Bounds = new TableBounds(topChanged ? newBounds.Top : cellBounds.Top,
                                                          leftChanged ? newBounds.Left : cellBounds.Left,
                                                          bottomChanged ? newBounds.Bottom : cellBounds.Bottom,
                                                          vertChanged ? newBounds.Vert : cellBounds.Right);

                    for (int i = 1; i < row.Cells.Count - 1; i++)
                    {
                        cellBounds = row.Cells[i].Bounds;
                        row.Cells[i].Bounds = new TableBounds(topChanged ? newBounds.Top : cellBounds.Top,
                                                              vertChanged ? newBounds.Vert : cellBounds.Left,
                                                              bottomChanged ? newBounds.Bottom : cellBounds.Bottom,
                                                              vertChanged ? newBounds.Vert : cellBounds.Right);
                    }

                    // The last cell keeps the row's own right side, with Vert as its left.
                    cellBounds = row.Cells[row.Cells.Count - 1].Bounds;
                    row.Cells[row.Cells.Count - 1].Bounds = new TableBounds(topChanged ? newBounds.Top : cellBounds.Top,
                                                                            vertChanged ? newBounds.Vert : cellBounds.Left,
                                                                            bottomChanged ? newBounds.Bottom : cellBounds.Bottom,
                                                                            rightChanged ? newBounds.Right : cellBounds.Right);
                }
                else if (leftChanged || rightChanged)
                {
                    // Only the outer sides changed, so the first cell's left and the last cell's
                    // right are written.
                    if (leftChanged)
                    {
                        TableBounds cellBounds = row.Cells[0].Bounds;
                        row.Cells[0].Bounds = new TableBounds(cellBounds.Top, 
                                                               newBounds.Left, 
                                                               cellBounds.Bottom, 
                                                               cellBounds.Right);
                    }

                    if (rightChanged)
                    {
                        TableBounds cellBounds = row.Cells[row.Cells.Count - 1].Bounds;
                        row.Cells[row.Cells.Count - 1].Bounds = 
                            new TableBounds(cellBounds.Top, cellBounds.Left, cellBounds.Bottom, newBounds.Right);
                    }
                }
            }
            
            if (topChanged)
            {
                if (idx > 0)
                {
                    // True makes the row above refresh every cell's bottom from this row before it
                    // rebuilds its aggregate.
                    UpdateRowBounds(idx - 1, true);
                }
                else if (_table.ColumnHeaders.Count > 0)
                {
                    // Row 0 borders the last column header cell for cell, so each of that header's
                    // cells is refreshed from row 0.
                    TableColumnHeader columnHeader = (TableColumnHeader)_table.ColumnHeaders[_table.ColumnHeaders.Count - 1];
                    for (int i = 0; i < columnHeader.Cells.Count; i++)
                    {
                        UpdateColumnHeaderCellBounds(_table.ColumnHeaders.Count - 1, i);
                    }
                }
                else if (_table.Headers.Count > 0)
                {
                    UpdateHeaderBounds(_table.Headers.Count - 1);
                }
            }

            if (leftChanged &&
                _table.RowHeaders.Count > 0)
            {
                // The row's left is shared with cell idx of the last row header, so that cell is
                // refreshed and its row header's aggregate rebuilt.
                UpdateRowHeaderCellBounds(_table.RowHeaders.Count - 1, idx);
                UpdateRowHeaderBounds(_table.RowHeaders.Count - 1, false);
            }

            if (bottomChanged)
            {
                if (idx < _table.Rows.Count - 1)
                {
                    // The next row is rebuilt cell by cell; below the last row, the first footer
                    // is refreshed instead.
                    UpdateRowBounds(idx + 1, true);
                }
                else if (_table.Footers.Count > 0)
                {
                    UpdateFooterBounds(0);
                }
            }
        }

        /// <summary>
        /// Handles a change to a footer. A top change reaches the previous footer or, for the first
        /// footer, the nearest area above. A bottom change reaches the next footer.
        /// </summary>
        private void ChangeFooterBounds(int idx, TableBounds newBounds, TableBounds prevBounds)
        {
            if (newBounds.Top != prevBounds.Top) 
            {
                if (idx > 0)
                {
                    UpdateFooterBounds(idx - 1);
                }
                else if (_table.Rows.Count > 0)
                {
                    // The last row is rebuilt cell by cell, and each row header's last cell is
                    // refreshed and its aggregate rebuilt, because both border the first footer.
                    UpdateRowBounds(_table.Rows.Count - 1, true);
                    for (int i = 0; i < _table.RowHeaders.Count; i++)
                    {
                        TableRowHeader rowHeader = (TableRowHeader)_table.RowHeaders[i];
                        UpdateRowHeaderCellBounds(i, rowHeader.Cells.Count - 1);
                        UpdateRowHeaderBounds(i, false);
                    }
                }
                else if (_table.ColumnHeaders.Count > 0)
                {
                    // With no rows, the last column header lies directly above the footers and is
                    // rebuilt with its cells.
                    UpdateColumnHeaderBounds(_table.ColumnHeaders.Count - 1, true);
                }
                else if (_table.Headers.Count > 0)
                {
                    UpdateHeaderBounds(_table.Headers.Count - 1);
                }
            }
            
            // The last footer has nothing below it, so its bottom stays local.
            if (newBounds.Bottom != prevBounds.Bottom && 
                idx < _table.Footers.Count - 1)
            {
                UpdateFooterBounds(idx + 1);
            }
        }

        /// <summary>
        /// Rebuilds a header's Top and Bottom from its neighbours. Left and Right are kept as they
        /// are.
        /// </summary>
        private void UpdateHeaderBounds(int idx)
        {
            TableHeader header = (TableHeader)_table.Headers[idx];

            // The first header keeps its own top, since nothing lies above it.
            TableBoundStyle topBounds = header.Bounds.Top;
            if (idx > 0)
            {
                topBounds = _table.Headers[idx - 1].Bounds.Bottom;
            }

            TableBoundStyle bottomBounds = header.Bounds.Bottom;
            if (idx < _table.Headers.Count - 1)
            {
                // Below the last header, the search stops at the first area that exists: column
                // headers, then the row area, then footers.
                bottomBounds = _table.Headers[idx + 1].Bounds.Top;                
            }
            else if (_table.ColumnHeaders.Count > 0)
            { 
                TableColumnHeader columnHeader = (TableColumnHeader)_table.ColumnHeaders[0];
                // The value starts from the first column header's aggregate Top and becomes Mixed
                // at the first cell whose top differs. Example: header top A with cells A, A gives
                // A; cells A, B give Mixed.
                bottomBounds = columnHeader.Bounds.Top;
                
                for (int i = 0; i < columnHeader.Cells.Count; i++)
                {
                    if (bottomBounds != columnHeader.Cells[i].Bounds.Top)
                    {
                        bottomBounds = TableBoundStyle.Mixed;
                        break;
                    }
                }
            }
            else if (_table.RowHeaders.Count > 0 || _table.Rows.Count > 0)
            {
                // The starting value comes from the first row header's first cell or, without row
                // headers, from row 0's first cell. The first cells of all row headers and then
                // every cell of row 0 are checked against it.
                bottomBounds = (_table.RowHeaders.Count > 0) ? 
                                ((TableRowHeader)_table.RowHeaders[0]).Cells[0].Bounds.Top : 
                                ((TableRow)_table.Rows[0]).Cells[0].Bounds.Top;

                for (int i = 0; i < _table.RowHeaders.Count; i++)
                {
                    TableRowHeader rowHeader = (TableRowHeader)_table.RowHeaders[i];
                    if (bottomBounds != rowHeader.Cells[0].Bounds.Top)
                    {
                        bottomBounds = TableBoundStyle.Mixed;
                        break;
                    }
                }

                if (_table.Rows.Count > 0)
                {
                    TableRow row = (TableRow)_table.Rows[0];
                    
                    for (int i = 0; i < row.Cells.Count; i++)
                    {
                        if (bottomBounds != row.Cells[i].Bounds.Top)
                        {
                            bottomBounds = TableBoundStyle.Mixed;
                            break;
                        }
                    }
                }
            }
            else if (_table.Footers.Count > 0)
            {
                // Only footers follow, so the first footer's top is taken directly.
                bottomBounds = _table.Footers[0].Bounds.Top;
            }

            // Bounds are replaced only when a side actually differs.
            TableBounds bounds = header.Bounds;        
            if (topBounds != bounds.Top || 
                bottomBounds != bounds.Bottom)
            {
                header.Bounds = new TableBounds(topBounds, bounds.Left, bottomBounds, bounds.Right);
            }
        }

        /// <summary>
        /// Rebuilds cell n of column header idx so each side matches the item across that border. A
        /// side with no neighbour keeps its current value.
        /// </summary>
        private void UpdateColumnHeaderCellBounds(int idx, int n)
        {            
            TableColumnHeader columnHeader = (TableColumnHeader)_table.ColumnHeaders[idx];
            TableBounds bounds = columnHeader.Cells[n].Bounds;

            TableBoundStyle topBounds = bounds.Top;
            if (idx > 0)
            {
                topBounds = ((TableColumnHeader)_table.ColumnHeaders[idx - 1]).Cells[n].Bounds.Bottom;
            }
            else if (_table.Headers.Count > 0) 
            {
                // When the last header's bottom is Mixed, the cell keeps its own top, so an
                // aggregate Mixed is never copied into a single cell.
                topBounds = _table.Headers[_table.Headers.Count - 1].Bounds.Bottom;
                if (topBounds == TableBoundStyle.Mixed)
                {
                    topBounds = bounds.Top;
                }
            }

            TableBoundStyle leftBounds = bounds.Left;
            if (n > 0)
            {
                // Cell 0's left is taken from the column header's Right; later cells take the
                // right of the cell before them.
                leftBounds = columnHeader.Cells[n - 1].Bounds.Right;
            }
            else
            {
                leftBounds = columnHeader.Bounds.Right;
            }

            TableBoundStyle bottomBounds = bounds.Bottom;
            if (idx < _table.ColumnHeaders.Count - 1)
            {
                // The bottom comes from cell n of the next column header or, for the last column
                // header, from cell n of row 0.
                bottomBounds = ((TableColumnHeader)_table.ColumnHeaders[idx + 1]).Cells[n].Bounds.Top;
            }
            else if (_table.Rows.Count > 0)
            {
                bottomBounds = ((TableRow)_table.Rows[0]).Cells[n].Bounds.Top;
            }
            else if (_table.Footers.Count > 0)
            {
                // Without rows the first footer lies below; a Mixed footer top is ignored, just as
                // the top side ignores a Mixed header bottom.
                bottomBounds = _table.Footers[0].Bounds.Top;
                if (bottomBounds == TableBoundStyle.Mixed)
                {
                    bottomBounds = bounds.Bottom;
                }
            }
            
            // The last cell keeps its own right; other cells take the next cell's left.
            TableBoundStyle rightBounds = columnHeader.Cells[n].Bounds.Right;
            if (n < columnHeader.Cells.Count - 1)
            {
                rightBounds = columnHeader.Cells[n + 1].Bounds.Left;
            }

            if (topBounds != bounds.Top || 
                leftBounds != bounds.Left ||
                bottomBounds != bounds.Bottom ||
                rightBounds != bounds.Right)
            {
                // Writing only on a real difference keeps unchanged cells untouched.
                columnHeader.Cells[n].Bounds = new TableBounds(topBounds, leftBounds, bottomBounds, rightBounds);
            }
        }

        /// <summary>
        /// Rebuilds a column header's aggregate sides. When updateCells is true, all its cells are
        /// refreshed first, so the aggregate is read from up-to-date cells.
        /// </summary>
        private void UpdateColumnHeaderBounds(int idx, bool updateCells)
        {
            TableColumnHeader columnHeader = (TableColumnHeader)_table.ColumnHeaders[idx];
            TableBounds bounds = columnHeader.Bounds;

            if (updateCells)
            {
                for (int i = 0; i < columnHeader.Cells.Count; i++)
                {
                    UpdateColumnHeaderCellBounds(idx, i);
                }
            }
            
            // Top comes from the previous column header's bottom or the last header's bottom. A
            // Mixed value there is ignored and the current top is kept.
            TableBoundStyle topBounds = bounds.Top;
            if (idx > 0)
            {
                topBounds = _table.ColumnHeaders[idx - 1].Bounds.Bottom;
                if (topBounds == TableBoundStyle.Mixed)
                {
                    topBounds = bounds.Top;
                }
            }
            else if (_table.Headers.Count > 0) 
            {
                topBounds = _table.Headers[_table.Headers.Count - 1].Bounds.Bottom;
                if (topBounds == TableBoundStyle.Mixed)
                {
                    topBounds = bounds.Top;
                }
            }

            // The Right side mirrors the first cell's Left; with no cells, it keeps its current
            // value.
            TableBoundStyle rightBounds = columnHeader.Bounds.Right;
            if (columnHeader.Cells.Count > 0)
            {
                rightBounds = columnHeader.Cells[0].Bounds.Left;
            }

            TableBoundStyle bottomBounds = bounds.Bottom;
            if (idx < _table.ColumnHeaders.Count - 1)
            {
                // A Mixed bottom on the next column header is not copied; the current bottom
                // stays.
                bottomBounds = _table.ColumnHeaders[idx + 1].Bounds.Top;
                if (bottomBounds == TableBoundStyle.Mixed)
                {
                    bottomBounds = bounds.Bottom;
                }
            }
            else if (_table.RowHeaders.Count > 0 && _table.Rows.Count > 0)
            {
                // This branch runs only when both row headers and rows exist. The first cells of
                // all row headers are compared, and any disagreement gives Mixed.
                TableRowHeader rowHeader = (TableRowHeader)_table.RowHeaders[0];
                bottomBounds = ((TableRowHeader)_table.RowHeaders[0]).Cells[0].Bounds.Top;
                                                   
                for (int i = 0; i < _table.RowHeaders.Count; i++)
                {
                    rowHeader = (TableRowHeader)_table.RowHeaders[i];
                    if (bottomBounds != rowHeader.Cells[0].Bounds.Top)
                    {
                        bottomBounds = TableBoundStyle.Mixed;
                        break;
                    }
                }
            }
            else if (_table.Footers.Count > 0) 
            {
                // Without a row area, the first footer supplies the bottom, unless its top is
                // Mixed.
                bottomBounds = _table.Footers[0].Bounds.Top;
                if (bottomBounds == TableBoundStyle.Mixed)
                {
                    bottomBounds = columnHeader.Bounds.Bottom;
                }
            }

            if (topBounds != bounds.Top ||
                rightBounds != bounds.Right ||
                bottomBounds != bounds.Bottom)
            {
                // Left is not derived and is carried over unchanged.
                columnHeader.Bounds = new TableBounds(topBounds, bounds.Left, bottomBounds, rightBounds);
            }
        }
        /// <summary>
        /// Rebuilds cell n of row header idx, where n is also the index of the row that the cell
        /// lines up with.
        /// </summary>
        private void UpdateRowHeaderCellBounds(int idx, int n)
        {
            TableRowHeader rowHeader = (TableRowHeader)_table.RowHeaders[idx];
            TableBounds bounds = rowHeader.Cells[n].Bounds;
            
            TableBoundStyle topBounds = bounds.Top;
            // Cells above take their top from the cell before; cell 0 takes it from the last
            // column header or the last header, ignoring a Mixed value.
            if (n > 0)
            {
                topBounds = rowHeader.Cells[n - 1].Bounds.Bottom;
            }
            else if (_table.ColumnHeaders.Count > 0)
            {
                topBounds = _table.ColumnHeaders[_table.ColumnHeaders.Count - 1].Bounds.Bottom;
                if (topBounds == TableBoundStyle.Mixed)
                {
                    topBounds = bounds.Top;
                }
            }
            else if (_table.Headers.Count > 0)
            {
                topBounds = _table.Headers[_table.Headers.Count - 1].Bounds.Bottom;
                if (topBounds == TableBoundStyle.Mixed)
                {
                    topBounds = bounds.Top;
                }
            }

            TableBoundStyle leftBounds = bounds.Left;
            // Left comes from cell n of the previous row header; the first row header keeps its
            // own left.
            if (idx > 0)
            {
                leftBounds = ((TableRowHeader)_table.RowHeaders[idx - 1]).Cells[n].Bounds.Right;
            }

            TableBoundStyle bottomBounds = bounds.Bottom;
            // Bottom comes from the next cell in the same row header; the last cell takes the
            // first footer's top unless that is Mixed.
            if (n < rowHeader.Cells.Count - 1)
            {
                bottomBounds = rowHeader.Cells[n + 1].Bounds.Top;
            }
            else if (_table.Footers.Count > 0)
            {
                bottomBounds = _table.Footers[0].Bounds.Top;
                if (bottomBounds == TableBoundStyle.Mixed)
                {
                    bottomBounds = bounds.Bottom;
                }
            }

            TableBoundStyle rightBounds = bounds.Right;
            // Right comes from cell n of the next row header. In the last row header, it comes
            // from cell 0 of row n, and is kept when that row has no cells.
            if (idx < _table.RowHeaders.Count - 1)
            {
                rightBounds = ((TableRowHeader)_table.RowHeaders[idx + 1]).Cells[n].Bounds.Left;
            }
            else
            {
                TableRow row = (TableRow)_table.Rows[n];
                if (row.Cells.Count > 0)
                {
                    rightBounds = row.Cells[0].Bounds.Left;
                }
            }

            // Only a real difference replaces the cell's bounds.
            if (topBounds != bounds.Top || 
                leftBounds != bounds.Left ||
                bottomBounds != bounds.Bottom ||
                rightBounds != bounds.Right)
            {
                rowHeader.Cells[n].Bounds = new TableBounds(topBounds, leftBounds, bottomBounds, rightBounds);
            }
        }

        /// <summary>
        /// Rebuilds a row header's aggregate bounds from its cells. When updateCells is true, every
        /// cell is refreshed from its neighbours first. A row header with no cells is left as it
        /// is.
        /// </summary>
        private void UpdateRowHeaderBounds(int idx, bool updateCells)
        {
            TableRowHeader rowHeader = (TableRowHeader)_table.RowHeaders[idx];
            TableBounds bounds = rowHeader.Bounds;
            
            if (updateCells)
            {
                for (int i = 0; i < rowHeader.Cells.Count; i++)
                {
                    UpdateRowHeaderCellBounds(idx, i);
                }
            }

            if (rowHeader.Cells.Count > 0)
            {
                // Top is the first cell's top and bottom the last cell's bottom; left and right
                // become Mixed unless every cell agrees.
                TableBoundStyle topBounds = rowHeader.Cells[0].Bounds.Top;

                TableBoundStyle leftBounds = rowHeader.Cells[0].Bounds.Left; 
                for (int i = 1; i < rowHeader.Cells.Count; i++)
                {
                    if (leftBounds != rowHeader.Cells[i].Bounds.Left)
                    {
                        leftBounds = TableBoundStyle.Mixed;
                        break;
                    }
                }

                TableBoundStyle bottomBounds = rowHeader.Cells[rowHeader.Cells.Count - 1].Bounds.Bottom;
                TableBoundStyle rightBounds = rowHeader.Cells[0].Bounds.Right;
                for (int i = 1; i < rowHeader.Cells.Count; i++)
                {
                    if (rightBounds != rowHeader.Cells[i].Bounds.Right)
                    {
                        rightBounds = TableBoundStyle.Mixed;
                        break;
                    }
                }

                // Horz describes the borders between cells: None for a single cell. Otherwise it
                // starts from cell 0's bottom, and every middle cell's top and bottom plus the
                // last cell's top must match it. Example: with two cells, cell0.Bottom A and
                // cell1.Top A give A, while A and B give Mixed.
                TableBoundStyle horzBounds = (rowHeader.Cells.Count == 1) ? 
                    TableBoundStyle.None :  rowHeader.Cells[0].Bounds.Bottom;
                for (int i = 1; i < rowHeader.Cells.Count - 1; i++)
                {
                    if (horzBounds != rowHeader.Cells[i].Bounds.Top ||
                        horzBounds != rowHeader.Cells[i].Bounds.Bottom)
                    {
                        horzBounds = TableBoundStyle.Mixed;
                        break;
                    }
                }
                if (rowHeader.Cells.Count > 1 &&
                    horzBounds != rowHeader.Cells[rowHeader.Cells.Count - 1].Bounds.Top)
                {
                    horzBounds = TableBoundStyle.Mixed;
                }

                // Vert is carried over from the old bounds, since row-header cells do not define
                // it.
                if (bounds.Top != topBounds ||
                    bounds.Left != leftBounds ||
                    bounds.Bottom != bottomBounds ||
                    bounds.Right != rightBounds ||
                    bounds.Horz != horzBounds)
                {
                    rowHeader.Bounds = new TableBounds(topBounds, leftBounds, bottomBounds, 
                                                       rightBounds, horzBounds, bounds.Vert);
                }
            }
        }

        /// <summary>
        /// Rebuilds cell n of row idx so each side matches the item across that border. A side with
        /// no neighbour keeps its current value.
        /// </summary>
        private void UpdateRowCellBounds(int idx, int n)
        {            
            TableRow row = (TableRow)_table.Rows[idx];
            TableBounds bounds = row.Cells[n].Bounds;

            TableBoundStyle topBounds = bounds.Top;
            // Top comes from cell n of the row above or, for row 0, from cell n of the last column
            // header. The last header is used only when there are no column headers, and a Mixed
            // value there is ignored.
            if (idx > 0)
            {
                topBounds = ((TableRow)_table.Rows[idx - 1]).Cells[n].Bounds.Bottom;
            }
            else if (_table.ColumnHeaders.Count > 0) 
            {
                topBounds = ((TableColumnHeader)_table.ColumnHeaders[_table.ColumnHeaders.Count - 1]).Cells[n].Bounds.Bottom;
            }
            else if (_table.Headers.Count > 0) 
            {
                topBounds = _table.Headers[_table.Headers.Count - 1].Bounds.Bottom;
                if (topBounds == TableBoundStyle.Mixed)
                {
                    topBounds = bounds.Top;
                }
            }

            TableBoundStyle leftBounds = bounds.Left;
            // Left comes from the previous cell or, for cell 0, from the last row header's cell
            // idx, which lines up with this row.
            if (n > 0)
            {
                leftBounds = row.Cells[n - 1].Bounds.Right;
            }
            else if (_table.RowHeaders.Count > 0)
            {
                leftBounds = ((TableRowHeader)_table.RowHeaders[_table.RowHeaders.Count - 1]).Cells[idx].Bounds.Right;
            }

            TableBoundStyle bottomBounds = bounds.Bottom;
            // Bottom comes from cell n of the next row or, for the last row, from the first footer
            // unless its top is Mixed.
            if (idx < _table.Rows.Count - 1)
            {
                bottomBounds = ((TableRow)_table.Rows[idx + 1]).Cells[n].Bounds.Top;
            }
            else if (_table.Footers.Count > 0)
            {
                bottomBounds = _table.Footers[0].Bounds.Top;
                if (bottomBounds == TableBoundStyle.Mixed)
                {
                    bottomBounds = bounds.Bottom;
                }
            }

            TableBoundStyle rightBounds = bounds.Right;
            // Right comes from the next cell's left; the last cell keeps its own right.
            if (n < row.Cells.Count - 1)
            {
                rightBounds = row.Cells[n + 1].Bounds.Left;
            }

            if (topBounds != bounds.Top || 
                leftBounds != bounds.Left ||
                bottomBounds != bounds.Bottom ||
                rightBounds != bounds.Right)
            {
                row.Cells[n].Bounds = new TableBounds(topBounds, leftBounds, bottomBounds, rightBounds);
            }
        }
        
        /// <summary>
        /// Rebuilds a row's aggregate bounds from its cells. When updateCells is true, every cell
        /// is refreshed from its neighbours first. A row with no cells is left as it is.
        /// </summary>
        private void UpdateRowBounds(int idx, bool updateCells)
        {
            TableRow row = (TableRow)_table.Rows[idx];
            TableBounds bounds = row.Bounds;
            
            if (updateCells)
            {
                for (int i = 0; i < row.Cells.Count; i++)
                {
                    UpdateRowCellBounds(idx, i);
                }
            }

            if (row.Cells.Count > 0)
            {
                // Top and bottom become Mixed as soon as one cell disagrees with cell 0. Example:
                // cell tops A, A, B give Mixed.
                TableBoundStyle topBounds = row.Cells[0].Bounds.Top;
                for (int i = 1; i < row.Cells.Count; i++)
                {
                    if (topBounds != row.Cells[i].Bounds.Top)
                    {
                        topBounds = TableBoundStyle.Mixed;
                        break;
                    }
                }

                // Left is the first cell's left and right the last cell's right.
                TableBoundStyle leftBounds = row.Cells[0].Bounds.Left;
                
                TableBoundStyle bottomBounds = row.Cells[0].Bounds.Bottom;
                for (int i = 1; i < row.Cells.Count; i++)
                {
                    if (bottomBounds != row.Cells[i].Bounds.Bottom)
                    {
                        bottomBounds = TableBoundStyle.Mixed;
                        break;
                    }
                }

                TableBoundStyle rightBounds = row.Cells[row.Cells.Count - 1].Bounds.Right;
                
                // With one cell there are no inner borders, so the old Vert is kept. With two
                // cells, Vert is cell 0's right, since the loop below does not run. Middle cells
                // must match it on both left and right.
                TableBoundStyle vertBounds = (row.Cells.Count == 1) ? bounds.Vert : row.Cells[0].Bounds.Right;
                for (int i = 1; i < row.Cells.Count - 1; i++)
                {
                    if (vertBounds != row.Cells[i].Bounds.Left ||
                        vertBounds != row.Cells[i].Bounds.Right)
                    {
                        vertBounds = TableBoundStyle.Mixed;
                        break;
                    }
                }

                // Horz is carried over from the old bounds, since row cells do not define it.
                if (bounds.Top != topBounds ||
                    bounds.Left != leftBounds ||
                    bounds.Bottom != bottomBounds ||
                    bounds.Right != rightBounds ||
                    bounds.Vert != vertBounds)
                {
                    row.Bounds = new TableBounds(topBounds, leftBounds, bottomBounds, 
                                                 rightBounds, bounds.Horz, vertBounds);
                }
            }
        }

        /// <summary>
        /// Rebuilds a footer's Top and Bottom from its neighbours. Left and Right are kept.
        /// </summary>
        private void UpdateFooterBounds(int idx)
        {
            TableBounds bounds = _table.Footers[idx].Bounds;

            TableBoundStyle topBounds = bounds.Top;
            if (idx > 0)
            {
                // Later footers take the previous footer's bottom.
                topBounds = _table.Footers[idx - 1].Bounds.Bottom;
            }
            else if (_table.RowHeaders.Count > 0 || _table.Rows.Count > 0)
            {
                // The first footer's top starts from the first row header's last cell or, without
                // row headers, from the last row's first cell. It then becomes Mixed if any row
                // header's last cell or any cell of the last row differs.
                if (_table.RowHeaders.Count > 0)
                {
                    TableRowHeader rowHeader = (TableRowHeader)_table.RowHeaders[0];
                    topBounds = rowHeader.Cells[rowHeader.Cells.Count - 1].Bounds.Bottom;
                }
                else if (_table.Rows.Count > 0)
                {
                    TableRow row = (TableRow)_table.Rows[_table.Rows.Count - 1];                    
                    topBounds = row.Cells[0].Bounds.Bottom;
                }

                if (_table.RowHeaders.Count > 0)
                {
                    for (int i = 0; i < _table.RowHeaders.Count; i++)
                    {
                        TableRowHeader rowHeader = (TableRowHeader)_table.RowHeaders[i];
                        if (topBounds != rowHeader.Cells[rowHeader.Cells.Count - 1].Bounds.Bottom)
                        {
                            topBounds = TableBoundStyle.Mixed;
                            break;
                        }
                    }
                }

                // Once Mixed, the row cells are not checked.
                if (topBounds != TableBoundStyle.Mixed && _table.Rows.Count > 0)
                {
                    TableRow row = (TableRow)_table.Rows[_table.Rows.Count - 1];
                    for (int i = 0; i < row.Cells.Count; i++)
                    {
                        if (topBounds != row.Cells[i].Bounds.Bottom)
                        {
                            topBounds = TableBoundStyle.Mixed;
                            break;
                        }
                    }
                }
            }
            else if (_table.ColumnHeaders.Count > 0)
            {
                // With no row area, the cells of the last column header supply the top, and any
                // difference between them gives Mixed.
                TableColumnHeader columnHeader = (TableColumnHeader)_table.ColumnHeaders[_table.ColumnHeaders.Count - 1];
                topBounds = columnHeader.Cells[0].Bounds.Bottom;
                // This loop compares the remaining cells of the last column header, its last cell
                // included.
                for (int i = 1; i < columnHeader.Cells.Count; i++)
                {
                    if (topBounds != columnHeader.Cells[i].Bounds.Bottom)
                    {
                        topBounds = TableBoundStyle.Mixed;
                        break;
                    }
                }
            }
            else if (_table.Headers.Count > 0)
            {
                // With only headers above, the last header's bottom is used unless it is Mixed.
                topBounds = _table.Headers[_table.Headers.Count - 1].Bounds.Bottom;
                if (topBounds == TableBoundStyle.Mixed)
                {
                    topBounds = bounds.Top;
                }
            }

            TableBoundStyle bottomBounds = bounds.Bottom;
            // The last footer keeps its bottom; others take the next footer's top.
            if (idx < _table.Footers.Count - 1)
            {
                bottomBounds = _table.Footers[idx + 1].Bounds.Top;
            }

            // Bounds are replaced only when the top or bottom actually differs.
            if (bounds.Top != topBounds ||
                bounds.Bottom != bottomBounds)
            {
                _table.Footers[idx].Bounds = new TableBounds(topBounds, bounds.Left, bottomBounds, bounds.Right);
            }
        }
    }
}

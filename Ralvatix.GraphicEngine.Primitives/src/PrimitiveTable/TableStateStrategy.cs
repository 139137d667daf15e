/*
 * Keeps cell collections in step when a table's columns or rows change. Insert, Remove, MoveUp and
 * MoveDown receive the collection that changed and dispatch on which of the owner's collections it
 * is. Column changes are applied to every row and column header, and row changes to every row
 * header. New cells always come from the held CreateCellStrategy. The guards compare cell counts
 * with the owner's current counts, so these methods expect the owner's collection to already
 * reflect the change. A repeated call then leaves rows that already match untouched.
 */
using System;

namespace Ralvatix.GraphicEngine.Primitives.PrimitiveTable
{
	/// <summary>
	/// Стратегия создания ячееек должна создавать стратегия создания при смене вида таблицы.
	/// </summary>
	[Serializable]
	public class TableStateStrategy:  ICloneable
	{
        public TableStateStrategy(CreateCellStrategy createCellStrategy)
        {
            _createCellStrategy = createCellStrategy;
        }

        /// <summary>
        /// The cell strategy is cloned too, so the copy and the original never share it.
        /// </summary>
        public object Clone()
        {
            TableStateStrategy ts = (TableStateStrategy)MemberwiseClone();
            ts._createCellStrategy = (CreateCellStrategy)_createCellStrategy.Clone();

            return ts;
        }

		private CreateCellStrategy _createCellStrategy;

        public virtual CreateCellStrategy CreateCellStrategy
        {
            get
            {
                return _createCellStrategy;
            }
            set
            {
                _createCellStrategy = value;
            }
        }

		/// <summary>
		/// The collection is compared with == against Columns, ColumnHeaders, Rows and RowHeaders
		/// in that order. A collection that matches none of them is ignored.
		/// </summary>
		public virtual void Insert(Table owner, TableItemCollection tableItemCollection, int index, TableItem item)
		{
		    if(tableItemCollection == owner.Columns)
		        Columns_Insert(owner, index, item);
		    else
		    if(tableItemCollection == owner.ColumnHeaders)
		        ColumnHeaders_Insert(owner, index, item);
		    else
		    if(tableItemCollection == owner.Rows)
		        Rows_Insert(owner, index, item);
		    else
		    if(tableItemCollection == owner.RowHeaders)
		        RowHeaders_Insert(owner, index, item);
		}

		/// <summary>
		/// Only removals from Columns or Rows change other collections; removing a header leaves
		/// everything else as it is.
		/// </summary>
		public virtual void Remove(Table owner, TableItemCollection tableItemCollection, int index, TableItem item)
		{
            if(tableItemCollection == owner.Columns)
                Columns_Remove(owner, index, item);
            else
            if(tableItemCollection == owner.Rows)
                Rows_Remove(owner, index, item);
        }

        /// <summary>
        /// Only Columns and Rows moves are propagated.
        /// </summary>
        public virtual void MoveUp(Table owner, TableItemCollection tableItemCollection, int index, TableItem item)
        {
            if(tableItemCollection == owner.Columns)
                Columns_MoveUp(owner, index, item);
            else
            if(tableItemCollection == owner.Rows)
                Rows_MoveUp(owner, index, item);
        }
        public virtual void MoveDown(Table owner, TableItemCollection tableItemCollection, int index, TableItem item)
        {
            if(tableItemCollection == owner.Columns)
                Columns_MoveDown(owner, index, item);
            else
            if(tableItemCollection == owner.Rows)
                Rows_MoveDown(owner, index, item);
        }
        #region Columns
        /// <summary>
        /// Each row and each column header that is short of cells gains exactly one. When index is
        /// inside its current cells, a cell built for Columns[index] is inserted there; otherwise a
        /// cell for the last column is appended. For example, going from 3 to 4 columns with index
        /// 1 inserts at position 1, and with index 3 appends a cell for Columns[3].
        /// </summary>
        private void Columns_Insert(Table owner, int index, TableItem item)
		{
			foreach(TableItem row in owner.Rows)
			{
				TableRow tr = (TableRow)row;
				if(tr.Cells.Count < owner.Columns.Count)
				{
					if(index < tr.Cells.Count)
					{
						TableItem cellIst = _createCellStrategy.CreateCell(owner, owner.Columns[index], tr);
						tr.Cells.Insert(index, cellIst);
					}
					else
					{
						TableItem cellIst = _createCellStrategy.CreateCell(owner, owner.Columns[owner.Columns.Count - 1], tr);
						tr.Cells.Add(cellIst);
					}
				}
			}

			foreach(TableItem row in owner.ColumnHeaders)
			{
				TableColumnHeader tr = (TableColumnHeader)row;
				if(tr.Cells.Count < owner.Columns.Count)
				{
					if(index < tr.Cells.Count)
					{
						TableItem cellIst = _createCellStrategy.CreateCell(owner, owner.Columns[index], tr);
						tr.Cells.Insert(index, cellIst);
					}
					else
					{
						TableItem cellIst = _createCellStrategy.CreateCell(owner, owner.Columns[owner.Columns.Count - 1], tr);
						tr.Cells.Add(cellIst);
					}
				}
			}
		}
        /// <summary>
        /// Only rows and column headers that still have more cells than there are columns lose the
        /// cell at index. This keeps the step from removing a second cell if it is repeated.
        /// </summary>
        private void Columns_Remove(Table owner, int index, TableItem item)
        {
            foreach(TableItem row in owner.Rows)
            {
                TableRow tr = (TableRow)row;
                if(tr.Cells.Count > owner.Columns.Count)
                {
                    tr.Cells.RemoveAt(index);
                }
            }

            foreach(TableItem row in owner.ColumnHeaders)
            {
                TableColumnHeader tr = (TableColumnHeader)row;
                if(tr.Cells.Count > owner.Columns.Count)
                {
                    tr.Cells.RemoveAt(index);
                }
            }
        }
        /// <summary>
        /// The cell at index moves in every row and column header with no count check, so each must
        /// have a cell there.
        /// </summary>
        private void Columns_MoveUp(Table owner, int index, TableItem item)
        {
            foreach(TableItem row in owner.Rows)
            {
                TableRow tr = (TableRow)row;
                tr.Cells.MoveUp(index);
            }

            foreach(TableItem row in owner.ColumnHeaders)
            {
                TableColumnHeader tr = (TableColumnHeader)row;
                tr.Cells.MoveUp(index);
            }
        }
        private void Columns_MoveDown(Table owner, int index, TableItem item)
        {
            foreach(TableItem row in owner.Rows)
            {
                TableRow tr = (TableRow)row;
                tr.Cells.MoveDown(index);
            }

            foreach(TableItem row in owner.ColumnHeaders)
            {
                TableColumnHeader tr = (TableColumnHeader)row;
                tr.Cells.MoveDown(index);
            }
        }
        #endregion

        #region ColumnHeaders
        /// <summary>
        /// Tops the new column header up to one cell per column, creating cells for the columns
        /// after those it already has. For example, 1 existing cell and 4 columns appends cells for
        /// columns 1, 2 and 3.
        /// </summary>
        private void ColumnHeaders_Insert(Table owner, int index, TableItem item)
		{
			TableColumnHeader tc = (TableColumnHeader)item;
			int i = tc.Cells.Count;
			for(int j=i; j<owner.Columns.Count; ++j)
			{
				TableItem cellStd = _createCellStrategy.CreateCell(owner, owner.Columns[j], tc);
				tc.Cells.Add(cellStd);
			}
		}
        #endregion

        #region Rows
        /// <summary>
        /// The new row is filled up to one cell per column, each cell taking its column's
        /// DecimalNumericCount. Then each row header gains one cell built for Rows[index] at
        /// position index, or, if index is past its cells, one built for the last row appended at
        /// the end.
        /// </summary>
        private void Rows_Insert(Table owner, int index, TableItem item)
		{
			TableRow tr = (TableRow)item;
			int i = tr.Cells.Count;
			for(int j=i; j<owner.Columns.Count; ++j)
			{
				TableItem cellStd = _createCellStrategy.CreateCell(owner, owner.Columns[j], tr);
				cellStd.DecimalNumericCount = owner.Columns[j].DecimalNumericCount;
				tr.Cells.Add(cellStd);
			}

            // обрабатываем заголовки строк
			foreach(TableItem header in owner.RowHeaders)
			{
				TableRowHeader trh = (TableRowHeader)header;
				if(index < trh.Cells.Count)
				{
					TableItem cellIst = _createCellStrategy.CreateCell(owner, trh, owner.Rows[index]);
					trh.Cells.Insert(index, cellIst);
				}
				else
				{
					TableItem cellIst = _createCellStrategy.CreateCell(owner, trh, owner.Rows[owner.Rows.Count - 1]);
					trh.Cells.Add(cellIst);
				}
			}
		}
        /// <summary>
        /// Only row headers are trimmed, and only when they hold more cells than there are rows.
        /// </summary>
        private void Rows_Remove(Table owner, int index, TableItem item)
        {
            foreach(TableItem header in owner.RowHeaders)
            {
                TableRowHeader trh = (TableRowHeader)header;
                if(trh.Cells.Count > owner.Rows.Count)
                {
                    trh.Cells.RemoveAt(index);
                }
            }
        }
        /// <summary>
        /// The row headers' cells move together with the row at index; no count check is made.
        /// </summary>
        private void Rows_MoveUp(Table owner, int index, TableItem item)
        {
            foreach(TableItem row in owner.RowHeaders)
            {
                TableRowHeader tr = (TableRowHeader)row;
                tr.Cells.MoveUp(index);
            }
        }

        private void Rows_MoveDown(Table owner, int index, TableItem item)
        {
            foreach(TableItem row in owner.RowHeaders)
            {
                TableRowHeader tr = (TableRowHeader)row;
                tr.Cells.MoveDown(index);
            }
        }
        #endregion

        #region RowHeaders
        /// <summary>
        /// Tops the new row header up to one cell per row, building each added cell for the row at
        /// the same position.
        /// </summary>
        private void RowHeaders_Insert(Table owner, int index, TableItem item)
		{
			TableRowHeader trh = (TableRowHeader)item;
			int i = trh.Cells.Count;
			for(int j=i; j<owner.Rows.Count; ++j)
			{
				trh.Cells.Add(_createCellStrategy.CreateCell(owner, trh, owner.Rows[j]));
			}
		}
        #endregion
    }
}

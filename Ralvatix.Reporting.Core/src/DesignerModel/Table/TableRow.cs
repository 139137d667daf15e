/*
 * Models one table row in the report designer: a height, an optional visibility setting and a
 * collection of cells whose column spans together cover the owning table's columns. Height changes
 * run inside an undo transaction and notify the owning section. Changes to a cell's span or nested
 * item are forwarded to the section by cell index. Column insertion and removal walk the running
 * column position to widen or narrow a spanning cell, or to add or remove a single-column cell.
 */
namespace Ralvatix.Reporting.Core.DesignerModel.Table;

using System.Collections.Generic;
using Ralvatix.Reporting.Core.DesignerModel.ExpressionEditor;
using Ralvatix.Reporting.Core.DesignerModel.Utils;
using Ralvatix.Reporting.Core.DesignerModel.XmlSerialization;
using Ralvatix.Reporting.Core.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

internal class TableRow : ModelItem, IOwnedObject<TableSection>, IXmlNameProvider
{
	private TableCellsCollection _cells;

	private Dimension _height;

	private TableSection _owner;

	private VisibilityDescriptor _visibility;

	public override System.IServiceProvider ExternalServices
	{
		get
		{
			if (Owner == null)
			{
				return null;
			}
			return Owner.ExternalServices;
		}
	}

	public Dimension Height
	{
		get
		{
			return _height;
		}
		set
		{
			if (value == _height)
			{
				return;
			}
			// The transaction records the old height for undo. If none is returned, the value
			// still changes and only the commit is skipped.
			using (Transaction transaction = PropertyCommand<Dimension>.CreateTransaction(UndoPolicy, Strings.TableRowHeightChanged, this, "Height", _height))
			{
				_height = value;
				IsDirty = true;
				OnHeightChanged();
				if (transaction != null)
				{
					transaction.Commit();
				}
			}
		}
	}

	public IList<TableCell> Cells { get { return _cells; } }

	public TableReportItem OwnerTable
	{
		get
		{
			if (Owner == null)
			{
				return null;
			}
			return Owner.Owner;
		}
	}

	public override bool IsDirty
	{
		get
		{
			// Reports dirty when the row itself, its cell collection or its visibility is dirty.
			// The setter only sets the row's own flag, so clearing the cells and visibility is
			// left to ResetDirty.
			if (base.IsDirty)
			{
				return true;
			}
			if (_cells.IsDirty)
			{
				return true;
			}
			if (_visibility != null && _visibility.IsDirty)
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

	public TableSection Owner
	{
		get
		{
			return _owner;
		}
		set
		{
			// Assigning an owner makes the cells renew their owner-table references. The
			// constructor that takes an owner sets the field directly and skips this step.
			_owner = value;
			_cells.RenewOwnerTable();
		}
	}

	string IXmlNameProvider.RdlName
	{
		get { return "TableRow"; }
	}

	public TableRow()
	{
		_cells = new TableCellsCollection(this);
		RegisterXmlSerializableMembers();
	}

	public TableRow(TableSection owner)
		: this()
	{
		_owner = owner;
	}

	public override void ResetDirty()
	{
		base.ResetDirty();
		_cells.ResetDirty();
		if (_visibility != null && _visibility.IsDirty)
		{
			_visibility.ResetDirty();
		}
	}

	public override object Clone()
	{
		// Detaches the clone from any section and gives it its own copy of visibility. Its cells
		// are deep-cloned into a new collection owned by the clone. The serializable members are
		// then registered again so that their accessors read the clone's fields.
		TableRow tableRow = (TableRow)base.Clone();
		tableRow._owner = null;
		if (_visibility != null)
		{
			tableRow._visibility = (VisibilityDescriptor)_visibility.Clone();
		}
		tableRow._cells = new TableCellsCollection(ArrayUtilities.DeepClone<TableCell>(_cells))
		{
			Owner = tableRow
		};
		tableRow.RegisterXmlSerializableMembers();
		return tableRow;
	}

	internal void OnCellColSpanChanged(TableCell cell, int colSpan, int colSpanOldValue, bool internalProcessingNeeded)
	{
		// Does nothing for an unowned row and throws if the cell is not in this row. The steps run
		// in a fixed order: optional merge or split, merge notifications, then the section's span
		// update, and only after that split notifications.
		if (Owner != null)
		{
			int index = Cells.IndexOf(cell);
			if (index == -1)
			{
				throw new ReportingException(Strings.CellNotFoundInCollection);
			}
			if (internalProcessingNeeded)
			{
				OnCellColSpanChangedInternal(index, colSpan, colSpanOldValue);
			}
			ProcessCellsMergeIfNeeded(index, colSpan, colSpanOldValue);
			Owner.OnRowCellColSpanChanged(this, index, colSpan);
			ProcessCellsSplitIfNeeded(index, colSpan, colSpanOldValue);
		}
	}

	private void ProcessCellsMergeIfNeeded(int cellIdx, int colSpan, int colSpanOldValue)
	{
		// Runs only while the undo manager reports an operation in progress and the span grew.
		// Example: if cell 1 grows from span 1 to 3, cells 3 and then 2 have their nested item
		// reported as null, with the upper index capped at the last cell.
		if (UndoManager.Instance.IsInOperation && colSpanOldValue < colSpan)
		{
			int mergedCount = colSpan - colSpanOldValue;
			for (int i = System.Math.Min(cellIdx + mergedCount, Cells.Count - 1); i >= cellIdx + 1; i--)
			{
				OnCellNestedReportItemChanged(i, null);
			}
		}
	}

	private void ProcessCellsSplitIfNeeded(int cellIdx, int colSpan, int colSpanOldValue)
	{
		// Example: if cell 1 shrinks from span 3 to 1, the current nested items of cells 2 and 3
		// are reported, stopping at the end of the collection.
		if (UndoManager.Instance.IsInOperation && colSpanOldValue > colSpan)
		{
			int splitCount = colSpanOldValue - colSpan;
			for (int i = cellIdx + 1; i <= cellIdx + splitCount && i < Cells.Count; i++)
			{
				OnCellNestedReportItemChanged(i, Cells[i].NestedReportItem);
			}
		}
	}

	internal void OnCellNestedReportItemChanged(TableCell cell, ReportItem reportItem)
	{
		if (Owner != null)
		{
			int index = Cells.IndexOf(cell);
			if (index == -1)
			{
				throw new ReportingException(Strings.CellNotFoundInCollection);
			}
			Owner.OnRowCellNestedReportItemChanged(this, index, reportItem);
		}
	}

	/// <summary>
	/// Takes a cell index directly and does not check it against the collection.
	/// </summary>
	internal void OnCellNestedReportItemChanged(int cellIdx, ReportItem reportItem)
	{
		if (Owner != null)
		{
			Owner.OnRowCellNestedReportItemChanged(this, cellIdx, reportItem);
		}
	}

	internal void OnAddedToTable(TableReportItem ownerTable)
	{
		// Skipped while an undo operation is in progress. A row whose spans total 3 that joins a
		// 5-column table gets 2 new single cells appended. A row whose spans exceed the column
		// count throws.
		if (ownerTable != null && !UndoManager.Instance.IsInOperation)
		{
			int elementaryCellsCount = GetElementaryCellsCount();
			if (elementaryCellsCount > ownerTable.ColumnsCount)
			{
				throw new ReportingException(Strings.RowCellsCountExceedsTableColumnsCount);
			}
			for (int i = 0; i < ownerTable.ColumnsCount - elementaryCellsCount; i++)
			{
				TableCell tableCell = new TableCell();
				_cells.Add(tableCell);
				tableCell.Initialize();
			}
		}
	}

	internal void OnCellAdded(TableCell item)
	{
	}

	internal void OnColumnAdded(int index)
	{
		// Tracks the column where each cell starts. Example with spans [2,1]: adding at index 1
		// falls inside the first cell, which widens to 3. Index 2 inserts a new cell where the
		// second cell starts. Index 3 equals the total span, so a cell is appended.
		int column = 0;
		foreach (TableCell cell in _cells)
		{
			int colSpan = cell.ColSpan;
			if (index == column)
			{
				AddSimpleCell(index);
				return;
			}
			if (index > column && index < column + cell.ColSpan)
			{
				cell.IncrementColSpanInternal();
				return;
			}
			column += colSpan;
		}
		if (index == column)
		{
			AddSimpleCell(index);
		}
	}

	internal void OnColumnRemoved(int index)
	{
		// Example with spans [2,1]: removing column 1 narrows the first cell to span 1, while
		// removing column 2 deletes the second cell. The loop stops right after one change.
		int column = 0;
		foreach (TableCell cell in _cells)
		{
			if (index >= column && index < column + cell.ColSpan)
			{
				if (cell.ColSpan > 1)
				{
					cell.DescrementColSpanInternal();
				}
				else
				{
					_cells.Remove(cell);
				}
				break;
			}
			column += cell.ColSpan;
		}
	}

	internal bool TryGetReportItemHeight(ReportItem reportItem, out Dimension height)
	{
		foreach (TableCell cell in _cells)
		{
			// Any item nested in one of this row's cells takes the row's height.
			if (cell.NestedReportItem == reportItem)
			{
				height = Height;
				return true;
			}
		}
		height = default(Dimension);
		return false;
	}

	internal bool TrySetReportItemHeight(ReportItem reportItem, Dimension height)
	{
		foreach (TableCell cell in _cells)
		{
			if (cell.NestedReportItem == reportItem)
			{
				// Goes through the Height setter, so the change is undoable and the section is
				// notified.
				Height = height;
				return true;
			}
		}
		return false;
	}

	public bool TryGetReportItemColumnIndex(ReportItem reportItem, out int columnIndex)
	{
		// Returns the starting column, not the cell index. With spans [2,1], an item in the second
		// cell gives column 2.
		int column = 0;
		foreach (TableCell cell in _cells)
		{
			if (cell.NestedReportItem == reportItem)
			{
				columnIndex = column;
				return true;
			}
			column += cell.ColSpan;
		}
		columnIndex = -1;
		return false;
	}

	internal void RenewOwnerTableReferences()
	{
		foreach (TableCell cell in _cells)
		{
			cell.RenewOwnerTable();
		}
	}

	private void AddSimpleCell(int index)
	{
		TableCell tableCell = new TableCell();
		// The index is a column position and is mapped through GetActualIndex before the insert.
		// The new cell's nested item is then reported to the section.
		_cells.Insert(_cells.GetActualIndex(index), tableCell);
		tableCell.Initialize();
		OnCellNestedReportItemChanged(tableCell, tableCell.NestedReportItem);
	}

	private void OnCellColSpanChangedInternal(int cellIdx, int colSpan, int colSpanOldValue)
	{
		// Growing removes the following cell once per added column and throws if that cell already
		// spans several columns. Shrinking inserts single cells right after the changed one.
		// Example: a span going from 1 to 3 removes two cells, and 3 to 1 inserts two.
		int delta = colSpan - colSpanOldValue;
		if (delta > 0)
		{
			for (int i = 0; i < delta; i++)
			{
				int nextIdx = cellIdx + 1;
				if (nextIdx < Cells.Count)
				{
					if (Cells[nextIdx].ColSpan > 1)
					{
						throw new ReportingException(Strings.MergedCellsCannotBeMerged);
					}
					Cells.RemoveAt(nextIdx);
				}
			}
		}
		else if (delta < 0)
		{
			for (int j = 0; j < -delta; j++)
			{
				TableCell tableCell = new TableCell();
				_cells.Insert(cellIdx + 1 + j, tableCell);
				tableCell.Initialize();
				OnCellNestedReportItemChanged(tableCell, tableCell.NestedReportItem);
			}
		}
	}

	private int GetElementaryCellsCount()
	{
		// Sums the spans, which gives the number of table columns the row covers.
		int count = 0;
		foreach (TableCell cell in _cells)
		{
			count += cell.ColSpan;
		}
		return count;
	}

	private void OnHeightChanged()
	{
		if (Owner != null)
		{
			Owner.OnRowHeightChanged(this);
		}
	}

	private void RegisterXmlSerializableMembers()
	{
		// Height is registered as persistent and Visibility as a plain member. TableCells is
		// registered as a collection that is read into the existing _cells instance.
		RegisterXmlSerializableMember(new PersistentXmlSerializableMemberDescriptor<Dimension>("Height", () => _height, reader => _height = XmlDeserializationUtils.DeserializeXmlSerializableMember<Dimension>(reader)));
		RegisterXmlSerializableMember(new XmlSerializableMemberDescriptor<VisibilityDescriptor>("Visibility", () => _visibility, reader => _visibility = XmlDeserializationUtils.DeserializeXmlSerializableMember<VisibilityDescriptor>(reader)));
		RegisterXmlSerializableMember(new CollectionXmlSerializableMemberDescriptor("TableCells", () => _cells, reader => XmlDeserializationUtils.ReadXmlSerializableMember(reader, _cells)));
	}
}

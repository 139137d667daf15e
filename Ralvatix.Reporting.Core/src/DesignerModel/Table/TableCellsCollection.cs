namespace Ralvatix.Reporting.Core.DesignerModel.Table
{
	using System;
	using System.Collections.Generic;
	using System.Collections;
	using System.ComponentModel;

	using Ralvatix.Reporting.Core.DesignerModel.Utils;
	using Ralvatix.Reporting.Core.Resources;
	using Ralvatix.Tools.Collections;
	using Ralvatix.Tools.UndoServices;
	using Ralvatix.Tools.Utilities;
	using Ralvatix.Tools.Synchronization;

	/// <summary>
	/// A collection of cells for a row
	/// </summary>
	/// <remarks>Constraints for cells:
	///    1. index in a cell row can change
	///    2. position can be different from what you expect
	///        a. previous colspan is greater than 1
	///        b. previous rowspan is greater than 1
	///
	/// The cells are responsible for knowing when they have been adjusted properly
	/// </remarks>
	internal class TableCellsCollection : XmlSerializableOwnedItemsCollection<TableRow, TableCell, SingleThreadSynchronizer>
	{
		#region Constructors (4) 

		/// <summary>
		/// Initializes a new instance of the TableCellsCollection class
		/// </summary>
		public TableCellsCollection () {}

		/// <summary>
		/// Initializes a new instance of the TableCellsCollection class
		/// </summary>
		/// <param name="owner">The TableRow that owns the cell collection</param>
		public TableCellsCollection(TableRow owner) : base(owner) {}

		/// <summary>
		/// Initializes a new instance of the TableCellsCollection class
		/// </summary>
		/// <param name="items">Initial list of cells</param>
		public TableCellsCollection(IList<TableCell> items) : base(items) {}

		/// <summary>
		/// Initializes a new instance of the TableCellsCollection class
		/// </summary>
		/// <param name="owner">The TableRow that owns the cell collection</param>
		/// <param name="items">Initial list of cells</param>
		public TableCellsCollection(TableRow owner, IList<TableCell> items) : base(owner, items) {}

		#endregion Constructors 

		#region Methods (8) 

		/// <summary>
		/// Inserts a TableCell into the collection
		/// </summary>
		/// <param name="index">The index in which to insert the cell</param>
		/// <param name="item">The cell to be inserted</param>
		protected override void InsertItem(int index, TableCell item)	// cell
		{
			Constraints.CheckNotIsReadOnly(IsReadOnly);
			CollectionConstraints.ValidateInsert(
				(IList<TableCell>)InnerList, index, item);

			// Update the index based on concrete terms
			int innerIndex = index;

			// An index of -1 means append, so it becomes the current count; with 3 cells the new
			// cell goes to index 3.
			if (innerIndex == -1)
			{
				innerIndex = InnerList.Count;
			}

			// The undo record holds the resolved index, so undo acts on the actual position and
			// not on -1.
			using (Transaction undoTransaction =
				CollectionCommand<TableCell>.CreateTransaction(
								UndoPolicy,
								Strings.TableCellAdded,
								this,
								innerIndex,
								item,
								CollectionChangeAction.Add))
			{
				// Perform the actual insertion
				base.InsertItem(innerIndex, item);

				// Notify the owning row
				if (this.Owner != null)
				{
					// The row is told before the commit, so its changes fall inside the same undo
					// transaction.
					this.Owner.OnCellAdded(item);
				}

				// The transaction can be null when undo is not being recorded; then the change is
				// just applied.
				if (undoTransaction != null)
				{
					undoTransaction.Commit();
				}
			}
		}

		/// <summary>
		/// Removes a TableCell from the collection
		/// </summary>
		/// <param name="index">The index of the cell to be removed</param>
		protected override void RemoveItem(int index)	// cell
		{
			Constraints.CheckNotIsReadOnly(IsReadOnly);

			// An out-of-range index is ignored silently instead of throwing.
			if ((index < 0) || (index >= this.Count))
			{
				return;
			}

			// Get a reference to the cell being removed
			TableCell cell = this.InnerList[index];

			// The cell is captured before removal so that undo can put the same instance back at
			// the same index.
			using (Transaction undoTransaction = CollectionCommand<TableCell>.CreateTransaction(
				this.UndoPolicy,
				Strings.TableCellRemoved,
				this,
				index,
				cell,
				CollectionChangeAction.Remove))
			{
				// Perform the removal
				base.RemoveItem(index);

				// Unlike insert, the owning row is not notified of the removal here.
				if (undoTransaction != null)
				{
					undoTransaction.Commit();
				}
			}
		}

		/// <summary>
		/// Retrieves the actual index of the cell given the number of normalized
		/// cells that should exist to the cell
		/// </summary>
		/// <param name="index">The normalized index</param>
		/// <returns>The actual index of the cell</returns>
		/// <remarks>Accounts for colspans as well, so note that an index of 0 will
		/// only include cells in the collection where the colspan is greater than one</remarks>
		internal int GetActualIndex(int index)
		{
			// Maps a column position to a list index by subtracting the extra columns covered by
			// spans. Example: cells with ColSpan 3, 1, 1 and index 3 give 3 - 2 = 1, the second
			// cell.
			int realIndex = index;

			// Find the real index based on the "normalized" index

			for (int i = 0; i < Math.Min(this.Count, realIndex); i++)
			{
				// Only cells before the current real index are counted, and the loop bound shrinks
				// as spans are subtracted.
				if (this[i].ColSpan > 1)
				{
					realIndex -= (this[i].ColSpan - 1);		// remove all colspans for this cell
				}
			}

			return realIndex;	// return the actual index
		}

		/// <summary>
		/// Renews the parent table rows after reassigning the parent table
		/// </summary>
		internal void RenewOwnerTable()
		{
			foreach (TableCell cell in this)
			{
				cell.RenewOwnerTable();
			}
		}

		#endregion Methods 
	}
}

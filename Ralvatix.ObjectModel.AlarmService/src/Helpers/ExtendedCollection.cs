/*
 * A list collection in which every insert, removal, clear and move runs inside an undo transaction
 * taken from the current undo policy, sets IsDirty and raises ItemsChanged. ClearItems removes
 * through RemoveItem, so each removal is recorded and reported on its own, all grouped under one
 * transaction sequence. Replacing an item in place is rejected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Collections;
using System.Runtime.CompilerServices;

using System.Security.Permissions;
using System.Runtime.ConstrainedExecution;
using System.Runtime.Serialization.Formatters;
using System.IO;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.AlarmService.Resources;

namespace Ralvatix.ObjectModel.AlarmService.Helpers
{ 
	public sealed class ExtendedCollection<ItemType> : Ralvatix.Tools.Collections.Collection<ItemType, Ralvatix.Tools.Synchronization.SingleThreadSynchronizer>, Ralvatix.Tools.IDirtyState, Ralvatix.Tools.Collections.IReorderingCollection
	{
		#region Constructors

		public ExtendedCollection(IList<ItemType> items)
			: base(items)
		{
		}

		public ExtendedCollection(IList<ItemType> items, SingleThreadSynchronizer synchronizerType)
			: base(items, synchronizerType)
		{
		}

		#endregion

		#region Methods

		public void MoveUp(int index)
		{
			Constraints.CheckNotIsReadOnly(this.IsReadOnly);

			// Move reports whether it changed the list; IsDirty is set only when it returns true.
			if (ArrayUtilities.Move<ItemType>(InnerList, index, true, UndoPolicy, this, this.ItemsChanged))
				IsDirty = true;
		}

		public void MoveDown(int index)
		{
			Constraints.CheckNotIsReadOnly(this.IsReadOnly);

			if (ArrayUtilities.Move<ItemType>(InnerList, index, false, UndoPolicy, this, this.ItemsChanged))
				IsDirty = true;
		}

		#endregion

		#region Properties

		public bool IsDirty
		{
			get;
			set;
		}

		#endregion

		#region Events

		public event System.ComponentModel.CollectionChangeEventHandler ItemsChanged;

		#endregion

		#region Overrides

		protected override void SetItem(int index, ItemType item)
		{
			// Item replacement always throws, so changes must go through insert and remove, which
			// record undo and raise events.
			throw new NotSupportedException();
		}

		protected override void ClearItems()
		{
			Constraints.CheckNotIsReadOnly(IsReadOnly);

			// get the command transaction
			using (TransactionSequence sequence = TransactionSequence.Create(UndoPolicy, Strings.ClearItems))
			{
				int count = InnerList.Count;
				// Count is re-read after each removal and items are taken from the end so indices
				// stay valid; with three items, indices 2, 1 and 0 are removed in turn.
				while (count > 0)
				{
					RemoveItem(count - 1);
					count = InnerList.Count;
				}

				// Create may give null, so the sequence is committed only when one exists.
				if (sequence != null)
					sequence.Commit();
			}
		}

		protected override void InsertItem(int index, ItemType item)
		{
			Constraints.CheckNotIsReadOnly(IsReadOnly);

			// Validate inserted values.
			if (index != -1)
			{
				CollectionConstraints.ValidateInsert<ItemType>(InnerList, index, item);
			}

			// Begin a transaction.
			int transactionIndex = index;
			// An index of -1 skips validation and records the insert at the end; with four items
			// the transaction is created for position 4.
			if (transactionIndex == -1)
			{
				transactionIndex = InnerList.Count;
			}
			using (Transaction transaction = CollectionCommand<ItemType>.CreateTransaction(
				UndoPolicy,
				Strings.AddItem,
				this,
				transactionIndex,
				item,
				CollectionChangeAction.Add))
			{
				// Perform the insert.
				base.InsertItem(index, item);
				// The flag is set before the event, so handlers already see the collection as
				// dirty.
				IsDirty = true;
				// Raise the ItemInserted event.
				this.OnItemsChanged(CollectionChangeAction.Add, item);

				// Commit transaction.
				if (transaction != null)
					transaction.Commit();
			}
		}

		protected override void RemoveItem(int index)
		{
			Constraints.CheckNotIsReadOnly(IsReadOnly);
			CollectionConstraints.ValidateRemove<ItemType>(InnerList, index);

			// Begin a transaction.
			ItemType item = InnerList[index];
			// The item is read before removal so the transaction and the event can still carry it.
			using (Transaction transaction = CollectionCommand<ItemType>.CreateTransaction(
				UndoPolicy,
				Strings.RemoveItem,
				this,
				index,
				item,
				CollectionChangeAction.Remove))
			{
				// Perform the removal.
				base.RemoveItem(index);
				IsDirty = true;
				// Raise the OnItemsChanged event.
				this.OnItemsChanged(CollectionChangeAction.Remove, item);

				if (transaction != null)
					transaction.Commit();
			}
		}

		static UndoPolicy UndoPolicy
		{
			// Read on every access, so each operation uses the policy current at that moment.
			get { return UndoPolicy.Current; }
		}

		#endregion

		#region Events

		private void OnItemsChanged(CollectionChangeAction action, object element)
		{
			// Copying the handler to a local keeps it from becoming null between the check and the
			// call.
			CollectionChangeEventHandler handler = this.ItemsChanged;
			if (handler != null)
				handler(this, new CollectionChangeEventArgs(action, element));
		}

		#endregion
	}
}

/*
 * Keeps the ordered list of desktops owned by a DesktopManager and sends inserts, removals, clears
 * and moves through the owner's change notifications and undo transactions. Each of these changes
 * first checks that neither the collection nor the owner is read-only. It then calls
 * Owner.OnDesktopsChanging and opens a transaction under Owner.UndoPolicy. Next it changes the
 * list, calls OnDesktopsChanged, and commits the transaction if there is one. Lookups by name, id
 * or predicate scan the list in order, and replacing an item in place is rejected.
 */
using System;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Ralvatix.Tools;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Utilities;

using Resources = Ralvatix.SCADA.Core.Resources;

namespace Ralvatix.SCADA.Core.Desktops
{
	public sealed class DesktopCollection : OwnedCollection<Desktop, SingleThreadSynchronizer, DesktopManager>, INamedItemCollection, IReorderingCollection
	{
		#region Construction and destruction

		/// <summary>
		/// Конструктор
		/// </summary>
		public DesktopCollection(DesktopManager owner, IList<Desktop> items) :
			base(owner, items)
		{
		}

		#endregion

		#region Operations processing

		/// <summary>
		/// Inserts the element at specified position in collection.
		/// </summary>
		/// <param name="index">The specified position.</param>
		/// <param name="item">The element to insert in collection.</param>
		protected override void InsertItem(int index, Desktop item)
		{
			Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);
			CollectionConstraints.ValidateInsert(InnerList, index, item);
			// Names must be unique within the collection, and a desktop that already has an Owner
			// is refused, so one desktop cannot be added twice.
			Constraints.CheckNameNotExist(item.Name, this, "item");
			if (item.Owner != null)
				throw new ArgumentReusingException("item", Resources.Strings.ArgumentReusing);
			// An index of -1 means append: with 3 desktops the undo record gets index 3, while
			// base.InsertItem still receives the raw index.
			int actualIndex = index;
			if (actualIndex == -1)
				actualIndex = InnerList.Count;
			// The owner is notified before the transaction opens and before the list changes.
			Owner.OnDesktopsChanging(item, CollectionChangeAction.Add);
			using (Transaction transaction = CollectionCommand<Desktop>.CreateTransaction(Owner.UndoPolicy,
				string.Format(CultureInfo.InvariantCulture, Resources.Strings.Desktop_added, item.Name), this, actualIndex, item, CollectionChangeAction.Add))
			{
				base.InsertItem(index, item);
				Owner.OnDesktopsChanged(item, CollectionChangeAction.Add);

				// CreateTransaction may return null; the change is then applied with nothing to
				// commit.
				if (transaction != null)
					transaction.Commit();
			}
		}

		/// <summary>
		/// Sets the element at specified position in collection.
		/// </summary>
		/// <param name="index">The specified position.</param>
		/// <param name="item">The element to insert in collection.</param>
		protected override void SetItem(int index, Desktop item)
		{
			// Replacing a desktop at an index is not supported; remove it and insert the new one
			// instead.
			throw new NotSupportedException(Resources.Strings.Not_supported);
		}

		/// <summary>
		/// Removes the element at the specified position from collection.
		/// </summary>
		/// <param name="index">The one-dimentional, zero-based index of the element to remove.</param> 
		protected override void RemoveItem(int index)
		{
			Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);
			// An out-of-range index is ignored silently, whereas MoveUp and MoveDown throw.
			if (index < 0 || index >= Count)
				return;

			// The item is read before removal so that its name and reference are available to the
			// notifications and the undo record.
			Desktop item = InnerList[index];
			Owner.OnDesktopsChanging(item, CollectionChangeAction.Remove);
			using (Transaction transaction = CollectionCommand<Desktop>.CreateTransaction(Owner.UndoPolicy,
				string.Format(CultureInfo.InvariantCulture, Resources.Strings.Desktop_removed, item.Name), this, index, item, CollectionChangeAction.Remove))
			{
				base.RemoveItem(index);
				Owner.OnDesktopsChanged(item, CollectionChangeAction.Remove);

				if (transaction != null)
					transaction.Commit();
			}
		}

		/// <summary>
		/// Removes all elements from collection.
		/// </summary>
		protected override void ClearItems()
		{
			Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);
			// Groups the per-item removal transactions into one sequence under a single
			// description.
			using (TransactionSequence sequence = TransactionSequence.Create(Owner.UndoPolicy, Resources.Strings.Desktops_cleared))
			{
				int count = InnerList.Count;
				// Removes from the end and re-reads the count each pass; with 3 items it removes
				// indexes 2, 1, 0.
				while (count > 0)
				{
					RemoveItem(count - 1);
					count = InnerList.Count;
				}

				if (sequence != null)
					sequence.Commit();
			}
		}

		#endregion

		#region Indexers

		/// <summary>
		/// Returns the first desktop whose Name equals the argument by string.Equals, or null if
		/// none does; the setter always throws.
		/// </summary>
		public Desktop this[string name]
		{
			get
			{
				using (Synchronizer.EnterReadLock())
					for (int i = 0; i < InnerList.Count; i++)
						if (InnerList[i].Name.Equals(name))
							return InnerList[i];
				return null;
			}
			set
			{
				throw new NotSupportedException(Resources.Strings.Not_supported);
			}
		}

		/// <summary>
		/// Same linear scan as the name indexer, but matching on Id.
		/// </summary>
		public Desktop this[Guid id]
		{
			get
			{
				using (Synchronizer.EnterReadLock())
					for (int i = 0; i < InnerList.Count; i++)
						if (InnerList[i].Id == id)
							return InnerList[i];
				return null;
			}
			set
			{
				throw new NotSupportedException(Resources.Strings.Not_supported);
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Runs the predicate over a ToArray copy and returns the first match, or null.
		/// </summary>
		public Desktop Find(Predicate<Desktop> predicate)
		{
			Desktop[] list = ToArray();
			foreach (Desktop item in list)
				if (predicate(item))
					return item;
			return null;
		}

		/// <summary>
		/// Возвращает индекс элемента в коллекции
		/// </summary>
		/// <param name="name">Имя элемента, индекс которого ищется</param>
		/// <returns>Индекс элемента</returns>
		public int IndexByName(string name)
		{
			// Returns -1 when no desktop has the name.
			using (Synchronizer.EnterReadLock())
				for (int i = 0; i < InnerList.Count; i++)
					if (InnerList[i].Name.Equals(name))
						return i;
			return -1;
		}

		/// <summary>
		/// Возвращает имя элемента по его индексу
		/// </summary>
		/// <param name="index">Индекс элемента, имя которого нужно получить</param>
		/// <returns>Имя элемента</returns>
		public string NameByIndex(int index)
		{
			// An invalid index is not checked here and fails in the list access.
			return InnerList[index].Name;
		}

		#endregion

		#region INamedItemCollection Members

		/// <summary>
		/// Untyped lookup for INamedItemCollection, with the same scan and null result as the typed
		/// name indexer.
		/// </summary>
		object INamedItemCollection.this[string name]
		{
			get
			{
				using (Synchronizer.EnterReadLock())
					for (int i = 0; i < InnerList.Count; i++)
						if (InnerList[i].Name.Equals(name))
							return InnerList[i];
				return null;
			}
			set
			{
				throw new NotSupportedException(Resources.Strings.Not_supported);
			}
		}

		#endregion

		#region Operations processing

		/// <summary>
		/// Swaps a desktop with the one above it while holding the write lock, so index 0 is
		/// rejected: index 2 in [A,B,C] gives [A,C,B]. The undo record gets index-1 and true.
		/// </summary>
		public void MoveUp(int index)
		{
			using (Synchronizer.EnterWriteLock())
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);

				if (index < 1 || index >= InnerList.Count)
					throw new ArgumentOutOfRangeException("index", Resources.Strings.ArgumentOutOfRange);
				Desktop item = InnerList[index];
				// Reordering is reported to the owner as a Refresh action.
				Owner.OnDesktopsChanging(item, CollectionChangeAction.Refresh);
				using (Transaction transaction = ReorderingCollectionCommand.CreateTransaction(Owner.UndoPolicy,
					string.Format(CultureInfo.InvariantCulture, Resources.Strings.Desktop_up, item.Name), this, index - 1, true))
				{
					Desktop temp = InnerList[index - 1];
					InnerList[index] = temp;
					InnerList[index - 1] = item;
					Owner.OnDesktopsChanged(item, CollectionChangeAction.Refresh);

					if (transaction != null)
						transaction.Commit();
				}
			}
		}

		/// <summary>
		/// Swaps a desktop with the one below it, so the last index is rejected: index 0 in [A,B,C]
		/// gives [B,A,C]. The undo record gets index+1 and false.
		/// </summary>
		public void MoveDown(int index)
		{
			using (Synchronizer.EnterWriteLock())
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);

				if (index < 0 || index >= InnerList.Count - 1)
					throw new ArgumentOutOfRangeException("index", Resources.Strings.ArgumentOutOfRange);
				Desktop item = InnerList[index];
				Owner.OnDesktopsChanging(item, CollectionChangeAction.Refresh);
				using (Transaction transaction = ReorderingCollectionCommand.CreateTransaction(Owner.UndoPolicy,
					string.Format(CultureInfo.InvariantCulture, Resources.Strings.Desktop_down, item.Name), this, index + 1, false))
				{
					Desktop temp = InnerList[index + 1];
					InnerList[index] = temp;
					InnerList[index + 1] = item;
					Owner.OnDesktopsChanged(item, CollectionChangeAction.Refresh);

					if (transaction != null)
						transaction.Commit();
				}
			}
		}

		#endregion
	}
}

/*
 * Holds the ordered sub-condition types of one alarm condition type, keeping names unique and
 * routing every change through the owner and the undo system. Insert, set, remove and move each
 * take the synchronizer lock and refuse the change if the collection, its fixed-size flag or the
 * owner is read-only. They then notify the owner that a change is coming, open an undo
 * transaction, change the inner list, release the lock, notify the owner that the change happened
 * and commit. ClearItems groups the individual removals into one transaction sequence, and MoveUp
 * and MoveDown record reorderings with a separate command type. Name lookups scan the list in
 * order under the lock.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Collections;

namespace Ralvatix.ObjectModel.ConditionManaging
{
	/// <summary>
	/// Class represent collection of <see cref="AlarmSubConditionType"/> objects.
	/// </summary>
	[Serializable]
	public sealed class AlarmSubConditionTypeCollection : OwnedCollection<AlarmSubConditionType, SingleThreadSynchronizer, AlarmConditionType>, INamedItemCollection, IEquatable<AlarmSubConditionTypeCollection>, IReorderingCollection
	{
		#region Fields

		/// <summary>
		/// Set once by the constructor; when true, every mutating method refuses changes, and
		/// IsFixedSize reports it.
		/// </summary>
		private readonly bool m_isReadOnly;

		#endregion

		#region Properties

		public override bool IsFixedSize
		{
			get
			{
				return m_isReadOnly;
			}
		}

		/// <summary>
		/// Returns the first item whose name equals the key, or null. The setter writes InnerList
		/// directly, so it skips the read-only check, the name check, the undo transaction and the
		/// owner notifications; an unknown name changes nothing.
		/// </summary>
		public AlarmSubConditionType this[string name]
		{
			get
			{
				using (new Lock(Synchronizer))
				{
					for (int i = 0; i < InnerList.Count; ++i)
					{
						if (InnerList[i].Name.Equals(name))
						{
							return InnerList[i];
						}
					}
					return null;
				}
			}
			set
			{
				using (new Lock(Synchronizer))
				{
					for (int i = 0; i < InnerList.Count; ++i)
					{
						if (InnerList[i].Name.Equals(name))
						{
							InnerList[i] = value;
							return;
						}
					}
				}
			}
		}
		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="AlarmSubConditionTypeCollection"/> class.
		/// </summary>
		/// <param name="owner">Owner of this collection.</param>
		/// <param name="items">List containing items for this collection</param>
		/// <param name="isReadOnly">If true, collection will be read only.</param>
		public AlarmSubConditionTypeCollection(AlarmConditionType owner, IList<AlarmSubConditionType> items, bool isReadOnly)
			: base(owner, items)
		{
			m_isReadOnly = isReadOnly;
		}
		#endregion

		#region Methods

		protected override void InsertItem(int index, AlarmSubConditionType item)
		{
			using (Lock syncLock = new Lock(Synchronizer))
			{
				// Adding fails if any of the three read-only sources is set, or when another item
				// already has the same name.
				Constraints.CheckNotIsReadOnly(IsReadOnly || m_isReadOnly || Owner.IsReadOnly);
				Constraints.CheckNameNotExist(item.Name, this, "item");

				Owner.OnAlarmSubConditionTypeChanging(item, CollectionChangeAction.Add);

				// An index of -1 means append, and the undo record gets the resolved position; for
				// example, -1 with three items is recorded as 3.
				int effectiveIndex = index;
				if (effectiveIndex == -1)
				{
					effectiveIndex = InnerList.Count;
				}
				// CreateTransaction can return null, in which case the insert still happens but
				// nothing is committed.
				using (Transaction t = CollectionCommand<AlarmSubConditionType>
					.CreateTransaction(Owner.UndoPolicy, StringUtilities.Format(Strings.AlarmConditionType_added, item.Name), this, effectiveIndex, item, CollectionChangeAction.Add))
				{
					base.InsertItem(index, item);
					// The lock is released before the Changed notification, so owner handlers run
					// without holding it.
					syncLock.Dispose();

					Owner.OnAlarmSubConditionTypeChanged(null, item, CollectionChangeAction.Add);

					if (t != null)
					{
						t.Commit();
					}
				}
			}
		}

		protected override void SetItem(int index, AlarmSubConditionType item)
		{
			using (Lock syncLock = new Lock(Synchronizer))
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly || m_isReadOnly || Owner.IsReadOnly);
				Constraints.CheckNameNotExist(item.Name, this, index, "item");

				// The replaced item is captured before it is overwritten, so both the old and the
				// new item reach the undo record and the Changed notification.
				AlarmSubConditionType oldType = this[index];

				Owner.OnAlarmSubConditionTypeChanging(item, CollectionChangeAction.Refresh);

				using (Transaction t = CollectionCommand<AlarmSubConditionType>.CreateTransaction(
					Owner.UndoPolicy, StringUtilities.Format(Strings.AlarmConditionTypeChanged, item.Name), this, index, oldType, item))
				{

					base.SetItem(index, item);
					syncLock.Dispose();

					Owner.OnAlarmSubConditionTypeChanged(oldType, item, CollectionChangeAction.Refresh);
					if (t != null)
					{
						t.Commit();
					}

				}
			}
		}

		protected override void RemoveItem(int index)
		{
			using (Lock syncLock = new Lock(Synchronizer))
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly || m_isReadOnly || Owner.IsReadOnly);
				// An out-of-range index returns silently after the read-only check rather than
				// throwing.
				if (index < 0 || index >= Count)
				{
					return;
				}
				AlarmSubConditionType removedType = InnerList[index];

				Owner.OnAlarmSubConditionTypeChanging(removedType, CollectionChangeAction.Remove);

				using (Transaction t = CollectionCommand<AlarmSubConditionType>.CreateTransaction(
					Owner.UndoPolicy, String.Format(CultureInfo.InvariantCulture, Strings.AlarmConditionType_removed, removedType.Name), this, index, removedType, CollectionChangeAction.Remove))
				{
					base.RemoveItem(index);
					syncLock.Dispose();

					Owner.OnAlarmSubConditionTypeChanged(removedType, null, CollectionChangeAction.Remove);

					if (t != null)
					{
						t.Commit();
					}
				}
			}
		}

		/// <summary>
		/// Removes items from the last to the first through RemoveItem, so each removal gets its
		/// own undo transaction and notifications, all grouped under one sequence. The count is
		/// re-read after each removal, and the loop ends when the list is empty.
		/// </summary>
		protected override void ClearItems()
		{
			Constraints.CheckNotIsReadOnly(IsReadOnly || m_isReadOnly || Owner.IsReadOnly);
			using (TransactionSequence ts = TransactionSequence.Create(Owner.UndoPolicy, Strings.AlarmConditionTypes_cleared))
			{

				int count = InnerList.Count;
				for (; count > 0; count = InnerList.Count)
				{
					RemoveItem(count - 1);
				}
				if (ts != null)
				{
					ts.Commit();
				}
			}
		}

		/// <summary>
		/// Swaps the item at index with the one above it; index must be from 1 to Count-1, so index
		/// 2 swaps positions 1 and 2. The transaction receives index-1, the position where the
		/// moved item ends.
		/// </summary>
		public void MoveUp(int index)
		{
			using (Lock syncLock = new Lock(Synchronizer))
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly || m_isReadOnly || Owner.IsReadOnly);
				if (index < 1 || index >= InnerList.Count)
				{
					throw new ArgumentOutOfRangeException("index", Strings.ArgumentOutOfRange);
				}

				AlarmSubConditionType moved = InnerList[index];

				Owner.OnAlarmSubConditionTypeChanging(moved, CollectionChangeAction.Refresh);

				using (
					Transaction t = ReorderingCollectionCommand.CreateTransaction(Owner.UndoPolicy, String.Format(CultureInfo.InvariantCulture, Strings.AlarmConditionType_up, Owner.Name), this, index - 1, true))
				{

					AlarmSubConditionType upType = InnerList[index - 1];
					InnerList[index] = upType;
					InnerList[index - 1] = moved;
					syncLock.Dispose();

					// Passes null as the old item because a move replaces nothing.
					Owner.OnAlarmSubConditionTypeChanged(null, moved, CollectionChangeAction.Refresh);

					if (t != null)
					{
						t.Commit();
					}
				}
			}
		}

		/// <summary>
		/// Swaps the item at index with the one below it; index must be from 0 to Count-2, so the
		/// last item cannot move down. The transaction receives index+1, where the moved item ends.
		/// </summary>
		public void MoveDown(int index)
		{
			using (Lock syncLock = new Lock(Synchronizer))
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly || m_isReadOnly || Owner.IsReadOnly);
				if (index < 0 || index >= InnerList.Count - 1)
				{
					throw new ArgumentOutOfRangeException("index", Strings.ArgumentOutOfRange);
				}

				AlarmSubConditionType moved = InnerList[index];

				Owner.OnAlarmSubConditionTypeChanging(moved, CollectionChangeAction.Refresh);

				using (
					Transaction t = ReorderingCollectionCommand.CreateTransaction(Owner.UndoPolicy, String.Format(CultureInfo.InvariantCulture, Strings.AlarmConditionType_down, Owner.Name), this, index + 1, false))
				{

					AlarmSubConditionType downType = InnerList[index + 1];
					InnerList[index] = downType;
					InnerList[index + 1] = moved;
					syncLock.Dispose();

					Owner.OnAlarmSubConditionTypeChanged(null, moved, CollectionChangeAction.Refresh);

					if (t != null)
					{
						t.Commit();
					}
				}
			}
		}
		#endregion

		#region IEquatable<AlarmSubConditionTypeCollection> Members

		/// <summary>
		/// Returns true when both collections have the same count and their items compare equal
		/// position by position, so order matters. Only this collection's lock is held during the
		/// comparison.
		/// </summary>
		public bool Equals(AlarmSubConditionTypeCollection other)
		{
			using (new Lock(Synchronizer))
			{
				if (Count != other.Count)
				{
					return false;
				}
				for (int i = 0; i < Count; ++i)
				{
					if (!this[i].Equals(other[i]))
					{
						return false;
					}
				}
				return true;
			}
		}
		#endregion

		/// <summary>
		/// Returns the position of the first item with the given name, or -1 when none matches.
		/// </summary>
		public int IndexByName(string name)
		{

			using (new Lock(Synchronizer))
			{
				for (int i = 0; i < InnerList.Count; ++i)
				{
					if (InnerList[i].Name.Equals(name))
					{
						return i;
					}
				}
			}
			return -1;

		}

		/// <summary>
		/// Reads without taking the lock.
		/// </summary>
		public string NameByIndex(int index)
		{
			return InnerList[index].Name;
		}


		#region INamedItemCollection Members

		/// <summary>
		/// Same lookup as the typed indexer, for callers that know only INamedItemCollection. The
		/// setter casts the value to AlarmSubConditionType and, like the typed setter, writes the
		/// list directly.
		/// </summary>
		object INamedItemCollection.this[string name]
		{
			get
			{
				using (new Lock(Synchronizer))
				{
					for (int i = 0; i < InnerList.Count; ++i)
					{
						if (InnerList[i].Name.Equals(name))
						{
							return InnerList[i];
						}
					}
					return null;
				}
			}
			set
			{
				using (new Lock(Synchronizer))
				{
					for (int i = 0; i < InnerList.Count; ++i)
					{
						if (InnerList[i].Name.Equals(name))
						{
							InnerList[i] = (AlarmSubConditionType)value;
							return;
						}
					}
				}
			}
		}

		#endregion
	}
}

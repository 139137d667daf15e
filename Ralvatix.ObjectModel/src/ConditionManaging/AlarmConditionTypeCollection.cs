/*
 * Keeps the ordered list of alarm condition types owned by a tag descriptor type, and sends every
 * add, replace, remove, clear and reorder through that owner. Each changing method takes the
 * collection lock and rejects the change when the collection or its owner is read-only. It then
 * calls the owner's Changing hook, opens an undo transaction from the owner's undo policy and
 * edits the list. Last, it releases the lock, calls the owner's Changed hook and only then commits
 * the transaction. Name lookups and the visitor entry point read the same inner list.
 */
namespace Ralvatix.ObjectModel.ConditionManaging
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Globalization;

	using Ralvatix.Tools;
	using Ralvatix.Tools.Collections;
	using Ralvatix.Tools.Synchronization;
	using Ralvatix.Tools.TreeWalking;
	using Ralvatix.Tools.UndoServices;
	using Ralvatix.Tools.Utilities;

	using OMRes = Ralvatix.ObjectModel.Resources.Strings;
	using Ralvatix.ObjectModel.TagManaging;

	public sealed class AlarmConditionTypeCollection : OwnedCollection<AlarmConditionType, SingleThreadSynchronizer, TagDescriptorType>, INamedItemCollection, IEquatable<AlarmConditionTypeCollection>, IReorderingCollection, IVisitable
	{
		/// <summary>
		/// Set once in the constructor; in the shown code it is only reported through IsFixedSize.
		/// </summary>
		private readonly bool m_isReadOnly;

		public AlarmConditionTypeCollection(TagDescriptorType owner, IList<AlarmConditionType> items, bool isReadOnly)
			: base(owner, items)
		{
			m_isReadOnly = isReadOnly;
		}

		public override bool IsFixedSize
		{
			get
			{
				return m_isReadOnly;
			}
		}

		/// <summary>
		/// Finds the first item whose Name equals the key using String.Equals, which is ordinal and
		/// case-sensitive; the getter returns null when no item matches.
		/// </summary>
		public new AlarmConditionType this[string name]
		{
			get
			{
				using (Lock l = new Lock(Synchronizer))
				{
					for (int i = 0; i < InnerList.Count; i++)
					{
						if (InnerList[i].Name.Equals(name))
							return InnerList[i];
					}
				}

				return null;
			}
			// The setter writes straight into the inner list, so it skips the read-only and
			// duplicate-name checks, owner notifications and undo transaction that SetItem
			// performs; an unknown name changes nothing.
			set
			{
				using (Lock l = new Lock(Synchronizer))
				{
					for (int i = 0; i < InnerList.Count; i++)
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

		protected override void InsertItem(int index, AlarmConditionType item)
		{
			using (Lock l = new Lock(Synchronizer))
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);
				// Names must be unique within the collection, and this check runs before the owner
				// hears of the change.
				Constraints.CheckNameNotExist(item.Name, this, "item");

				Owner.OnAlarmConditionTypeChanging(item, CollectionChangeAction.Add);
				// The undo record needs a concrete position, so an index of -1 is recorded as the
				// current count; with three items it is recorded as position 3.
				int i = index;

				if (i == -1)
					i = InnerList.Count;

				using (Transaction t = CollectionCommand<AlarmConditionType>.CreateTransaction(Owner.UndoPolicy, StringUtilities.Format(OMRes.AlarmSubConditionType_added, item.Name), this, i, item, CollectionChangeAction.Add))
				{
					base.InsertItem(index, item);

					// Releases the lock before the owner's Changed notification, so the handler
					// runs without this collection's lock held; the transaction is committed only
					// after that handler returns, and only when the undo policy produced one.
					l.Dispose();
					Owner.OnAlarmConditionTypeChanged(null, item, CollectionChangeAction.Add);
					if (t != null)
						t.Commit();
				}
			}
		}

		protected override void SetItem(int index, AlarmConditionType item)
		{
			using (Lock l = new Lock(Synchronizer))
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);
				Constraints.CheckNameNotExist(item.Name, this, index, "item");

				// The replaced item is captured first so that both the old and new values reach
				// the undo record and the Changed notification.
				AlarmConditionType oldItem = base[index];
				Owner.OnAlarmConditionTypeChanging(item, CollectionChangeAction.Refresh);

				using (Transaction t = CollectionCommand<AlarmConditionType>.CreateTransaction(Owner.UndoPolicy,
					StringUtilities.Format(OMRes.AlarmSubConditionTypeChanged, item.Name), this, index, oldItem, item))
				{
					base.SetItem(index, item);

					l.Dispose();
					Owner.OnAlarmConditionTypeChanged(oldItem, item, CollectionChangeAction.Refresh);
					if (t != null)
						t.Commit();
				}
			}
		}

		protected override void RemoveItem(int index)
		{
			using (Lock l = new Lock(Synchronizer))
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);

				// An out-of-range index returns quietly instead of throwing, but only after the
				// read-only check has passed.
				if (index < 0 || index >= Count)
					return;

				AlarmConditionType item = InnerList[index];
				Owner.OnAlarmConditionTypeChanging(item, CollectionChangeAction.Remove);

				using (Transaction t = CollectionCommand<AlarmConditionType>.CreateTransaction(Owner.UndoPolicy,
					String.Format(CultureInfo.InvariantCulture, OMRes.AlarmSubConditionType_removed, item.Name), this, index, item, CollectionChangeAction.Remove))
				{
					base.RemoveItem(index);

					l.Dispose();
					Owner.OnAlarmConditionTypeChanged(item, null, CollectionChangeAction.Remove);
					if (t != null)
						t.Commit();
				}
			}
		}

		/// <summary>
		/// Takes no lock itself; each RemoveItem call locks on its own.
		/// </summary>
		protected override void ClearItems()
		{
			Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);
			// Each RemoveItem call opens its own transaction inside this sequence, and the
			// sequence is committed only after the list is empty.
			using (TransactionSequence seq = TransactionSequence.Create(Owner.UndoPolicy, OMRes.AlarmSubConditionTypes_cleared))
			{
				int count = InnerList.Count;
				// Removes from the end and re-reads the count after each call; with 3 items it
				// removes indices 2, 1 and then 0.
				while (count > 0)
				{
					this.RemoveItem(count - 1);
					count = InnerList.Count;
				}

				if (seq != null)
					seq.Commit();
			}
		}

		public void MoveUp(int index)
		{
			using (Lock l = new Lock(Synchronizer))
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);

				// Valid indices are 1 through Count-1, since index 0 has nothing above it; with
				// four items, MoveUp(3) swaps positions 2 and 3.
				if (index < 1 || index >= InnerList.Count)
					throw new ArgumentOutOfRangeException("index", OMRes.ArgumentOutOfRange);

				AlarmConditionType item = InnerList[index];
				Owner.OnAlarmConditionTypeChanging(item, CollectionChangeAction.Refresh);

				// The reorder record holds the upper slot of the swapped pair and true for an
				// upward move; its description uses the owner's name, not the item's.
				using (Transaction t =
					ReorderingCollectionCommand.CreateTransaction(
						Owner.UndoPolicy,
						String.Format(CultureInfo.InvariantCulture, OMRes.AlarmSubConditionType_up, Owner.Name),
						this,
						index - 1,
						true))
				{
					AlarmConditionType other = InnerList[index - 1];
					InnerList[index] = other;
					InnerList[(index - 1)] = item;

					l.Dispose();
					// Changed is raised only for the moved item, with no old value, even though
					// its neighbour also shifted.
					Owner.OnAlarmConditionTypeChanged(null, item, CollectionChangeAction.Refresh);

					if (t != null)
						t.Commit();
				}
			}
		}

		public void MoveDown(int index)
		{
			using (Lock l = new Lock(Synchronizer))
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);

				// Valid indices are 0 through Count-2; with four items, MoveDown(2) swaps
				// positions 2 and 3, while MoveDown(3) throws.
				if (index < 0 || index >= InnerList.Count - 1)
					throw new ArgumentOutOfRangeException("index", OMRes.ArgumentOutOfRange);

				AlarmConditionType item = InnerList[index];
				Owner.OnAlarmConditionTypeChanging(item, CollectionChangeAction.Refresh);

				using (Transaction t =
					ReorderingCollectionCommand.CreateTransaction(
						Owner.UndoPolicy,
						String.Format(CultureInfo.InvariantCulture, OMRes.AlarmSubConditionType_down, Owner.Name),
						this,
						index + 1,
						false))
				{
					AlarmConditionType other = InnerList[index + 1];
					InnerList[index] = other;
					InnerList[(index + 1)] = item;

					l.Dispose();
					Owner.OnAlarmConditionTypeChanged(null, item, CollectionChangeAction.Refresh);

					if (t != null)
						t.Commit();
				}
			}
		}

		/// <summary>
		/// Equal means the same count and pairwise-equal items in the same order; only this
		/// collection's lock is held while the other collection is read.
		/// </summary>
		public bool Equals(AlarmConditionTypeCollection other)
		{
			using (Lock l = new Lock(Synchronizer))
			{
				if (this.Count != other.Count)
					return false;

				for (int i = 0; i < this.Count; i++)
				{
					if (!this[i].Equals(other[i]))
						return false;
				}

				return true;
			}
		}

		/// <summary>
		/// Returns the position of the first item with an ordinally equal name, or -1 when no item
		/// matches.
		/// </summary>
		public int IndexByName(string name)
		{
			using (Lock l = new Lock(Synchronizer))
			{
				for (int i = 0; i < InnerList.Count; i++)
				{
					if (InnerList[i].Name.Equals(name))
						return i;
				}
			}

			return -1;
		}

		/// <summary>
		/// Reads without the lock, and an out-of-range index throws from the inner list.
		/// </summary>
		public string NameByIndex(int index)
		{
			return this.InnerList[index].Name;
		}

		/// <summary>
		/// Untyped counterpart of the name indexer with the same lookup; its setter casts the value
		/// to AlarmConditionType and, like the typed one, writes directly to the list.
		/// </summary>
		object INamedItemCollection.this[string name]
		{
			get
			{
				using (Lock l = new Lock(Synchronizer))
				{
					for (int i = 0; i < InnerList.Count; i++)
					{
						if (InnerList[i].Name.Equals(name))
							return InnerList[i];
					}
				}

				return null;
			}
			set
			{
				using (Lock l = new Lock(Synchronizer))
				{
					for (int i = 0; i < InnerList.Count; i++)
					{
						if (InnerList[i].Name.Equals(name))
						{
							InnerList[i] = (AlarmConditionType)value;
							return;
						}
					}
				}
			}
		}

		public void AcceptVisitor(Visitor visitor)
		{
			// The snapshot copy goes to the visitor when it descends to children; otherwise the
			// visitor receives only the owner in a one-element array.
			AlarmConditionType[] col = new AlarmConditionType[InnerList.Count];
			InnerList.CopyTo(col, 0);
			visitor.Visit(this, visitor.IsGoChild() ? col : new object[] { Owner });
		}
	}
}

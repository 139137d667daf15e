/*
 * Keeps the ordered attribute descriptors of a tag descriptor type and routes every edit through
 * the same sequence. Each insert, replace, remove or move takes the synchronizer lock and rejects
 * the edit when this collection or its owner is read-only. It then tells the owner about the
 * coming change and opens an undo transaction for it. After changing the list it releases the lock
 * early, tells the owner the change happened, and commits the transaction if one was created.
 * Clearing bundles the per-item removals into one transaction sequence.
 */
namespace Ralvatix.ObjectModel.AttributeManaging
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

	/// <summary>
	/// Attributes of a tag descriptor type, edited with undo and reported to the type; a tag
	/// descriptor shows its type's attributes through a fixed-size one over the same list.
	/// </summary>
	public sealed class AttributeDescriptorCollection : OwnedCollection<AttributeDescriptor, SingleThreadSynchronizer, TagDescriptorType>, INamedItemCollection, IEquatable<AttributeDescriptorCollection>, IReorderingCollection, IVisitable
	{
		/// <summary>
		/// Set once in the constructor and read only by IsFixedSize; the mutators test IsReadOnly
		/// and the owner instead of this field.
		/// </summary>
		private readonly bool m_isReadOnly;

		public AttributeDescriptorCollection(TagDescriptorType owner, IList<AttributeDescriptor> items, bool isReadOnly)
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
		/// Scans in order and returns the first descriptor whose name matches by string.Equals
		/// (ordinal, case-sensitive), or null when none matches.
		/// </summary>
		public AttributeDescriptor this[string name]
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
		}

		protected override void InsertItem(int index, AttributeDescriptor item)
		{
			using (Lock l = new Lock(Synchronizer))
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);
				// Rejects a name that is already in use, so lookups by name find at most one item.
				Constraints.CheckNameNotExist(item.Name, this, "item");

				Owner.OnAttributeDescriptorsChanging(item, CollectionChangeAction.Add);
				// The undo command needs the real position, so -1 (append) becomes Count.
				int i = index;

				if (i == -1)
					i = InnerList.Count;

				using (Transaction t = CollectionCommand<AttributeDescriptor>.CreateTransaction(Owner.UndoPolicy, StringUtilities.Format(OMRes.AttributeDescriptor_added, item.Name), this, i, item, CollectionChangeAction.Add))
				{
					base.InsertItem(index, item);

					// Releasing the lock before the owner's Changed notification runs that handler
					// outside the lock; the transaction stays open until after it.
					l.Dispose();
					Owner.OnAttributeDescriptorsChanged(null, item, CollectionChangeAction.Add);
					// No transaction means the insert stands without an undo record.
					if (t != null)
						t.Commit();
				}
			}
		}

		protected override void SetItem(int index, AttributeDescriptor item)
		{
			using (Lock l = new Lock(Synchronizer))
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);
				// The name may repeat the item being replaced at this index, but no other item's
				// name.
				Constraints.CheckNameNotExist(item.Name, this, index, "item");

				AttributeDescriptor oldItem = base[index];
				Owner.OnAttributeDescriptorsChanging(item, CollectionChangeAction.Refresh);

				using (Transaction t = CollectionCommand<AttributeDescriptor>.CreateTransaction(Owner.UndoPolicy,
					StringUtilities.Format(OMRes.AttributeDescriptor_changed, item.Name), this, index, oldItem, item))
				{
					base.SetItem(index, item);

					l.Dispose();
					// Passing both the old and new item lets the owner react to the replaced
					// descriptor as well as its successor.
					Owner.OnAttributeDescriptorsChanged(oldItem, item, CollectionChangeAction.Refresh);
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

				// An out-of-range index is silently ignored. The read-only check has already run,
				// but the owner is not notified and no command is created.
				if (index < 0 || index >= Count)
					return;

				AttributeDescriptor item = InnerList[index];
				Owner.OnAttributeDescriptorsChanging(item, CollectionChangeAction.Remove);

				using (Transaction t = CollectionCommand<AttributeDescriptor>.CreateTransaction(Owner.UndoPolicy,
					String.Format(CultureInfo.InvariantCulture, OMRes.AttributeDescriptor_removed, item.Name), this, index, item, CollectionChangeAction.Remove))
				{
					base.RemoveItem(index);

					l.Dispose();
					Owner.OnAttributeDescriptorsChanged(item, null, CollectionChangeAction.Remove);
					if (t != null)
						t.Commit();
				}
			}
		}

		protected override void ClearItems()
		{
			// Takes no lock itself; each RemoveItem call locks on its own.
			Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);
			using (TransactionSequence seq = TransactionSequence.Create(Owner.UndoPolicy, OMRes.AttributeDescriptors_cleared))
			{
				int count = InnerList.Count;
				// Removes from the end and rereads Count after each removal. With three items,
				// indexes 2, 1 and 0 are removed, and each recorded command names the then-last
				// position.
				while (count > 0)
				{
					this.RemoveItem(count - 1);
					count = InnerList.Count;
				}

				// Committing the sequence makes the removals undo as one step under the cleared
				// label.
				if (seq != null)
					seq.Commit();
			}
		}

		public void MoveUp(int index)
		{
			using (Lock l = new Lock(Synchronizer))
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);

				// Valid indexes run from 1 to Count-1. With three items only 1 and 2 can move up,
				// because index 0 has nothing above it.
				if (index < 1 || index >= InnerList.Count)
					throw new ArgumentOutOfRangeException("index", OMRes.ArgumentOutOfRange);

				AttributeDescriptor item = InnerList[index];
				Owner.OnAttributeDescriptorsChanging(item, CollectionChangeAction.Refresh);

				// The command is given index-1, the slot the item moves into, with true marking an
				// upward move.
				using (Transaction t =
					ReorderingCollectionCommand.CreateTransaction(
						Owner.UndoPolicy,
						String.Format(CultureInfo.InvariantCulture, OMRes.AttributeDescriptor_up, item.Name),
						this,
						index - 1,
						true))
				{
					AttributeDescriptor other = InnerList[index - 1];
					// Swaps directly on InnerList, so SetItem is bypassed and no name check or
					// per-item command is made.
					InnerList[index] = other;
					InnerList[(index - 1)] = item;

					l.Dispose();
					Owner.OnAttributeDescriptorsChanged(null, item, CollectionChangeAction.Refresh);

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

				// Valid indexes run from 0 to Count-2. With three items only 0 and 1 can move
				// down.
				if (index < 0 || index >= InnerList.Count - 1)
					throw new ArgumentOutOfRangeException("index", OMRes.ArgumentOutOfRange);

				AttributeDescriptor item = InnerList[index];
				Owner.OnAttributeDescriptorsChanging(item, CollectionChangeAction.Refresh);

				using (Transaction t =
					ReorderingCollectionCommand.CreateTransaction(
						Owner.UndoPolicy,
						String.Format(CultureInfo.InvariantCulture, OMRes.AttributeDescriptor_down, item.Name),
						this,
						index + 1,
						false))
				{
					AttributeDescriptor other = InnerList[index + 1];
					InnerList[index] = other;
					InnerList[(index + 1)] = item;

					l.Dispose();
					Owner.OnAttributeDescriptorsChanged(null, item, CollectionChangeAction.Refresh);

					if (t != null)
						t.Commit();
				}
			}
		}

		/// <summary>
		/// Compares item by item in order, so the same descriptors in another order are unequal;
		/// only this collection's lock is held.
		/// </summary>
		public bool Equals(AttributeDescriptorCollection other)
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
		/// Returns the position of the first ordinal name match, or -1 when no descriptor has that
		/// name.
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

		public string NameByIndex(int index)
		{
			// Reads the list without taking the lock.
			return this.InnerList[index].Name;
		}

		object INamedItemCollection.this[string name]
		{
			get
			{
				return this[name];
			}
			set
			{
				// Items are added only through the typed collection methods, never by name through
				// this interface.
				throw new NotSupportedException(OMRes.Not_supported);
			}
		}

		public void AcceptVisitor(Visitor visitor)
		{
			// Copies the items into an array, and the visitor gets that array when IsGoChild is
			// true. Otherwise it gets the owner in a one-element array.
			AttributeDescriptor[] col = new AttributeDescriptor[InnerList.Count];
			InnerList.CopyTo(col, 0);
			visitor.Visit(this, visitor.IsGoChild() ? col : new object[] { Owner });
		}
	}
}

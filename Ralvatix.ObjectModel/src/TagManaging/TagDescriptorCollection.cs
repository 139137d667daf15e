using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UndoServices;
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.TagManaging
{
	/// <summary>
	/// Represents the collection of TagDescriptor objects.
	/// </summary>
	public sealed class TagDescriptorCollection :
		OwnedCollection<TagDescriptor, SingleThreadSynchronizer, TagManager>, INamedItemCollection, IReorderingCollection
	{
		/// <summary>
		/// Initializes a new instance of the TagDescriptorCollection class.
		/// </summary>
		/// <param name="owner">The TagManager, which will be the owner for this collection.</param>
		/// <param name="items">Items to initialize internal list.</param>
		public TagDescriptorCollection(TagManager owner, IList<TagDescriptor> items)
			: base(owner, items)
		{
		}

		/// <summary>
		/// Add range of items.
		/// </summary>
		/// <typeparam name="T">Element type.</typeparam>
		/// <param name="tags">Tags list.</param>
		/// <param name="isCreateUniqueName">Is create unique name for tags.</param>
		public void AddRange<T>(IList<T> tags, bool isCreateUniqueName) where T : TagDescriptor
		{
			this.AddRange(tags, isCreateUniqueName, null, null);
		}

		/// <summary>
		/// Add range of items.
		/// </summary>
		/// <typeparam name="T">Element type.</typeparam>
		/// <param name="tags">Tags list.</param>
		/// <param name="isCreateUniqueName">Is create unique name for tags.</param>
		/// <param name="stepNamePrefixes">Step name prefixes.</param>
		public void AddRange<T>(IList<T> tags, bool isCreateUniqueName, List<string> stepNamePrefixes)
			where T : TagDescriptor
		{
			this.AddRange(tags, isCreateUniqueName, null, null, stepNamePrefixes);
		}

		/// <summary>
		/// Add range of items.
		/// </summary>
		/// <typeparam name="T">Element type.</typeparam>
		/// <param name="tags">Tags list.</param>
		/// <param name="isCreateUniqueName">Is create unique name for tags.</param>
		/// <param name="attributeName">Attribute name.</param>
		/// <param name="valuesToSet">Values to set.</param>
		public void AddRange<T>(IList<T> tags, bool isCreateUniqueName, string attributeName, IList<AttributeValue> valuesToSet)
			where T : TagDescriptor
		{
			this.AddRange(tags, isCreateUniqueName, attributeName, valuesToSet, null);
		}

		/// <summary>
		/// Add range of items.
		/// </summary>
		/// <typeparam name="T">Element type.</typeparam>
		/// <param name="tags">Tags list.</param>
		/// <param name="isCreateUniqueName">Is create unique name for tags.</param>
		/// <param name="attributeName">Attribute name.</param>
		/// <param name="valuesToSet">Values to set.</param>
		/// <param name="stepNamePrefixes">Step name prefixes.</param>
		public void AddRange<T>(IList<T> tags, bool isCreateUniqueName, string attributeName, IList<AttributeValue> valuesToSet, List<string> stepNamePrefixes)
			where T : TagDescriptor
		{
			// Checks read-only on both the collection and the owning TagManager before locking, so
			// a rejected call never takes the lock or changes anything.
			Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);
			using (new Lock(this.Synchronizer))
			{
				// Names are validated or made unique in a separate first pass, so a duplicate
				// found when uniqueness is not requested throws before any tag is inserted.
				Dictionary<string, string> usedNames = new Dictionary<string, string>();
				foreach (TagDescriptor tag in this.InnerList)
				{
					usedNames[tag.Name] = tag.Name;
				}

				foreach (T tag in tags)
				{
					if (isCreateUniqueName)
					{
						if (usedNames.ContainsKey(tag.Name))
						{
							// Renames the incoming tag in place. The caller's object changes even
							// if the later insert loop is cancelled before reaching it.
							tag.Name = ArrayUtilities.CreateUniqueName(usedNames, tag.Name);
						}
					}
					else
					{
						Constraints.CheckNameNotExist(tag.Name, usedNames, "item");
					}
					// The chosen name is recorded so that later tags in the same batch also avoid
					// it. Two incoming tags both named "A" get "A" and a generated unique name.
					usedNames[tag.Name] = tag.Name;
				}

				// Inserts tags one by one, each as its own undo transaction, rather than going
				// through InsertItem. This skips its per-item name and owner checks, which the
				// first pass replaces for names only.
				foreach (T tag in tags)
				{
					if (LongProcessUIStateRegistrator.IsCancelled)
					{
						// On cancellation, tags already inserted stay in the collection and
						// OnTagDescriptorsAdded is never raised for the batch.
						return;
					}

					string stepName = tag.Name;
					if (stepNamePrefixes != null)
						stepName = string.Format("{0} {1}", stepNamePrefixes[0], tag.Name);

					LongProcessUI.DoStep(stepName);
					Owner.OnTagDescriptorsChanging(tag, CollectionChangeAction.Add);
					// The recorded index is the current count because InsertItem with -1 appends.
					// Undo needs the final position, not -1.
					using (Transaction transaction = CollectionCommand<TagDescriptor>.CreateTransaction(
						Owner.UndoPolicy, string.Format(CultureInfo.InvariantCulture, Strings.TagDescriptor_added, tag.Name), this, InnerList.Count, tag, CollectionChangeAction.Add))
					{
						base.InsertItem(-1, tag);
						// The extra false argument makes this notification differ from the
						// single-insert path. The batch-level work is then raised once by
						// OnTagDescriptorsAdded after the loop.
						Owner.OnTagDescriptorsChanged(tag, CollectionChangeAction.Add, false);
						if (transaction != null)
						{
							transaction.Commit();
						}
					}
				}

				// The batch notification receives the full input list, including any tags renamed
				// by the first pass.
				if (stepNamePrefixes != null && stepNamePrefixes.Count > 1)
					Owner.OnTagDescriptorsAdded(tags, attributeName, valuesToSet, stepNamePrefixes[1]);
				else
					Owner.OnTagDescriptorsAdded(tags, attributeName, valuesToSet);
			}
	
		}

		/// <summary>
		/// Overridden. Inserts the element into the System.Collections.CollectionBase.InnerList at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index at which value should be inserted.</param>
		/// <param name="item">The System.Object to insert. The value can be null.</param>
		protected override void InsertItem(int index, TagDescriptor item)
		{
			Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);
			CollectionConstraints.ValidateInsert(InnerList, index, item);
			// Names must be unique within the collection. An item that already has an owner is
			// refused, so a tag can belong to only one collection.
			Constraints.CheckNameNotExist(item.Name, this, "item");
			if (item.Owner != null)
			{
				throw new ArgumentReusingException("item", Strings.ArgumentReusing);
			}

			int tagIndex = index;
			// if index is -1 we should send event with this index
			if (tagIndex == -1)
			{
				tagIndex = InnerList.Count;
			}

			Owner.OnTagDescriptorsChanging(item, CollectionChangeAction.Add);
			using (Transaction transaction = CollectionCommand<TagDescriptor>.CreateTransaction(
					   Owner.UndoPolicy, string.Format(CultureInfo.InvariantCulture, Strings.TagDescriptor_added, item.Name), this, tagIndex, item, CollectionChangeAction.Add))
			{
				base.InsertItem(index, item);
				Owner.OnTagDescriptorsChanged(item, CollectionChangeAction.Add);
				if (transaction != null)
				{
					transaction.Commit();
				}
			}
		}

		/// <summary>
		/// Overridden. Replaces the element at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the element to replace.</param>
		/// <param name="item">The new value for the element at the specified index. The value can be null.</param>
		protected override void SetItem(int index, TagDescriptor item)
		{
			// Replacing in place is refused. Changes must go through insert and remove so that
			// each one gets its own notification and undo record.
			throw new NotSupportedException(Strings.Not_supported);
		}

		/// <summary>
		/// Overridden. Removes the element at the specified index of the System.Collections.CollectionBase instance.
		/// </summary>
		/// <param name="index">The zero-based index of the element to remove.</param>
		protected override void RemoveItem(int index)
		{
			Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);
			// An out-of-range index is ignored silently instead of throwing.
			if (index < 0 || index >= this.Count)
			{
				return;
			}

			TagDescriptor item = InnerList[index];
			Owner.OnTagDescriptorsChanging(item, CollectionChangeAction.Remove);
			using (Transaction transaction = CollectionCommand<TagDescriptor>.CreateTransaction(
					   Owner.UndoPolicy, string.Format(CultureInfo.InvariantCulture, Strings.TagDescriptor_removed, item.Name), this, index, item, CollectionChangeAction.Remove))
			{
				base.RemoveItem(index);
				Owner.OnTagDescriptorsChanged(item, CollectionChangeAction.Remove);
				if (transaction != null)
				{
					transaction.Commit();
				}
			}
		}

		/// <summary>
		/// Overridden. Removes all elements of the collection.
		/// </summary>
		protected override void ClearItems()
		{
			Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);
			// Groups every per-item removal into one undoable step, so a single undo brings back
			// the whole list.
			using (TransactionSequence transactionSequence = TransactionSequence.Create(
					   Owner.UndoPolicy, Strings.TagDescriptor_cleared))
			{
				// Removes from the end each time and rereads Count after every removal. This keeps
				// indexes valid while the list shrinks, and an empty list runs no iterations.
				for (int idx = InnerList.Count; idx > 0; idx = InnerList.Count)
				{
					this.RemoveItem(idx - 1);
				}
				if (transactionSequence != null)
				{
					transactionSequence.Commit();
				}
			}
		}

		/// <summary>
		/// Returns index of found element with specified name.
		/// </summary>
		/// <param name="name">Name to find.</param>
		/// <returns>Index of found element with required name.</returns>
		public int IndexByName(string name)
		{
			using (new Lock(this.Synchronizer))
			{
				for (int idx = 0; idx < this.InnerList.Count; idx++)
				{
					// Name matching is ordinal and case-sensitive, and the first match wins. A
					// null name returns -1 rather than throwing.
					if (this.InnerList[idx].Name.Equals(name))
					{
						return idx;
					}
				}
			}

			return -1;
		}

		/// <summary>
		/// Returns name of element at specified index.
		/// </summary>
		/// <param name="index">Index of element.</param>
		/// <returns>Name of element at specified index.</returns>
		public string NameByIndex(int index)
		{
			// Takes no lock, and an out-of-range index throws from the inner list.
			return InnerList[index].Name;
		}

		/// <summary>
		/// Gets element with specified name.
		/// </summary>
		/// <param name="name">Name of element.</param>
		/// <returns>Required element or null if element is not exist.</returns>
		public TagDescriptor this[string name]
		{
			get
			{
				using (new Lock(this.Synchronizer))
				{
					for (int idx = 0; idx < this.InnerList.Count; idx++)
					{
						if (this.InnerList[idx].Name.Equals(name))
						{
							return this.InnerList[idx];
						}
					}
				}

				return null;
			}
		}

		/// <summary>
		/// The non-generic indexer repeats the typed lookup. Setting through it is not supported.
		/// </summary>
		object INamedItemCollection.this[string name]
		{
			get
			{
				using (new Lock(this.Synchronizer))
				{
					for (int idx = 0; idx < this.InnerList.Count; idx++)
					{
						if (this.InnerList[idx].Name.Equals(name))
						{
							return this.InnerList[idx];
						}
					}
				}

				return null;
			}
			set
			{
				throw new NotSupportedException(Strings.Not_supported);
			}
		}

		#region IReorderingCollection Members
		/// <summary>
		/// Overriden. Up object in the collection.
		/// </summary>
		/// <param name="index">Index.</param>
		public void MoveUp(int index)
		{
			using (Lock syncLock = new Lock(this.Synchronizer))
			{
				Ralvatix.Tools.Utilities.Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);
				// Index 0 cannot move up, so the valid range is 1 to Count-1.
				if (index < 1 || index >= InnerList.Count)
				{
					throw new ArgumentOutOfRangeException("index", Strings.ArgumentOutOfRange);
				}

				TagDescriptor tagDescriptor = InnerList[index];

				Owner.OnTagDescriptorsChanging(tagDescriptor, CollectionChangeAction.Refresh);
				// The command records the destination index (index-1) and the direction, which
				// undo uses to swap the items back.
				using (Transaction transaction = ReorderingCollectionCommand.CreateTransaction(
						   Owner.UndoPolicy, string.Format(CultureInfo.InvariantCulture, Strings.TagDescriptor_up, tagDescriptor.Name), this, index - 1, true))
				{
					TagDescriptor tempTagDescriptor = InnerList[index - 1];
					InnerList[index] = tempTagDescriptor;
					InnerList[index - 1] = tagDescriptor;
					// Releases the lock before raising the changed event, so handlers run
					// unlocked. The using block then disposes the lock a second time.
					syncLock.Dispose();

					Owner.OnTagDescriptorsChanged(tagDescriptor, CollectionChangeAction.Refresh);
					if (transaction != null)
					{
						transaction.Commit();
					}
				}
			}
		}

		/// <summary>
		/// Overriden. Down object in the collection.
		/// </summary>
		/// <param name="index">Index.</param>
		public void MoveDown(int index)
		{
			using (Lock syncLock = new Lock(this.Synchronizer))
			{
				Ralvatix.Tools.Utilities.Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);
				// The last item cannot move down, so the valid range is 0 to Count-2.
				if (index < 0 || index >= InnerList.Count - 1)
				{
					throw new ArgumentOutOfRangeException("index", Strings.ArgumentOutOfRange);
				}

				TagDescriptor tagDescriptor = InnerList[index];

				Owner.OnTagDescriptorsChanging(tagDescriptor, CollectionChangeAction.Refresh);
				using (Transaction transaction = ReorderingCollectionCommand.CreateTransaction(
						   Owner.UndoPolicy, string.Format(CultureInfo.InvariantCulture, Strings.TagDescriptor_down, tagDescriptor.Name), this, index + 1, false))
				{
					TagDescriptor tempTagDescriptor = InnerList[index + 1];
					InnerList[index] = tempTagDescriptor;
					InnerList[index + 1] = tagDescriptor;
					// Releases the lock before the changed notification, the same as in MoveUp.
					syncLock.Dispose();

					Owner.OnTagDescriptorsChanged(tagDescriptor, CollectionChangeAction.Refresh);
					if (transaction != null)
					{
						transaction.Commit();
					}
				}
			}
		}
		#endregion
	}
}

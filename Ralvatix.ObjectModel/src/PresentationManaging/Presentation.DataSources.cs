/*
 * Keeps a presentation's ordered list of data source descriptors and keeps each descriptor's Owner
 * in step with its membership. Insert and remove run under the collection's lock and refuse to act
 * when the collection or its owning presentation is read-only. They tell the presentation before
 * and after each change, record an undo transaction according to the presentation's undo policy,
 * and set IsDirty. Clearing removes the items one at a time from the end, grouped under a single
 * transaction sequence. The name and Guid lookups scan the inner list from the start and return
 * the first match.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.UndoServices;
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.PresentationManaging
{
	public sealed class PresentationDataSourcesCollection : OwnedCollection<DataSourceDescriptor, SingleThreadSynchronizer, Presentation>, IDataSourceDescriptorsCollection, IReorderingCollection, INamedItemCollection, IDirtyState
	{
		/// <summary>
		/// Items passed in are adopted directly: Owner is set and OnAdded runs for each one, with
		/// no reuse check, no change notifications, no undo record and no dirty flag.
		/// </summary>
		public PresentationDataSourcesCollection(Presentation owner, IList<DataSourceDescriptor> items) :
			base(owner, items)
		{
			foreach (DataSourceDescriptor item in items)
			{
				item.Owner = owner;
				item.OnAdded();
			}
		}

		public override bool IsReadOnly
		{
			// The collection counts as read-only when either the base collection or the owning
			// presentation is.
			get { return base.IsReadOnly || Owner.IsReadOnly; }
		}

		public bool Contains(string name)
		{
			List<DataSourceDescriptor> innerList = new List<DataSourceDescriptor>(InnerList);
			return innerList.Exists(delegate(DataSourceDescriptor item)
			{
				return item.Name == name;
			});
		}

		public string CreateNewName(string baseName)
		{
			return ArrayUtilities.CreateUniqueName(new List<DataSourceDescriptor>(InnerList).ConvertAll(delegate(DataSourceDescriptor item) { return item.Name; }), baseName);
		}

		protected override void InsertItem(int index, DataSourceDescriptor item)
		{
			using (new Lock(Synchronizer))
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly);
				CollectionConstraints.ValidateInsert(InnerList, index, item);

				// A descriptor that already has an owner is rejected, so one descriptor sits in at
				// most one presentation at a time.
				if (item.Owner != null)
				{
					throw new ArgumentReusingException("item", Strings.PresentationDataSourceReusing);
				}

				// An index of -1 means append, so with 3 items it inserts at position 3.
				int insertAt = index == -1 ? InnerList.Count : index;

				// The Changing notification goes out before the undo transaction opens and before
				// the list changes.
				Owner.OnDataSourcesChanging(item, System.ComponentModel.CollectionChangeAction.Add);
				using (Transaction transaction = CollectionCommand<DataSourceDescriptor>.CreateTransaction(UndoPolicy, StringUtilities.Format(Strings.PresentationDataSourceAdded, item.Name, Owner.Name), this, insertAt, item, CollectionChangeAction.Add))
				{
					base.InsertItem(insertAt, item);
					item.Owner = Owner;
					item.OnAdded();
					Owner.OnDataSourcesChanged(item, System.ComponentModel.CollectionChangeAction.Add);
					// The transaction can be null, so the insert is still applied but nothing is
					// committed for undo.
					if (transaction != null)
					{
						transaction.Commit();
					}
					IsDirty = true;
				}
			}
		}

		protected override void SetItem(int index, DataSourceDescriptor item)
		{
			// Replacing an item in place is refused, so every change has to go through insert or
			// remove.
			throw new NotSupportedException(Strings.NotSupported);
		}

		protected override void RemoveItem(int index)
		{
			using (new Lock(Synchronizer))
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly);
				// An out-of-range index, including one equal to Count, returns quietly instead of
				// throwing.
				if (index < 0 || index >= Count)
				{
					return;
				}
				DataSourceDescriptor item = InnerList[index];
				Owner.OnDataSourcesChanging(item, System.ComponentModel.CollectionChangeAction.Remove);
				using (Transaction transaction = CollectionCommand<DataSourceDescriptor>.CreateTransaction(UndoPolicy, string.Format(CultureInfo.InvariantCulture, Strings.PresentationDataSourceRemoved, item.Name, Owner.Name), this, index, item, CollectionChangeAction.Remove))
				{
					base.RemoveItem(index);
					// OnRemoved runs while Owner is still set, and only then is Owner cleared,
					// which lets the descriptor be inserted again later.
					item.OnRemoved();
					item.Owner = null;
					Owner.OnDataSourcesChanged(item, System.ComponentModel.CollectionChangeAction.Remove);
					if (transaction != null)
					{
						transaction.Commit();
					}
					IsDirty = true;
				}
			}
		}

		protected override void ClearItems()
		{
			using (new Lock(Synchronizer))
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly);
				using (TransactionSequence transaction = TransactionSequence.Create(UndoPolicy, string.Format(Strings.PresentationDataSourceCleared, Owner.Name)))
				{
					// Count is read again on each pass and the last item is removed. With 3 items
					// this removes indices 2, 1 and 0, and each removal opens its own transaction
					// inside the sequence.
					for (int i = InnerList.Count; i > 0; i = InnerList.Count)
					{
						RemoveItem(i - 1);
					}
					if (transaction != null)
					{
						transaction.Commit();
					}
				}
			}
		}

		public void MoveUp(int index)
		{
			using (new Lock(Synchronizer))
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly);
				// Passing true moves the item up and false moves it down. The helper works on
				// InnerList directly and is given the presentation's Changing and Changed
				// callbacks; IsDirty is not set here.
				ArrayUtilities.Move(InnerList, index, true, UndoPolicy, this, Owner.OnDataSourcesChanging, Owner.OnDataSourcesChanged);
			}
		}

		public void MoveDown(int index)
		{
			using (new Lock(Synchronizer))
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly);
				ArrayUtilities.Move(InnerList, index, false, UndoPolicy, this, Owner.OnDataSourcesChanging, Owner.OnDataSourcesChanged);
			}
		}

		private UndoPolicy UndoPolicy
		{
			get
			{
				Presentation owner = Owner;
				// With no owner, undo is disabled.
				return owner == null ? UndoPolicy.Disabled : owner.UndoPolicy;
			}
		}

		public int IndexByName(string name)
		{
			using (new Lock(Synchronizer))
			{
				for (Int32 i = 0; i < InnerList.Count; i++)
				{
					// Names are compared with ordinal string Equals, and -1 is returned when no
					// name matches.
					if (InnerList[i].Name.Equals(name))
					{
						return i;
					}
				}
			}
			return -1;
		}

		public string NameByIndex(int index)
		{
			using (new Lock(Synchronizer))
			{
				// No range check is made here, so a bad index fails in the inner list's indexer.
				return InnerList[index].Name;
			}
		}

		public object this[string name]
		{
			get
			{
				using (new Lock(Synchronizer))
				{
					// Returns null when no name matches and the first item when names repeat; the
					// setter always throws.
					return InnerList.FirstOrDefault(item => item.Name == name);
				}
			}
			set { throw new NotSupportedException(Resources.Strings.Not_supported); }
		}

		public DataSourceDescriptor this[Guid id]
		{
			get
			{
				using (new Lock(Synchronizer))
				{
					// Returns null when no descriptor has this Id.
					return InnerList.FirstOrDefault(item => item.Id == id);
				}
			}
		}

		/// <summary>
		/// Insert and remove set this flag; nothing in this class clears it.
		/// </summary>
		public bool IsDirty { get; set; }
	}
}

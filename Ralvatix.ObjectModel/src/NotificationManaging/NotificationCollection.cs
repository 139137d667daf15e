using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Security.Permissions;
using Ralvatix.ObjectModel.NotificationManaging.NotificationSound;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.NotificationManaging
{
	/// <summary>
	/// Collection of <see cref="INotification"/>.
	/// </summary>
	public sealed class NotificationCollection : OwnedCollection<INotification, SingleThreadSynchronizer,
		NotificationManager>, INamedItemCollection, IReorderingCollection
	{
		#region Construction

		/// <summary>
		/// Initializes a new instance of the <see cref="NotificationCollection"/> class, which belongs
		/// to the specified owner.
		/// </summary>
		/// <param name="owner">The owner.</param>
		/// <param name="items">The items.</param>
		public NotificationCollection(NotificationManager owner, IList<INotification> items)
			: base(owner, items)
		{
		}

		#endregion

		#region Collection<INotification, SingleThreadSynchronizer> overrides

		/// <summary>
		/// Calls base class implementation, raises the start and complete collection edit events.
		/// </summary>
		/// <param name="index">The zero-based index at which item should be inserted.</param>
		/// <param name="item">The object to insert. </param>
		/// <exception cref="T:System.ArgumentNullException">
		/// item parameter is a null reference.
		/// </exception>
		/// <exception cref="T:System.ArgumentOutOfRangeException">
		/// index is less than zero.
		/// -or-
		/// index is greater than <see cref="P:System.Collections.Generic.List`1.Count"/>.
		/// </exception>
		protected override void InsertItem(int index, INotification item)
		{
			// Both this collection and the owning manager must be writable; either one being
			// read-only blocks the insert before anything is validated or recorded.
			Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);

			CollectionConstraints.ValidateInsert(InnerList, index, item);

			// Names are unique within the collection, so a duplicate name is rejected here, before
			// the owner or the undo history are touched.
			Constraints.CheckNameNotExist(item.Name, this, "item");

			// A notification already attached to an owner cannot be shared; it must be removed
			// from its current collection or cloned first.
			if (item.Owner != null)
				throw new ArgumentReusingException("item", Resources.Strings.ArgumentReusing);

			// An index of -1 means append, so the undo command is given the real position it will
			// occupy, InnerList.Count, e.g. 3 for a list of three items.
			int storedIndex = index;
			if (storedIndex == -1)
				storedIndex = InnerList.Count;

			// Raised before the transaction opens so the owner can still veto the change, for
			// example for library items, with nothing yet recorded for undo.
			Owner.OnNotificationsChanging(item, CollectionChangeAction.Add);

			using (var transaction = CollectionCommand<INotification>.CreateTransaction(Owner.UndoPolicy,
				String.Format(CultureInfo.InvariantCulture, Resources.Strings.Notification_added,
				item.Name), this, storedIndex, item, CollectionChangeAction.Add))
			{
				base.InsertItem(index, item);

				// The owner registers the item as a child and marks itself dirty inside the
				// transaction, so that work is undone together with the insert.
				Owner.OnNotificationsChanged(item, CollectionChangeAction.Add);

				// The transaction is null when the undo policy records nothing; the change still
				// happens, it just cannot be undone.
				if (transaction != null)
					transaction.Commit();
			}
		}

		/// <summary>
		/// Always throws <see cref="NotSupportedException"/>.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="item">The item.</param>
		/// <exception cref="NotSupportedException">Always generated.</exception>
		protected override void SetItem(int index, INotification item)
		{
			// Replacing an item in place would skip the name check and the add/remove
			// notifications, so only insert and remove are allowed.
			throw new NotSupportedException(Resources.Strings.Not_supported);
		}

		/// <summary>
		/// Calls base class implementation, raises the start and complete collection edit events.
		/// </summary>
		/// <param name="index">The zero-based index of element to be removed. </param>
		/// <exception cref="T:System.ArgumentOutOfRangeException">
		/// index is less than zero.
		/// -or-
		/// index is equal to or greater than <see cref="P:System.Collections.Generic.List`1.Count"/>.
		/// </exception>
		protected override void RemoveItem(int index)
		{
			Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);

			// Out-of-range indexes are ignored silently instead of throwing.
			if (index < 0 || index >= Count)
				return;

			INotification item = InnerList[index];

			// The owner can veto the removal here, before the transaction is created.
			Owner.OnNotificationsChanging(item, CollectionChangeAction.Remove);

			using (var transaction = CollectionCommand<INotification>.CreateTransaction(Owner.UndoPolicy,
				String.Format(CultureInfo.InvariantCulture, Resources.Strings.Notification_removed,
				item.Name), this, index, item, CollectionChangeAction.Remove))
			{
				base.RemoveItem(index);

				Owner.OnNotificationsChanged(item, CollectionChangeAction.Remove);

				if (transaction != null)
					transaction.Commit();
			}
		}

		/// <summary>
		/// Calls base class implementation, raises the start and complete collection edit events.
		/// </summary>
		protected override void ClearItems()
		{
			Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);

			using (TransactionSequence transactionSequence = TransactionSequence.Create(Owner.UndoPolicy,
				Resources.Strings.Notification_cleared))
			{
				// Count is read again after each removal and items are removed from the end, so
				// each RemoveItem call records its own undo step inside one sequence. Undoing the
				// clear restores them in order.
				for (int index = InnerList.Count; index > 0; index = InnerList.Count)
				{
					RemoveItem(index - 1);
				}

				if (transactionSequence != null)
					transactionSequence.Commit();
			}
		}

		#endregion

		#region Public members

		/// <summary>
		/// Gets the index of the item with the specified name.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <returns>Item index or -1, if item with the specified name not exists.</returns>
		public int IndexByName(string name)
		{
			// Names are compared with ordinal, case-sensitive string equality. A null name returns
			// -1, and a null item name would throw.
			using (new Lock(Synchronizer))
			{
				for (int i = 0, count = InnerList.Count; i < count; i++)
				{
					if (InnerList[i].Name.Equals(name))
						return i;
				}
			}

			return -1;
		}

		/// <summary>
		/// Gets the name by the index.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <returns>The name of item on the given index.</returns>
		public string NameByIndex(int index)
		{
			// No lock is taken and no range check is made; a bad index throws from the inner list.
			return InnerList[index].Name;
		}

		/// <summary>
		/// Gets the <see cref="INotification"/> with the specified name.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <returns></returns>
		public INotification this[string name]
		{
			get
			{
				using (new Lock(Synchronizer))
				{
					// Returns null when no item has the given name.
					return InnerList.FirstOrDefault(notification => notification.Name.Equals(name));
				}
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="INotification"/> with the specified name,
		/// using <see cref="INamedItemCollection"/> interface.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <returns></returns>
		object INamedItemCollection.this[string name]
		{
			get
			{
				using (new Lock(Synchronizer))
				{
					return InnerList.FirstOrDefault(notification => notification.Name.Equals(name));
				}
			}
			set
			{
				// Items can only be replaced by removing and inserting, so assigning by name is
				// rejected.
				throw new NotSupportedException(Resources.Strings.Not_supported);
			}
		}

		/// <summary>
		/// Moves the item up in the list.
		/// </summary>
		/// <param name="index">Index of the item to move.</param>
		public void MoveUp(int index)
		{
			using (var synchronizerLock = new Lock(Synchronizer))
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);

				// Index 0 is already at the top, so the valid range is 1 to Count-1.
				if (index < 1 || index >= InnerList.Count)
					throw new ArgumentOutOfRangeException("index", Resources.Strings.ArgumentOutOfRange);

				INotification notification = InnerList[index];

				// Refresh tells the owner this is a reorder and not an add or remove, so no child
				// is registered or unregistered.
				Owner.OnNotificationsChanging(notification, CollectionChangeAction.Refresh);

				using (
					Transaction transaction = ReorderingCollectionCommand.CreateTransaction(Owner.UndoPolicy,
						String.Format(CultureInfo.InvariantCulture, Resources.Strings.Notification_up,
							notification.Name), this, index - 1, true))
				{
					INotification previous = InnerList[index - 1];
					InnerList[index] = previous;
					InnerList[index - 1] = notification;

					// The lock is released before the change event is raised, so handlers do not
					// run under the synchronizer. The outer using disposes it a second time.
					synchronizerLock.Dispose();

					Owner.OnNotificationsChanged(notification, CollectionChangeAction.Refresh);

					if (transaction != null)
						transaction.Commit();
				}
			}
		}

		/// <summary>
		/// Moves the item down in the list.
		/// </summary>
		/// <param name="index">Index of the item to move.</param>
		public void MoveDown(int index)
		{
			using (var synchronizerLock = new Lock(Synchronizer))
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);

				// The last item cannot move down, so the valid range is 0 to Count-2.
				if (index < 0 || index >= InnerList.Count - 1)
					throw new ArgumentOutOfRangeException("index", Resources.Strings.ArgumentOutOfRange);

				INotification notification = InnerList[index];

				Owner.OnNotificationsChanging(notification, CollectionChangeAction.Refresh);

				using (
					Transaction transaction = ReorderingCollectionCommand.CreateTransaction(Owner.UndoPolicy,
						String.Format(CultureInfo.InvariantCulture, Resources.Strings.Notification_down,
							notification.Name), this, index + 1, false))
				{
					INotification next = InnerList[index + 1];
					InnerList[index] = next;
					InnerList[index + 1] = notification;

					// The lock is released before the change event is raised, so handlers do not
					// run under the synchronizer.
					synchronizerLock.Dispose();

					Owner.OnNotificationsChanged(notification, CollectionChangeAction.Refresh);

					if (transaction != null)
						transaction.Commit();
				}
			}
		}

		#endregion        
	}
}

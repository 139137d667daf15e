/*
 * Holds the SMS recipients of notification settings and records each insert, removal, replacement
 * and clear as a transaction under UndoPolicy.Current, marking the list changed afterwards. Each
 * change is first checked by CollectionConstraints. The base call then runs inside the
 * transaction, which is committed only when one was created.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.NotificationService.Resources;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Sms;

namespace Ralvatix.ObjectModel.NotificationService.Sms
{
	public sealed class SMSNotificationRecipientsCollection : OwnedCollection<ISmsNotificationRecipient, SingleThreadSynchronizer, ISmsNotificationSettings>, ISmsNotificationRecipientsCollection
	{
		#region Construction

		public SMSNotificationRecipientsCollection(ISmsNotificationSettings owner, IList<ISmsNotificationRecipient> items)
			: base(owner, items)
		{
			// Loading the initial items does not count as an unsaved change.
			IsDirty = false;
		}

		#endregion

		#region IDirtyState Members

		public bool IsDirty { get; set; }

		#endregion

		#region Collection Members

		protected override void ClearItems()
		{
			using (TransactionSequence sequence = TransactionSequence.Create(UndoPolicy.Current, Strings.RecipientsClear))
			{
				// Removing from the end one at a time sends each item through RemoveItem, so each
				// removal is recorded inside the clear sequence before base.ClearItems runs on the
				// emptied list.
				while (Count > 0)
				{
					RemoveAt(Count - 1);
				}
				base.ClearItems();

				// When Create returns no sequence, nothing is committed.
				if (sequence != null)
				{
					sequence.Commit();
				}
			}

			IsDirty = true;
		}

		protected override void InsertItem(int index, ISmsNotificationRecipient item)
		{
			CollectionConstraints.ValidateInsert(InnerList, index, item);

			// An index of -1 is recorded as InnerList.Count, the end of the list.
			using (Transaction transaction = CollectionCommand<ISmsNotificationRecipient>.CreateTransaction(
				UndoPolicy.Current,
				StringUtilities.Format(Strings.RecipientAdded, item.Name),
				this,
				index == -1 ? InnerList.Count : index,
				item,
				CollectionChangeAction.Add))
			{
				base.InsertItem(index, item);

				if (transaction != null)
				{
					transaction.Commit();
				}
			}

			IsDirty = true;
		}

		protected override void RemoveItem(int index)
		{
			CollectionConstraints.ValidateRemove(InnerList, index);

			// The item is read before base.RemoveItem, after which this slot would hold the next
			// item or be out of range.
			ISmsNotificationRecipient removed = InnerList[index];

			using (Transaction transaction = CollectionCommand<ISmsNotificationRecipient>.CreateTransaction(
				UndoPolicy.Current,
				StringUtilities.Format(Strings.RecipientRemoved, removed.Name),
				this,
				index,
				removed,
				CollectionChangeAction.Remove))
			{
				base.RemoveItem(index);

				if (transaction != null)
				{
					transaction.Commit();
				}
			}

			IsDirty = true;
		}

		protected override void SetItem(int index, ISmsNotificationRecipient item)
		{
			CollectionConstraints.ValidateSet(InnerList, index, item);

			// The old item InnerList[index] is passed before base.SetItem overwrites it.
			using (Transaction transaction = CollectionSetItemCommand<ISmsNotificationRecipient>.CreateTransaction(
				UndoPolicy.Current,
				Strings.RecipientSet,
				InnerList,
				index,
				item,
				InnerList[index]))
			{
				base.SetItem(index, item);

				if (transaction != null)
				{
					transaction.Commit();
				}
			}

			IsDirty = true;
		}

		#endregion
	}
}

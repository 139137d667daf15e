/*
 * Keeps an ordered, name-keyed list of e-mail notification settings on the shared named-collection
 * base, and supplies the resource texts the base uses to describe its changes. Every item that is
 * inserted or replaced is given the e-mail notification service looked up in ExternalServices, so
 * ExternalServices has to be set before items arrive. Each insert, replace, remove and clear
 * raises CollectionChanged after the base has made the change. MoveUp and MoveDown pass the
 * current handler to ArrayUtilities.Move, together with the undo policy found in ExternalServices.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Email;
using Ralvatix.Tools;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.NotificationService.Email
{
	[Serializable]
	public sealed class EmailNotificationSettingsCollection :
		NamedImmutableItemsCollection<IEmailNotificationSettings>, IEmailNotificationSettingsCollection
	{
        /// <summary>
        /// Looks the item up through the string indexer, using the name stored in DefaultItem.
        /// </summary>
        public IEmailNotificationSettings DefaultSettings
        {
            get { return this[DefaultItem]; }
        }

		/// <summary>
		/// The attribute applies to the compiler-generated delegate field, so subscribers are not
		/// serialized and a deserialized collection starts with no listeners.
		/// </summary>
		[field: NonSerialized]
		public event CollectionChangeEventHandler CollectionChanged;

		protected override string DefaultItemChangedString
		{
			get { return Resources.Strings.DefaultEmailNotificationSettingsChanged; }
		}

		protected override string ItemAddedString
		{
			get { return Resources.Strings.EmailNotificationSettingsAdded; }
		}

		protected override string ItemChangedString
		{
			get { return Resources.Strings.EmailNotificationSettingsChanged; }
		}

		protected override string ItemRemovedString
		{
			get { return Resources.Strings.EmailNotificationSettingsRemoved; }
		}

		protected override string ItemsClearedString
		{
			get { return Resources.Strings.EmailNotificationSettingsCleared; }
		}

		protected override void InsertItem(int index, IEmailNotificationSettings item)
		{
			base.InsertItem(index, item);
            // This runs after base.InsertItem, so the item is already stored. If ExternalServices
            // is null, this line throws with the item left in the list.
            item.NotificationService = (NotificationServiceInterfaces.INotificationService)this.ExternalServices.GetService(typeof(NotificationServiceInterfaces.Email.IEmailNotificationService));
			// With no subscribers the delegate is null, hence the check.
			if (CollectionChanged != null)
			{
				CollectionChanged(this, new CollectionChangeEventArgs(CollectionChangeAction.Add, item));
			}
		}

		protected override void SetItem(int index, IEmailNotificationSettings item)
		{
			base.SetItem(index, item);
            item.NotificationService = (NotificationServiceInterfaces.INotificationService)this.ExternalServices.GetService(typeof(NotificationServiceInterfaces.Email.IEmailNotificationService));
			if (CollectionChanged != null)
			{
				// A replacement is reported as Refresh rather than Add, and carries the new item
				// as the element.
				CollectionChanged(this, new CollectionChangeEventArgs(CollectionChangeAction.Refresh, item));
			}
		}

		protected override void RemoveItem(int index)
		{
			// The item must be captured before removal, because afterwards the same index refers
			// to the next item or lies past the end.
			IEmailNotificationSettings oldItem = Items[index];
			base.RemoveItem(index);
			if (CollectionChanged != null)
			{
				CollectionChanged(this, new CollectionChangeEventArgs(CollectionChangeAction.Remove, oldItem));
			}
		}

		protected override void ClearItems()
		{
			base.ClearItems();
			if (CollectionChanged != null)
			{
				// A clear reports Refresh with a null element, so handlers must accept a null
				// Element.
				CollectionChanged(this, new CollectionChangeEventArgs(CollectionChangeAction.Refresh, null));
			}
		}

		#region IReorderingCollection Members

		public void MoveUp(int index)
		{
			// The delegate value is read at call time, so a handler subscribed during the move is
			// not passed. The undo policy comes from ExternalServices, not from
			// UndoPolicy.Current.
			ArrayUtilities.Move(Items, index, true, TypeUtilities.GetService<UndoPolicy>(ExternalServices), this, CollectionChanged);
		}

		public void MoveDown(int index)
		{
			ArrayUtilities.Move(Items, index, false, TypeUtilities.GetService<UndoPolicy>(ExternalServices), this, CollectionChanged);
		}

		#endregion

        #region IEmailNotificationSettingsCollection Members

        /// <summary>
        /// Explicit implementations give the interface access to the base's ExternalServices and
        /// DefaultItem.
        /// </summary>
        IServiceProvider IEmailNotificationSettingsCollection.ExternalServices
        {
            get { return ExternalServices; }
            set { ExternalServices = value; }
        }

        string IEmailNotificationSettingsCollection.DefaultItem
        {
            get { return DefaultItem; }
            set { DefaultItem = value; }
        }

        #endregion
    }
}

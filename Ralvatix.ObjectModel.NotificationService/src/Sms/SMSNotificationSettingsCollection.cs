/*
 * Holds named SMS notification settings with one marked as default, and wires each added or
 * replaced item to the ISmsNotificationService taken from ExternalServices. Insert, replace,
 * remove and clear each run the base collection first and then raise CollectionChanged, so
 * listeners see the collection already updated. MoveUp and MoveDown reorder the inner list through
 * ArrayUtilities with the undo policy from the same provider, so ExternalServices must be set
 * before items are added, replaced or moved.
 */
namespace Ralvatix.ObjectModel.NotificationService.Sms
{
	#region Using Directives

	using System.ComponentModel;
	using Ralvatix.ObjectModel.NotificationServiceInterfaces;
	using Ralvatix.ObjectModel.NotificationServiceInterfaces.Sms;
	using Ralvatix.Tools;
	using Ralvatix.Tools.Collections;
	using Ralvatix.Tools.UndoServices;
	using Ralvatix.Tools.Utilities;

	#endregion Using Directives

	[System.Serializable]
	public sealed class SMSNotificationSettingsCollection : NamedImmutableItemsCollection<ISmsNotificationSettings>, ISmsNotificationSettingsCollection
	{
		#region Public Fields

		/// <summary>
		/// The field target keeps subscribers out of serialization, so a deserialized collection
		/// starts with no listeners.
		/// </summary>
		[field: System.NonSerialized]
		public event CollectionChangeEventHandler CollectionChanged;

		#endregion Public Fields





		#region Public Properties

		/// <summary>
		/// Looks up the item keyed by DefaultItem through the base indexer.
		/// </summary>
		public ISmsNotificationSettings DefaultSettings
		{
			get { return this[DefaultItem]; }
		}

		#endregion Public Properties





		#region IHasDefaultItem Members

		string ISmsNotificationSettingsCollection.DefaultItem
		{
			get { return DefaultItem; }
			set { DefaultItem = value; }
		}

		#endregion IHasDefaultItem Members





		#region IHasExternalServices Members

		System.IServiceProvider ISmsNotificationSettingsCollection.ExternalServices
		{
			get { return ExternalServices; }
			set { ExternalServices = value; }
		}

		#endregion IHasExternalServices Members





		#region Protected Properties

		/// <summary>
		/// Supplies the base class with the text for each kind of change, taken from the Strings
		/// resources.
		/// </summary>
		protected override string DefaultItemChangedString
		{
			get { return Resources.Strings.DefaultSMSNotificationSettingsChanged; }
		}

		protected override string ItemAddedString
		{
			get { return Resources.Strings.SMSNotificationSettingsAdded; }
		}

		protected override string ItemChangedString
		{
			get { return Resources.Strings.SMSNotificationSettingsChanged; }
		}

		protected override string ItemRemovedString
		{
			get { return Resources.Strings.SMSNotificationSettingsRemoved; }
		}

		protected override string ItemsClearedString
		{
			get { return Resources.Strings.SMSNotificationSettingsCleared; }
		}

		#endregion Protected Properties





		#region Public Methods

		/// <summary>
		/// Passes true here and false in MoveDown; the undo policy is fetched on each call, and the
		/// current CollectionChanged delegate goes along with this as sender.
		/// </summary>
		public void MoveUp(int index)
		{
			ArrayUtilities.Move(Items, index, true, TypeUtilities.GetService<UndoPolicy>(ExternalServices), this, CollectionChanged);
		}

		public void MoveDown(int index)
		{
			ArrayUtilities.Move(Items, index, false, TypeUtilities.GetService<UndoPolicy>(ExternalServices), this, CollectionChanged);
		}

		#endregion Public Methods





		#region Protected Methods

		protected override void InsertItem(int index, ISmsNotificationSettings item)
		{
			base.InsertItem(index, item);
			// Runs after the base insert, so the item is already in the list when it receives the
			// service.
			item.NotificationService = (ISmsNotificationService)ExternalServices.GetService(typeof(ISmsNotificationService));

			// Copying the event to a local keeps a subscriber that detaches after the null check
			// from causing a null call.
			CollectionChangeEventHandler handler = CollectionChanged;
			if (handler != null) handler(this, new CollectionChangeEventArgs(CollectionChangeAction.Add, item));
		}

		protected override void SetItem(int index, ISmsNotificationSettings item)
		{
			base.SetItem(index, item);
			// A replaced item is rewired like an inserted one, but the change is reported as
			// Refresh carrying the new item.
			item.NotificationService = (ISmsNotificationService)ExternalServices.GetService(typeof(ISmsNotificationService));

			CollectionChangeEventHandler handler = CollectionChanged;
			if (handler != null) handler(this, new CollectionChangeEventArgs(CollectionChangeAction.Refresh, item));
		}

		protected override void RemoveItem(int index)
		{
			// Read before the base removal, since afterwards index points at the next item or past
			// the end.
			ISmsNotificationSettings removedItem = Items[index];
			base.RemoveItem(index);

			CollectionChangeEventHandler handler = CollectionChanged;
			if (handler != null) handler(this, new CollectionChangeEventArgs(CollectionChangeAction.Remove, removedItem));
		}

		protected override void ClearItems()
		{
			base.ClearItems();

			CollectionChangeEventHandler handler = CollectionChanged;
			// No single item describes a clear, so Refresh is sent with a null element.
			if (handler != null) handler(this, new CollectionChangeEventArgs(CollectionChangeAction.Refresh, null));
		}

		#endregion Protected Methods
	}
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Ralvatix.ObjectModel.NotificationManaging.NotificationSound;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.NotificationManaging
{
	/// <summary>
	/// Class which allows to manage NotificationInternal items in the application.
	/// </summary>
	[Serializable]
	public class NotificationManager : ProjectItemBoundObject, ICustomSerializable, INotificationManager
	{
		#region Constants

		/// <summary>
		/// Written first by Serialize and checked by the deserializing constructor; raise it when
		/// the stream layout changes.
		/// </summary>
		private const int Version = 1;

		#endregion

		#region Fields

		private CollectionChangeEventHandler m_notificationsChangedEventHandlerStorage;

		private bool m_assigningLibraryPart;

		#endregion

		#region Construction

		/// <summary>
		/// Initializes a new instance of the <see cref="NotificationManager"/> class.
		/// </summary>
		public NotificationManager()
		{
			Notifications = new NotificationCollection(this, new List<INotification>());
		}

		/// <summary>
		/// Helper serialization constructor.
		/// </summary>
		/// <param name="info">The serialization info.</param>
		/// <param name="context">The streaming context.</param>
		protected NotificationManager(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			if (info == null)
				throw new ArgumentNullException("info", Resources.Strings.ArgumentNull);

			// When the key is absent, Notifications stays unassigned and is null for this
			// instance.
			if (SerializationUtilities.IsValueExists("NotificationListTyped", info))
			{
				IList<INotification> alarmListTyped = SerializationUtilities.GetValue<IList<INotification>>(info, "NotificationListTyped");
				Notifications = new NotificationCollection(this, alarmListTyped.OfType<INotification>().ToList());
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="NotificationManager"/> class,
		/// using the specified custom deserializer.
		/// </summary>
		/// <param name="deserializer">The deserializer.</param>
		public NotificationManager(ICustomDeserializer deserializer)
			: base(deserializer)
		{
			int version = deserializer.ReadInt32();
			// The version check must come before the collection is read, because the layout after
			// it depends on the version.
			Constraints.CheckVersion(version, Version);

			var notificationsTyped = new List<Notification>();
			CustomSerializerHelper.ReadCollection(deserializer, notificationsTyped);
			Notifications = new NotificationCollection(this, notificationsTyped.OfType<INotification>().ToList());
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Gets the notifications collection.
		/// </summary>
		[Browsable(false)]
		public NotificationCollection Notifications { get; private set; }

		#endregion

		#region Public events

		/// <summary>
		/// Raised when <see cref="Notifications"/> has been changed.
		/// </summary>
		[Browsable(false)]
		public event CollectionChangeEventHandler NotificationsChanged
		{
			add
			{
				// Locks on this instance so that concurrent subscribe and unsubscribe calls do not
				// lose handlers.
				lock (this)
					m_notificationsChangedEventHandlerStorage += value;
			}
			remove
			{
				lock (this)
					m_notificationsChangedEventHandlerStorage -= value;
			}
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Custom serialization support. This method is like a constructor
		/// and must perform the same actions, but without <code>Owner</code>
		/// assignment. This method always must be defined in derived classes.
		/// </summary>
		/// <param name="deserializer"></param>
		/// <returns></returns>
		public static object Load(ICustomDeserializer deserializer)
		{
			return new NotificationManager(deserializer);
		}

		/// <summary>
		/// Called when the project has been assigned to the notification list.
		/// </summary>
		public virtual void OnProjectAssigned()
		{
		}

		#endregion

		#region Internal methods

		/// <summary>
		/// Clones this instance with custom context.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <returns></returns>
		protected internal virtual NotificationManager CloneWithContext(CloneContext context)
		{
			// The base clone shares the original's collection and subscribers, so both are
			// replaced below.
			var manager = (NotificationManager)base.Clone();
			var notifications = new List<INotification>(Notifications.Count);
			foreach (INotification notificationInternal in Notifications)
			{
				// Every item must be a Notification; any other INotification implementation throws
				// InvalidCastException here.
				notifications.Add((INotification)((Notification)notificationInternal).CloneWithContext(context));
			}

			manager.Notifications = new NotificationCollection(manager, notifications);

			// Subscribers of the original must not receive change events from the clone.
			manager.m_notificationsChangedEventHandlerStorage = null;

			return manager;
		}

		/// <summary>
		/// Converts this item and it's children to library mode.
		/// </summary>
		/// <param name="prototype">The prototype.</param>
		/// <param name="targetProjectItem">Target project item. May be null.</param>
		internal void ConvertToLibraryObject(NotificationManager prototype, IProjectItem targetProjectItem)
		{
			// Items are paired with the prototype by position, so the prototype needs at least as
			// many items, and in the same order.
			for (int i = 0, count = Notifications.Count; i < count; i++)
			{
				((Notification)Notifications[i]).ConvertToLibraryObject((Notification)prototype.Notifications[i], targetProjectItem);
			}
		}

		/// <summary>
		/// Changes the <see cref="IProjectItemBoundObject.IsLibrary"/> property of this item and all item children.
		/// </summary>
		/// <param name="isLibrary">if set to <c>true</c> [is library].</param>
		internal void ChangeIsLibrary(bool isLibrary)
		{
			foreach (var notificationInternal in Notifications)
			{
				((Notification)notificationInternal).ChangeIsLibrary(isLibrary);
			}
		}

		/// <summary>
		/// Uses the specified notification library part to assign it's values to this class instance.
		/// </summary>
		/// <param name="libraryPart">The library part.</param>
		internal void AssignLibraryPart(NotificationManager libraryPart)
		{
			// The read-only check of OnNotificationsChanging is suspended while library items are
			// removed and added here.
			m_assigningLibraryPart = true;
			try
			{
				AssignLibraryItems(libraryPart);
			}
			finally
			{
				m_assigningLibraryPart = false;
			}
		}

		private void AssignLibraryItems(NotificationManager libraryPart)
		{
			bool itemRemoved;
			do
			{
				// The scan restarts after each removal because RemoveAt shifts the indexes and the
				// loop bound was fixed at the start.
				itemRemoved = false;
				for (int i = 0, count = Notifications.Count; i < count; i++)
				{
					var notificationInternal = Notifications[i] as Notification;

					if (notificationInternal == null || !notificationInternal.IsLibrary)
						continue;

					// The child is unregistered here and the removal is made through the public
					// collection.
					Owner.UnregisterChild(notificationInternal, false, true);
					Notifications.RemoveAt(i);
					itemRemoved = true;
					break;
				}
			} while (itemRemoved);

			if (libraryPart != null)
			{
				// Library items whose names already exist locally are skipped, so local
				// notifications override library ones with the same name.
				foreach (Notification libItem in libraryPart.Notifications.Where(
					libItem => !Notifications.Any(thisItem => thisItem.Name.Equals(libItem.Name))))
				{
					bool flagFind = false;
					foreach (INotification thisItem in Notifications)
					{
						if (thisItem.Name.Equals(libItem.Name))
						{
							flagFind = true;
							break;
						}
					}

					if (flagFind) continue;

					// A cloned copy is added so the library part's own instances stay owned by
					// that library.
					Notification newNotificationInternal = libItem.CloneWithContext(CloneContext.AssignLibraryPart);
					Notifications.Add(newNotificationInternal);
				}
			}
		}

		#endregion

		#region Protected methods

		/// <summary>
		/// Called by the <see cref="NotificationCollection"/> when it is about to insert or remove
		/// the item.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <param name="action">The action.</param>
		protected internal virtual void OnNotificationsChanging(INotification item, CollectionChangeAction action)
		{
			// Library notifications are read-only, and this blocks add, remove and reorder alike.
			// Items that are not a Notification throw InvalidCastException.
			if (((Notification)item).IsLibrary && !m_assigningLibraryPart)
				throw new InvalidOperationException(Resources.Strings.Library_read_only);
		}

		/// <summary>
		/// Called by the <see cref="NotificationCollection"/> when it is changed.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <param name="action">The action.</param>
		protected internal virtual void OnNotificationsChanged(INotification item,
			CollectionChangeAction action)
		{
			var owner = (ProjectItemBoundObject)item;

			switch (action)
			{
				case CollectionChangeAction.Add:
					Owner.RegisterChild(owner);
					break;
				case CollectionChangeAction.Remove:
					// Remove unregisters the child; Refresh (reorder) changes no registration.
					if (!m_assigningLibraryPart)
						Owner.UnregisterChild(owner, true);
					break;
			}

			IsDirty = true;

			// The handler is copied to a local first, so an unsubscribe between the null check and
			// the call cannot cause a NullReferenceException.
			CollectionChangeEventHandler storage = m_notificationsChangedEventHandlerStorage;
			if (storage != null)
				storage(this, new CollectionChangeEventArgs(action, item));
		}

		#endregion

		#region Internal methods

		/// <summary>
		/// Important. This method must be called directly after construction in the
		/// <see cref="ProjectItemBoundObject"/> aware editor environment.
		/// </summary>
		internal void Initialize()
		{
			foreach (Notification notificationInternal in Notifications)
			{
				// Collections built by the constructors do not register their items, so this call
				// is what gives pre-existing items to the owner.
				Owner.RegisterChild(notificationInternal);
			}
		}

		#endregion

		#region ISupportServices implementation

		/// <summary>
		/// Tries to get the specified service, returns null if service not found.
		/// </summary>
		/// <param name="serviceType">Type of the service.</param>
		/// <returns></returns>
		public override object GetService(System.Type serviceType)
		{
			if (serviceType == typeof(UndoPolicy))
				return UndoPolicy;

			if (serviceType == typeof(INotificationManager))
				return this;

			return null;
		}

		#endregion

		#region ISerializable implementation

		/// <summary>
		/// Populates a <see cref="T:System.Runtime.Serialization.SerializationInfo"/> with the data needed to serialize the target object.
		/// </summary>
		/// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"/> to populate with data.</param>
		/// <param name="context">The destination (see <see cref="T:System.Runtime.Serialization.StreamingContext"/>) for this serialization.</param>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);

			info.AddValue("NotificationListTyped", Notifications.ToList());
		}

		#endregion

		#region ICloneable implementation

		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
			return CloneWithContext(CloneContext.Empty);
		}

		#endregion

		#region ICustomSerializable Members

		/// <summary>
		/// Uses serilizer to serialize the state of the object.
		/// </summary>
		/// <param name="serializer"></param>
		public virtual void Serialize(ICustomSerializer serializer)
		{
			serializer.Write(Version);
			// Only Notification instances are written, so other INotification implementations are
			// dropped when saving.
			CustomSerializerHelper.WriteCollection(serializer, Notifications.OfType<Notification>().ToList());
		}

		/// <summary>
		/// Always throws <see cref="NotSupportedException"/>; use the deserializing constructor instead.
		/// </summary>
		/// <param name="deserializer">The deserializer.</param>
		public void Deserialize(ICustomDeserializer deserializer)
		{
			throw new NotSupportedException(Resources.Strings.Not_supported);
		}

		#endregion
	}
}

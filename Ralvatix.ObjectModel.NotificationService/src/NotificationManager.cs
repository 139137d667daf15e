using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using Ralvatix.ObjectModel.NotificationServiceInterfaces;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Email;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Sms;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.NotificationService
{
	/// <summary>
	/// Manages the notifications for project.
	/// </summary>
	[Serializable]
	public sealed class NotificationManager : ProjectItemBoundObject, INotificationManager
	{		
		/// <summary>
		/// Stored in the stream and checked on load; raise it when the serialized layout changes.
		/// </summary>
		private const int VERSION = 1;

		/// <summary>
		/// Unique id that identifies <see cref="NotificationManager"/> among services provided by project item.
		/// </summary>
		public static readonly Guid Id = new Guid("A65E17B6-6D2C-4168-9D49-B0B0E366A17F");
        
        /// <summary>
		/// Initializes a new instance of <see cref="NotificationManager"/>.
		/// </summary>
		public NotificationManager()
		{
			// The collection starts empty and is owned by this manager.
			NotificationServices = new NotificationServiceCollection(this, new List<INotificationService>());
		}

		/// <summary>
		/// Initializes a new instance of <see cref="NotificationManager"/> for deserialization.
		/// </summary>
		/// <param name="info">Holds all of the data needed to serialize or deserialize this object.</param>
		/// <param name="context">Describes the source and destination of a given serialized stream, and provides an additional caller-defined context.</param>
		public NotificationManager(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// Throws or rejects when the stored version does not match VERSION, so old or newer
			// files fail early instead of loading partly.
			Constraints.CheckVersion(info.GetInt32("Version"), VERSION);
			// Services are not serialized here; after loading, the collection starts empty just as
			// in the default constructor.
			NotificationServices = new NotificationServiceCollection(this, new List<INotificationService>());
		}
        
        /// <summary>
		/// Implements the <see cref="ISerializable"/> interface and returns the data needed to serialize the <see cref="NotificationManager"/>.
		/// </summary>
		/// <param name="info">A <see cref="SerializationInfo"/> object that contains all of the necessary information to serialize the object.</param>
		/// <param name="context">A <see cref="StreamingContext"/> object that indicates the source or destination of the serialization.</param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);

			// Written after the base data; the deserialization constructor reads it back under the
			// same key.
			info.AddValue("Version", VERSION);
		}
        
        /// <summary>
		/// Notification services available.
		/// </summary>
		[Browsable(false)]
		public INotificationServicesCollection NotificationServices { get; private set; }
        
        /// <summary>
		/// Overrriden. See <see cref="IServiceProvider.GetService"/>.
		/// </summary>
		/// <param name="serviceType">Defines an object that specifies the type of service object to get.</param>
		/// <returns>A service object of type serviceType. -or- null if there is no service object of type serviceType.</returns>
		public override object GetService(Type serviceType)
		{
			// The manager answers for its own interface before asking its services, so no service
			// can shadow it.
			if (serviceType == typeof(INotificationManager))
			{
				return this;
			}
            
			// The first service that returns a non-null object wins, so the order of the
			// collection decides ties; with no services this returns null.
			return NotificationServices.Select(notificationService => notificationService.GetService(serviceType)).FirstOrDefault(service => service != null);
		}
	}
}

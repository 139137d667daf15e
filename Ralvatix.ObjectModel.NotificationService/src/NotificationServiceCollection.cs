using System.Collections.Generic;
using Ralvatix.ObjectModel.NotificationServiceInterfaces;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Synchronization;

namespace Ralvatix.ObjectModel.NotificationService
{
	/// <summary>
	/// Represents a collection of <see cref="INotificationService"/> instances.
	/// </summary>
	public sealed class NotificationServiceCollection : OwnedCollection<INotificationService, SingleThreadSynchronizer, INotificationManager>, INotificationServicesCollection
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="NotificationServiceCollection"/> class that uses default single-threaded synchronization.
		/// </summary>
		/// <param name="owner">The owner of collection.</param>
		/// <param name="items">List of <see cref="INotificationService"/> to create from.</param>
		public NotificationServiceCollection(INotificationManager owner, IList<INotificationService> items)
			: base(owner, items)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="NotificationServiceCollection"/> class that uses the specified synchronizer.
		/// </summary>
		/// <param name="owner">The owner of collection.</param>
		/// <param name="items">List of <see cref="INotificationService"/> to create from.</param>
		/// <param name="synchronizerType">Type of the synchronizer.</param>
		public NotificationServiceCollection(INotificationManager owner, IList<INotificationService> items, SingleThreadSynchronizer synchronizerType)
			: base(owner, items, synchronizerType)
		{
		}
	}
}

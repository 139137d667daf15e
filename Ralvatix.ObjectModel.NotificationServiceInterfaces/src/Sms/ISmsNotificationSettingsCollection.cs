/*
 * SMS settings collection with the same shape as the e-mail settings collection: dirty tracking,
 * name lookup, reordering, a CollectionChanged event, an external service provider and a default
 * entry.
 */
using System;
using System.ComponentModel;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;

namespace Ralvatix.ObjectModel.NotificationServiceInterfaces.Sms
{
	/// <summary>
	/// Represents a collection of SMS notifications service settings.
	/// </summary>
    public interface ISmsNotificationSettingsCollection : IDirtyList<ISmsNotificationSettings>, INamedItemCollection, IReorderingCollection
	{
		event CollectionChangeEventHandler CollectionChanged;

        IServiceProvider ExternalServices { get; set; }

        string DefaultItem { get; set; }
        ISmsNotificationSettings DefaultSettings { get; }
    }
}

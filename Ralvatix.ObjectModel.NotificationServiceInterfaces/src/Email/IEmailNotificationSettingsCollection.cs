/*
 * Settings collection that combines dirty tracking, name lookup and reordering with a change
 * event, an external service provider and a default entry.
 */
using System;
using System.ComponentModel;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;

namespace Ralvatix.ObjectModel.NotificationServiceInterfaces.Email
{
	/// <summary>
	/// Represents a collection of email notifications service settings.
	/// </summary>
    public interface IEmailNotificationSettingsCollection : IDirtyList<IEmailNotificationSettings>, INamedItemCollection, IReorderingCollection
	{
		event CollectionChangeEventHandler CollectionChanged;

        IServiceProvider ExternalServices { get; set; }

        string DefaultItem { get; set; }
        IEmailNotificationSettings DefaultSettings { get; }
    }
}

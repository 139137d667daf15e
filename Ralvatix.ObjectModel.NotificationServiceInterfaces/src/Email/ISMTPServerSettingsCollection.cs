/*
 * Collection of SMTP server settings with dirty tracking, name lookup, reordering, an external
 * service provider and a default entry. Unlike the notification settings collections, it declares
 * no CollectionChanged event.
 */
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using System;

namespace Ralvatix.ObjectModel.NotificationServiceInterfaces.Email
{
    /// <summary>
    /// Представляет коллекцию настроек SMTP-серверов.
    /// </summary>
    public interface ISMTPServerSettingsCollection : IDirtyList<ISMTPServerSettings>, INamedItemCollection, IReorderingCollection
    {
        IServiceProvider ExternalServices { get; set; }

        string DefaultItem { get; set; }
        ISMTPServerSettings DefaultSettings { get; }
    }
}

/*
 * A serializable named collection of GSM devices that gives the base collection the localized
 * texts it uses for add, change, remove, clear and default-item-change messages. It exposes the
 * base collection's service provider and default-item name through IGsmDeviceCollection.
 * DefaultSettings resolves the current default name to a device through the collection's indexer,
 * so it reflects whatever DefaultItem holds at the time of the call.
 */
using Ralvatix.ObjectModel.NotificationService.Resources;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Sms;
using System;


namespace Ralvatix.ObjectModel.NotificationService.Sms
{
	[Serializable]
    public sealed class GSMDeviceCollection : Ralvatix.Tools.Collections.NamedImmutableItemsCollection<IGsmDevice>, IGsmDeviceCollection
    {
	    #region Overridden

        /// <summary>
        /// The resource text behind this message contains a {0} placeholder, unlike the other four
        /// message texts below.
        /// </summary>
        protected override string DefaultItemChangedString
        {
            get { return Strings.DefaultGSMDeviceItemChanged; }
        }

        protected override string ItemAddedString
        {
            get { return Strings.GSMDeviceAdded; }
        }

        protected override string ItemChangedString
        {
            get { return Strings.GSMDeviceChanged; }
        }

        protected override string ItemRemovedString
        {
            get { return Strings.GSMDeviceRemoved; }
        }

        protected override string ItemsClearedString
        {
            get { return Strings.GSMDeviceCleared; }
        }

	    #endregion

        /// <summary>
        /// These explicit implementations are reachable only through the interface and pass reads
        /// and writes straight to the base properties.
        /// </summary>
        System.IServiceProvider IGsmDeviceCollection.ExternalServices
        {
            get
            {
                return base.ExternalServices;
            }
            set
            {
                base.ExternalServices = value;
            }
        }

        string IGsmDeviceCollection.DefaultItem
        {
            get
            {
                return base.DefaultItem;
            }
            set
            {
                base.DefaultItem = value;
            }
        }

        public IGsmDevice DefaultSettings
        {
            get
            {
                return this[base.DefaultItem];
            }
        }
    }
}

using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.NotificationServiceInterfaces
{
    /// <summary>
    /// Represents a base for a service that is responsible for sending notifications via some transport.
    /// </summary>
    public interface INotificationSettings : INamed, IDirtyState, ICloneable, IReadOnlyState, ISerializable, INotifyPropertyChanged
    {
        /// <summary>
        /// Settable back reference, so settings can be moved or reattached to the service that owns
        /// them.
        /// </summary>
        INotificationService NotificationService { get; set; }
    }
}

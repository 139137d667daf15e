using System;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.NotificationServiceInterfaces.Sms
{
    /// <summary>
    /// Represents a recipient of SMS notifications.
    /// </summary>
    public interface ISmsNotificationRecipient : INamed, IDirtyState, ICloneable
    {
        /// <summary>
        /// Holds both a phone number and an email address. eMail keeps its lower-case name.
        /// </summary>
        string PhoneNumber { get; set; }

        string eMail { get; set; }
    }
}

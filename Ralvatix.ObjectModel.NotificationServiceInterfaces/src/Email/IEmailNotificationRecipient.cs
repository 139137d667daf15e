using System;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.NotificationServiceInterfaces.Email
{
    /// <summary>
    /// Represents a recipient of email notifications.
    /// </summary>
    public interface IEmailNotificationRecipient : INamed, IDirtyState, ICloneable
    {
        /// <summary>
        /// Keeps the lower-case name as declared, so implementations and bindings must match it
        /// exactly.
        /// </summary>
        string eMail { get; set; }
    }
}

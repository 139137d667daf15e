using Ralvatix.Tools.Collections;

namespace Ralvatix.ObjectModel.NotificationServiceInterfaces.Sms
{
    /// <summary>
    /// The recipients of SMS notification settings.
    /// </summary>
    public interface ISmsNotificationRecipientsCollection : IDirtyList<ISmsNotificationRecipient>
    {
    }
}

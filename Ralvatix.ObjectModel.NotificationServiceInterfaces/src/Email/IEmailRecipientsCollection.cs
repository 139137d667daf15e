using Ralvatix.Tools.Collections;

namespace Ralvatix.ObjectModel.NotificationServiceInterfaces.Email
{
    /// <summary>
    /// The recipients of e-mail notification settings.
    /// </summary>
    public interface IEmailRecipientsCollection : IDirtyList<IEmailNotificationRecipient>
    {
    }
}

using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.NotificationServiceInterfaces.Email
{
    /// <summary>
    /// Represents settings for an electronic notifications service (e-mail notifications).
    /// </summary>
    public interface IEmailNotificationSettings : INotificationSettings
    {
        /// <summary>
        /// Gets/sets the name of SMTP-server settings.
        /// </summary>
        string SMTPServerName { get; set; }
        /// <summary>
        /// Возвращает параметры SMTP-сервера, выбранного в настройках.
        /// </summary>
        ISMTPServerSettings SMTPServerSettings { get; }
        /// <summary>
        /// Gets a collection of notification recipients.
        /// </summary>
        IEmailRecipientsCollection Recipients { get; }
        /// <summary>
        /// Возвращает текстовое описание получателей, включая электронные адреса.
        /// </summary>
        /// <returns>Текстовое описание получателей.</returns>
        string GetRecipientsDescription();
    }
}

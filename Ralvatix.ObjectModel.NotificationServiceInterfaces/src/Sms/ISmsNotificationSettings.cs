using Ralvatix.ObjectModel.NotificationServiceInterfaces.Email;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.NotificationServiceInterfaces.Sms
{
    /// <summary>
    /// Represents settings for an SMS notifications service.
    /// </summary>
    public interface ISmsNotificationSettings : INotificationSettings
    {
        /// <summary>
        /// Gets/sets the name of GSM device settings.
        /// </summary>
        string GsmDeviceName { get; set; }
        /// <summary>
        /// Возвращает параметры GSM-устройства, выбранного в настройках.
        /// </summary>
        IGsmDevice GsmDevice { get; }
        /// <summary>
        /// Gets/sets the name of SMTP-server settings.
        /// </summary>
        string SmtpServerName { get; set; }
        /// <summary>
        /// Возвращает параметры SMTP-сервера, выбранного в настройках.
        /// </summary>
        ISMTPServerSettings SmtpServer { get; }
        /// <summary>
        /// Gets a collection of notification recipients.
        /// </summary>
        ISmsNotificationRecipientsCollection Recipients { get; }
        /// <summary>
        /// Возвращает текстовое описание получателей, включая телефонные номера.
        /// </summary>
        /// <returns>Текстовое описание получателей.</returns>
        string GetRecipientsDescription();
    }
}

/*
 * Declares the e-mail operations that the static EmailNotificationHelper facade forwards to. Each
 * message and clear call takes an untyped client object first, which the shown code passes on
 * unchanged.
 */
namespace Ralvatix.ObjectModel.NotificationServiceInterfaces.Email
{
    public interface IEmailNotificationHelper
    {
        ISMTPServerSettings CreateSmtpSettings(string fromAddress, string replyAddress,
            string smtpLogin, string smtpPassword, string smtpServerName, int port, string domain, bool useSSL);
        /// <summary>
        /// The three AddEmailMessage overloads set up sending in different ways: by server name, by
        /// a settings object, or by settings name with no explicit recipient.
        /// </summary>
        void AddEmailMessage(object client, string smtpServerName, bool addEvent, string to, string subject, string body, int priority, bool isBodyHtml);
        void AddEmailMessage(object client, ISMTPServerSettings smtpServer, bool addEvent, string to, string subject, string body, int priority, bool isBodyHtml);
        void AddEmailMessage(object client, string settingsName, bool addEvent, string subject, string body, int priority, bool isBodyHtml);
        void ClearEmailMessages(object client);
    }
}

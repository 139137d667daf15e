/*
 * Routes e-mail calls from static code to one IEmailNotificationHelper implementation registered
 * at startup. Initialize must run before any other member. Each forwarding method first calls
 * CheckHelper, which throws NotificationException while no helper is stored, and then passes its
 * arguments unchanged to the stored instance. The helper lives in one static field shared by every
 * caller in the process, so a later Initialize call replaces it for all of them.
 */
using System.Net.Mail;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Email;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Exceptions;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.NotificationServiceInterfaces
{
    public static class EmailNotificationHelper
    {
        /// <summary>
        /// Null until Initialize succeeds; read by every forwarding method.
        /// </summary>
        static IEmailNotificationHelper _notificationHelper;

        /// <summary>
        /// Checks the helper with Constraints.ParameterNotNull before storing it, so a rejected
        /// null leaves any earlier helper in place.
        /// </summary>
        public static void Initialize(IEmailNotificationHelper notificationHelper)
        {
            Constraints.ParameterNotNull(notificationHelper, nameof(notificationHelper));
            _notificationHelper = notificationHelper;
        }

        public static ISMTPServerSettings CreateSmtpSettings(string fromAddress,string replyAddress,
            string smtpLogin, string smtpPassword, string smtpServerName, int port, string domain, bool useSSL)
        {
            CheckHelper();
            return _notificationHelper.CreateSmtpSettings(fromAddress, replyAddress, smtpLogin, smtpPassword, smtpServerName, port, domain, useSSL);
        }


        public static void AddEmailMessage(object client, string smtpServerName, bool addEvent, string to, string subject, string body, int priority, bool isBodyHtml)
        {
            CheckHelper();
            _notificationHelper.AddEmailMessage(client, smtpServerName, addEvent, to, subject, body, priority, isBodyHtml);
        }

        public static void AddEmailMessage(object client, ISMTPServerSettings smtpServer, bool addEvent, string to, string subject, string body, int priority, bool isBodyHtml)
        {
            CheckHelper();
            _notificationHelper.AddEmailMessage(client, smtpServer, addEvent, to, subject, body, priority, isBodyHtml);
        }

        public static void AddEmailMessage(object client, string settingsName, bool addEvent, string subject, string body, int priority, bool isBodyHtml)
        {
            CheckHelper();
            _notificationHelper.AddEmailMessage(client, settingsName, addEvent, subject, body, priority, isBodyHtml);
        }

        public static void ClearEmailMessages(object client)
        {
            CheckHelper();
            _notificationHelper.ClearEmailMessages(client);
        }

        /// <summary>
        /// Guard shared by all forwarding methods; its message comes from the assembly's string
        /// resources.
        /// </summary>
        private static void CheckHelper()
        {
            if (_notificationHelper == null)
            {
                throw new NotificationException(Resources.Strings.EmailNotificationHelperIsNotInitialized);
            }
        }

        
    }
}

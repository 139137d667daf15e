/*
 * Checks the e-mail side of a notification manager. It looks up the manager's e-mail notification
 * service, then checks each notification settings entry and each SMTP server entry. Each failed
 * check adds one trouble to the group, carrying the manager as owner plus the settings or server
 * object at fault. A manager with no e-mail service yields no troubles.
 */
using System.Linq;
using System.Windows.Forms;
using Ralvatix.ObjectModel.NotificationService.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.ObjectModel.NotificationService.VerificationServices
{
    internal sealed class EmailNotificationServiceRule : Ralvatix.Tools.VerificationServices.Rule
    {
        protected override void Check(object target, TroubleGroup group)
        {
            // The target must be a NotificationManager; any other object makes this cast throw.
            var notificationManager = (NotificationManager)target;
            var emailNotificationService = (Ralvatix.ObjectModel.NotificationServiceInterfaces.Email.IEmailNotificationService)notificationManager.GetService(typeof(Ralvatix.ObjectModel.NotificationServiceInterfaces.Email.IEmailNotificationService));
            // A manager without an e-mail service has nothing to check, so no trouble is added.
            if(emailNotificationService == null)
                return;

            foreach (var notificationSettings in emailNotificationService.Settings)
            {
                
                Check(notificationManager, notificationSettings, group);
            }

            foreach (var smtpSettings in emailNotificationService.SMTPServers)
            {
                
                Check(notificationManager, smtpSettings, group);
            }
        }
        
        /// <summary>
        /// The server-name, sender and reply checks are independent, so one server entry can
        /// produce up to three troubles.
        /// </summary>
        static void Check(Ralvatix.ObjectModel.ProjectManaging.IProjectItemBoundObject owner, Ralvatix.ObjectModel.NotificationServiceInterfaces.Email.ISMTPServerSettings smtpSettings, TroubleGroup group)
        {
            if(string.IsNullOrEmpty(smtpSettings.SmtpServerName))
            {
                var trouble = new SmtpServiceSettingsTrouble(Strings.SMTPServerNameNotSet, Strings.SMTPServerNameNotSetDescription, owner, smtpSettings);
                group.Troubles.Add(trouble);
            }

            // An empty sender address gets the not-set trouble and skips the format check, so one
            // sender is never reported twice.
            if(string.IsNullOrEmpty(smtpSettings.FromAddress))
            {
                var trouble = new SmtpServiceSettingsTrouble(Strings.NotificationEmailFromNotSet, Strings.NotificationEmailFromNotSetDescription, owner, smtpSettings);
                group.Troubles.Add(trouble);
            }
            else if(!EmailUtilities.VerifyEmail(smtpSettings.FromAddress))
            {
                var trouble = new SmtpServiceSettingsTrouble(Strings.NotificationEmailFromNotCorrect, Strings.NotificationEmailFromNotCorrectDescription, owner, smtpSettings);
                group.Troubles.Add(trouble);
            }

            // The reply address is optional: an empty one passes, and only a non-empty value goes
            // through VerifyEmail.
            if(!string.IsNullOrEmpty(smtpSettings.ReplyAddress) && !EmailUtilities.VerifyEmail(smtpSettings.ReplyAddress))
            {
                var trouble = new SmtpServiceSettingsTrouble(Strings.NotificationEmailReplayToNotCorrect, Strings.NotificationEmailReplayToNotCorrectDescription, owner, smtpSettings);
                group.Troubles.Add(trouble);
            }
        }


        static void Check(Ralvatix.ObjectModel.ProjectManaging.IProjectItemBoundObject owner, Ralvatix.ObjectModel.NotificationServiceInterfaces.Email.IEmailNotificationSettings settings, TroubleGroup group)
        {
            // Recipients with an empty address are skipped. However many of the others fail
            // VerifyEmail, the entry gets a single trouble, since Any stops at the first failure.
            if (settings.Recipients.Any(recipient => !string.IsNullOrEmpty(recipient.eMail) && !EmailUtilities.VerifyEmail(recipient.eMail)))
            {
                var trouble = new EmailNotificationServiceTrouble(Strings.RecipientsContainsIncorrectEmail, Strings.RecipientsContainsIncorrectEmailDescription, owner, settings);
                group.Troubles.Add(trouble);
            }
        }
    }
}

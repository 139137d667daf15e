/*
 * Reports each e-mail settings name on a notification e-mail that no settings entry of the
 * project's e-mail service bears. Targets of other types and a missing service produce no trouble.
 */
using System.Linq;
using Ralvatix.ObjectModel.NotificationManaging.NotificationEmail;
using Ralvatix.ObjectModel.NotificationService.Resources;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Email;
using Ralvatix.ObjectModel.VerificationServices;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.ObjectModel.NotificationService.VerificationServices
{
    internal sealed class NotificationEmailPropertiesValidRule : Rule
    {
        protected override void Check(object target, TroubleGroup group)
        {
            var notificationEmail = target as INotificationEmail;
            if(notificationEmail == null)
                return;

            var notificationService = (IEmailNotificationService)notificationEmail.ProjectItem.GetService(typeof(IEmailNotificationService));
            if(notificationService == null)
                return;

            // Names are compared with string.Equals, which is ordinal and case-sensitive, so
            // "Alarm" does not match "alarm". A missing name that is listed twice yields two
            // troubles.
            var notExistedSmtpServiceSettings = notificationEmail.EmailSettings.Where(settingsName => notificationService.Settings.Any(settings => settings.Name.Equals(settingsName)) == false);
            foreach (var notExistedSetting in notExistedSmtpServiceSettings)
            {
                // The missing name is formatted into the trouble's title, so each trouble names
                // the settings entry it refers to.
                group.Troubles.Add(new NotificationPropertyNotValidTrouble(string.Format(Strings.NotificationEmailsettingsNotFound, notExistedSetting), Strings.NotificationEmailsettingsNotFoundDescription, notificationEmail, Strings.NotificationSubscribe));
            }
        }
    }
}

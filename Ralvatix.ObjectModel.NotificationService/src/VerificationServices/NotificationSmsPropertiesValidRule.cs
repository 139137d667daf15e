/*
 * Runs only for INotificationSms targets whose project item offers an SMS service. The group-name
 * check adds one trouble for each unmatched SMS entry, while the length check adds at most one.
 */
using System.Linq;
using System.Windows.Forms;
using Ralvatix.ObjectModel.NotificationManaging.NotificationSms;
using Ralvatix.ObjectModel.NotificationService.Resources;
using Ralvatix.ObjectModel.NotificationService.Sms;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Sms;
using Ralvatix.ObjectModel.VerificationServices;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.ObjectModel.NotificationService.VerificationServices
{
    /// <summary>
    /// Reports each SMS subscription whose settings group name matches no SMS setting in the
    /// service, and a text longer than one SMS.
    /// </summary>
    internal sealed class NotificationSmsPropertiesValidRule : Rule
    {
        protected override void Check(object target, TroubleGroup group)
        {
            var notificationEmail = target as INotificationSms;
            if(notificationEmail == null)
                return;

            var smsNotificationService = (ISmsNotificationService)notificationEmail.ProjectItem.GetService(typeof(ISmsNotificationService));
            if(smsNotificationService == null)
                return;

            // Each SMS entry is matched by its SettingsGroupName against the service's settings
            // names using ordinal, case-sensitive string.Equals. Two entries that name the same
            // missing group therefore give two troubles.
            var notExistedSmsServiceSettings = notificationEmail.SMSsettings.Where(sms => smsNotificationService.Settings.Any(settings => settings.Name.Equals(sms.SettingsGroupName)) == false);
            foreach (var notExistedSetting in notExistedSmsServiceSettings)
            {
                group.Troubles.Add(new NotificationPropertyNotValidTrouble(string.Format(Strings.NotificationSMSsettingsNotFound, notExistedSetting.SettingsGroupName), Strings.NotificationSMSsettingsNotFoundDescription, notificationEmail, Strings.NotificationSubscribe));
            }

            // The text must fit one message of its alphabet (160 default, 140 octets UCS2).
            int actualLength, maxLength;
            // A null text is measured as an empty string rather than passed on as null.
            SMSNotificationUtilities.GetActualSmsLength(notificationEmail.SMSText ?? string.Empty, out actualLength, out maxLength);
            // GetActualSmsLength returns both the measured length and the limit for that text, so
            // the rule holds no fixed limit of its own; a text exactly at the limit passes.
            if (actualLength > maxLength)
                group.Troubles.Add(new NotificationPropertyNotValidTrouble(Strings.NotificationSMSTextTooLong, Strings.NotificationSMSTextTooLongDescription, notificationEmail, Strings.NotificationSubscribe));
        }
    }
}

/*
 * A verification rule for a NotificationManager. It asks the manager for its SMS notification
 * service and, if the service exists, checks every SMS settings entry and then every GSM device.
 * Each failed check adds one trouble to the group. Device checks report a missing or unknown COM
 * port, a non-positive baud rate and a negative timeout. Settings checks report malformed
 * recipient phone numbers or emails.
 */
using System;
using System.Linq;
using Ralvatix.ObjectModel.NotificationService.Resources;
using Ralvatix.ObjectModel.NotificationService.Sms;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Sms;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.VerificationServices;


namespace Ralvatix.ObjectModel.NotificationService.VerificationServices
{
    sealed class SMSNotificationServiceRule : Rule
    {
        protected override void Check(Object target, TroubleGroup group)
        {
            var manager = (NotificationManager)target;
            var serviceSupport = (ISmsNotificationService) manager.GetService(typeof (ISmsNotificationService));
            // A manager without an SMS service produces no troubles.
            if (serviceSupport == null)
                return;

            foreach (var smsSettings in serviceSupport.Settings)
                Check(manager, smsSettings, group);

            foreach (var gsmDevice in serviceSupport.GSMDevices)
                Check(manager, gsmDevice, group);
        }

        static void Check(IProjectItemBoundObject owner, IGsmDevice gsmDevice, TroubleGroup group)
        {
            // The two port checks exclude each other: an empty name reports only "not selected". A
            // non-empty name must exactly match, case included, a serial port present on this
            // machine at verification time, so "COM3" fails when only "COM1" exists.
            if (String.IsNullOrEmpty(gsmDevice.PortName))
            {
                var trouble = new GSMDeviceInfoTrouble(Strings.COMPortNotSelected, Strings.COMPortNotSelectedDescription, owner, gsmDevice);
                group.Troubles.Add(trouble);
            }
            else if (!(System.Linq.Enumerable.Contains(System.IO.Ports.SerialPort.GetPortNames(), gsmDevice.PortName)))
            {
                var trouble = new GSMDeviceInfoTrouble(Strings.COMPortNotExist, Strings.COMPortNotExistDescription, owner, gsmDevice);
                group.Troubles.Add(trouble);
            }
            // Baud rate and timeout are checked independently of the port, so one device can yield
            // up to three troubles; a timeout of 0 passes, while a baud rate of 0 fails.
            if (gsmDevice.BaudRate <= 0)
            {
                var trouble = new GSMDeviceInfoTrouble(Strings.BaudRateNotCorrect, Strings.BaudRateNotCorrectDescription, owner, gsmDevice);
                group.Troubles.Add(trouble);
            }

            if (gsmDevice.TimeOutMilliseconds < 0)
            {
                var trouble = new GSMDeviceInfoTrouble(Strings.TimeoutNotCorrect, Strings.TimeoutNotCorrectDescription, owner, gsmDevice);
                group.Troubles.Add(trouble);
            }
        }

        /// <summary>
        /// At most one trouble is added per settings entry, however many recipients fail, and empty
        /// phone or email fields are skipped.
        /// </summary>
        static void Check(IProjectItemBoundObject owner, ISmsNotificationSettings smsSettings, TroubleGroup group)
        {
            // Проверка на корректность email в списке получателей.
            if (System.Linq.Enumerable.Any(smsSettings.Recipients, recipient => !String.IsNullOrEmpty(recipient.PhoneNumber) && !SMSNotificationUtilities.IsPhoneNumberCorrect(recipient.PhoneNumber) ||
                !String.IsNullOrEmpty(recipient.eMail) && !EmailUtilities.VerifyEmail(recipient.eMail)))
            {
                var trouble = new SMSNotificationServiceTrouble(Strings.RecipientsContainsIncorrectEmail,Strings.RecipientsContainsIncorrectEmailDescription, owner, smsSettings);
                group.Troubles.Add(trouble);
            }
        }
    }
}

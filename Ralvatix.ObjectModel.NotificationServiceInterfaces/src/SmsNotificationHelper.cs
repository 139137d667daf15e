/*
 * Static facade that forwards SMS calls to one ISmsNotificationHelper registered through
 * Initialize; CheckHelper throws NotificationException while none is set. SendMessage comes in
 * three families, told apart by argument count and types: message only, settings name plus
 * message, and modem name plus phone number plus message. Shorter overloads fill in the defaults
 * (no transliteration, add the event after sending, one copy) and delegate to the longest overload
 * of their family. Only that longest overload checks the helper and calls the stored instance, so
 * this class only ever invokes the longest interface overloads.
 */
namespace Ralvatix.ObjectModel.NotificationServiceInterfaces
{
    using Ralvatix.ObjectModel.NotificationServiceInterfaces.Exceptions;
    using Ralvatix.ObjectModel.NotificationServiceInterfaces.Resources;
    using Ralvatix.ObjectModel.NotificationServiceInterfaces.Sms;
    using Ralvatix.Tools.Utilities;

    public static class SmsNotificationHelper
    {
        /// <summary>
        /// Shared by all callers in the process and replaced by each successful Initialize.
        /// </summary>
        static ISmsNotificationHelper _smsNotificationHelper;

        public static void Initialize(ISmsNotificationHelper smsNotificationHelper)
        {
            // A null argument is rejected here, so the previous helper, if any, stays registered.
            Constraints.ParameterNotNull(smsNotificationHelper, @"smsNotificationHelper");
            _smsNotificationHelper = smsNotificationHelper;
        }

        /// <summary>
        /// Both modem queries take the modem name and go straight to the helper after the
        /// initialization check.
        /// </summary>
        public static bool CheckGsmModem(object client, string modemName)
        {
            CheckHelper();
            return _smsNotificationHelper.CheckGsmModem(client, modemName);
        }

        public static string GetBalance(object client, string modemName)
        {
            CheckHelper();
            return _smsNotificationHelper.GetBalance(client, modemName);
        }

        /// <summary>
        /// Example: SendMessage(c, "Hi") becomes SendMessage(c, "Hi", false, true, 1), which checks
        /// the helper and forwards all five values.
        /// </summary>
        public static void SendMessage(object client, string messageText)
        {
            SendMessage(client, messageText, false, true, 1);
        }

        public static void SendMessage(object client, string messageText, bool useTransliteration)
        {
            SendMessage(client, messageText, useTransliteration, true, 1);
        }

        /// <summary>
        /// An int fourth argument selects this copy-count overload. A bool there selects
        /// addEventAfterSent instead, with copyCount fixed at 1.
        /// </summary>
        public static void SendMessage(object client, string messageText, bool useTransliteration, int copyCount)
        {
            SendMessage(client, messageText, useTransliteration, true, copyCount);
        }

        public static void SendMessage(object client, string messageText, bool useTransliteration, bool addEventAfterSent)
        {
            SendMessage(client, messageText, useTransliteration, addEventAfterSent, 1);
        }

        public static void SendMessage(object client, string messageText, bool useTransliteration, bool addEventAfterSent, int copyCount)
        {
            CheckHelper();
            _smsNotificationHelper.SendMessage(client, messageText, useTransliteration, addEventAfterSent, copyCount);
        }

        /// <summary>
        /// Two strings after the client mean settings name, then message. Three strings mean modem
        /// name, phone number and message, so adding or dropping one string argument silently
        /// switches the family.
        /// </summary>
        public static void SendMessage(object client, string settingsName, string messageText)
        {
            SendMessage(client, settingsName, messageText, false, true, 1);
        }

        public static void SendMessage(object client, string settingsName, string messageText, bool useTransliteration)
        {
            SendMessage(client, settingsName, messageText, useTransliteration, true, 1);
        }

        public static void SendMessage(object client, string settingsName, string messageText, bool useTransliteration, int copyCount)
        {
            SendMessage(client, settingsName, messageText, useTransliteration, true, copyCount);
        }

        public static void SendMessage(object client, string settingsName, string messageText, bool useTransliteration, bool addEventAfterSent)
        {
            SendMessage(client, settingsName, messageText, useTransliteration, addEventAfterSent, 1);
        }

        public static void SendMessage(object client, string settingsName, string messageText, bool useTransliteration, bool addEventAfterSent, int copyCount)
        {
            CheckHelper();
            _smsNotificationHelper.SendMessage(client, settingsName, messageText, useTransliteration, addEventAfterSent, copyCount);
        }

        /// <summary>
        /// Example: SendMessage(c, "m1", "+100", "text") reaches the seven-argument overload below
        /// as (c, "m1", "+100", "text", false, true, 1).
        /// </summary>
        public static void SendMessage(object client, string modemName, string phoneNumber,string messageText)
        {
            SendMessage(client, modemName, phoneNumber,messageText,false,true,1);
        }

        public static void SendMessage(object client,string modemName, string phoneNumber, string messageText, bool useTransliteration)
        {
            SendMessage(client,modemName, phoneNumber,messageText,useTransliteration,true,1);
        }

        public static void SendMessage(object client, string modemName, string phoneNumber, string messageText, bool useTransliteration,int copyCount)
        {
            SendMessage(client, modemName, phoneNumber, messageText, useTransliteration, true, copyCount);
        }

        public static void SendMessage(object client,string modemName, string phoneNumber,string messageText,bool useTransliteration,bool addEventAfterSent)
        {
            SendMessage(client,modemName, phoneNumber,messageText,useTransliteration,addEventAfterSent,1);
        }

        public static void SendMessage(object client, string modemName, string phoneNumber, string messageText, bool useTransliteration, bool addEventAfterSent,int copyCount)
        {
            CheckHelper();
            _smsNotificationHelper.SendMessage(client, modemName,phoneNumber, messageText, useTransliteration, addEventAfterSent, copyCount);
        }

        /// <summary>
        /// Both name arrays are returned exactly as the helper supplies them; this class neither
        /// copies nor filters them.
        /// </summary>
        public static string[] GetModemNames(object client)
        {
            CheckHelper();
            return _smsNotificationHelper.GetModemNames(client);
        }

        public static string[] GetSettingsNames(object client)
        {
            CheckHelper();
            return _smsNotificationHelper.GetSettingsNames(client);
        }

        /// <summary>
        /// Called before every use of the stored helper; the message text comes from the Strings
        /// resource class.
        /// </summary>
        static void CheckHelper()
        {
            if (_smsNotificationHelper == null)
            {
                throw new NotificationException(Strings.SMSNotificationHelperIsNotInitialized);
            }
        }
    }
}

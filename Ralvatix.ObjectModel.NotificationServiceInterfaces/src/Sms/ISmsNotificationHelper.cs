/*
 * Declares the SMS operations behind the static SmsNotificationHelper facade; each member takes an
 * untyped client object first. SendMessage has three overload families, chosen by argument count
 * and types: message only, settings name plus message, and modem name plus phone number plus
 * message. Each family has optional transliteration, event and copy-count arguments.
 */
namespace Ralvatix.ObjectModel.NotificationServiceInterfaces.Sms
{
    public interface ISmsNotificationHelper
    {
        /// <summary>
        /// Modem checks and balance queries address a modem by name, as the modem family of
        /// SendMessage does.
        /// </summary>
        bool CheckGsmModem(object client, string modemName);
        string GetBalance(object client,  string modemName);

        void SendMessage(object client, string messageText);
        void SendMessage(object client, string messageText, bool useTransliteration);
        void SendMessage(object client, string messageText, bool useTransliteration, int copyCount);
        /// <summary>
        /// A bool fourth argument means addEventAfterSent and an int means copyCount; the
        /// five-argument form takes both.
        /// </summary>
        void SendMessage(object client, string messageText, bool useTransliteration, bool addEventAfterSent);
        void SendMessage(object client, string messageText, bool useTransliteration, bool addEventAfterSent,int copyCount);
        void SendMessage(object client, string settingsName, string messageText);
        void SendMessage(object client,  string settingsName, string messageText, bool useTransliteration);
        void SendMessage(object client,  string settingsName, string messageText, bool useTransliteration, int copyCount);
        void SendMessage(object client,  string settingsName, string messageText, bool useTransliteration, bool addEventAfterSent);
        void SendMessage(object client,  string settingsName, string messageText, bool useTransliteration, bool addEventAfterSent, int copyCount);
        void SendMessage(object client, string modemName, string phoneNumber, string messageText);
        void SendMessage(object client, string modemName, string phoneNumber, string messageText, bool useTransliteration);
        void SendMessage(object client, string modemName, string phoneNumber, string messageText, bool useTransliteration, int copyCount); 
        void SendMessage(object client, string modemName, string phoneNumber, string messageText, bool useTransliteration, bool addEventAfterSent);
        void SendMessage(object client, string modemName, string phoneNumber, string messageText, bool useTransliteration, bool addEventAfterSent, int copyCount);

        string[]  GetModemNames(object client);
        string[] GetSettingsNames(object client);
    }
}

/*
 * Disposable, client-free counterpart of ISmsNotificationHelper, with the same modem queries and
 * three SendMessage families, chosen by argument count and types. Only the default and
 * settings-name families have an overload that takes an Action<Exception> callback. The modem
 * family names its count copyCount, where the others use quantity.
 */
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Email;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Exceptions;
using System;

namespace Ralvatix.ObjectModel.NotificationServiceInterfaces.Sms
{
    public interface ISmsNotificationRuntime : IDisposable
    {
        bool CheckGsmModem(string modemName);
        string GetBalance(string modemName);

        void SendMessage(string message);
        void SendMessage(string message, bool useTransliteration);
        void SendMessage(string message, bool useTransliteration, int quantity);
        void SendMessage(string message, bool useTransliteration, bool addEvent);
        void SendMessage(string message, bool useTransliteration, bool addEvent, int quantity);
        /// <summary>
        /// The longest default-family form adds a callback typed to receive an Exception; no shown
        /// signature returns a send result.
        /// </summary>
        void SendMessage(string message, bool useTransliteration, bool addEvent, int quantity, Action<Exception> callBack);
        /// <summary>
        /// Two strings mean settings name and message. Three strings select the modem family below,
        /// so the argument count decides what the first string means.
        /// </summary>
        void SendMessage(string settingsName, string message);
        void SendMessage(string settingsName, string message, bool useTransliteration);
        void SendMessage(string settingsName, string message, bool useTransliteration, int quantity);
        void SendMessage(string settingsName, string message, bool useTransliteration, bool addEvent);
        void SendMessage(string settingsName, string message, bool useTransliteration, bool addEvent, int quantity);
        void SendMessage(string settingsName, string message, bool useTransliteration, bool addEvent, int quantity, Action<Exception> callBack);

        void SendMessage(string modemName, string phoneNumber, string messageText);
        void SendMessage(string modemName, string phoneNumber, string messageText, bool useTransliteration);
        void SendMessage(string modemName, string phoneNumber, string messageText, bool useTransliteration, int copyCount);
        void SendMessage(string modemName, string phoneNumber, string messageText, bool useTransliteration, bool addEventAfterSent);
        void SendMessage(string modemName, string phoneNumber, string messageText, bool useTransliteration, bool addEventAfterSent, int copyCount);
    }
}

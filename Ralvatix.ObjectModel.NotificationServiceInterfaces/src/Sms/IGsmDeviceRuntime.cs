using System;

namespace Ralvatix.ObjectModel.NotificationServiceInterfaces.Sms
{
    /// <summary>
    /// Представляет вспомогательный класс для работы с GSM-модемми.
    /// </summary>
    public interface IGsmDeviceRuntime : IDisposable
    {
        /// <summary>
        /// Проверяет подключено ли устройство на указанном порту.
        /// </summary>
        bool IsDeviceConnected { get; }

        /// <summary>
        ///Отправляет запрос на получение баланса и получает ответ.
        /// </summary>
        string RequestBalance();
        /// <summary>
        /// Отправляет SMS на указанный номер.
        /// </summary>
        /// <param name="message">Сообщение для отправки.</param>
        /// <param name="phoneNumber">Номер телефона.</param>
        void SendMessage(string message, string phoneNumber);
        /// <summary>
        /// Отправляет SMS на указанные номера.
        /// </summary>
        /// <param name="message">Сообщение для отправки.</param>
        /// <param name="phoneNumber">Номер телефона.</param>
        /// <param name="quantity">Количество копий, отправляемых на номер.</param>
        void SendMessage(string message, string phoneNumber, bool useTransliteration, int quantity);

        /// <summary>
        /// Отправка USSD-сообщения и получение ответа в формате без кодировки (GSM 7bit).
        /// </summary>
        /// <param name="request">Строка запроса USSD.</param>
        string USSD(string request);
    }
}

namespace Ralvatix.ObjectModel.NotificationServiceInterfaces.Sms
{
    using System;

    using Ralvatix.Tools;

    /// <summary>
    /// Представляет настройки GSM-модема.
    /// </summary>
    public interface IGsmDevice : INamed, IDirtyState, ICloneable
    {
        /// <summary>
        /// Имя последовательного порта подключения GSM-модема/телефона.
        /// </summary>
        string PortName { get; set; }
        /// <summary>
        /// Скорость подключения к последовательному порту.
        /// </summary>
        int BaudRate { get; set; }
        /// <summary>
        /// Тайм-аут операций ввода-вывода в миллисекундах.
        /// </summary>
        int TimeOutMilliseconds { get; set; }
        /// <summary>
        /// Описание настроек.
        /// </summary>
        string Description { get; set; }
        /// <summary>
        /// Отправляемый USSD-запрос для получения баланса.
        /// </summary>
        string BalanceRequestCommand { get; set; }
    }
}

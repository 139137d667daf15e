using System;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.NotificationServiceInterfaces.Email
{
    /// <summary>
    /// Представляет параметры доступа к SMTP-серверу.
    /// </summary>
    public interface ISMTPServerSettings : INamed, IDirtyState, ICloneable
    {
        /// <summary>
        /// Имя SMTP-сервера.
        /// </summary>
        string SmtpServerName { get; set; }
        /// <summary>
        /// Порт SMTP-сервера.
        /// </summary>
        int SmtpServerPort { get; set; }
        /// <summary>
        /// Имя пользователя SMTP-сервера.
        /// </summary>
        string SmtpLogin { get; set; }
        /// <summary>
        /// Пароль пользователя SMTP-сервера.
        /// </summary>
        string SmtpPassword { get; set; }
        /// <summary>
        /// Домен пользователя SMTP-сервера.
        /// </summary>
        string Domain { get; set; }
        /// <summary>
        ///Значение, определяющее должен ли клиент SMTP использовать защищенное соединение SSL для передачи  сообщения.
        /// </summary>
        bool UseSSL { get; set; }
        /// <summary>
        /// Адрес отправителя.
        /// </summary>
        string FromAddress { get; set; }
        /// <summary>
        /// Адрес для ответов.
        /// </summary>
        string ReplyAddress { get; set; }
    }
}

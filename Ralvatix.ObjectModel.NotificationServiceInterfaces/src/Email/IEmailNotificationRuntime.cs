using System;
using System.Collections.Generic;

namespace Ralvatix.ObjectModel.NotificationServiceInterfaces.Email
{
    /// <summary>
    /// Queues messages with retries. tryCount attempts are spaced by delay, and any send failure
    /// goes to the callback rather than being thrown.
    /// </summary>
    public interface IEmailNotificationRuntime : IDisposable
    {
        /// <summary>
        ///Отправляет сообщение по указанным данным.
        /// </summary>
        /// <param name="smtpServerName">Имя параметров SMTP-сервера.</param>
        /// <param name="addEvent"><b>true</b>, если необходимо добавить событие персоны об отправке.</param>
        /// <param name="to">Получатель.</param>
        /// <param name="cc">Список получателей копий сообщений.</param>
        /// <param name="subject">Тема сообщения.</param>
        /// <param name="body">Тело сообщения.</param>
        /// <param name="priority">Приоритет письма.</param>
        /// <param name="isBodyHtml"><b>true</b>, если тело письма представлено в формате HTML.</param>
        /// <param name="files">Коллекция имен файлов вложений.</param>
        /// <param name="tryCount">Количество попыток отправить сообщение.</param>
        /// <param name="delay">Задержка между попытками.</param>
        /// <param name="callback"><see cref="Action{T}"/>, которому передается исключение, если оно произошло во время отправки сообщения.</param>
        void AddEmailMessage(string smtpServerName, bool addEvent, string to, IEnumerable<string> cc,
                                string subject, string body,
                                int priority, bool isBodyHtml, IEnumerable<string> files, 
                                int tryCount, TimeSpan delay, Action<Exception> callback);

        /// <summary>
        ///Отправляет сообщение по указанным данным.
        /// </summary>
        /// <param name="smtpServer">Параметры SMTP-сервера.</param>
        /// <param name="addEvent"><b>true</b>, если необходимо добавить событие персоны об отправке.</param>
        /// <param name="to">Получатель.</param>
        /// <param name="cc">Список получателей копий сообщений.</param>
        /// <param name="subject">Тема сообщения.</param>
        /// <param name="body">Тело сообщения.</param>
        /// <param name="priority">Приоритет письма.</param>
        /// <param name="isBodyHtml"><b>true</b>, если тело письма представлено в формате HTML.</param>
        /// <param name="files">Коллекция имен файлов вложений.</param>
        /// <param name="tryCount">Количество попыток отправить сообщение.</param>
        /// <param name="delay">Задержка между попытками.</param>
        /// <param name="callback"><see cref="Action{T}"/>, которому передается исключение, если оно произошло во время отправки сообщения.</param>
        void AddEmailMessage(ISMTPServerSettings smtpServer,
                                bool addEvent, string to, IEnumerable<string> cc,
                                string subject, string body, 
                                int priority, bool isBodyHtml, IEnumerable<string> files, 
                                int tryCount, TimeSpan delay, Action<Exception> callback);

        /// <summary>
        ///Отправляет сообщение согласно указанным настройкам.
        /// </summary>
        /// <param name="emailSettingsName">Имя параметров отправки.</param>
        /// <param name="addEvent"><b>true</b>, если необходимо добавить событие персоны об отправке.</param>
        /// <param name="subject">Тема сообщения.</param>
        /// <param name="body">Тело сообщения.</param>
        /// <param name="priority">Приоритет письма.</param>
        /// <param name="isBodyHtml"><b>true</b>, если тело письма представлено в формате HTML.</param>
        /// <param name="files">Коллекция имен файлов вложений.</param>
        /// <param name="tryCount">Количество попыток отправить сообщение.</param>
        /// <param name="delay">Задержка между попытками.</param>
        /// <param name="callback"><see cref="Action{T}"/>, которому передается исключение, если оно произошло во время отправки сообщения.</param>
        void AddEmailMessage(string emailSettingsName,
                                bool addEvent,
                                string subject, string body,
                                int priority, bool isBodyHtml, IEnumerable<string> files, 
                                int tryCount, TimeSpan delay, Action<Exception> callback);

        /// <summary>
        ///Отправляет сообщение согласно указанным настройкам.
        /// </summary>
        /// <param name="emailSettings">Параметры отправки.</param>
        /// <param name="addEvent"><b>true</b>, если необходимо добавить событие персоны об отправке.</param>
        /// <param name="subject">Тема сообщения.</param>
        /// <param name="body">Тело сообщения.</param>
        /// <param name="priority">Приоритет письма.</param>
        /// <param name="isBodyHtml"><b>true</b>, если тело письма представлено в формате HTML.</param>
        /// <param name="files">Коллекция имен файлов вложений.</param>
        /// <param name="tryCount">Количество попыток отправить сообщение.</param>
        /// <param name="delay">Задержка между попытками.</param>
        /// <param name="callback"><see cref="Action{T}"/>, которому передается исключение, если оно произошло во время отправки сообщения.</param>
        void AddEmailMessage(IEmailNotificationSettings emailSettings,
                                bool addEvent, 
                                string subject, string body,
                                int priority, bool isBodyHtml, IEnumerable<string> files, 
                                int tryCount, TimeSpan delay, Action<Exception> callback);

        
        /// <summary>
        /// Очищает список сообщений.
        /// </summary>
        void ClearEmailMessages();
    }
}

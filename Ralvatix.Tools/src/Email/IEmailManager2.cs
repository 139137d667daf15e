using System;
using System.Collections.Generic;

namespace Ralvatix.Tools.Email
{
  /// <summary>
  /// Задает контракт получения доступа к менеджеру почты.
  /// </summary>
  public interface IEmailManager2 : IEmailManager
  {
    /// <summary>
    /// создает новый email-message
    /// </summary>
    /// <param name="from">от кого</param>
    /// <param name="to">кому</param>
    /// <param name="subject">тема</param>
    /// <param name="body">тело сообщения</param>
    /// <param name="replyTo">поле "ответить на письмо" </param>
    /// <param name="priority">низкий-нормальный-высокий</param>
    /// <param name="isBodyHtml">признак html-сообщения</param>
    /// <param name="files">список имен файлов, приложенных к письму</param>
    void AddEmailMessage(string from, string to, string subject, string body, string replyTo,
                                int priority, bool isBodyHtml, IEnumerable<string> files);

    /// <summary>
    /// создает новый email-message
    /// </summary>
    /// <param name="from">от кого</param>
    /// <param name="to">кому</param>
    /// <param name="cc">пoля "копия"</param>
    /// <param name="subject">тема</param>
    /// <param name="body">тело сообщения</param>
    /// <param name="replyTo">поле "ответить на письмо" </param>
    /// <param name="priority">низкий-нормальный-высокий</param>
    /// <param name="isBodyHtml">признак html-сообщения</param>
    /// <param name="files">список имен файлов, приложенных к письму</param>
    void AddEmailMessage(string from, string to, IEnumerable<string> cc, string subject, string body, string replyTo,
                                    int priority, bool isBodyHtml, IEnumerable<string> files);


    /// <summary>
    /// создает новый email-message
    /// </summary>
    /// <param name="from">от кого</param>
    /// <param name="to">кому</param>
    /// <param name="cc">пoля "копия"</param>
    /// <param name="subject">тема</param>
    /// <param name="body">тело сообщения</param>
    /// <param name="replyTo">поле "ответить на письмо" </param>
    /// <param name="priority">низкий-нормальный-высокий</param>
    /// <param name="isBodyHtml">признак html-сообщения</param>
    /// <param name="files">список имен файлов, приложенных к письму</param>
    /// <param name="tryCount">количество попыток посылки сообщения, включая первую</param>
    /// <param name="delay">интервал ожидания прежде, чем повторить попытку</param>
    void AddEmailMessage(string from, string to, IEnumerable<string> cc, string subject, string body, string replyTo,
                                int priority, bool isBodyHtml, IEnumerable<string> files, 
                                    int tryCount, TimeSpan delay);

    /// <summary>
    /// очистить коллекцию писем
    /// </summary>
    void ClearEmailMessages();
  }
}

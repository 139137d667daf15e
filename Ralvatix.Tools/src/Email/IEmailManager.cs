namespace Ralvatix.Tools.Email
{
    /// <summary>
    /// Задает контракт получения доступа к менеджеру почты.
    /// </summary>
    public interface IEmailManager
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
        void AddEmailMessage(string from, string to, string subject, string body, string replyTo, int priority, bool isBodyHtml);

    }
}

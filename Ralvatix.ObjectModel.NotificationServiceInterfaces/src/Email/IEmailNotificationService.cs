namespace Ralvatix.ObjectModel.NotificationServiceInterfaces.Email
{
    /// <summary>
    /// Представляет службу, отвечающую за отправку уведомлений по e-mail.
    /// </summary>
    public interface IEmailNotificationService : INotificationService
    {
        /// <summary>
        /// Возвращает коллекцию настроек отправки электронной почты.
        /// </summary>
        IEmailNotificationSettingsCollection Settings { get; }

        /// <summary>
        /// Возвращает коллекцию настроек SMTP-серверов.
        /// </summary>
        ISMTPServerSettingsCollection SMTPServers { get; }
    }
}

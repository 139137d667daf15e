namespace Ralvatix.ObjectModel.NotificationServiceInterfaces.Sms
{
    /// <summary>
    /// Represents a notification engine for SMS messages.
    /// </summary>
    public interface ISmsNotificationService : INotificationService
    {
        /// <summary>
        /// Gets a collection of settings for SMS notifications.
        /// </summary>
        ISmsNotificationSettingsCollection Settings { get; }
        /// <summary>
        /// Device entries that SMS settings refer to by GsmDeviceName.
        /// </summary>
        IGsmDeviceCollection GSMDevices { get; }
    }
}

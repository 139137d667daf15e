using System.Collections.Generic;

namespace Ralvatix.ObjectModel.NotificationServiceInterfaces
{
    /// <summary>
    /// The notification services registered in a notification manager.
    /// </summary>
    public interface INotificationServicesCollection : IList<INotificationService>
    {
    }
}

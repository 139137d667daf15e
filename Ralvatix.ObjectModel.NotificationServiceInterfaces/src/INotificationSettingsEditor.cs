using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;

namespace Ralvatix.ObjectModel.NotificationServiceInterfaces
{
    /// <summary>
    /// The property sheet in which a notification service's settings are edited.
    /// </summary>
    public interface INotificationSettingsEditor : IPropertySheet
    {
    }
}

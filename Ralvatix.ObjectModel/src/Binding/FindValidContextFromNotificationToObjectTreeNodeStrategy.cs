/*
 * Turns a notification into its owner's owner, the object the notification's container belongs to,
 * and yields null when the notification or its owner is missing; a non-null argument that is not a
 * Notification makes the cast throw.
 */
using Ralvatix.ObjectModel.NotificationManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;

namespace Ralvatix.ObjectModel.Binding
{
    class FindValidContextFromNotificationToObjectTreeNodeStrategy : IObjectProvider
    {
        #region IObjectProvider Members

        public object GetObject(object locatorOwner)
        {
            if (locatorOwner == null)
            {
                return null;
            }
            Notification notification = (Notification)locatorOwner;
            if (notification.Owner == null)
            {
                return null;
            }
            return notification.Owner.Owner;
        }

        #endregion
    }
}

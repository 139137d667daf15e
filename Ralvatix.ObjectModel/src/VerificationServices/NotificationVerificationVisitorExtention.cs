/*
 * Visitor extension that replaces a library notification with the matching notification found in
 * its owner's library part. On success it sets objectsToVisit and isLibObjects and returns true.
 * Otherwise objectsToVisit is left untouched and it returns false.
 */
namespace Ralvatix.ObjectModel.VerificationServices
{
    using Ralvatix.ObjectModel.NotificationManaging;
    using Ralvatix.ObjectModel.Trees;
    using Ralvatix.Tools.TreeWalking;
    using Ralvatix.Tools.VerificationServices;

    internal class NotificationVerificationVisitorExtention : IVerificationVisitorExtention
    {
        /// <summary>
        /// Если Notification есть библиотечной частью, то добавляется еще и часть уведомления, для правильной "дальнейшей проверки (проверка скрипта)"
        /// </summary>
        public bool CheckIsLibraryPart(Tools.TreeWalking.Visitor visitor, object target, ref object[] objectsToVisit, out bool isLibObjects)
        {
            isLibObjects = false;
            Notification notification = target as Notification;
            if (notification != null && notification.IsLibrary)
            {
                TaggedObject taggedObject = notification.Owner as TaggedObject;
                if (taggedObject != null)
                {
                    // The library part node is found from the notification's Context. Any node
                    // that isn't a TaggedObjectLibraryTreeNode makes the method return false.
                    ITreeNode node = (ITreeNode)taggedObject.LibraryPartLocator.Find(notification.Context);
                    TaggedObjectLibraryTreeNode taggedObjectLibraryTreeNode = node as TaggedObjectLibraryTreeNode;
                    if (taggedObjectLibraryTreeNode != null)
                    {
                        // The match is looked up by the notification's Name, giving a one-element
                        // array.
                        objectsToVisit = new INotification[] { taggedObjectLibraryTreeNode.StoredObject.Notifications[notification.Name] };
                        isLibObjects = true;
                        return true;
                    }
                }
            }
            return false;
        }
    }
}

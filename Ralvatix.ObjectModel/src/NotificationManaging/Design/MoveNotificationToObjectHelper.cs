/*
 * Moves a notification onto the stored object of a tree node. If the notification's view
 * controller owner is a primary tree node, or the target is a library node, the original is
 * removed through the delete verb and that same instance is added. Otherwise a clone is added and
 * the original stays where it was.
 */
using System;
using System.Windows.Forms;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools;
using Ralvatix.ObjectModel.Trees;

namespace Ralvatix.ObjectModel.NotificationManaging.Design
{
	public class MoveNotificationToObjectHelper : NotificationActionHelperBase
	{
		public override void DoAction(object parent, object child, string newName)
		{
			Constraints.CheckNotNull(parent, "parent");
			Constraints.CheckNotNull(child, "child");
			Constraints.CheckNotNullOrEmpty(newName, "newName");
			base.DoAction(parent, child, newName);
			INotification notification = (INotification)child;
			// The controller stays open until the add has run and is disposed on either branch.
			using (ViewController viewController = ViewController.GetViewController(notification))
			{
				if ((viewController.ModelItemOwner is TaggedObjectPrimaryTreeNode) || (parent is TaggedObjectLibraryTreeNode))
				{
					viewController.DoVerb(ViewController.DeleteVerbId);
				}
				else
				{
					notification = (INotification)((ICloneable)notification).Clone();
				}
				if (notification.Name != newName)
				{
					notification.Name = newName;
				}
                ((ITaggedObjectTreeNode)parent).StoredObject.Notifications.Add(notification);
			}
		}

		protected override string OperationName
		{
			get { return Ralvatix.ObjectModel.Resources.Strings.NotificationMoved; }
		}
	}
}

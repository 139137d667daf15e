/*
 * Copies a notification onto the stored object of a tree node. After the arguments are checked and
 * the base action runs, a clone of the child is renamed to newName when the names differ and is
 * added to that object's Notifications.
 */
using System;
using System.Windows.Forms;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools;
using Ralvatix.ObjectModel.Trees;

namespace Ralvatix.ObjectModel.NotificationManaging.Design
{
	public class CopyNotificationToObjectHelper : NotificationActionHelperBase
	{
		public override void DoAction(object parent, object child, string newName)
		{
			Constraints.CheckNotNull(parent, "parent");
			Constraints.CheckNotNull(child, "child");
			Constraints.CheckNotNullOrEmpty(newName, "newName");
			base.DoAction(parent, child, newName);
			// The clone is added rather than the child itself, so the source object keeps its own
			// notification unchanged.
			INotification newNotification = (INotification)((ICloneable) child).Clone();
			if(newNotification.Name != newName)
			{
				newNotification.Name = newName;
			}
			((ITaggedObjectTreeNode) parent).StoredObject.Notifications.Add(newNotification);
		}

		protected override string OperationName
		{
			get { return Ralvatix.ObjectModel.Resources.Strings.NotificationAdded; }
		}
	}
}

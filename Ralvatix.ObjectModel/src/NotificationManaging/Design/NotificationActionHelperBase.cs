/*
 * Sets ParentType and ChildType to the node and notification types that the copy and move helpers
 * cast their arguments to.
 */
using System.Windows.Forms;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools;
using Ralvatix.ObjectModel.Trees;

namespace Ralvatix.ObjectModel.NotificationManaging.Design
{
	public class NotificationActionHelperBase : CustomActionBase
	{
		public NotificationActionHelperBase()
		{
			ParentType = typeof (ITaggedObjectTreeNode);
			ChildType = typeof (INotification);
		}
    }
}

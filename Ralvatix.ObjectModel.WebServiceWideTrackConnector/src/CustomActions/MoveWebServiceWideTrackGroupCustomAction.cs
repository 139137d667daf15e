/*
 * Checks whether a tree node that holds a WebServiceWideTrackDAGroup may be dropped onto another
 * tree node, and carries out the move. CheckAction runs the base check first, then requires two
 * distinct TaggedObjectHolderTreeNode arguments, the moved one storing a group. DoAction renames
 * the node and appends it under the destination.
 */
using Ralvatix.ObjectModel.WebServiceWideTrack;
using Ralvatix.ObjectModel.WebServiceWideTrackConnector.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.WebServiceWideTrackConnector.CustomActions
{
	internal sealed class MoveWebServiceWideTrackGroupCustomAction : CustomActionBase
	{
		public override bool CheckAction(object parent, object child)
		{
			if (!base.CheckAction(parent, child))
				return false;

			if (parent == child)
				return false;

			// Destination container
			var dstContainer = parent as TaggedObjectHolderTreeNode;
			// Object that needs to be moved
			var moveGroup = child as TaggedObjectHolderTreeNode;

			// Both source and container?
			if ((dstContainer == null) || (moveGroup == null))
				return false;

			var moveGroupObj = moveGroup.StoredObject as WebServiceWideTrackDAGroup;

			if (moveGroupObj == null)
				return false;

			var connector = moveGroupObj.GetConnector();

			// Going up the destination continer's parent chain and comparing to the object being moved
			for (var container = dstContainer; container != null; container = container.Parent as TaggedObjectHolderTreeNode)
				if (moveGroup.Owner != container && container.StoredObject == connector)
					return true;

			return false;
		}

		public override void DoAction(object parent, object child, string newName)
		{
		    base.DoAction(parent, child, newName);

		    // Destination container
			var objectTree = parent as ObjectTree;
            // An ObjectTree parent means its root node is the destination; any other parent must
            // be a TaggedObjectHolderTreeNode or the cast throws.
            ObjectTreeNode dstContainer = objectTree != null ? objectTree.RootNode : (TaggedObjectHolderTreeNode)parent;
			var tagObj = (TaggedObjectHolderTreeNode)child;
			tagObj.Name = newName;
            // Passing Nodes.Count as the index places the node after all existing children.
            dstContainer.Tree.MoveNode(tagObj, dstContainer, dstContainer.Nodes.Count);
		}

		protected override string OperationName
		{
			get { return Strings.WebServiceWideTrackGroupMoved; }
		}
	}
}

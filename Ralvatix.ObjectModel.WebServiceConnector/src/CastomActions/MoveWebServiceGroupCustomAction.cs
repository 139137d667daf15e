/*
 * Checks and performs moves of a tree node holding a WebServiceGroup onto another node.
 * CheckAction accepts the move only if the target, or one of its ancestors, stores the group's own
 * connector and is not the child's Owner. DoAction then renames the child and moves it under the
 * target, using the tree's root node when the target is the ObjectTree itself.
 */
using System.Windows.Forms;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.WebServiceConnector.Resources;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.WebServiceConnector.CastomActions
{
	internal sealed class MoveWebServiceGroupCustomAction : CustomActionBase
	{

		public override bool CheckAction(object parent, object child)
		{
			if (!base.CheckAction(parent, child)) return false;
			if(parent == child) return false;

			TaggedObjectHolderTreeNode parentNode = parent as TaggedObjectHolderTreeNode;
			TaggedObjectHolderTreeNode childNode = child as TaggedObjectHolderTreeNode;

			if (parentNode == null || childNode == null) return false;

			WebServiceGroup ws = childNode.StoredObject as WebServiceGroup;
			if (ws == null) return false;
			
			WebServiceConnectorObject wsconnector = ws.GetConnector();
			// Walks upward from the target, so a group can only move within the subtree of its own
			// connector.
			for (TaggedObjectHolderTreeNode tnode = parentNode; tnode != null; tnode = tnode.Parent as TaggedObjectHolderTreeNode)
			{
				if (childNode.Owner != tnode && ((object)tnode.StoredObject == (object)wsconnector))
					return true;
			}
			return false;
		}

		public override void DoAction(object parent, object child, string newName)
		{
			base.DoAction(parent, child, newName);

			ObjectTree objTree = parent as ObjectTree;
			ObjectTreeNode tnParent = objTree != null ? objTree.RootNode : (TaggedObjectHolderTreeNode)parent;

			TaggedObjectHolderTreeNode tnChild = (TaggedObjectHolderTreeNode)child;
			tnChild.Name = newName;
			// Passing Nodes.Count as the index places the moved node after all of the target's
			// existing children.
			tnParent.Tree.MoveNode(tnChild, tnParent, tnParent.Nodes.Count);
		}

		protected override string OperationName
		{
			get
			{
				return Strings.WebServiceGroupMoved;
			}
		}
	}
}

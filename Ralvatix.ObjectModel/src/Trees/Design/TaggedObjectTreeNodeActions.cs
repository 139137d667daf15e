/*
 * Mirrors changes in a tagged object's presentation and tag descriptor collections in the owner's
 * tree view. Each handler wraps its work in BeginUpdate and EndUpdate. An Add places the new node
 * under the element's owner's owner. Any other action removes the node only when the element
 * already has a view tag. A newly added presentation also becomes the selected node, while a new
 * tag descriptor does not.
 */
using System;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.PresentationManaging.Design;
using Ralvatix.ObjectModel.ProjectManaging;
using System.ComponentModel;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.TagManaging.Design;
using Ralvatix.Tools.ViewControllers.Trees;
using System.Windows.Forms;

namespace Ralvatix.ObjectModel.Trees.Design
{
	public class TaggedObjectTreeNodeActions : TaggedObjectHolderTreeNodeTreeNodeActions
	{
		private ITaggedObject TaggedObject
		{
			// Item must implement ITaggedObjectTreeNode; any other item makes the cast throw
			// InvalidCastException.
			get { return ((ITreeNode)(ITaggedObjectTreeNode)Item).StoredObject; }
		}

		protected override void Initialize()
		{
			base.Initialize();
		}

		public override void Dispose()
		{
			base.Dispose();
		}

		private void PresentationsChanged(Object sender, CollectionChangeEventArgs e)
		{
			Owner.TreeView.BeginUpdate();
			try
			{
				if (e.Action == CollectionChangeAction.Add)
				{
					AddPresentation((IPresentation) e.Element, false);
				}
				else
				{
					TreeNodeViewControllerTag tag = Owner.TreeViewHelper.GetTagByObject(e.Element);
					if (tag != null)
					{
						RemovePresentation((IPresentation) e.Element);
					}
				}
			}
			finally
			{
				Owner.TreeView.EndUpdate();
			}
		}

		private void TagDescriptorsChanged(Object sender, CollectionChangeEventArgs e)
		{
			Owner.TreeView.BeginUpdate();
			try
			{
				if (e.Action == CollectionChangeAction.Add)
				{
					AddTagDescriptor((TagDescriptor) e.Element, false);
				}
				else
				{
					TreeNodeViewControllerTag tag = Owner.TreeViewHelper.GetTagByObject(e.Element);
					if (tag != null)
					{
						RemoveTagDescriptor((TagDescriptor) e.Element);
					}
				}
			}
			finally
			{
				Owner.TreeView.EndUpdate();
			}
		}

		private void AddTagDescriptor(TagDescriptor item, Boolean isExpand)
		{
			// Added with the flag telling the helper the node has no children.
			Owner.TreeViewHelper.AddObjectToTreeView(item.Owner.Owner, item, false, isExpand);
		}

		private void RemoveTagDescriptor(TagDescriptor item)
		{
			// The empty scope alone performs the removal.
			using (Owner.TreeViewHelper.BeginRemoveObjectFromTreeView(item))
			{
			}
		}

		private void AddPresentation(IPresentation item, Boolean isExpand)
		{
			// The presentation is cast to IProjectItemBoundObject to reach its owner, so a
			// presentation not implementing it throws.
			Owner.TreeView.SelectedNode = Owner.TreeViewHelper.AddObjectToTreeView(((IProjectItemBoundObject)item).Owner.Owner, item, false, isExpand);
		}

		private void RemovePresentation(IPresentation item)
		{
			using (Owner.TreeViewHelper.BeginRemoveObjectFromTreeView(item))
			{
			}
		}
	}
}

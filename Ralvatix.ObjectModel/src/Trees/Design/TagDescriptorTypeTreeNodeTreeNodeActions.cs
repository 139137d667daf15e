/*
 * Controls the node of a tag descriptor type tree node. Its text follows NameChanged between
 * Initialize and Dispose, and only visible folder children become child nodes. AddToTree orders
 * siblings so that folders come before other nodes, using each node's place among the parent
 * object's children.
 */
using System;

using System.Windows.Forms;

using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.ViewControllers.Trees;

using Ralvatix.Tools.Collections;


namespace Ralvatix.ObjectModel.Trees.Design
{
	public class TagDescriptorTypeTreeNodeTreeNodeActions : Ralvatix.Tools.ViewControllers.Trees.TreeNodeActions
	{
		#region Private methods

		private TagDescriptorTypeTreeNode TagDescriptorTypeTreeNode
		{
			get
			{
				return (TagDescriptorTypeTreeNode)Item;
			}
		}

		#endregion


		#region Protected methods

		protected override void Initialize()
		{
			base.Initialize ();
			this.TagDescriptorTypeTreeNode.NameChanged +=
				new System.ComponentModel.PropertyChangedEventHandler( this.NameChanged );
		}

		public override void Dispose()
		{
			this.TagDescriptorTypeTreeNode.NameChanged -=
				new System.ComponentModel.PropertyChangedEventHandler( this.NameChanged );

			base.Dispose ();
		}

		protected override void AddSubItems()
		{
			// The foreach casts each child to TagDescriptorTypeTreeNode, so a child of another
			// type throws InvalidCastException.
			foreach ( TagDescriptorTypeTreeNode node in this.TagDescriptorTypeTreeNode.Nodes)
			{
                // Hidden folders and non-folders are skipped; the expand marker depends on
                // FoldersCount.
                if (node.IsFolder && node.Visible)
				{
                    this.Owner.TreeViewHelper.AddObjectToTreeView(
                        this.TagDescriptorTypeTreeNode,
                        node, node.Nodes.FoldersCount != 0, true);
				}
			}
		}

		/// <summary>
		/// </summary>
		/// <param name="node"></param>
		/// <param name="parentNodes"></param>
		/// <returns>New node added to the tree</returns>
		/// <exception cref="System.ArgumentNullException">Thrown when
		/// the <paramref name="parentNodes"/> is null.</exception>
        protected override TreeNode AddToTree(TreeNode node, TreeNodeCollection parentNodes)
        {
            if (parentNodes == null)
            {
                throw new ArgumentNullException("parentNodes", Strings.ArgumentNull);
            }
            ObjectTreeNode nim =
                TagDescriptorTypeTreeNode.Parent;

            // The folder counts look only at IsFolder, so hidden folders count toward positions
            // too.
            int len = ((Collection<ObjectTreeNode, SingleThreadSynchronizer>)nim.Nodes).Count;
            int foldersCount = 0;
            // Starts at -1 so that, on reaching a folder node, it equals the number of folders
            // before it.
            int foldersCounter = -1;
            for (int i = 0; i < len; i++)
            {
                if (((Collection<ObjectTreeNode, SingleThreadSynchronizer>)nim.Nodes)[i].IsFolder)
                {
                    foldersCount++;
                }
            }

            for (int i = 0; i < len; i++)
            {
                if (((Collection<ObjectTreeNode, SingleThreadSynchronizer>)nim.Nodes)[i].IsFolder)
                {
                    foldersCounter++;
                }

                if (
                    ((Collection<ObjectTreeNode, SingleThreadSynchronizer>)nim.Nodes)[i] ==
                    TagDescriptorTypeTreeNode)
                {
                    if (TagDescriptorTypeTreeNode.IsFolder)
                    {
                        // A folder goes at its rank among folders: with children [N, F, F], the
                        // folder at 2 goes to 1.
                        parentNodes.Insert(i > foldersCounter ? foldersCounter : i, node);
                    }
                    else
                    {
                        // A non-folder goes at its own index but not before the last folder: with
                        // [F, F, N], the N at 2 stays at 2; with [N, F, F], the N at 0 goes to 2.
                        parentNodes.Insert(i > foldersCount ? i : foldersCount, node);
                    }
                    break;
                }
            }

            return node;
        }
		
		#endregion
	}
}

/*
 * Controls the tree node of a script descriptor type tree node. The node's text follows
 * NameChanged between Initialize and Dispose, and only folder children are added as child nodes.
 * AddToTree orders siblings so that folders come first, each at a position worked out from the
 * parent object's children.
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
	public class ScriptDescriptorTypeTreeNodeTreeNodeActions : Ralvatix.Tools.ViewControllers.Trees.TreeNodeActions
	{
		#region Private methods

		private ScriptDescriptorTypeTreeNode ScriptDescriptorTypeTreeNode
		{
			get
			{
				return (ScriptDescriptorTypeTreeNode)Item;
			}
		}

		#endregion


		#region Protected methods

		protected override void Initialize()
		{
			base.Initialize ();
			this.ScriptDescriptorTypeTreeNode.NameChanged +=
				new System.ComponentModel.PropertyChangedEventHandler( this.NameChanged );
		}

		public override void Dispose()
		{
			this.ScriptDescriptorTypeTreeNode.NameChanged -=
				new System.ComponentModel.PropertyChangedEventHandler( this.NameChanged );

			base.Dispose ();
		}

		protected override void AddSubItems()
		{
			// Non-folder children are skipped; each folder gets an expand marker only when it has
			// folder children of its own.
			foreach ( ObjectTreeNode node in this.ScriptDescriptorTypeTreeNode.Nodes )
			{
				if ( node.IsFolder )
				{
					this.Owner.TreeViewHelper.AddObjectToTreeView( 
						this.ScriptDescriptorTypeTreeNode, 
						node, node.Nodes.FoldersCount != 0, true );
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
		protected override TreeNode AddToTree( TreeNode node, TreeNodeCollection parentNodes )
		{
			if ( parentNodes == null )
			{
				throw new ArgumentNullException("parentNodes", Strings.ArgumentNull );
			}
            ObjectTreeNode nim = 
                ScriptDescriptorTypeTreeNode.Parent;

            // Counts every child of the parent object, shown or not, and how many of those
            // children are folders.
            int len = ((Collection<ObjectTreeNode, SingleThreadSynchronizer>)nim.Nodes).Count;
            int foldersCount = 0;
            // Starts at -1 so that, once the loop reaches this node, it holds the number of
            // folders before a folder node.
            int foldersCounter = -1;
            for (int i = 0; i < len; i++)
            {
                if (((Collection<ObjectTreeNode, SingleThreadSynchronizer>)nim.Nodes)[i].IsFolder)
                {
                    foldersCount++;
                }
            }

            for ( int i = 0; i < len; i++ )
            {
                if (((Collection<ObjectTreeNode, SingleThreadSynchronizer>)nim.Nodes)[i].IsFolder)
                {
                    foldersCounter++;
                }

                if ( 
                    ((Collection<ObjectTreeNode, SingleThreadSynchronizer>) nim.Nodes)[i] == 
                    ScriptDescriptorTypeTreeNode )
                {
                    if (ScriptDescriptorTypeTreeNode.IsFolder)
                    {
                        // foldersCounter never exceeds i, so a folder goes at its rank among
                        // folders: with children [F, N, F], the second folder goes to 1.
                        parentNodes.Insert(i > foldersCounter ? foldersCounter : i, node);
                    }
                    else
                    {
                        // A non-folder goes at its own index but never before the last folder:
                        // with children [F, N, F, N], the N at 1 goes to 2 and the N at 3 stays at
                        // 3.
                        parentNodes.Insert(i > foldersCount ? i : foldersCount, node);
                    }
                    break;
                }
            }

			// If this node is not among its parent's children, nothing is inserted.
			return node;
		}
		
		#endregion
	}
}

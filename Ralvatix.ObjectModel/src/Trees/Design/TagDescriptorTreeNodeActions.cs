/*
 * Controls the node of one tag descriptor: its text follows NameChanged between Initialize and
 * Dispose, and it has no children. AddToTree puts it right after the nearest earlier descriptor of
 * the same owner that is already shown, or at the top if none is.
 */
using System;

using System.Windows.Forms;

using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.ViewControllers.Trees;



namespace Ralvatix.ObjectModel.Trees.Design
{
    public class TagDescriptorTreeNodeActions : Ralvatix.Tools.ViewControllers.Trees.TreeNodeActions
	{
		#region Public methods

		private TagDescriptor TagDescriptor
		{
			get
			{
				return (TagDescriptor)Item;
			}
		}

		protected override void Initialize()
		{
			base.Initialize();
			this.TagDescriptor.NameChanged +=
				new System.ComponentModel.PropertyChangedEventHandler( this.NameChanged );
		}

		public override void Dispose()
		{
			this.TagDescriptor.NameChanged -=
				new System.ComponentModel.PropertyChangedEventHandler( this.NameChanged );

			base.Dispose();
		}

		protected override void AddSubItems()
		{
		}

		/// <summary>
		/// </summary>
		/// <param name="node"></param>
		/// <param name="parentNodes"></param>
		/// <returns>New node added to the tree</returns>
		/// <exception cref="System.ArgumentNullException">Thrown when
		/// the <paramref name="parentNodes"/> is null.</exception>
		protected override TreeNode AddToTree( 
            TreeNode node, 
            TreeNodeCollection parentNodes )
		{
			if ( parentNodes == null )
			{
				throw new ArgumentNullException("parentNodes", Strings.ArgumentNull );
			}

            // The descriptor's owner must be an ITaggedObject; its TagDescriptors list sets the
            // order.
            ITaggedObject taggedObject =
                (ITaggedObject)this.TagDescriptor.Owner;

            int index = 0;

            for (int i = 0; i < taggedObject.TagDescriptors.Count; i++)
            {
                if (taggedObject.TagDescriptors[i] == this.TagDescriptor)
                {
                    TreeNodeViewControllerTag tag;
                    // Example: descriptors [T0, T1, T2], with T1 not shown and T0 at position 0.
                    // Inserting T2 skips T1, finds T0 and uses index 1; with nothing earlier
                    // shown, index stays 0.
                    for (int j = i; j > 0; j--)
                    {
                        tag = this.Owner.TreeViewHelper.GetTagByObject(taggedObject.TagDescriptors[j - 1]);

                        if (parentNodes.Contains(tag.Owner))
                        {
                            index = parentNodes.IndexOf(tag.Owner) + 1;
                            break;
                        }
                    }
                    parentNodes.Insert(index, node);
                    break;
                }
            }

			// A descriptor missing from its owner's list is not inserted, yet the node is still
			// returned.
			return node;
		}


		#endregion
	}
}

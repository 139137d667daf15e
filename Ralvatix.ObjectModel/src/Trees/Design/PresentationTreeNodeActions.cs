/*
 * Controls the tree node that shows one presentation of a tagged object. The node's text follows
 * the presentation's NameChanged event from Initialize until Dispose, and the node never gets
 * children. AddToTree places the node after the nearest earlier presentation of the same owner
 * that is already shown. If none is shown, it goes after the owner's tag descriptor nodes when
 * those are present.
 */
using System;

using System.Windows.Forms;

using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.Tools.ViewControllers.Trees;

using Ralvatix.ObjectModel.PresentationManaging;



namespace Ralvatix.ObjectModel.Trees.Design
{

    public class PresentationTreeNodeActions : Ralvatix.Tools.ViewControllers.Trees.TreeNodeActions
    {

        #region Public methods

        protected IPresentation Presentation
        {
            get
            {
                return (IPresentation)Item;
            }
        }

        protected override void Initialize()
        {
            base.Initialize();
            this.Presentation.NameChanged +=
                new System.ComponentModel.PropertyChangedEventHandler( this.NameChanged );
        }

        public override void Dispose()
        {
            this.Presentation.NameChanged -=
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
        protected override TreeNode AddToTree( TreeNode node, TreeNodeCollection parentNodes )
        {
            if ( parentNodes == null )
            {
                throw new ArgumentNullException("parentNodes", Strings.ArgumentNull );
            }

            int index = 0;

            // The presentation is taken as an IProjectItemBoundObject and its owner as an
            // ITaggedObject, whose Presentations and TagDescriptors lists set the order.
            ITaggedObject taggedObject =
                (ITaggedObject)((IProjectItemBoundObject)this.Presentation).Owner;

            for (int i = 0; i < taggedObject.Presentations.Count; i++)
            {
                if (taggedObject.Presentations[i] == this.Presentation)
                {
                    TreeNodeViewControllerTag tag;
                    // Walks back through earlier presentations; while none of them is shown, index
                    // is set to the tag descriptor count if the first descriptor's node is
                    // present. Example: two shown descriptors and presentations P0..P2 with only
                    // P0 shown, at position 2. Inserting P2 checks P1 (absent, so index becomes
                    // 2), then finds P0 and gives 3.
                    for (int j = i; j > 0; j--)
                    {
                        tag = this.Owner.TreeViewHelper.GetTagByObject(taggedObject.Presentations[j - 1]);

                        if (parentNodes.Contains(tag.Owner))
                        {
                            index = parentNodes.IndexOf(tag.Owner) + 1;
                            break;
                        }
                        else if (taggedObject.TagDescriptors.Count > 0)
                        {
                            tag = this.Owner.TreeViewHelper.GetTagByObject(taggedObject.TagDescriptors[0]);
                            if (parentNodes.Contains(tag.Owner))
                            {
                                index = taggedObject.TagDescriptors.Count;
                            }
                        }
                    }
                    // The first presentation has no earlier sibling, so it goes after the shown
                    // tag descriptors: with three descriptors shown, index becomes 0 + 3.
                    if (taggedObject.TagDescriptors.Count > 0 && i == 0)
                    {
                        tag = this.Owner.TreeViewHelper.GetTagByObject(taggedObject.TagDescriptors[0]);
                        if (parentNodes.Contains(tag.Owner))
                        {
                            index += taggedObject.TagDescriptors.Count;
                        }
                    }
                    parentNodes.Insert(index, node);
                    break;
                }
            }

            // A presentation missing from its owner's list is not inserted, yet the node is still
            // returned.
            return node;
        }



        #endregion
    }
}

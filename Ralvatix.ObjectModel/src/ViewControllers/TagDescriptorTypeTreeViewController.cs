/*
 * Adapts the tag-type node controller to the tree object itself. ModelItem is the whole tree, so
 * the node-based logic runs on its root node. The name is always the localized TagTypes string,
 * and renaming is ignored.
 */
using System;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Resources;
using Verb = Ralvatix.Tools.Verb;

namespace Ralvatix.ObjectModel.ViewControllers
{
    public class TagDescriptorTypeTreeViewController : TagDescriptorTypeTreeNodeViewController
    {
        /// <summary>
        /// The tree's owner is its project item rather than a node or another tree.
        /// </summary>
        public override object ModelItemOwner
        {
            get
            {
                return ((IProjectItemBoundObject)ModelItem).ProjectItem;
            }
        }

        public override string Name
        {
            get
            {
                return Strings.TagTypes;
            }
            set
            {
            }
        }

        /// <summary>
        /// Every inherited member that goes through this property works on the root node, as for a
        /// folder.
        /// </summary>
        protected override TagDescriptorTypeTreeNode ModelItemAsTagDescriptorTypeTreeNode
        {
            get
            {
                return (TagDescriptorTypeTreeNode)((ObjectTree)ModelItem).RootNode;
            }
        }

        protected override bool IsVerbEnabledImpl(Verb verb)
        {
            if (verb == null)
            {
                throw new ArgumentNullException("verb", Strings.ArgumentNull);
            }

            // The tree as a whole can never be deleted; all other verbs follow the root-node
            // rules.
            if (verb.Id == ProjectItemBoundObjectViewController.DeleteVerbId)
            {
                return false;
            }


            return base.IsVerbEnabledImpl(verb);
        }
    }
}

/*
 * Extension helpers for building an object model in code. They save the open project, add folders,
 * tagged objects and library-based children under a tree node, and bind one tag descriptor to
 * another. Folders are tagged-object nodes with no stored object. The two library helpers differ
 * only in whether the added child links to the library node or is a copy of it. Every BindTags
 * overload funnels into the four-argument form, which fills in defaults and replaces the source
 * tag's binder.
 */
using System.Windows.Forms;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel
{
    public static class ObjectModelBuilder
    {
        public static void SaveProject()
        {
            if (Project.Instance != null)
                Project.Instance.Save();
        }

        public static ObjectTreeNode AddFolderToObjectTreeNode(this ObjectTreeNode parent, string name)
        {
            // A folder is a tagged-object node with a null stored object, so it gets the same name
            // checks and the same holder-node requirement.
            return parent.AddTaggedObject(name, null);
        }

        public static ObjectTreeNode AddTaggedObject(this ObjectTreeNode parent, string name, TaggedObject taggedObject)
        {
            Constraints.CheckNotNull(parent, "parent");
            Constraints.CheckNotNullOrEmpty(name, "name");

            // Only holder nodes accept children here. Any other parent returns null without adding
            // anything, so callers must check the result.
            var holderNode = parent as TaggedObjectHolderTreeNode;
            if (holderNode != null)
            {
                var node = ((TaggedObjectTree)holderNode.Tree).CreateNode(name, taggedObject);
                holderNode.Nodes.Add(node);
                return node;
            }
            return null;
        }

        public static ObjectTreeNode AddFromLibrary(this ObjectTreeNode parent, string name, ObjectTreeNode libraryNode)
        {
            Constraints.CheckNotNull(parent, "parent");
            Constraints.CheckNotNullOrEmpty(name, "name");

            // Link adds a child that stays tied to the library node; the WithoutLink variant below
            // passes Copy for an independent child.
            return parent.ConvertNodeAndAddAsChild(libraryNode, DragDropEffects.Link, name);
        }

        public static ObjectTreeNode AddFromLibraryWithoutLink(this ObjectTreeNode parent, string name, ObjectTreeNode libraryNode)
        {
            Constraints.CheckNotNull(parent, "parent");
            Constraints.CheckNotNullOrEmpty(name, "name");

            return parent.ConvertNodeAndAddAsChild(libraryNode, DragDropEffects.Copy, name);
        }

        public static void BindTags(this TagDescriptor fromTag, TagDescriptor toTag)
        {
            // The typed null selects the four-argument overload instead of the params one. A null
            // attribute list there means "pair attributes by name", and the direction defaults to
            // GetFromRemote.
            fromTag.BindTags(toTag, null as StringPair[], DataExchangeDirection.GetFromRemote);
        }

        public static void BindTags(this TagDescriptor fromTag, TagDescriptor toTag,
                                    DataExchangeDirection direction)
        {
            fromTag.BindTags(toTag, null as StringPair[], direction);
        }

        public static void BindTags(this TagDescriptor fromTag, TagDescriptor toTag,
                                    params StringPair[] attributes)
        {
            fromTag.BindTags(toTag, attributes, DataExchangeDirection.GetFromRemote);
        }

        public static void BindTags(this TagDescriptor fromTag, TagDescriptor toTag,
                                    StringPair[] attributes, DataExchangeDirection direction)
        {
            // The locator to the target tag is built relative to the source tag's owner's owner,
            // using whichever path type is preferred between the two.
            var locator = TagDescriptorLocator.Load(toTag, fromTag.Owner.Owner,
                                                    TagDescriptorLocator.GetPreferredPathType(toTag, fromTag.Owner.Owner));
            // With no explicit attributes, pairs are generated from attributes that share a name
            // on both tags.
            var binder = new TagBinder(locator, attributes ?? TagBinder.GetPairsWithSameName(fromTag, toTag, false),
                                       direction);
            // Assigning the binder replaces any binder the source tag already had.
            fromTag.TagBinder = binder;
        }
    }
}

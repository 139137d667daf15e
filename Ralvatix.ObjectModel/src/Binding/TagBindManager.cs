/*
 * Registers a tag binder with this manager. It resolves the tree node that the binder's locator
 * points at from the given context and starts listening to that node's tagged tree. It then
 * creates one attribute-to-attribute bound value per attribute pair and activates each at once
 * unless there is no project item or it is in design mode.
 */
namespace Ralvatix.ObjectModel.Binding
{
    using Ralvatix.ObjectModel.Resources;
	using System;

    public class TagBindManager : AttributeBindManager, ITagBindService
    {
        public void RegisterBinder(TagBinder binder, string tagName, object context)
        {
            if (binder == null)
            {
                throw new ArgumentNullException("binder", Strings.ArgumentNull);
            }
            if (tagName == null)
            {
                throw new ArgumentNullException("tagName", Strings.ArgumentNull);
            }
            if (tagName.Length == 0)
            {
                throw new Tools.ArgumentEmptyException("tagName", Strings.NameEmpty);
            }
            var locator = (TagDescriptorLocator)binder.Locator;
            var node = (Trees.ObjectTreeNode)locator.ObjectLocator.Find(context);
            // A context that the locator cannot resolve is ignored silently, so nothing is
            // listened to or registered.
            if (node == null)
            {
                return;
            }

            AddTaggedObjectTreeToListen((Trees.TaggedObjectTree)node.Tree);

            var taggedNode = (Trees.ITaggedObjectTreeNode)node;
            var taggedContext = (Trees.ITaggedObjectTreeNode)context;
            foreach (var pair in binder.GetAttributePairs())
            {
                var value = new AttributeToAttributeBoundValue(binder,taggedContext,tagName,taggedNode,locator.TagDescriptorName, pair);
                var projectItem = ProjectItem;
                // In design mode, or with no project item, the value is only stored and not
                // activated.
                if ((projectItem != null) && (!projectItem.IsDesignMode))
                {
                    value.Activate();
                }
                AddAttributeBoundValue(value);

            }
        }
    }
}

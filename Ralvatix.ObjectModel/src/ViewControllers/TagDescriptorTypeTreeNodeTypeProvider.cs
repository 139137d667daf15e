/*
 * Maps a tag-type tree node to the type the view layer should treat it as. A folder reports the
 * node's own type, any other node reports its stored object's type, and a null item throws.
 */
using System;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.ViewControllers
{
    public class TagDescriptorTypeTreeNodeTypeProvider : TypeProvider
    {
        public override Type GetModelItemType(object item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item", Strings.ArgumentNull);
            }

            TagDescriptorTypeTreeNode node = (TagDescriptorTypeTreeNode)item;
            if (node.IsFolder)
            {
                return item.GetType();
            }
            else
            {
                return node.StoredObject.GetType();
            }
        }
    }
}

/*
 * Reports the model item type of a script descriptor type tree node. Folder nodes give their own
 * runtime type, while every other node gives the runtime type of its StoredObject.
 */
using System;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.ViewControllers
{
    public class ScriptDescriptorTypeTreeNodeTypeProvider : TypeProvider
    {
        public override Type GetModelItemType(object item)
        {
            if (item == null)
                throw new ArgumentNullException("item", Strings.ArgumentNull);

            // A null item throws ArgumentNullException, and an item of any other type fails this
            // cast with InvalidCastException.
            ScriptDescriptorTypeTreeNode node = (ScriptDescriptorTypeTreeNode)item;

            if (node.IsFolder)
                return item.GetType();
            else
                return node.StoredObject.GetType();
        }
    }
}

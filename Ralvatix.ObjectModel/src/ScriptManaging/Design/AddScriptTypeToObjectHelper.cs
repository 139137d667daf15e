/*
 * Adds a new script descriptor to a tagged object's tree node, built from a script-type tree node.
 * CheckAction allows this only when the base check passes, the child is not a folder and the
 * parent is an ITaggedObjectTreeNode. DoAction then builds the descriptor from the new name plus
 * the script type's description and stored object.
 */
namespace Ralvatix.ObjectModel.ScriptManaging.Design
{
    using Ralvatix.ObjectModel.Trees;
    using Ralvatix.Tools.Utilities;

    public class AddScriptTypeToObjectHelper : ScriptTypeActionHelperBase
    {
        #region AddActionHelperBase Members

        public override void DoAction(object parent, object child, string newName)
        {
            base.DoAction(parent, child, newName);
            // Both casts assume CheckAction accepted this pair; other node types throw
            // InvalidCastException.
            var scriptType = (ScriptDescriptorTypeTreeNode)child;
            var newScriptDescriptor = new ScriptDescriptor(newName, scriptType.StoredObject.Description, scriptType.StoredObject);
            var taggedObjectTreeNode = (ITaggedObjectTreeNode)parent;
            taggedObjectTreeNode.StoredObject.ScriptDescriptors.Add(newScriptDescriptor);
        }

        public override bool CheckAction(object parent, object child)
        {
            Constraints.CheckNotNull(parent, "parent");
            Constraints.CheckNotNull(child, "child");
            if (!base.CheckAction(parent, child))
                return false;

            if (((ObjectTreeNode)child).IsFolder)
            {
                return false;
            }
            if (!(parent is ITaggedObjectTreeNode))
            {
                return false;
            }
            return true;
        }


        #endregion

        protected override string OperationName
        {
            get { return Resources.Strings.ScriptAdded; }
        }
    }
}

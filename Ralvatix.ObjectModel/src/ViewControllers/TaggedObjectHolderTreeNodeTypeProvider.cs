/*
 * Resolves a tree node's model type: a folder reports its own node type, and any other node
 * reports its stored object's type.
 */
using System;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.ViewControllers {
	#region TaggedObjectHolderTreeNodeTypeProvider
	public class TaggedObjectHolderTreeNodeTypeProvider : TypeProvider {
		public override Type GetModelItemType( object item ) {
			if( item == null ) {
				throw new ArgumentNullException( "item", Strings.ArgumentNull );
			}
			// Non-folder items must be ITaggedObjectTreeNode.
			ObjectTreeNode node = (ObjectTreeNode)item;
			if( node.IsFolder ) {
				return item.GetType();
			}
			return ( (ITaggedObjectTreeNode)item ).StoredObject.GetType();
		}
	}
	#endregion TaggedObjectHolderTreeNodeTypeProvider
}

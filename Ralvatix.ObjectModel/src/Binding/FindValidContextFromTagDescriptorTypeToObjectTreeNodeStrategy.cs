/*
 * Resolves a context from a TagDescriptorType: its owner when that owner is an ObjectTreeNode,
 * otherwise null.
 */
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.Binding
{
	public class FindValidContextFromTagDescriptorTypeToObjectTreeNodeStrategy: IObjectProvider
	{
		#region Implementation of IObjectLocatorStrategy

		public object GetObject(object locatorOwner)
		{
			if (locatorOwner == null)
				return null;
            
			// Any non-null argument of another type throws InvalidCastException here.
			TagDescriptorType tdType= (TagDescriptorType)locatorOwner;

			if (tdType.Owner as ObjectTreeNode == null)
				return null;
            
			return tdType.Owner;
		}

		#endregion
	}
}

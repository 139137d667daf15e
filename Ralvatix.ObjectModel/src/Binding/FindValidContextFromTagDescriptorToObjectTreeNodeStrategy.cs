/*
 * Resolves a context from a TagDescriptor as the owner of its owner, yielding null when the
 * argument or its direct owner is null.
 */
using Ralvatix.Tools;
using Ralvatix.ObjectModel.TagManaging;

namespace Ralvatix.ObjectModel.Binding
{
	public class FindValidContextFromTagDescriptorToObjectTreeNodeStrategy: IObjectProvider
	{
		#region Implementation of IObjectLocatorStrategy

		public object GetObject(object locatorOwner)
		{
			if (locatorOwner == null)
				return null;

			TagDescriptor td = (TagDescriptor)locatorOwner;
            if (td.Owner == null)
				return null;
			return td.Owner.Owner;
		}

		#endregion
	}
}

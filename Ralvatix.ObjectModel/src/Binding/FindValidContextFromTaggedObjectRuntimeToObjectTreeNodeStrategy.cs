/*
 * Gives locators an ObjectTreeNode context read from a TaggedObjectRuntime owner.
 */
using System;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.Binding
{
	public class FindValidContextFromTaggedObjectRuntimeToObjectTreeNodeStrategy : IObjectProvider
	{
		#region IObjectProvider Members

		public object GetObject(object locatorOwner)
		{
			if (locatorOwner == null)
			{
				throw new ArgumentNullException("locatorOwner", Strings.ArgumentNull);
			}
			// A null owner throws; any other owner must be a TaggedObjectRuntime.
			return ((TaggedObjectRuntime)locatorOwner).ObjectTreeNode;
		}
		#endregion
	}
}

/*
 * Resolves a context from a ScriptDescriptorType: its owner if that owner is an ObjectTreeNode,
 * otherwise null.
 */
using Ralvatix.ObjectModel.ScriptManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.Binding
{
	public class FindValidContextFromScriptDescriptorTypeToObjectTreeNodeStrategy : IObjectProvider
	{
		#region Implementation of IObjectLocatorStrategy

		public object GetObject(object locatorOwner)
		{
			if (locatorOwner == null)
				return null;

			// Any non-null argument of another type throws InvalidCastException here.
			ScriptDescriptorType sdType= (ScriptDescriptorType)locatorOwner;

			if (sdType.Owner as ObjectTreeNode == null)
				return null;

			return sdType.Owner;
		}

		#endregion 
	}
}

/*
 * Gives locators an ObjectTreeNode context by reading it from an owner that implements
 * IObjectTreeNodeProvider.
 */
using System;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.Binding
{
	public class FindValidContextFromObjectTreeNodeProviderToObjectTreeNodeStrategy : IObjectProvider
	{
		#region IObjectProvider Members

		public object GetObject(object locatorOwner)
		{
			if (locatorOwner == null)
			{
				throw new ArgumentNullException("locatorOwner", Strings.ArgumentNull);
			}
			// A null owner throws; any other owner must implement IObjectTreeNodeProvider for the
			// cast.
			return ((IObjectTreeNodeProvider)locatorOwner).ObjectTreeNode;
		}
		#endregion
	}
}

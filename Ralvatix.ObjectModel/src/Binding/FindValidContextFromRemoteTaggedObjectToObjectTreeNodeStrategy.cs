/*
 * Gives locators a context from an IProjectItemBoundObject by returning its Owner.
 */
using System;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.Binding
{
	public class FindValidContextFromRemoteTaggedObjectToObjectTreeNodeStrategy : IObjectProvider
	{
		#region IObjectProvider Members

		public object GetObject(object locatorOwner)
		{
			if (locatorOwner == null)
			{
				throw new ArgumentNullException("locatorOwner", Strings.ArgumentNull);
			}
			// A null owner throws; any other owner must implement IProjectItemBoundObject.
			return ((IProjectItemBoundObject)locatorOwner).Owner;
		}
		#endregion
	}
}

using Ralvatix.Tools.Base;

namespace Ralvatix.Tools.Scripting.Helpers
{
	/// <summary>
	/// Finds the object that owns the web services a script refers to.
	/// </summary>
	public static class WebServiceScriptHelper
	{
		/// <summary>
		/// Walks up from the given object (a script client or a model item) through its owners
		/// and returns the first one that holds web service scripts, or null.
		/// </summary>
		public static IWebSvcScript GetWebServicesOwner(object item)
		{
			while (item != null)
			{
				var owner = item as IWebSvcScript;
				if (owner != null)
				{
					return owner;
				}
				var client = item as IScriptModuleClient;
				var modelItem = item as IModelItem;
				// A stub owner (a service being created or re-imported) stands for the item it wraps.
				var stub = item as ModelItemOwnerStub;
				if (stub != null)
				{
					item = stub.WrappedOwner;
					continue;
				}
				// A client that is its own owner object (a web service) goes on through its owner.
				object ownerObject = client != null ? client.OwnerObject : null;
				item = ownerObject != null && ownerObject != item ? ownerObject : modelItem != null ? (object)modelItem.Owner : null;
			}
			return null;
		}
	}
}

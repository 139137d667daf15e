/*
 * Resolves a binding context by stepping from a mnemoscheme presentation proxy to its owner, then
 * to that owner's owner.
 */
using Ralvatix.SCADA.Core.Server;
using Ralvatix.Tools;

namespace Ralvatix.SCADA.Core.Binding
{
	internal sealed class FindValidContextFromPresentationProxyToObjectTreeNodeStrategy : IObjectProvider
	{
		public object GetObject(object locatorOwner)
		{
			// A direct cast, so a non-null argument of another type throws, while null passes
			// through to the final null.
			MnemoschemePresentationProxy presentationProxy = (MnemoschemePresentationProxy)locatorOwner;
			if (presentationProxy != null)
			{
				object proxyParent = presentationProxy.Owner;

				if (proxyParent != null)
				{
					// A null proxy owner yields null instead of a lookup.
					return((ObjectModel.ProjectManaging.IProjectItemBoundObject)proxyParent).Owner;
				}
			}
			return null;
		}
	}
}

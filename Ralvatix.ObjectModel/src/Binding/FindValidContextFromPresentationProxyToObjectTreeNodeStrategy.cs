/*
 * Maps a presentation proxy to the owner of its owner, reached through IProjectItemBoundObject;
 * null input or a proxy without an owner yields null.
 */
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.Binding
{
    internal sealed class FindValidContextFromPresentationProxyToObjectTreeNodeStrategy : IObjectProvider
    {
        public object GetObject(object locatorOwner)
        {
            var przProxy = (Ralvatix.ObjectModel.Server.PresentationProxy)locatorOwner;

            if (przProxy != null &&
                przProxy.Owner != null)
                return ((Ralvatix.ObjectModel.ProjectManaging.IProjectItemBoundObject)przProxy.Owner).Owner;

            return null;
        }
    }
}

/*
 * Maps a primitive to the owner object of the mnemoscheme it belongs to, returning null when the
 * primitive has no mnemoscheme.
 */
using Ralvatix.Tools;
using Ralvatix.GraphicEngine;

namespace Ralvatix.SCADA.Core.Binding
{
    internal sealed class FindValidContextFromPrimitiveToPresentationStrategy : IObjectProvider
    {
        public object GetObject(object locatorOwner)
        {
            Mnemoscheme mnemoscheme = ((Primitive)locatorOwner).Mnemoscheme;
            if (mnemoscheme != null)
                return mnemoscheme.OwnerObject;

            return null;
        }
    }
}

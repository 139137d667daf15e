/*
 * Resolves a mnemoscheme presentation given as the locator owner to the mnemoscheme it holds,
 * returning null for a null owner; any other owner type fails the cast.
 */
using Ralvatix.Tools;
using Ralvatix.SCADA.Core.Mnemoschemes;

namespace Ralvatix.SCADA.Core.Binding
{
    internal sealed class FindValidContexFromMnemoschemePresentationToRuntimeProviderStrategy : IObjectProvider
    {
        public object GetObject(object locatorOwner)
        {
            IMnemoSchemePresentation owner = (IMnemoSchemePresentation)locatorOwner;
            if (owner == null)
                return null;

            return owner.Mnemoscheme;
        }
    }
}

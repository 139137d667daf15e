/*
 * Extends a named item collection with delegate-based iteration and search over mnemoscheme
 * presentations.
 */
using Ralvatix.Tools;

namespace Ralvatix.SCADA.Core.Mnemoschemes
{
    /// <summary>
    /// Интерфейс коллекции мнемосхем
    /// </summary>
    public interface IMnemoschemePresentationCollection : INamedItemCollection
    {
        /// <summary>
        /// Applies the given action to each presentation in the collection.
        /// </summary>
        void ForEach(System.Action<MnemoSchemePresentation> action);

        MnemoSchemePresentation Find(System.Predicate<MnemoSchemePresentation> predicate);
    }
}

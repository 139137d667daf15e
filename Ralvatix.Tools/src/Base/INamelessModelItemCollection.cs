using Ralvatix.Tools.Collections;
using System.Collections.Generic;

namespace Ralvatix.Tools.Base
{
    /// <summary>
    /// Counterpart of IModelItemCollection without INamedItemCollection, so it has no name lookup
    /// or CreateName.
    /// </summary>
    public interface INamelessModelItemCollection<T> : INamelessModelItemBaseCollection<T>, IBaseCollection<T>, IDirtyState, IReorderingCollection
    {
        /// <summary>
        /// Inserts range of items in the collection at specified position.
        /// </summary>
        /// <param name="index">The location where new items should be inserted.</param>
        /// <param name="items">The range of items. Correct sequence to be kept.</param>
        void InsertRangeItems(int index, IEnumerable<T> items);
    }
}

using Ralvatix.Tools.Collections;
using System.Collections.Generic;

namespace Ralvatix.Tools.Base
{
    /// <summary>
    /// Lists interfaces already inherited through IModelItemBaseCollection, and that repetition
    /// adds no members. It adds range insertion and reordering.
    /// </summary>
    public interface IModelItemCollection<T> : IModelItemBaseCollection<T>, INamelessModelItemBaseCollection<T>, IBaseCollection<T>, IDirtyState, INamedItemCollection, IReorderingCollection
    {
        /// <summary>
        /// Inserts range of items in the collection at specified position.
        /// </summary>
        /// <param name="index">The location where new items should be inserted.</param>
        /// <param name="items">The range of items.</param>
        void InsertRangeItems(int index, IEnumerable<T> items);
    }
}

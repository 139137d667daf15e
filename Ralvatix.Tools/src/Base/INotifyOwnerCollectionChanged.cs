using System.ComponentModel;

namespace Ralvatix.Tools.Base
{
    /// <summary>
    /// Provides ownership support for models and items. Specifies interface of notification support class.
    /// </summary>
    public interface INotifyOwnerCollectionChanged
    {
        /// <summary>
        /// Notifies DocumentModel about changes in collection.
        /// </summary>
        /// <param name="item">Changed item object.</param>
        /// <param name="action">Type of collection change.</param>
        void OnChildItemsCollectionChanging(object item, CollectionChangeAction action);

        /// <summary>
        /// Notifies DocumentModel about changes in collection.
        /// </summary>
        /// <param name="item">Changed item object.</param>
        /// <param name="action">Type of collection change.</param>
        void OnChildItemsCollectionChanged(object item, CollectionChangeAction action);

    }
}

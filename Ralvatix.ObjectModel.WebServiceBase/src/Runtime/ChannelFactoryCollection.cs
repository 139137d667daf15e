/*
 * Keeps a lock-synchronized, owned list of channel factories and pairs each one with a runtime
 * endpoint collection, stored in a dictionary keyed by the factory's Id. The insert, replace and
 * remove overrides keep that map in step with the list, so every factory that enters gets a newly
 * created endpoint collection. ForEach and Find work over the array returned by ToArray. The Id
 * indexer and GetEndpoints take a Lock on the synchronizer.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Linq;

using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Clients.WebServiceClient.Runtime;

#endregion Using directives

namespace Ralvatix.ObjectModel.WebServiceBase.Runtime {

    class ChannelFactoryCollection : OwnedCollection<IWebSvcClientChannelFactory, MultyThreadSynchronizer, WebSvcRuntimeService>, IChannelFactoryCollection {

        #region Constructors

        public ChannelFactoryCollection(WebSvcRuntimeService owner)
            : base(owner, new List<IWebSvcClientChannelFactory>()) {

            m_RuntimeEndpointMap = new Dictionary<FactoryEndpoint, IRuntimeEndpointCollection>();
        }

        #endregion Constructors

        #region IChannelFactories Members

        public object MainSyncRoot {
            get {
                // Returns the ICollection.SyncRoot of the inner list, not the Synchronizer used by
                // the locks in this class.
                return ((System.Collections.ICollection)InnerList).SyncRoot;
            }
        }

        public void ForEach(Action<IWebSvcClientChannelFactory> action) {

            foreach (var item in ToArray())
                action(item);
        }

        public IWebSvcClientChannelFactory Find(Predicate<IWebSvcClientChannelFactory> predicate) {
            return ToArray().FirstOrDefault(m => predicate(m));
        }

        public IWebSvcClientChannelFactory this[FactoryEndpoint id] {

            get {

                using (Lock l_lock = new Lock(Synchronizer)) {

                    // This is a linear search that returns null when no factory's Id matches.
                    return InnerList.FirstOrDefault(item => item.Id == id);
                }
            }
        }

        public IRuntimeEndpointCollection GetEndpoints(IWebSvcClientChannelFactory factory) {

            using (Lock l_lock = new Lock(Synchronizer)) {

                // The Dictionary indexer throws KeyNotFoundException when factory.Id has no entry,
                // such as for a factory never added here.
                return m_RuntimeEndpointMap[factory.Id];
            }
        }

        #endregion IChannelFactories Members

        #region Overrides

        protected override void InsertItem(int index, IWebSvcClientChannelFactory item) {
            base.InsertItem(index, item);

            // Indexer assignment replaces any entry under the same Id with a newly created
            // endpoint collection.
            m_RuntimeEndpointMap[item.Id] = new RuntimeEndpointCollection(this);
        }

        protected override void SetItem(int index, IWebSvcClientChannelFactory item) {

            // The replaced factory is read before base.SetItem, because its Id is needed to remove
            // its map entry.
            var factory = InnerList[index];

            base.SetItem(index, item);

            // Removal comes before the add, so if the new factory has the old one's Id, that Id
            // ends up with a new collection.
            m_RuntimeEndpointMap.Remove(factory.Id);
            m_RuntimeEndpointMap[item.Id] = new RuntimeEndpointCollection(this);
        }

        protected override void RemoveItem(int index) {

            var factory = InnerList[index];

            // The map entry is dropped before the base removal, while the factory is still known
            // by index.
            m_RuntimeEndpointMap.Remove(factory.Id);

            base.RemoveItem(index);
        }

        protected override void ClearItems() {

            // Items are removed from the end through RemoveItem so that each map entry goes too,
            // and Count is re-read after every removal. With 3 items, l_ind runs 3, 2, 1, which
            // removes indexes 2, 1 and 0 and stops at 0.
            for (int l_ind = InnerList.Count; l_ind > 0; l_ind = InnerList.Count)
                RemoveItem(l_ind - 1);

            // These final clears then act on a list and map already emptied by the loop.
            m_RuntimeEndpointMap.Clear();
            base.ClearItems();
        }

        #endregion Overrides

        #region Privates

        private readonly IDictionary<FactoryEndpoint, IRuntimeEndpointCollection> m_RuntimeEndpointMap; 

        #endregion
    }
}

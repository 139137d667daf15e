/*
 * Holds a service's contract descriptors under a single owner. The constructor sets each item's
 * Owner to that owner and Dispose sets it back to null, so every item must be a WebItemBase or the
 * cast throws. The Guid indexer searches a copy of the inner list, taken while the synchronizer
 * lock is held.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.Tools;
using Ralvatix.Tools.Base;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.TypeConverters;

namespace Ralvatix.ObjectModel.WebServiceBase.Contracts
{
    [TypeConverter(typeof(GenericListConverter))]
    public class ContractDescriptorCollection : WebItemNativeCollection<IWebSvcContractDescriptor, IWebSvcContract, SingleThreadSynchronizer, IModelItemOwner>, IWebSvcContractCollection
    {
        #region Конструкторы

        public ContractDescriptorCollection(IModelItemOwner owner, IList<IWebSvcContract> items) : base(owner, items)
        {
            ForEach(item => ((WebItemBase) item).Owner = owner);
        }

        public IWebSvcContract this[Guid id]
        {
            get
            {
                using (new Lock(Synchronizer))
                {
                    // Returns null when no contract has the given Id.
                    return new List<IWebSvcContract>(InnerList).Find(item => item.Id == id);
                }
            }
        }

        #endregion

        #region Реализация IDisposable

        public override void Dispose()
        {
            ForEach(item => ((WebItemBase) item).Owner = null);
            base.Dispose();
        }

        #endregion

    }
}

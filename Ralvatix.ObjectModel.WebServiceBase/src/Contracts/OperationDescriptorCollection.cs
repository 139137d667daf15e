/*
 * Holds an owner's operations and keeps each operation's Owner pointing at that owner: set for
 * every item at construction, and cleared to null before the base disposes. Lookup by Id runs
 * under the collection's synchronizer lock.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.WebServiceBase.Contracts;
using Ralvatix.Tools;
using Ralvatix.Tools.Base;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.TypeConverters;

namespace Ralvatix.ObjectModel.WebServiceBase.Contracts
{
  [TypeConverter(typeof(GenericListConverter))]  
  public class OperationDescriptorCollection : WebItemNativeCollection<IWebSvcOperationDescriptor, IWebSvcOperation, SingleThreadSynchronizer, IModelItemOwner>, IWebSvcOperationCollection

  {
    #region Constructors

    public OperationDescriptorCollection(IModelItemOwner owner, IList<IWebSvcOperation> items)
      : base(owner, items)
    {
      // Each item is cast to WebItemBase, so an item of another type throws here.
      this.ForEach((item) => ((WebItemBase)item).Owner = owner);
    }
    #endregion

    #region IWebSvcOperationCollection

    public IWebSvcOperation this[Guid id] 
    { 
      get
      {
        using (var c = new Lock(Synchronizer))
        {
          // Searches a copy of the inner list; List.Find returns null when no operation has the
          // given Id.
          return new List<IWebSvcOperation>(InnerList).Find((item)=> item.Id == id);
        }
      }
    }
    #endregion

    #region Dispose

    public override void Dispose()
    {
      this.ForEach((item) => ((WebItemBase)item).Owner = null);
      base.Dispose();
    }
    #endregion
  }
}

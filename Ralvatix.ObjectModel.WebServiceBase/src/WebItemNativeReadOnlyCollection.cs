/*
 * Extends ModelItemReadOnlyCollection with the same two-step name lookup: an item's Name is
 * matched first and its NativeName only if no Name matches. Each member takes a Lock on the
 * inherited Synchronizer before reading InnerList, so lookups see a consistent list. The name
 * indexers' setters find a position the same way and hand it to the inherited SetItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralvatix.Tools;
using Ralvatix.Tools.Base;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Synchronization;
using Ralvatix.ObjectModel;

namespace Ralvatix.ObjectModel.WebServiceBase
{
    public class WebItemNativeReadOnlyCollection<TItem, TUserItem, TSynchronizerType, TOwner> :
        ModelItemReadOnlyCollection<TItem, TUserItem, TSynchronizerType, TOwner>, IWebItemNativeReadOnlyCollection, INativeNamedCollection, INamedItemCollection
        where TItem : class, IModelItem, TUserItem
        where TUserItem : INamed, INativeNamed
        where TSynchronizerType : ISynchronizer, new()
        where TOwner : class, IModelItem
    {
        protected internal WebItemNativeReadOnlyCollection(TOwner owner, IList<TUserItem> items)
            : base(owner, items)
        { }

        #region IReferenceCollection

        #region INamedItemCollection

        /// <summary>
        /// Explicit INamedItemCollection indexer that returns and accepts object but shares the
        /// typed indexer's matching order.
        /// </summary>
        object INamedItemCollection.this[string name]
        {
            get
            {
                // ContainsName decides which property is searched; if neither search matches,
                // FirstOrDefault yields the default value.
                using (Lock l = new Lock(Synchronizer))
                    return ContainsName(name)
                            ? InnerList.FirstOrDefault(item => item.Name.Equals(name))
                            : InnerList.FirstOrDefault(item => item.NativeName.Equals(name));
            }
            set
            {
                using (Lock l = new Lock(Synchronizer))
                {
                    // FindIndex needs a List, so InnerList is copied with ToList for each search
                    // while the lock is held.
                    int index = InnerList.ToList().FindIndex(item => item.Name.Equals(name));
                    if (index < 0)
                        index = InnerList.ToList().FindIndex(item => item.NativeName.Equals(name));
                    // The cast to TUserItem runs only when an item matched; an unknown name leaves
                    // the list as it was.
                    if (index > -1)
                        SetItem(index, (TUserItem)value);
                }
            }
        }
        #endregion

        public override TUserItem this[string name]
        {
            get
            {
                using (Lock l = new Lock(Synchronizer))
                    return ContainsName(name)
                                ? InnerList.FirstOrDefault(item => item.Name.Equals(name))
                                : InnerList.FirstOrDefault(item => item.NativeName.Equals(name));
            }
            set
            {
                using (Lock l = new Lock(Synchronizer))
                {
                    // Name takes priority: with items {Name "x", NativeName "y"} and {Name "y"},
                    // setting "y" replaces the second item.
                    int index = InnerList.ToList().FindIndex(item => item.Name.Equals(name));
                    if (index < 0)
                        index = InnerList.ToList().FindIndex(item => item.NativeName.Equals(name));
                    if (index > -1)
                        SetItem(index, value);
                }
            }
        }

        /// <summary>
        /// Returns -1 only after both the Name and the NativeName search fail.
        /// </summary>
        public override int IndexByName(string name)
        {
            using (Lock l = new Lock(Synchronizer))
            {
                int index = InnerList.ToList().FindIndex(item => item.Name.Equals(name));
                if (index < 0)
                    index = InnerList.ToList().FindIndex(item => item.NativeName.Equals(name));
                return index;
            }
        }

        #endregion

        #region INativeNamedCollection

        /// <summary>
        /// No bounds check is made here; an invalid index is left to InnerList's indexer.
        /// </summary>
        public virtual string NativeNameByIndex(int index)
        {
            using (Lock l = new Lock(Synchronizer))
                return InnerList[index].NativeName;
        }
        #endregion
    }
}

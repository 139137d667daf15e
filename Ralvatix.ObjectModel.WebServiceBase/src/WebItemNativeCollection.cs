/*
 * Looks up and replaces items in a model item collection by name, matching an item's Name first
 * and its NativeName only when Name finds nothing. Each indexer, IndexByName and NativeNameByIndex
 * holds a Lock on the inherited Synchronizer for the whole lookup, so reads of InnerList do not
 * interleave with other locked operations on the same collection. Once an index is found,
 * replacements go through the inherited SetItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralvatix.Tools;
using Ralvatix.Tools.Base;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Synchronization;

namespace Ralvatix.ObjectModel.WebServiceBase
{
    public class WebItemNativeCollection<TItem, TUserItem, TSynchronizerType, TOwner> :
        ModelItemCollection<TItem, TUserItem, TSynchronizerType, TOwner>, IWebItemNativeCollection<TItem>, INativeNamedCollection, INamedItemCollection
        where TItem : class, IModelItem, TUserItem
        where TUserItem : INamed, INativeNamed
        where TSynchronizerType : ISynchronizer, new()
        where TOwner : class, IModelItem
    {
        protected internal WebItemNativeCollection(TOwner owner, IList<TUserItem> items)
            : base(owner, items)
        { }

        #region IReferenceCollection

        #region INamedItemCollection

        /// <summary>
        /// Non-generic view of the name indexer for callers that only know INamedItemCollection; it
        /// repeats the typed indexer's lookup.
        /// </summary>
        object INamedItemCollection.this[string name]
        {
            get
            {
                // When ContainsName reports the name, the first item with an equal Name is
                // returned, otherwise the first with an equal NativeName; with no match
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
                    // ToList copies InnerList into a List so FindIndex can be used; Name is
                    // searched before NativeName, so an item named "A" wins over another item
                    // whose NativeName is "A".
                    int index = InnerList.ToList().FindIndex(item => item.Name.Equals(name));
                    if (index < 0)
                        index = InnerList.ToList().FindIndex(item => item.NativeName.Equals(name));
                    // The cast to TUserItem happens only after a match, so a value for an unknown
                    // name is ignored rather than added or cast.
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
                    int index = InnerList.ToList().FindIndex(item => item.Name.Equals(name));
                    if (index < 0)
                        index = InnerList.ToList().FindIndex(item => item.NativeName.Equals(name));
                    // With no match the collection is left unchanged and no exception is raised.
                    if (index > -1)
                        SetItem(index, value);
                }
            }
        }


        /// <summary>
        /// Example: for items {Name "a", NativeName "b"} and {Name "b", NativeName "c"}, "b" gives
        /// 1 by Name, "c" gives 1 by NativeName and "z" gives -1.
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
        /// The index is not range-checked here, so InnerList's own indexer decides what an
        /// out-of-range index does.
        /// </summary>
        public virtual string NativeNameByIndex(int index)
        {
            using (Lock l = new Lock(Synchronizer))
                return InnerList[index].NativeName;
        }
        #endregion
    }
}

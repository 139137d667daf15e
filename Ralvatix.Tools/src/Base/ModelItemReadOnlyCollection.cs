/*
 * Adds lookups by Name to the read-only model item collection: index, name, item and existence
 * queries, plus unique-name generation. Lookups run under a lock on the Synchronizer and compare
 * names with string.Equals, which is ordinal and case-sensitive, so the first match wins when
 * names repeat. Writes through the name indexers find the index and delegate to SetItem, so an
 * editable subclass applies its own undo handling and validation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Base
{
    public class ModelItemReadOnlyCollection<TItem, TUserItem, TSynchronizerType, TOwner> :
        NamelessModelItemReadOnlyCollection<TItem, TUserItem, TSynchronizerType, TOwner>, IModelItemReadOnlyCollection<TUserItem>
        where TUserItem : INamed
        where TItem : class, IModelItem, TUserItem
        where TSynchronizerType : ISynchronizer, new()
        where TOwner : class, IModelItem
    {
        ///<summary>
        /// Initializes a new instance of the ModelItemReadOnlyCollection.
        ///</summary>
        protected ModelItemReadOnlyCollection(TOwner owner, IList<TUserItem> items)
            : base(owner, items)
        {
        }

        #region INamedItemCollection Members

        public virtual int IndexByName(string name)
        {
            using (new Lock(Synchronizer))
            {
                // Copies the items into a List so FindIndex can be used, and returns -1 when no
                // name matches. An item whose Name is null throws NullReferenceException.
                return new List<TUserItem>(InnerList).FindIndex(item => item.Name.Equals(name));
            }
        }

        public virtual string NameByIndex(int index)
        {
            using (new Lock(Synchronizer))
            {
                var item = InnerList[index];
                return item.Name;
            }
        }

        /// <summary>
        /// Object-typed explicit implementation; the setter casts value to TUserItem, so a value of
        /// another type throws InvalidCastException.
        /// </summary>
        object INamedItemCollection.this[string name]
        {
            get
            {
                using (new Lock(Synchronizer))
                {
                    return InnerList.FirstOrDefault(item => item.Name.Equals(name));
                }
            }
            set
            {
                using (new Lock(Synchronizer))
                {
                    var index = new List<TUserItem>(InnerList).FindIndex(item => item.Name.Equals(name));
                    if (index > -1)
                    {
                        SetItem(index, (TUserItem)value);
                    }
                }
            }
        }

        public virtual TUserItem this[string name]
        {
            get
            {
                using (new Lock(Synchronizer))
                {
                    // Returns default(TUserItem), which is null for reference types, when no item
                    // has the name.
                    return InnerList.FirstOrDefault(item => item.Name.Equals(name));
                }
            }
            set
            {
                using (new Lock(Synchronizer))
                {
                    var index = new List<TUserItem>(InnerList).FindIndex(item => item.Name.Equals(name));
                    // Setting a name that is not present is silently ignored; nothing is added.
                    if (index > -1)
                    {
                        SetItem(index, value);
                    }
                }
            }
        }

        public virtual string CreateName(string baseName)
        {
            // Passes the current names together with baseName to ArrayUtilities.CreateUniqueName;
            // unlike the other members, this one takes no lock.
            return ArrayUtilities.CreateUniqueName(new List<TUserItem>(InnerList).ConvertAll(item => item.Name), baseName);
        }

        public virtual bool ContainsName(string name)
        {
            using (new Lock(Synchronizer))
            {
                return new List<TUserItem>(InnerList).Exists(item => item.Name.Equals(name));
            }
        }
        #endregion INamedItemCollection Members
    }
}

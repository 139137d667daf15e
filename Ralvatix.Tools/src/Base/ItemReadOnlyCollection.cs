/*
 * Collections of named items that refuse any change made through them and add lookup by name to
 * the base collection. IndexByName, NameByIndex and the string indexer run under a Lock on the
 * collection's synchronizer, and their setters throw NotSupportedException. ItemReadOnlyCollection
 * also offers ForEach and Find, which run over a ToArray copy. ItemReadOnlyOwnedCollection gives
 * the same name lookup to a collection that belongs to an owner.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Synchronization;

namespace Ralvatix.Tools.Base
{
    /// <summary>
    /// Read-only collection of named items that can be looked up by name.
    /// </summary>
    public class ItemReadOnlyCollection<T, TSynchronizerType> : Collection<T, TSynchronizerType>, INamedItemCollection
        where T : INamed
        where TSynchronizerType : ISynchronizer, new()
    {
        #region .ctor

        /// <summary>
        /// Creates its own synchronizer, which is why TSynchronizerType needs a parameterless
        /// constructor.
        /// </summary>
        public ItemReadOnlyCollection(IList<T> items)
            : this(items, new TSynchronizerType()) { }

        public ItemReadOnlyCollection(IList<T> items, TSynchronizerType synchronizerType)
            : base(items, synchronizerType) { }

        #endregion .ctor

        /// <summary>
        /// Lets derived collections reach the wrapped list, which callers cannot change through
        /// this class.
        /// </summary>
        protected IList<T> Items
        {
            get { return InnerList; }
        }

        public override bool IsReadOnly
        {
            get { return true; }
        }

        public override bool IsFixedSize
        {
            get { return true; }
        }

        #region INamedItemCollection Members

        public virtual int IndexByName(string name)
        {
            using (new Lock(Synchronizer))
            {
                // Names are compared with string.Equals, so the match is exact and case-sensitive;
                // the result is the first matching index, or -1 when no item has the name.
                return new List<T>(Items).FindIndex(item => item.Name.Equals(name));
            }
        }

        public virtual string NameByIndex(int index)
        {
            using (new Lock(Synchronizer))
            {
                // An index outside the list throws, as the wrapped IList does.
                return Items[index].Name;
            }
        }

        object INamedItemCollection.this[string name]
        {
            get { return this[name]; }
            set { throw new NotSupportedException(Strings.CollectionIsReadOnly); }
        }

        public virtual T this[string name]
        {
            get
            {
                using (new Lock(Synchronizer))
                {
                    // Returns the first item with the name when several share it, or default(T),
                    // null for reference types, when none has it.
                    return Items.FirstOrDefault(item => item.Name.Equals(name));
                }
            }
            set
            {
                throw new NotSupportedException(Strings.CollectionIsReadOnly);
            }
        }

        #endregion INamedItemCollection Members

        /// <summary>
        /// Iterates over a snapshot, as the model collections do.
        /// </summary>
        public void ForEach(Action<T> action)
        {
            // The action runs on a copy, so it sees the items as they were when the loop began
            // even if the wrapped list changes meanwhile.
            foreach (var item in ToArray())
            {
                action(item);
            }
        }

        public T Find(Predicate<T> predicate)
        {
            // Returns the first item the predicate accepts, or default(T) when none does.
            return ToArray().FirstOrDefault(m => predicate(m));
        }
    }

    /// <summary>
    /// Owned read-only collection of named items that can be looked up by name.
    /// </summary>
    public class ItemReadOnlyOwnedCollection<T, TSynchronizerType, TOwner> : OwnedCollection<T, TSynchronizerType, TOwner>, INamedItemCollection
        where T : INamed
        where TSynchronizerType : ISynchronizer, new()
    {
        #region .ctor

        /// <summary>
        /// Unlike ItemReadOnlyCollection, no synchronizer is passed here; the base OwnedCollection
        /// receives only the owner and the items.
        /// </summary>
        public ItemReadOnlyOwnedCollection(TOwner owner, IList<T> items)
            : base(owner, items) { }

        #endregion .ctor

        public override bool IsReadOnly
        {
            get { return true; }
        }

        public override bool IsFixedSize
        {
            get { return true; }
        }

        #region INamedItemCollection Members

        public virtual int IndexByName(string name)
        {
            using (new Lock(Synchronizer))
            {
                // Same lookup as ItemReadOnlyCollection.IndexByName: an exact, case-sensitive
                // match giving the first index, or -1 when the name is absent.
                return new List<T>(InnerList).FindIndex(item => item.Name.Equals(name));
            }
        }

        public virtual string NameByIndex(int index)
        {
            using (new Lock(Synchronizer))
            {
                return InnerList[index].Name;
            }
        }

        object INamedItemCollection.this[string name]
        {
            get { return this[name]; }
            set { throw new NotSupportedException(Strings.CollectionIsReadOnly); }
        }

        public virtual T this[string name]
        {
            get
            {
                using (new Lock(Synchronizer))
                {
                    // First item with the name, or default(T) when none has it.
                    return InnerList.FirstOrDefault(item => item.Name.Equals(name));
                }
            }
            set
            {
                throw new NotSupportedException(Strings.CollectionIsReadOnly);
            }
        }

        #endregion INamedItemCollection Members
    }
}

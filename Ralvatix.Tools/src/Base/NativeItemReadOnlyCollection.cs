/*
 * Read-only named collection whose items carry both a Name and a NativeName. String lookups try
 * Name first and fall back to NativeName, each under the synchronizer's lock. Writes through
 * either indexer throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Synchronization;

namespace Ralvatix.Tools.Base
{
    public class NativeItemReadOnlyCollection<T, TSynchronizerType> : ItemReadOnlyCollection<T, TSynchronizerType>, INativeNamedCollection
        where T : INamed, INativeNamed
        where TSynchronizerType : ISynchronizer, new()
    {
        #region .ctor

        public NativeItemReadOnlyCollection(IList<T> items)
            : this(items, new TSynchronizerType()) { }

        public NativeItemReadOnlyCollection(IList<T> items, TSynchronizerType synchronizerType)
            : base(items, synchronizerType) { }

        #endregion .ctor

        #region INativeNamedCollection Members

        /// <summary>
        /// Same lookup as the typed indexer, exposed as object for the untyped interface.
        /// </summary>
        object INamedItemCollection.this[string name]
        {
            get
            {
                using (new Lock(Synchronizer))
                {
                    bool containsName = ContainsName(name);

                    return containsName
                        ? Items.FirstOrDefault(item => item.Name.Equals(name))
                        : Items.FirstOrDefault(item => item.NativeName.Equals(name));
                }
            }
            set
            {
                throw new NotSupportedException(Strings.CollectionIsReadOnly);
            }
        }

        /// <summary>
        /// Name wins over NativeName: if one item's Name is "X" and another's NativeName is "X",
        /// this["X"] returns the first item. With no match on either key, the result is default(T).
        /// </summary>
        public override T this[string name]
        {
            get
            {
                using (new Lock(Synchronizer))
                {
                    bool containsName = ContainsName(name);

                    return containsName
                        ? Items.FirstOrDefault(item => item.Name.Equals(name))
                        : Items.FirstOrDefault(item => item.NativeName.Equals(name));
                }
            }
            set
            {
                throw new NotSupportedException(Strings.CollectionIsReadOnly);
            }
        }

        /// <summary>
        /// Returns the first index whose Name matches, otherwise the first index whose NativeName
        /// matches, otherwise -1.
        /// </summary>
        public override int IndexByName(string name)
        {
            using (new Lock(Synchronizer))
            {
                var index = new List<T>(Items).FindIndex(item => item.Name.Equals(name));
                if (index < 0) index = new List<T>(Items).FindIndex(item => item.NativeName.Equals(name));
                return index;
            }
        }

        #region INativeNamedCollection Members

        /// <summary>
        /// Reads the item at the given index under the lock; the index is passed straight to Items
        /// with no range check here.
        /// </summary>
        public string NativeNameByIndex(int index)
        {
            using (new Lock(Synchronizer))
            {
                var item = Items[index];
                return item.NativeName;
            }
        }

        #endregion INativeNamedCollection Members

        #endregion INativeNamedCollection Members

        #region private methods

        /// <summary>
        /// Copies Items into a List so Exists can be used; the result decides which key the
        /// indexers search.
        /// </summary>
        private bool ContainsName(string name)
        {
            return new List<T>(Items).Exists(item => item.Name.Equals(name));
        }

        #endregion private methods
    }
}

/*
 * Owned counterpart of the native-name collection. It reads the owner-bound InnerList and resolves
 * a string first against item Name and then against NativeName, under the synchronizer's lock.
 * Both indexer setters throw NotSupportedException.
 */
using System.Collections.Generic;
using System.Linq;

using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Synchronization;

namespace Ralvatix.Tools.Base
{
    public class NativeItemReadOnlyOwnedCollection<T, TSynchronizerType, TOwner> : ItemReadOnlyOwnedCollection<T, TSynchronizerType, TOwner>, INativeNamedCollection
        where T : INamed, INativeNamed
        where TSynchronizerType : ISynchronizer, new()
    {
        #region .ctor

        public NativeItemReadOnlyOwnedCollection(TOwner owner, IList<T> items)
            : base(owner, items) { }

        #endregion .ctor

        #region INativeNamedCollection Members

        /// <summary>
        /// Untyped form of the typed indexer below, returning the same item as object.
        /// </summary>
        object INamedItemCollection.this[string name]
        {
            get
            {
                using (new Lock(Synchronizer))
                {
                    bool containsName = ContainsName(name);

                    return containsName
                        ? InnerList.FirstOrDefault(item => item.Name.Equals(name))
                        : InnerList.FirstOrDefault(item => item.NativeName.Equals(name));
                }
            }
            set
            {
                throw new System.NotSupportedException(Strings.CollectionIsReadOnly);
            }
        }

        /// <summary>
        /// A Name match always beats a NativeName match; with neither, default(T) is returned,
        /// which is null for reference item types.
        /// </summary>
        public override T this[string name]
        {
            get
            {
                using (new Lock(Synchronizer))
                {
                    bool containsName = ContainsName(name);

                    return containsName
                        ? InnerList.FirstOrDefault(item => item.Name.Equals(name))
                        : InnerList.FirstOrDefault(item => item.NativeName.Equals(name));
                }
            }
            set
            {
                throw new System.NotSupportedException(Strings.CollectionIsReadOnly);
            }
        }

        /// <summary>
        /// Makes two passes over copies of InnerList, first by Name and, only if that gives -1, by
        /// NativeName; -1 means neither matched.
        /// </summary>
        public override int IndexByName(string name)
        {
            using (new Lock(Synchronizer))
            {
                var index = new List<T>(InnerList).FindIndex(item => item.Name.Equals(name));
                if (index < 0) index = new List<T>(InnerList).FindIndex(item => item.NativeName.Equals(name));
                return index;
            }
        }

        #region INativeNamedCollection Members

        /// <summary>
        /// The index goes straight to InnerList, with no range check of its own.
        /// </summary>
        public string NativeNameByIndex(int index)
        {
            using (new Lock(Synchronizer))
            {
                var item = InnerList[index];
                return item.NativeName;
            }
        }

        #endregion INativeNamedCollection Members

        #endregion INativeNamedCollection Members

        #region private methods

        /// <summary>
        /// Decides whether the indexers search by Name or fall back to NativeName.
        /// </summary>
        private bool ContainsName(string name)
        {
            return new List<T>(InnerList).Exists(item => item.Name.Equals(name));
        }

        #endregion private methods
    }
}

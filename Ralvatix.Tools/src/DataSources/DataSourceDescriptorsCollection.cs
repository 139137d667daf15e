using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Synchronization;

namespace Ralvatix.Tools.DataSources
{
    /// <summary>
    /// Represents collection of data source descriptors.
    /// </summary>
    public sealed class DataSourceDescriptorsCollection : Collection<DataSourceDescriptor, SingleThreadSynchronizer>, IDataSourceDescriptorsCollection
    {
        #region Properties.

        private static UndoPolicy UndoPolicy
        {
            get
            {
                return Ralvatix.Tools.UndoServices.UndoPolicy.Current;
            }
        }

        #endregion // Properties.

        #region Events.

        #region Changed.

        /// <summary>
        /// Occurs when collection changed.
        /// </summary>
        /// <remarks>
        /// <para>
        /// The <b>CollectionChangeEventArgs.Element</b> property returns <see cref="DataSourceDescriptor" /> that was modified.
        /// </para>
        /// </remarks>
        public event CollectionChangeEventHandler Changed;

        private void OnChanged(CollectionChangeAction action, DataSourceDescriptor descriptor)
        {
            CollectionChangeEventHandler handler = Changed;
            if (handler != null)
            {
                handler(this, new CollectionChangeEventArgs(action, descriptor));
            }
        }

        #endregion // Changed.

        #endregion // Events.

        #region Constructors.

        /// <summary>
        /// Initializes a new instance of the <see cref="DataSourceDescriptorsCollection" /> class for the specified array.
        /// </summary>
        /// <param name="items">The items to be contained in the array.</param>
        public DataSourceDescriptorsCollection(IList<DataSourceDescriptor> items)
            : base(items)
        {
        }

        #endregion // Constructors.

        #region Methods.

        /// <summary>
        /// Determines whether the collection contains a item having the specified name.
        /// </summary>
        /// <param name="name">The name of the item to locate in the collection. The value can be null.</param>
        /// <returns>
        /// True if the collection contains an item having the specified name; otherwise, false.
        /// </returns>
        public bool Contains(string name)
        {
            // The search runs on a copy of the inner list and takes no lock. A null name matches
            // only items whose Name is null.
            return new List<DataSourceDescriptor>(this.InnerList).Exists(delegate (DataSourceDescriptor item)
                                                                {
                                                                    return item.Name == name;
                                                                });
        }

        /// <summary>
        /// Creates a unique name from the base name conforming to the list items naming convention.
        /// </summary>
        /// <param name="baseName">The given base name.</param>
        /// <returns>A new name that is unique in the context of this list.</returns>
        public string CreateNewName(string baseName)
        {
            // Every current name is passed in, so the new name is unique only against items
            // present at the time of the call.
            List<string> nameList = new List<string>(new List<DataSourceDescriptor>(this.InnerList).ConvertAll<string>(delegate (DataSourceDescriptor item) {
                return item.Name;
            }));
            return ArrayUtilities.CreateUniqueName(nameList, baseName);
        }

        /// <summary>
        /// Called when inserting.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="item">The item.</param>
        protected override void InsertItem(int index, DataSourceDescriptor item)
        {
            // Validation, the insert and notification all run under one lock, so no other change
            // can slip in between the check and the insert.
            using (new Lock(Synchronizer))
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);
                CollectionConstraints.ValidateInsert(InnerList, index, item);

                int insertIndex = index;
                if (insertIndex == -1) insertIndex = InnerList.Count;

                // Index -1 means append, so the undo command records the real end position rather
                // than -1.
                using (Transaction sequence = CollectionCommand<DataSourceDescriptor>.CreateTransaction(UndoPolicy, StringUtilities.Format(Strings.DataSourceAdded, item.Name), this, insertIndex, item, CollectionChangeAction.Add))
                {
                    base.InsertItem(insertIndex, item);
                    OnChanged(CollectionChangeAction.Add, item);
                    item.OnAdded();
                    // The transaction is null when the current undo policy records nothing. Commit
                    // is then skipped and the change still stands.
                    if (sequence != null)
                        sequence.Commit();
                }
            }
        }

        /// <summary>
        /// Called when settings name item.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="item">The item.</param>
        /// <exception cref="System.NotSupportedException">For no supported type of collection.</exception>
        protected override void SetItem(int index, DataSourceDescriptor item)
        {
            // Replacing an element in place is rejected, so the list changes only by insert,
            // remove, clear or move, each of which records undo.
            throw new System.NotSupportedException(Strings.NotSupported);
        }

        /// <summary>
        /// Called when removing item.
        /// </summary>
        /// <param name="index">The index.</param>
        protected override void RemoveItem(int index)
        {
            using (new Lock(Synchronizer))
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);
                CollectionConstraints.ValidateRemove(InnerList, index);
                DataSourceDescriptor descriptor = InnerList[index];
                // The descriptor is read before removal because both the undo command and the
                // notifications need it after it has left the list.
                using (Transaction sequence = CollectionCommand<DataSourceDescriptor>.CreateTransaction(UndoPolicy, string.Format(CultureInfo.InvariantCulture, Strings.DataSourceRemoved, descriptor.Name), this, index, descriptor, CollectionChangeAction.Remove))
                {
                    base.RemoveItem(index);
                    // On removal the descriptor is told first and listeners second, the reverse of
                    // the order used on insert.
                    descriptor.OnRemoved();
                    OnChanged(CollectionChangeAction.Remove, descriptor);
                    if (sequence != null)
                        sequence.Commit();
                }
            }
        }

        /// <summary>
        /// Called when clearing.
        /// </summary>
        protected override void ClearItems()
        {
            using (new Lock(Synchronizer))
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);
                using (TransactionSequence sequence = TransactionSequence.Create(UndoPolicy, Strings.DataSourceCleared))
                {
                    // Items are removed from the end, so no remaining element shifts. Each removal
                    // goes through RemoveItem, so every item gets its own undo command and Changed
                    // event inside one sequence. The count is read again after each pass instead
                    // of being decremented.
                    int counter = InnerList.Count;
                    while (counter > 0)
                    {
                        RemoveItem(counter - 1);
                        counter = InnerList.Count;
                    }
                    if (sequence != null)
                        sequence.Commit();
                }
            }
        }

        /// <summary>
        /// Moves the up.
        /// </summary>
        /// <param name="index">The index.</param>
        public void MoveUp(int index)
        {
            using (new Lock(Synchronizer))
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);
                // The direction flag is true for up and false for down. Undo and the Changed
                // handlers are passed along so the move is recorded and announced like other
                // edits.
                ArrayUtilities.Move<DataSourceDescriptor>(InnerList, index, true, UndoPolicy, this, Changed);
            }
        }

        /// <summary>
        /// Moves the down.
        /// </summary>
        /// <param name="index">The index.</param>
        public void MoveDown(int index)
        {
            using (new Lock(Synchronizer))
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);
                ArrayUtilities.Move<DataSourceDescriptor>(InnerList, index, false, UndoPolicy, this, Changed);
            }
        }

        #region IDataSourceDescriptorsCollection

        /// <summary>
        /// Gets the index of item by name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>Index.</returns>
        public int IndexByName(string name)
        {
            // The comparison is ordinal and case-sensitive. The first match wins, and -1 is
            // returned when nothing matches.
            using (new Lock(Synchronizer))
            {
                for (int i = 0; i < InnerList.Count; i++)
                {
                    if (InnerList[i].Name.Equals(name))
                        return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Gets the descriptor name by the zero-based index.
        /// </summary>
        /// <param name="index">The zero-based descriptor index.</param>
        /// <returns>The name.</returns>
        public string NameByIndex(int index)
        {
            // This takes no lock and no range check, so an out-of-range index throws from the
            // inner list.
            return InnerList[index].Name;
        }

        /// <summary>
        /// Gets the <see cref="DataSourceDescriptor" /> using the specified name; thread safe.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>Type.</returns>
        public object this[string name]
        {
            get
            {
                using (new Lock(Synchronizer))
                {
                    // Returns null when no item has the name. Among duplicates the first one wins.
                    return InnerList.FirstOrDefault(item => item.Name == name);
                }
            }
            set
            {
                // Assigning by name is rejected, in line with SetItem.
                throw new System.NotSupportedException(Strings.NotSupported);
            }
        }

        /// <summary>
        /// Gets the <see cref="DataSourceDescriptor" /> using the specified identifier.
        /// </summary>
        /// <returns>The value of descriptor.</returns>
        public DataSourceDescriptor this[System.Guid id]
        {
            get
            {
                // Reads a copy of the list without the lock. Returns null when no item has the id.
                return new List<DataSourceDescriptor>(this.InnerList).Find(item => item.Id == id);
            }
        }
        #endregion // IDataSourceDescriptorsCollection

        #endregion // Methods.
    }
}

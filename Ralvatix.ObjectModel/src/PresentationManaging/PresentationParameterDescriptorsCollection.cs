using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.PresentationManaging
{
    /// <summary>
    /// Represents collection of the parameters for the presentation.
    /// </summary>
    public class PresentationParameterDescriptorsCollection :
        OwnedCollection<IParameterDescriptor, Tools.Synchronization.SingleThreadSynchronizer, Presentation>,
        IParameterDescriptorsCollection, IReorderingCollection, INamedItemCollection, IDirtyState
    {
        #region Events

        /// <summary>
        /// Occurs after changing of current collection.
        /// </summary>
        public event CollectionChangeEventHandler Changed;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PresentationParameterDescriptorsCollection"/> class.
        /// </summary>
        /// <param name="owner">Owner of the collection.</param>
        /// <param name="items">List of contained items.</param>
        public PresentationParameterDescriptorsCollection(Presentation owner, IList<IParameterDescriptor> items)
            : base(owner, items)
        {
            // Each passed item is claimed by the owner here, so passing an item that already
            // belongs to another presentation silently moves its owner.
            foreach (IParameterDescriptor item in items)
            {
                item.Owner = owner;
            }
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets a value indicating whether current collection is changed.
        /// </summary>
        /// <value><c>True</c> if the collection is changed; otherwise, <c>false</c>.</value>
        public bool IsDirty
        {
            get;
            set;
        }

        #endregion

        #region IParameterDescriptorsCollection Members

        #region Public methods

        /// <summary>
        /// Checks whether a collection contains element with specified name.
        /// </summary>
        /// <param name="name">Item name.</param>
        /// <returns>
        /// <c>True</c> if item is found; otherwise <c>false</c>.
        /// </returns>
        public bool Contains(string name)
        {
            // Searches a copy of the inner list, without taking the synchronizer lock; names are
            // compared by ordinal string equality.
            return new List<IParameterDescriptor>(InnerList).Exists(delegate(IParameterDescriptor item)
                                                                    { return item.Name == name; });
        }

        /// <summary>
        /// Creates unique name for a new parameter descriptor.
        /// </summary>
        /// <param name="baseName">Base name for descriptors.</param>
        /// <returns>Name.</returns>
        public string CreateNewName(string baseName)
        {
            // Names are collected from a snapshot of the list, so the result is unique only
            // against items present at the time of the call.
            return ArrayUtilities.CreateUniqueName(new List<IParameterDescriptor>(InnerList).ConvertAll<string>(delegate(IParameterDescriptor item) { return item.Name; }), baseName);
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Inserts new element into the list.
        /// </summary>
        /// <param name="index">Index of position for registration.</param>
        /// <param name="item">Parameter descriptor element.</param>
        protected override void InsertItem(int index, IParameterDescriptor item)
        {
            using (Tools.Synchronization.Lock lok = new Tools.Synchronization.Lock(Synchronizer))
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);

                CollectionConstraints.ValidateInsert(InnerList, index, item);

                // A descriptor with an owner is already in some collection; this check keeps each
                // descriptor in at most one collection.
                if (item.Owner != null)
                {
                    throw new ArgumentReusingException("item", Resources.Strings.PresentationDataSourceReusing);
                }

                // An index of -1 means append, so -1 is resolved to the current count before it is
                // recorded in the undo command.
                int insertIndex = index;
                if (insertIndex == -1)
                {
                    insertIndex = InnerList.Count;
                }

                // The transaction records the resolved index and the Add action, so undo removes
                // the item from the same position.
                using (Tools.UndoServices.Transaction tran =
                    Tools.UndoServices.CollectionCommand<IParameterDescriptor>.CreateTransaction(
                        UndoPolicy, StringUtilities.Format(Resources.Strings.ParameterAdded, item.Name),
                        this, insertIndex, item, CollectionChangeAction.Add))
                {
                    base.InsertItem(insertIndex, item);

                    // The owner is set only after the base insert succeeds, so a failed insert
                    // leaves the item unowned and reusable.
                    item.Owner = Owner;

                    OnChanged(CollectionChangeAction.Add, item);

                    // The transaction may be null when the undo policy does not record changes;
                    // the insert still takes effect.
                    if (tran != null)
                    {
                        tran.Commit();
                    }

                    IsDirty = true;
                }
            }
        }

        /// <summary>
        /// Replaces an element in the list by specified one.
        /// </summary>
        /// <param name="index">Index of the element.</param>
        /// <param name="item">Parameter descriptor element.</param>
        protected override void SetItem(int index, IParameterDescriptor item)
        {
            // Replacing in place is not supported; callers must remove and then insert so both
            // steps are undoable.
            throw new NotSupportedException(Resources.Strings.NotSupported);
        }

        /// <summary>
        /// Removes an element from the list.
        /// </summary>
        /// <param name="index">Index of the element.</param>
        protected override void RemoveItem(int index)
        {
            Constraints.CheckNotIsReadOnly(IsReadOnly);

            // An out-of-range index is ignored, not rejected, so removing from an empty collection
            // does nothing.
            if (index < 0 || index >= Count)
            {
                return;
            }

            // The item is read before removal because the undo command and the Changed event both
            // need it afterwards.
            IParameterDescriptor item = InnerList[index];

            using (Tools.UndoServices.Transaction tran =
                    Tools.UndoServices.CollectionCommand<IParameterDescriptor>.CreateTransaction(
                        UndoPolicy, string.Format(CultureInfo.InvariantCulture,
                                            Resources.Strings.ParameterRemoved, item.Name),
                        this, index, item, CollectionChangeAction.Remove))
            {
                base.RemoveItem(index);

                // Clearing the owner lets the removed descriptor pass the reuse check when it is
                // inserted again.
                item.Owner = null;

                OnChanged(CollectionChangeAction.Remove, item);

                if (tran != null)
                {
                    tran.Commit();
                }

                IsDirty = true;
            }
        }

        /// <summary>
        /// Removes all elements from the list.
        /// </summary>
        protected override void ClearItems()
        {
            Constraints.CheckNotIsReadOnly(IsReadOnly);

            // All removals are grouped in one sequence so a single undo restores the whole
            // collection.
            using (Tools.UndoServices.TransactionSequence tran =
                    Tools.UndoServices.TransactionSequence.Create(
                        UndoPolicy,
                        Resources.Strings.ParameterCleared))
            {
                // Removes from the end, rereading the count each pass, so each recorded index
                // stays valid for undo and an empty list makes no removals.
                for (int i = InnerList.Count; i > 0; i = InnerList.Count)
                {
                    RemoveItem(i - 1);
                }

                if (tran != null)
                {
                    tran.Commit();
                }
            }
        }

        /// <summary>
        /// Moves an item to a higher position.
        /// </summary>
        /// <param name="index">Index of the item.</param>
        public void MoveUp(int index)
        {
            using (Tools.Synchronization.Lock lok = new Tools.Synchronization.Lock(Synchronizer))
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);

                // The move records its own undo and raises Changed; IsDirty is not set by a
                // reorder.
                ArrayUtilities.Move(InnerList, index, true, UndoPolicy, 
                    (IReorderingCollection)(this), Changed);
            }
        }

        /// <summary>
        /// Moves an item to a lower position.
        /// </summary>
        /// <param name="index">Index of the item.</param>
        public void MoveDown(int index)
        {
            using (Tools.Synchronization.Lock lok = new Tools.Synchronization.Lock(Synchronizer))
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);

                ArrayUtilities.Move(InnerList, index, false, UndoPolicy,
                    (IReorderingCollection)(this), Changed);
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Gets undo policy.
        /// </summary>
        private static Tools.UndoServices.UndoPolicy UndoPolicy
        {
            get
            {
                return Tools.UndoServices.UndoPolicy.Current;
            }
        }

        /// <summary>
        /// Copies the delegate first so a handler unsubscribing during the call cannot cause a null
        /// invocation.
        /// </summary>
        private void OnChanged(CollectionChangeAction action, IParameterDescriptor parameterDescriptor)
        {
            CollectionChangeEventHandler handler = Changed;
            if (handler != null)
            {
                handler(this, new CollectionChangeEventArgs(action, parameterDescriptor));
            }
        }

        #endregion

        #endregion

        #region INamedItemCollection Members

        #region Public methods

        /// <summary>
        /// Finds the index of the element by it name.
        /// </summary>
        /// <param name="name">Name of the element.</param>
        /// <returns>Index of the element.</returns>
        public int IndexByName(string name)
        {
            using (Tools.Synchronization.Lock lok = new Tools.Synchronization.Lock(Synchronizer))
            {
                for (int i = 0; i < InnerList.Count; i++)
                {
                    // Returns the first match; with duplicate names later items cannot be reached
                    // by name.
                    if (InnerList[i].Name.Equals(name))
                    {
                        return i;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Finds the name of the element by it index.
        /// </summary>
        /// <param name="index">Index of the element.</param>
        /// <returns>Name of the element.</returns>
        public string NameByIndex(int index)
        {
            // No range check here, so an invalid index throws from the inner list.
            return InnerList[index].Name;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets the element by its name (null if not found).
        /// </summary>
        public object this[string name]
        {
            get
            {
                using (Tools.Synchronization.Lock lok = new Tools.Synchronization.Lock(Synchronizer))
                {
                    for (int i = 0; i < InnerList.Count; i++)
                    {
                        if (InnerList[i].Name.Equals(name))
                        {
                            return InnerList[i];
                        }
                    }
                }

                return null;
            }

            set
            {
                // Items cannot be assigned by name; use the insert and remove methods instead.
                throw new NotSupportedException(Resources.Strings.NotSupported);
            }
        }

        #endregion

        #endregion

        #region IParameterDescriptorsCollection Members

        /// <summary>
        /// Gets the IParameterDescriptor specified by identifier
        /// </summary>
        public IParameterDescriptor this[Guid id]
        {
            get
            {
                // Returns null when no descriptor has the given identifier.
                return new List<IParameterDescriptor>(InnerList).Find(delegate(IParameterDescriptor item) { return item.ParameterID == id; });
            }
        }

        #endregion
    }
}

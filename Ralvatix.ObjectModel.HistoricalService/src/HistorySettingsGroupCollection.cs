namespace Ralvatix.ObjectModel.HistoricalService
{
    using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
    using Ralvatix.Tools;
    using Ralvatix.Tools.Collections;
    using Ralvatix.Tools.Synchronization;
    using Ralvatix.Tools.UndoServices;
    using Ralvatix.Tools.Utilities;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    /// <summary>
    /// Represents the object collection of the item type <see cref="IHistorySettingsGroup"/>.
    /// </summary>
    internal sealed class HistorySettingsGroupCollection : OwnedCollection<IHistorySettingsGroup, SingleThreadSynchronizer, HistoricalManager>, IHistorySettingsGroupCollection
    {
        #region Construction and Destruction

        /// <summary>
        /// Initializes new instance of the <see cref="HistorySettingsGroupCollection"/> class 
        /// with the specified owner object and collection items.
        /// </summary>
        /// <param name="owner">
        /// An owner of the <see cref="HistorySettingsGroupCollection"/> instance.
        /// </param>
        /// <param name="items">
        /// A list which specifies the items of the <see cref="HistorySettingsGroupCollection"/> instance.
        /// </param>
        public HistorySettingsGroupCollection(HistoricalManager owner, IList<IHistorySettingsGroup> items)
            : base(owner, items)
        {
        }

        #endregion

        #region Base Class Overrides

        /// <summary>
        /// Gets a value that indicates whether this <see cref="HistorySettingsGroupCollection"/> is read-only.
        /// </summary>
        public override bool IsReadOnly
        {
            // The owning manager's read-only state takes precedence. A read-only manager blocks
            // edits even if this collection would allow them.
            get
            {
                if (Owner.IsReadOnly)
                    return true;

                return base.IsReadOnly;
            }
        }

        /// <summary>
        /// Inserts an item into the <see cref="HistorySettingsGroupCollection"/> at the specified index.
        /// </summary>
        /// <param name="index">
        /// The zero-based index at which item should be inserted.
        /// </param>
        /// <param name="item">
        /// The object to insert.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// The item is null.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// Some group with the specified name is already exist.
        /// Some group with the specified ID is already exist.
        /// The name of the item is the same as the default settings group.
        /// </exception>
        protected override void InsertItem(int index, IHistorySettingsGroup item)
        {
            // Edits are checked in this order: read-only, item type, name, reserved default name,
            // id, and then index. Nothing changes and no event is raised until every check has
            // passed.
            Constraints.CheckNotIsReadOnly(IsReadOnly);
            Constraints.CheckInheritance(item.GetType(), "item", new Type[] { typeof(HistorySettingsGroup) });
            // Names must be unique across all groups in the owner, not only within this list's
            // items.
            Constraints.CheckNameNotExist(item.Name, Owner.HistorySettingsGroups, 0, "item");
            // The default group's name is reserved for the item at index 0. Inserts never put
            // anything at index 0, so no inserted group may use that name.
            if ((item.Name.Equals(Resources.Strings.DefaultSettingsGroup)))
                throw new ArgumentException(Resources.Strings.NameCannotBeAsDefault, "item");

            // Group ids must be unique. SetItem later requires a replacement to keep the id of its
            // slot, so the id is what identifies a group.
            for (int i = 0; i < InnerList.Count; ++i)
                if (item.Id.Equals(InnerList[i].Id))
                    throw new ArgumentException(Resources.Strings.SettingsGroupIdNotUnique, "item");

            CollectionConstraints.ValidateInsert(InnerList, index, item);

            // Index 0 always holds the default group, so an insert aimed there lands at index 1
            // instead. For example, Insert(0, G) on [Default, A] gives [Default, G, A].
            if (index == 0) // reserved for default item
                index = 1;

            // An index of -1 means append. The undo command needs the actual position, so it is
            // worked out after the index-0 remap. With a requested index of 0 it records 1, and
            // with -1 on three items it records 3.
            int newIndex = (index != -1) ? index : InnerList.Count;

            // Changing is raised before anything is modified, so listeners still see the old list.
            Owner.OnHistorySettingsGroupsChanging(item, CollectionChangeAction.Add);

            using (Transaction transaction =
                  CollectionCommand<IHistorySettingsGroup>.CreateTransaction(
                  Owner.UndoPolicy,
                  StringUtilities.Format(Resources.Strings.HistorySettingsGroupAdded, item.Name),
                  this,
                  newIndex,
                  item,
                  CollectionChangeAction.Add))
            {
                // The insert and the Changed event run inside the transaction. An exception from
                // either one leaves the transaction uncommitted.
                base.InsertItem(index, item);

                Owner.OnHistorySettingsGroupsChanged(item, CollectionChangeAction.Add);

                // A null transaction means nothing is recorded for undo. The change has already
                // been applied either way.
                if (transaction != null)
                    transaction.Commit();
            }
        }

        /// <summary>
        /// Sets the specified element at the specified index within the collection.
        /// </summary>
        /// <param name="index">
        /// The zero-based index of the element to set.
        /// </param>
        /// <param name="item">
        /// The element to set.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// The item is null.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// The index = 0, and the name of the item is not default.
        /// The index > 0, and the name of the item is the same as the default settings group.
        /// Some group with the specified name is already exist.
        /// </exception>
        protected override void SetItem(int index, IHistorySettingsGroup item)
        {
            Constraints.CheckNotIsReadOnly(IsReadOnly);
            CollectionConstraints.ValidateInsert(InnerList, index, item);
            Constraints.CheckInheritance(item.GetType(), "item", new Type[] { typeof(HistorySettingsGroup) });
            // Only a group named as the default may occupy slot 0, and that name may not appear in
            // any other slot.
            if ((index == 0) && (!item.Name.Equals(Resources.Strings.DefaultSettingsGroup)))
                throw new ArgumentException(Resources.Strings.NameMustBeDefault, "item");
            if ((index != 0) && (item.Name.Equals(Resources.Strings.DefaultSettingsGroup)))
                throw new ArgumentException(Resources.Strings.NameCannotBeAsDefault, "item");
            
            // checking names references
            for (int i = 0; i < InnerList.Count; ++i)
                if (i != index && item.Name.Equals(InnerList[i].Name))
                    throw new ArgumentException(Resources.Strings.SettingsGroupNameNotUnique, "item");
            // A replacement must keep the id of the group it replaces. Setting therefore edits a
            // group in place and never swaps in a different one.
            if (!item.Id.Equals(InnerList[index].Id))
                throw new ArgumentException(Resources.Strings.SettingsGroupInvalidId, "item");

            Owner.OnHistorySettingsGroupsChanging(item, CollectionChangeAction.Refresh);

            // The old item is read before base.SetItem so the undo command can put it back.
            IHistorySettingsGroup oldItem = this[index];
            using (Transaction transaction =
                  CollectionCommand<IHistorySettingsGroup>.CreateTransaction(
                  Owner.UndoPolicy,
                  Resources.Strings.HistorySettingsGroupSet,
                  this,
                  index,
                  oldItem,
                  item))
            {
                base.SetItem(index, item);
                Owner.OnHistorySettingsGroupsChanged(item, CollectionChangeAction.Refresh);
                if (transaction != null)
                    transaction.Commit();
            }
        }

        /// <summary>
        /// Removes the item at the specified index from the <see cref="HistorySettingsGroupCollection"/>.
        /// </summary>
        /// <param name="index">
        /// The zero-based index of the element to remove.
        /// </param>
        protected override void RemoveItem(int index)
        {
            Constraints.CheckNotIsReadOnly(IsReadOnly);
            // Index 0 and negative indexes are ignored without an exception, so the default group
            // can never be removed this way.
            if (index < 1 || index >= Count)
                return;

            IHistorySettingsGroup item = this[index];
            Owner.OnHistorySettingsGroupsChanging(item, CollectionChangeAction.Remove);

            using (Transaction transaction =
                  CollectionCommand<IHistorySettingsGroup>.CreateTransaction(
                  Owner.UndoPolicy,
                  StringUtilities.Format(Resources.Strings.HistorySettingsGroupRemoved, item.Name),
                  this,
                  index,
                  item,
                  CollectionChangeAction.Remove))
            {
                base.RemoveItem(index);

                Owner.OnHistorySettingsGroupsChanged(item, CollectionChangeAction.Remove);

                if (transaction != null)
                    transaction.Commit();
            }
        }

        /// <summary>
        /// Removes all elements from the <see cref="HistorySettingsGroupCollection"/>.
        /// </summary>
        protected override void ClearItems()
        {
            Constraints.CheckNotIsReadOnly(IsReadOnly);

            // All the removals are grouped into one sequence, so a single undo restores every
            // group.
            using (TransactionSequence sequence =
                  TransactionSequence.Create(Owner.UndoPolicy, Resources.Strings.HistorySettingsGroupsCleared))
            {
                int itemsCount = InnerList.Count;
                // The loop stops when one item remains, which keeps the default group. It removes
                // from the end, so the indexes still to be removed do not shift. On an empty or
                // default-only list it does nothing.
                while (itemsCount > 1)
                {
                    RemoveItem(itemsCount - 1);
                    itemsCount = InnerList.Count;
                }

                if (sequence != null)
                    sequence.Commit();
            }
        }

        #endregion

        #region IHistorySettingsGroupCollection Members

        /// <summary>
        /// Gets the zero-based index of the specified <see cref="IHistorySettingsGroup"/> instance in 
        /// the <see cref="HistorySettingsGroupCollection"/>.
        /// </summary>
        /// <param name="name">
        /// The group name to be searched.
        /// </param>
        /// <returns>
        /// The zero-based index of an item where the specified group item with the specified name
        /// exists in the <see cref="HistorySettingsGroupCollection"/>; otherwise 0.
        /// </returns>
        public int IndexByName(string name)
        {
            // The first exact name match wins. When there is no match, the result is 0, the
            // default group's index, so a miss looks the same as a lookup of the default.
            for (int index = 0; index < InnerList.Count; ++index)
                if (InnerList[index].Name.Equals(name))
                    return index;

            return 0;
        }

        /// <summary>
        /// Gets an item name by the specified zero-based index.
        /// </summary>
        /// <param name="index">
        /// The item index.
        /// </param>
        /// <returns>
        /// The item name.
        /// </returns>
        /// <remarks>
        /// <see cref="IndexByName"/>.
        /// </remarks>
        public string NameByIndex(int index)
        {
            return InnerList[index].Name;
        }

        /// <summary>
        /// Gets a history setting group that has the specified name.
        /// </summary>
        public object this[string name]
        {
            get
            {
                // The search runs over a copy of the list. When nothing matches, the default group
                // at index 0 is returned instead of null.
                IHistorySettingsGroup result = new List<IHistorySettingsGroup>(InnerList).Find(item => item.Name == name);

                return result ?? InnerList[0];
            }
            // The setter replaces the first group with an exactly matching name and throws
            // ItemNotFoundException when none matches.
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");

                IHistorySettingsGroup newItem = value as IHistorySettingsGroup;
                if (newItem == null)
                    throw new ArgumentException(Resources.Strings.ArgumentMustBeIHistorySettingsGroup);

                bool found = false;
                for (int i = 0; i < InnerList.Count; i++)
                    if (InnerList[i].Name.Equals(name))
                    {
                        SetItem(i, newItem);
                        found = true;
                        break;
                    }

                if (!found)
                    throw new ItemNotFoundException(Resources.Strings.ItemNotFound_HistorySettingsGroupWithSpecifiedName);
            }
        }

        #endregion

        #region IHistorySettingsGroupCollection Members

        /// <summary>
        /// Gets a history setting group that has the specified ID.
        /// </summary>
        IHistorySettingsGroup IHistorySettingsGroupCollection.this[Guid id]
        {
            get
            {
                // Matching is by id. When nothing matches, the default group at index 0 is
                // returned instead of null.
                IHistorySettingsGroup result = new List<IHistorySettingsGroup>(InnerList).Find(item => item.Id == id);

                return result ?? InnerList[0];
            }
        }

        /// <summary>
        /// Gets a name of the default history setting group.
        /// </summary>
        public string DefaultHistorySettingsGroupName
        {
            get
            {
                return Resources.Strings.DefaultSettingsGroup;
            }
        }

        #endregion
    }
}

namespace Ralvatix.ObjectModel.HistoricalService
{
    using Ralvatix.ObjectModel.AttributeManaging;
    using Ralvatix.ObjectModel.Binding;
    using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
    using Ralvatix.ObjectModel.TagManaging;
    using Ralvatix.ObjectModel.Trees;
    using Ralvatix.Tools;
    using Ralvatix.Tools.Binding;
    using Ralvatix.Tools.Collections;
    using Ralvatix.Tools.Synchronization;
    using Ralvatix.Tools.UndoServices;
    using Ralvatix.Tools.Utilities;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using TypeCode = Ralvatix.Tools.AttributeValue.TypeCode;

    /// <summary>
    /// Represents the object collection of the item type <see cref="IHistorySource"/>.
    /// </summary>
    internal class HistorySourceCollection : OwnedCollection<IHistorySource, SingleThreadSynchronizer, HistoricalManager>,
                                             IHistorySourceCollection, IReorderingCollection
    {
        #region Construction

        /// <summary>
        /// Initializes new instance of the <see cref="HistorySourceCollection"/> class.
        /// </summary>
        /// <param name="owner">
        /// An owner object.
        /// </param>
        /// <param name="items">
        /// A list of items to be contained in the collection.
        /// </param>
        public HistorySourceCollection(HistoricalManager owner, IList<IHistorySource> items)
            : base(owner, items)
        {
        }

        #endregion

        #region Base Class Overrides

        /// <summary>
        /// Gets a value that indicates whether this <see cref="HistorySourceCollection"/> is read-only.
        /// </summary>
        public override bool IsReadOnly
        {
            // The owning manager's read-only state takes precedence over this collection's own
            // flag.
            get
            {
                if (Owner.IsReadOnly)
                    return true;

                return base.IsReadOnly;
            }
        }

        /// <summary>
        /// Inserts an item into the <see cref="HistorySourceCollection"/> at the specified index.
        /// </summary>
        /// <param name="index">
        /// The zero-based index at which item should be inserted.
        /// </param>
        /// <param name="item">
        /// The object to insert into the collection.
        /// </param>
        protected override void InsertItem(int index, IHistorySource item)
        {
            Constraints.CheckNotIsReadOnly(IsReadOnly);
            CollectionConstraints.ValidateInsert(InnerList, index, item);

            // Source validation is skipped while the undo manager is running an operation. This
            // lets undo and redo restore items whose node, tag or attribute may no longer resolve.
            if (!UndoManager.Instance.IsInOperation)
                CheckHistorySource(item);

            // An index of -1 means append. For example, on two items it records position 2 for the
            // undo command.
            int newIndex = (index != -1) ? index : InnerList.Count;

            // Changing is raised before the list is modified, and Changed is raised inside the
            // transaction after it.
            Owner.OnHistorySourcesChanging(item, CollectionChangeAction.Add);

            using (Transaction transaction = 
                CollectionCommand<IHistorySource>.CreateTransaction(
                Owner.UndoPolicy, 
                Resources.Strings.HistorySource_node_added, 
                this, 
                newIndex, 
                item,
                CollectionChangeAction.Add))
            {
                base.InsertItem(index, item);

                Owner.OnHistorySourcesChanged(item, CollectionChangeAction.Add);

                // A null transaction means nothing is recorded for undo, but the change still
                // applies.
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
        protected override void SetItem(int index, IHistorySource item)
        {
            Constraints.CheckNotIsReadOnly(IsReadOnly);
            CollectionConstraints.ValidateInsert(InnerList, index, item);

            if (!UndoManager.Instance.IsInOperation)
                CheckHistorySource(item);

            Owner.OnHistorySourcesChanging(item, CollectionChangeAction.Refresh);

            // The old item is captured before replacement so the undo command can restore it.
            IHistorySource oldItem = this[index];

            using (Transaction transaction =
                CollectionCommand<IHistorySource>.CreateTransaction(
                Owner.UndoPolicy,
                Resources.Strings.HistorySource_node_setted,
                this,
                index,
                oldItem,
                item))
            {
                base.SetItem(index, item);
                Owner.OnHistorySourcesChanged(item, CollectionChangeAction.Refresh);

                if (transaction != null)
                    transaction.Commit();
            }
        }

        /// <summary>
        /// Removes the item at the specified index from the <see cref="HistorySourceCollection"/>.
        /// </summary>
        /// <param name="index">
        /// The zero-based index of the element to remove.
        /// </param>
        protected override void RemoveItem(int index)
        {
            Constraints.CheckNotIsReadOnly(IsReadOnly);
            // A negative index is ignored without an exception.
            if (index < 0 || index > Count)
                return;

            IHistorySource item = this[index];
            Owner.OnHistorySourcesChanging(item, CollectionChangeAction.Remove);

            using (Transaction transaction =
                CollectionCommand<IHistorySource>.CreateTransaction(
                Owner.UndoPolicy,
                Resources.Strings.HistorySource_node_removed,
                this,
                index,
                item,
                CollectionChangeAction.Remove))
            {
                base.RemoveItem(index);

                Owner.OnHistorySourcesChanged(item, CollectionChangeAction.Remove);

                if (transaction != null)
                    transaction.Commit();
            }
        }

        /// <summary>
        /// Removes all elements from the <see cref="HistorySourceCollection"/>.
        /// </summary>
        protected override void ClearItems()
        {
            Constraints.CheckNotIsReadOnly(IsReadOnly);

            using (TransactionSequence sequence =
                TransactionSequence.Create(Owner.UndoPolicy, Resources.Strings.HistorySource_nodes_cleared))
            {
                int itemsCount = InnerList.Count;
                // Unlike settings groups, sources have no reserved slot, so every item is removed.
                // Removing from the end keeps the remaining indexes stable, and the single
                // sequence makes the whole clear undoable as one step.
                while (itemsCount > 0)
                {
                    RemoveItem(itemsCount - 1);
                    itemsCount = InnerList.Count;
                }

                if (sequence != null)
                    sequence.Commit();
            }
        }
        #endregion

        #region IHistorySourceCollection Members

        /// <summary>
        /// Adds an item that specified by locator of the <see cref="ITaggedObjectTreeNode"/> object, with the specified
        /// tag name and attribute name, to the <see cref="IHistorySourceCollection"/> that will update by 
        /// the setting from specified history setting group.
        /// </summary>
        /// <param name="node">
        /// An <see cref="ITaggedObjectTreeNode"/> object which specified item locator.
        /// </param>
        /// <param name="tagName">
        /// Name of a tag for reading.
        /// </param>
        /// <param name="attributeName">
        /// Name of an attribute for reading.
        /// </param>
        /// <param name="settingsGroup">
        /// History settings group which is intended for setting of sampling.
        /// </param>
        public void Add(ITaggedObjectTreeNode node, string tagName, string attributeName, Guid settingsGroup)
        {
            Constraints.CheckNotNull(node, "node");
            Constraints.CheckNotNull(node.StoredObject, "node.StoredObject");
            Constraints.CheckNotNullOrEmpty(tagName, "tagName");
            Constraints.CheckNotNullOrEmpty(attributeName, "attributeName");
            // The locator is absolute (ids of item, tree and node), as the pens' builders make it. The -1
            // index appends the new source, and that source still goes through the same checks as any insert.
            HistorySource source =
                new HistorySource(
                    ObjectTreeNodeLocator.Create((ObjectTreeNode)node, null, PathType.Absolute),
                    tagName, attributeName, settingsGroup);
            InsertItem(-1, source);
        }

        /// <summary>
        /// This follows the source's chain from node to stored object, then tag descriptor, then
        /// attribute descriptor. The first link that is missing throws ObjectModelException with
        /// the node's path or name, and attributes of Variant type are also rejected.
        /// </summary>
        void CheckHistorySource(IHistorySource item)
        {
            // The locator is resolved relative to this collection.
            ObjectTreeNode node = (ObjectTreeNode)item.Node.Find(this);

            if (node == null)
                throw new ObjectModelException(
                    StringUtilities.Format(Resources.Strings.TrendingNodeNotFound, item.Node.SavedHintPath));

            ITaggedObject taggedObject = ((ITaggedObjectTreeNode)node).StoredObject;

            if (taggedObject == null)
                throw new ObjectModelException(
                    StringUtilities.Format(Resources.Strings.TrendingTagNotFound, node.FullName, item.Tag));

            TagDescriptor tagDescriptor = taggedObject.TagDescriptors[item.Tag];

            if (tagDescriptor == null)
                throw new ObjectModelException(
                    StringUtilities.Format(Resources.Strings.TrendingTagNotFound, node.FullName, item.Tag));

            AttributeDescriptor attributeDescriptor = tagDescriptor.AttributeDescriptors[item.Attribute];

            if (attributeDescriptor == null)
                throw new ObjectModelException(
                    StringUtilities.Format(Resources.Strings.TrendingTagAttributeNotFound, node.FullName, item.Tag, item.Attribute));

            // A Variant attribute is refused, and the message shows the type's display name.
            if(attributeDescriptor.ValueType == TypeCode.Object)
                throw new ObjectModelException(
                    StringUtilities.Format(
                        Resources.Strings.TrendingTagAttributeInvalidType, 
                        new object[] { node.FullName, item.Tag, item.Attribute, TypeUtilities.GetEnumValueDisplayName(
                            attributeDescriptor.ValueType, typeof(TypeCode)) }));
        }

        /// <summary>
        /// Gets the <see cref="IHistorySource"/> instance that has the specified identifier.
        /// </summary>
        /// <param name="id">The identifier of <see cref="IHistorySource"/> instance.</param>
        /// <returns>The <see cref="IHistorySource"/> instance that has specified identifier
        /// or null reference if such instance not found</returns>
        public IHistorySource GetHistorySourceById(Guid id)
        {
            // An empty Guid is rejected rather than searched for.
            Constraints.CheckNotNullOrEmptyGuid(id, "id");

            // The list is held under the synchronizer lock while it is enumerated.
            using (new Lock(Synchronizer))
            {
                foreach (IHistorySource historySource in InnerList)
                    if (historySource.Id.Equals(id))
                        return historySource;
            }

            return null;
        }

        #endregion

        #region IReorderingCollection Members

        /// <summary>
        /// Moves <see cref="IHistorySource"/> instance up in the <see cref="HistorySourceCollection" />.
        /// </summary>
        /// <param name="index">zero-based index of the <see cref="IHistorySource"/> instance to move up.</param>
        public void MoveUp(int index)
        {
            using (Lock sync = new Lock(Synchronizer))
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);

                // Index 0 cannot move up, so valid indexes run from 1 to Count-1. The item swaps
                // places with its neighbour above; for example, MoveUp(2) on [A, B, C] gives [A,
                // C, B].
                if ((index < 1) || (index >= InnerList.Count))
                    throw new ArgumentOutOfRangeException("index", Resources.Strings.ArgumentOutOfRange);

                IHistorySource item = InnerList[index];

                // Changing is raised while the lock is still held, before the swap.
                Owner.OnHistorySourcesChanging(item, CollectionChangeAction.Refresh);

                // The reordering command receives the item's new index and true for the upward
                // direction.
                using (Transaction transaction = ReorderingCollectionCommand.CreateTransaction(
                    Owner.UndoPolicy, Resources.Strings.HistorySources_up, this, index - 1, true))
                {
                    IHistorySource tempItem = InnerList[index - 1];
                    InnerList[index] = tempItem;
                    InnerList[index - 1] = item;

                    // Dispose Lock before raising the event and pushing the undo command
                    ((IDisposable)sync).Dispose();

                    Owner.OnHistorySourcesChanged(item, CollectionChangeAction.Refresh);

                    if (transaction != null)
                        transaction.Commit();
                }
            }
        }

        /// <summary>
        /// Moves <see cref="IHistorySource"/> instance down in the <see cref="HistorySourceCollection" />.
        /// </summary>
        /// <param name="index">zero-based index of the <see cref="IHistorySource"/> instance to move down.</param>
        public void MoveDown(int index)
        {
            using (Lock sync = new Lock(Synchronizer))
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);

                // The last item cannot move down, so valid indexes run from 0 to Count-2. For
                // example, MoveDown(0) on [A, B] gives [B, A].
                if ((index < 0) || (index >= InnerList.Count - 1))
                    throw new ArgumentOutOfRangeException("index", Resources.Strings.ArgumentOutOfRange);

                IHistorySource item = InnerList[index];

                Owner.OnHistorySourcesChanging(item, CollectionChangeAction.Refresh);

                // The reordering command receives the item's new index and false for the downward
                // direction.
                using (Transaction transaction = ReorderingCollectionCommand.CreateTransaction(
                    Owner.UndoPolicy, Resources.Strings.HistorySources_down, this, index + 1, false))
                {
                    IHistorySource tempItem = InnerList[index + 1];
                    InnerList[index] = tempItem;
                    InnerList[index + 1] = item;

                    // Dispose Lock before raising the event and pushing the undo command.
                    ((IDisposable)sync).Dispose();

                    Owner.OnHistorySourcesChanged(item, CollectionChangeAction.Refresh);

                    if (transaction != null)
                        transaction.Commit();
                }
            }
        }

        #endregion
    }
}

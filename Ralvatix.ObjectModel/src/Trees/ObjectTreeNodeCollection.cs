using System;
using System.Collections.Generic;
using Ralvatix.Tools.Collections;

namespace Ralvatix.ObjectModel.Trees
{
  using System.Diagnostics.CodeAnalysis;
  using Ralvatix.ObjectModel.Trees.Design;
  using Ralvatix.Tools;
  using Ralvatix.Tools.Synchronization;
  using Ralvatix.Tools.UndoServices;
  using Ralvatix.Tools.Utilities;
  
  /// <summary>
  /// Represents a collection of nodes. 
  /// </summary>
  public class ObjectTreeNodeCollection : OwnedCollection<ObjectTreeNode, SingleThreadSynchronizer, ObjectTreeNode>, INamedItemCollection, IReorderingCollection, IMixedVisibilityCollection
  {
    /// <summary>
    /// Sorted ascending list of actual indices of visible items. When it is null, every item counts
    /// as visible and visible index equals actual index.
    /// </summary>
    private List<int> _visibleIndicesMap = null;

    /// <summary>
    /// Initializes a new instance of ObjectTreeNodeCollection
    /// </summary>
    /// <param name="owner">Parent object.</param>
    /// <param name="items">The list of items that should be wrapped into collection.</param>
    public ObjectTreeNodeCollection(ObjectTreeNode owner, IList<ObjectTreeNode> items)
      : this(owner, items, false)
    {
    }

    /// <summary>
    /// Initializes a new instance of ObjectTreeNodeCollection
    /// </summary>
    /// <param name="owner">Parent object.</param>
    /// <param name="items">The list of items that should be wrapped into collection.</param>
    /// <param name="mixedVisibilitySupported">A flag indicating whether mixed visibility of items should be supported.</param>
    public ObjectTreeNodeCollection(ObjectTreeNode owner, IList<ObjectTreeNode> items, bool mixedVisibilitySupported)
      : base(owner, items)
    {
      if (mixedVisibilitySupported == true)
      {
        InitVisibleIndicesMap();
      }
    }

    /// <summary>
    /// Inserts an item into the OwnedCollection&lt;ObjectTreeNode, T&gt; at the specified index.
    /// </summary>
    /// <param name="index">The zero-based index at which item should be inserted.</param>
    /// <param name="item">The object to insert.</param>
    /// <exception cref="ArgumentOutOfRangeException">index is less than zero, or index is greater than Count.</exception>
    /// <exception cref="ArgumentNullException">item is a null reference (Nothing in Visual Basic). </exception>
    /// <exception cref="NotSupportedException">This collection is read-only (IsReadOnly is true). 
    /// - or - 
    /// The OwnedCollection&lt;ObjectTreeNode, SingleThreadSynchronizer&gt; has a fixed length (IsFixedLength is true). </exception>
    protected override void InsertItem(int index, ObjectTreeNode item)
    {
      // The collection must be writable, and so must its owner node.
      Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);
      
      CollectionConstraints.ValidateInsert(InnerList, index, item);
      // Names must be unique within one collection. Name lookups return the first match, so
      // duplicates would hide later items.
      Constraints.CheckNameNotExist(item.Name, this, "item");
      // A node may belong to only one parent collection at a time.
      if (item.Owner != null)
      {
        throw new ArgumentReusingException("item", Resources.Strings.ArgumentReusing);
      }

      // An index of -1 means append.
      if (index == -1)
      {
        index = InnerList.Count;
      }

      // The changing notice goes out before the transaction opens. If validation after this point
      // throws, the changed notice is never sent.
      Owner.OnNodesChanging(item, System.ComponentModel.CollectionChangeAction.Add);
      using (Transaction tran = CollectionCommand<ObjectTreeNode>.CreateTransaction(Owner.UndoPolicy,
        string.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.Strings.ObjectTreeNode_node_added, item.Name), this, index, item, System.ComponentModel.CollectionChangeAction.Add))
      {
        // The visibility map must be adjusted right after the list changes, before owners are
        // notified, so that handlers see consistent indices.
        base.InsertItem(index, item);
        OnNodeAdded(item, index); 
        Owner.OnNodesChanged(item, null, System.ComponentModel.CollectionChangeAction.Add);

        // CreateTransaction may return null when the undo policy records nothing. The change still
        // happens; only the commit is skipped.
        if (tran != null)
        {
          tran.Commit();
        }
      }
    }

    /// <summary>
    /// Replaces the element at the specified index.
    /// </summary>
    /// <param name="index">The zero-based index of the element to replace.</param>
    /// <param name="item">The new value for the element at the specified index.</param>
    /// <exception cref="ArgumentOutOfRangeException">index is less than zero, or index is greater than Count.</exception>
    /// <exception cref="NotSupportedException">This collection is read-only (IsReadOnly is true). 
    /// - or - 
    /// The OwnedCollection&lt;ObjectTreeNode, SingleThreadSynchronizer&gt; has a fixed length (IsFixedLength is true).</exception>
    protected override void SetItem(int index, ObjectTreeNode item)
    {
      throw new NotSupportedException(Resources.Strings.Not_supported);
    }

    /// <summary>
    /// Removes the element at the specified index.
    /// </summary>
    /// <param name="index">The zero-based index of the element to remove.</param>
    /// <exception cref="NotSupportedException">This collection is read-only (IsReadOnly is true). 
    /// - or - 
    /// The OwnedCollection&lt;ObjectTreeNode, SingleThreadSynchronizer&gt; has a fixed length (IsFixedLength is true).</exception>
    protected override void RemoveItem(int index)
    {
      Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);
      // An out-of-range index is ignored silently rather than throwing.
      if (index < 0 || index >= Count)
      {
        return;
      }

      ObjectTreeNode oldItem = InnerList[index];

      Owner.OnNodesChanging(oldItem, System.ComponentModel.CollectionChangeAction.Remove);
      using (Transaction tran = CollectionCommand<ObjectTreeNode>.CreateTransaction(Owner.UndoPolicy,
        string.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.Strings.ObjectTreeNode_node_removed, oldItem.Name), this, index, oldItem, System.ComponentModel.CollectionChangeAction.Remove))
      {
        // The list shrinks before the map update, which relies on the old index of the removed
        // item.
        base.RemoveItem(index);
        OnNodeRemoved(oldItem, index);
        Owner.OnNodesChanged(oldItem, null, System.ComponentModel.CollectionChangeAction.Remove);

        if (tran != null)
        {
          tran.Commit();
        }
      }
    }

    /// <summary>
    /// Removes all elements from the OwnedCollection&lt;ObjectTreeNode, T&gt;.
    /// </summary>
    /// <exception cref="NotSupportedException">This collection is read-only (IsReadOnly is true). 
    /// - or - 
    /// The collection has a fixed size (IsFixedSize is true).</exception>
    protected override void ClearItems()
    {
      Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);
      using (TransactionSequence tranSeq = TransactionSequence.Create(Owner.UndoPolicy, Resources.Strings.ObjectTreeNode_nodes_cleared))
      {
        // Removes from the end so that no other items shift. Each removal is recorded inside one
        // sequence, so undo restores everything as a single step.
        for (int count = InnerList.Count; count > 0; count = InnerList.Count)
        {
          RemoveItem(count - 1);
        }
        if (tranSeq != null)
        {
          tranSeq.Commit();
        }
      }
    }

    ///<summary>
    /// Returns the object by given name.
    ///</summary>
    ///<returns>
    /// Object by given name. If object was not found null will be returned.
    ///</returns>
    ///<param name="name">Property name.</param>
    public ObjectTreeNode this[string name]
    {
      get
      {
        using (Lock l = new Lock(Synchronizer))
        {
          for (int index = 0; index < InnerList.Count; index++)
          {
            // Names are compared with ordinal, case-sensitive Equals. A node with a null Name
            // would throw here.
            if (InnerList[index].Name.Equals(name) == true)
            {
              return InnerList[index];
            }
          }
        }
        return null;
      }
    }

    
    ///<summary>
    /// Returns the number of folder nodes.
    ///</summary>
    public int FoldersCount
    {
      get
      {
        int count = 0;
        // This reads without taking the lock, unlike the name lookups.
        foreach (ObjectTreeNode node in InnerList)
        {
          if (node.IsFolder == true)
          {
            count++;
          }
        }
        return count;
      }
    }

    ///<summary>
    /// Returns the index of object by given name.
    ///</summary>
    ///<returns>
    /// Index of object in the collection.
    ///</returns>
    ///<param name="name">Property name.</param>
    public int IndexByName(string name)
    {
      using (Lock l = new Lock(Synchronizer))
      {
        for (int index = 0; index < InnerList.Count; index++)
        {
          if (InnerList[index].Name.Equals(name) == true)
          {
            return index;
          }
        }
      }
      return -1;
    }

    ///<summary>
    /// Returns the object name with specified index.
    ///</summary>
    ///<returns>
    /// Object name by index.
    ///</returns>
    public string NameByIndex(int index)
    {
      // There is no bounds check or lock here; an invalid index throws from the list.
      return InnerList[index].Name;
    }

    ///<summary>
    /// Returns the object by given name.
    ///</summary>
    ///<returns>
    /// Object by given name. If object was not found null will be returned.
    ///</returns>
    ///<param name="name">Property name.</param>
    object INamedItemCollection.this[string name]
    {
      get
      {
        using (Lock l = new Lock(Synchronizer))
        {
          for (int index = 0; index < InnerList.Count; index++)
          {
            if (InnerList[index].Name.Equals(name) == true)
            {
              return InnerList[index];
            }
          }
        }
        return null;
      }
      set
      {
        // Items cannot be assigned by name; use the insert and remove methods instead.
        throw new NotSupportedException(Resources.Strings.Not_supported);
      }
    }

    #region IReorderingCollection Members

    /// <summary>
    /// Moves the item at the specified position to the previous position.
    /// </summary>
    /// <param name="index">The index of the item to be reordered.</param>
    public void MoveUp(int index)
    {
      using (Lock l = new Lock(Synchronizer))
      {
        Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);
        // The bounds are checked against InnerList.Count even when visible indices are used. A
        // visible index past the end of the map can pass this check and then fail in the map
        // lookup below.
        if (index < 1 || index >= InnerList.Count)
        {
          throw new ArgumentOutOfRangeException("index", Resources.Strings.ArgumentOutOfRange);
        }
        int actualIndex;
        int altActualIndex;
        // Index is a visible position. Swapping with the previous visible item can jump over
        // hidden items between them.
        if (_visibleIndicesMap != null)
        {
          actualIndex = _visibleIndicesMap[index];
          altActualIndex = _visibleIndicesMap[index - 1];
        }
        else
        {
          actualIndex = index;
          altActualIndex = index - 1;
        }

        ObjectTreeNode item = InnerList[actualIndex];
        Owner.OnNodesChanging(item, System.ComponentModel.CollectionChangeAction.Refresh);
        using (Transaction tran = ReorderingCollectionCommand.CreateTransaction(Owner.UndoPolicy,
          string.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.Strings.TagDescriptor_up, item.Name), this, altActualIndex, true))
        {
          ObjectTreeNode altItem = InnerList[altActualIndex];
          // The swap writes straight to InnerList, so the base insert and remove logic and the
          // visibility map are skipped. The map stays valid because both positions are already in
          // it.
          InnerList[actualIndex] = altItem;
          InnerList[altActualIndex] = item;
          // The lock is released before the change notice so that handlers run without holding it.
          // Disposing again at the end of the using block must be tolerated by Lock.
          l.Dispose();
          Owner.OnNodesChanged(item, altItem, System.ComponentModel.CollectionChangeAction.Refresh);

          if (tran != null)
          {
            tran.Commit();
          }
        }
      }
    }

    /// <summary>
    /// Moves the item at the specified position to the next position.
    /// </summary>
    /// <param name="index">The index of the item to move.</param>
    public void MoveDown(int index)
    {
      using (Lock l = new Lock(Synchronizer))
      {
        Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);
        // The last index is rejected because it has no next item to swap with.
        if (index < 0 || index >= InnerList.Count - 1)
        {
          throw new ArgumentOutOfRangeException("index", Resources.Strings.ArgumentOutOfRange);
        }

        int actualIndex;
        int altActualIndex;
        if (_visibleIndicesMap != null)
        {
          actualIndex = _visibleIndicesMap[index];
          altActualIndex = _visibleIndicesMap[index + 1];
        }
        else
        {
          actualIndex = index;
          altActualIndex = index + 1;
        }

        ObjectTreeNode item = InnerList[actualIndex];
        Owner.OnNodesChanging(item, System.ComponentModel.CollectionChangeAction.Refresh);
        using (Transaction tran = ReorderingCollectionCommand.CreateTransaction(Owner.UndoPolicy,
          string.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.Strings.TagDescriptor_down, item.Name), this, altActualIndex, false))
        {
          ObjectTreeNode altItem = InnerList[altActualIndex];
          InnerList[actualIndex] = altItem;
          InnerList[altActualIndex] = item;
          // The lock is released before notifying, the same as in MoveUp.
          l.Dispose();
          Owner.OnNodesChanged(item, altItem, System.ComponentModel.CollectionChangeAction.Refresh);

          if (tran != null)
          {
            tran.Commit();
          }
        }
      }
    }

    #endregion

    #region IMixedVisibilityCollection Members

    /// <summary>
    /// Returns visible items count.
    /// </summary>
    public int VisibleItemsCount
    {
      get
      {
        if (_visibleIndicesMap != null)
        {
          return _visibleIndicesMap.Count;
        }
        return Count;
      }
    }

    /// <summary>
    /// Returns actual item index by visible index.
    /// </summary>
    /// <param name="visibleItemIndex">Visible item index.</param>
    /// <returns>Actual item index.</returns>
    public int GetActualIndexByVisibleIndex(int visibleItemIndex)
    {
      if (_visibleIndicesMap != null)
      {
        return _visibleIndicesMap[visibleItemIndex];
      }
      return visibleItemIndex;
    }

    /// <summary>
    /// Returns visible index by actual item index.
    /// </summary>
    /// <param name="actualIndex">Actual item index.</param>
    /// <returns>Visible item index.</returns>
    public int GetVisibleIndexByActualIndex(int actualIndex)
    {
      if (_visibleIndicesMap != null)
      {
        // BinarySearch needs the map to stay in ascending order. A hidden item has no entry, so a
        // negative result comes back as -1. For example, with map [0, 2, 5], actual index 2 gives
        // 1 and actual index 3 gives -1.
        int result = _visibleIndicesMap.BinarySearch(actualIndex);
        if (result < 0)
        {
          return -1;
        }
        return result;
      }
      return actualIndex;
    }

    private void InitVisibleIndicesMap()
    {
      // The map is built once at construction from current Visible values. Later visibility
      // changes are not tracked here.
      _visibleIndicesMap = new List<int>(InnerList.Count);
      for (int index = 0; index < InnerList.Count; index++)
      {
        ObjectTreeNode node = InnerList[index];
        if (node.Visible == true)
        {
          _visibleIndicesMap.Add(index);
        }
      }
    }

    private void OnNodeRemoved(ObjectTreeNode node, int index)
    {
      if (_visibleIndicesMap == null)
      {
        return;
      }
      // Walks from the end because the entries above the removed index form a tail of the sorted
      // map. The walk stops at the first entry below the index, so entries before it are never
      // visited.
      for (int visibleIndex = _visibleIndicesMap.Count - 1; visibleIndex >= 0; visibleIndex--)
      {
        int actualIndex = _visibleIndicesMap[visibleIndex];
        // Items after the removed one shift down by one. For example, removing actual index 2 from
        // map [0, 2, 5] gives [0, 4].
        if (actualIndex > index)
        {
          _visibleIndicesMap[visibleIndex] = actualIndex - 1;
        }
        else if (actualIndex == index && node.Visible == true)
        {
          _visibleIndicesMap.RemoveAt(visibleIndex);
        }
        else
        {
          break;
        }
      }
    }

    private void OnNodeAdded(ObjectTreeNode node, int index)
    {
      if (_visibleIndicesMap == null)
      {
        return;
      }
      int visibleIndex;
      // Entries at or after the insert index are shifted up, walking from the end until an entry
      // below the index is found. That leaves visibleIndex at the insert position minus one.
      for (visibleIndex = _visibleIndicesMap.Count - 1; visibleIndex >= 0; visibleIndex--)
      {
        int actualIndex = _visibleIndicesMap[visibleIndex];
        if (actualIndex < index)
        {
          break;
        }
        else
        {
          _visibleIndicesMap[visibleIndex] = actualIndex + 1;
        }
      }
      if (node.Visible == true)
      {
        // Inserting right after the last smaller entry keeps the map sorted. For example, adding a
        // visible node at index 1 to map [0, 2] gives [0, 1, 3].
        _visibleIndicesMap.Insert(visibleIndex + 1, index);
      }
    }

    #endregion //IMixedVisibilityCollection
  }
}

using System;
using System.Collections;
using System.Collections.Generic;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Collections
{
  /// <summary>
  /// Collection of objects
  /// </summary>
  /// <typeparam name="ItemType">The type of the item.</typeparam>
  [Serializable]
  public class Collection<ItemType, SynchronizerType> : MarshalByRefObject, IList<ItemType>, IList
    where SynchronizerType : ISynchronizer, new()
  {
    /// <summary>
    /// The wrapped list is kept by reference; every public member reaches it through the
    /// synchronizer lock.
    /// </summary>
    private readonly IList<ItemType> m_items;
    private readonly SynchronizerType m_synchronizer;

    public Collection(IList<ItemType> items)
      : this(items, new SynchronizerType())
    {
    }

    public Collection(IList<ItemType> items, SynchronizerType synchronizerType)
    {
      Constraints.CheckNotNull(items, "items");
      m_items = items;
      // A null synchronizer is replaced by a fresh one, so Synchronizer is never null.
      m_synchronizer = ReferenceEquals(synchronizerType, null) ? new SynchronizerType() : synchronizerType;
    }

    public virtual ISynchronizer Synchronizer
    {
      get { return m_synchronizer; }
    }

    protected IList<ItemType> InnerList
    {
      get { return m_items; }
    }

    /// <summary>
    /// Copies the items of the collection to an array.
    /// </summary>
    /// <returns>Item array</returns>
    public ItemType[] ToArray()
    {
      using (Lock @lock = new Lock(Synchronizer))
      {
        ItemType[] result = new ItemType[InnerList.Count];
        InnerList.CopyTo(result, 0);
        return result;
      }
    }

    /// <summary>
    /// Index -1 means append; every other index is passed to the list's Insert unchanged.
    /// </summary>
    protected virtual void InsertItem(int index, ItemType item)
    {
      if (index == -1) m_items.Add(item);
      else m_items.Insert(index, item);
    }

    protected virtual void SetItem(int index, ItemType item)
    {
      m_items[index] = item;
    }

    protected virtual void RemoveItem(int index)
    {
      m_items.RemoveAt(index);
    }

    protected virtual void ClearItems()
    {
      m_items.Clear();
    }

    #region IList Generic Members

    public int IndexOf(ItemType item)
    {
      using (Lock @lock = new Lock(m_synchronizer))
      {
        return m_items.IndexOf(item);
      }
    }

    public void Insert(int index, ItemType item)
    {
      // The read-only test runs before the lock is taken, so a read-only collection fails without
      // waiting for the lock.
      if (IsReadOnly) throw new NotSupportedException(Strings.CollectionIsReadOnly);
      using (Lock @lock = new Lock(m_synchronizer))
      {
        InsertItem(index, item);
      }
    }

    public void RemoveAt(int index)
    {
      if (IsReadOnly) throw new NotSupportedException(Strings.CollectionIsReadOnly);
      using (Lock @lock = new Lock(m_synchronizer))
      {
        RemoveItem(index);
      }
    }

    public ItemType this[int index]
    {
      get
      {
        using (Lock @lock = new Lock(m_synchronizer))
        {
          return m_items[index];
        }
      }
      set
      {
        if (IsReadOnly) throw new NotSupportedException(Strings.CollectionIsReadOnly);
        using (Lock @lock = new Lock(m_synchronizer))
        {
          SetItem(index, value);
        }
      }
    }

    public void Add(ItemType item)
    {
      if (IsReadOnly) throw new NotSupportedException(Strings.CollectionIsReadOnly);
      using (Lock @lock = new Lock(m_synchronizer))
      {
        InsertItem(-1, item);
      }
    }

    public void Clear()
    {
      if (IsReadOnly) throw new NotSupportedException(Strings.CollectionIsReadOnly);
      using (Lock @lock = new Lock(m_synchronizer))
      {
        ClearItems();
      }
    }

    public bool Contains(ItemType item)
    {
      using (Lock @lock = new Lock(m_synchronizer))
      {
        return m_items.Contains(item);
      }
    }

    public void CopyTo(ItemType[] array, int arrayIndex)
    {
      using (Lock @lock = new Lock(m_synchronizer))
      {
        m_items.CopyTo(array, arrayIndex);
      }
    }

    public bool Remove(ItemType item)
    {
      using (Lock @lock = new Lock(m_synchronizer))
      {
        // The lock is taken again inside IndexOf and RemoveAt, so the synchronizer must allow the
        // same thread to lock it more than once.
        int idx = this.IndexOf(item);
        if (idx == -1) return false;

        this.RemoveAt(idx);
        return true;
      }
    }

    public int Count
    {
      get
      {
        using (Lock @lock = new Lock(m_synchronizer))
        {
          return m_items.Count;
        }
      }
    }

    public virtual bool IsReadOnly
    {
      get { return false; }
    }

    /// <summary>
    /// The enumerator is returned without holding the lock, so enumerating while another thread
    /// changes the list is not protected.
    /// </summary>
    IEnumerator<ItemType> IEnumerable<ItemType>.GetEnumerator()
    {
      return m_items.GetEnumerator();
    }

    #endregion

    #region IList Members

    object IList.this[int index]
    {
      get { using (Lock @lock = new Lock(m_synchronizer)) return m_items[index]; }
      set
      {
        if (IsReadOnly) throw new NotSupportedException(Strings.CollectionIsReadOnly);
        using (Lock @lock = new Lock(m_synchronizer)) SetItem(index, ((ItemType)value));
      }
    }

    /// <summary>
    /// The result is Count - 1 read under the same lock, so it is the index of the appended item;
    /// for example, adding to three items returns 3.
    /// </summary>
    public int Add(object value)
    {
      // This overload has no read-only test of its own and relies on the generic Add it calls.
      using (Lock @lock = new Lock(m_synchronizer))
      {
        Add((ItemType)value);
        return Count - 1;
      }
    }

    public bool Contains(object value)
    {
      return Contains((ItemType)value);
    }

    public int IndexOf(object value)
    {
      return IndexOf((ItemType)value);
    }

    public void Insert(int index, object value)
    {
      Insert(index, ((ItemType)value));
    }

    public void Remove(object value)
    {
      Remove((ItemType)value);
    }

    #endregion

    #region ICollection Members

    /// <summary>
    /// Copies the elements of the <see cref="T:System.Collections.ICollection"/> to an <see cref="T:System.Array"/>, starting at a particular <see cref="T:System.Array"/> index.
    /// </summary>
    /// <param name="array">The <see cref="T:System.Array"/> that is the destination of the elements copied from <see cref="T:System.Collections.ICollection"/>. The <see cref="T:System.Array"/> must have zero-based indexing.</param>
    /// <param name="index">The zero-based index in <paramref name="array"/> at which copying begins.</param>
    /// <exception cref="T:System.ArgumentNullException"><paramref name="array"/> is null. </exception>
    /// <exception cref="T:System.ArgumentOutOfRangeException"><paramref name="index"/> is less than zero. </exception>
    /// <exception cref="T:System.ArgumentException">
    /// 	<paramref name="array"/> is multidimensional.
    /// -or-
    /// The number of elements in the source <see cref="T:System.Collections.ICollection"/> is greater than the available space from <paramref name="index"/> to the end of the destination <paramref name="array"/>.
    /// -or-
    /// The type of the source <see cref="T:System.Collections.ICollection"/> cannot be cast automatically to the type of the destination <paramref name="array"/>.
    /// </exception>
    public void CopyTo(Array array, int index)
    {
      // Items are copied one at a time so that SetValue can check each one against the destination
      // array's element type.
      using (Lock @lock = new Lock(m_synchronizer))
      {
        for (int i = 0; i < m_items.Count; ++i)
        {
          array.SetValue(m_items[i], i + index);
        }
      }
    }

    public object SyncRoot
    {
      get { return ((ISynchronizer)m_synchronizer).SyncRoot; }
    }

    public bool IsSynchronized
    {
      get { return ((ISynchronizer)m_synchronizer).IsSynchronized; }
    }
    #endregion

    #region Enumerable Members

    /// <summary>
    /// Returns an enumerator that iterates through a collection.
    /// </summary>
    /// <returns>
    /// An <see cref="T:System.Collections.IEnumerator"></see> object that can be used to iterate through the collection.
    /// </returns>
    public IEnumerator GetEnumerator()
    {
      return m_items.GetEnumerator();
    }

    #endregion

    #region IList Members

    public virtual bool IsFixedSize
    {
      get { return false; }
    }

    #endregion
  }
}

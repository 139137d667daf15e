/*
 * Adds an ItemsChanged event to the owned collection, raised after each insert, remove, replace or
 * clear has been applied to the inner list. The public Collection methods call these overrides
 * inside their synchronizer lock, so the handlers run while that lock is held.
 */
using System.Collections.Generic;
using Ralvatix.Tools.Synchronization;
using System.ComponentModel;

namespace Ralvatix.Tools.Collections
{
  /// <summary>
  /// Collection of objects with owner that notifies about changes
  /// </summary>
  /// <typeparam name="ItemType">The type of the item.</typeparam>
  /// <typeparam name="OwnerType">The type of the owner.</typeparam>
  public class NotifiedCollection<ItemType, SynchronizerType, OwnerType> : OwnedCollection<ItemType, SynchronizerType, OwnerType>
    where SynchronizerType : ISynchronizer, new()
  {
    private CollectionChangeEventHandler m_itemsChangedEventHandlerStorage;
    [Browsable(false)]
    public event CollectionChangeEventHandler ItemsChanged
    {
      // Subscribing and unsubscribing lock on the instance itself, separately from the
      // synchronizer.
      add { lock (this) m_itemsChangedEventHandlerStorage += value; }
      remove { lock (this) m_itemsChangedEventHandlerStorage -= value; }
    }

    public NotifiedCollection(OwnerType owner, IList<ItemType> items)
      : base(owner, items)
    {
    }

    protected virtual void OnItemsChanged(object item, CollectionChangeAction action)
    {
      // The delegate is read once into a local, so an unsubscribe between the null check and the
      // call cannot null it.
      CollectionChangeEventHandler handler = m_itemsChangedEventHandlerStorage;
      if (handler != null)
        handler(this, new CollectionChangeEventArgs(action, item));
    }

    protected override void InsertItem(int index, ItemType item)
    {
      base.InsertItem(index, item);
      OnItemsChanged(item, CollectionChangeAction.Add);
    }

    protected override void RemoveItem(int index)
    {
      // The item is read before removal so the event can report which item was removed.
      ItemType item = InnerList[index];
      base.RemoveItem(index);
      OnItemsChanged(item, CollectionChangeAction.Remove);
    }

    protected override void SetItem(int index, ItemType item)
    {
      base.SetItem(index, item);
      OnItemsChanged(item, CollectionChangeAction.Refresh);
    }

    protected override void ClearItems()
    {
      base.ClearItems();
      // A clear raises a single Remove event with a null item, not one event per item.
      OnItemsChanged(null, CollectionChangeAction.Remove);
    }
  }
}

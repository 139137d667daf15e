using System;
using System.Collections.Generic;
using Ralvatix.Tools.Synchronization;

namespace Ralvatix.Tools.Collections
{
  /// <summary>
  /// Collection of objects with owner
  /// </summary>
  /// <typeparam name="ItemType">The type of the item.</typeparam>
  /// <typeparam name="OwnerType">The type of the owner.</typeparam>
  [Serializable]
  public class OwnedCollection<ItemType, SynchronizerType, OwnerType> : Collection<ItemType, SynchronizerType>
    where SynchronizerType : ISynchronizer, new()
  {
    private readonly OwnerType m_owner;

    protected OwnedCollection(OwnerType owner, IList<ItemType> items)
      : this(owner, items, new SynchronizerType())      
    {
    }

    protected OwnedCollection(OwnerType owner, IList<ItemType> items, SynchronizerType synchronizerType)
      : base(items, synchronizerType)      
    {
      m_owner = owner;
    }

    public OwnerType Owner
    {
      get { return m_owner; }
    }

    public override bool IsReadOnly
    {
      get
      {
        // A collection without an owner is both read-only and fixed size.
        if (Equals(m_owner, null))
          return true;

        // With an owner, the read-only flag follows the read-only value of the base class.
        return base.IsReadOnly;
      }
    }

    public override bool IsFixedSize
    {
      get
      {
        if (Equals(m_owner, null))
          return true;

        return base.IsFixedSize;
      }
    }
  }
}

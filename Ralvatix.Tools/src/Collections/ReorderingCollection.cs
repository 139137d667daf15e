using System;
using System.Collections.Generic;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Collections
{
  /// <summary>
  /// Collection of objects. Items can be moved up and down.
  /// </summary>
  /// <typeparam name="ItemType">The type of the item.</typeparam>
  [Serializable]
  public class ReorderingCollection<ItemType> : Collection<ItemType, SingleThreadSynchronizer>, IReorderingCollection
  {
    /// <summary>
    /// The list is used in place, not copied, so changes to it from outside are seen by this
    /// collection.
    /// </summary>
    public ReorderingCollection(IList<ItemType> items) : base(items)
    {
    }

    public void MoveUp(int index)
    {
      // The read-only check runs under the lock so the state cannot change between the check and
      // the move.
      using (Lock @lock = new Lock(Synchronizer))
      {
        Constraints.CheckNotIsReadOnly(IsReadOnly);
        // The third argument picks the direction, true for up and false for down.
        ArrayUtilities.Move(InnerList, index, true);
      }
    }

    public void MoveDown(int index)
    {
      using (Lock @lock = new Lock(Synchronizer))
      {
        Constraints.CheckNotIsReadOnly(IsReadOnly);
        ArrayUtilities.Move(InnerList, index, false);
      }
    }
  }
}

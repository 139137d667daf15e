/*
 * Guard methods, written as extension methods on IList, that throw before a change is applied.
 * They check index ranges for insert, set, remove and moves, reject null items, and reject an item
 * already present elsewhere in the list. Each method only reads the list and leaves it unchanged.
 */
using System;
using System.Collections.Generic;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.Collections
{
  public static class CollectionConstraints
  {
    public static void ValidateInsert<ItemType>(
      this IList<ItemType> collection, int index, ItemType item)
    {
      // -1 is accepted as the append position, matching the base InsertItem; otherwise any index
      // from 0 to Count inclusive is allowed, and Count also appends. Example: with Count 3, the
      // indexes -1, 0, 1, 2 and 3 pass.
      if (index < -1 || index > collection.Count)
        throw new ArgumentOutOfRangeException("index", string.Format(Strings.ArgumentOutOfRange, index, 0, collection.Count));
      if (Equals(item, null)) throw new ArgumentNullException("item", Strings.ArgumentNull);
      // Duplicate detection uses IndexOf, so it follows the list's own equality for ItemType.
      if (collection.IndexOf(item) >= 0) throw new ArgumentException(Strings.ArgumentReusing, "item");
    }

    public static void ValidateSet<ItemType>(
      this IList<ItemType> collection, int index, ItemType item)
    {
      if (index < 0 || index >= collection.Count)
        throw new ArgumentOutOfRangeException("index", string.Format(Strings.ArgumentOutOfRange, index, 0, collection.Count));
      if (Equals(item, null)) throw new ArgumentNullException("item", Strings.ArgumentNull);
      // The item may be set at its own position; found at any other index it is rejected.
      int itemIndex = collection.IndexOf(item);
      if (itemIndex >= 0 && itemIndex != index) throw new ArgumentException(Strings.ArgumentReusing, "item");
    }

    /// <summary>
    /// Unlike ValidateSet, there is no duplicate check, so the item may already sit at another
    /// index.
    /// </summary>
    public static void ValidateSetPosition<ItemType>(
      this IList<ItemType> collection, int index, ItemType item)
    {
      if (index < 0 || index >= collection.Count)
        throw new ArgumentOutOfRangeException("index", string.Format(Strings.ArgumentOutOfRange, index, 0, collection.Count));
      if (Equals(item, null)) throw new ArgumentNullException("item", Strings.ArgumentNull);
    }

    public static void ValidateRemove<ItemType>(
      this IList<ItemType> collection, int index)
    {
      if (index < 0 || index >= collection.Count)
        throw new ArgumentOutOfRangeException("index", string.Format(Strings.ArgumentOutOfRange, index, 0, collection.Count));
    }

    public static void ValidateMoveUp<ItemType>(
      this IList<ItemType> collection, int index)
    {
      // Moving up needs a predecessor, so index 0 is rejected; with Count 3 the valid indexes are
      // 1 and 2.
      if (index < 1 || index >= collection.Count)
        throw new ArgumentOutOfRangeException("index", string.Format(Strings.ArgumentOutOfRange, index, 1, collection.Count));
    }

    public static void ValidateMoveDown<ItemType>(
      this IList<ItemType> collection, int index)
    {
      // Moving down needs a successor; with Count 3 the valid indexes are 0 and 1, and a list with
      // one item or none accepts no index.
      if (index < 0 || index >= collection.Count - 1)
        throw new ArgumentOutOfRangeException("index", string.Format(Strings.ArgumentOutOfRange, index, 0, collection.Count - 1));
    }
  }
}

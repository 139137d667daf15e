/*
 * Small read-only access contracts: an int indexer, a single-value getter, and a cloneable
 * enumerable list with an indexer and Count.
 */
using System;
using System.Collections.Generic;

namespace Ralvatix.TDS.Tools.Collections
{
    public interface IIndexer<T>
    {
        T this[int index] { get; }
    }

    public interface IGetValue<T>
    {
        T GetValue { get; }
    }

    public interface IReadOnlyList<T>:IEnumerable<T>, ICloneable
    {
        T this[int index] { get; }
        int Count { get; }
    }
}

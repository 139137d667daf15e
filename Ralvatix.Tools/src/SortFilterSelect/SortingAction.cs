using System;
using System.Runtime.Serialization;

namespace Ralvatix.Tools.SortFilterSelect
{
    /// <summary>
    /// Sorting of a collection view: a set of per-property comparers.
    /// </summary>
    [Serializable]
    public abstract class SortingAction : ActionBase
    {
        /// <summary>
        /// The comparer of one property (column), or null when the property has none.
        /// </summary>
        public abstract ActionBase GetActionByPropertyName(string name);

        /// <summary>
        /// Reads state kept in serialized data; a sorter with nothing of its own to read leaves it.
        /// </summary>
        public virtual void Load(SerializationInfo info, StreamingContext context)
        {
        }
    }
}

/*
 * Holds the three actions of one filter type together and copies them as a set, so that a profile
 * can be edited apart from the registered originals.
 */
using System;

namespace Ralvatix.Tools.SortFilterSelect
{
    /// <summary>
    /// Sorting, filter and selector of the views of one filter type.
    /// </summary>
    [Serializable]
    public class SortFilterConfigure : ICloneable
    {
        /// <summary>
        /// Any action may be null when the filter type has none of that kind.
        /// </summary>
        public SortFilterConfigure(Type filterType, SortingAction sorter, FilterAction filter, FilterAction selector)
        {
            FilterType = filterType;
            Sorter = sorter;
            Filter = filter;
            Selector = selector;
        }

        public Type FilterType { get; private set; }

        public SortingAction Sorter { get; set; }

        public FilterAction Filter { get; set; }

        public FilterAction Selector { get; set; }

        public object Clone()
        {
            // Each non-null action is copied through its own Clone, so the copy shares no action
            // objects with this one; only the type is shared.
            return new SortFilterConfigure(FilterType,
                Sorter == null ? null : (SortingAction)Sorter.Clone(),
                Filter == null ? null : (FilterAction)Filter.Clone(),
                Selector == null ? null : (FilterAction)Selector.Clone());
        }
    }
}

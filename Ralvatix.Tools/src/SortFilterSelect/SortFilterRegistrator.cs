/*
 * Holds four maps keyed by the runtime type of a filter, so all filters of one class share a
 * descriptor, sorter, filter and selector, and a subclass does not see its base class's entries.
 * Registering replaces an earlier entry, and lookups return null for a null filter or a type with
 * no entry. CreateConfigure hands out copies, so editing a profile leaves the registered actions
 * alone, while ReplaceFiltersSorters writes saved actions back by type. One lock on s_descriptors
 * guards all four maps.
 */
using System;
using System.Collections.Generic;

using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.Tools.SortFilterSelect
{
    /// <summary>
    /// Registry of the column descriptors, sorters, filters and selectors of collection views, by
    /// filter type.
    /// </summary>
    public static class SortFilterRegistrator
    {
        private static readonly Dictionary<Type, DescriptorType> s_descriptors = new Dictionary<Type, DescriptorType>();
        private static readonly Dictionary<Type, SortingAction> s_sorters = new Dictionary<Type, SortingAction>();
        private static readonly Dictionary<Type, FilterAction> s_filters = new Dictionary<Type, FilterAction>();
        /// <summary>
        /// Selectors have the FilterAction type like filters, but their own map and registration.
        /// </summary>
        private static readonly Dictionary<Type, FilterAction> s_selectors = new Dictionary<Type, FilterAction>();

        public static void Register(Filter filter, DescriptorType descriptor)
        {
            Set(s_descriptors, filter, descriptor);
        }

        public static void RegisterSorter(Filter filter, SortingAction sorter)
        {
            Set(s_sorters, filter, sorter);
        }

        public static void RegisterFilter(Filter filter, FilterAction filterAction)
        {
            Set(s_filters, filter, filterAction);
        }

        public static void RegisterSelector(Filter filter, FilterAction selector)
        {
            Set(s_selectors, filter, selector);
        }

        public static DescriptorType GetDescriptor(Filter filter)
        {
            return Get(s_descriptors, filter);
        }

        public static SortingAction GetSorter(Filter filter)
        {
            return Get(s_sorters, filter);
        }

        public static FilterAction GetFilter(Filter filter)
        {
            return Get(s_filters, filter);
        }

        public static FilterAction GetSelector(Filter filter)
        {
            return Get(s_selectors, filter);
        }

        /// <summary>
        /// Replaces the actions of a filter type by saved ones; a null action is left as it is.
        /// </summary>
        public static void ReplaceFiltersSorters(Type filterType, SortingAction sorter, FilterAction filter, FilterAction selector)
        {
            Utilities.Constraints.CheckNotNull(filterType, "filterType");
            // Same lock as Set and Get, so no reader sees only part of a replacement.
            lock (s_descriptors)
            {
                // A null action keeps the registered one, whereas RegisterSorter with null stores
                // null.
                if (sorter != null)
                    s_sorters[filterType] = sorter;
                if (filter != null)
                    s_filters[filterType] = filter;
                if (selector != null)
                    s_selectors[filterType] = selector;
            }
        }

        /// <summary>
        /// A configuration of the filter type made of copies of the registered actions.
        /// </summary>
        public static SortFilterConfigure CreateConfigure(Type filterType)
        {
            lock (s_descriptors)
            {
                SortingAction sorter;
                FilterAction filter;
                FilterAction selector;
                s_sorters.TryGetValue(filterType, out sorter);
                s_filters.TryGetValue(filterType, out filter);
                s_selectors.TryGetValue(filterType, out selector);
                // Clone copies each found action, so the caller's configuration is independent; a
                // type with no entry gets null actions, which Clone passes through as null.
                return (SortFilterConfigure)new SortFilterConfigure(filterType, sorter, filter, selector).Clone();
            }
        }

        /// <summary>
        /// Only the filter is checked; a null value is stored as it is, after which Get returns
        /// null just as for an absent entry.
        /// </summary>
        private static void Set<T>(Dictionary<Type, T> map, Filter filter, T value)
        {
            Utilities.Constraints.CheckNotNull(filter, "filter");
            lock (s_descriptors)
                map[filter.GetType()] = value;
        }

        /// <summary>
        /// The class constraint lets null stand for an entry that was not found.
        /// </summary>
        private static T Get<T>(Dictionary<Type, T> map, Filter filter) where T : class
        {
            if (filter == null)
                return null;
            T value;
            lock (s_descriptors)
                return map.TryGetValue(filter.GetType(), out value) ? value : null;
        }
    }
}

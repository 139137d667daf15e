using System;
using System.Collections.Generic;

using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.Tools.SortFilterSelect
{
    /// <summary>
    /// The property editor started from a cell of a collection view, by filter type.
    /// </summary>
    public static class PropertyEditorsRegistrator
    {
        private static readonly Dictionary<Type, EditPropertyAction> s_actions = new Dictionary<Type, EditPropertyAction>();

        public static void Register(Filter filter, EditPropertyAction action)
        {
            Utilities.Constraints.CheckNotNull(filter, "filter");
            Utilities.Constraints.CheckNotNull(action, "action");
            lock (s_actions)
                s_actions[filter.GetType()] = action;
        }

        /// <summary>
        /// The editor of the filter's type, or null.
        /// </summary>
        public static EditPropertyAction GetAction(Filter filter)
        {
            lock (s_actions)
            {
                EditPropertyAction action;
                return filter != null && s_actions.TryGetValue(filter.GetType(), out action) ? action : null;
            }
        }
    }
}

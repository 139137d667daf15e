using System;
using System.Collections.Generic;

using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.Tools.SortFilterSelect
{
    /// <summary>
    /// Group actions offered for the items of a collection view, by filter type.
    /// </summary>
    public static class GroupActionRegistrator
    {
        private static readonly Dictionary<Type, List<IGroupAction>> s_actions = new Dictionary<Type, List<IGroupAction>>();

        public static void Register(Filter filter, IGroupAction action)
        {
            Utilities.Constraints.CheckNotNull(filter, "filter");
            Utilities.Constraints.CheckNotNull(action, "action");
            lock (s_actions)
            {
                List<IGroupAction> actions;
                if (!s_actions.TryGetValue(filter.GetType(), out actions))
                {
                    actions = new List<IGroupAction>();
                    s_actions.Add(filter.GetType(), actions);
                }
                actions.Add(action);
            }
        }

        /// <summary>
        /// The actions of the filter's type in registration order; empty when none.
        /// </summary>
        public static IEnumerable<IGroupAction> GetGroupActions(Filter filter)
        {
            lock (s_actions)
            {
                List<IGroupAction> actions;
                return filter != null && s_actions.TryGetValue(filter.GetType(), out actions)
                    ? actions.ToArray()
                    : new IGroupAction[0];
            }
        }
    }
}

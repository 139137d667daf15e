/*
 * Joins five column filters into one row test for the alarm log. The constructor makes one
 * strategy per filterable column, giving the alarm manager to the category and group strategies,
 * and names each strategy after its column so the grid can fetch it through
 * GetActionByPropertyName. Match tests an alarm against each strategy according to its kind:
 * date-time strategies get the column's object value, while text and text-list strategies get its
 * string value. Enabled is true while any strategy is active, and setting it does nothing.
 */
using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.ObjectModel.DataBase;
using Ralvatix.Tools.SortFilterSelect;

namespace Ralvatix.ObjectModel.AlarmService.AlarmLog
{
    /// <summary>
    /// The column filters of the alarm log window: category, group, last acknowledgement time,
    /// acknowledger and comment, each by its strategy. An alarm passes when every strategy lets
    /// its column's value through (an inactive strategy lets all through).
    /// </summary>
    [Serializable]
    public class AlarmLogItemFilterAction : FilterAction
    {
        private readonly IAlarmManager m_manager;
        private readonly Dictionary<AlarmLogItemColumnType, ActionBase> m_strategies = new Dictionary<AlarmLogItemColumnType, ActionBase>();

        public AlarmLogItemFilterAction(IAlarmManager manager)
        {
            m_manager = manager;
            m_strategies.Add(AlarmLogItemColumnType.Category, new CategoryFilterStrategy { AlarmManager = manager });
            m_strategies.Add(AlarmLogItemColumnType.EventGroup, new EventGroupFilterStrategy { AlarmManager = manager });
            m_strategies.Add(AlarmLogItemColumnType.LastAckTime, new LastAckTimeFilterStrategy());
            m_strategies.Add(AlarmLogItemColumnType.AcknowledgerId, new AcknowledgerIdFilterStrategy());
            m_strategies.Add(AlarmLogItemColumnType.Comment, new CommentFilterStrategy());
            // Each strategy's property name is the enum name, so the grid's column names map back
            // through Enum.TryParse.
            foreach (KeyValuePair<AlarmLogItemColumnType, ActionBase> strategy in m_strategies)
                strategy.Value.PropertyName = strategy.Key.ToString();
        }

        public override ActionBase GetActionByPropertyName(string name)
        {
            AlarmLogItemColumnType column;
            ActionBase strategy;
            // A name that is not a column type, or a column without a strategy, such as
            // LastChangingTime, gives null.
            if (Enum.TryParse(name, out column) && m_strategies.TryGetValue(column, out strategy))
                return strategy;
            return null;
        }

        public override bool Match(object obj)
        {
            var alarm = obj as AlarmLogItem;
            // Objects that are not AlarmLogItem instances always pass.
            if (alarm == null)
                return true;
            foreach (KeyValuePair<AlarmLogItemColumnType, ActionBase> strategy in m_strategies)
            {
                var dateTimeFilter = strategy.Value as DateTimeFilterAction;
                var textListFilter = strategy.Value as TextListFilterAction;
                var textFilter = strategy.Value as TextFilterAction;
                // The first strategy that rejects the alarm ends the check with false. The
                // column's value must be a DateTime here, or the cast throws.
                if (dateTimeFilter != null && !dateTimeFilter.Match((DateTime)alarm.GetObjectValue(strategy.Key, m_manager)))
                    return false;
                if (textListFilter != null && !textListFilter.Match(alarm.GetStringValue(strategy.Key, m_manager)))
                    return false;
                if (textFilter != null && !textFilter.Match(alarm.GetStringValue(strategy.Key, m_manager)))
                    return false;
            }
            return true;
        }

        public override bool Enabled
        {
            get
            {
                foreach (ActionBase strategy in m_strategies.Values)
                    if (strategy.Active)
                        return true;
                return false;
            }
            set { }
        }
    }
}

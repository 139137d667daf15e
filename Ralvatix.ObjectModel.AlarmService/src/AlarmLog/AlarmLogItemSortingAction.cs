/*
 * Builds a comparer for each AlarmLogItemColumnType value, keyed by its name, so the grid can sort
 * by any column. LastChangingTime and LastAckTime compare the items' object values as times. Every
 * other column compares the text from GetStringValue, which is given the alarm manager. Clone
 * copies the base object and then clones each comparer into a new dictionary, so a clone's
 * comparers can change without touching the source's.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.Tools.SortFilterSelect;

namespace Ralvatix.ObjectModel.AlarmService.AlarmLog
{
    /// <summary>
    /// Sorting of the alarm log: one comparer per alarm-log column, found by the column's
    /// AlarmLogItemColumnType name; the two time columns sort as times, the others as text.
    /// </summary>
    [Serializable]
    public class AlarmLogItemSortingAction : SortingAction
    {
        private readonly IAlarmManager m_manager;
        private Dictionary<string, ActionBase> m_actions;

        public AlarmLogItemSortingAction(IAlarmManager manager)
        {
            m_manager = manager;
            m_actions = new Dictionary<string, ActionBase>();
            foreach (AlarmLogItemColumnType columnType in Enum.GetValues(typeof(AlarmLogItemColumnType)))
            {
                string name = columnType.ToString();
                m_actions[name] = columnType == AlarmLogItemColumnType.LastChangingTime || columnType == AlarmLogItemColumnType.LastAckTime
                    ? (ActionBase)new ItemDateTimeSortingAction { PropertyName = name, Column = columnType }
                    : new ItemTextSortingAction { PropertyName = name, Column = columnType, Manager = manager };
            }
        }

        public IAlarmManager AlarmManager
        {
            get { return m_manager; }
        }

        public override ActionBase GetActionByPropertyName(string name)
        {
            ActionBase action;
            // A null name is checked first because Dictionary.TryGetValue throws on a null key.
            // Unknown names give null.
            return name != null && m_actions.TryGetValue(name, out action) ? action : null;
        }

        public override object Clone()
        {
            var result = (AlarmLogItemSortingAction)base.Clone();
            // The base clone would share the dictionary, so it is replaced with one holding cloned
            // comparers.
            result.m_actions = m_actions.ToDictionary(entry => entry.Key, entry => (ActionBase)entry.Value.Clone());
            return result;
        }

        /// <summary>Compares two alarms (as the alarms source sorts them) by the time of the column.</summary>
        [Serializable]
        private class ItemDateTimeSortingAction : DateTimeSortingAction
        {
            public AlarmLogItemColumnType Column { get; set; }

            public override int Compare(object x, object y)
            {
                // Both items are cast to IAlarmLogItem, so sorting any other object type throws
                // InvalidCastException.
                return base.Compare(((Ralvatix.Tools.Alarms.IAlarmLogItem)x).GetObjectValue(Column), ((Ralvatix.Tools.Alarms.IAlarmLogItem)y).GetObjectValue(Column));
            }
        }

        /// <summary>Compares two alarms by the text of the column.</summary>
        [Serializable]
        private class ItemTextSortingAction : TextSortingAction
        {
            public AlarmLogItemColumnType Column { get; set; }

            public IAlarmManager Manager { get; set; }

            public override int Compare(object x, object y)
            {
                // The manager is passed so that columns such as the category can be shown as text
                // before they are compared.
                return base.Compare(((Ralvatix.Tools.Alarms.IAlarmLogItem)x).GetStringValue(Column, Manager), ((Ralvatix.Tools.Alarms.IAlarmLogItem)y).GetStringValue(Column, Manager));
            }
        }
    }
}

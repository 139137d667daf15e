/*
 * Column that puts an event's ConditionName value into a cell; SetValue hands
 * ColumnType.ConditionName to the base GetValue, which takes names from the EventViewer that owns
 * the table, if it is one.
 */
using System;
using System.Runtime.Serialization;
using Ralvatix.GraphicEngine.Primitives.PrimitiveTable;
using Ralvatix.Tools.Alarms;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.ObjectModel.AlarmService.Resources;

namespace Ralvatix.ObjectModel.AlarmService.GraphicalElement
{
    [Serializable]
    [LDisplayName("EventPrimitiveColumnConditionName")]
    public class EventPrimitiveColumnConditionName : EventPrimitiveColumn
    {
        protected EventPrimitiveColumnConditionName()
        {
        }

        public EventPrimitiveColumnConditionName(Table owner)
            : base(owner)
        {
        }

        public EventPrimitiveColumnConditionName(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// The displayed column name is the localized Strings entry, not the class name.
        /// </summary>
        public override string ToString()
        {
            return Strings.EventPrimitiveColumnConditionName;
        }

        /// <summary>
        /// Overwrites the cell text on each call.
        /// </summary>
        public override void SetValue(IEventNotification eventNotification, TableItem cell)
        {
            cell.Text = GetValue(eventNotification, ColumnType.ConditionName);
        }
    }
}

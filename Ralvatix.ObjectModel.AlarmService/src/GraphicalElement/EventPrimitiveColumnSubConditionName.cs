/*
 * Column that writes an event's SubConditionName value into a cell: SetValue hands
 * ColumnType.SubConditionName to the base GetValue, which draws on the owning EventViewer's
 * dictionaries, or none when the table is another type.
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
    [LDisplayName("EventPrimitiveColumnSubConditionName")]
    public class EventPrimitiveColumnSubConditionName : EventPrimitiveColumn
    {
        /// <summary>
        /// Protected, so outside code must give an owner table or go through deserialization.
        /// </summary>
        protected EventPrimitiveColumnSubConditionName()
        {
        }

        public EventPrimitiveColumnSubConditionName(Table owner)
            : base(owner)
        {
        }

        public EventPrimitiveColumnSubConditionName(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public override string ToString()
        {
            return Strings.EventPrimitiveColumnSubConditionName;
        }

        /// <summary>
        /// Replaces the cell text each call.
        /// </summary>
        public override void SetValue(IEventNotification eventNotification, TableItem cell)
        {
            cell.Text = GetValue(eventNotification, ColumnType.SubConditionName);
        }
    }
}

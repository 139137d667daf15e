/*
 * Column that fills a cell with an event's Time value as text; SetValue passes ColumnType.Time to
 * the base GetValue, where the owning EventViewer's dictionaries are used when present.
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
    [LDisplayName("EventPrimitiveColumnTime")]
    public class EventPrimitiveColumnTime : EventPrimitiveColumn
    {
        protected EventPrimitiveColumnTime()
        {
        }

        public EventPrimitiveColumnTime(Table owner)
            : base(owner)
        {
        }

        /// <summary>
        /// Deserialization constructor; the base TableColumn restores the stored state, and this
        /// class adds none.
        /// </summary>
        public EventPrimitiveColumnTime(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public override string ToString()
        {
            // Localized column name.
            return Strings.EventPrimitiveColumnTime;
        }

        public override void SetValue(IEventNotification eventNotification, TableItem cell)
        {
            cell.Text = GetValue(eventNotification, ColumnType.Time);
        }
    }
}

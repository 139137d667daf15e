/*
 * Column that fills cells with an event's EventType value; SetValue calls the base GetValue with
 * ColumnType.EventType, which uses the owning EventViewer's types, severity and groups
 * dictionaries when the table is an EventViewer.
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
    [LDisplayName("EventPrimitiveColumnEventType")]
    public class EventPrimitiveColumnEventType : EventPrimitiveColumn
    {
        protected EventPrimitiveColumnEventType()
        {
        }

        public EventPrimitiveColumnEventType(Table owner)
            : base(owner)
        {
        }

        public EventPrimitiveColumnEventType(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public override string ToString()
        {
            return Strings.EventPrimitiveColumnEventType;
        }

        /// <summary>
        /// The cell's text is replaced with a freshly computed string on every call.
        /// </summary>
        public override void SetValue(IEventNotification eventNotification, TableItem cell)
        {
            cell.Text = GetValue(eventNotification, ColumnType.EventType);
        }
    }
}

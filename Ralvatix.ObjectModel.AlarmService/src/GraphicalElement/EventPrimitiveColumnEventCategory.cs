/*
 * Column for an event's EventCategory value, written into a cell as text by SetValue through the
 * base GetValue with ColumnType.EventCategory; dictionaries come from the owning table when it is
 * an EventViewer.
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
    [LDisplayName("EventPrimitiveColumnEventCategory")]
    public class EventPrimitiveColumnEventCategory : EventPrimitiveColumn
    {
        protected EventPrimitiveColumnEventCategory()
        {
        }

        public EventPrimitiveColumnEventCategory(Table owner)
            : base(owner)
        {
        }

        /// <summary>
        /// Serialization constructor: all stored state is restored by the base TableColumn, since
        /// this class adds no fields.
        /// </summary>
        public EventPrimitiveColumnEventCategory(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public override string ToString()
        {
            return Strings.EventPrimitiveColumnEventCategory;
        }

        public override void SetValue(IEventNotification eventNotification, TableItem cell)
        {
            cell.Text = GetValue(eventNotification, ColumnType.EventCategory);
        }
    }
}

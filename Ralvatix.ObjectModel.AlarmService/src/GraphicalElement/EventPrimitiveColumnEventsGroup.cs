/*
 * Column for an event's group: SetValue requests ColumnType.EventGroup from the base GetValue,
 * which uses the owning EventViewer's dictionaries, or null dictionaries for any other table.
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
    [LDisplayName("EventPrimitiveColumnEventsGroup")]
    public class EventPrimitiveColumnEventsGroup : EventPrimitiveColumn
    {
        protected EventPrimitiveColumnEventsGroup()
        {
        }

        public EventPrimitiveColumnEventsGroup(Table owner)
            : base(owner)
        {
        }

        public EventPrimitiveColumnEventsGroup(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public override string ToString()
        {
            // Display name comes from the localized Strings resource.
            return Strings.EventPrimitiveColumnEventsGroup;
        }

        /// <summary>
        /// The enum member asked for is EventGroup, not EventsGroup.
        /// </summary>
        public override void SetValue(IEventNotification eventNotification, TableItem cell)
        {
            cell.Text = GetValue(eventNotification, ColumnType.EventGroup);
        }
    }
}

/*
 * Column that shows an event's SourceID value; SetValue passes ColumnType.SourceID to the base
 * GetValue, which uses the EventViewer owning the table for its dictionaries or null ones for any
 * other table.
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
    [LDisplayName("EventPrimitiveColumnSourceID")]
    public class EventPrimitiveColumnSourceID : EventPrimitiveColumn
    {
        protected EventPrimitiveColumnSourceID()
        {
        }

        /// <summary>
        /// The owner is passed straight to the base TableColumn constructor.
        /// </summary>
        public EventPrimitiveColumnSourceID(Table owner)
            : base(owner)
        {
        }

        public EventPrimitiveColumnSourceID(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public override string ToString()
        {
            // Shown name comes from localized resources.
            return Strings.EventPrimitiveColumnSourceID;
        }

        public override void SetValue(IEventNotification eventNotification, TableItem cell)
        {
            cell.Text = GetValue(eventNotification, ColumnType.SourceID);
        }
    }
}

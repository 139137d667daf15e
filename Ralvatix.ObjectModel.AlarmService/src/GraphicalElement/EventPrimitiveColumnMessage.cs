/*
 * Column that writes an event's Message value into a table cell: SetValue passes
 * ColumnType.Message to the base GetValue, which takes the owning EventViewer's dictionaries when
 * there is one.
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
    [LDisplayName("EventPrimitiveColumnMessage")]
    public class EventPrimitiveColumnMessage : EventPrimitiveColumn
    {
        /// <summary>
        /// Protected parameterless constructor, reachable only from derived classes; other code
        /// supplies an owner table.
        /// </summary>
        protected EventPrimitiveColumnMessage()
        {
        }

        public EventPrimitiveColumnMessage(Table owner)
            : base(owner)
        {
        }

        public EventPrimitiveColumnMessage(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public override string ToString()
        {
            return Strings.EventPrimitiveColumnMessage;
        }

        /// <summary>
        /// Each call replaces the cell text.
        /// </summary>
        public override void SetValue(IEventNotification eventNotification, TableItem cell)
        {
            cell.Text = GetValue(eventNotification, ColumnType.Message);
        }
    }
}

/*
 * Column that writes an event's Severity value into a cell; SetValue calls the base GetValue with
 * ColumnType.Severity, using the owning EventViewer's dictionaries when the table is one.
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
    [LDisplayName("EventPrimitiveColumnSeverity")]
    public class EventPrimitiveColumnSeverity : EventPrimitiveColumn
    {
        protected EventPrimitiveColumnSeverity()
        {
        }

        public EventPrimitiveColumnSeverity(Table owner)
            : base(owner)
        {
        }

        public EventPrimitiveColumnSeverity(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public override string ToString()
        {
            return Strings.EventPrimitiveColumnSeverity;
        }

        /// <summary>
        /// Unlike the SeverityName column, this one asks for ColumnType.Severity; the cell text is
        /// replaced on every call.
        /// </summary>
        public override void SetValue(IEventNotification eventNotification, TableItem cell)
        {
            cell.Text = GetValue(eventNotification, ColumnType.Severity);
        }
    }
}

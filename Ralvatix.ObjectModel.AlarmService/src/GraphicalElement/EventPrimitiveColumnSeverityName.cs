/*
 * Column that fills a cell with an event's SeverityName value; SetValue asks the base GetValue for
 * ColumnType.SeverityName, which receives the owning EventViewer's severity dictionary along with
 * the other two, or nulls otherwise.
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
    [LDisplayName("EventPrimitiveColumnSeverityName")]
    public class EventPrimitiveColumnSeverityName : EventPrimitiveColumn
    {
        protected EventPrimitiveColumnSeverityName()
        {
        }

        public EventPrimitiveColumnSeverityName(Table owner)
            : base(owner)
        {
        }

        public EventPrimitiveColumnSeverityName(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Localized display name of the column.
        /// </summary>
        public override string ToString()
        {
            return Strings.EventPrimitiveColumnSeverityName;
        }

        /// <summary>
        /// Differs from the Severity column only in the ColumnType passed to GetValue.
        /// </summary>
        public override void SetValue(IEventNotification eventNotification, TableItem cell)
        {
            cell.Text = GetValue(eventNotification, ColumnType.SeverityName);
        }
    }
}

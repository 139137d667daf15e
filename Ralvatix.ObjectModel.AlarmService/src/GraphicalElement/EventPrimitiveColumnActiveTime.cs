/*
 * Table column that fills each cell with the time an event notification's alarm became active,
 * rendered as text by EventColumnTypeHelper with a fixed date-time pattern. Constructors only hand
 * off to EventPrimitiveColumn, and the displayed name comes from the Strings resources.
 */
using System;
using System.Runtime.Serialization;
using Ralvatix.GraphicEngine.Primitives.PrimitiveTable;
using Ralvatix.Tools.Alarms;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.ObjectModel.AlarmService.Resources;

namespace Ralvatix.ObjectModel.AlarmService.GraphicalElement
{
    /// <summary>
    /// Примитив колонки оповещения: Время наступления аварии
    /// </summary>
    [Serializable]
    [LDisplayName("EventPrimitiveColumnActiveTime")]
    public class EventPrimitiveColumnActiveTime : EventPrimitiveColumn
    {
        protected EventPrimitiveColumnActiveTime()
            : base()
        {
        }

        public EventPrimitiveColumnActiveTime(Table owner)
            : base(owner)
        {
        }

        /// <summary>
        /// Deserialization constructor; the base class restores the state saved in info.
        /// </summary>
        public EventPrimitiveColumnActiveTime(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public override string ToString()
        {
            return Strings.EventPrimitiveColumnActiveTime;
        }

        public override void SetValue(IEventNotification eventNotification, TableItem cell)
        {
            // The .NET custom pattern means two-digit day and month, four-digit year, 24-hour
            // clock and milliseconds, separated by dots and colons.
            cell.Text = EventColumnTypeHelper.GetStringValue(eventNotification, null, null, null, ColumnType.ActiveTime, "dd.MM.yyyy HH:mm:ss.fff");
        }
    }
}

/*
 * Table column that fills each cell with an event notification's acknowledgement-required value,
 * produced as text by EventColumnTypeHelper. It is serializable and shows the name stored in the
 * Strings resources. Its constructors only hand off to EventPrimitiveColumn.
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
    /// Примитив колонки оповещения: Требуется подтверждение?
    /// </summary>
    [Serializable]
    [LDisplayName("EventPrimitiveColumnAckRequired")]
    public class EventPrimitiveColumnAckRequired : EventPrimitiveColumn
    {
        protected EventPrimitiveColumnAckRequired()
            : base()
        {
        }

        public EventPrimitiveColumnAckRequired(Table owner)
            : base(owner)
        {
        }

        /// <summary>
        /// Standard .NET serialization constructor: the formatter calls it when deserializing, and
        /// the base class restores the saved state from info.
        /// </summary>
        public EventPrimitiveColumnAckRequired(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public override string ToString()
        {
            // Returns the resource text, so the column's shown name follows the resource's current
            // culture.
            return Strings.EventPrimitiveColumnAckRequired;
        }

        public override void SetValue(IEventNotification eventNotification, TableItem cell)
        {
            // ColumnType.AckRequired selects which event value the helper writes into the
            // cell. The three null arguments are passed unchanged.
            cell.Text = EventColumnTypeHelper.GetStringValue(eventNotification, null, null, null, ColumnType.AckRequired);
        }
    }
}

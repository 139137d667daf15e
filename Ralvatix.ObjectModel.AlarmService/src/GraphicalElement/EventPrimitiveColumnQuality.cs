/*
 * Column that shows an event's Quality value as cell text; SetValue hands ColumnType.Quality to
 * the base GetValue, which passes null dictionaries when the owning table is not an EventViewer.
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
    [LDisplayName("EventPrimitiveColumnQuality")]
    public class EventPrimitiveColumnQuality : EventPrimitiveColumn
    {
        protected EventPrimitiveColumnQuality()
        {
        }

        public EventPrimitiveColumnQuality(Table owner)
            : base(owner)
        {
        }

        /// <summary>
        /// Used when the column is deserialized; the base TableColumn reads the stored data.
        /// </summary>
        public EventPrimitiveColumnQuality(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Returns the localized column name.
        /// </summary>
        public override string ToString()
        {
            return Strings.EventPrimitiveColumnQuality;
        }

        public override void SetValue(IEventNotification eventNotification, TableItem cell)
        {
            cell.Text = GetValue(eventNotification, ColumnType.Quality);
        }
    }
}

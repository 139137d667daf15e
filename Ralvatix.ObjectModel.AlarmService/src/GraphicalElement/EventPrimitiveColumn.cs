using System;
using System.Runtime.Serialization;
using Ralvatix.GraphicEngine.Primitives.PrimitiveTable;
using Ralvatix.Tools.Alarms;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;

namespace Ralvatix.ObjectModel.AlarmService.GraphicalElement
{
    /// <summary>
    /// Column of the EventViewer table: each kind writes one value of an event into its cell.
    /// </summary>
    [Serializable]
    public abstract class EventPrimitiveColumn : TableColumn
    {
        protected EventPrimitiveColumn()
        {
        }

        protected EventPrimitiveColumn(Table owner)
            : base(owner)
        {
        }

        protected EventPrimitiveColumn(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Writes this column's value of the event into the cell.
        /// </summary>
        public abstract void SetValue(IEventNotification eventNotification, TableItem cell);

        /// <summary>
        /// The value of the given column type, with names taken from the viewer's dictionaries.
        /// </summary>
        protected string GetValue(IEventNotification eventNotification, ColumnType columnType)
        {
            var viewer = Table as EventViewer;
            return viewer == null
                ? EventColumnTypeHelper.GetStringValue(eventNotification, null, null, null, columnType)
                : EventColumnTypeHelper.GetStringValue(eventNotification, viewer.TypesDictionary,
                    viewer.SeverityDictionary, viewer.GroupsDictionary, columnType);
        }
    }
}

/*
 * Column that shows an event's ActorID value: SetValue asks the base GetValue for
 * ColumnType.ActorID, which looks names up in the owning EventViewer's dictionaries, or passes
 * null dictionaries when the table is not an EventViewer.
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
    [LDisplayName("EventPrimitiveColumnActorID")]
    public class EventPrimitiveColumnActorID : EventPrimitiveColumn
    {
        /// <summary>
        /// Protected, so outside code creates the column with an owner table or through
        /// deserialization.
        /// </summary>
        protected EventPrimitiveColumnActorID()
        {
        }

        public EventPrimitiveColumnActorID(Table owner)
            : base(owner)
        {
        }

        public EventPrimitiveColumnActorID(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public override string ToString()
        {
            return Strings.EventPrimitiveColumnActorID;
        }

        public override void SetValue(IEventNotification eventNotification, TableItem cell)
        {
            cell.Text = GetValue(eventNotification, ColumnType.ActorID);
        }
    }
}

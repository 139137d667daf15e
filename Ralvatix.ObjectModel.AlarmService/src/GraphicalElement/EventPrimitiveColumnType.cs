namespace Ralvatix.ObjectModel.AlarmService.GraphicalElement
{
    using System;
    using Ralvatix.GraphicEngine.Primitives.PrimitiveTable;
    using System.Runtime.Serialization;
    using Ralvatix.ObjectModel.AlarmService.Resources;

    /// <summary>
    /// Column showing the event type. [Serializable] is not inherited from TableColumn, so it is
    /// declared here too. The (info, context) constructor leaves restoring state to the base.
    /// </summary>
    [Serializable]
    [LDisplayName("EventPrimitiveColumnType")]
    public class EventPrimitiveColumnType : TableColumn
    {
        /// <summary>
        /// конструктор
        /// </summary>
        protected EventPrimitiveColumnType()
        { }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="owner"></param>
        public EventPrimitiveColumnType(Table owner)
            : base(owner)
        { }

        /// <summary>
        /// Конструктор, предназначенный для инициализации объекта после его десериализации
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public EventPrimitiveColumnType(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }

        /// <summary>
        /// строковое представление
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The resource name matches the LDisplayName key on the class. Rename both together so
            // the column shows one name everywhere.
            return Strings.EventPrimitiveColumnType;
        }
    }
}

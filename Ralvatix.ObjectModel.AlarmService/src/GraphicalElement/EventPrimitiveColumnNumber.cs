namespace Ralvatix.ObjectModel.AlarmService.GraphicalElement
{
    using System;
    using Ralvatix.GraphicEngine.Primitives.PrimitiveTable;
    using System.Runtime.Serialization;
    using Ralvatix.ObjectModel.AlarmService.Resources;

    /// <summary>
    /// Column showing the event's number. [Serializable] is not inherited from TableColumn, so each
    /// column type declares it itself. The (info, context) constructor hands restoring state to the
    /// base.
    /// </summary>
    [Serializable]
    [LDisplayName("EventPrimitiveColumnNumber")]
    public class EventPrimitiveColumnNumber : TableColumn
    {
        /// <summary>
        /// конструктор
        /// </summary>
        protected EventPrimitiveColumnNumber()
        { }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="owner"></param>
        public EventPrimitiveColumnNumber(Table owner)
            : base(owner)
        { }

        /// <summary>
        /// Конструктор, предназначенный для инициализации объекта после его десериализации
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public EventPrimitiveColumnNumber(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }

        /// <summary>
        /// строковое представление
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The resource name matches the LDisplayName key on the class. Rename both together so
            // the two places show the same column name.
            return Strings.EventPrimitiveColumnNumber;
        }
    }
}

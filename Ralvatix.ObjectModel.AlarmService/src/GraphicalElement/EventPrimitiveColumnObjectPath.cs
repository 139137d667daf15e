namespace Ralvatix.ObjectModel.AlarmService.GraphicalElement
{
    using System;
    using Ralvatix.GraphicEngine.Primitives.PrimitiveTable;
    using System.Runtime.Serialization;
    using Ralvatix.ObjectModel.AlarmService.Resources;

    /// <summary>
    /// Column showing the path of the monitored object. [Serializable] is not inherited from
    /// TableColumn, so it is repeated here. The (info, context) constructor passes restored state
    /// straight to the base.
    /// </summary>
    [Serializable]
    [LDisplayName("EventPrimitiveColumnObjectPath")]
    public class EventPrimitiveColumnObjectPath : TableColumn
    {
        /// <summary>
        /// конструктор
        /// </summary>
        protected EventPrimitiveColumnObjectPath()
        { }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="owner"></param>
        public EventPrimitiveColumnObjectPath(Table owner)
            : base(owner)
        { }

        /// <summary>
        /// Конструктор, предназначенный для инициализации объекта после его десериализации
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public EventPrimitiveColumnObjectPath(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }

        /// <summary>
        /// строковое представление
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Gives the localized column name from the resource class, not a fixed literal. The
            // resource name matches the LDisplayName key, so rename both together.
            return Strings.EventPrimitiveColumnObjectPath;
        }
    }
}

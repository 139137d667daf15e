namespace Ralvatix.ObjectModel.AlarmService.GraphicalElement
{
    using System;
    using Ralvatix.GraphicEngine.Primitives.PrimitiveTable;
    using System.Runtime.Serialization;
    using Ralvatix.ObjectModel.AlarmService.Resources;

    /// <summary>
    /// Столбец таблицы, отображающий тэг атрибута персистентного объекта, события которого развернуты в таблице.
    /// </summary>
    [Serializable]
    [LDisplayName("EventPrimitiveColumnAttribute")]
    public class EventPrimitiveColumnAttribute : TableColumn
    {
        /// <summary>
        /// конструктор
        /// </summary>
        protected EventPrimitiveColumnAttribute()
        { }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="owner"></param>
        public EventPrimitiveColumnAttribute(Table owner)
            : base(owner)
        { }

        /// <summary>
        /// Конструктор, предназначенный для инициализации объекта после его десериализации
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public EventPrimitiveColumnAttribute(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }

        /// <summary>
        /// строковое представление
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Localized column name, read from the resource class on each call. The resource name
            // is the same as the LDisplayName key on the class, so rename both together.
            // [Serializable] and the (info, context) constructor must stay on this type, because
            // neither is inherited from TableColumn.
            return Strings.EventPrimitiveColumnAttribute;
        }
    }
}

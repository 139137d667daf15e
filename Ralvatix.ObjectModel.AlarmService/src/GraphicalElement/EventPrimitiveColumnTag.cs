namespace Ralvatix.ObjectModel.AlarmService.GraphicalElement
{
    using System;
    using Ralvatix.GraphicEngine.Primitives.PrimitiveTable;
    using System.Runtime.Serialization;
    using Ralvatix.ObjectModel.AlarmService.Resources;

    /// <summary>
    /// Столбец таблицы, отображающий тэг персистентного объекта, события которого развернуты в таблице.
    /// </summary>
    [Serializable]
    [LDisplayName("EventPrimitiveColumnTag")]
    public class EventPrimitiveColumnTag : TableColumn
    {
        /// <summary>
        /// конструктор
        /// </summary>
        protected EventPrimitiveColumnTag()
        { }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="owner"></param>
        public EventPrimitiveColumnTag(Table owner)
            : base(owner)
        { }

        /// <summary>
        /// Конструктор, предназначенный для инициализации объекта после его десериализации
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public EventPrimitiveColumnTag(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }

        /// <summary>
        /// строковое представление
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The name comes from the resource class on each call rather than from a literal. It
            // matches the LDisplayName key on the class, so keep the two in step. This type also
            // needs its own [Serializable] and (info, context) constructor, since neither is
            // inherited.
            return Strings.EventPrimitiveColumnTag;
        }
    }
}

using System;
using DataBase.Tools.Data;
using Ralvatix.Tools.Utilities;

namespace DataBase.Tools.WT.Data
{
    /// <summary>
    /// Данные атрибутов одной точки.
    /// </summary>
    public sealed class AttributeInfo : DBObject<Int32>
    {
        /// <summary>
        /// Выдать или задать тип значения.
        /// </summary>
        public KeeperValueType Type { get; set; }
        /// <summary>
        /// Выдать или задать значение.
        /// </summary>
        public String Value { get; set; }
        /// <summary>
        /// Выдать или задать дополнительное значение.
        /// </summary>
        public String AdditionalValue { get; set; }
        /// <summary>
        /// Выдать или задать имя атрибута.
        /// </summary>
        public String Name { get; set; }

        /// <summary>
        /// Конструктор с параметрами.
        /// </summary>
        /// <param name="tagAttribute">Атрибут из Keeper'а.</param>
        public AttributeInfo(KeeperTagAttribute tagAttribute)
            : base()
        {
            // The ID from tagAttribute is copied here, and CanSetIDValue returning true allows
            // this assignment.
            this.SetIDValue(tagAttribute.ID);
            this.Type = tagAttribute.Type;
            // Value and AdditionalValue are not taken from tagAttribute and stay null until they
            // are set.
            this.Name = tagAttribute.Name;
        }

        /// <summary>
        /// Выдать или задать, можно ли задавать ID.
        /// </summary>
        protected override Boolean CanSetIDValue
        {
            // Always true, so the ID of this object can be set from outside at any time.
            get { return true; }
        }
    }
}

/*
 * Describes one attribute of a keeper tag: its name, value type, order number and flags for
 * saving, trending, errors, nulls and value. KeeperTag stores these by Name in its dictionary,
 * duplicates them through the copy constructor here and filters them by IsTrend and IsSave. The
 * shorter constructors funnel into the five- or six-argument forms, which check the name and then
 * set every property.
 */
using System;
using Ralvatix.Tools.Utilities;
using DataBase.Tools.Data;

namespace DataBase.Tools.WT.Data {
    /// <summary>
    /// Класс реализует описание атрибута тэга.
    /// </summary>
    public class KeeperTagAttribute : DBObject<Int32> {
        #region [ Поля ]

        /// <summary>
        /// Имя атрибута.
        /// </summary>
        private String m_name;
        /// <summary>
        /// Backing field for IsValue; stays false until set by the six-argument constructor, the
        /// copy constructor or the IsValue setter.
        /// </summary>
        private bool m_isValue;
        /// <summary>
        /// Starts at 0 and, because the OrderNumber setter drops negative values, can never become
        /// negative.
        /// </summary>
        private int m_orderNumber;

        #endregion [ Поля ]

        #region [ Конструкторы ]

        /// <summary>
        /// Конструктор класса.
        /// </summary>
        public KeeperTagAttribute() {
            // Leaves Name null and OrderNumber at 0, so an instance built here has no usable
            // dictionary key in KeeperTag until Name is assigned.
            this.HaveErrorValue = false;
        }

        /// <summary>
        /// Конструктор класса.
        /// </summary>
        /// <param name="name">Имя атрибута.</param>
        public KeeperTagAttribute(String name)
            : this(name, KeeperValueType.Int, true, false, -1) {
        }
        /// <summary>
        /// Defaults to saved, not trended, with order number -1; the setter ignores -1, so
        /// OrderNumber stays 0.
        /// </summary>
        public KeeperTagAttribute(String name, KeeperValueType type)
            : this(name, type, true, false, -1) {
        }

        /// <summary>
        /// Same saved, non-trend defaults, with an order number chosen by the caller.
        /// </summary>
        public KeeperTagAttribute(String name, KeeperValueType type, int orderNumber)
            : this(name, type, true, false, orderNumber) {
        }

        /// <summary>
        /// Forwards isDefault as the value flag of the six-argument form; the attribute is saved
        /// and not trended.
        /// </summary>
        public KeeperTagAttribute(String name, KeeperValueType type, bool isDefault, int orderNumber)
            : this(name, type, true, false, isDefault, orderNumber) {
        }

        /// <summary>
        /// Lets the caller choose whether the attribute is saved; it is not trended and OrderNumber
        /// stays 0.
        /// </summary>
        public KeeperTagAttribute(String name, KeeperValueType type, bool isSave)
            : this(name, type, isSave, false, -1) {
        }

        /// <summary>
        /// Unlike the six-argument form, this one leaves IsValue false.
        /// </summary>
        public KeeperTagAttribute(String name, KeeperValueType type, bool isSave, bool isTrend, int orderNumber) {
            // Проверяем корректность обращения.
            Constraints.CheckNotNullOrEmpty(name, "name");

            Name = name;
            Type = type;
            IsSave = isSave;
            IsTrend = isTrend;
            // A negative orderNumber such as -1 is dropped by the setter, keeping the prior value
            // 0.
            OrderNumber = orderNumber;
            HaveErrorValue = false;
            HaveNullValue = false;
        }

        public KeeperTagAttribute(String name, KeeperValueType type, bool isSave, bool isTrend, bool isDefault, int orderNumber) {
            // Проверяем корректность обращения.
            Constraints.CheckNotNullOrEmpty(name, "name");

            Name = name;
            Type = type;
            IsSave = isSave;
            IsTrend = isTrend;
            OrderNumber = orderNumber;
            HaveErrorValue = false;
            HaveNullValue = false;
            // The isDefault argument becomes IsValue.
            IsValue = isDefault;
        }

        /// <summary>
        /// Конструктор класса.
        /// </summary>
        /// <param name="attribute">Атрибут для копирования.</param>
        /// <exception cref="T:System.ArgumentNullException"><paramref name="attribute"/> - <see langword="null"/>.</exception>
        public KeeperTagAttribute(KeeperTagAttribute attribute) {
            // Проверяем корректность обращения.
            Constraints.CheckNotNull(attribute, "attribute");

            // ID is copied too, so a copy keeps the source's identifier; KeeperTag's copy
            // constructor builds its attribute copies through here.
            ID = attribute.ID;
            Name = attribute.Name;
            Type = attribute.Type;
            IsSave = attribute.IsSave;
            IsTrend = attribute.IsTrend;
            // The source value already passed the non-negative check in the setter, so it always
            // carries over.
            OrderNumber = attribute.OrderNumber;
            HaveErrorValue = attribute.HaveErrorValue;
            HaveNullValue = attribute.HaveNullValue;
            IsValue = attribute.IsValue;
        }

        #endregion [ Конструкторы ]

        #region [ Свойства ]

        /// <summary>
        /// Имя атрибута.
        /// </summary>
        public String Name {
            get { return m_name; }
            set {
                // Null or empty values are ignored, so once set a name can be replaced but never
                // cleared.
                if (!String.IsNullOrEmpty(value) && value != m_name)
                    m_name = value;
            }
        }

        /// <summary>
        /// Тип атрибута.
        /// </summary>
        public KeeperValueType Type {
            get;
            set;
        }

        /// <summary>
        /// Производится сохранение данных атрибута или нет.
        /// </summary>
        public Boolean IsSave {
            get;
            set;
        }

        /// <summary>
        /// Данные атрибута имеют тренд.
        /// </summary>
        public Boolean IsTrend {
            get;
            set;
        }

        /// <summary>
        /// Текущий порядковый номер.
        /// </summary>
        public int OrderNumber {
            get {
                return m_orderNumber;
            }

            set {
                // Example: setting 5 stores 5; setting -1 afterwards leaves 5.
                if ((0 <= value) && (value != m_orderNumber)) {
                    m_orderNumber = value;
                }
            }
        }

        /// <summary>
        /// Были ли ошибки при вычислении значения атрибута.
        /// </summary>
        public Boolean HaveErrorValue {
            get;
            set;
        }

        /// <summary>
        /// Пуст (Null) ли атрибут.
        /// </summary>
        public Boolean HaveNullValue
        {
            get;
            set;
        }

        public bool IsValue {
            get {
                return this.m_isValue;
            }
            set {
                this.m_isValue = value;
            }
        }

        #endregion [ Свойства ]
    }
}

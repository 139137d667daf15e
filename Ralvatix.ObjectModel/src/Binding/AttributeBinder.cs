using Ralvatix.ObjectModel.Resources;
using System.Runtime.Serialization;
using System;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.CustomSerialize;
using System.Security.Permissions;
using System.Diagnostics;

namespace Ralvatix.ObjectModel.Binding
{
    /// <summary>
    /// Связыватель значения с атрибутом тега объекта (локатор <see cref="AttributeDescriptorLocator"/>).
    /// </summary>
    [Serializable]
    [BuilderAttribute(typeof(AttributeBinderBuilder))]
    public class AttributeBinder : ObjectBinder, IAttributeBinder
    {
        #region Конструкторы

        /// <summary>
        /// Создает новый экземпляр класса AttributeBinder с нулевой апертурой.
        /// </summary>
        /// <param name="locator">Локатор атрибута. Не может равняться null.</param>
        /// <param name="exchangeStrategy">Стратегия обмена. Не может равняться null.</param>
        public AttributeBinder(Locator locator, ExchangeStrategy exchangeStrategy)
            : this(locator, exchangeStrategy, 0.0)
        {
        }

        /// <summary>
        /// Создает новый экземпляр класса AttributeBinder.
        /// </summary>
        /// <param name="locator">Локатор атрибута. Не может равняться null.</param>
        /// <param name="exchangeStrategy">Стратегия обмена. Не может равняться null.</param>
        /// <param name="aperture">Минимальное приращение значения, о котором сообщается.</param>
        public AttributeBinder(Locator locator, ExchangeStrategy exchangeStrategy, double aperture)
            : base(locator, exchangeStrategy)
        {
            m_aperture = aperture;
        }

        /// <summary>
        /// Представляет конструктор, поддерживающий сериализацию.
        /// </summary>
        protected AttributeBinder(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info", Strings.ArgumentNull);
            }

            if (SerializationUtilities.IsValueExists("Aperture", info))
                m_aperture = info.GetDouble("Aperture");
        }

        /// <summary>
        /// Конструктор, используемый сериализатором при создании заполнителя.
        /// </summary>
        protected AttributeBinder(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            Constraints.CheckNotNull(deserializer, "deserializer");

            // Reads what Serialize writes after the base data, in the same order.
            var version = deserializer.ReadInt32();
            if (version < 1)
                throw new NotImplementedException(string.Format(System.Globalization.CultureInfo.CurrentUICulture,
                    Strings.UnknownSerializeVersion, version));
            m_aperture = deserializer.ReadDouble();
        }

        #endregion

        #region Свойства

        /// <summary>
        /// Минимальное приращение значения атрибута для возникновения события изменения.
        /// </summary>
        [LDisplayName("Aperture")]
        [LCategory("DataExchange_category")]
        [LDescription("Aperture_description")]
        public double Aperture
        {
            get { return m_aperture; }
        }

        #endregion

        #region Методы статические

        /// <summary>
        /// В полной мере восстанавливает состояние объекта из предоставленного десериализатора.
        /// </summary>
        public static object Load(ICustomDeserializer deserializer)
        {
            var result = new AttributeBinder(deserializer);
            return result;
        }

        #endregion

        #region Связи с менеджером

        /// <summary>
        /// Устанавливает связь с зарегистрированным менеджером атрибутов.
        /// </summary>
        /// <param name="context">Контекст регистрации.</param>
        /// <returns>Информация о привязанном значении.</returns>
        public override BoundValue ConnectToBindManager(object context)
        {
            var registrator = GetRegistrator(context);
            if (null == registrator)
            {
                return null;
            }

            return registrator.RegisterBinder(this, context);
        }

        /// <summary>
        /// Разрывает связь с зарегистрированным менеджером атрибутов.
        /// </summary>
        /// <param name="context">Контекст регистрации.</param>
        public override void DisconnectFromBindManager(object context)
        {
            var registrator = GetRegistrator(context);
            if (null != registrator)
            {
                registrator.UnregisterBinder(this);
            }
        }

        /// <summary>
        /// The attribute bind service of the adjusted context, as AlarmConditionBinder finds its
        /// own; a missing context or service is traced as a warning and gives null.
        /// </summary>
        private IAttributeBindService GetRegistrator(object context)
        {
            var serviceProvider = (IServiceProvider)Locator.AdjustContext(context);
            if (null == serviceProvider)
            {
                if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
                {
                    ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0, StringUtilities.Format("Не удалось получить контекст у локатора \"{0}\"", Locator.SavedHintPath));
                }
                return null;
            }

            var registrator = (IAttributeBindService)serviceProvider.GetService(typeof(IAttributeBindService));
            if (null == registrator)
            {
                if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
                {
                    ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0, StringUtilities.Format("Не удалось получить интерфейс IAttributeBindService у контекста локатора \"{0}\"", Locator.SavedHintPath));
                }
            }
            return registrator;
        }

        #endregion

        #region Методы общедоступные

        /// <summary>
        /// Получает данные объекта, необходимые для его сериализации.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (null == info)
                throw new ArgumentNullException("info", Strings.ArgumentNull);

            base.GetObjectData(info, context);
            info.AddValue("Aperture", m_aperture);
        }

        /// <summary>
        /// Сериализирует состояние объекта с помощью предоставленного сериализатора.
        /// </summary>
        public override void Serialize(ICustomSerializer serializer)
        {
            Constraints.CheckNotNull(serializer, "serializer");

            base.Serialize(serializer);

            serializer.Write(1);// Version 1
            serializer.Write(m_aperture);
        }

        #endregion

        #region Поля-члены

        internal double m_aperture;                                          // Апертура.

        #endregion
    }
}

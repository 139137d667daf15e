namespace Ralvatix.ObjectModel.Binding
{
    using System;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    using System.Security.Permissions;
    using Ralvatix.ObjectModel.Resources;
    using Ralvatix.Tools.Binding;
    using Ralvatix.Tools.CustomSerialize;
    using Ralvatix.Tools.Utilities;

    /// <summary>
    /// Осуществляет связывание со свойством оповещения.
    /// </summary>
    [Serializable]
    public class NotificationPropertyBinder : NotificationBinder
    {
        /// <summary>
        /// Имя свойства оповещения.
        /// </summary>
        internal string m_propertyName;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="NotificationPropertyBinder"/>.
        /// </summary>
        /// <param name="locator"><see cref="Locator"/>, предоставляющий
        /// объект для связывания.</param>
        /// <param name="exchangeStrategy">Стратегия обмена данными.</param>
        /// <param name="propertyName">Имя свойства оповещения, к которому осуществляется привязка.</param>
        public NotificationPropertyBinder(Locator locator, ExchangeStrategy exchangeStrategy, string propertyName)
            : base(locator, exchangeStrategy)
        {
            this.m_propertyName = propertyName;
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="NotificationPropertyBinder" />
        /// <see langword="sealed" />. Этот конструктор вызывается системой и вызов
        /// его напрямую запрещён.
        /// </summary>
        /// <param name="info">Объект инициальзации от поднимаемого устройства.</param>
        /// <param name="context">Контекст поднимаемого устройства.</param>
        internal NotificationPropertyBinder(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
            // The key "PropertyName" must match the one written in GetObjectData, or
            // deserialization fails.
            this.m_propertyName = info.GetString("PropertyName");
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="NotificationPropertyBinder" />
        /// из объекта десериализатора.
        /// </summary>
        /// <param name="deserializer">Объект десериализатора</param>
        internal NotificationPropertyBinder(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            Constraints.CheckNotNull(deserializer, "deserializer");
            // The version number written by Serialize is read and ignored; it must still be
            // consumed to keep the stream position in step.
            deserializer.ReadInt32();
            this.m_propertyName = deserializer.ReadString();
        }

        /// <summary>
        /// [Для внутреннего использования] Используется для
        /// сериализации объекта в <see cref="SerializationInfo" />.
        /// </summary>
        /// <param name="info">Объект информации сериализации</param>
        /// <param name="context">Контекст сериализации</param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("PropertyName", this.m_propertyName);
        }

        #region ICustomSerializable Members

        /// <summary>
        /// Сохраняет данные объекта в потоке.
        /// </summary>
        /// <param name="serializer">Объект, который будет сохранять данные объекта.</param>
        public override void Serialize(ICustomSerializer serializer)
        {
            Constraints.CheckNotNull(serializer, "serializer");

            base.Serialize(serializer);
            // Version marker for this class's data; it is written after the base data and before
            // the property name, and the deserializing constructor reads in the same order.
            serializer.Write(1);
            serializer.Write(this.m_propertyName);
        }

        /// <summary>
        /// Загружает объект из потока.
        /// </summary>
        /// <param name="deserializer">Объект, который будет загружать объект из потока.</param>
        /// <returns>Загруженный объект.</returns>
        public static object Load(ICustomDeserializer deserializer)
        {
            return new NotificationPropertyBinder(deserializer);
        }

        #endregion

        /// <summary>
        /// Для внутреннего использования. Получает сервис привязок.
        /// </summary>
        /// <param name="context">Контекст, от которого нужно запросить
        /// сервис привязок.</param>
        /// <returns>
        /// Интерфейс <see cref="INotificationPropertyBindService"/> или
        /// <b>null</b>, если интерфейс не найден.</returns>
        private INotificationPropertyBindService GetService(object context)
        {
            // The cast throws if AdjustContext returns something that is not an IServiceProvider;
            // only a null result takes the warning path.
            IServiceProvider provider = (IServiceProvider)base.Locator.AdjustContext(context);
            if (provider == null)
            {
                if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
                {
                    ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0,
                                                   StringUtilities.Format("Не удалось получить контекст у локатора \"{0}\"",
                                                                          base.Locator.SavedHintPath));
                }
                return null;
            }

            // A null result here is reported as a warning and turned into null for the caller,
            // never an exception.
            INotificationPropertyBindService service =
                (INotificationPropertyBindService) provider.GetService(typeof (INotificationPropertyBindService));

            if (service == null)
            {
                if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
                {
                    ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0,
                                                   StringUtilities.Format("Не удалось получить интерфейс INotificationPropertyBindService у контекста локатора \"{0}\"",
                                                                          base.Locator.SavedHintPath));
                }
                return null;
            }

            return service;
        }

        /// <summary>
        /// Просит регистрации связывателя в менеджере привязок.
        /// </summary>
        /// <param name="context">Сервис связывания получается относительно этого контекста.</param>
        /// <returns>
        /// Экземпляр класса наследника <see cref="BoundValue"/> или <b>null</b>,
        /// если связывание не допускается или невозможно.
        /// </returns>
        public override BoundValue ConnectToBindManager(object context)
        {
            INotificationPropertyBindService service = this.GetService(context);
            if (service == null)
            {
                return null;
            }

            // Registration goes through the property-aware overload so the bound value carries
            // m_propertyName.
            return service.RegisterBinder(this, context, this.m_propertyName);
        }

        /// <summary>
        /// Просит об освобождении ресурсов, связанных с привязкой.
        /// </summary>
        /// <param name="context">Объект, ассоциированный с привязкой.</param>
        public override void DisconnectFromBindManager(object context)
        {
            INotificationPropertyBindService service = this.GetService(context);
            if (service != null)
            {
                // If the service cannot be found, nothing is unregistered and no error is raised.
                service.UnregisterBinder(this);
            }
        }
    }
}

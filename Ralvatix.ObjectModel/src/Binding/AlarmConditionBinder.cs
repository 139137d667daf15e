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
	/// Представляет класс, описывающий связывателя АВАРИЙНЫХ СОСТОЯНИЙ.
	/// </summary>
	[Serializable]
    public class AlarmConditionBinder : ObjectBinder, IAlarmConditionBinder
    {
        #region Конструкторы

		/// <summary>
		/// Создает новый экземпляр класса AlarmConditionBinder.
		/// </summary>
		/// <param name="locator">Объект-локатор, прикрепленный к объекту, 
		/// который требуется связать. Не может равняться null.</param>
		/// <param name="exchangeStrategy">Стратегия обмена позволяет регулировать режимы чтения
		/// и записи связывателем. Не может равняться null.</param>
		/// <exception cref="System.ArgumentNullException">Locator или 
		/// exchangeStrategy равняются null.</exception>
		/// <exception cref="System.InvalidOperationException">BindDescription
		/// не может стать частью BindMap.</exception>
		public AlarmConditionBinder(Locator locator, ExchangeStrategy exchangeStrategy)
			: base(locator, exchangeStrategy)
        {
        }

        /// <summary>
        /// Представляет конструктор, поддерживающий сериализацию.
        /// </summary>
        /// <param name="info">Объект для сериализации.</param>
        /// <param name="context">Информация о контекстном источнике и контексте.</param>
        /// <exception cref="ArgumentNullException">Параметр info не может равняться null.</exception>
        protected AlarmConditionBinder(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
			if (info == null)
			{
				throw new ArgumentNullException("info", Strings.ArgumentNull);
			}
        }
        #endregion

        #region Методы статические

        /// <summary>
        /// В полной мере восстанавливает состояние объекта из предоставленного десериализатора.
        /// </summary>
        /// <param name="deserializer">Десериализатор <see cref="ICustomSerializer"/>.</param>
        /// <exception cref="ObjectDisposedException">Десериализатор освобожден.</exception>
        /// <exception cref="ArgumentNullException">Десериализатор равняется null.</exception>
        /// <exception cref="ArgumentException">Объект не может быть воссоздан из предоставленного десериализатора.</exception>
        /// <exception cref="InvalidOperationException">Ошибка при восстановлении данных из десериализатора в объект.</exception>
        /// <exception cref="NotSupportedException">Не все данные были считаны перед попыткой загрузки.</exception>
        public static object Load(ICustomDeserializer deserializer)
        {
            // This is the static entry point for custom deserialization. All reading happens in
            // the protected constructor.
            var result = new AlarmConditionBinder(deserializer);
            return result;
        }
        #endregion

        #region Конструкторы

        /// <summary>
        /// Конструктор, используемый сериализатором при создании заполнителя.
        /// </summary>
        /// <param name="deserializer">Десериализатор <see cref="ICustomSerializer"/>.</param>
        /// <exception cref="ObjectDisposedException">Десериализатор освобожден.</exception>
        /// <exception cref="ArgumentNullException">Десериализатор равняется null.</exception>
        /// <exception cref="ArgumentException">Объект не может быть воссоздан из предоставленного десериализатора.</exception>
        /// <exception cref="InvalidOperationException">Ошибка при восстановлении данных из десериализатора в объект.</exception>
        /// <exception cref="NotSupportedException">Не все данные были считаны перед попыткой загрузки.</exception>
        protected AlarmConditionBinder(ICustomDeserializer deserializer)
            : base(deserializer)
		{
            Constraints.CheckNotNull(deserializer, "deserializer");

            // This reads the Int32 that Serialize writes after the base data. It must stay after
            // the base constructor and match that order, or the stream position drifts.
            var version = deserializer.ReadInt32();
        }

        #endregion

        #region Связи с менеджером

        /// <summary>
        /// Устанавливает связь с зарегистрированным менеджером объекта.
        /// </summary>
        /// <param name="context">Контекст регистрации.</param>
        /// <returns>Информация о привязанном значении.</returns>
        public override BoundValue ConnectToBindManager(object context)
        {
            // The explicit cast throws InvalidCastException when the adjusted context is neither
            // null nor an IServiceProvider. Only null takes the warning path below.
            var serviceProvider = (IServiceProvider)Locator.AdjustContext(context);

            if (null == serviceProvider)
            {
                // Checking the switch first means the message is only formatted when warnings are
                // actually traced.
                if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
                {
                    ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0, StringUtilities.Format("Не удалось получить контекст у локатора \"{0}\"", Locator.SavedHintPath));
                }

                // A missing context is logged as a warning and yields null rather than an
                // exception, so the caller gets no bound value.
                return null;
            }

            // GetService returns null when the provider does not offer the service. A service of
            // some other type makes the cast throw.
            var registrator = (IAlarmConditionBindService)serviceProvider.GetService(typeof(IAlarmConditionBindService));

            if (null == registrator)
            {
                if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
                {
                    ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0, StringUtilities.Format("Не удалось получить интерфейс IAlarmConditionBindService у контекста локатора \"{0}\"", Locator.SavedHintPath));
                }

                return null;
            }

            // The original context is passed on, not the adjusted one, so the service sees what
            // the caller supplied.
            return registrator.RegisterBinder(this, context);
        }

        /// <summary>
        /// Разрывает связь с зарегистрированным менеджером объекта.
        /// </summary>
        /// <param name="context">Контекст регистрации.</param>
        public override void DisconnectFromBindManager(object context)
        {
            // This uses the same lookup as ConnectToBindManager, so a binder registered for a
            // context is unregistered from the same service.
            var serviceProvider = (IServiceProvider)Locator.AdjustContext(context);

            if (null == serviceProvider)
            {
                if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
                {
                    ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0, StringUtilities.Format("Не удалось получить контекст у локатора \"{0}\"", Locator.SavedHintPath));
                }

                // As when connecting, a missing context is only logged and the binder stays
                // registered wherever it was.
                return;
            }

            var registrator = (IAlarmConditionBindService)serviceProvider.GetService(typeof(IAlarmConditionBindService));

            if (null == registrator)
            {
                if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
                {
                    ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0, StringUtilities.Format("Не удалось получить интерфейс IAlarmConditionBindService у контекста локатора \"{0}\"", Locator.SavedHintPath));
                }

                return;
            }

            // Unregistration is by binder instance alone; the context is not passed to the
            // service.
            registrator.UnregisterBinder(this);
        }

        #endregion

        #region Методы общедоступные

        /// <summary>
        /// Получает данные объекта, необходимые для его сериализации.
        /// </summary>
        /// <param name="info">Объект для сериализации.</param>
        /// <param name="context">Информация о контекстном источнике и контексте.</param>
        /// <exception cref="ArgumentNullException">Параметр info не может равняться null.</exception>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (null == info)
                throw new ArgumentNullException("info", Strings.ArgumentNull);

            // This type adds no fields of its own to standard serialization; the base writes
            // everything.
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Сериализирует состояние объекта с помощью предоставленного сериализатора.
        /// </summary>
        /// <param name="serializer">Сериализатор <see cref="ICustomSerializer"/>.</param>
        /// <exception cref="ArgumentNullException">Сериализатор равняется null.</exception>
        /// <exception cref="ObjectDisposedException">Сериализатор освобожден.</exception>
        public override void Serialize(ICustomSerializer serializer)
        {
            Constraints.CheckNotNull(serializer, "serializer");

            base.Serialize(serializer);

            // This version number goes after the base data. The deserializing constructor reads it
            // back in the same position, so any added fields must follow it in both places.
            serializer.Write(1);
        }

        #endregion
    }
}

using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.Server;
using Ralvatix.ObjectModel.ScheduleServiceInterfaces.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Logging;
namespace Ralvatix.ObjectModel.ScheduleServiceInterfaces.Binding
{
	/// <summary>
	/// Привязка к расписанию (ScheduleBinder)
	/// </summary>
	[Serializable]
	public class ScheduleBinder : ObjectBinder
    {
        private readonly List<KeyValuePair<object, BoundValue>> m_savedValues = new List<KeyValuePair<object, BoundValue>>();

        /// <summary>
        /// Инициализация ScheduleBinder-а
        /// </summary>
        /// <param name="locator">Локатор</param>
        /// <param name="exchangeStrategy">Стратегия обмена</param>
        public ScheduleBinder(Locator locator, ExchangeStrategy exchangeStrategy)
            : base(locator, exchangeStrategy)
		{
		}

		#region Сериализация
        /// <summary>
        /// Конструктор для десериализации
        /// </summary>
		protected ScheduleBinder(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
		{
		}

        /// <summary>
        /// Конструктор для сериализации
        /// </summary>
        protected ScheduleBinder(ICustomDeserializer deserializer)
            : base(deserializer)
        { }

        /// <summary>
        /// Десериализация привязки
        /// </summary>
        /// <param name="deserializer">Дессериализатор</param>
        /// <returns>Привязка</returns>
        public static Object Create(ICustomDeserializer deserializer)
        {
            return new ScheduleBinder(deserializer);
        }
        #endregion

        #region Реализация ObjectBinder
        /// <summary>
        /// Подключиться к Bind Manager-у.
        /// </summary>
        /// <returns>
        /// Занчение, установленное по умолчанию
        /// </returns>
        public override BoundValue ConnectToBindManager(object context)
        {
            // The cast assumes this binder always holds a ScheduleLocator; the schedule manager is
            // looked up on the project item that owns the schedule.
            IServiceProvider serviceProvider = ProjectStructure.GetProjectItem(((ScheduleLocator)Locator).ProjectItemId);
            IScheduleManager scheduleManager = null;
            if (serviceProvider != null)
            {
                scheduleManager = (IScheduleManager)serviceProvider.GetService(typeof(IScheduleManager));
            }
            if (scheduleManager != null)
            {
                // The value is kept with its context so that DisconnectFromBindManager can
                // deactivate it. A null return means no schedule manager was found and nothing is
                // subscribed.
                BoundValue newValue = new ScheduleBoundValue(this, scheduleManager);
                newValue.Activate();
                m_savedValues.Add(new KeyValuePair<object, BoundValue>(context, newValue));
                return newValue;
            }
            return null;
        }

        /// <summary>
        /// Отключиться от Bind Manager-а.
        /// </summary>
        public override void DisconnectFromBindManager(object context)
        {
            foreach (KeyValuePair<object, BoundValue> savedValue in m_savedValues.FindAll(pair => Equals(pair.Key, context)))
            {
                // Deactivate unsubscribes from the schedule, so it must run before the reference
                // is dropped, or the callback stays registered.
                savedValue.Value.Deactivate();
                m_savedValues.Remove(savedValue);
            }
        }

        #endregion
    }

    /// <summary>
    /// Класс, описывающий связанный объект схемы
    /// </summary>
    internal class ScheduleBoundValue : BoundValue
    {
        private readonly IScheduleManager m_schedule;

        /// <summary>
        /// Инициализация ScheduleBoundValue
        /// </summary>
        /// <param name="binder">Привязка</param>
        /// <param name="schedule">Расписание</param>
        public ScheduleBoundValue(ObjectBinder binder, IScheduleManager schedule)
            : base(binder)
        {
            m_schedule = schedule;
        }

        #region Реализация BoundValue
        /// <summary>
        /// Установить значение атрибута
        /// </summary>
        public override void SetValue(AttributeValue value)
        {
        }
        /// <summary>
        /// Получить значение атрибута
        /// </summary>
        /// <returns>AttributeValue</returns>
        public override AttributeValue GetValue()
        {
            // The bound value is always the current UTC time read when it is requested; the
            // schedule only signals when to read it again.
            return new AttributeValue(DateTime.UtcNow);
        }

        /// <summary>
        /// Подключиться к источнику данных (обработчику).
        /// </summary>
        protected override void AdviseToDataSource()
        {
            ScheduleLocator thisLocator = (ScheduleLocator)Binder.Locator;
            // The same delegate target has to be passed to Unadvise later, so the handler must
            // stay this instance method.
            if (!m_schedule.Advise(thisLocator.ScheduleId, this.ChangeValue))
            {
                // A missing schedule is only logged, and the value then never changes.
                // SavedHintPath names the target in the message.
                Log.Warnings.TraceData(System.Diagnostics.TraceEventType.Warning, 0, String.Format(Strings.ScheduleNotFound, thisLocator.SavedHintPath));
            }
        }

        private void ChangeValue(object sender, EventArgs e)
        {
            // The callback can run on a schedule thread, so the host language is applied before
            // listeners format the value.
            Ralvatix.Tools.HostFramework.HostConfiguration.Instance.ApplyLanguageToThread();
            OnValueChanged(sender);
        }

		/// <summary>
		/// Отключиться от источника данных (обработчика).
		/// </summary>
        protected override void UnadviseFromDataSource()
        {
            m_schedule
                .Unadvise(
                    ((ScheduleLocator)Binder.Locator).ScheduleId, this.ChangeValue);
		}
		#endregion
	}
}

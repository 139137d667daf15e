using System;
using System.Collections;
using System.ComponentModel;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Binding
{
    /// <summary>
    /// Стратегия обмена данными между объектом и привязкой.
    /// </summary>
    /// 

    [LDisplayName("ExchangeStrategy")]
    [Serializable]
    [TypeConverter(typeof (ExchangeStrategyTypeConverter))]
    [RefreshProperties(RefreshProperties.All)]
    public class ExchangeStrategy :
        ICloneable,
        ICustomSerializable
    {
        public ExchangeStrategy()
        {
        }

        /// <summary>
        /// Создание стратегии по данным из десериализатора 
        /// </summary>
        /// <param name="deserializer">Десериализатор</param>
        protected ExchangeStrategy(ICustomDeserializer deserializer)
        {
            // The version number is read first and must be 1; any other value aborts construction,
            // so a writer that changes the layout must also bump the number and add a branch here.
            int ver = deserializer.ReadInt32();
            if (ver == 1)
            {
                m_isValueChangedButNotificationNotSend = deserializer.ReadBoolean();
            }
            else
                // Незнакомая версия
                throw new NotImplementedException(String.Format("ExchangeStrategy: Unknown version \"{0}\"", ver));
        }

        /// <summary>
        /// Фабричный метод для регистрации в сериализаторе
        /// </summary>
        /// <param name="deserializer">Десериализатор</param> 
        /// <returns>Стратегия</returns>
        public static object Create(ICustomDeserializer deserializer)
        {
            ExchangeStrategy ret = new ExchangeStrategy(deserializer);
            return ret;
        }

        /// <summary>
        /// Запись в сериализатор 
        /// </summary>
        /// <param name="serializer">Сериализатор</param> 
        public virtual void Serialize(ICustomSerializer serializer)
        {
            // Layout is version 1 followed by the pending-notification flag, matching the order
            // the deserializing constructor reads.
            serializer.Write(1);
            serializer.Write(IsValueChangedButNotificationNotSend);
        }

        /// <summary>
        /// Чтение из десериалиазатора 
        /// </summary>
        /// <param name="deserializer">Десериализатор</param> 
        public virtual void Deserialize(ICustomDeserializer deserializer)
        {
            // Reading goes through the deserializing constructor and the static Create factory,
            // not through this method.
            throw new NotImplementedException();
        }

        // Данные о том, что было вызвано значение, но не был разослан
        // нотификейшен
        private bool m_isValueChangedButNotificationNotSend;

        /// <summary>
        /// Есть ли еще неотправленные нотификейшн, т.е. значение было 
        /// изменено, но с помощью стратегии не было послано 
        /// нотификейшн
        /// </summary>
        [Browsable(false)]
        public bool IsValueChangedButNotificationNotSend
        {
            get { return m_isValueChangedButNotificationNotSend; }
        }

        /// <summary>
        /// Копирование объекта. Требование ICopyable
        /// </summary>
        /// <returns>Копия объекта</returns>
        public virtual object Clone()
        {
            // Shallow copy: the pending flag and, in the frequency subclass, the last exchange
            // time are copied by value, so a clone starts with the original's throttling state.
            return MemberwiseClone();
        }

        /// <summary>
        /// Действия при активации BoundValue. В этом методе допускается
        /// уставка менеджера привязки.
        /// </summary>
        /// <param name="value">Значение</param>
        protected internal virtual void ActivateBoundValue(BoundValue value)
        {
            // Activation subscribes the bound value to its data source; subclasses overriding this
            // must keep that call or the value never receives changes.
            value.AdviseToDataSource();
        }

        protected internal virtual void DeactivateBoundValue(BoundValue value)
        {
            value.UnadviseFromDataSource();
        }

        /// <summary>
        /// Какие действия выполняются при уведомлении об изменении значения.
        /// </summary>
        /// <param name="value">Объект привязки.</param>
        /// <param name="cookie">Cookie.</param>
        protected internal virtual void OnBoundValueChanged(BoundValue value, Object cookie)
        {
            value.OnValueChangedImpl(cookie);
        }

        /// <summary>
        /// Изменяет значение флага непосланных уведомлений
        /// </summary>
        /// <param name="value">Новое значение флага.</param>
        protected void ChangeIsValueChangedButNotificationNotSend(bool value)
        {
            m_isValueChangedButNotificationNotSend = value;
        }

        /// <summary>
        /// Служит для регистрации стратегий обмена, которых нет в системе.
        /// </summary>
        /// <param name="prototype">Новая стратегия обмена.</param>
        public static void RegisterExchangeStrategy(ExchangeStrategy prototype)
        {
            if (prototype == null)
            {
                throw new ArgumentNullException("", Strings.ArgumentNull);
            }
            // Registered prototypes are appended after the two built-in strategies and are never
            // removed; null is rejected.
            m_exchangeStrategies.Add(prototype);
        }

        /// <summary>
        /// Возвращает список стратегий обмена данными.
        /// </summary>
        /// <returns>Список.</returns>
        public static ExchangeStrategy[] GetExchangeStrategies()
        {
            // Callers get deep copies, so changing a returned strategy never alters the registered
            // prototypes.
            ArrayList strategies = (ArrayList) ArrayUtilities.DeepClone(m_exchangeStrategies);
            return (ExchangeStrategy[]) strategies.ToArray(typeof (ExchangeStrategy));
        }

        /// <summary>
        /// The built-in list always starts with the plain strategy and the frequency strategy, in
        /// that order.
        /// </summary>
        private static readonly ArrayList m_exchangeStrategies = new ArrayList(new ExchangeStrategy[] {
            new ExchangeStrategy(),
            new ExchangeStrategyWithFrequency()
        });
    }


    /// <summary>
    /// Стратвгия обмена данными, которая учитывает частоту обмена.
    /// </summary>
    [LDisplayName("ExchangeStrategyWithFrequency")]
    [Serializable]
    public class ExchangeStrategyWithFrequency :
        ExchangeStrategy
    {
        /// <summary>
        /// Имя свойства.
        /// </summary>
        public const string FrequencyProperty = "Frequency";

        /// <summary>
        /// Конструктор по умолчанию.
        /// </summary>
        public ExchangeStrategyWithFrequency()
        {
        }

        /// <summary>
        /// Конструктор, определяющий частоту.
        /// </summary>
        /// <param name="frequency">Частота.</param>
        public ExchangeStrategyWithFrequency(Int32 frequency)
        {
            m_frequency = frequency;
        }

        /// <summary>
        /// Конструктор, для получения свойств из
        /// словаря.
        /// </summary>
        /// <param name="propertyValues">Словарь свойств.</param>
        public ExchangeStrategyWithFrequency(IDictionary propertyValues)
        {
            if (propertyValues == null)
            {
                throw new ArgumentNullException(
                "propertyValues", Strings.ArgumentNull);
            }

            if (propertyValues.Contains(FrequencyProperty))
            {
                // The cast requires the dictionary value to be a boxed Int32; any other type
                // throws InvalidCastException. A missing key keeps the default of 1000 ms.
                m_frequency = (Int32) propertyValues[FrequencyProperty];
            }
        }

        /// <summary>
        /// Создание стратегии по данным из десериализатора 
        /// </summary>
        /// <param name="deserializer">Десериализатор</param>
        protected ExchangeStrategyWithFrequency(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            // The base constructor has already consumed its own version and flag, so this reads
            // the subclass block that follows them in the stream.
            Int32 ver = deserializer.ReadInt32();
            if (ver == 1)
            {
                m_frequency = deserializer.ReadInt32();
            }
            else
                // Незнакомая версия
                throw new NotImplementedException(String.Format("ExchangeStrategyWithFrequency: Unknown version \"{0}\"", ver));
        }

        /// <summary>
        /// Фабричный метод для регистрации в сериализаторе
        /// </summary>
        /// <param name="deserializer">Десериализатор</param> 
        /// <returns>Стратегия</returns>
        public static object Create(ICustomDeserializer deserializer)
        {
            ExchangeStrategyWithFrequency ret = new ExchangeStrategyWithFrequency(deserializer);
            return ret;
        }

        /// <summary>
        /// Запись в сериализатор 
        /// </summary>
        /// <param name="serializer">Сериализатор</param> 
        public override void Serialize(ICustomSerializer serializer)
        {
            // The base block is written first because the deserializing constructors read base
            // data before subclass data.
            base.Serialize(serializer);

            serializer.Write(1);
            serializer.Write(m_frequency);
        }

        /// <summary>
        /// Устанавливает частоту в копии стратегии.
        /// </summary>
        /// <param name="strategy">Стратегия.</param>
        /// <param name="frequency">Новая частота.</param>
        /// <returns>
        /// Копия стратегии с установленной частотой.
        /// </returns>
        public static ExchangeStrategyWithFrequency SetFrequency(
        ExchangeStrategy strategy,
        Int32 frequency)
        {
            if (strategy == null)
            {
                throw new ArgumentNullException(
                "strategy", Strings.ArgumentNull);
            }

            // The cast throws InvalidCastException when the strategy passed is a plain
            // ExchangeStrategy; only frequency strategies can be copied this way. The original is
            // left unchanged.
            ExchangeStrategyWithFrequency ret =
                (ExchangeStrategyWithFrequency) strategy.Clone();
            ret.m_frequency = frequency;
            return ret;
        }

        /// <summary>
        /// Возвращает частоту обновления,
        /// в миллисекундах.
        /// </summary>
        [LDisplayName("Frequency")]
        [LDescription("Frequency_description")]
        public Int32 Frequency
        {
            get { return m_frequency; }
        }

        /// <summary>
        /// Какие действия выполняются при уведомлении об изменении значения.
        /// </summary>
        /// <param name="value">Объект привязки.</param>
        /// <param name="cookie">Cookie.</param>
        protected internal override void OnBoundValueChanged(BoundValue value, Object cookie)
        {
            // A frequency of zero turns throttling off and forwards every change at once.
            if (m_frequency == 0)
            {
                value.OnValueChangedImpl(cookie);
            }
            else
            {
                // One TimeSpan tick is 100 ns, so 10000 ticks make one millisecond; with 1000 ms a
                // change is forwarded only if at least one second has passed since the last
                // forwarded change. Math.Abs keeps a clock that moved backwards from blocking
                // changes.
                if (Math.Abs(DateTime.UtcNow.Subtract(
                    m_lastExchangeDate).TotalMilliseconds) >=
                    new TimeSpan(10000L * m_frequency).TotalMilliseconds)
                {
                    ChangeIsValueChangedButNotificationNotSend(false);
                    value.OnValueChangedImpl(cookie);
                    m_lastExchangeDate = DateTime.UtcNow;
                }
                else
                {
                    // A suppressed change only sets the flag; nothing here sends it later, so the
                    // newest value waits for the next change that arrives after the interval.
                    ChangeIsValueChangedButNotificationNotSend(true);
                }
            }
        }

        // Частота доступа к полю в миллисекундах.
        internal Int32 m_frequency = 1000;

        // Дата, когда была произведена
        // последняя синхронизация.
        [NonSerialized]
        private DateTime m_lastExchangeDate = DateTime.UtcNow;
    }
}

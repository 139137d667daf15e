using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.Binding
{
    /// <summary>
    /// Класс для регистрации привязки к объекту по локатору.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof (ObjectBinderTypeConverter))]
    public abstract class ObjectBinder :
        ISerializable,
        ICloneable,
        ICustomSerializable
    {
        #region Поля

        internal Locator m_locator;
        internal ExchangeStrategy m_exchangeStrategy;

        #endregion

        /// <summary>
        /// Привязывается к ObjectBinder к объекту источнику.
        /// </summary>
        /// <param name="context">Контекст.</param>
        /// <returns>Возвращает BoundValue.</returns>
        public abstract BoundValue ConnectToBindManager(object context);

        /// <summary>
        /// Отсоединяет ObjectBinder от объекта источника.
        /// </summary>
        /// <param name="context">Контекст.</param>
        public abstract void DisconnectFromBindManager(object context);

        #region Constructors

        /// <summary>
        /// Конструктор привязки к объекту.
        /// </summary>
        /// <param name="locator">Локатор объекта.</param>
        /// <param name="exchangeStrategy">Стратегия обмена.</param>
        protected ObjectBinder(Locator locator, ExchangeStrategy exchangeStrategy)
        {
            if (locator == null)
            {
                throw new ArgumentNullException(
                "locator", Strings.ArgumentNull);
            }
            if (exchangeStrategy == null)
            {
                throw new ArgumentNullException(
                "exchangeStrategy", Strings.ArgumentNull);
            }

            m_locator = locator;
            m_exchangeStrategy = exchangeStrategy;
        }

        /// <summary>
        /// Конструктор десериализации.
        /// </summary>
        /// <param name="info">Значения, записанные при
        /// сериализации.</param>
        /// <param name="context">Контекст потоковых данных.</param>
        protected ObjectBinder(
        SerializationInfo info,
        StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(
                "info", Strings.ArgumentNull);
            }

            // Standard serialization stores the locator and strategy as whole objects under fixed
            // names, which must match GetObjectData.
            m_locator = (Locator) info.GetValue("Locator", typeof (Locator));
            m_exchangeStrategy = (ExchangeStrategy)
                                 info.GetValue("ExchangeStrategy", typeof (ExchangeStrategy));
        }

        /// <summary>
        /// Создание ObjectBinder по данным из десериализатора 
        /// </summary>
        /// <param name="deserializer">Десериализатор</param>
        protected ObjectBinder (ICustomDeserializer deserializer)
        {
            Int32 ver = deserializer.ReadInt32();
            if (ver == 1)
            {
                // Version 1 layout is the locator and then the strategy as registered objects, in
                // the order Serialize writes them.
                m_locator = deserializer.ReadRegisteregObject<Locator>();
                m_exchangeStrategy = deserializer.ReadRegisteregObject<ExchangeStrategy>();
            }
            else
                // Незнакомая версия
                throw new NotImplementedException(String.Format("ObjectBinder: Unknown version \"{0}\"", ver));
        }

        #endregion

        /// <summary>
        /// Доступ к локатору.
        /// </summary>
        public Locator Locator
        {
            get { return m_locator; }
        }

        /// <summary>
        /// Доступ к объекту, определяющему стратегию обмена
        /// данными.
        /// </summary>
        public ExchangeStrategy ExchangeStrategy
        {
            get { return m_exchangeStrategy; }
        }

        #region ICopyable Members

        /// <summary>
        /// Создает копию объекта.
        /// </summary>
        /// <returns>Копия привязки.</returns>
        public virtual object Clone()
        {
            // Shallow copy: the clone shares its locator and exchange strategy with the original.
            ObjectBinder clone_object = (ObjectBinder) MemberwiseClone();
            return clone_object;
        }

        #endregion

        #region ISerializable Members
        /// <summary>
        /// Заполняет объекты, передаваемые сериализатору.
        /// </summary>
        /// <param name="info">Информационный объект с данными.</param>
        /// <param name="context">Контекст.</param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public virtual void GetObjectData(
        SerializationInfo info,
        StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(
                "info", Strings.ArgumentNull);
            }

            info.AddValue("Locator", m_locator);
            info.AddValue("ExchangeStrategy", m_exchangeStrategy);
        }

        /// <summary>
        /// Запись в сериализатор 
        /// </summary>
        /// <param name="serializer">Сериализатор</param> 
        public virtual void Serialize(ICustomSerializer serializer)
        {
            serializer.Write(1);
            serializer.Write((ICustomSerializable) m_locator);
            serializer.Write((ICustomSerializable) m_exchangeStrategy);
        }

        /// <summary>
        /// Чтение из десериалиазатора 
        /// </summary>
        /// <param name="deserializer">Десериализатор</param> 
        public virtual void Deserialize(ICustomDeserializer deserializer)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}

using System;
using System.Reflection;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Binding
{
    /// <summary>
    /// Класс для настройки и создания различных типов привязки к объекту.
    /// Создает ObjectBinder с определнными параметрами.
    /// </summary>
    public class ObjectBinderBuilder
    {
        #region Constructors
        /// <summary>
        /// Конструктор по умолчанию.
        /// </summary>
        public ObjectBinderBuilder() :
            this(null)
        {
        }

        /// <summary>
        /// Конструктор, определяющий тип ObjectBinder и его параметры.
        /// </summary>
        /// <param name="binder">Тип и параметры для связывания с объектом.</param>
        public ObjectBinderBuilder(ObjectBinder binder)
        {
            m_binder = binder;
            if (binder != null)
            {
                // Reuses the binder's locator and strategy instances, not copies.
                m_locator = m_binder.m_locator;
                m_exchangeStrategy = m_binder.m_exchangeStrategy;
            }
            else
            {
                m_locator = null;
                // Without a binder, the locator starts as null and the strategy defaults to a
                // plain ExchangeStrategy; Create then requires a subclass that overrides
                // CreateInstance.
                m_exchangeStrategy = new ExchangeStrategy();
            }
        }
        #endregion

        /// <summary>
        /// Создает объект привязки
        /// </summary>
        /// <returns>Привязка к объекту</returns>
        public ObjectBinder Create()
        {
            ObjectBinder clone_object;
            if (m_binder != null)
            {
                clone_object = (ObjectBinder) m_binder.Clone();
            }
            else
            {
                clone_object = CreateInstance();
            }
            // Setup overwrites the clone's locator and strategy with the builder's current values,
            // so changes made through the properties take effect.
            Setup(clone_object);
            return clone_object;
        }

        /// <summary>
        /// Доступ к объекту, определяющему тип привязки и параметры.
        /// </summary>
        protected ObjectBinder Binder
        {
            get { return m_binder; }
        }
        /// <summary>
        /// Доступ к объекту локатор, представляющий способ поиска
        /// объекта, с которым будет связываться объект привязки.
        /// </summary>
        public Locator Locator
        {
            get { return m_locator; }
            set
            {
                Constraints.CheckNotNull(value, "Locator");
                CheckLocator(value);
                m_locator = value;
            }
        }

        /// <summary>
        /// Доступ к объекту, определяющему стратегию обмена
        /// данными между объектом привязки и объектом.
        /// </summary>
        [LCategory("DataExchange_category")]
        [LDisplayName("ExchangeStrategyProperty")]
        [LDescription("ExchangeStrategyProperty_description")]
        public ExchangeStrategy ExchangeStrategy
        {
            get { return m_exchangeStrategy; }
            set
            {
                Constraints.CheckNotNull(value, "ExchangeStrategy");
                CheckExchangeStrategy(value);
                m_exchangeStrategy = value;
            }
        }

        /// <summary>
        /// Создает соответствующий объект Builder по типу ObjectBinder
        /// </summary>
        /// <param name="binderType">Тип привязки (ObjectBinder)</param>
        /// <returns>Соответствующий тип построителя (builder)</returns>
        public static ObjectBinderBuilder CreateBuilder(Type binderType)
        {
            Constraints.CheckNotNull(binderType, "binderType");
            Type builderType = GetBuilderType(binderType);
            if (builderType == null)
            {
                // The arguments follow the order ArgumentException expects: the message first,
                // then the parameter name.
                throw new ArgumentException(Strings.Builder_not_found, "binderType");
            }
            return (ObjectBinderBuilder) Activator.CreateInstance(builderType);
        }

        /// <summary>
        /// Создает соответствующий объект Builder для конкретного экземпляра ObjectBinder
        /// </summary>
        /// <param name="binder">Экземпляр привязки (ObjectBinder)</param>
        /// <returns>Соответствующий тип построителя (builder)</returns>
        public static ObjectBinderBuilder CreateBuilder(ObjectBinder binder)
        {
            Constraints.CheckNotNull(binder, "binder");
            Type builderType = GetBuilderType(binder.GetType());
            if (builderType == null)
            {
                // A binder type without a BuilderAttribute gets the base builder, which still
                // clones it correctly.
                return new ObjectBinderBuilder(binder);
            }
            return (ObjectBinderBuilder) Activator.CreateInstance(builderType, new object[] {binder});
        }

        /// <summary>
        /// Модифицирует привязку, производит внутри себя клонирование
        /// </summary>
        /// <param name="binder">Привязка, которую необходимо модифицировать</param>
        /// <param name="locator">Новый локатор</param>
        /// <returns>Модифицированная привязка</returns>
        public static ObjectBinder SetLocator(ObjectBinder binder, Locator locator)
        {
            Constraints.CheckNotNull(binder,"binder");
            Constraints.CheckNotNull(locator,"locator");
            ObjectBinderBuilder builder = CreateBuilder(binder);
            // The subclass builder validates the new locator before anything is copied; the binder
            // passed in stays unchanged.
            builder.CheckLocator(locator);
            ObjectBinder result = (ObjectBinder)binder.Clone();
            result.m_locator = locator;
            return result;
        }
        /// <summary>
        /// Модифицирует привязку, производит внутри себя клонирование
        /// </summary>
        /// <param name="binder">Привязка, которую необходимо модифицировать</param>
        /// <param name="strategy">Новая стратегия обмена</param>
        /// <returns>Модифицированная привязка</returns>
        public static ObjectBinder SetExchangeStrategy(ObjectBinder binder, ExchangeStrategy strategy)
        {
            Constraints.CheckNotNull(binder,"binder");
            Constraints.CheckNotNull(strategy,"strategy");
            //у копии привязки меняется стратегия обмена
            ObjectBinder result = (ObjectBinder)binder.Clone();
            result.m_exchangeStrategy = strategy;
            return result;
        }

        #region Protected members
        /// <summary>
        /// Создает новый экземпляр привязки, если не был задан ни один тип.
        /// </summary>
        /// <returns>Объект-привязка к объекту.</returns>
        protected virtual ObjectBinder CreateInstance()
        {
            throw new InvalidOperationException(Strings.Create_binder_no_data);
        }

        /// <summary>
        /// Метод для внутреннего определения настроек привязки.
        /// Устанавливает локатор и стратегию обмена для привязки.
        /// </summary>
        /// <param name="binder">Привязка к объекту.</param>
        protected virtual void Setup(ObjectBinder binder)
        {
            binder.m_locator = m_locator;
            binder.m_exchangeStrategy = m_exchangeStrategy;
        }

        protected virtual void CheckLocator(Locator locator)
        {
            // ничего не делаем
        }

        protected virtual void CheckExchangeStrategy(ExchangeStrategy strategy)
        {
            // ничего не делаем
        }

        #endregion

        #region Private members
        
        private readonly ObjectBinder m_binder;
        private Locator m_locator;
        private ExchangeStrategy m_exchangeStrategy;

        /// <summary>
        /// Вычисляет построитель по типу ObjectBinder 
        /// </summary>
        /// <param name="binderType">Тип ObjectBinder</param>
        /// <returns>Тип построителя</returns>
        private static Type GetBuilderType(MemberInfo binderType)
        {
            BuilderAttribute[] attrs =
                (BuilderAttribute[]) Attribute.GetCustomAttributes(binderType, typeof (BuilderAttribute));
            if ((attrs == null) || (attrs.Length == 0))
            {
                return null;
            }
            // Only the first BuilderAttribute is used.
            return attrs[0].BuilderType;
        }
        #endregion
    }
}

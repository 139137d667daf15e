using System;
using System.Drawing.Design;
using System.Globalization;
using System.Xml.Schema;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.Binding
{
    /// <summary>
    /// Конструктор привязки сводного сигнального состояния.
    /// <see cref="ObjectBinderBuilder"/> - базовый класс, можно брать как за основу.
    /// </summary>
    class CombinedConditionBinderBuilder : ObjectBinderBuilder
    {
        #region Constructors

        /// <summary>
        /// Cоздаем конструктор привязки сводного сигнального состояния
        /// </summary>
        public CombinedConditionBinderBuilder()
            : this(null)
        {
        }

        /// <summary>
        /// Cоздаем конструктор привязки сводного сигнального состояния
        /// </summary>
        /// <param name="binder">Привязка сводного сигнального состояния</param>
        public CombinedConditionBinderBuilder(ObjectBinder binder)
            : base(binder)
        {
        }
        #endregion

        #region Methods
        #region ObjectBinderBuilder.CheckLocator override

        /// <summary>
        /// Проверяет, что локатор является <see cref="CombinedConditionLocator"/>
        /// </summary>
        /// <param name="locator">Проверяемый <see cref="Locator"/></param>
        protected override void CheckLocator(Locator locator)
        {
            // Локатор сводного сигнального состояния
            CombinedConditionLocator positionalLocator = locator as CombinedConditionLocator;
            // Any other locator type, including null, is rejected so CreateInstance always
            // receives a combined locator.
            if (positionalLocator == null)
            {
                // Возбуждение исключения
                throw new ArgumentException(
                     string.Format(CultureInfo.InvariantCulture,
                     Strings.InvalidArgumentType, typeof(CombinedConditionLocator)), "locator");
            }
        }
        #endregion

        #region ObjectBinderBuilder.CreateInstance override

        /// <summary>
        /// Создает экземпляр <see cref="CombinedConditionBinder"/>
        /// </summary>
        /// <returns>Экземпляр <see cref="CombinedConditionBinder"/></returns>
        protected override ObjectBinder CreateInstance()
        {
            // Built from the Locator and ExchangeStrategy currently set on this builder.
            return new CombinedConditionBinder(Locator, ExchangeStrategy);
        }
        #endregion
        #endregion
    }
}

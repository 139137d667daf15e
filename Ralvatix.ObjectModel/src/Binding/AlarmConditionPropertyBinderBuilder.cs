using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Ralvatix.ObjectModel.ConditionManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.Tools.PropertyGridCustomize;

namespace Ralvatix.ObjectModel.Binding
{
    /// <summary>
    /// Реализует построитель связей для <see cref="AlarmConditionPropertyLocator"/>.
    /// </summary>
    public sealed class AlarmConditionPropertyBinderBuilder : AlarmConditionBinderBuilder
    {
        /// <summary>
        /// The property name is fixed when the builder is created and is given to every binder it
        /// creates or sets up.
        /// </summary>
        private readonly string m_property;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="AlarmConditionPropertyBinderBuilder"/>.
        /// </summary>
        /// <param name="property">Записываемое/считываемое свойство в <see cref="IAlarmCondition"/>.</param>
        public AlarmConditionPropertyBinderBuilder( string property )
            : this( null, property )
        {
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="AlarmConditionPropertyBinderBuilder"/>.
        /// </summary>
        /// <param name="binder"><see cref="ObjectBinder"/>, который будет настраиваться построителем.</param>
        /// <param name="property">Записываемое/считываемое свойство в <see cref="IAlarmCondition"/>.</param>
        public AlarmConditionPropertyBinderBuilder( ObjectBinder binder, string property )
            : base( binder )
        {
            // The arguments are passed as ("property", property), the reverse of the order used by
            // the other calls in this file set.
            Constraints.CheckNotNullOrEmpty( "property", property );

            m_property = property;
        }

        /// <summary>
        /// При переопределении в производном классе перехватывает операции изменения значения свойства
        /// <see cref="P:Ralvatix.Tools.Binding.ObjectBinderBuilder.Locator"/> и генерирует исключение, если полученное значение не допустимо.
        /// </summary>
        /// <param name="locator">Устанавливаемое значение свойства <see cref="P:Ralvatix.Tools.Binding.ObjectBinderBuilder.Locator"/>.</param>
        protected override void CheckLocator( Locator locator )
        {
            // Only an AlarmConditionPropertyLocator is accepted; the plain condition locator
            // allowed by the base builder is rejected here.
            if( locator is AlarmConditionPropertyLocator == false )
                throw new ArgumentException( string.Format( CultureInfo.InvariantCulture, Strings.InvalidArgumentType, typeof(AlarmConditionLocator) ), "locator" );
        }

        /// <summary>
        /// Создает новый экземпляр <see cref="AlarmConditionPropertyBinder"/>.
        /// </summary>
        /// <returns>Созданный <see cref="AlarmConditionPropertyBinder"/>.</returns>
        protected override ObjectBinder CreateInstance()
        {
            // The binder is created with the same Locator and ExchangeStrategy as the base
            // builder, plus the stored property name.
            return new AlarmConditionPropertyBinder( Locator, ExchangeStrategy, m_property );
        }

        /// <summary>
        /// При переопределении в производном классе выполняет инициализацию <see cref="ObjectBinder"/>.
        /// </summary>
        /// <param name="binder">Инициализируемый связыватель.</param>
        protected override void Setup( ObjectBinder binder )
        {
            base.Setup( binder );

            var typedBinder = (AlarmConditionPropertyBinder) binder;
            // The base setup does not copy the property name, so it is written directly into the
            // binder's internal field.
            typedBinder.m_property = m_property;
        }
    }
}

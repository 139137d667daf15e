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
using Ralvatix.Tools.Logging;

namespace Ralvatix.ObjectModel.Binding
{
    /// <summary>
    /// Реализует построитель связео для <see cref="AlarmConditionLocator"/>.
    /// </summary>
    public class AlarmConditionBinderBuilder : ObjectBinderBuilder
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="AlarmConditionBinderBuilder"/>.
        /// </summary>
        public AlarmConditionBinderBuilder()
            : this( null )
        {
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="AlarmConditionBinderBuilder"/>.
        /// </summary>
        /// <param name="binder"><see cref="ObjectBinder"/>, который будет настраиваться построителем.</param>
        public AlarmConditionBinderBuilder( ObjectBinder binder )
            : base(binder)
        {
        }

        /// <summary>
        /// При переопределении в производном классе перехватывает операции изменения значения свойства
        /// <see cref="P:Ralvatix.Tools.Binding.ObjectBinderBuilder.Locator"/> и генерирует исключение, если полученное значение не допустимо.
        /// </summary>
        /// <param name="locator">Устанавливаемое значение свойства <see cref="P:Ralvatix.Tools.Binding.ObjectBinderBuilder.Locator"/>.</param>
        protected override void CheckLocator( Locator locator )
        {
            // Only an AlarmConditionLocator passes this check; null also fails the type test and
            // is rejected with the same ArgumentException.
            if( locator is AlarmConditionLocator == false )
                throw new ArgumentException( string.Format( CultureInfo.InvariantCulture, Strings.InvalidArgumentType, typeof(AlarmConditionLocator) ), "locator" );
        }

        /// <summary>
        /// Создает новый экземпляр <see cref="AlarmConditionBinder"/>.
        /// </summary>
        /// <returns>Созданный <see cref="AlarmConditionBinder"/>.</returns>
        protected override ObjectBinder CreateInstance()
        {
            // Locator and ExchangeStrategy are the values set on this builder; the binder receives
            // them as they are at the time of creation.
            return new AlarmConditionBinder( Locator, ExchangeStrategy );
        }
    }

    /// <summary>
    /// Реализует построитель связей для <see cref="AlarmConditionBinder"/>.
    /// Изменяет вид <see cref="AlarmConditionBinderBuilder"/> в редакторе свойств
    /// для <see cref="AlarmConditionBinder"/>, исключая некоторые свойства.
    /// </summary>
    internal class AlarmConditionBinderBuilderCustomTypeDescriptorWrapper : ObjectBinderBuilderCustomTypeDescriptorWrapper
    {
        /// <summary>
        /// Создает новый экземпляр класса <see cref="AlarmConditionBinderBuilderCustomTypeDescriptorWrapper"/>.
        /// </summary>
        /// <param name="binderBuilder">Исходный построитель связей для враппера.</param>
        /// <param name="bindTargetTag">Привязываемый TagDescriptor.</param>
        /// <param name="conditionName">Имя привязываемого <see cref="IDiscreteCondition"/>.</param>
        /// <param name="context">Контекст построения связи.</param>
        /// <param name="isReadOnly">Признак доступности только для чтения.</param>
        protected AlarmConditionBinderBuilderCustomTypeDescriptorWrapper( ObjectBinderBuilder binderBuilder, TagDescriptor bindTargetTag,
                                                                          string conditionName, object context,
                                                                          bool isReadOnly )
            : base(binderBuilder, isReadOnly)
        {
            // Tag, condition name and context must be stored before PreferredPathType or
            // IsPathTypeSupported is read, because both pass TagDescriptor and Context to
            // TagDescriptorLocator.
            Initialize( bindTargetTag, conditionName, context );
        }

        #region LocatableCustomTypeDescriptorWrapper Members

        /// <summary>
        /// Получает любимый тип пути.
        /// </summary>
        /// <value></value>
        public override PathType PreferredPathType
        {
            get
            {
                // The path type follows the bound tag in the build context, not the locator, which
                // is hidden from the property editor.
                return TagDescriptorLocator.GetPreferredPathType( TagDescriptor, Context );
            }
        }

        /// <summary>
        /// Проверяет поддержку типа пути.
        /// </summary>
        /// <param name="pathType">Тип пути.</param>
        /// <returns></returns>
        public override bool IsPathTypeSupported( PathType pathType )
        {
            // Support for a path type is decided by the tag and context alone, in the same way as
            // PreferredPathType.
            return TagDescriptorLocator.IsPathTypeSupported( TagDescriptor, Context, pathType );
        }
        #endregion

        /// <summary>
        /// Реализует обертку для <see cref="AlarmConditionBinderBuilder"/>.
        /// </summary>
        /// <param name="binder">Исходная связь.</param>
        /// <param name="bindingTag">Привязываемый тег.</param>
        /// <param name="conditionName">Имя привязываемого <see cref="IAlarmCondition"/>.</param>
        /// <param name="context">Контекст построения связи.</param>
        /// <param name="isReadOnly">Признак доступности только для чтения.</param>
        /// <returns></returns>
        public static AlarmConditionBinderBuilderCustomTypeDescriptorWrapper Create( AlarmConditionBinder binder, TagDescriptor bindingTag,
                                                                                          string conditionName, object context,
                                                                                          bool isReadOnly )
        {
            // The tag and condition name are checked here, before the wrapper exists, so bad input
            // fails before any descriptor work is done.
            AlarmConditionBinderBuilder binderBuilder = CreateBinderBuilder( binder, bindingTag, conditionName );
            var wrapper = new AlarmConditionBinderBuilderCustomTypeDescriptorWrapper( binderBuilder, bindingTag, conditionName, context, isReadOnly );
            // This second Initialize takes the unwrapped builder; it runs after construction
            // because RawUnwrap is only available on a built wrapper.
            wrapper.Initialize( wrapper.RawUnwrap );
            return wrapper;
        }

        /// <summary>
        /// Only the arguments are checked; the builder is created from the binder alone, and tag
        /// and condition are kept by the wrapper.
        /// </summary>
        private static AlarmConditionBinderBuilder CreateBinderBuilder( ObjectBinder binder, TagDescriptor bindingTag, string conditionName )
        {
            Constraints.CheckNotNull( bindingTag, "bindingTag" );
            Constraints.CheckNotNullOrEmpty( conditionName, "conditionName" );

            var builder = new AlarmConditionBinderBuilder( binder );

            return builder;
        }

        private void Initialize( TagDescriptor bindTargetTag, string conditionName, object context )
        {
            TagDescriptor = bindTargetTag;
            AlarmConditionName = conditionName;
            Context = context;

            // из-за дублирования полей.
            var properties = (MutablePropertiesStrategy) PropertiesStrategy;
            // Locator and ExchangeStrategy are removed from the editor's property list, so the
            // user edits the tag and condition on the wrapper instead.
            for( int i = 0; i < properties.Properties.Count; i++ )
            {
                if( properties.Properties[i].Name.Equals( "Locator" ) || properties.Properties[i].Name.Equals( "ExchangeStrategy" ) )
                {
                    ArrayUtilities.RemoveAtTroubleShooter( properties.Properties, i );
                    // After a removal the next item moves into slot i, so i steps back to look at
                    // that slot again; otherwise two matches in a row would leave the second one
                    // in the list.
                    i--;
                }
            }
        }

        /// <summary>
        /// Получает распакованный построитель связей.
        /// </summary>
        private AlarmConditionBinderBuilder RawUnwrap
        {
            get
            {
                // The cast holds because Create always builds the wrapper around an
                // AlarmConditionBinderBuilder.
                return (AlarmConditionBinderBuilder) Unwrap;
            }
        }

        /// <summary>
        /// Получает и задает привязываемое имя <see cref="IDiscreteCondition"/>.
        /// </summary>
        public string AlarmConditionName
        {
            get;
            private set;
        }

        /// <summary>
        /// Получает привязываемый TagDescriptor.
        /// </summary>
        public TagDescriptor TagDescriptor
        {
            get;
            private set;
        }

        /// <summary>
        /// Получает контекст построения связи.
        /// </summary>
        protected object Context
        {
            get;
            private set;
        }
    }
}

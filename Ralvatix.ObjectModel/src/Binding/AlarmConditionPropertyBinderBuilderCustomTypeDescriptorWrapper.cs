using System.Diagnostics.CodeAnalysis;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Logging;

namespace Ralvatix.ObjectModel.Binding
{
    /// <summary>
    /// Реализует построитель связей для <see cref="AlarmConditionPropertyBinder"/>. Изменяет вид
    /// <see cref="AlarmConditionBinderBuilder"/> в редакторе свойств для <see cref="AlarmConditionPropertyBinder"/>,
    /// исключая некоторые свойства.
    /// </summary>
    internal sealed class AlarmConditionPropertyBinderBuilderCustomTypeDescriptorWrapper : AlarmConditionBinderBuilderCustomTypeDescriptorWrapper
    {
        private string m_propertyName;

        private AlarmConditionPropertyBinderBuilderCustomTypeDescriptorWrapper( ObjectBinder binder, TagDescriptor bindTargetTag, string coditionName, 
                                                                                string property, object context, bool isReadOnly )
            : base( CreateBinderBuilder( binder, property ), bindTargetTag, coditionName, context, isReadOnly )
        {
            Constraints.CheckNotNullOrEmpty( property, "property" );
            m_propertyName = property;
        }

        /// <summary>
        /// Создает новый экземпляр класса <see cref="AlarmConditionPropertyBinderBuilderCustomTypeDescriptorWrapper"/>.
        /// </summary>
        /// <param name="binder">Исходная связь.</param>
        /// <param name="bindingTag">Привязываемый тег.</param>
        /// <param name="conditionName">Имя привязываемой <see cref="IAlarmCondition"/>.</param>
        /// <param name="property">Записываемое/считываемое свойство в <see cref="IAlarmCondition"/>.</param>
        /// <param name="context">Контекст построения связи.</param>
        /// <param name="isReadOnly">Признак доступности только для чтения.</param>
        /// <returns></returns>
        public static AlarmConditionPropertyBinderBuilderCustomTypeDescriptorWrapper Create( AlarmConditionPropertyBinder binder, TagDescriptor bindingTag, string conditionName,
                                                                                                 string property, object context, bool isReadOnly )
        {
            var wrapper = new AlarmConditionPropertyBinderBuilderCustomTypeDescriptorWrapper( binder, bindingTag, conditionName, property, context, isReadOnly );
            wrapper.Initialize( wrapper.RawUnwrap );
            return wrapper;
        }

        private static AlarmConditionPropertyBinderBuilder CreateBinderBuilder( ObjectBinder binder, string property )
        {
            Constraints.CheckNotNullOrEmpty( "property", property );

            var builder = new AlarmConditionPropertyBinderBuilder( binder, property );

            return builder;
        }

        /// <summary>
        /// Получает распакованный построитель связей.
        /// </summary>
        private AlarmConditionPropertyBinderBuilder RawUnwrap
        {
            get
            {
                return (AlarmConditionPropertyBinderBuilder) Unwrap;
            }
        }

        /// <summary>
        /// Получает и задает записываемое/считываемое свойство в <see cref="IAlarmCondition"/>.
        /// </summary>
        public string PropertyName
        {
            get
            {
                return m_propertyName;
            }
            set
            {
                Constraints.CheckNotNullOrEmpty( "value", value );
                if( m_propertyName == value )
                    return;
                m_propertyName = value;
            }
        }
    }
}

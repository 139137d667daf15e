using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using Ralvatix.ObjectModel.ConditionManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.Binding
{
    /// <summary>
    /// Реализует <see cref="BoundValue"/> для <see cref="AlarmConditionPropertyLocator"/>.
    /// </summary>
    public sealed class AlarmConditionPropertyBoundValue : AlarmConditionBoundValue
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="AlarmConditionPropertyBoundValue"/>.
        /// </summary>
        /// <param name="binder"><see cref="AlarmConditionPropertyBinder"/>, который создал данный объект.</param>
        /// <param name="tagName">Имя TagDescriptor.</param>
        /// <param name="alarmConditionName">Имя <see cref="IDiscreteCondition"/>.</param>
        /// <param name="propertyName">Имя считываемого/записываемого свойства в <see cref="IDiscreteCondition"/>.</param>
        /// <param name="node">Объект TreeNode, в котором находится привязанный TagDescriptor.</param>
        public AlarmConditionPropertyBoundValue( ObjectBinder binder, string tagName, string alarmConditionName, string propertyName, ITaggedObjectTreeNode node )
            : base( binder, tagName, alarmConditionName, node )
        {
            // An empty property name is rejected because GetValue looks the property up by name
            // through reflection.
            Constraints.CheckNotNullOrEmpty( propertyName, "propertyName" );
            PropertyName = propertyName;
        }

        /// <summary>
        /// Получает имя считываемого / записываемого свойства в <see cref="IDiscreteCondition"/>.
        /// </summary>
        public string PropertyName
        {
            get;
            private set;
        }

        /// <summary>
        /// Задает значение ресурса, взаимодействуя с объектом.
        /// </summary>
        /// <param name="value">Новое значение ресурса.</param>
        /// <exception cref="ProjectSecurityException">Нарушение прав доступа.</exception>
        public override void SetValue( AttributeValue value )
        {
            // Only "Enabled" can be written; a write to any other property is silently ignored.
            if( PropertyName != "Enabled" )
                return;

            try
            {
                // The condition is read, changed and written back with SetCondition; changing the
                // object returned by GetCondition alone is not relied on to take effect.
                ITaggedObjectConditionsAccess alarmAccess = Node.ConditionsAccess;

                IAlarmCondition alarm = alarmAccess.GetCondition( TagName, AlarmConditionName );
                alarm.Enabled = value.AsBoolean;

                alarmAccess.SetCondition( TagName, alarm );
            }
            catch( ProjectSecurityException ex )
            {
                // A failed permission check is only traced at Information level, and the write is
                // dropped without an error reaching the caller.
                ObjectModelLog.Trace.TraceData( TraceEventType.Information, 0, ex );
            }
        }

        /// <summary>
        /// Возвращает значение ресурса, взаимодействуя с объектом.
        /// </summary>
        /// <returns>Значение ресурса.</returns>
        /// <exception cref="ProjectSecurityException">Нарушение прав доступа.</exception>
        public override AttributeValue GetValue()
        {
            ITaggedObjectConditionsAccess alarmAccess = Node.ConditionsAccess;

            IAlarmCondition conditionCopy = null;
            try
            {
                // A denied read is traced, and the method then returns an empty AttributeValue
                // instead of throwing.
                conditionCopy = alarmAccess.GetCondition( TagName, AlarmConditionName );
            }
            catch( ProjectSecurityException ex )
            {
                ObjectModelLog.Trace.TraceData( TraceEventType.Information, 0, ex );
            }
            if( conditionCopy == null )
                return new AttributeValue();

            // Берем у копии условия сигнализации, так как оригинал может быть взят в работу,
            // что может привести к проблемам с PropertyHelper. Причину пока не УТОЧНИЛ.
            PropertyInfo propertyInfo = conditionCopy.GetType().GetProperty( PropertyName );
            // A name that is not a public property of the condition's runtime type gives an empty
            // value, not an exception.
            if( propertyInfo == null )
                return new AttributeValue();

            // Специфичные свойства ActiveSubCondition и ActiveSubCondSeverity и прочие выборочные,когда требуется возвращать не одно значение, а несколько.
            if( PropertyName == "ActiveSubCondition" )
            {
                // When no sub-condition is active, the result is an empty name.
                var subCondition = conditionCopy.ActiveSubCondition;
                return new AttributeValue( subCondition != null ? subCondition.Name : string.Empty );
            }
            if( PropertyName == "ActiveSubCondSeverity" )
            {
                var subCondition = conditionCopy.ActiveSubCondition;
                // When no sub-condition is active, the severity is -1, so it cannot be mistaken
                // for a real severity.
                return new AttributeValue( subCondition != null ? subCondition.Severity : -1 );
            }

            // Every other property is read by reflection, boxed, and wrapped as it is.
            return new AttributeValue( propertyInfo.GetValue( conditionCopy, null ) );
        }

        /// <summary>
        /// Вызывается, когда изменяется состояние условия сигнализации, отслеживаемого данной <see cref="BoundValue"/>.
        /// </summary>
        /// <param name="sender">Источник события.</param>
        /// <param name="tag">Причастный тег.</param>
        /// <param name="condition">Имя причастного условия.</param>
        /// <param name="changeMask">Маска изменений.</param>
        public override void OnConditionStateChanged( ITaggedObjectConditionsAccess sender, string tag, string condition, ChangeMask changeMask )
        {
            // Events for other tags or conditions of the same node are ignored.
            if( IsValidTagAndCondition( tag, condition ) == false )
                return;

            // Для LastChangingTime уведомление отправляется всегда, так как маска изменений
            // не всегда отражает изменение этого свойства.
            if( PropertyChangeMaskHelper.IsPropertyChanged( changeMask, PropertyName ) || "LastChangingTime".Equals( PropertyName ) )
                base.OnValueChanged( sender );
        }
    }
}

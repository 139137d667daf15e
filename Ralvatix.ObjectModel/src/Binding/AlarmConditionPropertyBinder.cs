using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Ralvatix.ObjectModel.ConditionManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.Utilities;
using System.Diagnostics;

namespace Ralvatix.ObjectModel.Binding
{
    /// <summary>
    /// Связка для <see cref="IAlarmCondition"/> указанного TagDescriptor.
    /// </summary>
    [Serializable]
    public sealed class AlarmConditionPropertyBinder : AlarmConditionBinder
    {
        /// <summary>
        /// This field is internal so that AlarmConditionPropertyBinderBuilder.Setup can overwrite
        /// it on a binder that already exists.
        /// </summary>
        internal string m_property;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="AlarmConditionPropertyBinder"/>.
        /// </summary>
        /// <param name="locator">Стратегия получения значения из объекта в проекте.</param>
        /// <param name="exchangeStrategy">Стратегия обмена значениями между связью и объектом в проекте.</param>
        /// <param name="property">Имя записываемого/считываемого свойства в <see cref="IAlarmCondition"/>.</param>
        public AlarmConditionPropertyBinder( Locator locator, ExchangeStrategy exchangeStrategy, string property )
            : base(locator, exchangeStrategy)
        {
            m_property = property;
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="AlarmConditionPropertyBinder"/>.
        /// </summary>
        /// <param name="info">Данные для десериализации, получатель которых будет связан с десериализуемым экземпляром.</param>
        /// <param name="context">Контекст десериализации.</param>
        private AlarmConditionPropertyBinder( SerializationInfo info, StreamingContext context )
            : base(info, context)
        {
            // The key "Property" must match the one written in GetObjectData.
            m_property = info.GetString( "Property" );
        }

        /// <summary>
        /// Пытается загрузить связь из десериализатора.
        /// </summary>
        /// <param name="deserializer">Десериализатор.</param>
        /// <returns>Объект, описывающий загруженную связь.</returns>
        public static object Load( ICustomDeserializer deserializer )
        {
            return new AlarmConditionPropertyBinder( deserializer );
        }

        /// <summary>
        /// The field order must mirror Serialize: the base data first, then a version number, then
        /// the property name.
        /// </summary>
        internal AlarmConditionPropertyBinder( ICustomDeserializer deserializer )
            : base( deserializer )
        {
            Constraints.CheckNotNull( deserializer, "deserializer" );

            // The version number is read and not checked, so any value is accepted and the
            // property name is then read as a string.
            deserializer.ReadInt32();
            m_property = deserializer.ReadString();
        }

        /// <summary>
        /// При переопределенни в производных классах выполняет присоединение связи к объекту, используя сервис <see cref="BindManager"/>.
        /// </summary>
        /// <param name="context">Контекст, в котором связь присоединяется к объекту. Не должен быть <see langword="null">null</see>.</param>
        /// <returns>
        /// Экземпляр класса, производного от <see cref="BoundValue"/>. Позволяет получать информацию об источнике,
        /// по которому работает связь.
        /// </returns>
        /// <exception cref="InvalidOperationException">Свойство <see cref="ObjectBinder.Locator"/> не установлено.</exception>
        /// <exception cref="ProjectSecurityException">Нарушение прав доступа.</exception>
        public override BoundValue ConnectToBindManager( object context )
        {
            // Получение контекста.
            IServiceProvider serviceProvider = (IServiceProvider)Locator.AdjustContext( context );

            // With no context the link is not made and null is returned; the warning is only built
            // when the trace switch allows it.
            if( serviceProvider == null )
            {
                if( ObjectModelLog.Trace.Switch.ShouldTrace( TraceEventType.Warning ) )
                    ObjectModelLog.Trace.TraceData( TraceEventType.Warning, 0,
                        StringUtilities.Format( "Не удалось получить контекст у локатора \"{0}\"", Locator.SavedHintPath ) );
                return null;
            }

            // Registration goes through the service found in the context, so a context that does
            // not offer IAlarmConditionPropertyBindService cannot host this binder.
            IAlarmConditionPropertyBindService bindManager = (IAlarmConditionPropertyBindService) serviceProvider.GetService( typeof(IAlarmConditionPropertyBindService) );

            if( bindManager == null )
            {
                if( ObjectModelLog.Trace.Switch.ShouldTrace( TraceEventType.Warning ) )
                    ObjectModelLog.Trace.TraceData( TraceEventType.Warning, 0,
                        StringUtilities.Format( "Не удалось получить интерфейс IAlarmConditionPropertyBindService у контекста локатора \"{0}\"", Locator.SavedHintPath ) );
                return null;
            }

            // The property name is passed to the service, so one tag condition can back several
            // binders, each reading a different property.
            return bindManager.RegisterBinder( this, context, m_property );
        }

        /// <summary>
        /// При переопределении в производном классе выполняет отсоединение связи от объекта, используя сервис <see cref="BindManager"/>.
        /// </summary>
        /// <param name="context">Контекст, в котором связь отсоединяется от объекта. Не должен быть <see langword="null">null</see>.</param>
        public override void DisconnectFromBindManager( object context )
        {
            // Получение контекста.
            IServiceProvider serviceProvider = (IServiceProvider)Locator.AdjustContext( context );

            // This looks up the context and service in the same way as ConnectToBindManager; if
            // either is missing, nothing is unregistered and only a warning is traced.
            if( serviceProvider == null )
            {
                if( ObjectModelLog.Trace.Switch.ShouldTrace( TraceEventType.Warning ) )
                    ObjectModelLog.Trace.TraceData( TraceEventType.Warning, 0,
                        StringUtilities.Format( "Не удалось получить контекст у локатора \"{0}\"", Locator.SavedHintPath ) );
                return;
            }

            IAlarmConditionPropertyBindService bindManager = (IAlarmConditionPropertyBindService) serviceProvider.GetService( typeof(IAlarmConditionPropertyBindService) );

            if( bindManager == null )
            {
                if( ObjectModelLog.Trace.Switch.ShouldTrace( TraceEventType.Warning ) )
                    ObjectModelLog.Trace.TraceData( TraceEventType.Warning, 0,
                        StringUtilities.Format( "Не удалось получить интерфейс IAlarmConditionPropertyBindService у контекста локатора \"{0}\"", Locator.SavedHintPath ) );
                return;
            }

            // Only the binder is passed; the service finds its registration by this instance.
            bindManager.UnregisterBinder( this );
        }

        /// <summary>
        /// Заполняет объект <see cref="SerializationInfo"/> данными, необходимыми для сериализации целевого объекта.
        /// </summary>
        /// <param name="info">Данные для сериализации.</param>
        /// <param name="context">Описание источника и назначения связанного потока сериализации.</param>
        [SecurityPermission( SecurityAction.Demand, SerializationFormatter = true )]
        public override void GetObjectData( SerializationInfo info, StreamingContext context )
        {
            base.GetObjectData( info, context );

            // This key is read back by the deserialization constructor.
            info.AddValue( "Property", m_property );
        }

        /// <summary>
        /// Сериализует объект, используя предоставленный сериализатор.
        /// </summary>
        /// <param name="serializer">Сериализатор.</param>
        public override void Serialize( ICustomSerializer serializer )
        {
            Constraints.CheckNotNull( serializer, "serializer" );

            base.Serialize( serializer );

            // Version 1 is written before the name; the loader reads this number first.
            serializer.Write( 1 );
            serializer.Write( m_property );
        }
    }
}

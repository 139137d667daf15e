using System;
using System.Globalization;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Ralvatix.ObjectModel.ConditionManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Utilities;
using System.Security;
using Ralvatix.Tools.Alarms;

namespace Ralvatix.ObjectModel.Binding
{
    /// <summary>
    /// Связывает с дискретным условием сработывания тега.
    /// </summary>
    [Serializable]
    public sealed class AlarmConditionPropertyLocator : AlarmConditionLocator
    {
        /// <summary>
        /// The property name is part of equality, the hash code and both serialization formats.
        /// </summary>
        private readonly string m_propertyName;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="AlarmConditionPropertyLocator"/>.
        /// </summary>
        /// <param name="tagDescriptorToLocate">Адресуемый <see cref="ITagDescriptor"/> в <see cref="TagDescriptor"/>.</param>
        /// <param name="conditionName">Имя адресуемого условия (уставки).</param>
        /// <param name="propertyName">Имя адресуемого свойства.</param>
        /// <param name="context">Контекст, в котором происходит поиск тега.</param>
        /// <param name="pathType">Тип пути.</param>
        private AlarmConditionPropertyLocator( TagDescriptor tagDescriptorToLocate, string conditionName, string propertyName, object context, PathType pathType )
            : base(tagDescriptorToLocate, conditionName, context, pathType)
        {
            // The name is required; CheckValid and GetObjectType look it up by reflection.
            Constraints.CheckNotNullOrEmpty( propertyName, "propertyName" );
            m_propertyName = propertyName;
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="AlarmConditionPropertyLocator"/>.
        /// </summary>
        /// <param name="info">Информация, необходимая для сериализации целевого объекта.</param>
        /// <param name="context">Описание источника и назначения конкретного потока сериализации.</param>
        private AlarmConditionPropertyLocator( SerializationInfo info, StreamingContext context )
            : base(info, context)
        {
            // The key "PropertyName" must match the one written in GetObjectData.
            m_propertyName = info.GetString( "PropertyName" );
        }

        /// <summary>
        /// Пытается загрузить адрес из десериализатора.
        /// </summary>
        /// <param name="deserializer">Десериализатор.</param>
        /// <returns>Объект, описывающий загружаемый адрес.</returns>
        public static object Load( ICustomDeserializer deserializer )
        {
            return new AlarmConditionPropertyLocator( deserializer );
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="AlarmConditionPropertyLocator"/>.
        /// </summary>
        /// <param name="deserializer">Десериализатор.</param>
        private AlarmConditionPropertyLocator( ICustomDeserializer deserializer )
            : base( deserializer )
        {
            // Only version 1 can be read; any other version throws with the unknown version number
            // in the message.
            int version = deserializer.ReadInt32();
            if( version == 1 )
            {
                m_propertyName = deserializer.ReadString();
                return;
            }
            throw new NotImplementedException( string.Format( CultureInfo.CurrentUICulture, Strings.UnknownSerializeVersion, version ) );
        }

        /// <summary>
        /// Загружает адресатор.
        /// </summary>
        /// <param name="tagDescriptorToLocate">Адресуемый <see cref="ITagDescriptor"/> в <see cref="TagDescriptor"/>.</param>
        /// <param name="conditionName">Имя адресуемого условия (уставки).</param>
        /// <param name="propertyName">Имя адресуемого свойства.</param>
        /// <param name="context">Контекст, в котором происходит поиск тега.</param>
        /// <param name="pathType">Тип пути.</param>
        /// <returns>Экземпляр <see cref="AlarmConditionPropertyLocator"/>.</returns>
        public static AlarmConditionPropertyLocator Load( TagDescriptor tagDescriptorToLocate, string conditionName, string propertyName,
                                                          object context, PathType pathType )
        {
            var locator = new AlarmConditionPropertyLocator( tagDescriptorToLocate, conditionName, propertyName, context, pathType );
            // Initialize runs after construction with the same tag, context and path type, so the
            // locator is fully set up when it is returned.
            locator.Initialize( tagDescriptorToLocate, context, pathType );
            return locator;
        }

        /// <summary>
        /// Загружает адресатор.
        /// </summary>
        /// <param name="tagDescriptorToLocate">Адресуемый <see cref="ITagDescriptor"/> в <see cref="TagDescriptor"/>.</param>
        /// <param name="conditionName">Имя адресуемого условия (уставки).</param>
        /// <param name="propertyName">Имя адресуемого свойства.</param>
        /// <returns>Экземпляр <see cref="AlarmConditionPropertyLocator"/>.</returns>
        public static AlarmConditionPropertyLocator Load( TagDescriptor tagDescriptorToLocate, string conditionName, string propertyName )
        {
            // With no context, the locator is built as Relative.
            var locator = new AlarmConditionPropertyLocator( tagDescriptorToLocate, conditionName, propertyName, null, PathType.Relative );
            locator.Initialize( tagDescriptorToLocate, null, PathType.Relative );
            return locator;
        }

        /// <summary>
        /// Получает адресуемое свойство.
        /// </summary>
        public string PropertyName
        {
            get
            {
                return m_propertyName;
            }
        }

        /// <summary>
        /// Определяет валиден ли данный адресатор для соответствующего контекста.
        /// </summary>
        /// <param name="context">Контекст.</param>
        /// <returns><c>True</c> - если адресатор валидный.</returns>
        public override bool CheckValid( object context )
        {
            var tagDescriptor = (TagDescriptor) Find( context );
            // All of these must hold: the tag resolves, it has a condition type with this name,
            // IAlarmCondition has the property, and the tag's type locator is itself valid.
            if( tagDescriptor != null && tagDescriptor.AlarmConditionTypes[AlarmConditionName] != null &&
                typeof(IAlarmCondition).GetProperty( m_propertyName ) != null &&
                tagDescriptor.TagDescriptorTypeLocator != null && tagDescriptor.TagDescriptorTypeLocator.CheckValid( null ) )
            {
                return true;
            }

            return false;
        }

        // ISerializable Members

        /// <summary>
        /// Заполняет объект <see cref="SerializationInfo"/> данными, необходимыми для сериализации целевого объекта.
        /// </summary>
        /// <param name="info">Данные для сериализации.</param>
        /// <param name="context">Описание источника и назначения связанного потока сериализации.</param>
        [SecurityPermission( SecurityAction.Demand, SerializationFormatter = true )]
        public override void GetObjectData( SerializationInfo info, StreamingContext context )
        {
            base.GetObjectData( info, context );

            info.AddValue( "PropertyName", m_propertyName );
        }

        // ICustomSerializable members

        /// <summary>
        /// Сериализует объект, используя предоставленный сериализатор.
        /// </summary>
        /// <param name="serializer">Сериализатор.</param>
        public override void Serialize( ICustomSerializer serializer )
        {
            base.Serialize( serializer );

            // The version is written here and checked on load: 1 is the only value the loader
            // accepts.
            serializer.Write( 1 );
            serializer.Write( m_propertyName );
        }

        // object Members
        /// <summary>
        /// Определяет, является ли указанный объект таким же, как текущий объект.
        /// </summary>
        /// <param name="obj">Объект, сравниваемый с данным экземпляром.</param>
        /// <returns>
        /// <see langword="true"/> если указанный объект равен текущему объекту; в противоположном случае — <see langword="false"/>.
        /// </returns>
        public override bool Equals( object obj )
        {
            // The property name is only compared after the base equality has passed, so the cast
            // below relies on base.Equals having confirmed the type.
            if( base.Equals( obj ) == false )
                return false;

            var other = (AlarmConditionPropertyLocator) obj;
            return m_propertyName.Equals( other.m_propertyName );
        }

        /// <summary>
        /// Функция хэширования.
        /// </summary>
        /// <returns>Хэш-код для текущего объекта <see cref="Object"/>.</returns>
        public override int GetHashCode()
        {
            // XOR with the name's hash keeps locators that differ only by property from sharing a
            // hash code.
            return base.GetHashCode() ^ m_propertyName.GetHashCode();
        }

        // Locator Members
        /// <summary>
        /// Получает тип, который возвращается <see cref="ObjectLocator.Find(object)"/>.
        /// </summary>
        /// <returns>Тип, описывающий результат выполнения <see cref="ObjectLocator.Find(object)"/>.</returns>
        public override Type GetObjectType( object context )
        {
            // The property is looked up on AlarmCondition; for a name with no such property,
            // GetProperty returns null and reading PropertyType throws.
            PropertyInfo property = typeof(AlarmCondition).GetProperty( m_propertyName );
            return property.PropertyType;
        }

        #region LocatorBase Members

        /// <summary>
        /// Когда переопределен в дочернем классе, возвращает адресатор, соответствующий типу <see cref="PathType.Absolute"/> относительно переданного в этот же метод объекта.
        /// </summary>
        /// <param name="locatedEntity">Объект, для которого необходимо получить адресатор, <see cref="PathType.Absolute"/>-типа.</param>
        /// <param name="context">Контекст, в котором возвращаемый адресатор будет искать объект. Не должен быть <see langword="null"/>.</param>
        /// <returns>Адресатор, соответствующий <see cref="PathType.Absolute"/> -типу.</returns>
        protected override Locator ConvertToAbsoluteImpl( object locatedEntity, object context )
        {
            // The property name is passed here, so the call goes to the five-argument Load
            // defined in this class.
            return Load( (TagDescriptor) locatedEntity, AlarmConditionName, m_propertyName, context, PathType.Absolute );
        }

        /// <summary>
        /// Когда переопределен в дочернем классе, возвращает адресатор, соответствующий типу <see cref="PathType.Relative"/> относительно переданного в этот же метод объекта.
        /// </summary>
        /// <param name="locatedEntity">Объект, для которого необходимо получить адресатор, <see cref="PathType.Relative"/>-типа.</param>
        /// <param name="context">Контекст, в котором возвращаемый адресатор будет искать объект задаваемый переданным аргументом. Не должен быть <see langword="null"/>.</param>
        /// <returns>Адресатор, соответствующий <see cref="PathType.Relative"/> -типу.</returns>
        protected override Locator ConvertToRelativeImpl( object locatedEntity, object context )
        {
            return Load( (TagDescriptor) locatedEntity, AlarmConditionName, m_propertyName, context, PathType.Relative );
        }

        /// <summary>
        /// Возвращает строку пути описывающую достижения целовой сущьности в заданном контексте.
        /// </summary>
        /// <param name="locatedEntity">Сущьность для которой необходимо получить строку пути.</param>
        /// <param name="context">Контекст расположения сущьности.</param>
        /// <returns>Строка пути содержащая путь к заданой сущьности.</returns>
        public override string GetHintPathFromItem( object locatedEntity, object context )
        {
            var tagDescriptor = (TagDescriptor) locatedEntity;

            return GetHintPathFromItem( tagDescriptor, context, AlarmConditionName, m_propertyName );
        }

        /// <summary>
        /// Получить строку пути к аттрибуту.
        /// </summary>
        /// <param name="tagDescriptor">Ресурс.</param>
        /// <param name="context">Контекст.</param>
        /// <param name="alarmConditionName">Имя условия в <c>TagDescriptor</c>.</param>
        /// <param name="propertyName">Имя свойства <c>AlarmCondition</c>.</param>
        /// <returns>Строка пути.</returns>
        public static string GetHintPathFromItem( TagDescriptor tagDescriptor, object context, string alarmConditionName, string propertyName )
        {
            Constraints.CheckNotNull( tagDescriptor, "tagDescriptor" );
            Constraints.CheckNotNullOrEmpty( alarmConditionName, "alarmConditionName" );
            Constraints.CheckNotNullOrEmpty( propertyName, "propertyName" );
            // Without a context the path is only "[Tag.Condition.Property]", using the raw
            // property name.
            if( context == null )
            {
                return string.Format( CultureInfo.InvariantCulture,
                    "[{0}.{1}.{2}]", tagDescriptor.Name, alarmConditionName, propertyName );
            }
            // With a context the path is prefixed with the project item and the full name of the
            // tag owner's owner node, and the display name is used for the property. Example: item
            // "P", node "Area", tag "T1", condition "Hi", Enabled gives "P.Area[T1.Hi.<display
            // name>]".
            return string.Format( CultureInfo.InvariantCulture,
                "{0}{1}{2}[{3}.{4}.{5}]",
                tagDescriptor.ProjectItem.Name, '.', ( (ObjectTreeNode) tagDescriptor.Owner.Owner).FullName, tagDescriptor.Name, alarmConditionName, GetDisplayName( propertyName ) );
        }

        private static string GetDisplayName( string name )
        {
            PropertyInfo property = typeof(AlarmCondition).GetProperty( name );
            if( property != null )
            {
                string displayName = property.Name;
                // The first LDisplayNameAttribute, if there is one, replaces the raw name;
                // otherwise the property's own name is kept.
                object[] attributes = property.GetCustomAttributes( typeof(LDisplayNameAttribute), false );
                if( attributes.Length > 0 )
                {
                    displayName = ( (LDisplayNameAttribute) attributes[0] ).DisplayName;
                }
                return displayName;
            }
            // An unknown name is returned unchanged, so building the path never fails on it.
            return name;
        }
        #endregion
    }
}

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text.RegularExpressions;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.Trees;

namespace Ralvatix.ObjectModel.Binding
{
    /// <summary>
    /// Связывает с набором <see cref="AlarmConditionLocator"/>, выделяемым с учетом критерия <see cref="IAlarmCriterion"/>.
    /// </summary>
    [Serializable]
    public abstract class CombinedConditionLocator : Locator
    {
        private readonly Locator m_ownerLocator;
        /// <summary>
        /// This static map is shared by all instances and filled through Register; Dictionary.Add
        /// throws on a type that is already registered.
        /// </summary>
        private static readonly IDictionary<Type, CreateLocatorAction> s_locatorMap = new Dictionary<Type, CreateLocatorAction>();

        #region Инициализация

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="CombinedConditionLocator"/>.
        /// </summary>
        /// <param name="ownerLocator">Адресатор источника.</param>
        /// <param name="pathType">Тип пути.</param>
		protected CombinedConditionLocator( Locator ownerLocator, PathType pathType )
            : base(pathType)
		{
            // The owner locator must not be null: equality, hashing, path and script name all use
            // it without checking.
            Constraints.CheckNotNull( ownerLocator, "ownerLocator" );

            m_ownerLocator = ownerLocator;
        }

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="CombinedConditionLocator"/>.
		/// </summary>
		/// <param name="info">Данные для сериализации.</param>
		/// <param name="context">Описание источника и назначения конкретного потока сериализации.</param>
		protected CombinedConditionLocator( SerializationInfo info, StreamingContext context )
            : base(info, context)
		{
            m_ownerLocator = (Locator) info.GetValue( "OwnerLocator", typeof(Locator) );
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="CombinedConditionLocator"/> c помощью <see cref="ICustomDeserializer"/>.
        /// </summary>
        /// <param name="deserializer">Экземпляр <see cref="ICustomDeserializer"/> который необходимо использовать для десериализации.</param>
        protected CombinedConditionLocator( ICustomDeserializer deserializer )
            : base( deserializer )
        {
            // Only version 1 is accepted here; unlike the property locator, NotSupportedException
            // is thrown.
            int version = deserializer.ReadInt32();
            if( version == 1 )
            {
                m_ownerLocator = deserializer.ReadRegisteregObject<Locator>();
            }
            else
            {
                throw new NotSupportedException( string.Format( CultureInfo.CurrentUICulture, Strings.UnknownSerializeVersion, version ) );
            }
        }
        #endregion

        #region ISerializable members

        /// <summary>
        /// Заполняет объект <see cref="SerializationInfo"/> данными, необходимыми для сериализации целевого объекта.
        /// </summary>
        /// <param name="info">Данные для сериализации.</param>
        /// <param name="context">Описание источника и назначения связанного потока сериализации.</param>
		public override void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			base.GetObjectData( info, context );
            info.AddValue( "OwnerLocator", m_ownerLocator );
        }
		#endregion

        #region ICustomSerializable members

        /// <summary>
        /// Сериализует объект, используя предоставленный сериализатор.
        /// </summary>
        /// <param name="serializer">Сериализатор.</param>
        public override void Serialize( ICustomSerializer serializer )
        {
            base.Serialize( serializer );
            serializer.Write( 1 );
            serializer.Write( m_ownerLocator );
        }
        #endregion

        #region Свойства

        /// <summary>
        /// Получает адресатор источника.
        /// </summary>
        public Locator OwnerLocator
        {
            get
            {
                return m_ownerLocator;
            }
        }
        #endregion

        #region Public
        /// <summary>
		/// Получает тип контекста, обрабатываемый данным адресатором.
		/// </summary>
		/// <value>Тип контекста.</value>
		/// <exception cref="NotSupportedException">Адресатор не поддерживает контексты.</exception>
		public override Type ValidContextType
		{
			get
			{
				return typeof(ObjectTreeNode);
			}
		}

        /// <summary>
        /// Возвращает адресаторы условий, входящих в набор.
        /// </summary>
        /// <param name="context">Контекст.</param>
        /// <param name="requestor">Запрашивающий объект.</param>
        /// <returns>Список адресаторов условий.</returns>
        public abstract IList<AlarmConditionLocator> GetConditionLocators( object context, object requestor );
        #endregion

        #region Методы экземпляра

        /// <summary>
        /// Когда переопределен в <see cref="Locator"/>-дочернем классе, необходимо реализовать возврат подходящего адресатора в методе <see cref="Find"/>. 
        /// </summary>
        /// <param name="context">Контекст, в котором адресатор должен искать объект.</param>
        /// <returns>Адресатор, соответствующий типу <see cref="PathType.Absolute"/> по отношению к объекту, возвращаемому методом <see cref="FindRelative"/>.</returns>
        protected override object FindAbsolute( object context )
        {
            // Absolute and relative lookups give the same result, the owner locator itself, not an
            // object found through it.
            return FindRelative( context );
        }

        /// <summary>
        /// Когда переопределен в дочернем классе, необходимо реализовать возврат подходящего начального объекта в методе <see cref="Find"/>. 
        /// </summary>
        /// <param name="context">Контекст, в котором адресатор должен искать объект. Не должен быть <see langword="null"/>.</param>
        /// <returns>Начальный объект, соответствующий типу <see cref="PathType.Absolute"/>.</returns>
        protected override object FindRelative( object context )
        {
            // Find returns the owner locator, not the node it points to; CheckValid and
            // GetHintPathFromItem cast the result to Locator.
            return m_ownerLocator;
        }

        /// <summary>
        /// Определяет, является ли указанный объект таким же, как текущий объект.
        /// </summary>
        /// <param name="obj">Объект, сравниваемый с данным экземпляром.</param>
        /// <returns>
        /// <see langword="true"/> если указанный объект равен текущему объекту; в противоположном случае — <see langword="false"/>.
        /// </returns>
		public override bool Equals( object obj )
        {
            if( base.Equals( obj ) == false )
                return false;

            var other = (CombinedConditionLocator) obj;
            // Two combined locators are equal only when the base check passes and their owner
            // locators are equal.
            return m_ownerLocator.Equals( other.m_ownerLocator );
        }

        /// <summary>
        ///  Обеспечивает хэш-функцию.
        /// </summary>
        /// <returns>Хэш-код для текущего объекта <see cref="CombinedConditionLocator"/>.</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode() ^ m_ownerLocator.GetHashCode();
        }

        /// <summary>
        /// Проверяет доступность локатора в заданном контексте.
        /// </summary>
        /// <param name="context">Контекст.</param>
        /// <returns>Если <lang word="true"/> - локатор доступен.</returns>
        public override bool CheckValid( object context )
        {
            var ownerLocator = (Locator) Find( context );
            // This is valid when the owner locator is present and is itself valid in the same
            // context.
            if( ownerLocator != null && ownerLocator.CheckValid( context ) )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Возвращает строку пути описывающую достижения текущего адресатора.
        /// </summary>
        /// <param name="locatedEntity">Объект относительно которого выстраивается строка пути.</param>
        /// <param name="context">Контекст в котором располагается данный адресатор.</param>
        /// <returns>Строка пути описывающая положение текущего адресатора.</returns>
        public override string GetHintPathFromItem( object locatedEntity, object context )
        {
            var locator = (Locator) locatedEntity;

            // The path is the owner's path with the combined-condition suffix appended.
            return string.Format( CultureInfo.InvariantCulture, "{0}.{1}", locator.GetHintPath( context ), Strings.CombinedCondition );
        }

        /// <summary>
        /// Вернуть полное имя объекта (свойства) для подстановки в код скрипта.
        /// </summary>
        /// <param name="context">Контекст</param>
        /// <returns></returns>
        public override string GetNameForScript( object context )
        {
            string tagDescriptor = OwnerLocator.GetNameForScript( context );

            string res = String.Format("{0}_{1}", tagDescriptor, Strings.CombinedCondition);
            // Each run of whitespace becomes one underscore, so the result forms a single script
            // identifier. Example: "Tank 1_Combined  condition" becomes
            // "Tank_1_Combined_condition".
            Regex regEx = new Regex("\\s+");
            string replacement = regEx.Replace(res, "_");

            return replacement;
        }

        /// <summary>
        /// Получить не полное имя объекта (свойства).
        /// </summary>
        /// <param name="context">Контекст</param>
        /// <returns></returns>
        public override string GetName( object context )
        {
            return Strings.CombinedCondition;
        }

        /// <summary>
        /// Возвращает обозначение владельца
        /// </summary>
        /// <param name="context">Контекст</param>
        /// <returns></returns>
        public virtual string GetOwnerId(object context)
        {
            // If the owner does not resolve to an INamed, the result is null.
            INamed locatedEntity = this.OwnerLocator.Find(context) as INamed;

            if (locatedEntity == null)
                return null;

            return locatedEntity.FullName;
        }

        #endregion Методы экземпляра

        #region Методы класса

        #region Регистрация адресаторов

        /// <summary>
        /// Регистрирует делегат создания <see cref="CombinedConditionLocator"/> для <see cref="ObjectTreeNode"/>-ов определенного типа.
        /// </summary>
        /// <param name="type">Тип представляемого <see cref="ObjectTreeNode"/>.</param>
        /// <param name="createAction">Делегат создания адресатора-преобразователя к <see cref="CombinedConditionLocator"/> .</param>
        public static void Register(Type type, CreateLocatorAction createAction)
        {
            // Registration is not synchronised; a second registration for the same type throws.
            s_locatorMap.Add(type, createAction);
        }

        /// <summary>
        /// Возвращает типы <see cref="ObjectTreeNode"/>, для которых были зарегистрироаны их представления.
        /// </summary>
        /// <returns>Массив типов <c>TaggedObjectTree</c>, для которых были зарегистрированы их представления.</returns>
        public static Type[] GetRegisterTypes()
        {
            var types = new Type[s_locatorMap.Count];
            s_locatorMap.Keys.CopyTo( types, 0 );
            return types;
        }

        /// <summary>
        /// Создает <see cref="Locator"/> для <see cref="AlarmConditionLocator"/> в соответствии с указанным адресатором.
        /// </summary>
        /// <param name="type">Тип представляемого <see cref="ObjectTreeNode"/>.</param>
        /// <param name="locator">Описатель, при помощи которого получается <see cref="ObjectTreeNode"/>.</param>
        /// <param name="pathType">Тип пути.</param>
        /// <returns>Созданный адресатор.</returns>
        public static CombinedConditionLocator Create( Type type, Locator locator, PathType pathType )
        {
            CreateLocatorAction createAction;
            // An exact type match is tried first; otherwise the first registered base type or
            // interface that accepts this type is used. With several matches, the choice depends
            // on dictionary order.
            if( !s_locatorMap.TryGetValue( type, out createAction ) )
            {
                Type key = new List<Type>( s_locatorMap.Keys ).Find( item => item.IsAssignableFrom( type ) );
                if( key != null )
                {
                    createAction = s_locatorMap[key];
                }
            }
            // For an unregistered type the result is null; the caller must handle that.
            return createAction == null ? null : createAction( locator, pathType );
        }
        #endregion

        #endregion Методы класса

    }
}

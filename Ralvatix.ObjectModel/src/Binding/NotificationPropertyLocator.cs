using System;
using System.Text;
using Ralvatix.Tools.Binding;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.NotificationManaging;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Utilities;
using System.Globalization;
using System.Reflection;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;

namespace Ralvatix.ObjectModel.Binding
{
    /// <summary>
    /// Структура информации для местоположения свойства нотификации на дереве любого объекта.
    /// </summary>
    /// <remarks>
    /// Эта структура описывает нотификацию и имя свойства, которое должно быть определено у нотификации.
    /// </remarks>
    [Serializable]
    public sealed class NotificationPropertyLocator : NotificationLocator
    {
        #region Constructors & Destructor

        /// <summary>
        /// Version written by Serialize when a notification type is known; streams without a type
        /// are tagged 1, and the reading constructor accepts both.
        /// </summary>
        private const int Version = 2;

        private readonly string m_propertyName;
        private readonly Type m_notificationType;

        /// <summary>
        /// Конструктор для создания локатора из существующей нотификации.
        /// </summary>
        /// <param name="notifocationToLocate">Состояние, которое необходимо локализовать.</param>
        /// <param name="propertyName">Имя свойства нотификации.</param>
        /// <param name="context">Контекст сериализации.</param>
        /// <param name="pathType">Тип пути.</param>
        private NotificationPropertyLocator(INotification notifocationToLocate, string propertyName, object context, PathType pathType)
            : base(notifocationToLocate, context, pathType)
        {
            Constraints.CheckNotNullOrEmpty(propertyName, "propertyName");

            m_propertyName = propertyName;
            // The runtime type is kept so GetObjectType can resolve the property type through
            // reflection without finding the notification again.
            m_notificationType = notifocationToLocate.GetType();
        }

        /// <summary>
        /// Конструктор для десериализации.
        /// </summary>
        /// <param name="info"> Информационный объект, к которому необходимо применить сериализацию.</param>
        /// <param name="context">Контекст сериализации.</param>
        private NotificationPropertyLocator(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            m_propertyName = info.GetString("PropertyName");
            m_notificationType = (Type)info.GetValue("NotificationType", typeof (Type));
        }

        /// <summary>
        /// Поставщик функциональности конструктора значения NotificationPropertyLocator
        /// при CustomSerializationDeserializer.
        /// </summary>
        /// <param name="deserializer"> Десериализатор. </param>
        /// <returns> Восстановленный объект NotificationPropertyLocator. </returns>
        public static object Load(ICustomDeserializer deserializer)
        {
            return new NotificationPropertyLocator(deserializer);
        }

        /// <summary>
        /// Конструктор для CustomSerializationDeserializer.
        /// </summary>
        /// <param name="deserializer"> Десериализатор. </param>
        private NotificationPropertyLocator(ICustomDeserializer deserializer) : base(deserializer)
        {
            // The layout is version first, then the property name, then the type only from version
            // 2 on, so version 1 streams leave NotificationType null.
            int version = deserializer.ReadInt32();
            Constraints.CheckVersion(version, Version);
            m_propertyName = deserializer.ReadString();
            if (version >= 2) m_notificationType = deserializer.ReadType();
        }

        /// <summary>
        /// Метод обеспечивает начальное заполнение локатора нотификации.
        /// </summary>
        /// <param name="notificationToLocate">Нотификация для локализации.</param>
        /// <param name="propertyName">Имя свойства нотификации.</param>
        /// <param name="context">Контекст. Например, может быть нужен AttributeBinder для обращения к таблицам свойств других объектов.</param>
        /// <param name="pathType">Тип пути.</param>
        /// <returns>Вновь созданный объект NotificationPropertyLocator.</returns>
        /// <exception cref="ArgumentNullException">Входные параметры не могут быть <see langword="null"/>.</exception>
        public static NotificationPropertyLocator Load(INotification notificationToLocate, string propertyName, object context, PathType pathType)
        {
            var locator = new NotificationPropertyLocator(notificationToLocate, propertyName, context, pathType);
            // Construction and Initialize are two steps: the base constructor takes the
            // notification, and Initialize then fills the path for the given context and path
            // type.
            locator.Initialize(notificationToLocate, context, pathType);
            return locator;
        }
        
        /// <summary>
        /// Shorthand for a relative path with no context, matching the four-argument overload
        /// called with null and PathType.Relative.
        /// </summary>
        public static NotificationPropertyLocator Load(INotification notificationToLocate, string propertyName)
        {
            var locator = new NotificationPropertyLocator(notificationToLocate, propertyName, null, PathType.Relative);
            locator.Initialize(notificationToLocate, null, PathType.Relative);
            return locator;
        }
        #endregion

        #region Properties

        public string PropertyName
        {
            get { return m_propertyName; }
        }

        public Type NotificationType
        {
            get { return m_notificationType; }
        }
        #endregion

        #region public methods

        /// <summary>
        /// Проверяет правильность локатора в заданном контексте.
        /// </summary>
        /// <param name="context">Представление контекста.</param>
        /// <returns>Возвращает <see langword="true"/>, если локатор находит в контексте соответствующий объект иначе <see langword="false"/>.</returns>
        public override bool CheckValid(object context)
        {            
            // Valid only when the located object is a Notification; any other object found, or
            // nothing found, gives false.
            var notification = Find(context) as Notification;
            return notification != null;
        }

        #endregion

        #region ISerializable members

        /// <summary>
        /// Реализация ISerializable.
        /// </summary>
        /// <param name="info">Информационный объект, к которому необходимо применить сериализацию.</param>
        /// <param name="context">Контекст сериализации.</param>
        /// <exception cref="ArgumentNullException">Параметр <paramref name="info"/> не может быть <see langword="null"/>.</exception>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("PropertyName", m_propertyName);
            info.AddValue("NotificationType", m_notificationType);
        }
        #endregion

        #region ICustomSerializable members

        /// <summary>
        /// Метод ICustomSerializable для сериализации информации со специальным сериализатором.
        /// </summary>
        /// <param name="serializer">Специальный сериализатор.</param>
        /// <exception cref="ArgumentNullException">Параметр <paramref name="serializer"/> не может быть <see langword="null"/>.</exception>
        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);
            // A null type is written as version 1 and the type is left out, so older readers,
            // which expect only the name after the version, can still read it.
            serializer.Write(m_notificationType == null ? 1 : Version);
            serializer.Write(m_propertyName);
            if (m_notificationType != null) serializer.Write(m_notificationType);
        }

        /// <summary>
        /// Этот метод не используется. Для восстановления информации применяется параметризованный
        /// конструктор для специального сериализатора.
        /// </summary>
        /// <param name="deserializer"> Специальный десериализатор. </param>
        /// <exception cref="ArgumentNullException">Параметр <paramref name="deserializer"/> не может быть <see langword="null"/>.</exception>
        public override void Deserialize(ICustomDeserializer deserializer)
        {
            throw new NotImplementedException();
        }
        #endregion

        #region Object members

        /// <summary>
        /// Проверяет равенство текущего и внешнего локаторов.
        /// </summary>
        /// <param name="obj">Внешний объект.</param>
        /// <returns> Возвращает <see langword="true"/>, если внешний объект равен текущему объекту,
        /// иначе <see langword="false"/>.</returns>
        public override bool Equals(object obj)
        {
            bool equals = false;
            // The notification type takes no part in equality, so two locators differing only in
            // NotificationType are equal; GetHashCode follows the same rule.
            if (base.Equals(obj))
            {
                var notificationParameter = obj as NotificationPropertyLocator;

                if (notificationParameter != null)
                {
                    equals = m_propertyName.Equals(notificationParameter.m_propertyName);
                }
            }

            return equals;
        }

        public override Type GetObjectType(object context)
        {
            // Falls back to object when the type is unknown (version 1 data) or has no public
            // property with this name.
            var propertyInfo = m_notificationType == null ? null : m_notificationType.GetProperty(m_propertyName);
            return propertyInfo == null ? typeof(object) : propertyInfo.PropertyType;
        }

        /// <summary>
        /// Возвращает хэш текущего объекта.
        /// </summary>
        /// <returns>Хэш текущего объекта.</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode() ^ m_propertyName.GetHashCode();
        }
        #endregion

        #region Locator members

        protected override Locator ConvertToAbsoluteImpl(object locatedEntity, object context)
        {
            // locatedEntity that is not a Notification becomes null here, and the constructor then
            // fails on GetType.
            return Load(locatedEntity as Notification, m_propertyName, context, PathType.Absolute);
        }

        protected override Locator ConvertToRelativeImpl(object locatedEntity, object context)
        {
            return Load(locatedEntity as Notification, m_propertyName, context, PathType.Relative);
        }

        public override string GetHintPathFromItem(object locatedEntity, object context)
        {
            var notification = locatedEntity as Notification;
            if (notification == null)
            {
                return String.Empty;
            }
            return GetHintPathFromItem(notification, context, m_propertyName);
        }

        /// <summary>
        /// Gives "[Name.Prop]" with no context, and otherwise
        /// "ProjectItem.TreePath[Name.DisplayName]"; for example item "P1", tree node "Area.Pump",
        /// notification "Hi", property "Text" give "P1.Area.Pump[Hi.Text]".
        /// </summary>
        public static string GetHintPathFromItem(Notification notification, object context, string propertyName)
        {
            Constraints.CheckNotNull(notification, "notification");
            Constraints.CheckNotNullOrEmpty(propertyName, "propertyName");

            string notificationName = notification.Name;
            string projectItemName = string.Empty;
            if (notification.ProjectItem != null)
            {
                projectItemName = notification.ProjectItem.Name;
            }
            
            string hintPath = string.Empty;

            // Walks up the owner chain to the nearest ObjectTreeNode; if none is found the tree
            // part stays empty, as in "P1.[Hi.Text]".
            var item = (ProjectItemBoundObject)notification;
            while (item != null)
            {
                var objTree = item as ObjectTreeNode;
                if (objTree != null)
                {
                    hintPath = objTree.FullName;
                    break;
                }
                item = item.Owner;
            }

            if (context == null)
            {
                // Without a context the raw property name is used; the display name is applied
                // only in the longer form.
                return string.Format(CultureInfo.InvariantCulture, "[{0}.{1}]", notificationName, propertyName); 
            }
            return string.Format(CultureInfo.InvariantCulture, "{0}{1}{2}[{3}.{4}]", 
                projectItemName, '.', hintPath, notificationName, GetDisplayName(propertyName));
        }
        private static string GetDisplayName(string name)
        {
            // The lookup is on the Notification base type, not on the stored runtime type, so
            // properties declared only on subclasses show under their own names.
            var mp = typeof (Notification).GetProperty(name);
            if (mp == null)
            {
                return name;
            }
            var dpName = mp.Name;

            var arrAttributes = mp.GetCustomAttributes(typeof(LDisplayNameAttribute), false);
            if (arrAttributes.Length > 0)
            {
                var displayNameAttribute = arrAttributes[0] as LDisplayNameAttribute;
                if (displayNameAttribute != null)
                {
                    dpName = displayNameAttribute.DisplayName;
                }
            }
            return dpName;
        }
        #endregion
    }
}

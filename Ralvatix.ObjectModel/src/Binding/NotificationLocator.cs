namespace Ralvatix.ObjectModel.Binding
{
    using System;
    using System.Globalization;
    using System.Runtime.Serialization;
    using System.Security.Permissions;
    using Ralvatix.ObjectModel.NotificationManaging;
    using Ralvatix.ObjectModel.ProjectManaging;
    using Ralvatix.ObjectModel.Resources;
    using Ralvatix.ObjectModel.Trees;
    using Ralvatix.Tools;
    using Ralvatix.Tools.Binding;
    using Ralvatix.Tools.CustomSerialize;
    using Ralvatix.Tools.Utilities;

    /// <summary>
    /// Локатор, указывающий на оповещение объекта.
    /// </summary>
    [Serializable]
    [ValidLocatorContext(typeof(ObjectTreeNode))]
    public class NotificationLocator : Locator, IObjectTreeNodeLocator
    {
        #region Конструкторы

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="NotificationLocator"/>.
        /// </summary>
        /// <param name="notificationToLocate">Локализуемое оповещение.</param>
        /// <param name="context">Контекст локатора, который используется для инициализации.</param>
        /// <param name="pathType">Тип пути к локализуемому оповещению, определяемый при создании локатора.</param>
        protected NotificationLocator(INotification notificationToLocate, object context, PathType pathType)
            : base(pathType)
        {
            Constraints.CheckNotNull(notificationToLocate, "notificationToLocate");

            // The owner checks come first, so the later null branch that passes a null node is
            // never taken.
            if (notificationToLocate.Owner == null)
            {
                throw new ArgumentException(Strings.Notification_not_in_object, "notificationToLocate");
            }
            if (notificationToLocate.Owner.Owner == null)
            {
                throw new ArgumentException(Strings.TaggedObject_not_in_tree_node, "notificationToLocate");
            }

            // Only the name is stored; the notification is found again by name through the owner's
            // locator on every lookup.
            this.m_notificationName = notificationToLocate.Name;
            if (notificationToLocate.Owner == null || notificationToLocate.Owner.Owner == null)
            {
                this.ObjectLocator = ObjectTreeNodeLocator.Create((ObjectTreeNode)null, context, pathType);
            }
            else
            {
                this.ObjectLocator = ObjectTreeNodeLocator.Create((ObjectTreeNode)notificationToLocate.Owner.Owner, context, pathType);
            }
        }

        

        /// <summary>
        ///  Инициализирует новый экземпляр класса <see cref="NotificationLocator" />
        /// <see langword="sealed" />. Этот конструктор вызывается системой и вызов
        /// его напрямую запрещён.
        /// </summary>
        /// <param name="info">Объект инициальзации от поднимаемого устройства.</param>
        /// <param name="context">Контекст поднимаемого устройства.</param>
        protected NotificationLocator(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Constraints.CheckNotNull(info, "info");

            this.m_notificationName = info.GetString("NotificationName");
            // Key names must match those written in GetObjectData.
            this.ObjectLocator = (ObjectTreeNodeLocator)info.GetValue("ObjectLocator", typeof(ObjectTreeNodeLocator));
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="NotificationLocator" />
        /// из объекта десериализатора.
        /// </summary>
        /// <param name="deserializer">Объект десериализатора</param>
        protected NotificationLocator(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            Constraints.CheckNotNull(deserializer, "deserializer");

            // Only version 1 is understood; any other value throws NotImplementedException.
            int version = deserializer.ReadInt32();
            if (version == 1)
            {
                this.m_notificationName = deserializer.ReadString();

                // A leading flag says whether a nested locator follows; when false ObjectLocator
                // stays null.
                if (deserializer.ReadBoolean())
                {
                    this.ObjectLocator = deserializer.ReadRegisteregObject<ObjectTreeNodeLocator>();
                }
            }
            else
            {
                throw new NotImplementedException(
                    String.Format(
                        CultureInfo.CurrentUICulture,
                        Strings.UnknownSerializeVersion, version));
            }
        }

        /// <summary>
        ///Фабричный метод, создает экземпляр <see cref="NotificationLocator"/>.
        /// </summary>
        /// <param name="deserializer">Объект десериализатора.</param>
        /// <returns>Экземпляр класса <see cref="NotificationLocator"/>.</returns>
        public static object Create(ICustomDeserializer deserializer)
        {
            return new NotificationLocator(deserializer);
        }
        #endregion

        #region Закрытые поля

        /// <summary>
        /// Имя локализуемого оповещения.
        /// </summary>
        private readonly string m_notificationName;

        #endregion

        #region ICustomSerializable Members

        public override void Serialize(ICustomSerializer serializer)
        {
            Constraints.CheckNotNull(serializer, "serializer");
            base.Serialize(serializer);

            // Version marker, written after the base data; the deserializing constructor checks it
            // is 1.
            serializer.Write(1);

            serializer.Write(this.m_notificationName);

            // The flag is written even when the locator is null so the reader knows whether to
            // read the nested object.
            serializer.Write(this.ObjectLocator != null);
            if (this.ObjectLocator != null)
            {
                serializer.Write(this.ObjectLocator);
            }
        }

        public override void Deserialize(ICustomDeserializer deserializer)
        {
            // Reading happens in the deserializing constructor, never through this method.
            throw new NotSupportedException();
        }

        #endregion

        #region Implementation of Locator

        /// <summary>
        /// Получает информацию о контекстном типе экземпляра локатора.
        /// </summary>
        public override Type ValidContextType
        {
            get { return NotificationLocator.ValidContextTypeForThisType; }
        }

        /// <summary>
        /// Получает допустимый тип контекста для данного типа локатора.
        /// </summary>
        public static Type ValidContextTypeForThisType
        {
            get { return typeof (ObjectTreeNode); }
        }
        #endregion

        #region IObjectTreeNodeLocator Members
        /// <summary>
        /// В этом свойстве может быть сохранён внутренний локатор.
        /// Для локатора <see cref="NotificationLocator"/> - это локатор объекта,
        /// к которому принадлежит оповещения.
        /// </summary>
        public ObjectTreeNodeLocator ObjectLocator { get; private set; }

        public string NotificationName
        {
            get { return m_notificationName; }
        }

        public ObjectTreeNodeLocator BaseLocator
        {
            get { return this.ObjectLocator; }
        }
        #endregion

        /// <summary>
        /// Создает и возвращает локатор.
        /// </summary>
        /// <param name="notificationToLocate">Локализуемое оповещение.</param>
        /// <param name="context">Контекст локатора, который используется для инициализации.</param>
        /// <param name="pathType">Тип пути к локализуемому оповещению, определяемый при создании локатора.</param>
        /// <returns>Созданный локатор.</returns>
        public static NotificationLocator Create(INotification notificationToLocate, object context, PathType pathType)
        {
            NotificationLocator locator = new NotificationLocator(notificationToLocate, context, pathType);
            // Initialize runs after construction so the base can finish setup once ObjectLocator
            // is set.
            locator.Initialize(notificationToLocate, context, pathType);
            return locator;
        }

        /// <summary>
        /// Получает предпочтительный тип пути для указанного элемента в указанном контексте.
        /// </summary>
        /// <param name="context">Контекст, задающий путь.</param>
        /// <param name="target">Целевой элемент.</param>
        /// <returns>Предпочтительный тип пути для указанного элемента в указанном контексте.</returns>
        public static PathType GetPreferredPathType(IProjectItemBoundObject target, object context)
        {
            Constraints.CheckNotNull(target, "target");
            if (target.Owner == null)
            {
                throw new ArgumentException(Strings.Tag_owner_is_null, "target");
            }

            // Assumes the owner's owner is an ObjectTreeNode; the cast throws on any other type.
            return ObjectTreeNodeLocator.GetPreferredPathType((ObjectTreeNode)target.Owner.Owner, context);
        }

        /// <summary>
        /// Проверяет можно ли получить доступ к целевому элементу.
        /// </summary>
        /// <param name="target">Целевой объект.</param>
        /// <param name="context">Текущий контекст, из которого осуществляется доступ к элементу.</param>
        /// <param name="pathType">Тип получения доступа к целевому элементу.</param>
        /// <returns><b>true</b> если указанный целевой объект можно получить с указанным типом пути, иначе - <b>false</b>.</returns>
        public static bool IsPathTypeSupported(IProjectItemBoundObject target, object context, PathType pathType)
        {
            Constraints.CheckNotNull(target, "target");
            if (target.Owner == null)
            {
                throw new ArgumentException(Strings.Tag_owner_is_null, "target");
            }

            return ObjectTreeNodeLocator.IsPathTypeSupported((ObjectTreeNode)target.Owner.Owner, context, pathType);
        }

        #region Переопределённые методы

        /// <summary>
        /// Переопределяет сравнение объектов.
        /// </summary>
        /// <param name="obj">Объект для сравнения с текущим.</param>
        /// <returns><b>true</b> если объекты равны, иначе - <b>false</b>.</returns>
        public override bool Equals(Object obj)
        {
            bool equals = false;

            if (base.Equals(obj))
            {
                
                NotificationLocator notificationLocatorObj = obj as NotificationLocator;
                if (notificationLocatorObj != null)
                {
                    // Throws NullReferenceException when ObjectLocator is null, which the custom
                    // deserializer allows.
                    equals = this.m_notificationName.Equals(notificationLocatorObj.m_notificationName) &&
                        this.ObjectLocator.Equals(notificationLocatorObj.ObjectLocator);
                }
            }

            return equals;
        }

        /// <summary>
        /// Переопределяет получение хэш-кода объекта.
        /// </summary>
        /// <returns>Хэш-код.</returns>
        public override int GetHashCode()
        {
            // XOR of the parts, matching the fields used in Equals; a null ObjectLocator throws
            // here too.
            return base.GetHashCode() ^
                this.m_notificationName.GetHashCode() ^
                    this.ObjectLocator.GetHashCode();
        }
        #endregion

        #region Защищенные методы

        /// <summary>
        /// Получает имя оповещения вместе с именем тэга, которому
        /// принадлежит указанный в параметре <paramref name="locatedEntity"/> объект.
        /// </summary>
        /// <param name="locatedEntity">Предназначенный для локализации
        /// оповещение.</param>
        /// <param name="context">Контекст от которого получать имя тэга,
        /// которому принадлежит указанный в параметре <paramref name="locatedEntity"/> объект.
        /// </param>
        /// <returns>Имя пути к локализуемому оповещению.</returns>
        public override string GetHintPathFromItem(object locatedEntity, object context)
        {
            string hintPath = string.Empty;
            INotification notification = locatedEntity as INotification;
            if (notification != null)
            {
                // Produces "Item.Full.Node[Name]", e.g. project item "P", node "A.B" and
                // notification "N" give "P.A.B[N]".
                hintPath = string.Format(CultureInfo.InvariantCulture, "{0}{1}{2}[{3}]",
                    notification.ProjectItem.Name,
                    '.', ((ObjectTreeNode)notification.Owner.Owner).FullName,
                    notification.Name);
            }

            return hintPath;
        }

        /// <summary>
        /// Получает тип оповещения.
        /// </summary>
        /// <param name="context">Контекст локатора, который используется для получения
        /// имени узла дерева объектов, которому принадлежит оповещение, так как
        /// полное имя оповещения включает в себя имя его владельца.</param>
        /// <returns>Тип оповещения.</returns>
        public override Type GetObjectType(object context)
        {
            return typeof(Notification);
        }

        /// <summary>
        /// Переопределяет поиск в <b>абсолютном</b> (отстутствующем в дереве объектов) контексте.
        /// </summary>
        /// <param name="context">Контекст от которого осуществляется поиск.</param>
        /// <returns>Найденный объект оповещения.</returns>
        protected override object FindAbsolute(object context)
        {
            // The relative search reuses this, so both path types resolve the same way through the
            // owner's locator.
            ObjectTreeNode objectTreeNode = this.ObjectLocator.Find(context) as ObjectTreeNode;
            if (objectTreeNode == null)
            {
                return null;
            }

            ITaggedObjectTreeNode node = objectTreeNode as ITaggedObjectTreeNode;
            // Nodes without stored objects, or that are not tagged nodes, yield null rather than
            // an exception.
            if (node == null || node.StoredObject == null)
            {
                return null;
            }

            return node.StoredObject.Notifications[this.m_notificationName];
        }

        /// <summary>
        /// Переопределяет поиск в <b>относительном</b> (присутствующем в дереве объектов) контексте.
        /// </summary>
        /// <param name="context">Контекст от которого осуществляется поиск.</param>
        /// <returns>Найденный объект оповещения.</returns>
        protected override object FindRelative(object context)
        {
            return this.FindAbsolute(context);
        }

        /// <summary>
        /// Создаёт копию текущего локатора и анализирует путь до переданного
        /// в параметре <paramref name="locatedEntity"/> объекта, и исходя
        /// из полученной от сравнения информации делает копию текущего пути абсолютной.
        /// </summary>
        /// <param name="locatedEntity">Локализуемый объект, относительно которого
        /// осуществляется проверка текущего пути.</param>
        /// <param name="context">Тот из которого надо получать данные, типа корня дерева
        /// объектов и т.д.</param>
        /// <returns>Текущий путь в абсолютном виде.</returns>
        protected override Locator ConvertToAbsoluteImpl(object locatedEntity, object context)
        {
            // A non-notification entity becomes null after the cast and the constructor check then
            // throws.
            return Create(locatedEntity as INotification, context, PathType.Absolute);
        }

        /// <summary>
        /// Переопределяет создание относительного пути.
        /// </summary>
        /// <param name="locatedEntity">Локализуемый параметр относительно которого формируется путь.</param>
        /// <param name="context">Контекст формирования пути.</param>
        /// <returns>Относительный путь в виде экземпляра класса <see cref="Locator"/></returns>
        protected override Locator ConvertToRelativeImpl(object locatedEntity, object context)
        {
            return Create(locatedEntity as INotification, context, PathType.Relative);
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            Constraints.CheckNotNull(info, "info");

            base.GetObjectData(info, context);

            info.AddValue("NotificationName", m_notificationName);
            info.AddValue("ObjectLocator", this.ObjectLocator);
        }

        #endregion

        #region IObjectTreeNodeLocator Members

        public IObjectTreeNodeLocator SetProjectItemId(Guid id)
        {
            // Relative locators carry no project item id, so they are returned unchanged.
            if (this.PathType != PathType.Absolute)
            {
                return this;
            }

            // A clone is changed so the original locator keeps its project item id.
            NotificationLocator notificationLocator = (NotificationLocator)this.Clone();
            notificationLocator.ObjectLocator = notificationLocator.ObjectLocator.SetProjectItemId(id) as ObjectTreeNodeLocator;
            return notificationLocator;
        }

        #endregion
    }
}

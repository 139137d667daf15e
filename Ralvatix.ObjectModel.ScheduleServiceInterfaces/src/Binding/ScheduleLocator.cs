using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.ScheduleServiceInterfaces.Design;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Utilities;
namespace Ralvatix.ObjectModel.ScheduleServiceInterfaces.Binding
{
    /// <summary>
    /// Лок-р на узел расписания.
    /// </summary>
    [
        Serializable,
        System.ComponentModel.Editor(typeof(ScheduleLocatorEditor), typeof(System.Drawing.Design.UITypeEditor))
    ]
    public class ScheduleLocator : Locator
    {
        #region Fields
        /// <summary>
        /// All three fields are readonly and are set only by the constructors or the deserializer.
        /// </summary>
        private readonly Guid m_scheduleId;
        private readonly Guid m_projectItemId;
        private readonly String m_name;
        #endregion

        #region Construction
        /// <summary>
        /// Инициализация ScheduleLocator.
        /// </summary>
        /// <param name="scheduleNode">Схема, на которую указывает локатор.</param>
        public ScheduleLocator(ObjectTreeNode scheduleNode)
            : base(PathType.Absolute)
        {
            Constraints.CheckNotNull(scheduleNode, "scheduleNode");
            m_name = scheduleNode.Name;
            m_scheduleId = scheduleNode.Id;
            // The project item id is stored so the owning item can be found again after load
            // without keeping a reference to the node.
            m_projectItemId = scheduleNode.ProjectItem.Id;
        }
        #endregion

        #region Сериализация
        /// <summary>
        /// Конструктор для десериализации.
        /// </summary>
        /// <param name="info">Информация для сериализации.</param>
        /// <param name="context">Контекст сериализации.</param>
        protected ScheduleLocator(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            Constraints.CheckNotNull(info, "info");
            // These keys must match the names written in GetObjectData.
            m_name = info.GetString("name");
            m_projectItemId = (Guid)info.GetValue("projectItemId", typeof(Guid));
            m_scheduleId = (Guid)info.GetValue("scheduleId", typeof(Guid));
        }

        /// <summary>
        /// Конструктор для сериализации.
        /// </summary>
        /// <param name="deserializer">Объект для десериализации.</param>
        protected ScheduleLocator(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            Constraints.CheckNotNull(deserializer, "deserializer");
            // The version is read before the fields; it must match the order written in Serialize:
            // name, project item id, schedule id.
            Int32 serializeVersion = deserializer.ReadInt32();
            switch (serializeVersion)
            {
                case 1:
                    m_name = deserializer.ReadString();
                    m_projectItemId = CustomSerializerHelper.ReadGuid(deserializer);
                    m_scheduleId = CustomSerializerHelper.ReadGuid(deserializer);
                    break;
                default:
                    // Unknown versions stop the load instead of reading fields in the wrong
                    // layout.
                    throw new NotImplementedException(
                        String.Format(CultureInfo.CurrentUICulture, "UnknownSerializeVersion {0}", serializeVersion));
            }
        }

        /// <summary>
        /// Десериализация локатора.
        /// </summary>
        /// <param name="deserializer">Объект для десериализации.</param>
        /// <returns>Локатор.</returns>
        public static Object Load(ICustomDeserializer deserializer)
        {
            return new ScheduleLocator(deserializer);
        }

        /// <summary>
        /// Установка информации о сериализации.
        /// </summary>
        /// <param name="info">
        /// Информация о сериализации.
        /// </param>
        /// <param name="context">
        /// Контекст сериализации.
        /// </param>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            Constraints.CheckNotNull(info, "info");
            base.GetObjectData(info, context);
            info.AddValue("name", m_name);
            info.AddValue("projectItemId", m_projectItemId);
            info.AddValue("scheduleId", m_scheduleId);
        }

        /// <summary>
        /// Выполнить сериализацию.
        /// </summary>
        /// <param name="serializer">
        /// Сериализатор.
        /// </param>
        public override void Serialize(ICustomSerializer serializer)
        {
            Constraints.CheckNotNull(serializer, "serializer");
            base.Serialize(serializer);
            // The version number is written before the fields. Changing the field layout means
            // raising this number and adding a case to the deserializing constructor.
            serializer.Write(1);// serializeVersion
            serializer.Write(m_name);
            CustomSerializerHelper.WriteGuid(serializer, m_projectItemId);
            CustomSerializerHelper.WriteGuid(serializer, m_scheduleId);
        }
        #endregion

        #region Поля
        /// <summary>
        /// Определяет равенство с указанным объектом.
        /// </summary>
        /// <param name="obj">Объект для сравнения.</param>
        /// <returns>
        /// true если объекты равны.
        /// </returns>
        public override bool Equals(object obj)
        {
            // The cast assumes the base check already rejects objects of other types; equality
            // then depends only on the schedule id.
            if (!base.Equals(obj))
            {
                return false;
            }
            ScheduleLocator testScheduleLocator = (ScheduleLocator)obj;
            // Two locators with different names or project items are still equal when their
            // schedule id matches.
            return (m_scheduleId == testScheduleLocator.m_scheduleId);
        }

        /// <summary>
        /// Получить хэш-код.
        /// </summary>
        /// <returns>
        /// хэш-код.
        /// </returns>
        public override int GetHashCode()
        {
            // The hash uses the same schedule id as Equals, so equal locators produce equal
            // hashes.
            return base.GetHashCode() ^ m_scheduleId.GetHashCode();
        }

        /// <summary>
        /// Тип, необходимый для целевого объекта.
        /// </summary>
        public override Type ValidContextType
        {
            get { return typeof(object); }
        }

        /// <summary>
        /// Идентификатор элемента проекта, в котором лежит схема, на которую указывает данный локатор.
        /// </summary>
        public Guid ProjectItemId
        {
            get { return m_projectItemId; }
        }

        /// <summary>
        /// Идентификатор схемы, на которую указывает данный локатор.
        /// </summary>
        public Guid ScheduleId
        {
            get { return m_scheduleId; }
        }
        #endregion

        #region Реализация Locator
        /// <summary>
        /// Получить позицию в иерархии свойств полем.
        /// </summary>
        /// <param name="locatedEntity">
        /// Целевая схема.
        /// </param>
        /// <returns>
        /// Позиция объекта в иерархии свойств.
        /// </returns>
        public override String GetHintPathFromItem(Object locatedEntity, Object context)
        {
            ObjectTreeNode node = (ObjectTreeNode)locatedEntity;
            // Example: project item "P", node path "A.B" and name "S" give "P.A.B[S]". The name
            // stored at creation is used, not the node's current name.
            return String.Format(CultureInfo.InvariantCulture,
                "{0}{1}{2}[{3}]", node.ProjectItem.Name, '.',
                node.FullName, m_name);
        }

        /// <summary>
        /// Получить тип объекта.
        /// </summary>
        /// <returns>
        /// Тип объекта.
        /// </returns>
        public override Type GetObjectType(object context)
        {
            // A bound schedule always supplies a DateTime, the UTC time from ScheduleBoundValue.
            return typeof(DateTime);
        }

        /// <summary>
        /// Получить имя объекта, которое можно вставлять в сценарии.
        /// </summary>
        /// <returns>
        /// Имя.
        /// </returns>
        public override String GetNameForScript(Object context)
        {
            String name = m_name;
            // Each run of whitespace becomes one underscore, so "Daily  run" becomes "Daily_run".
            Regex r = new Regex(@"\s+");
            return r.Replace(name, "_");
        }

        /// <summary>
        /// Получить имя объекта.
        /// </summary>
        /// <returns>
        /// Имя.
        /// </returns>
        public override String GetName(object context)
        {
            return m_name;
        }

        /// <summary>
        /// Найти свойство в графе объектов.
        /// </summary>
        /// <param name="context">
        /// Контекст локатора (управляемый объект).
        /// </param>
        /// <returns>
        /// Схема, если локатор найден, иначе null.
        /// </returns>
        protected override object FindAbsolute(object context)
        {
            // Every missing link, whether project, item or manager, returns null rather than
            // throwing.
            Project project = Project.Instance;
            if (project == null)
            {
                return null;
            }
            IProjectItem item = project.ProjectItems[m_projectItemId];
            if (item == null)
            {
                return null;
            }
            IScheduleManager scheduleManager = (IScheduleManager)item.GetService(typeof(IScheduleManager));
            if (scheduleManager == null)
            {
                return null;
            }

            return scheduleManager.GetScheduleTreeNode(m_scheduleId);
        }

        /// <summary>
        /// Найти свойство в графе объектов.
        /// </summary>
        /// <param name="context">
        /// Управляемый объект.
        /// </param>
        /// <returns>
        /// Схема, если локатор найден, иначе null.
        /// </returns>
        protected override object FindRelative(object context)
        {
            // The locator is always absolute, so a relative search is the same as an absolute one.
            return this.FindAbsolute(context);
        }

        /// <summary>
        /// Конвертировать в абсолютный локатор.
        /// </summary>
        /// <param name="locatedEntity">
        /// Схема.
        /// </param>
        /// <param name="context">
        /// Целевой объект.
        /// </param>
        /// <returns>
        /// Локатор
        /// </returns>
        protected override Locator ConvertToAbsoluteImpl(Object locatedEntity, Object context)
        {
            // Conversions return this same instance because the target is found by ids alone.
            return this;
        }

        /// <summary>
        /// Конвертировать в относительный локатор.
        /// </summary>
        /// <param name="locatedEntity">
        /// Схема.
        /// </param>
        /// <param name="context">
        /// Целевой объект.
        /// </param>
        /// <returns>
        /// Локатор
        /// </returns>
        protected override Locator ConvertToRelativeImpl(Object locatedEntity, Object context)
        {
            return this;
        }
        #endregion
    }
}

using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.Binding;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Utilities;
using System.Globalization;
using System.Text.RegularExpressions;
using Ralvatix.ObjectModel.ProjectManaging;

namespace Ralvatix.ObjectModel.Binding
{
    /// <summary>
    /// Структура информации для местоположения атрибута на дереве любого объекта.
    /// </summary>
    /// <remarks>
    /// Эта структура описывает специализированный объект, тег или параметр.
    /// </remarks>
    [Serializable]
    public class AlarmConditionLocator : TagDescriptorLocator, IEquatable<AlarmConditionLocator>
    {
        private readonly string m_alarmConditionName;

        #region Constructors & Destructor

        /// <summary>
        /// Конструктор для создания локатора из существующего атрибута.
        /// </summary>
        /// <param name="tagDescriptorToLocate">Сопоставленный объект проекта, который должно быть определено значением разыменованного атрибута.</param>
        /// <param name="conditionName">Имя атрибута.</param>
        /// <param name="context">Представление контекста.</param>
        /// <param name="pathType">Тип пути.</param>
        /// <exception cref="ArgumentNullException">Параметры <paramref name="tagDescriptorToLocate"/> и <paramref name="conditionName"/> не могут быть <see langword="null"/>.</exception>
        protected AlarmConditionLocator(TagDescriptor tagDescriptorToLocate, string conditionName, object context, PathType pathType)
            : base(tagDescriptorToLocate, context, pathType)
        {
            Constraints.CheckNotNull(tagDescriptorToLocate, "tagDescriptorToLocate");
            Constraints.CheckNotNullOrEmpty(conditionName, "conditionName");

            m_alarmConditionName = conditionName;
        }

        /// <summary>
        /// Конструктор для десериализации.
        /// </summary>
        /// <param name="info">Информационный объект, к которому необходимо применить сериализацию.</param>
        /// <param name="context">Контекст сериализации.</param>
        protected AlarmConditionLocator(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            m_alarmConditionName = info.GetString("AlarmConditionName");
        }

        /// <summary>
        /// Поставщик функциональности конструктора значения AlarmConditionLocator
        /// при CustomSerializationDeserializer.
        /// </summary>
        /// <param name="deserializer"> Десериализатор.</param>
        /// <returns> Восстановленный объект AlarmConditionLocator. </returns>
        public static object Load(ICustomDeserializer deserializer)
        {
            var locator = new AlarmConditionLocator(deserializer);
            return locator;
        }

        /// <summary>
        /// Конструктор для CustomSerializationDeserializer.
        /// </summary>
        /// <param name="deserializer"> Десериализатор. </param>
        protected AlarmConditionLocator(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            // Only layout 1 (condition name after the base data) is known; any other version
            // throws instead of misreading the stream.
            int version = deserializer.ReadInt32();
            if (version == 1)
            {
                m_alarmConditionName = deserializer.ReadString();
            }
            else
            {
                throw new NotImplementedException(string.Format(CultureInfo.CurrentUICulture, Strings.UnknownSerializeVersion, version));
            }
        }

        /// <summary>
        /// Метод обеспечивает начальное заполнение локатора атрибута.
        /// </summary>
        /// <param name="tagDescriptorToLocate">Сопоставленный объект проекта, который должно быть определено значением разыменованного атрибута.</param>
        /// <param name="conditionName">Имя атрибута.</param>
        /// <param name="context">Контекст. Например, может быть нужен AttributeBinder для обращения к таблицам свойств других объектов.</param>
        /// <param name="pathType">Тип пути.</param>
        /// <returns>Вновь созданный объект AlarmConditionLocator.</returns>
        /// <exception cref="ArgumentNullException">Входные параметры не могут быть <see langword="null"/>.</exception>
        public static AlarmConditionLocator Load(TagDescriptor tagDescriptorToLocate, string conditionName, object context, PathType pathType)
        {
            var locator = new AlarmConditionLocator(tagDescriptorToLocate, conditionName, context, pathType);
            locator.Initialize(tagDescriptorToLocate, context, pathType);
            return locator;
        }

        /// <summary>
        /// Метод обеспечивает начальное заполнение локатора атрибута. Без контекста адресация идет на основе относительного пути.
        /// </summary>
        /// <param name="tagDescriptorToLocate">Сопоставленный объект проекта, который должно быть определено значением разыменованного атрибута.</param>
        /// <param name="conditionName">Имя атрибута.</param>
        /// <returns>Вновь созданный объект AlarmConditionLocator.</returns>
        /// <exception cref="ArgumentNullException">Входные параметры не могут быть <see langword="null"/>.</exception>
        public static AlarmConditionLocator Load(TagDescriptor tagDescriptorToLocate, string conditionName)
        {
            var locator = new AlarmConditionLocator(tagDescriptorToLocate, conditionName, null, PathType.Relative);
            locator.Initialize(tagDescriptorToLocate, null, PathType.Relative);
            return locator;
        }
        #endregion

        #region Properties

        public string AlarmConditionName
        {
            get { return m_alarmConditionName; }
        }
        #endregion

        /// <summary>
        /// Проверяет правильность локатора в заданном контексте.
        /// </summary>
        /// <param name="context">Представление контекста.</param>
        /// <returns>Возвращает <see langword="true"/>, если локатор находит в контексте соответствующий объект иначе <see langword="false"/>.</returns>
        public override bool CheckValid(object context)
        {            
            var attribute = (TagDescriptor)Find(context);
            // Valid only when the descriptor exists, has a condition type with this name, and its
            // own type locator resolves with no context.
            return attribute != null && attribute.AlarmConditionTypes[m_alarmConditionName] != null 
                                     && attribute.TagDescriptorTypeLocator != null 
                                     && attribute.TagDescriptorTypeLocator.CheckValid(null);
        }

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
            if (info == null)
            {
                throw new ArgumentNullException("info", Strings.ArgumentNull);
            }
            base.GetObjectData(info, context);
            info.AddValue("AlarmConditionName", m_alarmConditionName);
        }
        #endregion

        #region ICustomSerializable members

        /// <summary>
        /// Сериализовать со специальным сериализатором.
        /// </summary>
        /// <param name="serializer">Специальный сериализатор. </param>
        /// <exception cref="ArgumentNullException">Параметр <paramref name="serializer"/> не может быть <see langword="null"/>.</exception>
        public override void Serialize(ICustomSerializer serializer)
        {
            Constraints.CheckNotNull(serializer, "serializer");
            base.Serialize(serializer);
            serializer.Write((int)1);
            serializer.Write(m_alarmConditionName);
        }

        /// <summary>
        /// Не используется. Для восстановления информации применяется параметризованный
        /// конструктор для специального сериализатора.
        /// </summary>
        /// <param name="deserializer"> Специальный десериализатор.</param>
        /// <exception cref="ArgumentNullException">Параметр <paramref name="deserializer"/> не может быть <see langword="null"/>.</exception>
        public override void Deserialize(ICustomDeserializer deserializer)
        {
            throw new NotImplementedException();
        }
        #endregion

        #region IEquatable<AlarmConditionLocator> members

        public bool Equals(AlarmConditionLocator other)
        {
            // A null other is passed to base.Equals before the name is compared; the name
            // comparison is ordinal and case-sensitive.
            return base.Equals(other) && m_alarmConditionName.Equals(other.m_alarmConditionName);
        }
        #endregion

        #region Object members

        public override bool Equals(object obj)
        {
            var other = obj as AlarmConditionLocator;
            return other != null && Equals(other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode() ^ m_alarmConditionName.GetHashCode();
        }
        #endregion

        #region Locator members

        protected override Locator ConvertToAbsoluteImpl(object locatedEntity, object context)
        {
            return Load((TagDescriptor) locatedEntity, m_alarmConditionName, context, PathType.Absolute);
        }

        protected override Locator ConvertToRelativeImpl(object locatedEntity, object context)
        {
            return Load((TagDescriptor) locatedEntity, m_alarmConditionName, context, PathType.Relative);
        }

        public override string GetHintPathFromItem(object locatedEntity, object context)
        {
            var attribute = (TagDescriptor)locatedEntity;
            return GetHintPathFromItem(attribute, context, m_alarmConditionName);
        }

        public static string GetHintPathFromItem(TagDescriptor tagDescriptor, object context, string alarmConditionName)
        {
            Constraints.CheckNotNull(tagDescriptor, "tagDescriptor");
            Constraints.CheckNotNullOrEmpty(alarmConditionName, "alarmConditionName");
            if (context == null)
            {
                return string.Format(CultureInfo.InvariantCulture, "[{0}.{1}]", tagDescriptor.Name, alarmConditionName);
            }
            // With a context the descriptor must have a project item and a tree node two owners
            // up, as in "P1.Area.Pump[Level.HiHi]".
            return string.Format(CultureInfo.InvariantCulture, "{0}{1}{2}[{3}.{4}]",
                tagDescriptor.ProjectItem.Name, '.', ((ObjectTreeNode)tagDescriptor.Owner.Owner).FullName, tagDescriptor.Name, alarmConditionName);
        }

        public override Type GetObjectType(object context)
        {
            // The bound value is the alarm condition object rather than a typed property, so the
            // general base type is reported.
            return typeof(ProjectItemBoundObject);
        }

        public override string GetNameForScript(object context)
        {
            string name = m_alarmConditionName;
            // Whitespace runs become a single underscore to give an identifier for scripts, for
            // example "High  Level" becomes "High_Level".
            var regex = new Regex(@"\s+");
            string conditionName = regex.Replace(name, @"_");
            return conditionName;
        }
        public override string GetName(object context)
        {
            return m_alarmConditionName;
        }
        #endregion
    }
}

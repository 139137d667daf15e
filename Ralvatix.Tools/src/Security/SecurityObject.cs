/*
 * SecurityObject describes access rules as four Guid lists: allowed roles, allowed role groups,
 * disallowed roles and disallowed role groups. The object counts as protected as soon as any list
 * holds an entry, so the parameterless constructor yields an unprotected object. Getters hand out
 * array copies of the lists. Equality compares the lists without regard to order, and the hash
 * uses only their lengths. Two persistence paths exist: a versioned custom format written and read
 * in a fixed list order, and standard ISerializable keyed by name.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using Ralvatix.Tools.CustomSerialize;
using Res = Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.Security
{
    /// <summary>
    /// Класс, объект безопасности
    /// </summary>
    [Serializable]
    public class SecurityObject : ICustomSerializable, ISerializable, ICloneable
    {
        #region Constructors

        /// <summary>
        /// Конструктор, создает объекта безопасности незащищенного
        /// </summary>
        public SecurityObject() : this(new Guid[0], new Guid[0], new Guid[0], new Guid[0]) 
        {        
        }

        /// <summary>
        /// Конструктор, создает объекта безопасности
        /// </summary>
        /// <param name="allowedRolesId"></param>
        /// <param name="allowedRolesGroupId"></param>
        /// <param name="unallowedRolesId"></param>
        /// <param name="unallowedRolesGroupId"></param>
        public SecurityObject(IEnumerable<Guid> allowedRolesId,
            IEnumerable<Guid> allowedRolesGroupId,
            IEnumerable<Guid> unallowedRolesId,
            IEnumerable<Guid> unallowedRolesGroupId)
        {
            // Each sequence is copied into a new list, so later changes to the caller's
            // collections do not affect this object; a null argument fails in the List
            // constructor.
            this.m_allowedRolesId = new List<Guid>(allowedRolesId);
            this.m_allowedRolesGroupsId = new List<Guid>(allowedRolesGroupId);
            this.m_unallowedRolesId = new List<Guid>(unallowedRolesId);
            this.m_unallowedRolesGroupsId = new List<Guid>(unallowedRolesGroupId);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Защищен ли объект
        /// </summary>
        public bool IsProtected
        {
            get
            {
                // True if at least one of the four lists is non-empty; an object made by the
                // parameterless constructor returns false.
                return m_allowedRolesId.Count > 0 ||
                    m_allowedRolesGroupsId.Count > 0 ||
                    m_unallowedRolesId.Count > 0 ||
                    m_unallowedRolesGroupsId.Count > 0;
            }
        }

        /// <summary>
        /// Доступные роли
        /// </summary>
        public Guid[] AllowedRolesId
        {
            // ToArray returns a fresh array, so callers cannot change the internal list through
            // this property; the other three getters work the same way.
            get { return m_allowedRolesId.ToArray(); }
        }

        /// <summary>
        /// Доступные группы ролей
        /// </summary>
        public Guid[] AllowedRolesGroupsId
        {
            get { return m_allowedRolesGroupsId.ToArray(); }
        }

        /// <summary>
        /// Недоступные роли
        /// </summary>
        public Guid[] UnallowedRolesId
        {
            get { return m_unallowedRolesId.ToArray(); }
        }

        /// <summary>
        /// Недоступные группы ролей
        /// </summary>
        public Guid[] UnallowedRolesGroupsId
        {
            get { return m_unallowedRolesGroupsId.ToArray(); }
        }

        #endregion

        #region Equality Members

        /// <summary>
        /// Проверяет объекты на равенство
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            if (obj == null) return false; // если второй объект null
            SecurityObject other = (obj as SecurityObject);
            // This goes through the overloaded == operator, which ends in Object.Equals(other,
            // null) and returns true only for a null reference, so it does not recurse back into
            // this method.
            if (other == null) return false; // если второй объект не той же природы

            // The lists are compared in the same pairing used everywhere else (allowed roles,
            // allowed groups, disallowed roles, disallowed groups), and the && stops at the first
            // mismatch.
            return EqualsArray(other.AllowedRolesId, m_allowedRolesId.ToArray()) &&
                EqualsArray(other.AllowedRolesGroupsId, m_allowedRolesGroupsId.ToArray()) &&
                EqualsArray(other.UnallowedRolesId, m_unallowedRolesId.ToArray()) &&
                EqualsArray(other.UnallowedRolesGroupsId, m_unallowedRolesGroupsId.ToArray());
        }

        /// <summary>
        /// Проверить массивы на равенство
        /// </summary>
        /// <param name="array1"></param>
        /// <param name="array2"></param>
        /// <returns></returns>
        private static bool EqualsArray(Guid[] array1, Guid[] array2)
        {
            // Differing lengths end the check at once, which also keeps GetHashCode consistent,
            // because that hash depends only on the lengths.
            if (array1.Length != array2.Length) return false;
            List<Guid> list = new List<Guid>(array2);

            for (int i = 0; i < array1.Length; i++)
            {
                // Membership is looked up in array2, so order is ignored: {A, B} and {B, A}
                // compare equal.
                if (!list.Contains(array1[i])) return false;
            }

            return true;
        }

        /// <summary>
        /// Возвращает хэш код
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Each count is shifted into its own byte position, e.g. counts 2, 1, 0, 3 give 2 ^
            // 256 ^ 0 ^ 50331648 = 50331906; objects that Equals treats as equal have the same
            // lengths and therefore the same hash.
            return m_allowedRolesId.Count ^
                (m_allowedRolesGroupsId.Count << 8) ^
                (m_unallowedRolesId.Count << 16) ^
                (m_unallowedRolesGroupsId.Count << 24);
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Возвращает копию объекта безопасности
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // The clone starts with its own empty lists from the parameterless constructor and
            // then receives the entries; since Guid is a value type, the copy shares no state with
            // the original.
            SecurityObject clone = new SecurityObject();
            clone.m_allowedRolesGroupsId.AddRange(this.m_allowedRolesGroupsId);
            clone.m_allowedRolesId.AddRange(this.m_allowedRolesId);
            clone.m_unallowedRolesGroupsId.AddRange(this.m_unallowedRolesGroupsId);
            clone.m_unallowedRolesId.AddRange(this.m_unallowedRolesId);
            return clone;
        }

        /// <summary>
        /// Сравнивание двух объектов безопасности
        /// </summary>
        /// <param name="obj1"></param>
        /// <param name="obj2"></param>
        /// <returns></returns>
        public static bool operator ==(SecurityObject obj1, SecurityObject obj2)
        {
            // Object.Equals returns true when both are null, false when only one is, and otherwise
            // calls the overridden Equals.
            return Object.Equals(obj1, obj2);
        }

        /// <summary>
        /// Сравнивание двух объектов безопасности
        /// </summary>
        /// <param name="obj1"></param>
        /// <param name="obj2"></param>
        /// <returns></returns>
        public static bool operator !=(SecurityObject obj1, SecurityObject obj2)
        {
            return !Object.Equals(obj1, obj2);
        }

        #endregion

        #region ICustomSerializable Members

        /// <summary>
        /// Сериализует объект безопасности.
        /// </summary>
        /// <param name="serializer"></param>
        public void Serialize(ICustomSerializer serializer)
        {
            if (serializer == null) throw new ArgumentNullException("serializer", Res.Strings.ArgumentNull);

            // The version number goes first so that Deserialize can reject an unknown layout; the
            // four collections that follow must keep this order, because Deserialize reads them in
            // the same sequence.
            serializer.Write(1); // версия
            CustomSerializerHelper.WriteCollection(serializer, (IList<Guid>)m_allowedRolesId);
            CustomSerializerHelper.WriteCollection(serializer, (IList<Guid>)m_allowedRolesGroupsId);
            CustomSerializerHelper.WriteCollection(serializer, (IList<Guid>)m_unallowedRolesId);
            CustomSerializerHelper.WriteCollection(serializer, (IList<Guid>)m_unallowedRolesGroupsId);
        }

        /// <summary>
        /// Десериализует объект безопасности
        /// </summary>
        /// <param name="deserializer"></param>
        public void Deserialize(ICustomDeserializer deserializer)
        {
            if (deserializer == null) throw new ArgumentNullException("deserializer", Res.Strings.ArgumentNull);

            int version = deserializer.ReadInt32(); // версия сериализации
            // Only layout version 1 is understood; any other value throws before any list is
            // touched.
            if (version != 1) throw new System.NotImplementedException();

            // The fields are readonly, so the data is read into the list instances the object
            // already holds, in the order Serialize wrote them.
            CustomSerializerHelper.ReadCollection(deserializer, (IList<Guid>)m_allowedRolesId);
            CustomSerializerHelper.ReadCollection(deserializer, (IList<Guid>)m_allowedRolesGroupsId);
            CustomSerializerHelper.ReadCollection(deserializer, (IList<Guid>)m_unallowedRolesId);
            CustomSerializerHelper.ReadCollection(deserializer, (IList<Guid>)m_unallowedRolesGroupsId);
        }

        #endregion

        #region ISerializable Members

        /// <summary>
        /// Конструктор, необходимый для десериализации.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected SecurityObject(SerializationInfo info, StreamingContext context)
        {
            // The key names read here must match those written in GetObjectData, or GetValue fails
            // for the missing entry.
            if (info == null) throw new ArgumentNullException("info", Res.Strings.ArgumentNull);

            m_allowedRolesId = (List<Guid>)info.GetValue("allowedRolesId", typeof(List<Guid>));
            m_allowedRolesGroupsId = (List<Guid>)info.GetValue("allowedRolesGroupsId", typeof(List<Guid>));
            m_unallowedRolesId = (List<Guid>)info.GetValue("unallowedRolesId", typeof(List<Guid>));
            m_unallowedRolesGroupsId = (List<Guid>)info.GetValue("unallowedRolesGroupsId", typeof(List<Guid>));
        }

        /// <summary>
        /// Сериализует объект безопасности
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info", Res.Strings.ArgumentNull);

            // Whole lists are stored under fixed names; the deserialization constructor reads them
            // back as List<Guid> under the same keys.
            info.AddValue("allowedRolesId", m_allowedRolesId);
            info.AddValue("allowedRolesGroupsId", m_allowedRolesGroupsId);
            info.AddValue("unallowedRolesId", m_unallowedRolesId);
            info.AddValue("unallowedRolesGroupsId", m_unallowedRolesGroupsId);
        }
        #endregion

        #region Fields
        /// <summary>
        /// The fields are readonly, so the list instances are fixed once a constructor assigns
        /// them, and only their contents change afterwards, as in Clone and Deserialize.
        /// </summary>
        private readonly List<Guid> m_allowedRolesId;
        private readonly List<Guid> m_allowedRolesGroupsId;
        private readonly List<Guid> m_unallowedRolesId;
        private readonly List<Guid> m_unallowedRolesGroupsId;
        #endregion
    }
}

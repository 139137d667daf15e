using Ralvatix.Tools.Binding;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Utilities;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;

namespace Ralvatix.Tools.Scripting.Arguments
{
    /// <summary>
    /// Представляет атрибут скрипта.
    /// </summary>
    [Serializable()]
    public sealed class Argument : ISerializable, ICustomSerializable, ICloneable
    {
        /// <summary>
        /// Текущая версия.
        /// </summary>
        private const int Version = 1;

        /// <summary>
        /// Идентификатор.
        /// </summary>
        internal Guid m_id;

        /// <summary>
        /// Имя.
        /// </summary>
        internal string m_name;

        /// <summary>
        /// Псевдоним.
        /// </summary>
        internal string m_nameAlias;

        /// <summary>
        /// Имя атрибута в скрипте.
        /// </summary>
        internal string m_nameForScript;

        /// <summary>
        /// Код типа аргумента.
        /// </summary>
        internal AttributeValue.TypeCode m_typeCode;

        /// <summary>
        /// Значение атрибута по умолчанию.
        /// </summary>
        internal AttributeValue m_defaultValue;

        /// <summary>
        /// Биндер аргумента.
        /// </summary>
        internal ObjectBinder m_objectBinder;

        /// <summary>
        /// Признак, что данный аргумент передаётся в скрипт при запуске.
        /// </summary>
        internal bool m_isStartScript;

        /// <summary>
        /// Связь аргумента с сущностью.
        /// </summary>
        internal BoundValue m_bindedValue;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="Argument"/> со случайно сгенерированным именем и типом <see cref="AttributeValue.TypeCode.Object"/>.
        /// </summary>
        public Argument()
            :this("_" + System.Guid.NewGuid().ToString("N"), AttributeValue.TypeCode.Object)
        {
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="Argument"/> используя заданное имя и тип.
        /// </summary>
        /// <param name="name">Имя аргумента.</param>
        /// <param name="typeCode">Тип аргументов.</param>
        public Argument(string name, AttributeValue.TypeCode typeCode)
            : this(name, name, typeCode, true)
        {
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="Argument"/> используя заданные имя, псевдоним и тип.
        /// </summary>
        /// <param name="name">Имя аргумента.</param>
        /// <param name="nameAlias">Имя аргумента в скрипте.</param>
        /// <param name="typeCode">Тип аргументов.</param>
        public Argument(string name, string nameAlias, AttributeValue.TypeCode typeCode)
            :this(name, nameAlias, typeCode, true)
        {
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="Argument"/> используя заданные имя, псевдоним, тип и признак передачи в скрипт при запуске.
        /// </summary>
        /// <param name="name">Имя аргумента.</param>
        /// <param name="nameAlias">Псевдоним аргумента.</param>
        /// <param name="typeCode">Тип аргумента.</param>
        /// <param name="isStartScript">Признак передачи аргумента в скрипт при запуске.</param>
        public Argument(string name, string nameAlias, AttributeValue.TypeCode typeCode, bool isStartScript)
        {
            // The alias may be empty but not null. ToString shows a placeholder for an empty
            // alias.
            Utilities.Constraints.CheckNotNullOrEmpty(name, "name");
            Utilities.Constraints.CheckNotNull(nameAlias, "nameAlias");

            m_id = System.Guid.NewGuid();
            m_name = name;

            // The script name is derived once, here. A valid identifier is kept as it is, and any
            // other name is converted.
            if (!Utilities.StringUtilities.IsValidNameForIdentifier(name))
            {
                m_nameForScript = Utilities.StringUtilities.ConvertNameToIdentifier(name);
            }
            else
            {
                m_nameForScript = name;
            }

            m_nameAlias = nameAlias;
            m_typeCode = typeCode;
            m_defaultValue = new AttributeValue(typeCode);
            m_isStartScript = isStartScript;
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="Argument"/> с сериализованными данными.
        /// </summary>
        /// <param name="info"> Объект SerializationInfo, в котором хранятся данные сериализации объекта..</param>
        /// <param name="context">Поток StreamingContext, содержащий данные в сериализованном виде.</param>
        private Argument(SerializationInfo info, StreamingContext context)
        {
            Constraints.CheckNotNull(info, "info");

            // The "_" prefixes and "m_isScriptRun" are stored key names. Renaming them breaks
            // reading previously saved data.
            m_id = (System.Guid)info.GetValue("_guid", typeof(System.Guid));
            m_nameForScript = info.GetString("_nameForScript");

            // Older data lacks the original name, so the script identifier stands in for it.
            if (SerializationUtilities.IsValueExists("m_originalNameForScript", info))
            {
                m_name = info.GetString("m_originalNameForScript");
            }
            else
            {
                m_name = m_nameForScript;
            }
            m_nameAlias = info.GetString("_nameAlias");
            m_typeCode = (AttributeValue.TypeCode)info.GetValue("_typeCode", typeof(AttributeValue.TypeCode));
            m_defaultValue = (AttributeValue)info.GetValue("_defaultValue", typeof(AttributeValue));
            m_objectBinder = (ObjectBinder)info.GetValue("_objectBinder", typeof(ObjectBinder));
            m_isStartScript = info.GetBoolean("m_isScriptRun");
        }

        #region Properties

        /// <summary>
        /// Возвращает уникальный идентификатор.
        /// </summary>
        public Guid Id
        {
            get
            {
                return m_id;
            }
        }

        /// <summary>
        /// Возвращает имя.
        /// </summary>
        public string Name
        {
            get
            {
                return m_name;
            }
        }

        /// <summary>
        /// Возвращает имя атрибута в скрипте.
        /// </summary>
        public string NameForScript
        {
            get
            {
                return m_nameForScript;
            }
        }

        /// <summary>
        /// Возвращает псевдоним.
        /// </summary>
        public string NameAlias
        {
            get
            {
                return m_nameAlias;
            }
        }

        /// <summary>
        /// Возвращает код типа аргумента.
        /// </summary>
        public AttributeValue.TypeCode TypeCode
        {
            get
            {
                return m_typeCode;
            }
        }

        /// <summary>
        /// Возвращает значение атрибута по умолчанию.
        /// </summary>
        public AttributeValue DefaultValue
        {
            get
            {
                return m_defaultValue;
            }
        }

        /// <summary>
        /// Биндер аргумета.
        /// </summary>
        public ObjectBinder ObjectBinder
        {
            get { return m_objectBinder; }
        }

        /// <summary>
        /// Признак передачи в скрипта при запуске.
        /// </summary>
        public bool IsStartScript
        {
            get { return m_isStartScript; }
            set { m_isStartScript = value; }
        }

        /// <summary>
        /// Получает значение аргумента.
        /// </summary>
        public AttributeValue AttributeValue
        {
            get
            {
                // An unbound argument returns a fresh empty value of its type, not DefaultValue.
                return BoundValue == null ?
                    new AttributeValue(m_typeCode) :
                    BoundValue.GetValue();
            }
            set
            {
                // Setting the value on an unbound argument is silently ignored.
                if (BoundValue != null)
                {
                    BoundValue.SetValue(value);
                }
            }
        }

        /// <summary>
        /// Объект хранящий связанную сущность.
        /// </summary>
        /// <remarks>
        /// При пересвязывании является новым объектом, старое значение 
        /// перестает быть связанным с аргументом.
        /// </remarks>
        public BoundValue BoundValue
        {
            get {return m_bindedValue;}
            set {m_bindedValue = value;}
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Возвращет строку, подходящую для отображения аттрибута в пользовательском интерфейсе..
        /// </summary>
        /// <returns>Cтрока, отображающая аттрибут.</returns>
        public override string ToString()
        {
            // A null or empty alias is shown as a localised placeholder, never as an empty string.
            if (NameAlias == null)
            {
                return Resources.Strings.NA;
            }
            
            if (NameAlias.Length == 0)
            {
                return Resources.Strings.NA;
            }

            return NameAlias;
        }
        
        #region ICloneable Members

        /// <summary>
        /// Создает новый объект, являющийся копией текущего экземпляра.
        /// </summary>
        /// <returns>Новый объект, являющийся копией данного экземпляра.</returns>
        public object Clone()
        {
            Argument clone = (Argument)MemberwiseClone();

            if (m_objectBinder != null)
            {
                // The binder is deep-copied so that rebinding the clone does not change the
                // original. The live bound value is dropped and must be connected again.
                clone.m_objectBinder = (ObjectBinder)m_objectBinder.Clone();
            }
            clone.m_bindedValue = null;
            // m_defaultValue must be non-null, because every constructor and every deserializer
            // path sets it.
            clone.m_defaultValue = (AttributeValue)m_defaultValue.Clone();

            return clone;
        }

        #endregion

        #region ISerializable Members

        /// <summary>
        /// Выполняет сериализацию данных.
        /// </summary>
        /// <param name="info">Объект SerializationInfo, который необходимо заполнить данными.</param>
        /// <param name="context">Контекст назначения сериализации.</param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            Utilities.Constraints.CheckNotNull(info, "info");

            info.AddValue("_defaultValue", m_defaultValue);
            info.AddValue("_guid", m_id);
            info.AddValue("_nameForScript", m_nameForScript);
            info.AddValue("_nameAlias", m_nameAlias);
            info.AddValue("_typeCode", m_typeCode);
            info.AddValue("_objectBinder", m_objectBinder);
            info.AddValue("m_isScriptRun", m_isStartScript);
            info.AddValue("m_originalNameForScript", m_name);
        }

        #endregion

        #region ICustomSerializable

        /// <summary>
        /// Сериализация объекта.
        /// </summary>
        /// <param name="serializer">Cериализатор.</param>
        public void Serialize(ICustomSerializer serializer)
        {
            Utilities.Constraints.CheckNotNull(serializer, "serializer");

            // The write order is the format. Deserialize reads the fields in exactly this order,
            // and m_name comes last.
            serializer.Write(Version);
            serializer.Write((ICustomSerializable)m_defaultValue);
            CustomSerializerHelper.WriteGuid(serializer, m_id);
            serializer.Write(m_nameForScript);
            serializer.Write(m_nameAlias);
            serializer.Write((int)m_typeCode);
            serializer.Write((ICustomSerializable)m_objectBinder);
            serializer.Write(m_isStartScript);
            serializer.Write(m_name);
        }

        /// <summary>
        /// Десериализация объекта
        /// </summary>
        /// <param name="deserializer">Десериализатор.</param>
        public void Deserialize(ICustomDeserializer deserializer)
        {
            Utilities.Constraints.CheckNotNull(deserializer, "deserializer");

            int version = deserializer.ReadInt32();

            if (version == Version)
            {
                m_defaultValue = deserializer.ReadObject<AttributeValue>();
                m_id = CustomSerializerHelper.ReadGuid(deserializer);
                m_nameForScript = deserializer.ReadString();
                m_nameAlias = deserializer.ReadString();
                m_typeCode = (AttributeValue.TypeCode)deserializer.ReadInt32();
                // The binder may be null when written. A null binder is read back through this
                // registered-object call.
                m_objectBinder = deserializer.ReadRegisteregObject<ObjectBinder>();
                m_isStartScript = deserializer.ReadBoolean();
                m_name = deserializer.ReadString();
            }
            else
            {
                // Only version 1 is understood. Any other version throws before any field is
                // changed.
                throw new NotImplementedException(
                    StringUtilities.Format(Resources.Strings.InvalidVersion, version));
            }
        }

        #endregion

        #endregion
    }
}

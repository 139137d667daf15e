using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Scripting.Arguments
{
    /// <summary>
    /// Строитель для создания аргументов.
    /// </summary>
    public sealed class ArgumentBuilder
    {
        #region Fields

        /// <summary>
        /// Идентификатор.
        /// </summary>
        private readonly System.Guid m_id;

        /// <summary>
        /// Имя.
        /// </summary>
        private string m_name;

        /// <summary>
        /// Псевдоним.
        /// </summary>
        private string m_nameAlias;

        /// <summary>
        /// Имя атрибута в скрипте.
        /// </summary>
        private string m_nameForScript;

        /// <summary>
        /// Код типа аргумента.
        /// </summary>
        private AttributeValue.TypeCode m_typeCode;

        /// <summary>
        /// Значение атрибута по умолчанию.
        /// </summary>
        private AttributeValue m_defaultValue;

        /// <summary>
        /// Биндер аргумента.
        /// </summary>
        private ObjectBinder m_objectBinder;

        /// <summary>
        /// Признак, что данный аргумент передаётся в скрипт при запуске.
        /// </summary>
        private bool m_isStartScript;

        #endregion

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="ArgumentBuilder"/> используя заданное имя и тип.
        /// </summary>
        /// <param name="name">Имя аргумента.</param>
        /// <param name="typeCode">Тип аргументов.</param>
        public ArgumentBuilder(string name, AttributeValue.TypeCode typeCode)
        {
            Utilities.Constraints.CheckNotNullOrEmpty(name, "name");

            m_id = System.Guid.NewGuid();
            // Assigning through the NameForScript setter sets both the name and the script
            // identifier. A name that is not a valid identifier is converted, so the identifier
            // can differ from the name.
            NameForScript = name;
            // The alias starts as the raw name, not the converted identifier, so the display text
            // keeps whatever the user typed.
            m_nameAlias = name;
            m_typeCode = typeCode;
            // The default value is created from the type code here. Changing TypeCode later does
            // not rebuild it, so the two can drift apart.
            m_defaultValue = new AttributeValue(typeCode);
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="ArgumentBuilder"/> используя заданный аргумент.
        /// </summary>
        /// <param name="argument">Аргумент .</param>
        public ArgumentBuilder(Argument argument)
        {
            // The builder copies every field, including the Id, so ToArgument gives back an
            // argument with the same identity. The default value and binder are shared by
            // reference, not cloned.
            m_id = argument.m_id;
            m_name = argument.m_name;
            m_nameAlias = argument.m_nameAlias;
            m_nameForScript = argument.m_nameForScript;
            m_typeCode = argument.m_typeCode;
            m_defaultValue = argument.m_defaultValue;
            m_objectBinder = argument.m_objectBinder;
            m_isStartScript = argument.m_isStartScript;
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="ArgumentBuilder"/> используя заданный аргумент.
        /// </summary>
        /// <param name="argument">Аргумент .</param>
        /// <param name="name">Имя.</param>
        /// <param name="userName">Имя под которым аргумент будет отображàтся в аргументах скрипта.</param>
        public ArgumentBuilder(Argument argument, string name, string userName)
        {
            // Here the name and the script name are taken as given and not converted. A name that
            // is not a valid identifier reaches the script unchanged.
            m_id = argument.m_id;
            m_name = name;
            m_nameAlias = userName;
            m_nameForScript = name;
            m_typeCode = argument.m_typeCode;
            m_defaultValue = argument.m_defaultValue;
            m_objectBinder = argument.m_objectBinder;
            m_isStartScript = argument.m_isStartScript;
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="ArgumentBuilder"/> используя заданный аргумент.
        /// </summary>
        /// <param name="argument">Аргумент .</param>
        /// <param name="name">Имя.</param>
        public ArgumentBuilder(Argument argument, string name)
        {
            // Keeps the source's alias and replaces only the name. As with the previous
            // constructor, the name is used as the script identifier without validation.
            m_id = argument.m_id;
            m_name = name;
            m_nameAlias = argument.m_nameAlias;
            m_nameForScript = name;
            m_typeCode = argument.m_typeCode;
            m_defaultValue = argument.m_defaultValue;
            m_objectBinder = argument.m_objectBinder;
            m_isStartScript = argument.m_isStartScript;
        }

        #region Properties

        /// <summary>
        /// Уникальный идентификатор.
        /// </summary>
        public System.Guid Id
        {
            get
            {
                return m_id;
            }
        }

        /// <summary>
        /// Имя.
        /// </summary>
        public string Name
        {
            get
            {
                return m_name;
            }
        }

        /// <summary>
        /// Псевдоним.
        /// </summary>
        public string NameAlias
        {
            get
            {
                return m_nameAlias;
            }

            set
            {
                // An empty alias is rejected here, although the Argument constructor accepts an
                // empty alias and ToString then shows a placeholder for it.
                Utilities.Constraints.CheckNotNullOrEmpty(value, "NameAlias");
                m_nameAlias = value;
            }
        }

        /// <summary>
        /// Имя атрибута в скрипте.
        /// </summary>
        public string NameForScript
        {
            get
            {
                return m_nameForScript;
            }

            set
            {
                Utilities.Constraints.CheckNotNullOrEmpty(value, "NameForScript");

                // Name always takes the raw value, and only m_nameForScript is normalised.
                // Example: a value that fails the identifier check is stored unchanged in Name and
                // converted in NameForScript.
                m_name = value;
                if (!Utilities.StringUtilities.IsValidNameForIdentifier(value))
                {
                    m_nameForScript = Utilities.StringUtilities.ConvertNameToIdentifier(value);
                }
                else
                {
                    m_nameForScript = value;
                }
            }
        }

        /// <summary>
        /// Код типа аргумента.
        /// </summary>
        public AttributeValue.TypeCode TypeCode
        {
            get
            {
                return m_typeCode;
            }

            set
            {
                // Only the code changes here. DefaultValue keeps whatever type it had until it is
                // assigned separately.
                m_typeCode = value;
            }
        }

        /// <summary>
        /// Значение атрибута по умолчанию.
        /// </summary>
        public AttributeValue DefaultValue
        {
            get
            {
                return m_defaultValue;
            }

            set
            {
                m_defaultValue = value;
            }
        }

        /// <summary>
        /// Биндер аргумента.
        /// </summary>
        public ObjectBinder ObjectBinder
        {
            get { return m_objectBinder; }
            set { m_objectBinder = value; }
        }

        /// <summary>
        /// Признак передачи в скрипта при запуске.
        /// </summary>
        public bool IsStartScript
        {
            get { return m_isStartScript; }
            set { m_isStartScript = value; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Получает <see cref="Argument"/> на основе <see cref="ArgumentBuilder"/>.
        /// </summary>
        /// <returns>Аргумент.</returns>
        public Argument ToArgument()
        {
            // The constructor's generated Id and default value are overwritten straight away. It
            // is called only to get an instance, because the fields are internal to Argument.
            Argument argument = new Argument(m_name, m_typeCode);
            argument.m_id = m_id;
            argument.m_name = m_name;
            argument.m_nameAlias = m_nameAlias;
            argument.m_nameForScript = m_nameForScript;
            argument.m_typeCode = m_typeCode;
            argument.m_defaultValue = m_defaultValue;
            argument.m_objectBinder = m_objectBinder;
            // The bound value is not carried over, so a built argument starts unbound until
            // AddAssemblyReferences connects it again.
            argument.m_isStartScript = m_isStartScript;

            return argument;
        }
        #endregion
    }
}

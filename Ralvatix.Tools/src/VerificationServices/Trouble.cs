namespace Ralvatix.Tools.VerificationServices {
    using System;

    using Resources;

    /// <summary>
    /// Описывает проблемы в единичном объекте.
    /// </summary>
    public class Trouble : IDisposable {
        #region Managed
        /// <summary>
        /// One factory instance is shared by every Trouble and returned by Factory.
        /// </summary>
        private static TroubleFactory m_troubleFactory = new TroubleFactory ();
        #endregion

        /// <summary>
        /// Internal so other code in the assembly can set the containing group; subclasses read it
        /// through Owner.
        /// </summary>
        internal TroubleGroup m_owner;

        private readonly string m_name;
        private readonly string m_description;
        private readonly string m_details;
        private readonly bool m_iswarning;
        private bool m_isFixed = false;

        /// <summary>
        /// Создает описание проблемы.
        /// </summary>
        /// <param name="name">Название проблемы.</param>
        /// <param name="description">Описание проблемы.</param>
        public Trouble(string name, string description) : this(name, description, string.Empty, false) {
        }
        /// <summary>
        /// Создает описание проблемы.
        /// </summary>
        /// <param name="name">Название проблемы.</param>
        /// <param name="description">Описание проблемы.</param>
        /// <param name="details">Уточнение проблемы.</param>
        public Trouble(string name, string description, string details) : this(name, description, details, false) {
        }

        /// <summary>
        /// Name, description and details must be non-null, but empty strings are accepted. The
        /// shorter constructors pass an empty details string and false for the warning flag.
        /// </summary>
        public Trouble(string name, string description, string details, bool iswarning) {
            if ( name == null ) {
                throw new ArgumentNullException(nameof( name ), Strings.ArgumentNull);
            }
            if ( description == null ) {
                throw new ArgumentNullException(nameof( description ), Strings.ArgumentNull);
            }
            if ( details == null ) {
                throw new ArgumentNullException(nameof( details ), Strings.ArgumentNull);
            }

            m_name = name;
            m_description = description;
            m_details = details;
            m_iswarning = iswarning;
        }

        /// <summary>
        /// Фабрика проблем.
        /// </summary>
        public static TroubleFactory Factory {
            get {
                return m_troubleFactory;
            }
        }

        /// <summary>
        /// Название проблемы.
        /// </summary>
        public string Name {
            get {
                return m_name;
            }
        }

        /// <summary>
        /// Описание проблемы.
        /// </summary>
        public string Description {
            get {
                return m_description;
            }
        }

        /// <summary>
        /// Уточнение проблемы.
        /// </summary>
        public string Details {
            get {
                return m_details;
            }
        }

        /// <summary>
        /// Флаг окаывающий является ли проблема предупреждением.
        /// </summary>
        public bool IsWarning {
            get {
                return m_iswarning;
            }
        }

        /// <summary>
        /// Имеется ли выполняемый код устранения проблемы.
        /// </summary>
        public virtual bool IsHasFix {
            // The base class has no fix: this reports false and Fix does nothing, so a subclass
            // that supplies a fix overrides both.
            get {
                return false;
            }
        }

        /// <summary>
        /// Исправлена ли проблема.
        /// </summary>
        public bool IsFixed {
            get {
                return m_isFixed;
            }
            // Only subclasses can mark the trouble fixed; nothing in this class sets it.
            protected set {
                m_isFixed = value;
            }
        }

        /// <summary>
        /// Группа проблем содержащая данную проблему.
        /// </summary>
        protected TroubleGroup Owner {
            get {
                return m_owner;
            }
        }

        /// <summary>
        /// Исправляет проблему.
        /// </summary>
        public virtual void Fix() {
        }

        /// <summary>
        /// Nothing to release here; virtual so subclasses can free their own resources.
        /// </summary>
        public virtual void Dispose() {}
    }
}

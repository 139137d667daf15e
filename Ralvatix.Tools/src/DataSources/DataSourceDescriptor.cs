/*
 * Holds the settings of a data source that can be edited: name, description, read-only flag and
 * refresh settings. Every property change that counts as an edit goes through SetProperty. It
 * rejects edits on a read-only descriptor, opens an undo transaction under the owner's policy,
 * marks the descriptor dirty and raises PropertyChanged. Derived classes supply the owner, the
 * schema query and the DataSource they create. The fields are stored both by .NET serialization,
 * which leaves out the events and the dirty flag, and by the custom binary format of Serialize and
 * Deserialize, which must read the fields back in the order they were written.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Runtime.Serialization;

using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.DataSources.Design;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.DataSources
{
    /// <summary>
    /// Описатель источника данных: имя, описание, период обновления и схема таблицы, из которого
    /// создается <see cref="DataSource"/>.
    /// </summary>
    [Serializable]
    public abstract class DataSourceDescriptor : INamed, IReadOnlyState, IDirtyState, INotifyPropertyChanged,
        ICustomSerializable, IVisitable, ICloneable, IDeserializationCallback
    {
        /// <summary>
        /// Written first by Serialize and checked by Constraints.CheckVersion on reading, before
        /// any field is read.
        /// </summary>
        private const int Version = 1;

        private string m_name;
        private string m_description;
        private bool m_isReadOnly;
        private int m_refreshPeriod;
        private string m_refreshPeriodParameter;
        private TimeUnit m_refreshPeriodTimeUnit;

        /// <summary>
        /// Neither format stores this flag, so a deserialized descriptor starts with IsDirty false.
        /// </summary>
        [NonSerialized]
        private bool m_isDirty;

        #region Constructors

        protected DataSourceDescriptor(string name, bool isReadOnly)
            : this(name, string.Empty, isReadOnly, 0, string.Empty)
        {
        }

        /// <summary>
        /// Each new descriptor gets a fresh Guid. Null description and parameter become empty
        /// strings, so the Length check in GetExplotableParameters never meets null on a descriptor
        /// built here.
        /// </summary>
        protected DataSourceDescriptor(string name, string description, bool isReadOnly, int refreshPeriod, string refreshPeriodParameter)
        {
            Id = Guid.NewGuid();
            m_name = name;
            m_description = description ?? string.Empty;
            m_isReadOnly = isReadOnly;
            m_refreshPeriod = refreshPeriod;
            m_refreshPeriodParameter = refreshPeriodParameter ?? string.Empty;
            m_refreshPeriodTimeUnit = TimeUnit.Second;
        }

        /// <summary>
        /// Fills every base field, Id included, from the stream through the non-virtual
        /// Deserialize. No events are raised and the descriptor is not marked dirty.
        /// </summary>
        protected DataSourceDescriptor(ICustomDeserializer deserializer)
        {
            Deserialize(deserializer);
        }

        #endregion Constructors

        #region Events

        /// <summary>
        /// The field: target keeps subscribers out of .NET serialization; Clone clears them
        /// separately.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        [field: NonSerialized]
        public event PropertyChangedEventHandler IsReadOnlyChanged;

        [field: NonSerialized]
        public event EventHandler<NameChangedEventArgs> NameChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion Events

        #region Properties

        [Browsable(false)]
        public Guid Id { get; set; }

        /// <summary>
        /// Владелец описателя (презентация, отчет, ...).
        /// </summary>
        [Browsable(false)]
        public abstract object Owner { get; set; }

        [Browsable(false)]
        public string Name
        {
            get { return m_name; }
            // SetProperty has already raised PropertyChanged. NameChanged follows only when the
            // name really changed and carries the old name. A rejected edit throws before either
            // event.
            set
            {
                string oldName = m_name;
                SetProperty(ref m_name, value, "Name");
                var handler = NameChanged;
                if (handler != null && oldName != m_name)
                    handler(this, new NameChangedEventArgs("Name", oldName));
            }
        }

        /// <summary>
        /// FullName is the bare name, with no path or owner prefix.
        /// </summary>
        [Browsable(false)]
        public string FullName
        {
            get { return m_name; }
        }

        [Browsable(false)]
        public bool IsVisibleName
        {
            get { return true; }
        }

        [Browsable(false)]
        public string Description
        {
            get { return m_description; }
            set { SetProperty(ref m_description, value ?? string.Empty, "Description"); }
        }

        /// <summary>
        /// Период обновления в единицах <see cref="RefreshPeriodTimeUnit"/>; 0 - без обновления.
        /// </summary>
        [Browsable(false)]
        public int RefreshPeriod
        {
            get { return m_refreshPeriod; }
            set { SetProperty(ref m_refreshPeriod, value, "RefreshPeriod"); }
        }

        /// <summary>
        /// Имя параметра, задающего период обновления; пустая строка - параметр не задан.
        /// </summary>
        [Browsable(false)]
        public string RefreshPeriodParameter
        {
            get { return m_refreshPeriodParameter; }
            set { SetProperty(ref m_refreshPeriodParameter, value ?? string.Empty, "RefreshPeriodParameter"); }
        }

        [Browsable(false)]
        public TimeUnit RefreshPeriodTimeUnit
        {
            get { return m_refreshPeriodTimeUnit; }
            set { SetProperty(ref m_refreshPeriodTimeUnit, value, "RefreshPeriodTimeUnit"); }
        }

        /// <summary>
        /// Имя таблицы данных источника.
        /// </summary>
        [Browsable(false)]
        public virtual string TableName
        {
            get { return Name; }
        }

        [Browsable(false)]
        public virtual bool IsReadOnly
        {
            get { return m_isReadOnly; }
            // Bypasses SetProperty, so toggling the flag records no undo step, leaves IsDirty as
            // it is and raises IsReadOnlyChanged instead of PropertyChanged.
            set
            {
                if (m_isReadOnly == value) return;
                m_isReadOnly = value;
                var handler = IsReadOnlyChanged;
                if (handler != null)
                    handler(this, new PropertyChangedEventArgs("IsReadOnly"));
            }
        }

        [Browsable(false)]
        public virtual bool IsDirty
        {
            get { return m_isDirty; }
            set { m_isDirty = value; }
        }

        [Browsable(false)]
        protected UndoPolicy UndoPolicy
        {
            // Uses the owner's own policy when the owner provides one, otherwise the current
            // global policy.
            get
            {
                var provider = Owner as IUndoPolicyProvider;
                return provider != null ? provider.UndoPolicy : UndoPolicy.Current;
            }
        }

        #endregion Properties

        #region Methods

        public virtual bool GetPropertyReadOnlyState(string propertyName)
        {
            return IsReadOnly;
        }

        /// <summary>
        /// Разрешено ли автообновление источника.
        /// </summary>
        public virtual bool AllowAutoRefresh()
        {
            // With no owner, or an owner that does not implement IDataSourceDescriptorControl,
            // auto-refresh is allowed.
            var control = Owner as IDataSourceDescriptorControl;
            return control == null || control.AllowAutoRefresh;
        }

        public DataTable QuerySchema()
        {
            return QuerySchema(false);
        }

        public DataTable QuerySchema(bool fullRefresh)
        {
            // Asks for the schema with an empty set of parameter values.
            return QuerySchema(new ParameterValuesCollection(new List<ParameterValue>()), fullRefresh);
        }

        /// <summary>
        /// Возвращает схему (пустую таблицу) данных источника.
        /// </summary>
        protected abstract DataTable QuerySchema(ParameterValuesCollection parameters, bool fullRefresh);

        public abstract DataSource CreateDataSource(IDataSourcesAndParametersRuntimeProvider dataRuntimeProvider);

        public abstract void AcceptVisitor(Visitor visitor);

        /// <summary>
        /// Имена параметров, которые использует источник.
        /// </summary>
        public virtual string[] GetExplotableParameters()
        {
            // The base lists only the refresh-period parameter, and only when it is set. Overrides
            // can add the parameters a derived source uses.
            return m_refreshPeriodParameter.Length > 0 ? new[] { m_refreshPeriodParameter } : new string[0];
        }

        /// <summary>
        /// Описание источника для выгрузки в Excel.
        /// </summary>
        public virtual string GetInfoExportToExcel()
        {
            return Name;
        }

        /// <summary>
        /// Follows the rename of a parameter the source uses.
        /// </summary>
        /// <summary>
        /// A data source name is one part of the path of its editor page: not empty and without
        /// path separators.
        /// </summary>
        public static bool IsValidName(string name)
        {
            return PathUtilities.IsValidNameForPathPart(name);
        }

        /// <summary>
        /// Tells the data source that a parameter it may refer to by name was renamed.
        /// </summary>
        public void ParameterNameChanged(string oldName, string newName)
        {
            OnParameterNameChanged(oldName, newName);
        }

        protected virtual void OnParameterNameChanged(string oldName, string newName)
        {
            // Matches by exact ordinal comparison. The rename goes through the property setter, so
            // it is recorded for undo, marks the descriptor dirty and passes the read-only check.
            if (m_refreshPeriodParameter == oldName)
                RefreshPeriodParameter = newName;
        }

        public virtual void OnAdded()
        {
        }

        public virtual void OnRemoved()
        {
        }

        public virtual void OnDeserialization(object sender)
        {
        }

        /// <summary>
        /// Копия описателя с тем же идентификатором (по нему на описатель ссылаются привязки;
        /// вставка из буфера дает новый сам) и без подписчиков.
        /// </summary>
        public virtual object Clone()
        {
            // MemberwiseClone copies every field shallowly: strings, the Id and the dirty flag are
            // shared values. Clearing the three events stops the copy from notifying the
            // original's subscribers.
            var clone = (DataSourceDescriptor)MemberwiseClone();
            clone.PropertyChanged = null;
            clone.IsReadOnlyChanged = null;
            clone.NameChanged = null;
            return clone;
        }

        /// <summary>
        /// Order of steps: return early on an equal value, check read-only, open a transaction
        /// holding the old value, assign, mark dirty, notify, and commit. The transaction may be
        /// null, and then nothing is recorded. An exception from a PropertyChanged handler leaves
        /// the using block before Commit.
        /// </summary>
        private void SetProperty<T>(ref T field, T value, string propertyName)
        {
            // An unchanged value is no change, even on a read-only descriptor (its editor hands its text back on closing).
            if (EqualityComparer<T>.Default.Equals(field, value)) return;
            Constraints.CheckNotIsReadOnly(IsReadOnly);

            using (var transaction = PropertyCommand<T>.CreateTransaction(UndoPolicy, Strings.ItemChanged, this, propertyName, field))
            {
                field = value;
                IsDirty = true;
                OnPropertyChanged(propertyName);
                if (transaction != null)
                    transaction.Commit();
            }
        }

        #endregion Methods

        #region ICustomSerializable Members

        /// <summary>
        /// The Id is written as a length-prefixed 16-byte array and the time unit as an int. An
        /// override that calls this method first can append its own fields after these.
        /// </summary>
        public virtual void Serialize(ICustomSerializer serializer)
        {
            serializer.Write(Version);
            serializer.Write(Id.ToByteArray());
            serializer.Write(m_name);
            serializer.Write(m_description);
            serializer.Write(m_isReadOnly);
            serializer.Write(m_refreshPeriod);
            serializer.Write(m_refreshPeriodParameter);
            serializer.Write((int)m_refreshPeriodTimeUnit);
        }

        /// <summary>
        /// Reads the fields in the order Serialize writes them. The fields are assigned directly,
        /// with no undo, events or dirty flag. new Guid throws unless the byte array holds exactly
        /// 16 bytes.
        /// </summary>
        public void Deserialize(ICustomDeserializer deserializer)
        {
            Constraints.CheckVersion(deserializer.ReadInt32(), Version);
            Id = new Guid(deserializer.ReadBytes());
            m_name = deserializer.ReadString();
            m_description = deserializer.ReadString();
            m_isReadOnly = deserializer.ReadBoolean();
            m_refreshPeriod = deserializer.ReadInt32();
            m_refreshPeriodParameter = deserializer.ReadString();
            m_refreshPeriodTimeUnit = (TimeUnit)deserializer.ReadInt32();
        }

        #endregion ICustomSerializable Members
    }
}

/*
 * Describes one view parameter: its id, name, prompt, data type, default and available values with
 * their value types, and flags that the runtime factory reads. Descriptor properties are set
 * through SetProperty, which refuses changes while the parameter is read-only and ignores equal
 * values. For a real change it records the old value in an undo transaction, marks the parameter
 * dirty and raises PropertyChanged. Serialize and Deserialize write and read the fields in one
 * fixed order behind a version number. The custom format leaves out the owner, the dirty flag and
 * the read-only flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Parameters
{
    /// <summary>
    /// Описатель параметра представления: имя, подсказка, тип, значение по умолчанию и
    /// доступные значения.
    /// </summary>
    [Serializable]
    public class ViewParameter : IParameterDescriptor
    {
        /// <summary>
        /// Written first by Serialize; Deserialize compares the stored number with this one through
        /// CheckVersion.
        /// </summary>
        private const int Version = 1;

        private Guid m_parameterId;
        private string m_name;
        private string m_prompt;
        private bool m_hidden;
        private Type m_dataType;
        private object m_defaultValue;
        private ParameterValueType m_defaultValueType;
        private object m_availableValue;
        private ParameterValueType m_availableValueType;
        private bool m_multiValue;
        private bool m_allowBlankValue;
        private bool m_allowNullValue;
        private bool m_isReadOnly;

        [NonSerialized]
        private object m_owner;

        [NonSerialized]
        private bool m_isDirty;

        #region Constructors

        public ViewParameter(Type dataType)
            : this(string.Empty, dataType, null)
        {
        }

        public ViewParameter(string name, Type dataType, object defaultValue)
            : this(name, name, false, dataType, defaultValue)
        {
        }

        public ViewParameter(string name, string prompt, bool hidden, Type dataType, object defaultValue)
        {
            // Each construction gets a new id; a deserialized parameter takes its id from the
            // stream instead.
            m_parameterId = Guid.NewGuid();
            m_name = name;
            m_prompt = prompt;
            m_hidden = hidden;
            m_dataType = dataType;
            m_defaultValue = defaultValue;
            // Both value types start as Const, so the factory treats a DataTable stored here as a
            // constant table.
            m_defaultValueType = ParameterValueType.Const;
            m_availableValueType = ParameterValueType.Const;
        }

        protected ViewParameter(ICustomDeserializer deserializer)
        {
            Deserialize(deserializer);
        }

        public static ViewParameter Load(ICustomDeserializer deserializer)
        {
            return new ViewParameter(deserializer);
        }

        /// <summary>
        /// Default value of a parameter of <paramref name="type"/>: the empty string, a value
        /// type's default, or null.
        /// </summary>
        public static object CreateNewDefaultValue(Type type)
        {
            if (type == typeof(string))
                return string.Empty;
            // Examples: string gives "", int gives 0, DateTime gives DateTime.MinValue, and object
            // or a null type gives null.
            return type != null && type.IsValueType ? Activator.CreateInstance(type) : null;
        }

        /// <summary>
        /// Empty table of the values of a multi-value parameter of <paramref name="type"/>: a label
        /// column and a value column of that type, as the runtime values are laid out.
        /// </summary>
        public static System.Data.DataTable CreateNewDafaultMultiValue(Type type)
        {
            var table = new System.Data.DataTable("Values");
            table.Columns.Add(new System.Data.DataColumn("Label", typeof(string)) { Caption = Strings.LabelColumn });
            // The Value column has the parameter's type, or object when the type is null. This is
            // the column the factory's FirstRowValue reads from.
            table.Columns.Add(new System.Data.DataColumn("Value", type ?? typeof(object)) { Caption = Strings.ValueColumn });
            return table;
        }

        #endregion Constructors

        #region Events

        /// <summary>
        /// Subscribers are kept out of binary serialization of the [Serializable] object.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        [field: NonSerialized]
        public event PropertyChangedEventHandler IsReadOnlyChanged;

        [field: NonSerialized]
        public event EventHandler<NameChangedEventArgs> NameChanged;

        #endregion Events

        #region IParameterDescriptor Members

        public Guid ParameterID
        {
            get { return m_parameterId; }
            // Assigned directly: no read-only check, no undo record and no PropertyChanged.
            set { m_parameterId = value; }
        }

        public string Name
        {
            get { return m_name; }
            set
            {
                // The old name is captured before SetProperty overwrites the field. NameChanged is
                // raised only after a real change, and after PropertyChanged.
                string oldName = m_name;
                if (SetProperty(ref m_name, value, "Name"))
                {
                    var handler = NameChanged;
                    if (handler != null)
                        handler(this, new NameChangedEventArgs("Name", oldName));
                }
            }
        }

        public string FullName
        {
            // Always the same text as Name.
            get { return m_name; }
        }

        public bool IsVisibleName
        {
            get { return true; }
        }

        public string Prompt
        {
            get { return m_prompt; }
            set { SetProperty(ref m_prompt, value, "Prompt"); }
        }

        public bool Hidden
        {
            get { return m_hidden; }
            set { SetProperty(ref m_hidden, value, "Hidden"); }
        }

        public Type DataType
        {
            get { return m_dataType; }
            set { SetProperty(ref m_dataType, value, "DataType"); }
        }

        public object DefaultValue
        {
            get { return m_defaultValue; }
            set { SetProperty(ref m_defaultValue, value, "DefaultValue"); }
        }

        public ParameterValueType DefaultValueType
        {
            get { return m_defaultValueType; }
            set { SetProperty(ref m_defaultValueType, value, "DefaultValueType"); }
        }

        public object AvailableValue
        {
            get { return m_availableValue; }
            set { SetProperty(ref m_availableValue, value, "AvailableValue"); }
        }

        public ParameterValueType AvailableValueType
        {
            get { return m_availableValueType; }
            set { SetProperty(ref m_availableValueType, value, "AvailableValueType"); }
        }

        public bool MultiValue
        {
            get { return m_multiValue; }
            set { SetProperty(ref m_multiValue, value, "MultiValue"); }
        }

        public bool AllowBlankValue
        {
            get { return m_allowBlankValue; }
            set { SetProperty(ref m_allowBlankValue, value, "AllowBlankValue"); }
        }

        public bool AllowNullValue
        {
            get { return m_allowNullValue; }
            set { SetProperty(ref m_allowNullValue, value, "AllowNullValue"); }
        }

        public object Owner
        {
            get { return m_owner; }
            // Owner and IsDirty are assigned directly, bypassing the read-only check, undo and
            // events.
            set { m_owner = value; }
        }

        public bool IsDirty
        {
            get { return m_isDirty; }
            set { m_isDirty = value; }
        }

        public bool IsReadOnly
        {
            get { return m_isReadOnly; }
            set
            {
                // Assigning the same value does nothing. A real change raises IsReadOnlyChanged
                // rather than PropertyChanged, and it is not recorded for undo.
                if (m_isReadOnly == value) return;
                m_isReadOnly = value;
                var handler = IsReadOnlyChanged;
                if (handler != null)
                    handler(this, new PropertyChangedEventArgs("IsReadOnly"));
            }
        }

        public bool GetPropertyReadOnlyState(string propertyName)
        {
            // Every property shares the one read-only flag, whatever name is asked for.
            return m_isReadOnly;
        }

        public void AcceptVisitor(Visitor visitor)
        {
            // The visitor receives null as its second argument.
            visitor.Visit(this, null);
        }

        public void OnDeserialization(object sender)
        {
        }

        /// <summary>
        /// Копия параметра с тем же идентификатором, без владельца и подписчиков.
        /// </summary>
        public object Clone()
        {
            // MemberwiseClone copies fields shallowly. The clone keeps the same id, flags and
            // default and available value objects. Its event fields are cleared so that the
            // original's subscribers are not called by the clone.
            var clone = (ViewParameter)MemberwiseClone();
            clone.m_owner = null;
            clone.PropertyChanged = null;
            clone.IsReadOnlyChanged = null;
            clone.NameChanged = null;
            return clone;
        }

        public override string ToString()
        {
            return m_name;
        }

        #endregion IParameterDescriptor Members

        private bool SetProperty<T>(ref T field, T value, string propertyName)
        {
            // The read-only check runs before the equality test, so even assigning an unchanged
            // value to a read-only parameter goes through CheckNotIsReadOnly.
            Constraints.CheckNotIsReadOnly(m_isReadOnly);
            // EqualityComparer<T>.Default uses Equals, so an equal but distinct object counts as
            // unchanged: no undo record and no events.
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;

            var provider = m_owner as IUndoPolicyProvider;
            // The transaction receives the old field value before the assignment, so undo can
            // restore it. A null transaction is allowed and simply not committed.
            using (var transaction = PropertyCommand<T>.CreateTransaction(provider != null ? provider.UndoPolicy : UndoPolicy.Current,
                Strings.ItemChanged, this, propertyName, field))
            {
                field = value;
                m_isDirty = true;
                var handler = PropertyChanged;
                if (handler != null)
                    handler(this, new PropertyChangedEventArgs(propertyName));
                // If a PropertyChanged handler throws, Commit is skipped and the using block
                // disposes the uncommitted transaction.
                if (transaction != null)
                    transaction.Commit();
            }
            return true;
        }

        #region ICustomSerializable Members

        public void Serialize(ICustomSerializer serializer)
        {
            // The write order must match Deserialize field for field.
            serializer.Write(Version);
            // The Guid is stored as its 16-byte array and rebuilt from it in Deserialize.
            serializer.Write(m_parameterId.ToByteArray());
            serializer.Write(m_name);
            serializer.Write(m_prompt);
            serializer.Write(m_hidden);
            serializer.Write(m_dataType);
            // Each value is written before its value type, in the same order Deserialize reads
            // them.
            SerializeValue(serializer, m_defaultValue);
            serializer.Write((int)m_defaultValueType);
            SerializeValue(serializer, m_availableValue);
            serializer.Write((int)m_availableValueType);
            serializer.Write(m_multiValue);
            serializer.Write(m_allowBlankValue);
            serializer.Write(m_allowNullValue);
        }

        public void Deserialize(ICustomDeserializer deserializer)
        {
            Constraints.CheckVersion(deserializer.ReadInt32(), Version);
            m_parameterId = new Guid(deserializer.ReadBytes());
            m_name = deserializer.ReadString();
            m_prompt = deserializer.ReadString();
            m_hidden = deserializer.ReadBoolean();
            m_dataType = deserializer.ReadType();
            m_defaultValue = DeserializeValue(deserializer);
            m_defaultValueType = (ParameterValueType)deserializer.ReadInt32();
            m_availableValue = DeserializeValue(deserializer);
            m_availableValueType = (ParameterValueType)deserializer.ReadInt32();
            m_multiValue = deserializer.ReadBoolean();
            m_allowBlankValue = deserializer.ReadBoolean();
            m_allowNullValue = deserializer.ReadBoolean();
        }

        /// <summary>
        /// A value is kept as its type and its invariant text, or as a registered custom object.
        /// </summary>
        private static void SerializeValue(ICustomSerializer serializer, object value)
        {
            var serializable = value as ICustomSerializable;
            // Tag 0 means null, 1 means a type plus invariant text, and 2 means a
            // custom-serializable object. For example, an int 5 is written as 1, typeof(int), "5".
            serializer.Write(value == null ? 0 : serializable != null ? 2 : 1);
            if (serializable != null)
            {
                serializer.Write(serializable);
            }
            else if (value != null)
            {
                serializer.Write(value.GetType());
                // Invariant text makes reading back independent of culture; for example, the
                // double 1.5 is written as "1.5", never "1,5".
                serializer.Write(TypeDescriptor.GetConverter(value).ConvertToInvariantString(value));
            }
        }

        private static object DeserializeValue(ICustomDeserializer deserializer)
        {
            // An unknown tag is read back as null, the same as tag 0.
            switch (deserializer.ReadInt32())
            {
                case 1:
                    Type type = deserializer.ReadType();
                    // The type's converter must be able to parse the invariant text that its own
                    // converter wrote.
                    return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(deserializer.ReadString());
                case 2:
                    return deserializer.ReadObject<ICustomSerializable>();
                default:
                    return null;
            }
        }

        #endregion ICustomSerializable Members
    }
}

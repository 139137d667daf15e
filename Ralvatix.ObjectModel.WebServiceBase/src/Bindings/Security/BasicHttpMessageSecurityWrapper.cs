/*
 * Holds the two message-level security settings of a basic HTTP binding, the algorithm suite and
 * the client credential type, as an editable model item that can be copied to and from a
 * System.ServiceModel BasicHttpMessageSecurity. Values reach the fields by four routes. The
 * property setters go through the undo helper and raise change notifications. FromSystem writes
 * the fields directly. The .NET ISerializable constructor is paired with GetObjectData. The custom
 * Serialize/DeserializeImpl pair writes and reads a version number followed by both enums as Int32
 * in a fixed order. Equals, GetHashCode and Clone look only at the two enum fields.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.ServiceModel;
using Ralvatix.Tools;
using Ralvatix.Tools.Base;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.WebServiceBase.Resources;

namespace Ralvatix.ObjectModel.WebServiceBase.Bindings.Security
{
    /// <summary>
    /// Представление BasicHttpMessageSecurity для бесконечного проекта
    /// </summary>
    [Serializable()]
    [TypeConverter(typeof(Ralvatix.Tools.PropertyGridCustomize.ExpandablePropertiesConverter))]
    [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
    [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
    [SuppressMessage("Microsoft.Performance", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes")]
    public sealed class BasicHttpMessageSecurityWrapper
        : WebNamelessItemBase, ISystemTypeConverter<BasicHttpMessageSecurity>
    {
        #region ' Внутренняя кухня '

        /// <summary>
        /// Версия для сериализации. Менять при любом изменении состава!
        /// </summary>
        private const Int32 Version = 1;

        /// <summary>
        /// Delegates to the owner constructor with a null owner, so both fields start at the
        /// default value of their enum types.
        /// </summary>
        internal BasicHttpMessageSecurityWrapper()
            : this((INamelessModelItem)null)
        {
        }



        /// <summary>
        /// Suite chosen for SOAP message security; it is mapped to and from the system type through
        /// SecurityAlgorithmSuiteConverter rather than by a plain cast.
        /// </summary>
        private SecurityAlgorithmSuiteWrapper m_AlgorithmSuite;

        /// <summary>
        /// Converted to and from BasicHttpMessageCredentialType by numeric cast, so the wrapper
        /// enum's member values must line up with the system enum's.
        /// </summary>
        private BasicHttpMessageCredentialTypeEnumWrapper m_ClientCredentialType;

        internal BasicHttpMessageSecurityWrapper(INamelessModelItem owner) : base(owner)
        {
        }

        /// <summary>
        /// Создание объекта из сериализации.
        /// </summary>
        public BasicHttpMessageSecurityWrapper(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // The key names read here must match the ones GetObjectData writes; renaming either
            // side breaks reading of data stored earlier.
            m_AlgorithmSuite = SerializationUtilities.GetValue<SecurityAlgorithmSuiteWrapper>(info, "AlgorithmSuite_Value");
            m_ClientCredentialType = SerializationUtilities.GetValue<BasicHttpMessageCredentialTypeEnumWrapper>(info, "MessageClientCredentialType_Value");
        }

        /// <summary>
        /// Сериализация
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Base state is written first, matching the constructor above, where the base
            // constructor reads its part before these two values.
            base.GetObjectData(info, context);

            SerializationUtilities.AddValue<SecurityAlgorithmSuiteWrapper>(info, "AlgorithmSuite_Value", m_AlgorithmSuite);
            SerializationUtilities.AddValue<BasicHttpMessageCredentialTypeEnumWrapper>(info, "MessageClientCredentialType_Value", m_ClientCredentialType);
        }

        /// <summary>
        /// Создание объекта из сериализации.
        /// </summary>
        internal BasicHttpMessageSecurityWrapper(ICustomDeserializer deserializer) : base(deserializer)
        {
            // The base constructor has already consumed its own part of the stream, so
            // DeserializeImpl starts at this class's version number.
            DeserializeImpl(deserializer);
        }

        /// <summary>
        /// Сериализация
        /// </summary>
        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);

            // Stream layout after the base data is version, then algorithm suite, then credential
            // type, each as Int32. DeserializeImpl reads in exactly this order, so a change on one
            // side must be made on the other as well, together with raising Version.
            serializer.Write(Version);

            // Enums are stored by numeric value, so renumbering members of either wrapper enum
            // changes what older streams decode to.
            serializer.Write((Int32)m_AlgorithmSuite);
            serializer.Write((Int32)m_ClientCredentialType);
        }

        /// <summary>
        /// Десериализация
        /// </summary>
        public override void Deserialize(ICustomDeserializer deserializer)
        {
            base.Deserialize(deserializer);
            DeserializeImpl(deserializer);
        }

        private void DeserializeImpl(ICustomDeserializer deserializer)
        {
            // The stored version is read first and checked against the current Version before any
            // field is touched.
            Constraints.CheckVersion(deserializer.ReadInt32(), Version);

            // Fields are assigned directly, without the undo helper or change notifications, as in
            // FromSystem.
            m_AlgorithmSuite = (SecurityAlgorithmSuiteWrapper)deserializer.ReadInt32();
            m_ClientCredentialType = (BasicHttpMessageCredentialTypeEnumWrapper)deserializer.ReadInt32();
        }

        #endregion

        #region ' Свойства объекта '

        /// <summary>
        /// Algorithm suite to use to provide message security in SOAP messages.
        /// </summary>
        [LCategory(nameof(Strings.General))]
        [LDisplayName(nameof(Strings.Prop_AlgorithmSuite))]
        [LDescription(nameof(Strings.Desc_AlgorithmSuite))]
        [SortIndex(00)]
        [DefaultValue(SecurityAlgorithmSuiteWrapper.Basic128)]
        public SecurityAlgorithmSuiteWrapper AlgorithmSuite
        {
            get { return m_AlgorithmSuite; }
            set
            {
                // Assigning the current value returns early, so no undo entry and no notification
                // is produced.
                if (value == m_AlgorithmSuite)
                    return;

                // The helper receives the property name, a caption built from two resource
                // strings, the undo policy, the owner, the old and new values, a check action and
                // an apply action. The check rejects edits while IsReadOnly is set. The apply
                // action takes the value as its parameter instead of capturing value, so the same
                // action can store either the old or the new value.
                UndoRedoHelper.SetUndoProperty<SecurityAlgorithmSuiteWrapper>(
                    "AlgorithmSuite",
                    FormatProperty(Strings.MessageSecurity, Strings.Prop_AlgorithmSuite),
                     UndoPolicy,
                    this, m_AlgorithmSuite, value,
                    new System.Action(() =>
                    {
                        Constraints.CheckNotIsReadOnly(IsReadOnly);
                    }),
                    new System.Action<SecurityAlgorithmSuiteWrapper>((newValue) =>
                    {
                        // Field write and notification stay together so that every change reaches
                        // listeners such as the owning BasicHttpSecurityWrapper.
                        m_AlgorithmSuite = newValue;
                        NotifyPropertyChanged("AlgorithmSuite");
                    })
                    );
            }
        }

        /// <summary>
        /// Client credential type in message security over the HTTP protocol.
        /// </summary>
        [LCategory(nameof(Strings.General))]
        [LDisplayName(nameof(Strings.Prop_MessageClientCredentialType))]
        [LDescription(nameof(Strings.Desc_MessageClientCredentialType))]
        [SortIndex(01)]
        [DefaultValue(BasicHttpMessageCredentialTypeEnumWrapper.UserName)]
        public BasicHttpMessageCredentialTypeEnumWrapper ClientCredentialType
        {
            get { return m_ClientCredentialType; }
            set
            {
                if (value == m_ClientCredentialType)
                    return;

                // Same pattern as AlgorithmSuite: a read-only check action, then an apply action
                // that stores the value and raises ClientCredentialType.
                UndoRedoHelper.SetUndoProperty<BasicHttpMessageCredentialTypeEnumWrapper>(
                    "ClientCredentialType",
                    FormatProperty(Strings.MessageSecurity, Strings.Prop_MessageClientCredentialType),
                     UndoPolicy,
                    this, m_ClientCredentialType, value,
                    new System.Action(() =>
                    {
                        Constraints.CheckNotIsReadOnly(IsReadOnly);
                    }),
                    new System.Action<BasicHttpMessageCredentialTypeEnumWrapper>((newValue) =>
                    {
                        m_ClientCredentialType = newValue;
                        NotifyPropertyChanged("ClientCredentialType");
                    })
                    );
            }
        }

        /// <summary>
        /// Определяет равность объектов
        /// </summary>
        public override Boolean Equals(Object obj)
        {
            // Equality is by value over the two enum fields only. Owner and base state are not
            // compared, and null or any other type gives false.
            if (obj != null && obj is BasicHttpMessageSecurityWrapper)
            {
                BasicHttpMessageSecurityWrapper typedObj = obj as BasicHttpMessageSecurityWrapper;

                return
                    (m_AlgorithmSuite == typedObj.m_AlgorithmSuite) &&
                    (m_ClientCredentialType == typedObj.m_ClientCredentialType)
                    ;
            }

            return false;
        }

        /// <summary>
        /// Вычисляет HashCode
        /// </summary>
        public override Int32 GetHashCode()
        {
            // XOR of the two field hashes; objects that are Equal give the same result because
            // both inputs match.
            return
                m_AlgorithmSuite.GetHashCode() ^
                m_ClientCredentialType.GetHashCode()
                ;
        }

        /// <summary>
        /// Клонирует текущий экземпляр с переносом состояния
        /// </summary>
        public override Object Clone()
        {
            BasicHttpMessageSecurityWrapper result = (BasicHttpMessageSecurityWrapper)base.Clone();

            result.m_AlgorithmSuite = m_AlgorithmSuite;
            result.m_ClientCredentialType = m_ClientCredentialType;

            // The copy is flagged dirty, so it counts as changed even though its values equal the
            // original's.
            result.m_IsDirty = true;
            return result;
        }

        #endregion

        #region ' ISystemTypeConverter<BasicHttpMessageSecurity> '

        /// <summary>
        /// Convert to our object.
        /// </summary>
        public Boolean FromSystem(BasicHttpMessageSecurity source)
        {
            // Fills the fields straight from the system object, bypassing undo and notifications;
            // the method returns true in every case.
            m_AlgorithmSuite = SecurityAlgorithmSuiteConverter.FromSystem(source.AlgorithmSuite);
            // Numeric cast: each system credential type maps to the wrapper member with the same
            // underlying value.
            m_ClientCredentialType = (BasicHttpMessageCredentialTypeEnumWrapper)source.ClientCredentialType;

            return true;
        }

        /// <summary>
        /// Convert to system object.
        /// </summary>
        public Boolean ToSystem(BasicHttpMessageSecurity source)
        {
            // Writes into the passed object itself, despite the parameter name source, so the
            // caller supplies the instance to fill.
            source.AlgorithmSuite = SecurityAlgorithmSuiteConverter.ToSystem(m_AlgorithmSuite);
            source.ClientCredentialType = (BasicHttpMessageCredentialType)m_ClientCredentialType;

            return true;
        }

        #endregion
    }
}

/*
 * Holds an editable copy of the message-security settings of WCF's NonDualMessageSecurityOverHttp:
 * an algorithm suite, a client credential type and two flags. FromSystem copies values in from a
 * live WCF object and ToSystem writes them back out. The settings persist in two ways:
 * BinaryFormatter uses named SerializationInfo keys, and the custom serializer writes a version
 * number followed by the four values in a fixed order. Property setters ignore unchanged values
 * and send every real change through UndoRedoHelper. SecurityAlgorithmSuiteConverter translates
 * between the wrapper enum and WCF's SecurityAlgorithmSuite instances in both directions.
 */
using System;
using System.ServiceModel;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;
using System.ComponentModel;

using Ralvatix.ObjectModel.WebServiceBase.Resources;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Base;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.UndoServices;

namespace Ralvatix.ObjectModel.WebServiceBase.Bindings.Security
{
    [Serializable]
    [TypeConverter(typeof(ExpandablePropertiesConverter))]
    public sealed class NonDualMessageSecurityOverHttpWrapper : WebNamelessItemBase,
        ISystemTypeConverter<NonDualMessageSecurityOverHttp>
    {
        #region Static and constants

        /// <summary>
        /// Layout version of this class's part of the custom stream. Serialize writes it ahead of
        /// the fields, and DeserializeImpl hands the value it reads back, together with this
        /// constant, to Constraints.CheckVersion. Any change to the number, order or type of the
        /// fields written by Serialize has to stay in step with this value and with
        /// DeserializeImpl.
        /// </summary>
        private const int Version = 1;

        #endregion

        #region Fields

        /// <summary>
        /// Backing fields for the four settings. The serialization constructor, DeserializeImpl,
        /// Clone and FromSystem write these fields directly, so those writes record no undo entry
        /// and raise no change notification. Only the property setters do either.
        /// </summary>
        private SecurityAlgorithmSuiteWrapper m_AlgorithmSuite;
        private MessageCredentialTypeEnumWrapper m_ClientCredentialType;
        private bool m_EstablishSecurityContext;
        private bool m_NegotiateServiceCredential;

        #endregion

        #region Construction

        /// <summary>
        /// The cast to INamelessModelItem picks the owner overload. A bare null would be ambiguous,
        /// because it fits both the owner constructor and the ICustomDeserializer constructor.
        /// </summary>
        internal NonDualMessageSecurityOverHttpWrapper()
            : this((INamelessModelItem)null)
        {
        }

        /// <summary>
        /// Only the owner goes to the base class. The four settings keep their CLR defaults (enum
        /// value zero and false) until a setter, FromSystem or deserialization assigns them.
        /// </summary>
        internal NonDualMessageSecurityOverHttpWrapper(INamelessModelItem owner)
            : base(owner)
        {
        }

        // For serialization by BinaryFormatter
        public NonDualMessageSecurityOverHttpWrapper(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The key names and types read here must match the ones GetObjectData writes. If they
            // differ, the BinaryFormatter round trip breaks for this class.
            m_AlgorithmSuite = info.GetValue<SecurityAlgorithmSuiteWrapper>("AlgorithmSuite_Value");
            m_ClientCredentialType = info.GetValue<MessageCredentialTypeEnumWrapper>("MessageClientCredentialType_Value");
            m_EstablishSecurityContext = info.GetBoolean("EstablishSecurityContext_Value");
            m_NegotiateServiceCredential = info.GetBoolean("NegotiateServiceCredential_Value");
        }


        // For serialization by BinaryFormatter
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base class adds its own state first. The four keys that follow are exactly the
            // ones the serialization constructor reads back.
            base.GetObjectData(info, context);
            info.AddValue<SecurityAlgorithmSuiteWrapper>("AlgorithmSuite_Value", m_AlgorithmSuite);
            info.AddValue<MessageCredentialTypeEnumWrapper>("MessageClientCredentialType_Value", m_ClientCredentialType);
            info.AddValue("EstablishSecurityContext_Value", m_EstablishSecurityContext);
            info.AddValue("NegotiateServiceCredential_Value", m_NegotiateServiceCredential);
        }

        /// <summary>
        /// Builds an instance straight from a custom stream. The base constructor consumes the base
        /// part of the stream, then DeserializeImpl reads this class's part. This is the same
        /// sequence that Deserialize runs on an instance that already exists.
        /// </summary>
        internal NonDualMessageSecurityOverHttpWrapper(ICustomDeserializer deserializer)
            : base (deserializer)
        {
            DeserializeImpl(deserializer);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Writes the base data, then Version, then the algorithm suite and credential type as
        /// Int32, then the two booleans. DeserializeImpl reads them back in this exact order, so
        /// the two methods have to change together.
        /// </summary>
        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);
            serializer.Write(Version);
            // The enums are stored by their integer value, not by name. Renumbering members of the
            // wrapper enums would therefore change what previously saved data means when it is
            // loaded.
            serializer.Write((Int32)m_AlgorithmSuite);
            serializer.Write((Int32)m_ClientCredentialType);
            serializer.Write(m_EstablishSecurityContext);
            serializer.Write(m_NegotiateServiceCredential);
        }

        /// <summary>
        /// Reloads an existing instance. The base part is read before this class's part, which
        /// mirrors the order in which Serialize wrote them.
        /// </summary>
        public override void Deserialize(ICustomDeserializer deserializer)
        {
            base.Deserialize(deserializer);
            DeserializeImpl(deserializer);
        }

        /// <summary>
        /// The version check runs before any field is read, so a stream written with a different
        /// Version is refused by Constraints.CheckVersion before these fields change. The reads
        /// then follow Serialize's order: two Int32 values cast back to the enums, then two
        /// booleans.
        /// </summary>
        private void DeserializeImpl(ICustomDeserializer deserializer)
        {
            Constraints.CheckVersion(deserializer.ReadInt32(), Version);
            m_AlgorithmSuite = (SecurityAlgorithmSuiteWrapper)deserializer.ReadInt32();
            m_ClientCredentialType = (MessageCredentialTypeEnumWrapper)deserializer.ReadInt32();
            m_EstablishSecurityContext = deserializer.ReadBoolean();
            m_NegotiateServiceCredential = deserializer.ReadBoolean();
        }

        #endregion

        #region Properties

        /// <summary>
        /// These attributes drive the property grid. L* attributes hold resource keys for the
        /// category, name and description, and SortIndex sets the position. The grid compares the
        /// current value with DefaultValue to decide whether to show the value as modified and what
        /// Reset restores.
        /// </summary>
        [LCategory("General")]
        [LDisplayName("Prop_AlgorithmSuite")]
        [LDescription("Desc_AlgorithmSuite")]
        [SortIndex(0)]
        [DefaultValue(SecurityAlgorithmSuiteWrapper.Basic128)]
        public SecurityAlgorithmSuiteWrapper AlgorithmSuite
        {
            get { return m_AlgorithmSuite; }
            set
            {
                //
                // Check if this value is the same as the current one.
                //
                if (value == m_AlgorithmSuite)
                {
                    // When the value is unchanged, the setter returns before UndoRedoHelper is
                    // called. No undo entry is recorded and no change notification is raised.
                    return;
                }

                //
                // Apply new value and add to Undo Manager.
                //
                UndoRedoHelper.SetUndoProperty("AlgorithmSuite"
                    , FormatProperty(Strings.MessageSecurity, Strings.Prop_AlgorithmSuite)
                    , UndoPolicy, this, m_AlgorithmSuite, value
                    , () => Constraints.CheckNotIsReadOnly(IsReadOnly)
                    , newValue =>
                    {
                        // The field is assigned before NotifyPropertyChanged runs, so listeners
                        // that read AlgorithmSuite during the notification see the new value.
                        m_AlgorithmSuite = newValue;
                        NotifyPropertyChanged("AlgorithmSuite");
                    }
                );
            }
        }

        /// <summary>
        /// ToSystem and FromSystem convert this value to and from
        /// System.ServiceModel.MessageCredentialType with a plain numeric cast. Each wrapper member
        /// must therefore have the same integer value as the WCF member it stands for.
        /// </summary>
        [LCategory("General")]
        [LDisplayName("Prop_MessageClientCredentialType")]
        [LDescription("Desc_MessageClientCredentialType")]
        [SortIndex(1)]
        [DefaultValue(MessageCredentialTypeEnumWrapper.None)]
        public MessageCredentialTypeEnumWrapper ClientCredentialType
        {
            get { return m_ClientCredentialType; }
            set
            {
                //
                // Check if this value is the same as the current one.
                //
                if (value == m_ClientCredentialType)
                {
                    return;
                }

                //
                // Apply new value and add to Undo Manager.
                //
                UndoRedoHelper.SetUndoProperty("ClientCredentialType"
                    , FormatProperty(Strings.MessageSecurity, Strings.Prop_MessageClientCredentialType)
                    , UndoPolicy, this, m_ClientCredentialType, value
                    , () => Constraints.CheckNotIsReadOnly(IsReadOnly)
                    , newValue =>
                    {
                        // The field is stored first, then the notification is raised, as in the
                        // other setters.
                        m_ClientCredentialType = newValue;
                        NotifyPropertyChanged("ClientCredentialType");
                    }
                );
            }
        }

        /// <summary>
        /// Passed to WCF unchanged through ToSystem and read back unchanged by FromSystem. The
        /// setter follows the same skip-if-equal and undo pattern as AlgorithmSuite.
        /// </summary>
        [LCategory("General")]
        [LDisplayName("Prop_EstablishSecurityContext")]
        [LDescription("Desc_EstablishSecurityContext")]
        [SortIndex(2)]
        [DefaultValue(false)]
        public Boolean EstablishSecurityContext
        {
            get { return m_EstablishSecurityContext; }
            set
            {
                //
                // Check if this value is the same as the current one.
                //
                if (value == m_EstablishSecurityContext)
                {
                    return;
                }

                //
                // Apply new value and add to Undo Manager.
                //
                UndoRedoHelper.SetUndoProperty("EstablishSecurityContext"
                    , FormatProperty(Strings.MessageSecurity, Strings.Prop_EstablishSecurityContext)
                    , UndoPolicy, this, m_EstablishSecurityContext, value
                    , () => Constraints.CheckNotIsReadOnly(IsReadOnly)
                    , newValue =>
                    {
                        m_EstablishSecurityContext = newValue;
                        NotifyPropertyChanged("EstablishSecurityContext");
                    }
                );
            }
        }

        /// <summary>
        /// Copied to and from WCF's NegotiateServiceCredential without conversion. Setting it to
        /// its current value is a no-op, as in the other setters.
        /// </summary>
        [LCategory("General")]
        [LDisplayName("Prop_NegotiateServiceCredential")]
        [LDescription("Desc_NegotiateServiceCredential")]
        [SortIndex(2)]
        [DefaultValue(true)]
        public Boolean NegotiateServiceCredential
        {
            get { return m_NegotiateServiceCredential; }
            set
            {
                //
                // Check if this value is the same as the current one.
                //
                if (value == m_NegotiateServiceCredential)
                {
                    return;
                }

                //
                // Apply new value and add to Undo Manager.
                //
                UndoRedoHelper.SetUndoProperty("NegotiateServiceCredential"
                    , FormatProperty(Strings.MessageSecurity, Strings.Prop_NegotiateServiceCredential)
                    , UndoPolicy, this, m_NegotiateServiceCredential, value
                    , () => Constraints.CheckNotIsReadOnly(IsReadOnly)
                    , newValue =>
                    {
                        m_NegotiateServiceCredential = newValue;
                        NotifyPropertyChanged("NegotiateServiceCredential");
                    }
                );
            }
        }

        #endregion

        #region Overrides of Object

        /// <summary>
        /// Equality compares only the four settings. Base-class state such as the owner is not
        /// considered, so two wrappers with different owners are equal when their settings match. A
        /// null argument or one of another type returns false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || obj as NonDualMessageSecurityOverHttpWrapper == null)
            {
                return false;
            }

            NonDualMessageSecurityOverHttpWrapper th = obj as NonDualMessageSecurityOverHttpWrapper;
            return (m_AlgorithmSuite == th.m_AlgorithmSuite)
                && (m_ClientCredentialType == th.m_ClientCredentialType)
                && (m_EstablishSecurityContext == th.m_EstablishSecurityContext)
                && (m_NegotiateServiceCredential == th.m_NegotiateServiceCredential)
                ;
        }

        /// <summary>
        /// Combines the hashes of the same four fields that Equals compares, so equal instances
        /// always give equal hashes. XOR lets some settings collide. For example,
        /// EstablishSecurityContext true with NegotiateServiceCredential false gives 1 ^ 0, which
        /// equals 0 ^ 1 from the opposite combination.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode =
                   m_AlgorithmSuite.GetHashCode()
                 ^ m_ClientCredentialType.GetHashCode()
                 ^ m_EstablishSecurityContext.GetHashCode()
                 ^ m_NegotiateServiceCredential.GetHashCode()
                ;

            return hashCode;
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// The instance comes from base.Clone, and the four settings are then copied onto it
        /// explicitly. The copy's inherited m_IsDirty flag is then set to true, even when the
        /// source instance was not dirty.
        /// </summary>
        public override object Clone()
        {
            var copy = (NonDualMessageSecurityOverHttpWrapper)base.Clone();
            copy.m_AlgorithmSuite = m_AlgorithmSuite;
            copy.m_ClientCredentialType = m_ClientCredentialType;
            copy.m_EstablishSecurityContext = m_EstablishSecurityContext;
            copy.m_NegotiateServiceCredential = m_NegotiateServiceCredential;
            copy.m_IsDirty = true;
            return copy;
        }
        #endregion

        #region ISystemTypeConverter<> Members

        /// <summary>
        /// Reads a live WCF object into this wrapper. The algorithm suite goes through
        /// SecurityAlgorithmSuiteConverter, and the credential type goes through a numeric cast.
        /// The fields are written directly, with no undo entry, notification or read-only check,
        /// and the method returns true in every case. A null source throws on the first property
        /// access.
        /// </summary>
        public bool FromSystem(NonDualMessageSecurityOverHttp source)
        {
            m_AlgorithmSuite = SecurityAlgorithmSuiteConverter.FromSystem(source.AlgorithmSuite);
            m_ClientCredentialType = (MessageCredentialTypeEnumWrapper)source.ClientCredentialType;
            m_EstablishSecurityContext = source.EstablishSecurityContext;
            m_NegotiateServiceCredential = source.NegotiateServiceCredential;
            return (true);
        }

        /// <summary>
        /// Writes the wrapper's settings into the object passed in, despite the parameter's name.
        /// The algorithm suite is turned back into a WCF instance through the converter. Returns
        /// true in every case.
        /// </summary>
        public bool ToSystem(NonDualMessageSecurityOverHttp source)
        {
            source.AlgorithmSuite = SecurityAlgorithmSuiteConverter.ToSystem(m_AlgorithmSuite);
            source.ClientCredentialType = (System.ServiceModel.MessageCredentialType)m_ClientCredentialType;
            source.EstablishSecurityContext = m_EstablishSecurityContext;
            source.NegotiateServiceCredential = m_NegotiateServiceCredential;
            return (true);
        }

        #endregion
    }

    #region SecurityAlgorithmSuiteConverter

    /// <summary>
    /// Converts algorithm suites in both directions. ToSystem picks a static WCF suite by enum
    /// member, and FromSystem finds the enum member whose static WCF suite compares equal.
    /// </summary>
    public static class SecurityAlgorithmSuiteConverter
    {
        /// <summary>
        /// Each of the sixteen named enum members maps to the WCF static suite of the same name.
        /// Any other value, such as an integer read from a stream that matches no member, falls to
        /// the default branch.
        /// </summary>
        public static System.ServiceModel.Security.SecurityAlgorithmSuite ToSystem(SecurityAlgorithmSuiteWrapper bsas)
        {
            switch (bsas)
            {
                case SecurityAlgorithmSuiteWrapper.Basic128:
                    return (System.ServiceModel.Security.SecurityAlgorithmSuite.Basic128);
                case SecurityAlgorithmSuiteWrapper.Basic128Rsa15:
                    return (System.ServiceModel.Security.SecurityAlgorithmSuite.Basic128Rsa15);
                case SecurityAlgorithmSuiteWrapper.Basic128Sha256:
                    return (System.ServiceModel.Security.SecurityAlgorithmSuite.Basic128Sha256);
                case SecurityAlgorithmSuiteWrapper.Basic128Sha256Rsa15:
                    return (System.ServiceModel.Security.SecurityAlgorithmSuite.Basic128Sha256Rsa15);
                case SecurityAlgorithmSuiteWrapper.Basic192:
                    return (System.ServiceModel.Security.SecurityAlgorithmSuite.Basic192);
                case SecurityAlgorithmSuiteWrapper.Basic192Rsa15:
                    return (System.ServiceModel.Security.SecurityAlgorithmSuite.Basic192Rsa15);
                case SecurityAlgorithmSuiteWrapper.Basic192Sha256:
                    return (System.ServiceModel.Security.SecurityAlgorithmSuite.Basic192Sha256);
                case SecurityAlgorithmSuiteWrapper.Basic192Sha256Rsa15:
                    return (System.ServiceModel.Security.SecurityAlgorithmSuite.Basic192Sha256Rsa15);
                case SecurityAlgorithmSuiteWrapper.Basic256:
                    return (System.ServiceModel.Security.SecurityAlgorithmSuite.Basic256);
                case SecurityAlgorithmSuiteWrapper.Basic256Rsa15:
                    return (System.ServiceModel.Security.SecurityAlgorithmSuite.Basic256Rsa15);
                case SecurityAlgorithmSuiteWrapper.Basic256Sha256:
                    return (System.ServiceModel.Security.SecurityAlgorithmSuite.Basic256Sha256);
                case SecurityAlgorithmSuiteWrapper.Basic256Sha256Rsa15:
                    return (System.ServiceModel.Security.SecurityAlgorithmSuite.Basic256Sha256Rsa15);
                case SecurityAlgorithmSuiteWrapper.TripleDes:
                    return (System.ServiceModel.Security.SecurityAlgorithmSuite.TripleDes);
                case SecurityAlgorithmSuiteWrapper.TripleDesRsa15:
                    return (System.ServiceModel.Security.SecurityAlgorithmSuite.TripleDesRsa15);
                case SecurityAlgorithmSuiteWrapper.TripleDesSha256:
                    return (System.ServiceModel.Security.SecurityAlgorithmSuite.TripleDesSha256);
                case SecurityAlgorithmSuiteWrapper.TripleDesSha256Rsa15:
                    return (System.ServiceModel.Security.SecurityAlgorithmSuite.TripleDesSha256Rsa15);
                // Values outside the sixteen cases produce SecurityAlgorithmSuite.Default rather
                // than an exception.
                default:
                    return (System.ServiceModel.Security.SecurityAlgorithmSuite.Default);
            }
        }

        /// <summary>
        /// Tests the suite with Equals against each of the sixteen WCF statics in turn, and the
        /// first match wins. A null argument throws on the first Equals call.
        /// </summary>
        public static SecurityAlgorithmSuiteWrapper FromSystem(System.ServiceModel.Security.SecurityAlgorithmSuite sas)
        {
            if (sas.Equals(System.ServiceModel.Security.SecurityAlgorithmSuite.Basic128))
            {
                return (SecurityAlgorithmSuiteWrapper.Basic128);
            }
            if (sas.Equals(System.ServiceModel.Security.SecurityAlgorithmSuite.Basic128Rsa15))
            {
                return (SecurityAlgorithmSuiteWrapper.Basic128Rsa15);
            }
            if (sas.Equals(System.ServiceModel.Security.SecurityAlgorithmSuite.Basic128Sha256))
            {
                return (SecurityAlgorithmSuiteWrapper.Basic128Sha256);
            }
            if (sas.Equals(System.ServiceModel.Security.SecurityAlgorithmSuite.Basic128Sha256Rsa15))
            {
                return (SecurityAlgorithmSuiteWrapper.Basic128Sha256Rsa15);
            }
            if (sas.Equals(System.ServiceModel.Security.SecurityAlgorithmSuite.Basic192))
            {
                return (SecurityAlgorithmSuiteWrapper.Basic192);
            }
            if (sas.Equals(System.ServiceModel.Security.SecurityAlgorithmSuite.Basic192Rsa15))
            {
                return (SecurityAlgorithmSuiteWrapper.Basic192Rsa15);
            }
            if (sas.Equals(System.ServiceModel.Security.SecurityAlgorithmSuite.Basic192Sha256))
            {
                return (SecurityAlgorithmSuiteWrapper.Basic192Sha256);
            }
            if (sas.Equals(System.ServiceModel.Security.SecurityAlgorithmSuite.Basic192Sha256Rsa15))
            {
                return (SecurityAlgorithmSuiteWrapper.Basic192Sha256Rsa15);
            }
            if (sas.Equals(System.ServiceModel.Security.SecurityAlgorithmSuite.Basic256))
            {
                return (SecurityAlgorithmSuiteWrapper.Basic256);
            }
            if (sas.Equals(System.ServiceModel.Security.SecurityAlgorithmSuite.Basic256Rsa15))
            {
                return (SecurityAlgorithmSuiteWrapper.Basic256Rsa15);
            }
            if (sas.Equals(System.ServiceModel.Security.SecurityAlgorithmSuite.Basic256Sha256))
            {
                return (SecurityAlgorithmSuiteWrapper.Basic256Sha256);
            }
            if (sas.Equals(System.ServiceModel.Security.SecurityAlgorithmSuite.Basic256Sha256Rsa15))
            {
                return (SecurityAlgorithmSuiteWrapper.Basic256Sha256Rsa15);
            }
            if (sas.Equals(System.ServiceModel.Security.SecurityAlgorithmSuite.TripleDes))
            {
                return (SecurityAlgorithmSuiteWrapper.TripleDes);
            }
            if (sas.Equals(System.ServiceModel.Security.SecurityAlgorithmSuite.TripleDesRsa15))
            {
                return (SecurityAlgorithmSuiteWrapper.TripleDesRsa15);
            }
            if (sas.Equals(System.ServiceModel.Security.SecurityAlgorithmSuite.TripleDesSha256))
            {
                return (SecurityAlgorithmSuiteWrapper.TripleDesSha256);
            }
            if (sas.Equals(System.ServiceModel.Security.SecurityAlgorithmSuite.TripleDesSha256Rsa15))
            {
                return (SecurityAlgorithmSuiteWrapper.TripleDesSha256Rsa15);
            }
            // A suite that equals none of the sixteen statics maps to Basic128. This is also the
            // DefaultValue declared on the AlgorithmSuite property.
            return (SecurityAlgorithmSuiteWrapper.Basic128);
        }
    }
    #endregion
}

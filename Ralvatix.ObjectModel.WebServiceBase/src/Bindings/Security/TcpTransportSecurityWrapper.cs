/*
 * Holds an editable copy of WCF's TcpTransportSecurity settings: the client credential type and
 * the protection level. FromSystem reads them from a live WCF object and ToSystem writes them
 * back. Both conversions are plain numeric enum casts. The values persist through BinaryFormatter
 * keys, or through the custom serializer as a version number followed by two Int32 values. Setters
 * skip unchanged values and route real changes through UndoRedoHelper with a read-only check.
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
    public sealed class TcpTransportSecurityWrapper : WebNamelessItemBase,
        ISystemTypeConverter<TcpTransportSecurity>
    {
        #region Static and constants

        /// <summary>
        /// Version of this class's custom-stream layout. Serialize writes it first and
        /// DeserializeImpl checks it with Constraints.CheckVersion before reading the two fields.
        /// </summary>
        private const int Version = 1;

        #endregion

        #region Fields

        /// <summary>
        /// Backing fields. Deserialization, Clone and FromSystem assign these directly, bypassing
        /// undo recording and change notification.
        /// </summary>
        private TcpClientCredentialTypeEnumWrapper m_ClientCredentialType;
        private ProtectionLevelEnumWrapper m_ProtectionLevel;

        #endregion

        #region Construction

        /// <summary>
        /// The cast makes null select the owner overload instead of the ICustomDeserializer one,
        /// which would otherwise be ambiguous.
        /// </summary>
        internal TcpTransportSecurityWrapper()
            : this((INamelessModelItem)null)
        {
        }

        internal TcpTransportSecurityWrapper(INamelessModelItem owner)
            : base(owner)
        {
        }

        // For serialization by BinaryFormatter
        public TcpTransportSecurityWrapper(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // These keys must match the ones GetObjectData adds, or the BinaryFormatter round trip
            // breaks.
            m_ClientCredentialType = info.GetValue<TcpClientCredentialTypeEnumWrapper>("TransportClientCredentialType_Value");
            m_ProtectionLevel = info.GetValue<ProtectionLevelEnumWrapper>("ProtectionLevel_Value");
        }


        // For serialization by BinaryFormatter
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue<TcpClientCredentialTypeEnumWrapper>("TransportClientCredentialType_Value", m_ClientCredentialType);
            info.AddValue<ProtectionLevelEnumWrapper>("ProtectionLevel_Value", m_ProtectionLevel);
        }

        /// <summary>
        /// The base constructor reads its part of the stream, then DeserializeImpl reads the
        /// version and the two enums.
        /// </summary>
        internal TcpTransportSecurityWrapper(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            DeserializeImpl(deserializer);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Base data, then Version, then the credential type and protection level as Int32. This is
        /// the order DeserializeImpl expects.
        /// </summary>
        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);
            serializer.Write(Version);
            serializer.Write((Int32)m_ClientCredentialType);
            serializer.Write((Int32)m_ProtectionLevel);
        }

        public override void Deserialize(ICustomDeserializer deserializer)
        {
            base.Deserialize(deserializer);
            DeserializeImpl(deserializer);
        }

        /// <summary>
        /// The version is checked first, and then the two integers are cast back to the wrapper
        /// enums in the order they were written.
        /// </summary>
        private void DeserializeImpl(ICustomDeserializer deserializer)
        {
            Constraints.CheckVersion(deserializer.ReadInt32(), Version);
            m_ClientCredentialType = (TcpClientCredentialTypeEnumWrapper)deserializer.ReadInt32();
            m_ProtectionLevel = (ProtectionLevelEnumWrapper)deserializer.ReadInt32();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Converted to and from System.ServiceModel.TcpClientCredentialType by numeric cast, so
        /// the wrapper's members must share the WCF integer values.
        /// </summary>
        [LCategory("General")]
        [LDisplayName("Prop_TransportClientCredentialType")]
        [LDescription("Desc_TransportClientCredentialType")]
        [SortIndex(0)]
        [DefaultValue(TcpClientCredentialTypeEnumWrapper.None)]
        public TcpClientCredentialTypeEnumWrapper ClientCredentialType
        {
            get { return m_ClientCredentialType; }
            set
            {
                //
                // Check if this value is the same as the current one.
                //
                if (value == m_ClientCredentialType)
                {
                    // An equal value returns here, so no undo entry and no notification are
                    // produced.
                    return;
                }

                //
                // Apply new value and add to Undo Manager.
                //
                UndoRedoHelper.SetUndoProperty("ClientCredentialType"
                    , FormatProperty(Strings.TransportSecurity, Strings.Prop_TransportClientCredentialType)
                    , UndoPolicy, this, m_ClientCredentialType, value
                    , () => Constraints.CheckNotIsReadOnly(IsReadOnly)
                    , newValue =>
                    {
                        m_ClientCredentialType = newValue;
                        NotifyPropertyChanged("ClientCredentialType");
                    }
                );
            }
        }

        /// <summary>
        /// Converted to and from System.Net.Security.ProtectionLevel by numeric cast, so the
        /// integer values must line up.
        /// </summary>
        [LCategory("General")]
        [LDisplayName("Prop_ProtectionLevel")]
        [LDescription("Desc_ProtectionLevel")]
        [SortIndex(1)]
        [DefaultValue(ProtectionLevelEnumWrapper.None)]
        public ProtectionLevelEnumWrapper ProtectionLevel
        {
            get { return m_ProtectionLevel; }
            set
            {
                //
                // Check if this value is the same as the current one.
                //
                if (value == m_ProtectionLevel)
                {
                    return;
                }

                //
                // Apply new value and add to Undo Manager.
                //
                UndoRedoHelper.SetUndoProperty("ProtectionLevel"
                    , FormatProperty(Strings.TransportSecurity, Strings.Prop_ProtectionLevel)
                    , UndoPolicy, this, m_ProtectionLevel, value
                    , () => Constraints.CheckNotIsReadOnly(IsReadOnly)
                    , newValue =>
                    {
                        m_ProtectionLevel = newValue;
                        NotifyPropertyChanged("ProtectionLevel");
                    }
                );
            }
        }

        #endregion

        #region Overrides of Object

        /// <summary>
        /// Compares only the two settings and ignores base-class state. Null or another type
        /// returns false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || obj as TcpTransportSecurityWrapper == null)
            {
                return false;
            }

            TcpTransportSecurityWrapper th = obj as TcpTransportSecurityWrapper;
            return (m_ClientCredentialType == th.m_ClientCredentialType)
                && (m_ProtectionLevel == th.m_ProtectionLevel)
                ;
        }

        /// <summary>
        /// XOR of the two enum hashes. It uses the same fields as Equals, so equal instances hash
        /// alike.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode =
                   m_ClientCredentialType.GetHashCode()
                 ^ m_ProtectionLevel.GetHashCode()
                ;
            return hashCode;
        }

        #endregion

        #region ICloneable Members
        /// <summary>
        /// Copies both settings onto the base clone and marks the copy dirty.
        /// </summary>
        public override object Clone()
        {
            var copy = (TcpTransportSecurityWrapper)base.Clone();
            copy.m_ClientCredentialType = m_ClientCredentialType;
            copy.m_ProtectionLevel = m_ProtectionLevel;
            copy.m_IsDirty = true;
            return copy;
        }
        #endregion

        #region ISystemTypeConverter<> Members

        /// <summary>
        /// Direct numeric casts from the WCF enums, with no undo entry, notification or read-only
        /// check. Returns true in every case.
        /// </summary>
        public bool FromSystem(TcpTransportSecurity source)
        {
            m_ClientCredentialType = (TcpClientCredentialTypeEnumWrapper)source.ClientCredentialType;
            m_ProtectionLevel = (ProtectionLevelEnumWrapper)source.ProtectionLevel;
            return (true);
        }

        /// <summary>
        /// Writes both settings into the passed object with numeric casts, and returns true in
        /// every case.
        /// </summary>
        public bool ToSystem(TcpTransportSecurity source)
        {
            source.ClientCredentialType = (System.ServiceModel.TcpClientCredentialType)m_ClientCredentialType;
            source.ProtectionLevel = (System.Net.Security.ProtectionLevel)m_ProtectionLevel;
            return (true);
        }

        #endregion
    }

}

/*
 * Three sealed, serializable model classes mirror WCF security settings so they can be edited and
 * converted: HTTP transport security, message security over TCP, and NetTcp security, which holds
 * a message part and a TCP transport part. Each class has two persistence paths. One is .NET
 * ISerializable, through GetObjectData and the SerializationInfo constructor. The other is a
 * custom stream that writes a version number first and then the fields in a fixed order. Every
 * property setter goes through UndoRedoHelper with a read-only check and a change notification.
 * FromSystem and ToSystem copy values to and from System.ServiceModel objects, mostly by numeric
 * enum casts.
 */
using System;
using System.ComponentModel;
using Ralvatix.Tools;
using Ralvatix.Tools.Base;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.WebServiceBase.Resources;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.ServiceModel;

namespace Ralvatix.ObjectModel.WebServiceBase.Bindings.Security
{
    #region HttpTransportSecurity

    ///<summary>
    /// HTTP传输通道
    ///</summary>
    [Serializable]
    [TypeConverter(typeof(ExpandablePropertiesConverter))]
    public sealed class HttpTransportSecurityWrapper :
        WebNamelessItemBase,
        ISystemTypeConverter<System.ServiceModel.HttpTransportSecurity>
    {
        #region Constants and Fields

        /// <summary>
        /// Serialize writes this number before the fields, and DeserializeImpl checks it, so the
        /// field layout of the custom stream is tied to this value.
        /// </summary>
        private const int Version = 1;

        private HttpClientCredentialTypeEnumWrapper m_ClientCredentialType;

        private HttpProxyCredentialTypeEnumWrapper m_ProxyCredentialType;

        /// <summary>
        /// Starts as an empty string so a new instance matches the DefaultValue("") declared on
        /// Realm.
        /// </summary>
        private string m_Realm = "";
        #endregion

        #region Constructors
        /// <summary>
        /// The cast picks the owner overload, because a bare null would also fit the
        /// ICustomDeserializer constructor.
        /// </summary>
        internal HttpTransportSecurityWrapper()
            : this((INamelessModelItem)null)
        {
        }

        internal HttpTransportSecurityWrapper(INamelessModelItem owner)
            : base(owner)
        {
        }

        /// <summary>
        /// ISerializable constructor; the key names must match those written by GetObjectData, or
        /// the values are not found.
        /// </summary>
        public HttpTransportSecurityWrapper(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            m_ClientCredentialType = SerializationUtilities.GetValue<HttpClientCredentialTypeEnumWrapper>(info, "TransportClientCredentialType_Value");
            m_ProxyCredentialType = SerializationUtilities.GetValue<HttpProxyCredentialTypeEnumWrapper>(info, "ProxyCredentialType_Value");
            m_Realm = info.GetString("Realm_Value");
        }

        /// <summary>
        /// Writes the base data and then the three fields under the same keys the SerializationInfo
        /// constructor reads; callers need serialization formatter permission.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            SerializationUtilities.AddValue<HttpClientCredentialTypeEnumWrapper>(info, "TransportClientCredentialType_Value", m_ClientCredentialType);
            SerializationUtilities.AddValue<HttpProxyCredentialTypeEnumWrapper>(info, "ProxyCredentialType_Value", m_ProxyCredentialType);
            info.AddValue("Realm_Value", m_Realm);
        }

        /// <summary>
        /// Builds an instance from the custom stream: the base constructor reads its own part
        /// first, then DeserializeImpl reads this class's part in the order Serialize wrote it.
        /// </summary>
        internal HttpTransportSecurityWrapper(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            DeserializeImpl(deserializer);
        }

        #endregion

        #region ICustomSerializable Members

        /// <summary>
        /// Stream layout after the base data: Version, client credential type as int, proxy
        /// credential type as int, then Realm. DeserializeImpl must read in exactly this order.
        /// </summary>
        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);
            serializer.Write(Version);
            serializer.Write((int)m_ClientCredentialType);
            serializer.Write((int)m_ProxyCredentialType);
            serializer.Write(m_Realm);
        }

        /// <summary>
        /// Reloads an existing instance: base data first, then this class's fields, the same order
        /// as Serialize.
        /// </summary>
        public override void Deserialize(ICustomDeserializer deserializer)
        {
            base.Deserialize(deserializer);
            DeserializeImpl(deserializer);
        }

        /// <summary>
        /// Used by both the stream constructor and Deserialize. The stored version is checked
        /// before any field is read. Enums are cast back from ints without a range check, so a
        /// number the enum does not define comes back as an undefined enum value.
        /// </summary>
        private void DeserializeImpl(ICustomDeserializer deserializer)
        {
            Constraints.CheckVersion(deserializer.ReadInt32(), Version);
            m_ClientCredentialType = (HttpClientCredentialTypeEnumWrapper)deserializer.ReadInt32();
            m_ProxyCredentialType = (HttpProxyCredentialTypeEnumWrapper)deserializer.ReadInt32();
            m_Realm = deserializer.ReadString();
        }

        #endregion

        #region Properties

        ///<summary>
        /// 传输通道认证方式
        ///</summary>
        [LCategory("General")]
        [LDisplayName("Prop_TransportClientCredentialType")]
        [LDescription("Desc_TransportClientCredentialType")]
        [SortIndex(0)]
        [DefaultValue(HttpClientCredentialTypeEnumWrapper.None)]
        public HttpClientCredentialTypeEnumWrapper ClientCredentialType
        {
            get { return m_ClientCredentialType; }
            set
            {
                // Assigning the current value does nothing, so no undo entry or notification is
                // produced.
                if (value != m_ClientCredentialType)
                {
                    // UndoRedoHelper is given the property name, a display caption built from the
                    // section and property resource strings, the policy, this object, the old and
                    // new values, a delegate that checks the object is not read-only, and a
                    // delegate that stores the value and raises PropertyChanged.
                    UndoRedoHelper.SetUndoProperty(
                        "ClientCredentialType",
                        FormatProperty(Strings.TransportSecurity, Strings.Prop_TransportClientCredentialType),
                        UndoPolicy,
                        this,
                        m_ClientCredentialType,
                        value,
                        delegate { Constraints.CheckNotIsReadOnly(IsReadOnly); },
                        delegate(HttpClientCredentialTypeEnumWrapper newValue)
                        {
                            m_ClientCredentialType = newValue;
                            NotifyPropertyChanged("ClientCredentialType");
                        });
                }
            }
        }

        ///<summary>
        /// 代理认证方式
        ///</summary>
        [LCategory("General")]
        [LDisplayName("Prop_ProxyCredentialType")]
        [LDescription("Desc_ProxyCredentialType")]
        [SortIndex(1)]
        [DefaultValue(HttpProxyCredentialTypeEnumWrapper.None)]
        public HttpProxyCredentialTypeEnumWrapper ProxyCredentialType
        {
            get { return m_ProxyCredentialType; }
            set
            {
                // Same undo pattern as ClientCredentialType; an unchanged value is skipped.
                if (value != m_ProxyCredentialType)
                {
                    UndoRedoHelper.SetUndoProperty(
                        "ProxyCredentialType",
                        FormatProperty(Strings.TransportSecurity, Strings.Prop_ProxyCredentialType),
                        UndoPolicy,
                        this,
                        m_ProxyCredentialType,
                        value,
                        delegate { Constraints.CheckNotIsReadOnly(IsReadOnly); },
                        delegate(HttpProxyCredentialTypeEnumWrapper newValue)
                        {
                            m_ProxyCredentialType = newValue;
                            NotifyPropertyChanged("ProxyCredentialType");
                        });
                }
            }
        }

        ///<summary>
        /// 认证分域
        ///</summary>
        [LCategory("General")]
        [LDisplayName("Prop_Realm")]
        [LDescription("Desc_Realm")]
        [SortIndex(2)]
        [DefaultValue("")]
        public string Realm
        {
            get { return m_Realm; }
            set
            {
                // String != compares by value, so assigning an equal string is skipped.
                if (value != m_Realm)
                {
                    UndoRedoHelper.SetUndoProperty(
                        "Realm",
                        FormatProperty(Strings.TransportSecurity, Strings.Prop_Realm),
                        UndoPolicy,
                        this,
                        m_Realm,
                        value,
                        delegate { Constraints.CheckNotIsReadOnly(IsReadOnly); },
                        delegate(string newValue)
                        {
                            m_Realm = newValue;
                            NotifyPropertyChanged("Realm");
                        });
                }
            }
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Only the three fields declared here are compared; state held by the base class does not
        /// affect equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            // The is test already rejects null, so the null check adds nothing to the result.
            if (obj != null && obj is HttpTransportSecurityWrapper)
            {
                HttpTransportSecurityWrapper src = (obj) as HttpTransportSecurityWrapper;
                return m_ClientCredentialType == src.m_ClientCredentialType
                    && m_ProxyCredentialType == src.m_ProxyCredentialType
                    && m_Realm == src.m_Realm
                    ;
            }
            return false;
        }

        /// <summary>
        /// XOR of the same three fields Equals compares, so equal objects get equal hashes.
        /// </summary>
        public override int GetHashCode()
        {
            return
                m_ClientCredentialType.GetHashCode()
                ^ m_ProxyCredentialType.GetHashCode()
                ^ m_Realm.GetHashCode()
                ;
        }

        /// <summary>
        /// Copies this class's fields onto the base clone and marks the copy dirty.
        /// </summary>
        public override object Clone()
        {
            HttpTransportSecurityWrapper obj = (HttpTransportSecurityWrapper)base.Clone();
            obj.m_ClientCredentialType = m_ClientCredentialType;
            obj.m_ProxyCredentialType = m_ProxyCredentialType;
            obj.m_Realm = m_Realm;
            obj.m_IsDirty = true;
            return obj;
        }

        #endregion

        #region ISystemTypeConverter<HttpTransportSecurity> 接口实现
        /// <summary>
        /// The enum casts are numeric, so each wrapper enum must use the same numbers as the WCF
        /// enum. For example, if a WCF value is 2, the wrapper member numbered 2 is stored. Always
        /// returns true.
        /// </summary>
        public bool FromSystem(System.ServiceModel.HttpTransportSecurity source)
        {
            m_ClientCredentialType = (HttpClientCredentialTypeEnumWrapper)source.ClientCredentialType;
            m_ProxyCredentialType = (HttpProxyCredentialTypeEnumWrapper)source.ProxyCredentialType;
            m_Realm = source.Realm;
            return true;
        }

        /// <summary>
        /// Despite its name, source is the target: the wrapper's values are written into the WCF
        /// object passed in. Always returns true.
        /// </summary>
        public bool ToSystem(System.ServiceModel.HttpTransportSecurity source)
        {
            source.ClientCredentialType = (System.ServiceModel.HttpClientCredentialType)m_ClientCredentialType;
            source.ProxyCredentialType = (System.ServiceModel.HttpProxyCredentialType)m_ProxyCredentialType;
            source.Realm = m_Realm;
            return true;
        }

        #endregion
    }

    #endregion

    #region MessageSecurityOverTcp

    ///<summary>
    /// 基于Message的Tcp安全性设置
    ///</summary>
    [Serializable]
    [TypeConverter(typeof(ExpandablePropertiesConverter))]
    public sealed class MessageSecurityOverTcpWrapper :
        WebNamelessItemBase,
        ISystemTypeConverter<System.ServiceModel.MessageSecurityOverTcp>
    {
        #region Constants and Fields

        /// <summary>
        /// Version of this class's part of the custom stream; DeserializeImpl rejects a mismatch
        /// through CheckVersion.
        /// </summary>
        private const int Version = 1;

        /// <summary>
        /// Kept as a wrapper enum; SecurityAlgorithmSuiteConverter maps it to and from the WCF
        /// SecurityAlgorithmSuite object in FromSystem and ToSystem.
        /// </summary>
        private SecurityAlgorithmSuiteWrapper m_AlgorithmSuite;

        private MessageCredentialTypeEnumWrapper m_ClientCredentialType;
        #endregion

        #region Constructors

        /// <summary>
        /// The null is cast so the owner overload is chosen over the ICustomDeserializer one.
        /// </summary>
        internal MessageSecurityOverTcpWrapper()
            : this((INamelessModelItem)null)
        {
        }

        internal MessageSecurityOverTcpWrapper(INamelessModelItem owner)
            : base(owner)
        {
        }

        /// <summary>
        /// ISerializable constructor; the keys match GetObjectData.
        /// </summary>
        public MessageSecurityOverTcpWrapper(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            m_AlgorithmSuite = SerializationUtilities.GetValue<SecurityAlgorithmSuiteWrapper>(info, "AlgorithmSuite_Value");
            m_ClientCredentialType = SerializationUtilities.GetValue<MessageCredentialTypeEnumWrapper>(info, "MessageClientCredentialType_Value");
        }

        /// <summary>
        /// Writes the base data, then the algorithm suite and client credential type under the keys
        /// the SerializationInfo constructor reads.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            SerializationUtilities.AddValue<SecurityAlgorithmSuiteWrapper>(info, "AlgorithmSuite_Value", m_AlgorithmSuite);
            SerializationUtilities.AddValue<MessageCredentialTypeEnumWrapper>(info, "MessageClientCredentialType_Value", m_ClientCredentialType);
        }

        /// <summary>
        /// The base class reads its part of the stream first, then DeserializeImpl reads the
        /// version and the two fields.
        /// </summary>
        internal MessageSecurityOverTcpWrapper(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            DeserializeImpl(deserializer);
        }

        #endregion

        #region ICustomSerializable Members

        /// <summary>
        /// Stream layout after the base data: Version, algorithm suite as int, client credential
        /// type as int.
        /// </summary>
        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);
            serializer.Write(Version);
            serializer.Write((int)m_AlgorithmSuite);
            serializer.Write((int)m_ClientCredentialType);

        }

        public override void Deserialize(ICustomDeserializer deserializer)
        {
            base.Deserialize(deserializer);
            DeserializeImpl(deserializer);
        }

        /// <summary>
        /// The version is checked before the fields are read; the ints are cast to the enums
        /// without a range check.
        /// </summary>
        private void DeserializeImpl(ICustomDeserializer deserializer)    
        {
            Constraints.CheckVersion(deserializer.ReadInt32(), Version);
            m_AlgorithmSuite = (SecurityAlgorithmSuiteWrapper)deserializer.ReadInt32();
            m_ClientCredentialType = (MessageCredentialTypeEnumWrapper)deserializer.ReadInt32();
        }
        #endregion

        #region Properties

        ///<summary>
        /// 加密算法
        ///</summary>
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
                // An unchanged value is skipped; otherwise the change goes through UndoRedoHelper
                // with a read-only check and a notification.
                if (value != m_AlgorithmSuite)
                {
                    UndoRedoHelper.SetUndoProperty(
                        "AlgorithmSuite",
                        FormatProperty(Strings.MessageSecurity, Strings.Prop_AlgorithmSuite),
                        UndoPolicy,
                        this,
                        m_AlgorithmSuite,
                        value,
                        delegate { Constraints.CheckNotIsReadOnly(IsReadOnly); },
                        delegate(SecurityAlgorithmSuiteWrapper newValue)
                        {
                            m_AlgorithmSuite = newValue;
                            NotifyPropertyChanged("AlgorithmSuite");
                        });
                }
            }
        }

        ///<summary>
        /// 客户端认证方式
        ///</summary>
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
                // Same undo pattern as AlgorithmSuite, with the message security caption.
                if (value != m_ClientCredentialType)
                {
                    UndoRedoHelper.SetUndoProperty(
                        "ClientCredentialType",
                        FormatProperty(Strings.MessageSecurity, Strings.Prop_MessageClientCredentialType),
                        UndoPolicy,
                        this,
                        m_ClientCredentialType,
                        value,
                        delegate { Constraints.CheckNotIsReadOnly(IsReadOnly); },
                        delegate(MessageCredentialTypeEnumWrapper newValue)
                        {
                            m_ClientCredentialType = newValue;
                            NotifyPropertyChanged("ClientCredentialType");
                        });
                }
            }
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Equality rests only on the algorithm suite and client credential type.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj != null && obj is MessageSecurityOverTcpWrapper)
            {
                MessageSecurityOverTcpWrapper src = (obj) as MessageSecurityOverTcpWrapper;
                return m_AlgorithmSuite == src.m_AlgorithmSuite
                    && m_ClientCredentialType == src.m_ClientCredentialType
                    ;
            }
            return false;
        }

        /// <summary>
        /// XOR of the two fields Equals uses.
        /// </summary>
        public override int GetHashCode()
        {
            return
                m_AlgorithmSuite.GetHashCode()
                ^ m_ClientCredentialType.GetHashCode()
                ;
        }

        /// <summary>
        /// Copies both fields onto the base clone and marks the copy dirty.
        /// </summary>
        public override object Clone()
        {
            MessageSecurityOverTcpWrapper obj = (MessageSecurityOverTcpWrapper)base.Clone();
            obj.m_AlgorithmSuite = m_AlgorithmSuite;
            obj.m_ClientCredentialType = m_ClientCredentialType;
            obj.m_IsDirty = true;
            return obj;
        }

        #endregion

        #region ISystemTypeConverter<MessageSecurityOverTcp> 接口实现
        /// <summary>
        /// WCF holds the algorithm suite as an object, so it goes through the converter; the
        /// credential type is a direct numeric enum cast.
        /// </summary>
        public bool FromSystem(System.ServiceModel.MessageSecurityOverTcp source)
        {
            // 加密算法
            m_AlgorithmSuite = SecurityAlgorithmSuiteConverter.FromSystem(source.AlgorithmSuite);
            // 客户端认证方式
            m_ClientCredentialType = (MessageCredentialTypeEnumWrapper)source.ClientCredentialType;
            return true;
        }

        /// <summary>
        /// source is the target here; the converter yields the WCF suite object, and the credential
        /// type is cast numerically.
        /// </summary>
        public bool ToSystem(System.ServiceModel.MessageSecurityOverTcp source)
        {
            // 加密算法
            source.AlgorithmSuite = SecurityAlgorithmSuiteConverter.ToSystem(m_AlgorithmSuite);
            // 客户端认证方式
            source.ClientCredentialType = (System.ServiceModel.MessageCredentialType)m_ClientCredentialType;
            return true;
        }
        #endregion
    }

    #endregion

    #region NetTcpSecurity

    ///<summary>
    /// Tcp安全性设置
    ///</summary>
    [Serializable]
    [TypeConverter(typeof(ExpandablePropertiesConverter))]
    public sealed class NetTcpSecurityWrapper :
        WebNamelessItemBase,
        ISystemTypeConverter<System.ServiceModel.NetTcpSecurity>, IDisposable
    {
        #region Constants and Fields

        /// <summary>
        /// Version of this class's part of the custom stream; the child objects carry their own
        /// versions.
        /// </summary>
        private const int Version = 1;

        /// <summary>
        /// Overall security mode; stored and converted by numeric cast like the other enums.
        /// </summary>
        private SecurityModeEnumWrapper m_Mode;

        /// <summary>
        /// Child message settings; the constructors create it with this object as owner, and its
        /// property changes are forwarded by Params_PropertyChanged.
        /// </summary>
        private MessageSecurityOverTcpWrapper m_Message;

        /// <summary>
        /// Child transport settings, created, owned and forwarded in the same way as m_Message.
        /// </summary>
        private TcpTransportSecurityWrapper m_Transport;

        #endregion

        #region Constructors
        public NetTcpSecurityWrapper()
            : this((INamelessModelItem)null)
        {
        }

        /// <summary>
        /// Creates both children before DoAfterCreate runs, because DoAfterCreate sets their Owner
        /// and subscribes to their events.
        /// </summary>
        internal NetTcpSecurityWrapper(INamelessModelItem owner)
            : base(owner)
        {
            m_Message = new MessageSecurityOverTcpWrapper(this);
            m_Transport = new TcpTransportSecurityWrapper(this);

            DoAfterCreate();
        }

        /// <summary>
        /// Called after normal construction, stream deserialization, OnDeserialization and Clone.
        /// Each call adds one more PropertyChanged subscription to the current children, so calling
        /// it twice on the same children would raise each forwarded notification twice.
        /// </summary>
        private void DoAfterCreate()
        {
            m_Message.Owner = this;
            m_Transport.Owner = this;

            m_Message.PropertyChanged += Params_PropertyChanged;
            m_Transport.PropertyChanged += Params_PropertyChanged;
        }

        /// <summary>
        /// Only detaches the two event handlers added by DoAfterCreate; the children stay in place.
        /// </summary>
        public void Dispose()
        {
            m_Transport.PropertyChanged -= Params_PropertyChanged;
            m_Message.PropertyChanged -= Params_PropertyChanged;
        }

        /// <summary>
        /// Children come from SerializationInfo as complete objects; owner and event wiring are
        /// deferred to OnDeserialization.
        /// </summary>
        public NetTcpSecurityWrapper(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            m_Mode = SerializationUtilities.GetValue<SecurityModeEnumWrapper>(info, "Mode_Value");
            m_Message = SerializationUtilities.GetValue<MessageSecurityOverTcpWrapper>(info, "Message_Value");
            m_Transport = SerializationUtilities.GetValue<TcpTransportSecurityWrapper>(info, "Transport_Value");
        }

        /// <summary>
        /// Writes the mode and both child objects under the keys the SerializationInfo constructor
        /// reads.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            SerializationUtilities.AddValue<SecurityModeEnumWrapper>(info, "Mode_Value", m_Mode);
            SerializationUtilities.AddValue<MessageSecurityOverTcpWrapper>(info, "Message_Value", m_Message);
            SerializationUtilities.AddValue<TcpTransportSecurityWrapper>(info, "Transport_Value", m_Transport);
        }

        /// <summary>
        /// The children must exist before DeserializeImpl, because ReadObject is passed the
        /// existing instances and its result is not assigned. DoAfterCreate runs last so the
        /// handlers attach to the filled-in children.
        /// </summary>
        public NetTcpSecurityWrapper(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            m_Message = new MessageSecurityOverTcpWrapper(this);
            m_Transport = new TcpTransportSecurityWrapper(this);
            DeserializeImpl(deserializer);
            DoAfterCreate();
        }

        #endregion

        #region ICustomSerializable Members

        /// <summary>
        /// Stream layout after the base data: Version, Mode as int, then the message and transport
        /// objects through CustomSerializerHelper, each in its own format.
        /// </summary>
        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);
            serializer.Write(Version);
            serializer.Write((int)m_Mode);
            CustomSerializerHelper.WriteObject(serializer, m_Message);
            CustomSerializerHelper.WriteObject(serializer, m_Transport);
        }

        public override void Deserialize(ICustomDeserializer deserializer)
        {
            base.Deserialize(deserializer);
            DeserializeImpl(deserializer);
        }

        /// <summary>
        /// Reads into the existing m_Message and m_Transport, so Deserialize can reload an instance
        /// without replacing its children or their subscriptions.
        /// </summary>
        private void DeserializeImpl(ICustomDeserializer deserializer)
        {
            Constraints.CheckVersion(deserializer.ReadInt32(), Version);
            m_Mode = (SecurityModeEnumWrapper)deserializer.ReadInt32();
            CustomSerializerHelper.ReadObject(deserializer, m_Message);
            CustomSerializerHelper.ReadObject(deserializer, m_Transport);
        }

        /// <summary>
        /// Completes ISerializable deserialization by setting the children's owner and subscribing
        /// to their events, which the SerializationInfo constructor does not do.
        /// </summary>
        public override void OnDeserialization(object sender)
        {
            base.OnDeserialization(sender);
            DoAfterCreate();
        }

        #endregion

        #region Properties

        [Browsable(false)]
        public override bool IsDirty
        {
            // The whole setting counts as dirty if this object or either child is dirty.
            get { return base.IsDirty || m_Message.IsDirty || m_Transport.IsDirty; }
            set
            {
                // Setting false also clears both children; setting true marks only this object.
                base.IsDirty = value;
                if (!value)
                {
                    m_Message.IsDirty = false;
                    m_Transport.IsDirty = false;
                }
            }
        }

        ///<summary>
        /// 绑定模式
        ///</summary>
        [LCategory("General")]
        [LDisplayName("Prop_SecurityMode")]
        [LDescription("Desc_SecurityMode")]
        [SortIndex(0)]
        [DefaultValue(SecurityModeEnumWrapper.None)]
        public SecurityModeEnumWrapper Mode
        {
            get { return m_Mode; }
            set
            {
                if (value != m_Mode)
                {
                    // An unchanged mode is skipped; otherwise the change goes through
                    // UndoRedoHelper with a read-only check and a Mode notification.
                    UndoRedoHelper.SetUndoProperty(
                        "Mode",
                        FormatProperty(Strings.Security, Strings.Prop_SecurityMode),
                        UndoPolicy,
                        this,
                        m_Mode,
                        value,
                        delegate { Constraints.CheckNotIsReadOnly(IsReadOnly); },
                        delegate(SecurityModeEnumWrapper newValue)
                        {
                            m_Mode = newValue;
                            NotifyPropertyChanged("Mode");
                        });
                }
            }
        }

        /// <summary>
        /// There is no setter: the child is edited in place, and its changes reach listeners on
        /// this object as a Message notification.
        /// </summary>
        [LCategory("General")]
        [LDisplayName("Prop_MessageSecurityMode")]
        [LDescription("Desc_MessageSecurityMode")]
        [SortIndex(1)]
        public MessageSecurityOverTcpWrapper Message
        {
            get { return m_Message; }
        }

        [LCategory("General")]
        [LDisplayName("Prop_TransportSecurityMode")]
        [LDescription("Desc_TransportSecurityMode")]
        [SortIndex(2)]
        public TcpTransportSecurityWrapper Transport
        {
            get { return m_Transport; }
        }
        #endregion

        #region ICloneable Members

        /// <summary>
        /// Compares the mode and delegates to each child's Equals, so the nested values decide
        /// equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj != null && obj is NetTcpSecurityWrapper)
            {
                NetTcpSecurityWrapper src = (obj) as NetTcpSecurityWrapper;
                return m_Mode.Equals(src.m_Mode)
                    && m_Message.Equals(src.m_Message)
                    && m_Transport.Equals(src.m_Transport)
                    ;
            }
            return false;
        }

        /// <summary>
        /// Combines the mode hash with the children's hashes, which use the same fields their
        /// Equals does.
        /// </summary>
        public override int GetHashCode()
        {
            return 
                m_Mode.GetHashCode() ^ 
                m_Message.GetHashCode() ^ 
                m_Transport.GetHashCode()
                ;
        }

        /// <summary>
        /// The children are cloned rather than shared, so editing the copy does not change this
        /// object. DoAfterCreate then points the new children's Owner at the copy and subscribes to
        /// them.
        /// </summary>
        public override object Clone()
        {
            NetTcpSecurityWrapper obj = (NetTcpSecurityWrapper)base.Clone();
            obj.m_Mode = m_Mode;
            obj.m_Message = (MessageSecurityOverTcpWrapper)m_Message.Clone();
            obj.m_Transport = (TcpTransportSecurityWrapper)m_Transport.Clone();
            obj.DoAfterCreate();
            obj.m_IsDirty = true;
            return obj;
        }

        /// <summary>
        /// Picks the notification by the sender's runtime type. Because the two children have
        /// different types, a change in either one is reported as Message or Transport; a sender of
        /// any other type is ignored.
        /// </summary>
        public void Params_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender.GetType() == m_Message.GetType())
                NotifyPropertyChanged("Message");
            else if (sender.GetType() == m_Transport.GetType())
                NotifyPropertyChanged("Transport");
        }

        #endregion

        #region ISystemTypeConverter<NetTcpSecurity> 接口实现
        /// <summary>
        /// The children update themselves in place from the matching WCF parts, and their return
        /// values are ignored; always returns true.
        /// </summary>
        public bool FromSystem(System.ServiceModel.NetTcpSecurity source)
        {
            m_Mode = (SecurityModeEnumWrapper)source.Mode;
            m_Message.FromSystem(source.Message);
            m_Transport.FromSystem(source.Transport);
            return true;
        }

        /// <summary>
        /// Writes the mode into the WCF object, and each child writes into the WCF object's
        /// existing Message and Transport parts.
        /// </summary>
        public bool ToSystem(System.ServiceModel.NetTcpSecurity source)
        {
            source.Mode = (System.ServiceModel.SecurityMode)m_Mode;
            m_Message.ToSystem(source.Message);
            m_Transport.ToSystem(source.Transport);
            return true;
        }
        #endregion
    }

    #endregion
}

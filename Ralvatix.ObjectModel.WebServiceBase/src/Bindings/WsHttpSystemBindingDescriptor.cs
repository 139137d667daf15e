/*
 * Describes a WSHttpBinding as an editable, undoable model item and converts it both ways with the
 * live binding: FromSystem copies a binding's settings into fields and three wrapper objects, and
 * ToSystem or UnWrap writes them back. Property setters route every change through the undo helper
 * and raise change notifications, and changes inside the reader-quota, reliable-session and
 * security wrappers are relayed as changes of the matching parent property. Two persistence paths
 * are kept in step: named-value ISerializable data and a versioned positional custom stream. After
 * any construction path, DoAfterCreate must run so that the wrappers point back to this owner and
 * report their changes to it.
 */
using Ralvatix.ObjectModel.WebServiceBase.Bindings.Security;
using Ralvatix.ObjectModel.WebServiceBase.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Base;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.TypeConverters;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Security.Permissions;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Text;
using Strings=Ralvatix.ObjectModel.WebServiceBase.Resources.Strings;
namespace Ralvatix.ObjectModel.WebServiceBase.Bindings
{
    /// <summary>
    /// The binding descriptor is both ISerializable-style and custom-serializable, so any new field
    /// must be added to GetObjectData, the SerializationInfo constructor, Serialize,
    /// DeserializeImpl and CloneCore together.
    /// </summary>
    [Serializable,
    TypeConverter(typeof (ExpandablePropertiesConverter)),
    Guid("DFBEA83C-20F1-4d88-B476-C7FE589ECB46")]
    public class WsHttpSystemBindingDescriptor : SystemBindingDescriptor
    {
        /// <summary>
        /// Written first by Serialize and compared in DeserializeImpl; bump it whenever the custom
        /// stream layout below changes.
        /// </summary>
        private const int Version = 1;

        private HostNameComparisonModeEnumWrapper m_HostNameComparisonMode;
        private WSMessageEncodingEnumWrapper m_MessageEncoding;
        private bool m_TransactionFlow;
        private bool m_AllowCookies;
        private bool m_BypassProxyOnLocal;
        /// <summary>
        /// These three wrappers hold nested settings, are exposed as read-only properties and must
        /// each have this object as Owner with Params_PropertyChanged subscribed.
        /// </summary>
        private XmlDictionaryReaderQuotasWrapper m_ReaderQuotas;
        private OptionalReliableSessionWrapper m_ReliableSession;
        private WSHttpSecurityWrapper m_Security;
        /// <summary>
        /// Field initialisers give the defaults used when no binding or stream overrides them; the
        /// code-page default is UTF-8 (65001), matching the DefaultValue on TextCodePage.
        /// </summary>
        private EnvelopeVersionWrapper m_EnvelopeVersion = EnvelopeVersionWrapper.Soap12;
        private int m_TextCodePage = Encoding.UTF8.CodePage;
        string m_ProxyAddress = "";
        bool m_UseDefaultWebProxy = true;
        /// <summary>
        /// 0x00080000 is 524288 and 0x00010000 is 65536, matching the DefaultValue attributes on
        /// MaxBufferPoolSize and MaxReceivedMessageSize.
        /// </summary>
        private long  m_MaxBufferPoolSize = 0x00080000;
        private long m_MaxReceivedMessageSize = 0x00010000;
        
        /// <summary>
        /// Both shorter constructors forward with null for the missing name and native name.
        /// </summary>
        public WsHttpSystemBindingDescriptor(WSHttpBinding systembinding, IModelItemOwner owner)
            : this(systembinding, owner, null)
        {

        }

        public WsHttpSystemBindingDescriptor(WSHttpBinding systembinding, IModelItemOwner owner, string name)
            : this(systembinding, owner, name, null)
        {

        }

        /// <summary>
        /// Builds from a live WSHttpBinding: checks it, sets the message version, creates empty
        /// wrappers, fills everything from the binding, then wires the wrappers.
        /// </summary>
        public WsHttpSystemBindingDescriptor(WSHttpBinding systembinding, IModelItemOwner owner, string name, string nativename)
            : base(owner, name, nativename)
        {
            // Rejects a null binding before the base state is touched by FromSystemImpl.
            Constraints.CheckNotNull(systembinding, "WSHttpBinding");

            // Assigned before FromSystemImpl, which calls base.FromSystem first and may overwrite
            // it from the binding.
            m_MessageVersion = MessageVersionWrapper.Soap12WsAddressing10;
            // The wrappers must exist before FromSystemImpl, because it calls FromSystem on each
            // of them.
            m_ReaderQuotas = new XmlDictionaryReaderQuotasWrapper(this);
            m_ReliableSession = new OptionalReliableSessionWrapper(this);
            m_Security = new WSHttpSecurityWrapper(this);
            // The boolean result is ignored here; the parameter type already guarantees the
            // WSHttpBinding check inside passes.
            FromSystemImpl(systembinding);
            // Wiring comes last so that filling the wrappers from the binding raises no change
            // notifications on this descriptor.
            DoAfterCreate();
        }

        /// <summary>
        /// Sets each wrapper's Owner to this instance and subscribes Params_PropertyChanged; called
        /// after every construction path that replaces or creates wrappers (constructor,
        /// OnDeserialization, CloneCore).
        /// </summary>
        private void  DoAfterCreate()
        {
            m_ReaderQuotas.Owner = this;
            m_ReliableSession.Owner = this;
            m_Security.Owner = this;

            m_ReaderQuotas.PropertyChanged += Params_PropertyChanged;
            m_Security.PropertyChanged += Params_PropertyChanged;
            m_ReliableSession.PropertyChanged += Params_PropertyChanged;
        }

        /// <summary>
        /// Detaches the three handlers attached in DoAfterCreate before base disposal, so the
        /// wrappers no longer hold a delegate to this descriptor.
        /// </summary>
        public override void Dispose()
        {  
            m_ReaderQuotas.PropertyChanged -= Params_PropertyChanged;
            m_Security.PropertyChanged -= Params_PropertyChanged;
            m_ReliableSession.PropertyChanged -= Params_PropertyChanged;
            
            base.Dispose();
        }

        /// <summary>
        /// Restores state by key name from SerializationInfo; the keys must match those written in
        /// GetObjectData, but unlike the custom stream their order does not matter.
        /// </summary>
        public WsHttpSystemBindingDescriptor(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Wrapper-typed values go through SerializationUtilities, while primitives use the
            // SerializationInfo getters directly.
            m_EnvelopeVersion = SerializationUtilities.GetValue<EnvelopeVersionWrapper>(info, "EnvelopeVersion_Value");
            m_HostNameComparisonMode = SerializationUtilities.GetValue<HostNameComparisonModeEnumWrapper>(info, "HostNameComparisonMode_Value");
            m_MessageEncoding = SerializationUtilities.GetValue<WSMessageEncodingEnumWrapper>(info, "MessageEncoding_Value");
            m_TextCodePage = info.GetInt32("TextCodePage_Value");
            m_TransactionFlow = info.GetBoolean("TransactionFlow_Value");
            m_AllowCookies = info.GetBoolean("AllowCookies_Value");
            m_ProxyAddress = info.GetString("ProxyAddress_Value");
            m_BypassProxyOnLocal = info.GetBoolean("BypassProxyOnLocal_Value");
            m_UseDefaultWebProxy = info.GetBoolean("UseDefaultWebProxy_Value");
            m_MaxBufferPoolSize = info.GetInt64("MaxBufferPoolSize_Value");
            m_MaxReceivedMessageSize = info.GetInt64("MaxReceivedMessageSize_Value");
            // The wrappers come whole from the stored data here, unlike the custom path, which
            // reads into freshly created instances.
            m_ReaderQuotas = SerializationUtilities.GetValue<XmlDictionaryReaderQuotasWrapper>(info, "ReaderQuotas_Value");
            m_ReliableSession = SerializationUtilities.GetValue<OptionalReliableSessionWrapper>(info, "ReliableSession_Value");
            m_Security = SerializationUtilities.GetValue<WSHttpSecurityWrapper>(info, "Security_Value");
        }

        /// <summary>
        /// Writes base data first, then one named entry per field; the demand restricts the call to
        /// callers holding the serialization formatter permission.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            SerializationUtilities.AddValue<EnvelopeVersionWrapper>(info, "EnvelopeVersion_Value", m_EnvelopeVersion);
            SerializationUtilities.AddValue<HostNameComparisonModeEnumWrapper>(info, "HostNameComparisonMode_Value", m_HostNameComparisonMode);
            SerializationUtilities.AddValue<WSMessageEncodingEnumWrapper>(info, "MessageEncoding_Value", m_MessageEncoding);
            info.AddValue("TextCodePage_Value", this.m_TextCodePage);
            info.AddValue("TransactionFlow_Value", this.m_TransactionFlow);
            info.AddValue("AllowCookies_Value", this.m_AllowCookies);
            info.AddValue("ProxyAddress_Value", this.m_ProxyAddress);
            info.AddValue("BypassProxyOnLocal_Value", m_BypassProxyOnLocal);
            info.AddValue("UseDefaultWebProxy_Value", m_UseDefaultWebProxy);
            info.AddValue("MaxBufferPoolSize_Value", this.m_MaxBufferPoolSize);
            info.AddValue("MaxReceivedMessageSize_Value", this.m_MaxReceivedMessageSize);
            SerializationUtilities.AddValue<XmlDictionaryReaderQuotasWrapper>(info, "ReaderQuotas_Value", m_ReaderQuotas);
            SerializationUtilities.AddValue<OptionalReliableSessionWrapper>(info, "ReliableSession_Value", m_ReliableSession);
            SerializationUtilities.AddValue<WSHttpSecurityWrapper>(info, "Security_Value", m_Security);
        }

        #region CustomSerializátor

        /// <summary>
        /// Reads fields in place into the wrappers, so m_ReaderQuotas, m_ReliableSession and
        /// m_Security are created before DeserializeImpl runs. Use Create, which also finishes wiring.
        /// </summary>
        protected WsHttpSystemBindingDescriptor(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            m_ReaderQuotas = new XmlDictionaryReaderQuotasWrapper(this);
            m_ReliableSession = new OptionalReliableSessionWrapper(this);
            m_Security = new WSHttpSecurityWrapper(this);
            // Runs after the wrappers above exist, since DeserializeImpl reads into them rather
            // than replacing them.
            DeserializeImpl(deserializer);
        }

        /// <summary>
        /// Writes the base data, then Version, then each field in a fixed order; DeserializeImpl
        /// must read the same types in exactly this order or every later value is misread.
        /// </summary>
        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);
            serializer.Write(Version);
            // Enum wrappers are stored as their int values, so renumbering those enums would
            // change what old streams load as.
            serializer.Write((int)m_EnvelopeVersion);
            serializer.Write((int)m_HostNameComparisonMode);
            serializer.Write((int)m_MessageEncoding);
            serializer.Write(m_TextCodePage);
            serializer.Write(m_TransactionFlow);
            serializer.Write(m_AllowCookies);
            serializer.Write(m_ProxyAddress);
            serializer.Write(m_BypassProxyOnLocal);
            serializer.Write(m_UseDefaultWebProxy);
            serializer.Write(m_MaxBufferPoolSize);
            serializer.Write(m_MaxReceivedMessageSize);
            // Nested wrappers are written last through the helper, matching the ReadObject calls
            // at the end of DeserializeImpl.
            CustomSerializerHelper.WriteObject(serializer, m_ReaderQuotas);
            CustomSerializerHelper.WriteObject(serializer, m_ReliableSession);
            CustomSerializerHelper.WriteObject(serializer, m_Security);
        }

        /// <summary>
        /// Reloads into an existing instance whose wrappers are already present; it does not rewire
        /// handlers, as they stay attached to the same wrapper objects.
        /// </summary>
        public override void Deserialize(ICustomDeserializer deserializer)
        {
            base.Deserialize(deserializer);
            DeserializeImpl(deserializer);
        }

        /// <summary>
        /// Reads the layout produced by Serialize in the same sequence: version, three enum ints,
        /// code page, two booleans, proxy string, two booleans, two longs, then the three wrappers.
        /// </summary>
        private void DeserializeImpl(ICustomDeserializer deserializer)
        {
            // The version read from the stream is checked against Version before any field is
            // assigned.
            Constraints.CheckVersion(deserializer.ReadInt32(), Version);
            m_EnvelopeVersion = (EnvelopeVersionWrapper)deserializer.ReadInt32();
            m_HostNameComparisonMode = (HostNameComparisonModeEnumWrapper)deserializer.ReadInt32();
            m_MessageEncoding = (WSMessageEncodingEnumWrapper)deserializer.ReadInt32();
            m_TextCodePage = deserializer.ReadInt32();
            m_TransactionFlow = deserializer.ReadBoolean();
            m_AllowCookies = deserializer.ReadBoolean();
            m_ProxyAddress = deserializer.ReadString();
            m_BypassProxyOnLocal = deserializer.ReadBoolean();
            m_UseDefaultWebProxy=deserializer.ReadBoolean();
            m_MaxBufferPoolSize = deserializer.ReadInt64();
            m_MaxReceivedMessageSize = deserializer.ReadInt64();
            CustomSerializerHelper.ReadObject(deserializer, m_ReaderQuotas);
            CustomSerializerHelper.ReadObject(deserializer, m_ReliableSession);
            CustomSerializerHelper.ReadObject(deserializer, m_Security);
        }

        /// <summary>
        /// Factory for the custom deserializer: the protected constructor loads the data, then
        /// OnDeserialization(null) runs base post-processing and DoAfterCreate so the wrappers get
        /// their owner and handlers.
        /// </summary>
        public static  object Create(ICustomDeserializer deserializer)
        {
            WsHttpSystemBindingDescriptor result = new  WsHttpSystemBindingDescriptor(deserializer);
            result.OnDeserialization(null);
            return result;
        }

        /// <summary>
        /// Base post-processing runs before the wrappers are wired to this instance.
        /// </summary>
        public override void OnDeserialization(object sender)
        {
            base.OnDeserialization(sender);
            DoAfterCreate();
        }

        #endregion CustomSerializátor

        #region Public Properties

        /// <summary>
        /// Combines this object's flag with the three wrappers' flags, so an edit inside any
        /// wrapper marks the whole binding dirty.
        /// </summary>
        [Browsable(false)]
        public override bool IsDirty
        {
            get
            {
                return base.IsDirty || m_ReaderQuotas.IsDirty || m_ReliableSession.IsDirty || m_Security.IsDirty;
            }
            // Setting true marks only the base flag, yet the getter still reports true; setting
            // false clears the base flag and all three wrappers, so after IsDirty = false the
            // getter returns false.
            set
            {
                base.IsDirty = value;
                if (value)
                {
                    return;
                }
                m_ReaderQuotas.IsDirty = false;
                m_ReliableSession.IsDirty = false;
                m_Security.IsDirty = false;
            }
        }
        /// <summary>
        /// Only readable and hidden from the grid; it is set from the binding or a stream, never
        /// written back by ToSystem, and GetPropertyReadOnlyState also forces it read-only.
        /// </summary>
        [LCategory("General"), LDisplayName("Prop_EnvelopeVersion_Binding"), LDescription("Desc_EnvelopeVersion_Binding"), SortIndex(4), ReadOnly(true), DefaultValue(EnvelopeVersionWrapper.Soap12), Browsable(false)]
        public EnvelopeVersionWrapper EnvelopeVersion
        {
            get
            {
                return m_EnvelopeVersion;
            }
            
        }

        /// <summary>
        /// Every editable property below follows one pattern: return early when the value is
        /// unchanged, otherwise hand the old and new value to the undo helper with a guard delegate
        /// and an apply delegate.
        /// </summary>
        [LCategory("General"), LDisplayName("Prop_HostNameComparisonMode_Binding"), LDescription("Desc_HostNameComparisonMode_Binding"), SortIndex(5), DefaultValue(HostNameComparisonModeEnumWrapper.StrongWildcard)]
        public HostNameComparisonModeEnumWrapper HostNameComparisonMode
        {
            get
            {
                return m_HostNameComparisonMode;
            }
            set
            {
                // Because this comparison runs before the read-only guard, assigning the current
                // value to a read-only descriptor returns quietly instead of failing.
                if (value == m_HostNameComparisonMode)
                    return;

                // The first delegate rejects the change when IsReadOnly is set; the second stores
                // the value and raises the notification under the property name, which must match
                // the name given to the helper.
                UndoRedoHelper.SetUndoProperty("HostNameComparisonMode", FormatProperty(Strings.BaseName_Binding, Strings.Prop_HostNameComparisonMode_Binding), UndoPolicy,
                    this, m_HostNameComparisonMode, value,
                    delegate
                    {
                        Constraints.CheckNotIsReadOnly(IsReadOnly);
                    },
                    delegate(HostNameComparisonModeEnumWrapper newValue)
                    {
                        m_HostNameComparisonMode = newValue;
                        NotifyPropertyChanged("HostNameComparisonMode");
                    }
                    );
            }
        }
        [LCategory("General"), LDisplayName("Prop_MessageEncoding_Binding"), LDescription("Desc_MessageEncoding_Binding"), SortIndex(6), DefaultValue(WSMessageEncodingEnumWrapper.Text)]
        public WSMessageEncodingEnumWrapper MessageEncoding
        {
            get
            {
                return m_MessageEncoding;
            }
            set
            {
                if (value == m_MessageEncoding)
                    return;

                UndoRedoHelper.SetUndoProperty("MessageEncoding", FormatProperty(Strings.BaseName_Binding, Strings.Prop_MessageEncoding_Binding), UndoPolicy,
                    this, m_MessageEncoding, value,
                    delegate
                    {
                        Constraints.CheckNotIsReadOnly(IsReadOnly);
                    },
                    delegate(WSMessageEncodingEnumWrapper newValue)
                    {
                        m_MessageEncoding = newValue;
                        NotifyPropertyChanged("MessageEncoding");
                    }
                    );
            }
        }
        /// <summary>
        /// The stored int is a code page number; ToSystem passes it to Encoding.GetEncoding, so a
        /// code page that call does not support makes ToSystem throw.
        /// </summary>
        [LCategory("General"), LDisplayName("Prop_TextCodePage_Binding"), LDescription("Desc_TextCodePage_Binding"), SortIndex(7), DefaultValue(65001), TypeConverter(typeof(EncodingCodePageConverter))]
        public int TextCodePage
        {
            get
            {
                return m_TextCodePage;
            }
            set
            {
                if (value == m_TextCodePage)
                    return;

                UndoRedoHelper.SetUndoProperty("TextCodePage", FormatProperty(Strings.BaseName_Binding, Strings.Prop_TextCodePage_Binding), UndoPolicy,
                    this, m_TextCodePage, value,
                    delegate
                    {
                        Constraints.CheckNotIsReadOnly(IsReadOnly);
                    },
                    delegate(int newValue)
                    {
                        m_TextCodePage = newValue;
                        NotifyPropertyChanged("TextCodePage");
                    }
                    );
            }
        }
        [LCategory("General"), LDisplayName("Prop_TransactionFlow_Binding"), LDescription("Desc_TransactionFlow_Binding"), SortIndex(8), DefaultValue(false)]
        public bool TransactionFlow
        {
            get
            {
                return m_TransactionFlow;
            }
            set
            {
                if (value == m_TransactionFlow)
                    return;

                UndoRedoHelper.SetUndoProperty("TransactionFlow", FormatProperty(Strings.BaseName_Binding, Strings.Prop_TransactionFlow_Binding), UndoPolicy,
                    this, m_TransactionFlow, value,
                    delegate
                    {
                        Constraints.CheckNotIsReadOnly(IsReadOnly);
                    },
                    delegate(bool newValue)
                    {
                        m_TransactionFlow = newValue;
                        NotifyPropertyChanged("TransactionFlow");
                    }
                    );
            }
        }
        [LCategory("General"), LDisplayName("Prop_AllowCookies_Binding"), LDescription("Desc_AllowCookies_Binding"), SortIndex(9), DefaultValue(false)]
        public bool AllowCookies
        {
            get
            {
                return m_AllowCookies;
            }
            set
            {
                if (value == m_AllowCookies)
                    return;

                UndoRedoHelper.SetUndoProperty("AllowCookies", FormatProperty(Strings.BaseName_Binding, Strings.Prop_AllowCookies_Binding), UndoPolicy,
                    this, m_AllowCookies, value,
                    delegate
                    {
                        Constraints.CheckNotIsReadOnly(IsReadOnly);
                    },
                    delegate(bool newValue)
                    {
                        m_AllowCookies = newValue;
                        NotifyPropertyChanged("AllowCookies");
                    }
                    );
            }
        }
        /// <summary>
        /// An empty string means no explicit proxy; ToSystem parses any non-empty value with new
        /// Uri, so it must be a valid absolute URI by then.
        /// </summary>
        [LCategory("Proxy"), LDisplayName("Prop_ProxyAddress_Binding"), LDescription("Desc_ProxyAddress_Binding"), SortIndex(10), DefaultValue(""), TypeConverter(typeof (UriStringConverter))]
        public string ProxyAddress
        {
            get
            {
                return m_ProxyAddress;
            }
            set
            {
                if (value == m_ProxyAddress)
                    return;

                UndoRedoHelper.SetUndoProperty("ProxyAddress", FormatProperty(Strings.BaseName_Binding, Strings.Prop_ProxyAddress_Binding), UndoPolicy,
                    this, m_ProxyAddress, value,
                    delegate
                    {
                        Constraints.CheckNotIsReadOnly(IsReadOnly);
                    },
                    delegate(string newValue)
                    {
                        m_ProxyAddress = newValue;
                        NotifyPropertyChanged("ProxyAddress");
                    }
                    );
            }
        }
        [LCategory("Proxy"), LDisplayName("Prop_BypassProxyOnLocal_Binding"), LDescription("Desc_BypassProxyOnLocal_Binding"), SortIndex(11), DefaultValue(false)]
        public bool BypassProxyOnLocal
        {
            get
            {
                return m_BypassProxyOnLocal;
            }
            set
            {
                if (value == m_BypassProxyOnLocal)
                    return;

                UndoRedoHelper.SetUndoProperty("BypassProxyOnLocal", FormatProperty(Strings.BaseName_Binding, Strings.Prop_BypassProxyOnLocal_Binding), UndoPolicy,
                    this, m_BypassProxyOnLocal, value,
                    delegate
                    {
                        Constraints.CheckNotIsReadOnly(IsReadOnly);
                    },
                    delegate(bool newValue)
                    {
                        m_BypassProxyOnLocal = newValue;
                        NotifyPropertyChanged("BypassProxyOnLocal");

                    }
                    );
            }
        }

        
        /// <summary>
        /// Only written to the binding when ProxyAddress is empty; with a proxy set, ToSystem
        /// forces the binding's UseDefaultWebProxy to false whatever this holds.
        /// </summary>
        [LCategory("Proxy"), LDisplayName("Prop_UseDefaultWebProxy_Binding"), LDescription("Desc_UseDefaultWebProxy_Binding"), SortIndex(12), DefaultValue(true)]
        public bool UseDefaultWebProxy
        {
            get
            {
                return m_UseDefaultWebProxy;
            }
            set
            {
                if (value == m_UseDefaultWebProxy)
                    return;

                UndoRedoHelper.SetUndoProperty("UseDefaultWebProxy", FormatProperty(Strings.BaseName_Binding, Strings.Prop_UseDefaultWebProxy_Binding), UndoPolicy,
                    this, m_UseDefaultWebProxy, value,
                    delegate
                    {
                        Constraints.CheckNotIsReadOnly(IsReadOnly);
                    },
                    delegate(bool newValue)
                    {
                        m_UseDefaultWebProxy = newValue;
                        NotifyPropertyChanged("UseDefaultWebProxy");
                    }
                    );
            }
        }

        /// <summary>
        /// No range check is made here; the value is handed to the binding unchanged in ToSystem.
        /// </summary>
        [LCategory("General"), LDisplayName("Prop_MaxBufferPoolSize_Binding"), LDescription("Desc_MaxBufferPoolSize_Binding"), SortIndex(13), DefaultValue(0x00080000L)]
        public long MaxBufferPoolSize
        {
            get
            {
                return m_MaxBufferPoolSize;
            }
            set
            {
                if (value == m_MaxBufferPoolSize)
                    return;

                UndoRedoHelper.SetUndoProperty("MaxBufferPoolSize", FormatProperty(Strings.BaseName_Binding, Strings.Prop_MaxBufferPoolSize_Binding), UndoPolicy,
                    this, m_MaxBufferPoolSize, value,
                    delegate
                    {
                        Constraints.CheckNotIsReadOnly(IsReadOnly);
                    },
                    delegate(long newValue)
                    {
                        m_MaxBufferPoolSize = newValue;
                        NotifyPropertyChanged("MaxBufferPoolSize");
                    }
                    );
            }
        }
        [LCategory("General"), LDisplayName("Prop_MaxReceivedMessageSize_Binding"), LDescription("Desc_MaxReceivedMessageSize_Binding"), SortIndex(14), DefaultValue(0x00010000L)]
        public long MaxReceivedMessageSize
        {
            get
            {
                return m_MaxReceivedMessageSize;
            }
            set
            {
                if (value == m_MaxReceivedMessageSize)
                    return;

                UndoRedoHelper.SetUndoProperty("MaxReceivedMessageSize", FormatProperty(Strings.BaseName_Binding, Strings.Prop_MaxReceivedMessageSize_Binding), UndoPolicy,
                    this, m_MaxReceivedMessageSize, value,
                    delegate
                    {
                        Constraints.CheckNotIsReadOnly(IsReadOnly);
                    },
                    delegate(long newValue)
                    {
                        m_MaxReceivedMessageSize = newValue;
                        NotifyPropertyChanged("MaxReceivedMessageSize");
                    }
                    );
            }
        }
        /// <summary>
        /// No setter: the wrapper instance is fixed and edited through its own properties, whose
        /// changes surface as a ReaderQuotas notification via Params_PropertyChanged.
        /// </summary>
        [LCategory("General"), LDisplayName("Prop_ReaderQuotas_Binding"), LDescription("Desc_ReaderQuotas_Binding"), SortIndex(15)]
        public XmlDictionaryReaderQuotasWrapper ReaderQuotas
        {
            get
            {
                return m_ReaderQuotas;
            }
        }
        [LCategory("General"), LDisplayName("Prop_ReliableSession_Binding"), LDescription("Desc_ReliableSession_Binding"), SortIndex(16)]
        public OptionalReliableSessionWrapper ReliableSession
        {
            get
            {
                return m_ReliableSession;
            }
        }
        [LCategory("General"), LDisplayName("Prop_Security_Binding"), LDescription("Desc_Security_Binding"), SortIndex(17)]
        public  WSHttpSecurityWrapper Security
        {
            get
            {
                return m_Security;
            }
        }
        #endregion

        #region Clone

        /// <summary>
        /// EnvelopeVersion is always reported read-only; every other name, including null or empty,
        /// is decided by the base class.
        /// </summary>
        public override bool  GetPropertyReadOnlyState(string propertyName)
        {
            if (!string.IsNullOrEmpty(propertyName))
            {
                if(propertyName == "EnvelopeVersion")
                     return true;
            }
            return base.GetPropertyReadOnlyState(propertyName);
        }

        /// <summary>
        /// Copies all fields onto a base-produced clone, assigns each wrapper's own Clone result,
        /// wires those wrappers to the clone and marks it dirty.
        /// </summary>
        private void CloneCore(WsHttpSystemBindingDescriptor clonedObject)
        {
            clonedObject.m_EnvelopeVersion = m_EnvelopeVersion;
            clonedObject.m_HostNameComparisonMode = m_HostNameComparisonMode;
            clonedObject.m_MessageEncoding = m_MessageEncoding;
            clonedObject.m_TextCodePage = m_TextCodePage;
            clonedObject.m_TransactionFlow = m_TransactionFlow;
            clonedObject.m_AllowCookies = m_AllowCookies;
            clonedObject.m_ProxyAddress = m_ProxyAddress;
            clonedObject.m_BypassProxyOnLocal = m_BypassProxyOnLocal;
            clonedObject.m_UseDefaultWebProxy = m_UseDefaultWebProxy;
            clonedObject.m_MaxBufferPoolSize = m_MaxBufferPoolSize;
            clonedObject.m_MaxReceivedMessageSize = m_MaxReceivedMessageSize;
            // The cloned wrappers replace whatever the base clone carried, so the clone's nested
            // settings are separate objects from this descriptor's.
            clonedObject.m_ReaderQuotas = (XmlDictionaryReaderQuotasWrapper)m_ReaderQuotas.Clone();
            clonedObject.m_ReliableSession = (OptionalReliableSessionWrapper)m_ReliableSession.Clone();
            clonedObject.m_Security = (WSHttpSecurityWrapper)m_Security.Clone();
            // Needed because the cloned wrappers must report to the clone, not to this descriptor.
            clonedObject.DoAfterCreate();
            // A fresh clone counts as changed, so it is treated as unsaved work.
            clonedObject.m_IsDirty =true;
        }

        /// <summary>
        /// Clone and FullClone differ only in the base call used; both finish through CloneCore.
        /// </summary>
        public override object Clone()
        {
            WsHttpSystemBindingDescriptor bindingDescriptor = (WsHttpSystemBindingDescriptor)base.Clone();
            CloneCore(bindingDescriptor);
            return bindingDescriptor;
        }

        public override IWebSvcBindingDescriptor FullClone(IModelItemOwner owner)
        {
            WsHttpSystemBindingDescriptor basicHttpSystemBindingDescriptor = (WsHttpSystemBindingDescriptor)base.FullClone(owner);
            CloneCore(basicHttpSystemBindingDescriptor);
            return (WsHttpSystemBindingDescriptor)basicHttpSystemBindingDescriptor;
        }
        #endregion

        /// <summary>
        /// Splits the properties across two grid pages: main properties (name, timeouts, text code
        /// page, proxy settings, security) and extended ones (encoding, transaction, cookies,
        /// sizes, quotas, reliable session); EnvelopeVersion is in neither list.
        /// </summary>
        public override IDictionary<string, object> GetNestedObjects()
        {
            var tabDesc = new CustomTypeDescriptorWrapper(this, IsReadOnly,
                new BindingSyncPropertiesStrategy(new List<string>()
                { "Name", "OpenTimeout", "CloseTimeout", "SendTimeout", "ReceiveTimeout", "TextCodePage", "ProxyAddress", "BypassProxyOnLocal", "UseDefaultWebProxy", "Security", }));

            var tabExDesc = new CustomTypeDescriptorWrapper(this, IsReadOnly,
                new BindingSyncPropertiesStrategy(new List<string>()
                { "HostNameComparisonMode", "MessageEncoding", "TransactionFlow", "AllowCookies", "MaxBufferPoolSize", "MaxReceivedMessageSize", "ReaderQuotas", "ReliableSession", }));
            return new Dictionary<string, object>()
            {
                [Strings.MainProperties] = tabDesc,
                [Strings.ExtendedProperties] = tabExDesc
            };
        }

        /// <summary>
        /// Maps a wrapper's change event to the parent property that exposes it, by comparing the
        /// sender's runtime type with each wrapper's type; a sender matching none raises nothing.
        /// </summary>
        public void Params_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Type t = sender.GetType();
            // Matching is by type, not by instance, so this relies on the three wrappers having
            // distinct types; the first match wins.
            if (t == m_ReaderQuotas.GetType())
            {
                NotifyPropertyChanged("ReaderQuotas");
                return;
            }
            if (t == m_Security.GetType())
            {
                NotifyPropertyChanged("Security");
                return;
            }
            if (t == ReliableSession.GetType())
            {
                NotifyPropertyChanged("ReliableSession");
                return;
            }
        }

        /// <summary>
        /// Reports WSHttpBinding as the native binding type this descriptor represents.
        /// </summary>
        public override Type NativeType
        {
            get
            {
                return typeof(WSHttpBinding);
            }
        }
        /// <summary>
        /// Builds a default WSHttpBinding and overlays this descriptor's settings; the result of
        /// ToSystem is not checked.
        /// </summary>
        public override System.ServiceModel.Channels.Binding UnWrap()
        {
            WSHttpBinding result = new WSHttpBinding();
            ToSystem(result);
            return result;
        }
        /// <summary>
        /// Same as UnWrap, but the configured WSHttpBinding is wrapped into a CustomBinding built
        /// from it.
        /// </summary>
        public override CustomBinding UnWrapCustom()
        {
            WSHttpBinding binding = new WSHttpBinding();
            ToSystem(binding);
            return new CustomBinding(binding);
        }

        /// <summary>
        /// Copies a live binding into this descriptor; returns false when the base copy fails or
        /// the source is not a WSHttpBinding, in which case only the base part may have changed.
        /// </summary>
        private bool FromSystemImpl(System.ServiceModel.Channels.Binding source)
        {
            if (!base.FromSystem(source))
                return false;

           // The type check comes after base.FromSystem, so base fields are already taken from a
           // non-WS binding before false is returned.
           if (!(source is WSHttpBinding))
                return false;
            WSHttpBinding  binding = source as WSHttpBinding;
            m_EnvelopeVersion = EnvelopeVersionConverter.FromSystem(binding.EnvelopeVersion);
            m_HostNameComparisonMode = (HostNameComparisonModeEnumWrapper)binding.HostNameComparisonMode;
            m_MessageEncoding = (WSMessageEncodingEnumWrapper)binding.MessageEncoding;
            // Only the code page of the encoding object is kept; ToSystem rebuilds the encoding
            // from that number.
            m_TextCodePage = binding.TextEncoding.CodePage;
            m_TransactionFlow = binding.TransactionFlow;
            // With no proxy, the stored flag follows the binding; with a proxy, its absolute URI
            // is stored and the flag is cleared, mirroring the rule in ToSystem.
            if (binding.ProxyAddress == null)
            {
                m_ProxyAddress = "";
                m_UseDefaultWebProxy = binding.UseDefaultWebProxy;
            }
            else
            {
                m_ProxyAddress = binding.ProxyAddress.AbsoluteUri;
                m_UseDefaultWebProxy = false;
            }
            m_AllowCookies = binding.AllowCookies;
            m_BypassProxyOnLocal = binding.BypassProxyOnLocal;
            m_MaxBufferPoolSize = binding.MaxBufferPoolSize; 
            m_MaxReceivedMessageSize = binding.MaxReceivedMessageSize;
            // Nested settings are copied into the existing wrapper objects, which keeps their
            // Owner and event subscriptions intact.
            m_ReaderQuotas.FromSystem(binding.ReaderQuotas);
            m_ReliableSession.FromSystem(binding.ReliableSession);
            m_Security.FromSystem(binding.Security);
            return true;
        }
        /// <summary>
        /// Public entry point; FromSystemImpl is private so the constructor can call it without
        /// going through an override.
        /// </summary>
        public override bool FromSystem(System.ServiceModel.Channels.Binding source)
        {
            return FromSystemImpl(source);
        }

        /// <summary>
        /// Writes this descriptor into an existing binding; returns false when the base write fails
        /// or the target is not a WSHttpBinding, leaving WS-specific settings untouched.
        /// </summary>
        public override bool ToSystem(System.ServiceModel.Channels.Binding source)
        {
            if (!base.ToSystem(source))
                return false;

            if (!(source is WSHttpBinding))
                return false;
            WSHttpBinding binding = source as WSHttpBinding;
            binding.HostNameComparisonMode = (System.ServiceModel.HostNameComparisonMode)m_HostNameComparisonMode;
            binding.MessageEncoding = (System.ServiceModel.WSMessageEncoding)m_MessageEncoding;
            // Creates the encoding object from the stored code page number.
            binding.TextEncoding = Encoding.GetEncoding(m_TextCodePage);
            binding.TransactionFlow = m_TransactionFlow;
            // Example: ProxyAddress "" writes a null proxy and passes UseDefaultWebProxy through,
            // while any non-empty string becomes a Uri with UseDefaultWebProxy forced to false.
            if (String.IsNullOrEmpty(m_ProxyAddress))
            {
                binding.ProxyAddress = null;
                binding.UseDefaultWebProxy = m_UseDefaultWebProxy;
            }
            else
            {
                binding.ProxyAddress = new Uri(m_ProxyAddress);
                binding.UseDefaultWebProxy = false;
            }
            binding.AllowCookies = m_AllowCookies;
            binding.BypassProxyOnLocal = m_BypassProxyOnLocal;
            binding.MaxBufferPoolSize = m_MaxBufferPoolSize;
            binding.MaxReceivedMessageSize = m_MaxReceivedMessageSize;
            // Writes into the binding's own nested settings objects rather than assigning new
            // ones.
            m_ReaderQuotas.ToSystem(binding.ReaderQuotas);
            m_ReliableSession.ToSystem(binding.ReliableSession);
            m_Security.ToSystem(binding.Security);
            return true;
        }
    }
}

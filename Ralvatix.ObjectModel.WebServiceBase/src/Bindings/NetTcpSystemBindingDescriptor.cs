/*
 * Mirrors a WCF NetTcpBinding as an editable, undoable model object. FromSystemImpl copies a
 * binding's transfer mode, size limits and the three nested wrappers in, ToSystem writes them back
 * out, and UnWrap and UnWrapCustom build new bindings through it. Property setters go through
 * UndoRedoHelper, while the nested wrappers are edited in place and their PropertyChanged events
 * are relayed as changes of this object. State is saved either through ISerializable or through
 * the versioned custom serializer, and every construction path ends in DoAfterCreate, directly or
 * through OnDeserialization, so that the wrappers are owned and observed.
 */
using Ralvatix.ObjectModel.WebServiceBase.Bindings.Security;
using Ralvatix.ObjectModel.WebServiceBase.Resources;
using Ralvatix.Tools.Base;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Strings=Ralvatix.ObjectModel.WebServiceBase.Resources.Strings;

namespace Ralvatix.ObjectModel.WebServiceBase.Bindings
{
    /// <summary>
    /// NetTcpBinding descriptor, laid out as the WsHttp one: the transfer settings, the reader
    /// quotas, the reliable session and the security are kept and written back to the binding.
    /// </summary>
    [Serializable,
    TypeConverter(typeof (ExpandablePropertiesConverter)),
    Guid("0B6F5C8A-4E2D-4F3B-9A71-2C8D5E6F7A19")]
    public class NetTcpSystemBindingDescriptor : SystemBindingDescriptor
    {
        /// <summary>
        /// Written right after the base data by Serialize and compared with the value read back by
        /// DeserializeImpl before any field is read.
        /// </summary>
        private const int Version = 1;

        private TransferModeEnumWrapper m_TransferMode = TransferModeEnumWrapper.Buffered;
        /// <summary>
        /// 524288 bytes, which is NetTcpBinding's own default; it must stay equal to the
        /// DefaultValue on MaxBufferPoolSize for the property grid to treat it as the default.
        /// </summary>
        private long m_MaxBufferPoolSize = 0x00080000;
        /// <summary>
        /// 65536 bytes, likewise matching the DefaultValue on MaxReceivedMessageSize.
        /// </summary>
        private long m_MaxReceivedMessageSize = 0x00010000;
        private XmlDictionaryReaderQuotasWrapper m_ReaderQuotas;
        private OptionalReliableSessionWrapper m_ReliableSession;
        private NetTcpSecurityWrapper m_Security;

        public NetTcpSystemBindingDescriptor(NetTcpBinding systembinding, IModelItemOwner owner)
            : this(systembinding, owner, null)
        {
        }

        public NetTcpSystemBindingDescriptor(NetTcpBinding systembinding, IModelItemOwner owner, string name)
            : this(systembinding, owner, name, null)
        {
        }

        /// <summary>
        /// The shorter constructors pass null for the name and the native name.
        /// </summary>
        public NetTcpSystemBindingDescriptor(NetTcpBinding systembinding, IModelItemOwner owner, string name, string nativename)
            : base(owner, name, nativename)
        {
            Constraints.CheckNotNull(systembinding, "NetTcpBinding");

            // Set before the binding is copied in, to the message version NetTcpBinding uses.
            m_MessageVersion = MessageVersionWrapper.Soap12WsAddressing10;
            // The wrappers must exist before FromSystemImpl, which writes into them.
            m_ReaderQuotas = new XmlDictionaryReaderQuotasWrapper(this);
            m_ReliableSession = new OptionalReliableSessionWrapper(this);
            m_Security = new NetTcpSecurityWrapper(this);
            // The private FromSystemImpl is used instead of the virtual FromSystem, so an override
            // in a derived class does not run before that class is constructed. Its false result
            // is ignored and leaves the defaults in place.
            FromSystemImpl(systembinding);
            DoAfterCreate();
        }

        /// <summary>
        /// Gives each nested wrapper this object as owner and relays its changes. It is called by
        /// the constructor, by OnDeserialization and by CloneCore, since in those paths the
        /// wrappers come from a binding, a stream or a clone. Each call adds the handlers once
        /// more, so calling it twice on one object would relay each change twice.
        /// </summary>
        private void DoAfterCreate()
        {
            m_ReaderQuotas.Owner = this;
            m_ReliableSession.Owner = this;
            m_Security.Owner = this;

            m_ReaderQuotas.PropertyChanged += Params_PropertyChanged;
            m_Security.PropertyChanged += Params_PropertyChanged;
            m_ReliableSession.PropertyChanged += Params_PropertyChanged;
        }

        /// <summary>
        /// Removes the same three handlers that DoAfterCreate added, before the base cleanup runs.
        /// </summary>
        public override void Dispose()
        {
            m_ReaderQuotas.PropertyChanged -= Params_PropertyChanged;
            m_Security.PropertyChanged -= Params_PropertyChanged;
            m_ReliableSession.PropertyChanged -= Params_PropertyChanged;

            base.Dispose();
        }

        /// <summary>
        /// The keys must match those written by GetObjectData; owners and event handlers are not
        /// set here but left to OnDeserialization.
        /// </summary>
        public NetTcpSystemBindingDescriptor(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            m_TransferMode = SerializationUtilities.GetValue<TransferModeEnumWrapper>(info, "TransferMode_Value");
            m_MaxBufferPoolSize = info.GetInt64("MaxBufferPoolSize_Value");
            m_MaxReceivedMessageSize = info.GetInt64("MaxReceivedMessageSize_Value");
            m_ReaderQuotas = SerializationUtilities.GetValue<XmlDictionaryReaderQuotasWrapper>(info, "ReaderQuotas_Value");
            m_ReliableSession = SerializationUtilities.GetValue<OptionalReliableSessionWrapper>(info, "ReliableSession_Value");
            m_Security = SerializationUtilities.GetValue<NetTcpSecurityWrapper>(info, "Security_Value");
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            SerializationUtilities.AddValue(info, "TransferMode_Value", m_TransferMode);
            info.AddValue("MaxBufferPoolSize_Value", m_MaxBufferPoolSize);
            info.AddValue("MaxReceivedMessageSize_Value", m_MaxReceivedMessageSize);
            SerializationUtilities.AddValue(info, "ReaderQuotas_Value", m_ReaderQuotas);
            SerializationUtilities.AddValue(info, "ReliableSession_Value", m_ReliableSession);
            SerializationUtilities.AddValue(info, "Security_Value", m_Security);
        }

        /// <summary>
        /// The wrapper fields are still null on this path, so DeserializeImpl creates them before
        /// reading; used by Create.
        /// </summary>
        protected NetTcpSystemBindingDescriptor(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            DeserializeImpl(deserializer);
        }

        /// <summary>
        /// Field order is base data, version, transfer mode as an int, the two sizes, then the
        /// three wrappers; DeserializeImpl reads in exactly this order.
        /// </summary>
        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);
            serializer.Write(Version);
            serializer.Write((int)m_TransferMode);
            serializer.Write(m_MaxBufferPoolSize);
            serializer.Write(m_MaxReceivedMessageSize);
            CustomSerializerHelper.WriteObject(serializer, m_ReaderQuotas);
            CustomSerializerHelper.WriteObject(serializer, m_ReliableSession);
            CustomSerializerHelper.WriteObject(serializer, m_Security);
        }

        /// <summary>
        /// Reads into an existing object whose wrappers are filled in place rather than replaced,
        /// so handlers hooked to them stay valid.
        /// </summary>
        public override void Deserialize(ICustomDeserializer deserializer)
        {
            base.Deserialize(deserializer);
            DeserializeImpl(deserializer);
        }

        private void DeserializeImpl(ICustomDeserializer deserializer)
        {
            Constraints.CheckVersion(deserializer.ReadInt32(), Version);
            m_TransferMode = (TransferModeEnumWrapper)deserializer.ReadInt32();
            m_MaxBufferPoolSize = deserializer.ReadInt64();
            m_MaxReceivedMessageSize = deserializer.ReadInt64();
            // This class creates the three wrappers together, so checking one of them tells
            // whether all are missing.
            if (m_ReaderQuotas == null)
            {
                m_ReaderQuotas = new XmlDictionaryReaderQuotasWrapper(this);
                m_ReliableSession = new OptionalReliableSessionWrapper(this);
                m_Security = new NetTcpSecurityWrapper(this);
            }
            CustomSerializerHelper.ReadObject(deserializer, m_ReaderQuotas);
            CustomSerializerHelper.ReadObject(deserializer, m_ReliableSession);
            CustomSerializerHelper.ReadObject(deserializer, m_Security);
        }

        /// <summary>
        /// Factory for the custom deserializer: after reading, OnDeserialization(null) runs
        /// DoAfterCreate, which the deserializing constructor does not run.
        /// </summary>
        public static object Create(ICustomDeserializer deserializer)
        {
            var result = new NetTcpSystemBindingDescriptor(deserializer);
            result.OnDeserialization(null);
            return result;
        }

        public override void OnDeserialization(object sender)
        {
            base.OnDeserialization(sender);
            DoAfterCreate();
        }

        /// <summary>
        /// The getter counts the object dirty when it or any nested wrapper is. Setting true marks
        /// only this object, while setting false clears all four flags. For example, after setting
        /// false the getter returns false even if a wrapper was changed before.
        /// </summary>
        [Browsable(false)]
        public override bool IsDirty
        {
            get
            {
                return base.IsDirty || m_ReaderQuotas.IsDirty || m_ReliableSession.IsDirty || m_Security.IsDirty;
            }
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

        [LCategory("General"), LDisplayName("Prop_TransferMode_Binding"), LDescription("Desc_TransferMode_Binding"), SortIndex(8), DefaultValue(TransferModeEnumWrapper.Buffered)]
        public TransferModeEnumWrapper TransferMode
        {
            get { return m_TransferMode; }
            // An equal value returns early, so no undo step is recorded. Otherwise UndoRedoHelper
            // receives the old and new values, a check that throws on a read-only descriptor and a
            // delegate that stores the value and raises PropertyChanged. MaxBufferPoolSize and
            // MaxReceivedMessageSize follow the same pattern.
            set
            {
                if (value == m_TransferMode)
                    return;

                UndoRedoHelper.SetUndoProperty("TransferMode", FormatProperty(Strings.BaseName_Binding, Strings.Prop_TransferMode_Binding), UndoPolicy,
                    this, m_TransferMode, value,
                    delegate
                    {
                        Constraints.CheckNotIsReadOnly(IsReadOnly);
                    },
                    delegate(TransferModeEnumWrapper newValue)
                    {
                        m_TransferMode = newValue;
                        NotifyPropertyChanged("TransferMode");
                    });
            }
        }

        [LCategory("General"), LDisplayName("Prop_MaxBufferPoolSize_Binding"), LDescription("Desc_MaxBufferPoolSize_Binding"), SortIndex(13), DefaultValue(0x00080000L)]
        public long MaxBufferPoolSize
        {
            get { return m_MaxBufferPoolSize; }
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
                    });
            }
        }

        [LCategory("General"), LDisplayName("Prop_MaxReceivedMessageSize_Binding"), LDescription("Desc_MaxReceivedMessageSize_Binding"), SortIndex(14), DefaultValue(0x00010000L)]
        public long MaxReceivedMessageSize
        {
            get { return m_MaxReceivedMessageSize; }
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
                    });
            }
        }

        /// <summary>
        /// Getter only: the wrapper is edited in place, and its changes surface through
        /// Params_PropertyChanged and IsDirty.
        /// </summary>
        [LCategory("General"), LDisplayName("Prop_ReaderQuotas_Binding"), LDescription("Desc_ReaderQuotas_Binding"), SortIndex(15)]
        public XmlDictionaryReaderQuotasWrapper ReaderQuotas
        {
            get { return m_ReaderQuotas; }
        }

        [LCategory("General"), LDisplayName("Prop_ReliableSession_Binding"), LDescription("Desc_ReliableSession_Binding"), SortIndex(16)]
        public OptionalReliableSessionWrapper ReliableSession
        {
            get { return m_ReliableSession; }
        }

        [LCategory("General"), LDisplayName("Prop_Security_Binding"), LDescription("Desc_Security_Binding"), SortIndex(17)]
        public NetTcpSecurityWrapper Security
        {
            get { return m_Security; }
        }

        /// <summary>
        /// Gives the clone its own copies of the three wrappers, so edits to it do not reach the
        /// original, then hooks them to the clone and marks it dirty.
        /// </summary>
        private void CloneCore(NetTcpSystemBindingDescriptor clonedObject)
        {
            clonedObject.m_TransferMode = m_TransferMode;
            clonedObject.m_MaxBufferPoolSize = m_MaxBufferPoolSize;
            clonedObject.m_MaxReceivedMessageSize = m_MaxReceivedMessageSize;
            clonedObject.m_ReaderQuotas = (XmlDictionaryReaderQuotasWrapper)m_ReaderQuotas.Clone();
            clonedObject.m_ReliableSession = (OptionalReliableSessionWrapper)m_ReliableSession.Clone();
            clonedObject.m_Security = (NetTcpSecurityWrapper)m_Security.Clone();
            clonedObject.DoAfterCreate();
            clonedObject.m_IsDirty = true;
        }

        /// <summary>
        /// Clone and FullClone differ only in the base call; both finish through CloneCore.
        /// </summary>
        public override object Clone()
        {
            var bindingDescriptor = (NetTcpSystemBindingDescriptor)base.Clone();
            CloneCore(bindingDescriptor);
            return bindingDescriptor;
        }

        public override IWebSvcBindingDescriptor FullClone(IModelItemOwner owner)
        {
            var bindingDescriptor = (NetTcpSystemBindingDescriptor)base.FullClone(owner);
            CloneCore(bindingDescriptor);
            return bindingDescriptor;
        }

        /// <summary>
        /// Splits the properties into two property grid tabs keyed by localized titles. Name,
        /// timeouts and security go on the main tab, and transfer mode, sizes, reader quotas and
        /// reliable session go on the extended tab.
        /// </summary>
        public override IDictionary<string, object> GetNestedObjects()
        {
            var tabDesc = new CustomTypeDescriptorWrapper(this, IsReadOnly,
                new BindingSyncPropertiesStrategy(new List<string>()
                { "Name", "OpenTimeout", "CloseTimeout", "SendTimeout", "ReceiveTimeout", "Security", }));

            var tabExDesc = new CustomTypeDescriptorWrapper(this, IsReadOnly,
                new BindingSyncPropertiesStrategy(new List<string>()
                { "TransferMode", "MaxBufferPoolSize", "MaxReceivedMessageSize", "ReaderQuotas", "ReliableSession", }));
            return new Dictionary<string, object>()
            {
                [Strings.MainProperties] = tabDesc,
                [Strings.ExtendedProperties] = tabExDesc
            };
        }

        /// <summary>
        /// Maps the sender by reference to the property it belongs to; events from any other sender
        /// are ignored.
        /// </summary>
        public void Params_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender == m_ReaderQuotas)
                NotifyPropertyChanged("ReaderQuotas");
            else if (sender == m_Security)
                NotifyPropertyChanged("Security");
            else if (sender == m_ReliableSession)
                NotifyPropertyChanged("ReliableSession");
        }

        public override Type NativeType
        {
            get { return typeof(NetTcpBinding); }
        }

        /// <summary>
        /// Builds a new NetTcpBinding from the current settings; the result of ToSystem is not
        /// checked.
        /// </summary>
        public override System.ServiceModel.Channels.Binding UnWrap()
        {
            var result = new NetTcpBinding();
            ToSystem(result);
            return result;
        }

        /// <summary>
        /// The CustomBinding is built from the configured NetTcpBinding's binding elements, so it
        /// carries the same settings.
        /// </summary>
        public override CustomBinding UnWrapCustom()
        {
            var binding = new NetTcpBinding();
            ToSystem(binding);
            return new CustomBinding(binding);
        }

        /// <summary>
        /// Returns false when the base part rejects the source or the source is not a
        /// NetTcpBinding; in either case no field of this class is changed.
        /// </summary>
        private bool FromSystemImpl(System.ServiceModel.Channels.Binding source)
        {
            if (!base.FromSystem(source))
                return false;

            var binding = source as NetTcpBinding;
            if (binding == null)
                return false;
            // The enum cast keeps the numeric value, so TransferModeEnumWrapper's members must
            // have the same values as TransferMode's.
            m_TransferMode = (TransferModeEnumWrapper)binding.TransferMode;
            m_MaxBufferPoolSize = binding.MaxBufferPoolSize;
            m_MaxReceivedMessageSize = binding.MaxReceivedMessageSize;
            m_ReaderQuotas.FromSystem(binding.ReaderQuotas);
            // Mono's NetTcpBinding has no reliable session; the wrapper then keeps its defaults.
            if (binding.ReliableSession != null)
                m_ReliableSession.FromSystem(binding.ReliableSession);
            m_Security.FromSystem(binding.Security);
            return true;
        }

        public override bool FromSystem(System.ServiceModel.Channels.Binding source)
        {
            return FromSystemImpl(source);
        }

        /// <summary>
        /// Writes into source after the base part; it returns false without touching the NetTcp
        /// settings when the base part fails or source is not a NetTcpBinding.
        /// </summary>
        public override bool ToSystem(System.ServiceModel.Channels.Binding source)
        {
            if (!base.ToSystem(source))
                return false;

            var binding = source as NetTcpBinding;
            if (binding == null)
                return false;
            binding.TransferMode = (System.ServiceModel.TransferMode)m_TransferMode;
            binding.MaxBufferPoolSize = m_MaxBufferPoolSize;
            binding.MaxReceivedMessageSize = m_MaxReceivedMessageSize;
            m_ReaderQuotas.ToSystem(binding.ReaderQuotas);
            // Same null guard as in FromSystemImpl.
            if (binding.ReliableSession != null)
                m_ReliableSession.ToSystem(binding.ReliableSession);
            m_Security.ToSystem(binding.Security);
            return true;
        }
    }
}

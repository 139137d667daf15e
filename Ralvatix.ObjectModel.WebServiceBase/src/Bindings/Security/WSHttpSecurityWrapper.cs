/*
 * Editable, serializable model of a WSHttpSecurity: a security mode plus message and transport
 * parts, each held by its own wrapper. FromSystem and ToSystem copy values between it and a
 * WSHttpSecurity. Property changes in either part are raised again here as changes of Message or
 * Transport, and IsDirty combines this object's flag with the parts' flags. Each path that gives
 * the object new parts (the constructors, OnDeserialization and Clone) ends by calling
 * DoAfterCreate, and Dispose removes the handlers it added.
 */
using System;
using Ralvatix.Tools.PropertyGridCustomize;
using System.ComponentModel;
using Ralvatix.Tools.UndoServices;
using System.ServiceModel;
using Ralvatix.Tools;
using Ralvatix.Tools.Base;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.WebServiceBase.Resources;
using Ralvatix.ObjectModel.WebServiceBase.Bindings.Security;

namespace Ralvatix.ObjectModel.WebServiceBase.Bindings.Security
{
    [Serializable]
    [TypeConverter(typeof(ExpandablePropertiesConverter))]
    public sealed class WSHttpSecurityWrapper : WebNamelessItemBase, ISystemTypeConverter<WSHttpSecurity>, IDisposable
    {
        /// <summary>
        /// Serialize writes this number right after the base data, and DeserializeImpl checks it
        /// first; the fields after it are read in the same order they are written.
        /// </summary>
        private const int Version = 1;

        #region Конструкторы
        /// <summary>
        /// The cast picks the internal overload, so an object built this way starts with no owner.
        /// </summary>
        public WSHttpSecurityWrapper() : this((INamelessModelItem)null)
        {}

        internal WSHttpSecurityWrapper(INamelessModelItem owner) : base(owner)
        {
            m_Message = new NonDualMessageSecurityOverHttpWrapper();
            m_Transport = new HttpTransportSecurityWrapper();

            // Must run after both parts exist, because it sets their owner and subscribes to their
            // events.
            DoAfterCreate();
        }

        /// <summary>
        /// Each call adds another handler, so it should run once for each new pair of parts.
        /// </summary>
        private void DoAfterCreate()
        {
            m_Message.Owner = this;
            m_Transport.Owner = this;

            m_Message.PropertyChanged += Params_PropertyChanged;
            m_Transport.PropertyChanged += Params_PropertyChanged;
        }

        /// <summary>
        /// Only detaches the handlers; both parts stay usable afterwards.
        /// </summary>
        public void Dispose()
        {
            m_Transport.PropertyChanged -= Params_PropertyChanged;
            m_Message.PropertyChanged -= Params_PropertyChanged;
        }

        #region Сериализация
        /// <summary>
        /// The parts built here are not linked yet; OnDeserialization does that once the runtime
        /// finishes deserializing.
        /// </summary>
        public WSHttpSecurityWrapper(System.Runtime.Serialization.SerializationInfo info,
                                     System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
            // These keys must match those written in GetObjectData.
            m_Mode = info.GetValue<SecurityModeEnumWrapper>("Mode_Value");
            m_Message = info.GetValue<NonDualMessageSecurityOverHttpWrapper>("Message_Value");
            m_Transport = info.GetValue<HttpTransportSecurityWrapper>("Transport_Value");
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info,
                                           System.Runtime.Serialization.StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue<SecurityModeEnumWrapper>("Mode_Value", m_Mode);
            info.AddValue<NonDualMessageSecurityOverHttpWrapper>("Message_Value", m_Message);
            info.AddValue<HttpTransportSecurityWrapper>("Transport_Value", m_Transport);
        }

        /// <summary>
        /// Reads the base part, then this layer into the parts it creates first, and links them to
        /// itself as the other constructors do.
        /// </summary>
        public WSHttpSecurityWrapper(ICustomDeserializer deserializer) : base(deserializer)
        {
            // The parts are created first because ReadObject is handed these instances to read
            // into.
            m_Message = new NonDualMessageSecurityOverHttpWrapper();
            m_Transport = new HttpTransportSecurityWrapper();

            DeserializeImpl(deserializer);
            DoAfterCreate();
        }

        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);
            serializer.Write(Version);

            // Mode is stored as its int value, and DeserializeImpl casts it back.
            serializer.Write((int)m_Mode);

            CustomSerializerHelper.WriteObject(serializer, m_Message);
            CustomSerializerHelper.WriteObject(serializer, m_Transport);
        }

        /// <summary>
        /// Reads into the existing parts, so the handlers attached to them stay in place and
        /// DoAfterCreate is not needed.
        /// </summary>
        public override void Deserialize(ICustomDeserializer deserializer)
        {
            base.Deserialize(deserializer);
            DeserializeImpl(deserializer);
        }

        private void DeserializeImpl(ICustomDeserializer deserializer)
        {
            // The order version, mode, message, transport must match Serialize.
            Constraints.CheckVersion(deserializer.ReadInt32(), Version);

            m_Mode = (SecurityModeEnumWrapper)deserializer.ReadInt32();

            CustomSerializerHelper.ReadObject(deserializer, m_Message);
            CustomSerializerHelper.ReadObject(deserializer, m_Transport);
        }

        /// <summary>
        /// After runtime deserialization the parts come from the serialization constructor, so
        /// their owner and handlers are set here.
        /// </summary>
        public override void OnDeserialization(object sender)
        {
            base.OnDeserialization(sender);
            DoAfterCreate();
        }
        #endregion

        #endregion

        #region IIsDirty members
        [Browsable(false)]
        public override bool IsDirty
        {
            get
            {
                // True if this object or either part has changes.
                return base.IsDirty || m_Message.IsDirty || m_Transport.IsDirty;
            }
            set
            {
                base.IsDirty = value;

                // Clearing the flag also clears it on both parts; setting it to true marks only
                // this object.
                if (value == false)
                {
                    m_Message.IsDirty = false;
                    m_Transport.IsDirty = false;
                }
            }
        }
        #endregion

        #region Свойства
        [LCategory("General")]
        [LDisplayName("Prop_SecurityMode")]
        [LDescription("Desc_SecurityMode")]
        [SortIndex(0)]
        [DefaultValue(SecurityModeEnumWrapper.None)]
        public SecurityModeEnumWrapper Mode
        {
            get
            {
                return m_Mode;
            }
            set
            {
                // No undo entry is recorded when the value does not change.
                if (value == m_Mode)
                {
                    return;
                }

                // The first delegate passes IsReadOnly to Constraints.CheckNotIsReadOnly; the
                // second is the only place the setter stores the value and raises Mode.
                UndoRedoHelper.SetUndoProperty<SecurityModeEnumWrapper>("Mode", FormatProperty(Strings.Security, Strings.Prop_SecurityMode),
                    UndoPolicy, this, m_Mode, value, delegate
                    {
                        Constraints.CheckNotIsReadOnly(IsReadOnly);
                    },
                    delegate(SecurityModeEnumWrapper newValue)
                    {
                        m_Mode = newValue;
                        NotifyPropertyChanged("Mode");
                    });
            }
        }

        [LCategory("General")]
        [LDisplayName("Prop_MessageSecurityMode")]
        [LDescription("Desc_MessageSecurityMode")]
        [SortIndex(1)]
        public NonDualMessageSecurityOverHttpWrapper Message 
        {
            // There is no setter; callers edit the part in place, and its changes come back
            // through Params_PropertyChanged.
            get {  return m_Message; }
        }

        [LCategory("General")]
        [LDisplayName("Prop_TransportSecurityMode")]
        [LDescription("Desc_TransportSecurityMode")]
        [SortIndex(2)]
        public HttpTransportSecurityWrapper Transport 
        {
            get {  return m_Transport; }
        }
        #endregion

        #region Приватные данные
        private SecurityModeEnumWrapper m_Mode;
        private NonDualMessageSecurityOverHttpWrapper m_Message;
        private HttpTransportSecurityWrapper m_Transport;
        #endregion

        #region Equals, hashCode, Clone
        public override bool Equals(object obj)
        {
            // The is test already returns false for null.
            if (obj != null && obj is WSHttpSecurityWrapper)
            {
                WSHttpSecurityWrapper item = obj as WSHttpSecurityWrapper;
                return  m_Mode == item.m_Mode 
                    && m_Message.Equals(item.m_Message)
                    && m_Transport.Equals(item.m_Transport);
            }

            return false;
        }

        public override int GetHashCode()
        {
            // Combines the same three values that Equals compares.
            return  m_Mode.GetHashCode() ^  m_Message.GetHashCode()  ^  m_Transport.GetHashCode();
        }

        public override Object Clone()
        {
            // The result's parts are replaced by clones of this object's parts and then linked to
            // the result through DoAfterCreate.
            WSHttpSecurityWrapper result = (WSHttpSecurityWrapper)(base.Clone());
            result.m_Mode = m_Mode;
            result.m_Message = (NonDualMessageSecurityOverHttpWrapper)m_Message.Clone();
            result.m_Transport = (HttpTransportSecurityWrapper)m_Transport.Clone();
            result.DoAfterCreate();

            // A fresh copy is always marked dirty.
            result.m_IsDirty = true;

            return result;
        }
        #endregion

        #region Хук
        public void Params_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The two parts have different wrapper types, so the sender's type shows which one
            // changed; for example, an edit in the transport part raises Transport.
            if (sender.GetType() == m_Message.GetType())
            {
                NotifyPropertyChanged("Message");
            }
            else if (sender.GetType() == m_Transport.GetType())
            {
                NotifyPropertyChanged("Transport");
            }

        }
        #endregion

        #region ISystemTypeConverter
        public bool FromSystem(WSHttpSecurity source)
        {
            // The mode is cast by number, so the two enums share values; this method always
            // returns true.
            m_Mode = (SecurityModeEnumWrapper)source.Mode;

            m_Message.FromSystem(source.Message);
            m_Transport.FromSystem(source.Transport);

            return true;
        }

        public bool ToSystem(WSHttpSecurity source)
        {
            source.Mode = (System.ServiceModel.SecurityMode)m_Mode;

            // Writes into the existing source.Message and source.Transport objects rather than
            // replacing them.
            m_Message.ToSystem(source.Message);
            m_Transport.ToSystem(source.Transport);

            return true;
        }
        #endregion
    }
}

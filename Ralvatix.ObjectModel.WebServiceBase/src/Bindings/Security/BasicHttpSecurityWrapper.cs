/*
 * Models the security section of a basic HTTP binding as an editable item made of a Mode enum and
 * two child items, message security and transport security, which it creates, owns and listens to.
 * Each child's PropertyChanged is forwarded as a change of this object's Message or Transport
 * property, and IsDirty combines this object's flag with both children's. DoAfterCreate sets the
 * children's owner and subscribes the handler. It runs after the owner constructor, the custom
 * deserializing constructor, OnDeserialization and Clone, and Dispose unsubscribes. Serialization
 * writes Mode as Int32 followed by both children in a fixed order, and FromSystem/ToSystem carry
 * the same three parts to and from a BasicHttpSecurity.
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
    /// Представление BasicHttpSecurity для бесконечного проекта
    /// </summary>
    [Serializable()]
    [TypeConverter(typeof(Ralvatix.Tools.PropertyGridCustomize.ExpandablePropertiesConverter))]
    [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
    [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
    [SuppressMessage("Microsoft.Performance", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes")]
    public sealed class BasicHttpSecurityWrapper
        : WebNamelessItemBase, ISystemTypeConverter<BasicHttpSecurity>, IDisposable
    {
        #region ' Внутренняя кухня '

        /// <summary>
        /// Версия для сериализации. Менять при любом изменении состава!
        /// </summary>
        private const Int32 Version = 1;

        /// <summary>
        /// Delegates to the owner constructor with a null owner, so the children are still created
        /// and wired.
        /// </summary>
        internal BasicHttpSecurityWrapper()
            : this((INamelessModelItem)null)
        {
        }



        /// <summary>
        /// Security mode, cast by number to and from BasicHttpSecurityMode, so the wrapper enum
        /// values must match the system ones.
        /// </summary>
        private BasicHttpSecurityModeEnumWrapper m_Mode;

        /// <summary>
        /// The children are exposed through get-only properties; within this class only the
        /// constructors, the ISerializable constructor and Clone assign new instances.
        /// </summary>
        private BasicHttpMessageSecurityWrapper m_Message;

        private HttpTransportSecurityWrapper m_Transport;

        internal BasicHttpSecurityWrapper(INamelessModelItem owner) : base(owner)
        {
            // Children are created with this as owner before DoAfterCreate wires them.
            m_Message = new BasicHttpMessageSecurityWrapper(this);
            m_Transport = new HttpTransportSecurityWrapper(this);

            DoAfterCreate();
        }

        /// <summary>
        /// Must run after the children are set or replaced. Each += adds one more subscription, so
        /// every creation path calls it once for the children it holds.
        /// </summary>
        private void DoAfterCreate()
        {
            m_Message.Owner = this;
            m_Transport.Owner = this;

            m_Message.PropertyChanged += new PropertyChangedEventHandler(Params_PropertyChanged);
            m_Transport.PropertyChanged += new PropertyChangedEventHandler(Params_PropertyChanged);
        }

        /// <summary>
        /// Dispose the container and clear all resources.
        /// </summary>
        public void Dispose()
        {
            // A new delegate for the same instance method compares equal to the subscribed one, so
            // -= removes the handler added in DoAfterCreate. The children themselves are not
            // disposed.
            m_Transport.PropertyChanged -= new PropertyChangedEventHandler(Params_PropertyChanged);
            m_Message.PropertyChanged -= new PropertyChangedEventHandler(Params_PropertyChanged);
        }

        /// <summary>
        /// Создание объекта из сериализации.
        /// </summary>
        public BasicHttpSecurityWrapper(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // Children come from the SerializationInfo here without a handler attached;
            // OnDeserialization later calls DoAfterCreate to link them.
            m_Mode = SerializationUtilities.GetValue<BasicHttpSecurityModeEnumWrapper>(info, "Mode_Value");
            m_Message = SerializationUtilities.GetValue<BasicHttpMessageSecurityWrapper>(info, "Message_Value");
            m_Transport = SerializationUtilities.GetValue<HttpTransportSecurityWrapper>(info, "Transport_Value");
        }

        /// <summary>
        /// Сериализация
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            SerializationUtilities.AddValue<BasicHttpSecurityModeEnumWrapper>(info, "Mode_Value", m_Mode);
            // Children are stored as whole objects under their own keys, so their own
            // GetObjectData decides their content.
            SerializationUtilities.AddValue<BasicHttpMessageSecurityWrapper>(info, "Message_Value", m_Message);
            SerializationUtilities.AddValue<HttpTransportSecurityWrapper>(info, "Transport_Value", m_Transport);
        }

        /// <summary>
        /// Создание объекта из сериализации.
        /// </summary>
        public BasicHttpSecurityWrapper(ICustomDeserializer deserializer) : base(deserializer)
        {
            // ReadObject is handed existing instances to fill, so the children have to exist
            // before DeserializeImpl runs.
            m_Message = new BasicHttpMessageSecurityWrapper(this);
            m_Transport = new HttpTransportSecurityWrapper(this);

            DeserializeImpl(deserializer);
            // Wiring happens after reading, so the owner and handler apply to the filled
            // instances.
            DoAfterCreate();
        }

        /// <summary>
        /// Сериализация
        /// </summary>
        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);

            // Layout after the base data is version, Mode as Int32, then the message child and the
            // transport child; DeserializeImpl reads in the same order.
            serializer.Write(Version);

            serializer.Write((Int32)m_Mode);
            CustomSerializerHelper.WriteObject(serializer, m_Message);
            CustomSerializerHelper.WriteObject(serializer, m_Transport);
        }

        /// <summary>
        /// Десериализация
        /// </summary>
        public override void Deserialize(ICustomDeserializer deserializer)
        {
            base.Deserialize(deserializer);
            // Reads into the children already present, so their owner and subscriptions stay in
            // place and DoAfterCreate is not repeated.
            DeserializeImpl(deserializer);
        }

        private void DeserializeImpl(ICustomDeserializer deserializer)
        {
            Constraints.CheckVersion(deserializer.ReadInt32(), Version);

            m_Mode = (BasicHttpSecurityModeEnumWrapper)deserializer.ReadInt32();
            // Message must be read before Transport to match the write order in Serialize.
            CustomSerializerHelper.ReadObject(deserializer, m_Message);
            CustomSerializerHelper.ReadObject(deserializer, m_Transport);
        }

        /// <summary>
        /// After deserialization is done.
        /// </summary>
        /// <param name="sender">Sender.</param>
        public override void OnDeserialization(Object sender)
        {
            base.OnDeserialization(sender);
            // Completes the ISerializable path, whose constructor leaves the children without
            // owner link or handler.
            DoAfterCreate();
        }

        #endregion

        #region ' Свойства объекта '

        /// <summary>
        /// IsDirty
        /// </summary>
        [Browsable(false)]
        public override Boolean IsDirty
        {
            get
            {
                // Dirty if this object or either child is dirty, so a change inside Transport
                // alone makes this item dirty.
                return
                    base.IsDirty ||
                    m_Message.IsDirty ||
                    m_Transport.IsDirty
                    ;
            }
            set
            {
                base.IsDirty = value;

                // Setting true marks only this object, while setting false also clears both
                // children. For example, after a Transport change, IsDirty = false resets
                // Transport too, and the getter then returns false.
                if (value)
                    return;

                m_Message.IsDirty = false;
                m_Transport.IsDirty = false;
            }
        }

        /// <summary>
        /// The kind of security to use. 
        /// </summary>
        [LCategory(nameof(Strings.General))]
        [LDisplayName(nameof(Strings.Prop_SecurityMode))]
        [LDescription(nameof(Strings.Desc_SecurityMode))]
        [SortIndex(00)]
        [DefaultValue(BasicHttpSecurityModeEnumWrapper.None)]
        public BasicHttpSecurityModeEnumWrapper Mode
        {
            get { return m_Mode; }
            set
            {
                if (value == m_Mode)
                    return;

                // Same undo pattern as the child classes: a read-only check action, then an apply
                // action that stores the value and raises Mode.
                UndoRedoHelper.SetUndoProperty<BasicHttpSecurityModeEnumWrapper>(
                    "Mode",
                    FormatProperty(Strings.Security, Strings.Prop_SecurityMode),
                     UndoPolicy,
                    this, m_Mode, value,
                    new System.Action(() =>
                    {
                        Constraints.CheckNotIsReadOnly(IsReadOnly);
                    }),
                    new System.Action<BasicHttpSecurityModeEnumWrapper>((newValue) =>
                    {
                        m_Mode = newValue;
                        NotifyPropertyChanged("Mode");
                    })
                    );
            }
        }

        /// <summary>
        /// Gets the object that represents HTTP message-level security parameters.
        /// </summary>
        [LCategory(nameof(Strings.General))]
        [LDisplayName(nameof(Strings.Prop_MessageSecurityMode))]
        [LDescription(nameof(Strings.Desc_MessageSecurityMode))]
        [SortIndex(01)]
        public BasicHttpMessageSecurityWrapper Message
        {
            get { return m_Message; }
        }

        /// <summary>
        /// Gets the object that represents the HTTP transport-level security settings. This property cannot be set to null.
        /// </summary>
        [LCategory(nameof(Strings.General))]
        [LDisplayName(nameof(Strings.Prop_TransportSecurityMode))]
        [LDescription(nameof(Strings.Desc_TransportSecurityMode))]
        [SortIndex(02)]
        public HttpTransportSecurityWrapper Transport
        {
            get { return m_Transport; }
        }

        /// <summary>
        /// Определяет равность объектов
        /// </summary>
        public override Boolean Equals(Object obj)
        {
            if (obj != null && obj is BasicHttpSecurityWrapper)
            {
                BasicHttpSecurityWrapper typedObj = obj as BasicHttpSecurityWrapper;

                // Compares Mode, then both children by their own Equals, which check only their
                // settings.
                return
                    (m_Mode == typedObj.m_Mode) &&
                    (m_Message.Equals(typedObj.m_Message)) &&
                    (m_Transport.Equals(typedObj.m_Transport))
                    ;
            }

            return false;
        }

        /// <summary>
        /// Вычисляет HashCode
        /// </summary>
        public override Int32 GetHashCode()
        {
            // XOR of the three parts' hashes; equal objects give equal hashes because each part
            // compares equal.
            return
                m_Mode.GetHashCode() ^
                m_Message.GetHashCode() ^
                m_Transport.GetHashCode()
                ;
        }

        /// <summary>
        /// Клонирует текущий экземпляр с переносом состояния
        /// </summary>
        public override Object Clone()
        {
            BasicHttpSecurityWrapper result = (BasicHttpSecurityWrapper)base.Clone();

            result.m_Mode = m_Mode;
            // Children are cloned rather than shared, so edits on the copy do not reach the
            // original's children.
            result.m_Message = (BasicHttpMessageSecurityWrapper)m_Message.Clone();
            result.m_Transport = (HttpTransportSecurityWrapper)m_Transport.Clone();

            // Wires the cloned children to the copy as their owner and subscribes the copy's
            // handler.
            result.DoAfterCreate();

            result.m_IsDirty = true;
            return result;
        }

        #endregion

        #region ' Events '

        /// <summary>
        /// On Params PropertyChanged.
        /// </summary>
        public void Params_PropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            // The sender is matched by runtime type, not by reference, so any message-wrapper
            // instance raising this event is reported as a Message change. A sender of neither
            // type is ignored.
            if (sender.GetType() == m_Message.GetType())
            {
                NotifyPropertyChanged("Message");
                return;
            }

            if (sender.GetType() == m_Transport.GetType())
            {
                NotifyPropertyChanged("Transport");
                return;
            }
        }

        #endregion

        #region ' ISystemTypeConverter<BasicHttpSecurity> '

        /// <summary>
        /// Convert to our object.
        /// </summary>
        public Boolean FromSystem(BasicHttpSecurity source)
        {
            // Mode is copied by numeric cast, and each child converts its own part, writing
            // straight into its fields.
            m_Mode = (BasicHttpSecurityModeEnumWrapper)source.Mode;

            m_Message.FromSystem(source.Message);
            m_Transport.FromSystem(source.Transport);

            return true;
        }

        /// <summary>
        /// Convert to system object.
        /// </summary>
        public Boolean ToSystem(BasicHttpSecurity source)
        {
            source.Mode = (BasicHttpSecurityMode)m_Mode;

            // Fills the Message and Transport instances the passed object already holds instead of
            // assigning new ones, so the call relies on them being present.
            m_Message.ToSystem(source.Message);
            m_Transport.ToSystem(source.Transport);

            // The children's results are not checked, and the method returns true in every case.
            return true;
        }

        #endregion
    }
}

/*
 * Keeps the settings that every WCF binding descriptor shares: four timeouts, an XML namespace and
 * a message version. These values travel along two serialization paths, runtime serialization
 * through GetObjectData and the info constructor, and the custom serializer through Serialize and
 * the deserializing constructor or Deserialize. On both paths base data is written and read first,
 * then this class's entries in a fixed order. Property setters route edits through the undo
 * helper. Clone and FullClone share CloneCore. FromSystem and ToSystem copy values between the
 * descriptor and a System.ServiceModel.Channels.Binding.
 */
using System;
using System.ServiceModel.Channels;
using System.Runtime.Serialization;
using System.ComponentModel;
using Ralvatix.ObjectModel.WebServiceBase.Metadata;
using Ralvatix.Tools.Base;
using System.ServiceModel.Configuration;
using Ralvatix.ObjectModel.WebServiceBase.Bindings;
using Ralvatix.ObjectModel.WebServiceBase.Resources;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.TypeConverters;
using Ralvatix.Clients.WebServiceClient;

namespace Ralvatix.ObjectModel.WebServiceBase.Bindings
{
    /// <summary>
    /// Base class for bindings in a <see cref="WebServiceContractDescriptor">web service descriptor</see>.
    /// </summary>
    [Serializable]
    public abstract class SystemBindingDescriptor : BindingDescriptor, ISystemTypeConverter<System.ServiceModel.Channels.Binding>
    {
        /// <summary>
        /// Written by Serialize right after the base data. DeserializeImpl passes the value it
        /// reads to Constraints.CheckVersion together with this constant, so any change to the
        /// written layout must go with a change here.
        /// </summary>
        const int Version = 1;

        #region Fields

        /// <summary>
        /// The initial timeouts of one minute here and for close and send, and ten minutes for
        /// receive, match the DefaultValue attributes on the properties. The property grid compares
        /// against those attributes, so change both together.
        /// </summary>
        protected TimeSpan m_OpenTimeout = new TimeSpan(0, 1, 0);
        protected TimeSpan m_CloseTimeout = new TimeSpan(0, 1, 0);
        protected TimeSpan m_SendTimeout = new TimeSpan(0, 1, 0);
        protected TimeSpan m_ReceiveTimeout = new TimeSpan(0, 10, 0);
        /// <summary>
        /// Matches the DefaultValue attribute on Namespace. It can only be replaced by FromSystem,
        /// deserialization or cloning, because the property has no setter.
        /// </summary>
        protected string m_Namespace = "http://tempuri.org/";
        /// <summary>
        /// Not initialized here, so it keeps the enum's default value until FromSystem,
        /// deserialization or cloning sets it.
        /// </summary>
        protected MessageVersionWrapper m_MessageVersion;

        #endregion Fields

        #region Construction

        /// <summary>
        /// Constructor.
        /// </summary>
        protected SystemBindingDescriptor(IModelItemOwner owner)
            : this(owner, null)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        protected SystemBindingDescriptor(IModelItemOwner owner, string name)
            : this(owner, name, null)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        protected SystemBindingDescriptor(IModelItemOwner owner, string name, string nativename)
            : base(owner, name, nativename)
        {
        }

        /// <summary>
        /// Object de-serialization constructor.
        /// </summary>
        protected SystemBindingDescriptor(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The keys must match the ones GetObjectData writes exactly, including the "TimeOut"
            // spelling, which differs from the field and property names.
            m_OpenTimeout = SerializationUtilities.GetValue<TimeSpan>(info, "OpenTimeOut_Value");
            m_CloseTimeout = SerializationUtilities.GetValue<TimeSpan>(info, "CloseTimeOut_Value");
            m_SendTimeout = SerializationUtilities.GetValue<TimeSpan>(info, "SendTimeOut_Value");
            m_ReceiveTimeout = SerializationUtilities.GetValue<TimeSpan>(info, "ReceiveTimeOut_Value");
            m_Namespace = info.GetString("Namespace_Value");
            m_MessageVersion = SerializationUtilities.GetValue<MessageVersionWrapper>(info, "MessageVersion_Value");
        }

        /// <summary>
        /// Serializes this object.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Serialize base entries.
            base.GetObjectData(info, context);

            // Serialize local entries.
            SerializationUtilities.AddValue<TimeSpan>(info, "OpenTimeOut_Value", m_OpenTimeout);
            // Each key here must stay identical to the one the info constructor reads. A mismatch
            // only shows up when an object is deserialized.
            SerializationUtilities.AddValue<TimeSpan>(info, "CloseTimeOut_Value", m_CloseTimeout);
            SerializationUtilities.AddValue<TimeSpan>(info, "SendTimeOut_Value", m_SendTimeout);
            SerializationUtilities.AddValue<TimeSpan>(info, "ReceiveTimeOut_Value", m_ReceiveTimeout);
            info.AddValue("Namespace_Value", m_Namespace);
            SerializationUtilities.AddValue<MessageVersionWrapper>(
                info, "MessageVersion_Value", m_MessageVersion);
        }

        /// <summary>
        /// Constructs an object from the information contained in the deserializer.
        /// </summary>
        protected SystemBindingDescriptor(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            // Base data has already been read by the base constructor, so this reads the same
            // local layout that Deserialize reads, through the shared DeserializeImpl.
            DeserializeImpl(deserializer);
        }


        /// <summary>
        /// Serializes an object to the specified serializer.
        /// </summary>
        /// <param name="serializer">The serializer.</param>
        public override void Serialize(ICustomSerializer serializer)
        {
            // The order matters. Base data comes first, then the version, then the fields in the
            // same order DeserializeImpl reads them, so moving any write breaks reading of
            // existing data.
            base.Serialize(serializer);
            serializer.Write(Version);
            CustomSerializerHelper.WriteTimeSpan(serializer, m_OpenTimeout);
            CustomSerializerHelper.WriteTimeSpan(serializer, m_CloseTimeout);
            CustomSerializerHelper.WriteTimeSpan(serializer, m_SendTimeout);
            CustomSerializerHelper.WriteTimeSpan(serializer, m_ReceiveTimeout);
            serializer.Write(m_Namespace);
            // The enum is written as its Int32 value. DeserializeImpl casts it back without a
            // range check, so an integer with no named member comes back as an unnamed enum value.
            serializer.Write((Int32)m_MessageVersion);
        }

        /// <summary>
        /// Initializes an object from the specified deserializer.
        /// </summary>
        /// <param name="deserializer">The deserializer.</param>
        public override void Deserialize(ICustomDeserializer deserializer)
        {
            // Base entries are read first so that the stream is positioned at this class's version
            // number when DeserializeImpl runs.
            base.Deserialize(deserializer);

            DeserializeImpl(deserializer);
        }

        private void DeserializeImpl(ICustomDeserializer deserializer)
        {
            // The version is read and checked before any field is read, so data from a different
            // layout is checked before it can be misread into the fields.
            Constraints.CheckVersion(deserializer.ReadInt32(), Version);
            m_OpenTimeout = CustomSerializerHelper.ReadTimeSpan(deserializer);
            m_CloseTimeout = CustomSerializerHelper.ReadTimeSpan(deserializer);
            m_SendTimeout = CustomSerializerHelper.ReadTimeSpan(deserializer);
            m_ReceiveTimeout = CustomSerializerHelper.ReadTimeSpan(deserializer);
            m_Namespace = deserializer.ReadString();
            // This reverses the Int32 cast in Serialize. Any integer is accepted as is.
            m_MessageVersion = (MessageVersionWrapper)deserializer.ReadInt32();
        }

        #endregion Construction

        #region Properties

        /// <summary>
        /// Gets or sets the time in which an open operation must complete. The open operation is considered complete when the service connection has been created.
        /// </summary>
        [LCategory("Timeouts")]
        [LDisplayName("Prop_OpenTimeout_Binding")]
        [LDescription("Desc_OpenTimeout_Binding")]
        [SortIndex(0)]
        [DefaultValue(typeof(TimeSpan), "00.00:01:00.000")]
        [TypeConverter(typeof(TimeSpanConverter))]
        public TimeSpan OpenTimeout
        {
            get
            {
                return m_OpenTimeout;
            }
            set
            {
                // Returning early for an unchanged value means a no-op assignment creates no undo
                // entry, runs no read-only check and raises no change notification.
                if (value == m_OpenTimeout)
                {
                    return;
                }

                // The helper receives the property name, a display label built by FormatProperty,
                // the undo policy, this object, the old and new values, a guard that calls
                // Constraints.CheckNotIsReadOnly, and an apply delegate. The field is written only
                // inside that delegate.
                UndoRedoHelper.SetUndoProperty<TimeSpan>(
                    "OpenTimeout",
                    FormatProperty(Strings.BaseName_Binding, Strings.Prop_OpenTimeout_Binding),
                    UndoPolicy,
                    this,
                    m_OpenTimeout,
                    value,
                    () => Constraints.CheckNotIsReadOnly(IsReadOnly),
                    newValue =>
                    {
                        // The field assignment and the notification are paired in the delegate, so
                        // whenever the helper applies the value, listeners hear about it.
                        m_OpenTimeout = newValue;
                        NotifyPropertyChanged("OpenTimeout");
                    });
            }
        }

        /// <summary>
        /// Gets or sets the time in which a close operation must complete. The close operation is considered complete when the service connection has been closed.
        /// </summary>
        [LCategory("Timeouts")]
        [LDisplayName("Prop_CloseTimeout_Binding")]
        [LDescription("Desc_CloseTimeout_Binding")]
        [SortIndex(1)]
        [DefaultValue(typeof(TimeSpan), "00.00:01:00.000")]
        [TypeConverter(typeof(TimeSpanConverter))]
        public TimeSpan CloseTimeout
        {
            get
            {
                return m_CloseTimeout;
            }
            set
            {
                // Same pattern as OpenTimeout: a no-op check, then an undoable change guarded by
                // the read-only check.
                if (value == m_CloseTimeout)
                {
                    return;
                }

                UndoRedoHelper.SetUndoProperty<TimeSpan>(
                    "CloseTimeout",
                    FormatProperty(Strings.BaseName_Binding, Strings.Prop_CloseTimeout_Binding),
                    UndoPolicy,
                    this,
                    m_CloseTimeout,
                    value,
                    () => Constraints.CheckNotIsReadOnly(IsReadOnly),
                    newValue =>
                    {
                        m_CloseTimeout = newValue;
                        NotifyPropertyChanged("CloseTimeout");
                    });
            }
        }

        /// <summary>
        /// Gets or sets the time in which a send operation must complete. The send operation is considered complete when the message is buffered for transmission.
        /// </summary>
        [LCategory("Timeouts")]
        [LDisplayName("Prop_SendTimeout_Binding")]
        [LDescription("Desc_SendTimeout_Binding")]
        [SortIndex(2)]
        [DefaultValue(typeof(TimeSpan), "00.00:01:00.000")]
        [TypeConverter(typeof(TimeSpanConverter))]
        public TimeSpan SendTimeout
        {
            get
            {
                return m_SendTimeout;
            }
            set
            {
                // Same pattern as OpenTimeout, with its own property name and label for the undo
                // entry.
                if (value == m_SendTimeout)
                {
                    return;
                }

                UndoRedoHelper.SetUndoProperty<TimeSpan>(
                    "SendTimeout",
                    FormatProperty(Strings.BaseName_Binding, Strings.Prop_SendTimeout_Binding),
                    UndoPolicy,
                    this,
                    m_SendTimeout,
                    value,
                    () => Constraints.CheckNotIsReadOnly(IsReadOnly),
                    newValue =>
                    {
                        m_SendTimeout = newValue;
                        NotifyPropertyChanged("SendTimeout");
                    });
            }
        }

        /// <summary>
        /// Gets or sets the time in which a non-session based receive operation must receive a message. The receive operation is considered complete when a message is received from the network.
        /// </summary>
        [LCategory("Timeouts")]
        [LDisplayName("Prop_ReceiveTimeout_Binding")]
        [LDescription("Desc_ReceiveTimeout_Binding")]
        [SortIndex(3)]
        [DefaultValue(typeof(TimeSpan), "00.00:10:00.000")]
        [TypeConverter(typeof(TimeSpanConverter))]
        public TimeSpan ReceiveTimeout
        {
            get
            {
                return m_ReceiveTimeout;
            }
            set
            {
                // Same pattern as the other timeouts. Only the default of ten minutes differs.
                if (value == m_ReceiveTimeout)
                {
                    return;
                }

                UndoRedoHelper.SetUndoProperty<TimeSpan>(
                    "ReceiveTimeout",
                    FormatProperty(Strings.BaseName_Binding, Strings.Prop_ReceiveTimeout_Binding),
                    UndoPolicy,
                    this,
                    m_ReceiveTimeout,
                    value,
                    () => Constraints.CheckNotIsReadOnly(IsReadOnly),
                    newValue =>
                    {
                        m_ReceiveTimeout = newValue;
                        NotifyPropertyChanged("ReceiveTimeout");
                    });
            }
        }

        /// <summary>
        /// Gets the XML namespace value used for messages written to and read from the binding.
        /// </summary>
        [LCategory("General")]
        [LDisplayName("Prop_Namespace_Binding")]
        [LDescription("Desc_Namespace_Binding")]
        [SortIndex(2)]
        [ReadOnly(true)]
        [DefaultValue("http://tempuri.org/")]
        [Browsable(false)]
        public string Namespace
        {
            // There is no setter. GetPropertyReadOnlyState also reports this property as
            // read-only.
            get
            {
                return this.m_Namespace;
            }
        }

        /// <summary>
        /// Gets the message version used by the binding to write and read messages to its channels.
        /// </summary>
        [LCategory("General")]
        [LDisplayName("Prop_MessageVersion_Binding")]
        [LDescription("Desc_MessageVersion_Binding")]
        [SortIndex(3)]
        [ReadOnly(true)]
        [DefaultValue(MessageVersionWrapper.None)]
        [Browsable(false)]
        public MessageVersionWrapper MessageVersion
        {
            get
            {
                // WCF's Binding exposes MessageVersion as read-only, so this value only flows
                // inward through FromSystem and is not written back by ToSystem.
                return this.m_MessageVersion;
            }
        }

        #endregion Properties

        #region Overrides

        /// <summary>
        /// For "MessageVersion" and "Namespace" this returns true without asking the base. Every
        /// other name, including null or empty, is left to the base class.
        /// </summary>
        public override bool GetPropertyReadOnlyState(string propertyName)
        {
            if (!string.IsNullOrEmpty(propertyName))
            {
                if (propertyName == "MessageVersion" || propertyName == "Namespace")
                {
                    return true;
                }
            }

            return base.GetPropertyReadOnlyState(propertyName);
        }

        /// <summary>
        /// Copies every field this class declares. The values are TimeSpans, a string and an enum,
        /// so the clone shares no mutable state with the original.
        /// </summary>
        private void CloneCore(SystemBindingDescriptor clonedObject)
        {
            clonedObject.m_OpenTimeout = m_OpenTimeout;
            clonedObject.m_CloseTimeout = m_CloseTimeout;
            clonedObject.m_SendTimeout = m_SendTimeout;
            clonedObject.m_ReceiveTimeout = m_ReceiveTimeout;
            clonedObject.m_Namespace = m_Namespace;
            clonedObject.m_MessageVersion = m_MessageVersion;
        }

        /// <summary>
        /// base.Clone creates the instance, so the cast holds for any subclass. CloneCore then
        /// fills in this class's fields.
        /// </summary>
        public override object Clone()
        {
            SystemBindingDescriptor clone = (SystemBindingDescriptor)(base.Clone());
            CloneCore(clone);
            return clone;
        }

        /// <summary>
        /// Like Clone, but the base creates the copy for the given owner. This class's fields are
        /// copied the same way.
        /// </summary>
        public override IWebSvcBindingDescriptor FullClone(IModelItemOwner owner)
        {
            SystemBindingDescriptor clonedObject = (SystemBindingDescriptor)(base.FullClone(owner));
            CloneCore(clonedObject);
            return clonedObject;
        }

        #endregion Overrides

        #region ISystemTypeConverter Members
        /// <summary>
        /// Converts an instance of Binding to an instance of this type.
        /// </summary>
        /// <param name="source">Binding to convert.</param>
        /// <returns>True is source is converted successfully.</returns>
        public virtual bool FromSystem(System.ServiceModel.Channels.Binding source)
        {
            // A null source returns false and leaves every field unchanged.
            if (source == null || !typeof(System.ServiceModel.Channels.Binding).IsAssignableFrom(source.GetType()))
            {
                return false;
            }
            // Fields are assigned directly, bypassing the setters, so the import creates no undo
            // entries, runs no read-only check and raises no property-changed notifications.
            m_OpenTimeout = source.OpenTimeout;
            m_CloseTimeout = source.CloseTimeout;
            m_SendTimeout = source.SendTimeout;
            m_ReceiveTimeout = source.ReceiveTimeout;
            m_Namespace = source.Namespace;
            // The WCF MessageVersion is mapped to the wrapper enum through
            // MessageVersionConverter. This is the only place in this class that derives the value
            // from a live binding.
            m_MessageVersion = MessageVersionConverter.FromSystem(source.MessageVersion);

            return true;
        }

        /// <summary>
        /// Converts an instance of this type to an instance of Binding.
        /// </summary>
        /// <param name="source">Binding into which to copy data.</param>
        /// <returns>True when the timeouts and namespace have been copied.</returns>
        public virtual bool ToSystem(System.ServiceModel.Channels.Binding source)
        {
            // Unlike FromSystem, which returns false for null, a null target here is handed to
            // Constraints.CheckNotNull with the name "Binding".
            Constraints.CheckNotNull(source, "Binding");

            // Only the four timeouts and the namespace are written back. MessageVersion stays
            // whatever the target binding already has.
            source.OpenTimeout = m_OpenTimeout;
            source.CloseTimeout = m_CloseTimeout;
            source.SendTimeout = m_SendTimeout;
            source.ReceiveTimeout = m_ReceiveTimeout;
            source.Namespace = m_Namespace;

            // After a non-null target has been checked, this always returns true. Subclasses
            // overriding this method can copy their own settings after calling it.
            return true;
        }

        #endregion
    }
}

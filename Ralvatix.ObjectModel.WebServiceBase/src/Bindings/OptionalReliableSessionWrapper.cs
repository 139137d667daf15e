using System;
using System.ServiceModel;
using System.ComponentModel;
using Ralvatix.Tools.Base;
using System.Runtime.Serialization;
using Ralvatix.ObjectModel.WebServiceBase.Bindings;
using Ralvatix.ObjectModel.WebServiceBase.Resources;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.TypeConverters;

namespace Ralvatix.ObjectModel.WebServiceBase.Bindings
{
    /// <summary>
    /// A wrapper class for <see cref="OptionalReliableSession"/>
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandablePropertiesConverter))]
    public sealed class OptionalReliableSessionWrapper : WebNamelessItemBase, ISystemTypeConverter<OptionalReliableSession>
    {
        /// <summary>
        /// Bumping this number makes Constraints.CheckVersion reject data written with the old
        /// value, so only change it together with the read and write order below.
        /// </summary>
        const int Version = 1;

        #region Fields

        /// <summary>
        /// These field initializers are the defaults shown by the DefaultValue attributes on the
        /// properties; keep the two in step or the property grid will mark values as changed.
        /// </summary>
        bool m_Enabled = false;
        bool m_Ordered = true;
        TimeSpan m_InactivityTimeout = new TimeSpan(0, 10, 0);

        #endregion Fields

        #region Construction

        /// <summary>
        /// Default constructor.
        /// </summary>
        internal OptionalReliableSessionWrapper()
            : this((INamelessModelItem)null)
        {
        }

        internal OptionalReliableSessionWrapper(INamelessModelItem owner)
            : base(owner)
        {
        }

        /// <summary>
        /// Object de-serialization constructor.
        /// </summary>
        public OptionalReliableSessionWrapper(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The key names must match those written in GetObjectData exactly, or deserialization
            // fails to find them.
            m_Enabled = info.GetBoolean("Enabled_Value");
            m_Ordered = info.GetBoolean("Ordered_Value");
            m_InactivityTimeout = SerializationUtilities.GetValue<TimeSpan>(info, "InactivityTimeout_Value");
        }

        /// <summary>
        /// Serializes this object.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(
            System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Serialize base entries.
            base.GetObjectData(info, context);

            // Serialize local entries.
            info.AddValue("Enabled_Value", m_Enabled);
            info.AddValue("Ordered_Value", m_Ordered);
            SerializationUtilities.AddValue<TimeSpan>(info, "InactivityTimeout_Value", m_InactivityTimeout);
        }

        /// <summary>
        /// Constructs an object from the information contained in the deserializer.
        /// </summary>
        public OptionalReliableSessionWrapper(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            // DeserializeImpl reads only after the base constructor has consumed its own entries,
            // since both read from the same sequential stream.
            DeserializeImpl(deserializer);
        }

        /// <summary>
        /// Serializes an object to the specified serializer.
        /// </summary>
        /// <param name="serializer">The serializer.</param>
        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);
            // The version is written after the base data and before the local fields, which is the
            // order DeserializeImpl reads them back in.
            serializer.Write(Version);

            // The order Enabled, Ordered, InactivityTimeout is the stream layout; reordering or
            // inserting a field requires a new Version.
            serializer.Write(m_Enabled);
            serializer.Write(m_Ordered);
            CustomSerializerHelper.WriteTimeSpan(serializer, m_InactivityTimeout);
        }

        /// <summary>
        /// Initializes an object from the specified deserializer.
        /// </summary>
        /// <param name="deserializer">The deserializer.</param>
        public override void Deserialize(ICustomDeserializer deserializer)
        {
            base.Deserialize(deserializer);

            DeserializeImpl(deserializer);
        }

        private void DeserializeImpl(ICustomDeserializer deserializer)
        {
            // The version check comes first so that a stream from a different layout fails here
            // instead of misreading the booleans.
            Constraints.CheckVersion(deserializer.ReadInt32(), Version);

            m_Enabled = deserializer.ReadBoolean();
            m_Ordered = deserializer.ReadBoolean();
            m_InactivityTimeout = CustomSerializerHelper.ReadTimeSpan(deserializer);
        }

        #endregion Construction

        #region Properties

        /// <summary>
        /// Gets or sets the value that indicates whether the Ws-ReliableMessaging 1.1 protocol is enabled for a message service application.
        /// </summary>
        /// <value>true if the Ws-ReliableMessaging 1.1 protocol is enabled for a message service application; otherwise false. The default is false.</value>
        [LCategory("General")]
        [LDisplayName("Prop_Enabled_Reliable")]
        [LDescription("Desc_Enabled_Reliable")]
        [SortIndex(0)]
        [DefaultValue(false)]
        public bool Enabled
        {
            get
            {
                return this.m_Enabled;
            }
            set
            {
                // An unchanged value returns early, so no undo entry or change notification is
                // produced.
                if (value == m_Enabled)
                {
                    return;
                }

                // The read-only check runs inside the undo helper, and the setter lambda is
                // presumably replayed on undo and redo with the old or new value, which is why the
                // assignment and notification sit inside it.
                UndoRedoHelper.SetUndoProperty<bool>(
                    "Enabled",
                    FormatProperty(Strings.Reliable, Strings.Prop_Enabled_Reliable),
                    UndoPolicy,
                    this,
                    m_Enabled,
                    value,
                    () => Constraints.CheckNotIsReadOnly(IsReadOnly),
                    newValue =>
                    {
                        m_Enabled = newValue;
                        NotifyPropertyChanged("Enabled");
                    });
            }
        }

        /// <summary>
        /// Gets or sets the value that indicates whether messages processed by the reliable session are "in order."
        /// </summary>
        /// <value>true if messages processed by the reliable session are "in order"; otherwise false. The default is true.</value>
        [LCategory("General")]
        [LDisplayName("Prop_Ordered_Reliable")]
        [LDescription("Desc_Ordered_Reliable")]
        [SortIndex(1)]
        [DefaultValue(true)]
        public bool Ordered
        {
            get
            {
                return this.m_Ordered;
            }
            set
            {
                if (value == m_Ordered)
                {
                    return;
                }

                UndoRedoHelper.SetUndoProperty<bool>(
                    "Ordered",
                    FormatProperty(Strings.Reliable, Strings.Prop_Ordered_Reliable),
                    UndoPolicy,
                    this,
                    m_Ordered,
                    value,
                    () => Constraints.CheckNotIsReadOnly(IsReadOnly),
                    newValue =>
                    {
                        m_Ordered = newValue;
                        NotifyPropertyChanged("Ordered");
                    });
            }
        }

        /// <summary>
        /// Gets or sets the interval of time that a reliable channel can be idle before it is automatically dropped.
        /// </summary>
        /// <value>The time that a reliable channel can be idle before it is automatically dropped. The default is 10 minutes.</value>
        [LCategory("General")]
        [LDisplayName("Prop_InactivityTimeout_Reliable")]
        [LDescription("Desc_InactivityTimeout_Reliable")]
        [SortIndex(2)]
        [DefaultValue(typeof(TimeSpan), "00.00:10:00.000")]
        [TypeConverter(typeof(TimeSpanConverter))]
        public TimeSpan InactivityTimeout
        {
            get
            {
                return this.m_InactivityTimeout;
            }
            set
            {
                if (value == m_InactivityTimeout)
                {
                    return;
                }

                UndoRedoHelper.SetUndoProperty<TimeSpan>(
                    "InactivityTimeout",
                    FormatProperty(Strings.Reliable, Strings.Prop_InactivityTimeout_Reliable),
                    UndoPolicy,
                    this,
                    m_InactivityTimeout,
                    value,
                    () => Constraints.CheckNotIsReadOnly(IsReadOnly),
                    newValue =>
                    {
                        m_InactivityTimeout = newValue;
                        NotifyPropertyChanged("InactivityTimeout");
                    });
            }
        }

        #endregion Properties

        #region Overrides

        /// <summary>
        /// Indicates whether this instance and a specified object are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            // Equality and the hash code cover only the three local fields, so two wrappers with
            // different owners but equal settings compare equal.
            if (obj == null || !(obj is OptionalReliableSessionWrapper))
            {
                return false;
            }
            OptionalReliableSessionWrapper otherBinding = obj as OptionalReliableSessionWrapper;
            return  otherBinding.m_Enabled == m_Enabled && 
                    otherBinding.m_Ordered == m_Ordered && 
                    otherBinding.m_InactivityTimeout == m_InactivityTimeout;
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        public override int GetHashCode()
        {
            // XOR of two booleans cancels out when both are equal, so Enabled=true, Ordered=true
            // hashes the same as both false; this is consistent with Equals, though collisions are
            // more likely.
            return
                m_Enabled.GetHashCode() ^
                m_Ordered.GetHashCode() ^
                m_InactivityTimeout.GetHashCode();
        }

        public override object Clone()
        {
            OptionalReliableSessionWrapper clone = (OptionalReliableSessionWrapper)(base.Clone());
            clone.m_Enabled = m_Enabled;
            clone.m_Ordered = m_Ordered;
            clone.m_InactivityTimeout = m_InactivityTimeout;
            // The clone is marked dirty so it is treated as unsaved.
            clone.m_IsDirty = true;

            return clone;
        }

        #endregion Overrides

        #region ISystemTypeConverter Members

        /// <summary>
        /// FromSystem assigns the fields directly, which bypasses undo recording, the read-only
        /// check and change notifications; it always reports success.
        /// </summary>
        public bool FromSystem(OptionalReliableSession source)
        {
            m_Enabled = source.Enabled;
            m_Ordered = source.Ordered;
            m_InactivityTimeout = source.InactivityTimeout;
            return true;
        }

        /// <summary>
        /// The parameter is the target of the copy; the framework object is modified in place.
        /// </summary>
        public bool ToSystem(OptionalReliableSession source)
        {
            source.Enabled = m_Enabled;
            source.Ordered = m_Ordered;
            source.InactivityTimeout = m_InactivityTimeout;
            return true;
        }

        #endregion
    }
}

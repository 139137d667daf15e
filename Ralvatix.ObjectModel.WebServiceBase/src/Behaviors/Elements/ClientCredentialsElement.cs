using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.ServiceModel.Description;
using Ralvatix.Clients.WebServiceClient.Behaviors;
using Ralvatix.ObjectModel.WebServiceBase.Resources;
using Ralvatix.Tools.Base;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.WebServiceBase.Behaviors.Elements
{
    /// <summary>
    /// Represents a WCF configuration client credentials element for a behavior that can be added to the service model behavior collection of behaviors.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling",
        Justification = "This is a class which is associated with a specific type. The code for the type is concentrated in one place.")]
    [Serializable]
    [TypeConverter(typeof(Tools.PropertyGridCustomize.ExpandablePropertiesConverter))]
    [Guid("126BE054-B71F-4079-86A3-FBAC0A4757E7")]
    public sealed class ClientCredentialsElement : BehaviorElementDescriptor, IEndpointClientBehaviorElement
    {
        /// <summary>
        /// Version of this class's own block in the custom stream, written after the base block.
        /// Raise it when the fields written by Serialize change; DeserializeImpl rejects any other
        /// value.
        /// </summary>
        private const Int32 Version = 1;

        /// <summary>
        /// The cast is needed because a bare null would match both the owner and the deserializer
        /// constructors. A null owner is allowed.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "In this case it is acceptable because the owner can be null to indicate locations other than an object.")]
        public ClientCredentialsElement() : this((INamelessModelItem) null) { }
        /// <summary>
        /// Must stay equal to the DefaultValue(true) on SupportInteractive, or the property grid
        /// shows the default as changed and resets to the wrong value.
        /// </summary>
        private Boolean m_SupportInteractive = true;

        /// <summary>
        /// Initializes a new instance of the ClientCredentialsElement class.
        /// </summary>
        /// <param name="owner"></param>
        public ClientCredentialsElement(INamelessModelItem owner)
            : base(owner, Strings.BehaviorElementClientCredentials)
        { }

        /// <summary>
        /// Initializes a new instance of the ClientCredentialsElement class.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Can't help it. It's CLR standard.")]
        public ClientCredentialsElement(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // GetBoolean throws when the key is absent, so a stream without it fails to load. The
            // key must match the one written in GetObjectData.
            m_SupportInteractive = info.GetBoolean(@"SupportInteractive_Value");
        }

        #region ISerializable Members

        /// <see cref="ISerializable.GetObjectData"/>
        /// <exception cref="System.ArgumentNullException"><paramref name="info"/> is null.</exception>
        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Base data is written first, then this class's key.
            base.GetObjectData(info, context);

            info.AddValue(@"SupportInteractive_Value", m_SupportInteractive);
        }
        #endregion

        #region ICustomSerializable Members

        /// <summary>
        /// Initializes a new instance of the ClientCredentialsElement class.
        /// </summary>
        /// <param name="deserializer"></param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Can't help it. It's CLR standard.")]
        public ClientCredentialsElement(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            // The base constructor has already read its block, so the stream is positioned at this
            // class's version field.
            DeserializeImpl(deserializer);
        }

        /// <see cref="ICustomSerializable.Serialize"/>
        /// <exception cref="System.ArgumentNullException"><paramref name="serializer"/> is null.</exception>
        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);

            // Version must precede the value. DeserializeImpl reads the fields in exactly this
            // order.
            serializer.Write(Version);
            serializer.Write(m_SupportInteractive);
        }

        /// <see cref="ICustomSerializable.Deserialize"/>
        /// <exception cref="System.Runtime.Serialization.InvalidDataContractException">The deserialized version is not supported.</exception>
        /// <exception cref="System.ArgumentNullException"><paramref name="deserializer"/> is null.</exception>
        public override void Deserialize(ICustomDeserializer deserializer)
        {
            // The base block comes first in the stream and must be read before this class's block.
            base.Deserialize(deserializer);

            DeserializeImpl(deserializer);
        }

        /// <summary>
        /// Deserializes the instance.
        /// </summary>
        /// <param name="deserializer"></param>
        /// <exception cref="System.Runtime.Serialization.InvalidDataContractException">The deserialized version is not supported.</exception>
        /// <exception cref="System.ArgumentNullException"><paramref name="deserializer"/> is null.</exception>
        private void DeserializeImpl(ICustomDeserializer deserializer)
        {
            // Runs before any field is read, so a stream from another layout throws instead of
            // being misread.
            Constraints.CheckVersion(deserializer.ReadInt32(), Version);
            m_SupportInteractive = deserializer.ReadBoolean();
        }
        #endregion

        #region Private helper members

        /// <see cref="System.Runtime.Serialization.IDeserializationCallback.OnDeserialization"/>
        public override void OnDeserialization(Object sender)
        {
            base.OnDeserialization(sender);
        }
        #endregion

        #region IWebServiceBehaviorItem Members

        /// <see cref="IPropertyGridNamedItem.Id"/>
        [Browsable(false)]
        public override Guid Id
        {
            // Comes from the Guid attribute on the class, so all instances share one Id. Changing
            // that attribute changes the Id.
            get { return GetType().GUID; }
        }
        #endregion

        #region IClientCredentialsElement Members

        /// <summary>
        /// Gets or sets whether interactive logon will be used for a client credentials element.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">The operation is not valid because the instance or a parent is used by another object and therefore cannot be modified. This exception is also thrown if the current instance is used by another object and the parent is null.</exception>
        [LCategory(@"General")]
        [LDisplayName(@"Prop_SupportInteractive")]
        [LDescription(@"Desc_SupportInteractive")]
        [Tools.PropertyGridCustomize.SortIndex(1)]
        [DefaultValue(true)]
        [Browsable(false)]
        public Boolean SupportInteractive
        {
            get { return m_SupportInteractive; }

            set
            {
                // An unchanged value returns here, so it creates no undo entry and raises no
                // PropertyChanged.
                if (value == m_SupportInteractive) return;

                // The field is assigned only in the last delegate, which also raises
                // PropertyChanged. Assigning it elsewhere would bypass undo. The first delegate
                // checks IsReadOnly.
                UndoRedoHelper.SetUndoProperty("SupportInteractive",
                    FormatProperty(Strings.BaseName_ClientCredentials, Strings.Prop_SupportInteractive),
                    UndoPolicy,
                    this,
                    m_SupportInteractive,
                    value,
                    delegate { Constraints.CheckNotIsReadOnly(IsReadOnly); },
                    delegate(Boolean newValue) { m_SupportInteractive = newValue; NotifyPropertyChanged("SupportInteractive"); }
                    );
            }
        }
        #endregion

        #region ICloneable Members

        /// <see cref="ICloneable.Clone"/>
        public override Object Clone()
        {
            // The cast requires base.Clone to return an instance of this type.
            var item = (ClientCredentialsElement) base.Clone();

            item.m_SupportInteractive = m_SupportInteractive;

            // A clone is always marked dirty, whatever the source's state.
            item.m_IsDirty = true;
            return item;
        }
        #endregion

        #region Object Overridden Members

        /// <see cref="Object.Equals(Object)"/>
        public override Boolean Equals(Object obj)
        {
            // Base state must match before the flag is compared.
            if (!base.Equals(obj)) return false;
            var item = obj as ClientCredentialsElement;

            if (obj == null || item == null) return false;
            return m_SupportInteractive == item.m_SupportInteractive;
        }

        /// <see cref="Object.GetHashCode"/>
        public override int GetHashCode()
        {
            // Combines with the base hash so instances equal under Equals hash alike.
            return base.GetHashCode() ^ m_SupportInteractive.GetHashCode();
        }
        #endregion

        #region BehaviorElementDescriptor Overridden Members

        /// <summary>
        /// Gets the native type for this class.
        /// </summary>
        [Browsable(false)]
        public override Type NativeType
        {
            // This is the WCF type that UnWrap builds.
            get { return typeof(ClientCredentials); }
        }
        #endregion

        #region IBehaviorElement Members

        /// <see cref="IEndpointClientBehaviorElement.UnWrap(System.ServiceModel.Description.ServiceEndpoint)"/>
        public IEndpointBehavior UnWrap(ServiceEndpoint se)
        {
            // A new ClientCredentials is built on every call. Only SupportInteractive is copied;
            // every other credential setting keeps its WCF default.
            return new ClientCredentials
                   {
                       SupportInteractive = m_SupportInteractive
                   };
        }
        #endregion
    }
}

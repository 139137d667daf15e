using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.ServiceModel.Description;
using Ralvatix.Clients.WebServiceClient;
using Ralvatix.Clients.WebServiceClient.Behaviors;
using Ralvatix.ObjectModel.WebServiceBase.Factory;
using Ralvatix.ObjectModel.WebServiceBase.Resources;
using Ralvatix.Tools.Base;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.TypeConverters;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.WebServiceBase.Behaviors.Elements
{
    /// <summary>
    /// Represents a WCF configuration client Endpoint address behavior element for a behavior that can be added to the service model behavior collection of behaviors.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling",
        Justification = "This is a class which is associated with a specific type. The code for the type is concentrated in one place.")]
    [Serializable]
    [TypeConverter(typeof(Tools.PropertyGridCustomize.ExpandablePropertiesConverter))]
    [Guid("0B298FFD-5316-4a68-B3D9-C8A96EA0972F")]
    public sealed class ClientViaElement : BehaviorElementDescriptor, IEndpointClientBehaviorElement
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
        public ClientViaElement() : this((INamelessModelItem) null) { }
        /// <summary>
        /// Must stay equal to the DefaultValue string on ListenAddress; otherwise the property grid
        /// shows the default as changed.
        /// </summary>
        private String m_ListenAddress = "http://localhost/rootservice/service";

        /// <summary>
        /// Initializes a new instance of the ClientViaElement class.
        /// </summary>
        /// <param name="owner"></param>
        public ClientViaElement(INamelessModelItem owner)
            : base(owner, Strings.BehaviorElementClientVia)
        { }

        /// <summary>
        /// Initializes a new instance of the ClientViaElement class.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Can't help it. It's CLR standard.")]
        public ClientViaElement(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Field initializers run before this body, so a stream without the key keeps the
            // default address instead of throwing.
            m_ListenAddress = info.GetValueOrDefault(@"ListenAddress_Value", m_ListenAddress);
        }

        #region ISerializable Members

        /// <see cref="ISerializable.GetObjectData"/>
        /// <exception cref="System.ArgumentNullException"><paramref name="info"/> is null.</exception>
        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter=true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Base data is written first, then this class's key.
            base.GetObjectData(info, context);

            info.AddValue(@"ListenAddress_Value", m_ListenAddress);
        }
        #endregion

        #region ICustomSerializable Members

        /// <summary>
        /// Initializes a new instance of the ClientViaElement class.
        /// </summary>
        /// <param name="deserializer"></param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Can't help it. It's CLR standard.")]
        public ClientViaElement(ICustomDeserializer deserializer)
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

            // Version must precede the address. DeserializeImpl reads the fields in this order.
            serializer.Write(Version);
            serializer.Write(m_ListenAddress);
        }

        /// <see cref="ICustomSerializable.Deserialize"/>
        /// <exception cref="System.Runtime.Serialization.InvalidDataContractException">The deserialized version is not supported.</exception>
        /// <exception cref="System.ArgumentNullException"><paramref name="deserializer"/> is null.</exception>
        public override void Deserialize(ICustomDeserializer deserializer)
        {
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
            // Runs before the address is read, so a stream from another layout throws instead of
            // being misread.
            Constraints.CheckVersion(deserializer.ReadInt32(), Version);
            // The value is stored as read. The setter's URI and scheme checks do not run here.
            m_ListenAddress = deserializer.ReadString();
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
            // Comes from the Guid attribute on the class, so all instances share one Id.
            get { return GetType().GUID; }
        }
        #endregion

        #region ISupportsUri Members

        /// <summary>
        /// Gets or sets the listen address used by the client via element.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">The operation is not valid because the instance or a parent is used by another object and therefore cannot be modified. This exception is also thrown if the current instance is used by another object and the parent is null.</exception>
        [LCategory(@"General")]
        [LDisplayName(@"Prop_ListenAddress")]
        [LDescription(@"Desc_ListenAddress")]
        [Tools.PropertyGridCustomize.SortIndex(1)]
        [DefaultValue(@"http://localhost/rootservice/service")]
        [TypeConverter(typeof(UriStringConverter))]
        public String ListenAddress
        {
            get { return m_ListenAddress; }

            set
            {
                // The equality check runs before validation, so assigning the current value never
                // throws and adds no undo entry.
                if (value == m_ListenAddress) return;

                // Rejects null and empty before UriBuilder is built below.
                Constraints.CheckNotNullOrEmpty(value, "ListenAddress");
                Constraints.CheckCustom("ListenAddress",
                    WebSvcUtilities.ValidateUriString(value) &&
                    !String.IsNullOrEmpty(BaseBindingFactory.GetSupportedSchemes().FirstOrDefault(i => i.Equals(new UriBuilder(value).Uri.Scheme, StringComparison.InvariantCultureIgnoreCase))), Strings.NeededUriAddress);

                // The field is assigned only in the last delegate, which also raises
                // PropertyChanged. The first delegate checks IsReadOnly.
                UndoRedoHelper.SetUndoProperty("ListenAddress",
                    FormatProperty(Strings.BaseName_ClientVia, Strings.Prop_ListenAddress),
                    UndoPolicy,
                    this,
                    m_ListenAddress,
                    value,
                    delegate { Constraints.CheckNotIsReadOnly(IsReadOnly); },
                    delegate(String newValue) { m_ListenAddress = newValue; NotifyPropertyChanged("ListenAddress"); }
                    );
            }
        }
        #endregion

        #region ICloneable Members

        /// <see cref="ICloneable.Clone"/>
        public override Object Clone()
        {
            // The cast requires base.Clone to return an instance of this type.
            var item = (ClientViaElement) base.Clone();

            item.m_ListenAddress = m_ListenAddress;

            // A clone is always marked dirty, whatever the source's state.
            item.m_IsDirty = true;
            return item;
        }
        #endregion

        #region Object Overridden Members

        /// <see cref="Object.Equals(Object)"/>
        public override Boolean Equals(Object obj)
        {
            // Base state must match before the address is compared. The comparison is ordinal and
            // case-sensitive.
            if (!base.Equals(obj)) return false;
            var item = obj as ClientViaElement;

            if (obj == null || item == null) return false;
            return m_ListenAddress == item.m_ListenAddress;
        }

        /// <see cref="Object.GetHashCode"/>
        public override int GetHashCode()
        {
            return base.GetHashCode() ^ m_ListenAddress.GetHashCode();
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
            get { return typeof(ClientViaBehavior); }
        }
        #endregion

        #region IBehaviorElement Members

        /// <see cref="IEndpointClientBehaviorElement.UnWrap(System.ServiceModel.Description.ServiceEndpoint)"/>
        public IEndpointBehavior UnWrap(ServiceEndpoint se)
        {
            // Builds the Uri through UriBuilder, the same way the setter does for its scheme
            // check.
            return new ClientViaBehavior(new UriBuilder(m_ListenAddress).Uri);
        }
        #endregion
    }
}

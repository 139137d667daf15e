/*
 * Holds one endpoint message address as a string and keeps it in step across binary serialization,
 * a versioned custom stream format and undoable edits made in a property grid. The setter accepts
 * only a URI whose scheme is one of the binding factory's supported schemes. It then records the
 * change through the undo helper and raises a property change. FromSystem and ToSystem copy the
 * address into and out of a UriBuilder. In the custom stream, the base data comes first, then a
 * version number, then the address; Serialize and DeserializeImpl must keep that order.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Ralvatix.Clients.WebServiceClient;
using Ralvatix.ObjectModel.WebServiceBase.Factory;
using Ralvatix.ObjectModel.WebServiceBase.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Base;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.TypeConverters;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.WebServiceBase.Endpoints
{
    [Serializable]
    [TypeConverter(typeof(ExpandablePropertiesConverter))]
    public sealed class EndpointAddressWrapper : WebNamelessItemBase, IWebSvcEndpointAddressDescriptor, ISystemTypeConverter<UriBuilder>
    {
        /// <summary>
        /// Format number written after the base data in the custom stream; DeserializeImpl passes
        /// the value it reads, together with this one, to Constraints.CheckVersion.
        /// </summary>
        private const int Version = 1;
        internal EndpointAddressWrapper()
            : this((INamelessModelItem)null)
        {
        }

        /// <summary>
        /// Создать объект для хранения адреса сообщений обмена данными с сервером.
        /// </summary>
        /// <param name="owner">Хранитель данного экземпляра класса.</param>
        internal EndpointAddressWrapper(INamelessModelItem owner)
            : base(owner)
        {            
        }

        public EndpointAddressWrapper(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Data written without this key still loads, because the address falls back to the
            // same default as the field initializer.
            m_MessageAddress = SerializationUtilities.GetValueOrDefault(info, "MessageAddress_Value", "http://localhost/rootservice/service");
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("MessageAddress_Value", m_MessageAddress);
        }

        public EndpointAddressWrapper(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            // The base constructor has already read the base part of the stream, so only this
            // class's version and address are left to read.
            DeserializeImpl(deserializer);
        }

        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);
            serializer.Write(Version);
            serializer.Write(m_MessageAddress);
        }

        public override void Deserialize(ICustomDeserializer deserializer)
        {
            base.Deserialize(deserializer);
            DeserializeImpl(deserializer);
        }

        /// <summary>
        /// Shared by the custom constructor and Deserialize; it reads the version and then the
        /// address, in the order Serialize writes them.
        /// </summary>
        private void DeserializeImpl(ICustomDeserializer deserializer)
        {
            int ver = deserializer.ReadInt32();
            Constraints.CheckVersion(ver, Version);
            m_MessageAddress = deserializer.ReadString();
        }

        private string m_MessageAddress = "http://localhost/rootservice/service";

        [LCategory("General")]
        [LDisplayName("Prop_Address_Message")]
        [LDescription("Desc_Address_Message")]
        [SortIndex(1)]
        [DefaultValue("http://localhost/rootservice/service")]
        [TypeConverter(typeof(UriStringConverter))]
        public string MessageAddress
        {
            get { return m_MessageAddress; }
            set
            {
                // An unchanged value returns here, so no undo step and no change notification are
                // recorded.
                if (value == m_MessageAddress)
                    return;

                Constraints.CheckNotNullOrEmpty(value, "MessageAddress");

                Constraints.CheckCustom(
                    "MessageAddress",
                    WebSvcUtilities.ValidateUriString(value) &&
                    !String.IsNullOrEmpty(
                        BaseBindingFactory.GetSupportedSchemes().FirstOrDefault(
                            i => i.Equals(new UriBuilder(value).Uri.Scheme, StringComparison.InvariantCultureIgnoreCase))),
                    Strings.NeededUriAddress);

                // The read-only check sits in the first callback, and the field is assigned and
                // the change is raised only in the second, so both run inside the helper rather
                // than in this setter.
                UndoRedoHelper.SetUndoProperty(
                    "MessageAddress",
                    FormatProperty(Strings.BaseName_EndpointAddress, Strings.Prop_Address_Message),
                    UndoPolicy,
                    this,
                    m_MessageAddress,
                    value,
                    () =>
                    {
                        Constraints.CheckNotIsReadOnly(IsReadOnly);
                    },
                    (newValue) =>
                    {
                        m_MessageAddress = newValue;
                        NotifyPropertyChanged("MessageAddress");
                    });
            }
        }

        public override object Clone()
        {
            EndpointAddressWrapper clone = (EndpointAddressWrapper)base.Clone();
            clone.m_MessageAddress = this.m_MessageAddress;
            // The copy is flagged as changed even though its address equals the source's.
            clone.m_IsDirty = true;
            return clone;
        }

        public bool FromSystem(UriBuilder source)
        {
            // Writes the field directly, so a value set this way bypasses the setter's scheme
            // check, undo recording and change notification.
            m_MessageAddress = source.Uri.AbsoluteUri;

            return true;
        }

        public bool ToSystem(UriBuilder source)
        {
            var address = new UriBuilder(m_MessageAddress);
            source.Scheme   = address.Scheme;
            source.Host     = address.Host;
            source.Port     = address.Port;
            source.Path     = address.Path;
            // UriBuilder returns Query and Fragment with their leading '?' or '#', so that
            // character is cut before assigning: "?a=1" becomes "a=1", and an empty string stays
            // empty.
            source.Query    = address.Query.Length > 0 ? address.Query.Substring(1) : address.Query;
            source.Fragment = address.Fragment.Length > 0 ? address.Fragment.Substring(1) : address.Fragment;
            source.UserName = address.UserName;
            source.Password = address.Password;
            return true;
        }
    }
}

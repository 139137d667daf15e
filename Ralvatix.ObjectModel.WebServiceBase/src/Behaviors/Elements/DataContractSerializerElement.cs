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
    /// Represents a WCF configuration client DataContractSerializer operation behavior element for a behavior that can be added to the service model behavior collection of behaviors.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling",
        Justification = "This is a class which is associated with a specific type. The code for the type is concentrated in one place.")]
    [Serializable]
    [TypeConverter(typeof(Tools.PropertyGridCustomize.ExpandablePropertiesConverter))]
    [Guid("3BD9AD90-C7A4-4762-B903-401040E3BCD8")]
    public sealed class DataContractSerializerElement : BehaviorElementDescriptor, IOperationClientBehaviorElement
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
        public DataContractSerializerElement() : this((INamelessModelItem) null) { }
        /// <summary>
        /// Must stay equal to DefaultValue(Int32.MaxValue) on the property; otherwise the grid
        /// shows the default as changed.
        /// </summary>
        private Int32 m_MaxItemsInObjectGraph = Int32.MaxValue;

        /// <summary>
        /// Initializes a new instance of the DataContractSerializerElement class.
        /// </summary>
        /// <param name="owner"></param>
        public DataContractSerializerElement(INamelessModelItem owner)
            : base(owner, Strings.BehaviorElementDataContractSerializer)
        { }

        /// <summary>
        /// Initializes a new instance of the DataContractSerializerElement class.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Can't help it. It's CLR standard.")]
        public DataContractSerializerElement(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // GetInt32 throws when the key is absent, so a stream without it fails to load. The
            // key must match the one in GetObjectData.
            m_MaxItemsInObjectGraph = info.GetInt32(@"MaxItemsInObjectGraph_Value");
        }

        #region ISerializable Members

        /// <see cref="ISerializable.GetObjectData"/>
        /// <exception cref="System.ArgumentNullException"><paramref name="info"/> is null.</exception>
        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Base data is written first, then this class's key.
            base.GetObjectData(info, context);

            info.AddValue(@"MaxItemsInObjectGraph_Value", m_MaxItemsInObjectGraph);
        }
        #endregion

        #region ICustomSerializable Members

        /// <summary>
        /// Initializes a new instance of the DataContractSerializerElement class.
        /// </summary>
        /// <param name="deserializer"></param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Can't help it. It's CLR standard.")]
        public DataContractSerializerElement(ICustomDeserializer deserializer)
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

            // Version must precede the limit. DeserializeImpl reads the fields in this order.
            serializer.Write(Version);
            serializer.Write(m_MaxItemsInObjectGraph);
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
            // Runs before the limit is read, so a stream from another layout throws instead of
            // being misread.
            Constraints.CheckVersion(deserializer.ReadInt32(), Version);
            m_MaxItemsInObjectGraph = deserializer.ReadInt32();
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

        #region IDataContractSerializerElement Members

        /// <summary>
        /// Gets or sets the maximum number of items in an object graph to serialize or deserialize.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">The operation is not valid because the instance or a parent is used by another object and therefore cannot be modified. This exception is also thrown if the current instance is used by another object and the parent is null.</exception>
        [LCategory(@"General")]
        [LDisplayName(@"Prop_MaxItemsInObjectGraph")]
        [LDescription(@"Desc_MaxItemsInObjectGraph")]
        [Tools.PropertyGridCustomize.SortIndex(1)]
        [DefaultValue(Int32.MaxValue)]
        public Int32 MaxItemsInObjectGraph
        {
            get { return m_MaxItemsInObjectGraph; }

            set
            {
                // An unchanged value returns here, with no undo entry and no PropertyChanged. No
                // range check is applied, so zero and negative values reach UnWrap unchanged.
                if (value == m_MaxItemsInObjectGraph) return;

                // The field is assigned only in the last delegate, which also raises
                // PropertyChanged. Assigning it elsewhere would bypass undo. The first delegate
                // checks IsReadOnly.
                UndoRedoHelper.SetUndoProperty("MaxItemsInObjectGraph",
                    FormatProperty(Strings.BaseName_DataContractSer, Strings.Prop_MaxItemsInObjectGraph),
                    UndoPolicy,
                    this,
                    m_MaxItemsInObjectGraph,
                    value,
                    delegate { Constraints.CheckNotIsReadOnly(IsReadOnly); },
                    delegate(Int32 newValue) { m_MaxItemsInObjectGraph = newValue; NotifyPropertyChanged("MaxItemsInObjectGraph"); }
                    );
            }
        }
        #endregion

        #region ICloneable Members

        /// <see cref="ICloneable.Clone"/>
        public override Object Clone()
        {
            // The cast requires base.Clone to return an instance of this type.
            var item = (DataContractSerializerElement) base.Clone();

            item.m_MaxItemsInObjectGraph = m_MaxItemsInObjectGraph;

            // A clone is always marked dirty, whatever the source's state.
            item.m_IsDirty = true;
            return item;
        }
        #endregion

        #region Object Overridden Members

        /// <see cref="Object.Equals(Object)"/>
        public override Boolean Equals(Object obj)
        {
            if (!base.Equals(obj)) return false;
            var item = obj as DataContractSerializerElement;

            if (obj == null || item == null) return false;
            return m_MaxItemsInObjectGraph == item.m_MaxItemsInObjectGraph;
        }

        /// <see cref="Object.GetHashCode"/>
        public override int GetHashCode()
        {
            // Int32.GetHashCode returns the value itself. For the default Int32.MaxValue, this
            // XORs 2147483647 into the base hash.
            return base.GetHashCode() ^ m_MaxItemsInObjectGraph.GetHashCode();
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
            get { return typeof(DataContractSerializerOperationBehavior); }
        }
        #endregion

        #region IBehaviorElement Members

        /// <see cref="IOperationClientBehaviorElement.UnWrap(System.ServiceModel.Description.OperationDescription)"/>
        public IOperationBehavior UnWrap(OperationDescription od)
        {
            // The behavior is built for the given operation. The stored limit is then assigned to
            // it.
            return new DataContractSerializerOperationBehavior(od)
            {
                MaxItemsInObjectGraph = m_MaxItemsInObjectGraph
            };
        }
        #endregion
    }
}

/*
 * Describes one service endpoint: its Guid id, an owned address object, and references to a
 * contract and a binding by string and to a behavior by Guid. The public constructor,
 * OnDeserialization and Clone all call DoAfterCreate. That method makes the address owned by this
 * endpoint and forwards the address's changes as an "EndpointAddress" change; Dispose removes the
 * subscription. Contract, Binding and Behavior resolve the stored references against the owning
 * ServiceDescriptor. When a binding or behavior reference finds nothing, they fall back to a
 * default built by a factory. Setters route through the undo helper, and UnWrap turns the stored
 * address into a WCF EndpointAddress.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.ServiceModel;
using Ralvatix.ObjectModel.WebServiceBase.Bindings;
using Ralvatix.ObjectModel.WebServiceBase.Converters;
using Ralvatix.ObjectModel.WebServiceBase.Factory;
using Ralvatix.ObjectModel.WebServiceBase.Resources;
using Ralvatix.ObjectModel.WebServiceBase.Services;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.Tools;
using Ralvatix.Tools.Base;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.WebServiceBase.Endpoints
{
    [Serializable]
    [TypeConverter(typeof(ExpandablePropertiesConverter))]
    public class EndpointDescriptor : WebItemBase, IWebSvcEndpointDescriptor, ICompositeObjectProvider, ISystemTypeConverter<EndpointAddress>, IDisposable
    {
        private const int Version = 1;

        /// <summary>
        /// New endpoints and clones get a fresh Guid; both serialization paths restore the stored
        /// one.
        /// </summary>
        protected Guid m_Id;
        /// <summary>
        /// Owned by this endpoint; it is created in the constructors and deep-copied in Clone.
        /// </summary>
        private EndpointAddressWrapper m_EndpointAddress;
        private string m_ContractId;
        private string m_BindingId;
        private Guid m_BehaviorId;

        /// <summary>
        /// Создать объект точки подключения.
        /// </summary>
        /// <param name="owner">Владелец создаваемого объекта.</param>
        public EndpointDescriptor(IModelItemOwner owner)
            : this(owner, null)
        {
        }

        /// <summary>
        /// Создать объект точки подключения.
        /// </summary>
        /// <param name="owner">Владелец создаваемого объекта.</param>
        /// <param name="name">Имя точки соединения.</param>
        public EndpointDescriptor(IModelItemOwner owner, string name)
        {
            Constraints.CheckNotNull(owner, "owner");

            // With no name given, the owner generates a child name from the endpoint base name;
            // the owner must implement IChildNameProvider, or the cast throws.
            string itemName = String.IsNullOrEmpty(name)
                                ? ((IChildNameProvider) owner).CreateChildItemName<IWebSvcEndpointDescriptor>(
                                    Strings.BaseName_Endpoint)
                                : name;
            Constraints.CheckOPCPathPart(itemName, "Name");

            m_Id = Guid.NewGuid();

            m_Name = itemName;

            m_Owner = owner;

            // When the owner is a service, the contract defaults to the NativeName of its first
            // contract, which needs at least one contract. Any other owner leaves the contract
            // empty.
            var svc = owner as IWebSvcService;
            m_ContractId = svc != null ? svc.Contracts[0].NativeName : string.Empty;
            // Empty binding and behavior references make the Binding and Behavior properties fall
            // back to factory defaults.
            m_BindingId = string.Empty;
            m_BehaviorId = Guid.Empty;
            
            m_EndpointAddress = new EndpointAddressWrapper(this);

            DoAfterCreate();
        }

        /// <summary>
        /// Sets the address's Owner to this endpoint and subscribes to its changes, so that a
        /// cloned or deserialized address is tied to this instance. Dispose undoes the
        /// subscription.
        /// </summary>
        private void DoAfterCreate()
        {
            m_EndpointAddress.Owner = this;
            m_EndpointAddress.PropertyChanged += Params_PropertyChanged;
        }

        #region IDisposable Members

        /// <summary>
        /// Выполнить подготовку данного экземпляра класса к уничтожению.
        /// </summary>
        public virtual void Dispose()
        {
            //
            // Отключение от внутренних объектов
            //
            m_EndpointAddress.PropertyChanged -= Params_PropertyChanged;
        }

        #endregion

        /// <summary>
        /// Reads the keys that GetObjectData writes; SerializationInfo.GetString throws when a key
        /// is absent. The address link is made later, in OnDeserialization.
        /// </summary>
        public EndpointDescriptor(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // id
            m_Id = SerializationUtilities.GetValue<Guid>(info, "Id_Value");

            m_EndpointAddress = SerializationUtilities.GetValue<EndpointAddressWrapper>(info, "EndpointAddress_Value");
            m_ContractId = info.GetString("ContractId_Value");
            m_BindingId = info.GetString("BindingId_Value");
            m_BehaviorId = SerializationUtilities.GetValue<Guid>(info, "BehaviorId_Value");
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue("Id_Value", m_Id);

            SerializationUtilities.AddValue(info, "EndpointAddress_Value", m_EndpointAddress);
            info.AddValue("ContractId_Value", m_ContractId);
            info.AddValue("BindingId_Value", m_BindingId);
            info.AddValue("BehaviorId_Value", m_BehaviorId);
        }

        #region Implementation of ICustomSerializable

        /// <summary>
        /// Custom-format constructor; it makes the address object, which DeserializeImpl fills in
        /// place.
        /// </summary>
        protected EndpointDescriptor(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            // The address is read in place, so it is made first.
            m_EndpointAddress = new EndpointAddressWrapper(this);
            DeserializeImpl(deserializer);
        }

        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);
            serializer.Write(Version);

            // Written after the version: id, address, contract id, binding id, behavior id.
            // DeserializeImpl reads them back in exactly this order.
            CustomSerializerHelper.WriteGuid(serializer, m_Id);
            CustomSerializerHelper.WriteObject(serializer, m_EndpointAddress);
            serializer.Write(m_ContractId);
            serializer.Write(m_BindingId);
            CustomSerializerHelper.WriteGuid(serializer, m_BehaviorId);
        }

        public override void Deserialize(ICustomDeserializer deserializer)
        {
            base.Deserialize(deserializer);
            DeserializeImpl(deserializer);
        }

        private void DeserializeImpl(ICustomDeserializer deserializer)
        {
            int ver = deserializer.ReadInt32();
            Constraints.CheckVersion(ver, Version);

            m_Id = CustomSerializerHelper.ReadGuid(deserializer);

            // Fills the existing address object instead of creating one, which is why the custom
            // constructor builds m_EndpointAddress before calling this method.
            CustomSerializerHelper.ReadObject(deserializer, m_EndpointAddress);
            m_ContractId = deserializer.ReadString();
            m_BindingId = deserializer.ReadString();
            m_BehaviorId = CustomSerializerHelper.ReadGuid(deserializer);
        }

        /// <summary>
        /// Entry point for the custom format. The protected constructor does not link the address,
        /// so OnDeserialization is called here to run DoAfterCreate.
        /// </summary>
        public static object Create(ICustomDeserializer deserializer)
        {
            EndpointDescriptor item = new EndpointDescriptor(deserializer);
            item.OnDeserialization(null);
            return item;
        }

        #endregion

        public override void OnDeserialization(object sender)
        {
            base.OnDeserialization(sender);

            DoAfterCreate();
        }

        #region Implementation of ICompositeObjectProvider

        public virtual IDictionary<string, object> GetNestedObjects()
        {
            var properties = new Dictionary<string, object>();

            // The single entry, keyed by a resource string, wraps this endpoint so that a property
            // sheet can show its main properties.
            properties[Strings.MainProperties] = new CustomTypeDescriptorWrapper(this);

            return properties;
        }

        #endregion

        /// <summary>
        /// Сделать копию данного объекта.
        /// </summary>
        /// <returns>Созданная копия.</returns>
        public override object Clone()
        {
            EndpointDescriptor clone = (EndpointDescriptor)base.Clone();

            // The clone gets a new id, so it is a separate endpoint. Its address is a separate
            // copy, so editing one address leaves the other unchanged.
            clone.m_Id                  = Guid.NewGuid();
            clone.m_ContractId          = this.m_ContractId;
            clone.m_BindingId           = this.m_BindingId;
            clone.m_BehaviorId          = this.m_BehaviorId;
            clone.m_EndpointAddress     = (EndpointAddressWrapper)this.m_EndpointAddress.Clone();

            // Subscribes the clone to its own address, not the original's.
            clone.DoAfterCreate();

            clone.m_IsDirty = true;

            return clone;
        }

        public void Params_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The test compares runtime types, not references, so any EndpointAddressWrapper that
            // raises through this handler is reported as an address change.
            if (sender.GetType() == m_EndpointAddress.GetType())
            {
                NotifyPropertyChanged("EndpointAddress");
            }
        }

        /// <summary>
        /// Обратиться к объекту точки подключения.
        /// </summary>
        [Browsable(false)]
        public virtual Guid Id
        {
            get { return m_Id; }
        }

        /// <summary>
        /// Имя точки подключения.
        /// </summary>
        [LCategory("General")]
        [LDisplayName("Prop_Name")]
        [LDescription("Desc_Name")]
        [SortIndex(0)]
        public override string Name
        {
            get { return m_Name; }
            set
            {
                // An unchanged name returns before validation and undo recording.
                if (value == m_Name)
                    return;

                string _newName = value;

                Constraints.CheckNotNullOrEmpty(value, "Name");
                Constraints.CheckOPCPathPart(_newName, "Name");

                // Unlike the other setters, the read-only check runs before the undo helper is
                // called.
                Constraints.CheckNotIsReadOnly(IsReadOnly);
                UndoRedoHelper.SetUndoProperty(
                    "Name",
                    FormatProperty(Strings.BaseName_Endpoint, Strings.Prop_Name),
                    UndoPolicy,
                    this,
                    m_Name,
                    _newName,
                    () =>
                    {
                        // Uniqueness is checked against the owner's existing endpoint names when
                        // the helper runs this callback, and a clash throws a plain Exception
                        // carrying the NameExists message.
                        if (((IChildNameProvider) Owner).ContainsChildItemName<IWebSvcEndpointDescriptor>(_newName))
                            throw new Exception(Strings.NameExists);
                    },
                    (newValue) =>
                    {
                        m_Name = newValue;
                        NotifyPropertyChanged("Name");
                    });
            }
        }

        [LCategory("General")]
        [LDisplayName("EndpointAddress")]
        [LDescription("Desc_EndpointAddress")]
        [SortIndex(0)]
        [Browsable(true)]
        public EndpointAddressWrapper EndpointAddress
        {
            get { return m_EndpointAddress; }
        }

        #region IServiceEndpointDescriptor Members

        /// <summary>
        /// Идентификатор контракта, используемого для данной конечной точки.
        /// </summary>
        [LCategory("General")]
        [LDisplayName("Prop_ContractId")]
        [LDescription("Desc_ContractId")]
        [SortIndex(1)]
        [TypeConverter(typeof(ContractReferenceTypeConverter))]
        public string ContractId
        {
            get { return m_ContractId; }
            set
            {
                if (value == m_ContractId)
                    return;

                // An empty contract id is rejected, so this setter cannot clear the reference once
                // it is set; only the constructor leaves it empty.
                Constraints.CheckNotNullOrEmpty(value, "ContractId");

                UndoRedoHelper.SetUndoProperty(
                    "ContractId",
                    FormatProperty(Strings.BaseName_Endpoint, Strings.Prop_ContractId),
                    UndoPolicy,
                    this,
                    m_ContractId,
                    value,
                    () =>
                    {
                        Constraints.CheckNotIsReadOnly(IsReadOnly);
                    },
                    (newValue) =>
                    {
                        m_ContractId = newValue;
                        NotifyPropertyChanged("ContractId");
                    });
            }
        }

        /// <summary>
        /// Идентификатор привязки к контракту.
        /// </summary>
        [LCategory("General")]
        [LDisplayName("Prop_BindingId")]
        [LDescription("Desc_BindingId")]
        [SortIndex(2)]
        [TypeConverter(typeof(BindingReferenceTypeConverter))]
        public string BindingId
        {
            get { return m_BindingId; }
            set
            {
                if (value == m_BindingId)
                    return;

                // As with ContractId, an empty binding id is rejected, so the fallback to a
                // default binding happens only while the id is still empty.
                Constraints.CheckNotNullOrEmpty(value, "BindingId");

                UndoRedoHelper.SetUndoProperty(
                    "BindingId",
                    FormatProperty(Strings.BaseName_Endpoint, Strings.Prop_BindingId),
                    UndoPolicy,
                    this,
                    m_BindingId,
                    value,
                    () =>
                    {
                        Constraints.CheckNotIsReadOnly(IsReadOnly);
                    },
                    (newValue) =>
                    {
                        m_BindingId = newValue;
                        NotifyPropertyChanged("BindingId");
                    });
            }
        }

        /// <summary>
        /// Конфигурация поведения конечной точки.
        /// </summary>
        [LCategory("General")]
        [LDisplayName("Prop_BehaviorId")]
        [LDescription("Desc_BehaviorId")]
        [SortIndex(2)]
        [TypeConverter(typeof(BehaviorReferenceTypeConverter))]
        public Guid BehaviorId
        {
            get { return m_BehaviorId; }
            set
            {
                if (value == m_BehaviorId)
                    return;

                // The value goes through CheckNotNullOrEmptyGuid before any undo step is recorded.
                Constraints.CheckNotNullOrEmptyGuid(value, "BehaviorId");

                UndoRedoHelper.SetUndoProperty(
                    "BehaviorId",
                    FormatProperty(Strings.BaseName_Endpoint, Strings.Prop_BehaviorId),
                    UndoPolicy,
                    this,
                    m_BehaviorId,
                    value,
                    () =>
                    {
                        Constraints.CheckNotIsReadOnly(IsReadOnly);
                    },
                    (newValue) =>
                    {
                        m_BehaviorId = newValue;
                        NotifyPropertyChanged("BehaviorId");
                    });
            }
        }

        /// <summary>
        /// Адрес точки подключения.
        /// </summary>
        [Browsable(false)]
        public IWebSvcEndpointAddress Address
        {
            get { return m_EndpointAddress; }
        }

        /// <summary>
        /// Контракт точки подключения.
        /// </summary>
        [Browsable(false)]
        public IWebSvcContract Contract
        {
            get
            {
                // Resolves only when the owner is a ServiceDescriptor and a contract id is set;
                // otherwise it returns null.
                var service = Owner as ServiceDescriptor;
                if (service == null)
                    return null;

                if (string.IsNullOrEmpty(m_ContractId))
                    return null;

                return service.Contracts[m_ContractId];
            }
        }

        /// <summary>
        /// Привязка точки подключения.
        /// </summary>
        [Browsable(false)]
        public IWebSvcBinding Binding
        {
            get
            {
                var svc = Owner as ServiceDescriptor;
                if (svc == null)
                    return null;

                // The string id is looked up in the service's bindings only when it is not empty.
                IWebSvcBinding binding = null;
                if(!String.IsNullOrEmpty(m_BindingId))
                    binding = svc.Bindings[m_BindingId];

                // When the id is empty or matches nothing, a factory chosen by the service's
                // runtime type builds a default from a full clone of the service, under a stub
                // owner, and the current message address. A new default is built on every read,
                // and the result is null when no factory exists.
                if (binding == null)
                {
                    var factory = BaseBindingFactory.GetFactory(svc.GetType());
                    if (factory != null)
                        binding = factory.CreateDefaultBindingDescriptor(svc.FullClone(new ModelItemOwnerEditableStub(svc.Owner)), m_EndpointAddress.MessageAddress);
                }

                return binding;
            }
        }

        /// <summary>
        /// Поведение точки подключения.
        /// </summary>
        [Browsable(false)]
        public IWebSvcBehavior Behavior
        {
            get
            {
                var svc = Owner as ServiceDescriptor;
                if (svc == null)
                    return null;

                IWebSvcBehavior behavior = null;
                // Guid.Empty skips the lookup and goes straight to the factory default.
                if (m_BehaviorId != Guid.Empty)
                    behavior = svc.Behaviors[m_BehaviorId];

                // As in Binding, a miss builds a fresh default from a full clone of the service on
                // every read; the result is null when no factory is found.
                if (behavior == null)
                {
                    var factory = BaseBehaviorFactory.GetFactory(svc.GetType());
                    if (factory != null)
                        behavior = factory.CreateDefaultBehaviorDescriptor(svc.FullClone(new ModelItemOwnerEditableStub(svc.Owner)));
                }

                return behavior;
            }
        }

        #endregion

        #region Overrides of WebItemBase

        /// <summary>
        /// Признак-состояния 'Данные изменены'.
        /// </summary>
        [Browsable(false)]
        public override bool IsDirty
        {
            // True when either this endpoint or its address is dirty.
            get { return base.IsDirty || m_EndpointAddress.IsDirty; }
            set
            {
                // Setting false clears both flags; setting true marks only this endpoint.
                base.IsDirty = value;

                if (!value)
                    m_EndpointAddress.IsDirty = false;
            }
        }

        /// <summary>
        /// Полное имя элемента в пространстве имен.
        /// </summary>
        [Browsable(false)]
        public override string FullName
        {
            // An owner FullName of "A.B" and the Name "Main" give "A.B.", then the endpoint base
            // name, then "[Main]".
            get { return String.Format("{0}{1}{2}[{3}]", Owner.FullName, '.', Strings.BaseName_Endpoint, Name); }
        }

        #endregion

        #region IEndpointClientDescriptor Members

        public virtual EndpointAddress UnWrap()
        {
            // The builder receives the address's scheme, host, port, path, query, fragment and
            // credentials.
            UriBuilder ub = new UriBuilder();
            m_EndpointAddress.ToSystem(ub);

            EndpointAddress address = new EndpointAddress(ub.Uri);
            // Called only to check that the address is not null; it does not modify the result.
            ToSystem(address);
            return address;
        }

        [Browsable(false)]
        public virtual System.Type NativeType { get { return typeof(EndpointAddress); } }

        public virtual bool FromSystem(EndpointAddress source)
        {
            // объект не поддерживает тип

            if (source == null || !typeof(EndpointAddress).IsAssignableFrom(source.GetType()))
                return false;

            return true;
        }

        public virtual bool ToSystem(EndpointAddress source)
        {
            // для проверки только

            Constraints.CheckNotNull(source, "EndpointAddress");

            return true;
        }

        #endregion
    }
}

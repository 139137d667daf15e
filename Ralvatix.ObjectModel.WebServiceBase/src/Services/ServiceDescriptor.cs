/*
 * Describes one user-defined web service as an editable model item that owns four descriptor lists
 * (contracts, bindings, behaviors, endpoints) and a script module. Each list is exposed through a
 * collection wrapper that DoAfterCreate builds after construction, deserialization or cloning.
 * Only the raw lists, the id and the script module are persisted, either as keyed ISerializable
 * values or through a versioned, positional custom serializer. Child collections report changes
 * back through the On... callbacks, which raise notifications and repoint endpoints away from
 * removed bindings or behaviors. Dirty state is combined over service, collections and script, and
 * the script can be compiled, validated, started and stopped.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.WebServiceBase.Contracts;
using Ralvatix.ObjectModel.WebServiceBase.Bindings;
using Ralvatix.ObjectModel.WebServiceBase.Behaviors;
using Ralvatix.ObjectModel.WebServiceBase.Endpoints;
using Ralvatix.ObjectModel.WebServiceBase.Factory;
using Ralvatix.ObjectModel.WebServiceBase.Resources;
using Ralvatix.ObjectModel.WebServiceBase.Runtime;
using Ralvatix.ObjectModel.WebServiceBase.Scripting;
using Ralvatix.ObjectModel.WebServiceBase.Editors;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.Tools.Base;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.Arguments;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using ContractDescriptorCollection = Ralvatix.ObjectModel.WebServiceBase.Contracts.ContractDescriptorCollection;
using Ralvatix.Tools.Scripting.Helpers;
using Ralvatix.Tools.Logging;
using Ralvatix.Clients.WebServiceClient;

using AplicationResources = Ralvatix.ObjectModel.WebServiceBase.Resources;
using BehaviorDescriptor = Ralvatix.ObjectModel.WebServiceBase.Behaviors.BehaviorDescriptor;
using BehaviorDescriptorCollection = Ralvatix.ObjectModel.WebServiceBase.Behaviors.BehaviorDescriptorCollection;
using BindingDescriptor = Ralvatix.ObjectModel.WebServiceBase.Bindings.BindingDescriptor;
using BindingDescriptorCollection = Ralvatix.ObjectModel.WebServiceBase.Bindings.BindingDescriptorCollection;
using DefaultBehaviorDescriptor = Ralvatix.ObjectModel.WebServiceBase.Behaviors.DefaultBehaviorDescriptor;
using DefaultBindingDescriptor = Ralvatix.ObjectModel.WebServiceBase.Bindings.DefaultBindingDescriptor;
using EndpointDescriptor = Ralvatix.ObjectModel.WebServiceBase.Endpoints.EndpointDescriptor;
using EndpointDescriptorCollection = Ralvatix.ObjectModel.WebServiceBase.Endpoints.EndpointDescriptorCollection;
using ContractDescriptor = Ralvatix.ObjectModel.WebServiceBase.Contracts.ContractDescriptor;
using IWebSvcManager = Ralvatix.ObjectModel.WebServicesInterfaces.IWebSvcManager;
using IWebSvcScript = Ralvatix.Tools.Scripting.IWebSvcScript;
using System.Linq;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.Collections;
using Ralvatix.InterfaceProvider;

namespace Ralvatix.ObjectModel.WebServiceBase.Services
{
    /// <summary>
    /// Provide info about user defined service.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandablePropertiesConverter))]
    public class ServiceDescriptor : WebItemOwnerBase, IWebSvcServiceDescriptor
    {
        #region Fields & Const

        /// <summary>
        /// Identity of the service; a new Guid is assigned on construction and on every clone, and
        /// the deserialization paths restore it.
        /// </summary>
        protected         Guid                                   m_Id;
        /// <summary>
        /// The four IList fields are the persisted storage; the matching collection wrappers below
        /// hold references to them and are rebuilt whenever these lists are replaced.
        /// </summary>
        private           IList<IWebSvcContract>                 m_ContractsList;
        private           IList<IWebSvcBinding>                  m_BindingsList;
        private           IList<IWebSvcBehavior>                 m_BehaviorsList;
        private           IList<IWebSvcEndpoint>                 m_EndpointsList;
        /// <summary>
        /// Wrappers are not serialized, so they are null after deserialization until
        /// OnDeserialization calls DoAfterCreate.
        /// </summary>
        [NonSerialized]
        private           ContractDescriptorCollection           m_ContractsCollection;
        [NonSerialized]
        private           BindingDescriptorCollection            m_BindingsCollection;
        [NonSerialized]
        private           BehaviorDescriptorCollection           m_BehaviorsCollection;
        [NonSerialized]
        private           EndpointDescriptorCollection           m_EndpointsCollection;        
        /// <summary>
        /// Cache of the last IsScripEditorOpened query; CompileScript reads it right after the
        /// property has refreshed it.
        /// </summary>
        [NonSerialized]
        private          bool                                    m_IsScripEditorOpened;
        /// <summary>
        /// Compiled script bytes cached by CompileScript; not serialized and cleared on clone, so
        /// the first compile after either always rebuilds.
        /// </summary>
        [NonSerialized]
        private           Byte[]                                 m_ScriptBinaryAssembly;
        private           WebSvcScriptModule                     m_ScriptModule;    
        /// <summary>
        /// Event backing fields are marked NonSerialized so subscribers are not pulled into the
        /// serialized graph.
        /// </summary>
        [Browsable(false)]
        [field: NonSerialized]
        public event EventHandler OwnerRegistered;
        [Browsable(false)]
        [field: NonSerialized]
        public event EventHandler OwnerUnregistered;

        [Browsable(false)]
        [field: NonSerialized]
        public event PropertyChangedEventHandler FullNameChanged;

        /// <summary>
        /// Written first by Serialize and checked by DeserializeImpl; it applies only to the custom
        /// serializer path, not to GetObjectData.
        /// </summary>
        private const Int32 Version = 1;

        #endregion

        #region ctor + create

        /// <summary>
        /// Initialized instance of the <see cref= "ServiceDescriptor"/>.
        /// </summary>
        /// <param name="owner">The owner item of the service.</param>
        public ServiceDescriptor(IModelItemOwner owner)
            : this(owner, null)
        {
        }
        /// <summary>
        /// A null or empty name is replaced by one the owner generates from the localized service
        /// base name, and either way the name must pass the identifier and OPC path checks before
        /// any field is set, so a bad name throws without a half-built object.
        /// </summary>
        public ServiceDescriptor(IModelItemOwner owner, string name)
        {
            Constraints.CheckNotNull(owner, "owner");
            string serviceName = string.IsNullOrEmpty(name) ? owner.CreateChildItemName<IWebSvcServiceDescriptor>(AplicationResources.Strings.BaseName_Service) : name;
            Constraints.CheckNameForIdentifier(serviceName, "Name");
            Constraints.CheckOPCPathPart(serviceName, "Name");
            m_Id           = Guid.NewGuid();
            m_Name         = serviceName;
            m_Owner        = owner;
            // Left null on purpose so DoAfterCreate creates a fresh module marked dirty, which
            // forces the first CompileScript to build.
            m_ScriptModule = null;
            m_ContractsList= new List<IWebSvcContract>();
            m_BindingsList = new List<IWebSvcBinding>();
            m_BehaviorsList= new List<IWebSvcBehavior>();
            m_EndpointsList= new List<IWebSvcEndpoint>();
            // Must run last because the wrappers need the lists created just above.
            DoAfterCreate();
        }

        /// <summary>
        /// Builds the collection wrappers over the current lists and attaches the script module to
        /// this service. It runs after every construction path and after cloning, so it must run
        /// whenever the list fields are replaced.
        /// </summary>
        private void DoAfterCreate()
        {
            m_ContractsCollection = new ContractDescriptorCollection(this, m_ContractsList);
            // BindingFactory and BehaviorFactory are virtual; when reached from a constructor, an
            // override in a derived class runs before that class's constructor body.
            m_BindingsCollection  = new BindingDescriptorCollection(this, m_BindingsList, BindingFactory);
            m_BehaviorsCollection = new BehaviorDescriptorCollection(this, m_BehaviorsList, BehaviorFactory);
            m_EndpointsCollection = new EndpointDescriptorCollection(this, m_EndpointsList);

         
            // A module already present came from deserialization or cloning, so it is reattached
            // and treated as saved; CloneCore marks it dirty again afterwards.
            if(m_ScriptModule != null)
            {
                m_ScriptModule.Client          = this;
                m_ScriptModule.IsDirty         = false;
            }
            else
            {
                m_ScriptModule = new WebSvcScriptModule {Client = this, IsDirty = true};
            }            
        }

        #endregion

        #region Serialization methods
        /// <summary>
        /// SeserializeRalvatixObject ctor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public ServiceDescriptor(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The Id must be present; each list falls back to an empty list when its key is
            // absent, so the lists are never null.
            m_Id = SerializationUtilities.GetValue<Guid>(info, "Id_Value");
            m_ContractsList = SerializationUtilities.GetValueOrDefault(info, "ContractsList_Value", (IList<IWebSvcContract>)new List<IWebSvcContract>());
            m_BindingsList = SerializationUtilities.GetValueOrDefault(info, "BindingsList_Value", (IList<IWebSvcBinding>)new List<IWebSvcBinding>());
            m_BehaviorsList = SerializationUtilities.GetValueOrDefault(info, "BehaviorsList_Value", (IList<IWebSvcBehavior>)new List<IWebSvcBehavior>());
            m_EndpointsList = SerializationUtilities.GetValueOrDefault(info, "EndpointsList_Value", (IList<IWebSvcEndpoint>)new List<IWebSvcEndpoint>());
            
            // The script module is read only if its key exists; otherwise it stays null and
            // DoAfterCreate creates a new dirty module.
            if (SerializationUtilities.IsValueExists(info, "ScriptModule_Value"))
            {
                m_ScriptModule = (WebSvcScriptModule)info.GetValue("ScriptModule_Value", typeof(WebSvcScriptModule));
            }

        }

        /// <summary>
        /// SeserializeRalvatixObject method
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            
            info.AddValue("Id_Value", m_Id);
            // The lists are stored under their interface type; the keys must match those read by
            // the serialization constructor.
            info.AddValue("ContractsList_Value", m_ContractsList, typeof(IList<IWebSvcContract>));
            info.AddValue("BindingsList_Value", m_BindingsList, typeof(IList<IWebSvcBinding>));
            info.AddValue("BehaviorsList_Value", m_BehaviorsList, typeof(IList<IWebSvcBehavior>));
            info.AddValue("EndpointsList_Value", m_EndpointsList, typeof(IList<IWebSvcEndpoint>));
               
            info.AddValue("ScriptModule_Value", m_ScriptModule, typeof(WebSvcScriptModule));
        }

        /// <summary>
        /// Reads the same fields as Deserialize, but the wrappers are not built here; Create
        /// finishes the object by calling OnDeserialization.
        /// </summary>
        protected ServiceDescriptor(ICustomDeserializer deserializer) 
            : base(deserializer)
        {
            DeserializeImpl(deserializer);
        }

        /// <summary>
        /// Field order after the base data is fixed: version, id, contracts, bindings, behaviors,
        /// endpoints, script module. DeserializeImpl reads in exactly this order, so any change
        /// must be made in both methods.
        /// </summary>
        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);
            serializer.Write(Version);
            CustomSerializerHelper.WriteGuid(serializer, m_Id);
            // Each list is cast to its concrete descriptor type before writing, so every item must
            // be that concrete type or the cast throws InvalidCastException.
            CustomSerializerHelper.WriteCollection(serializer, m_ContractsList.Cast<ContractDescriptor>().ToList());
            CustomSerializerHelper.WriteCollection(serializer, m_BindingsList.Cast<BindingDescriptor>().ToList());
            CustomSerializerHelper.WriteCollection(serializer, m_BehaviorsList.Cast<BehaviorDescriptor>().ToList());
            CustomSerializerHelper.WriteCollection(serializer, m_EndpointsList.Cast<EndpointDescriptor>().ToList());
            // Read back by ReadObject<WebSvcScriptModule>, which expects the object with its type header.
            serializer.Write(m_ScriptModule);
        }

        /// <summary>
        /// Refills the lists and script module in place but does not rebuild the collection
        /// wrappers; that happens only through OnDeserialization.
        /// </summary>
        public override void Deserialize(ICustomDeserializer deserializer)
        {
            base.Deserialize(deserializer);
            DeserializeImpl(deserializer);
        }


        /// <summary>
        /// Fails through CheckVersion if the stored version differs from Version before reading
        /// anything else.
        /// </summary>
        private void DeserializeImpl(ICustomDeserializer deserializer)
        {
            Constraints.CheckVersion(deserializer.ReadInt32(), Version);

            m_Id = CustomSerializerHelper.ReadGuid(deserializer);
            
            // Items are read as concrete descriptors and then copied into new interface-typed
            // lists, replacing the previous list objects.
            var contracts = new List<ContractDescriptor>();    
            CustomSerializerHelper.ReadCollection(deserializer, contracts);
            m_ContractsList = new List<IWebSvcContract>(contracts.Cast<IWebSvcContract>());
    
            var bindings = new List<BindingDescriptor>();
            CustomSerializerHelper.ReadCollection(deserializer, bindings);
            m_BindingsList = new List<IWebSvcBinding>(bindings.Cast<IWebSvcBinding>());
            
            var behaviors = new List<BehaviorDescriptor>();
            CustomSerializerHelper.ReadCollection(deserializer, behaviors);
            m_BehaviorsList = new List<IWebSvcBehavior>(behaviors.Cast<IWebSvcBehavior>());
            
            var endpoints = new List<EndpointDescriptor>();
            CustomSerializerHelper.ReadCollection(deserializer, endpoints);
            m_EndpointsList = new List<IWebSvcEndpoint>(endpoints.Cast<IWebSvcEndpoint>());
            m_ScriptModule = deserializer.ReadObject<WebSvcScriptModule>();
        }

        /// <summary>
        /// Factory entry for the custom deserializer: constructs from the stream, then calls
        /// OnDeserialization so DoAfterCreate builds the wrappers and attaches the script module.
        /// </summary>
        public static object Create(ICustomDeserializer deserializer)
        {
            var module = new ServiceDescriptor(deserializer);
            module.OnDeserialization(null);

            return module;
        }

        /// <summary>
        /// Base handling runs first, then the wrappers and script module link are rebuilt from the
        /// restored fields.
        /// </summary>
        public override void OnDeserialization(Object sender)
        {
            base.OnDeserialization(sender);
            DoAfterCreate();
        }

        protected override void NotifyPropertyChanged(String propertyName)
        { 

            base.NotifyPropertyChanged(propertyName);
            
            // A rename marks the script module dirty so the next CompileScript rebuilds instead of
            // returning cached bytes.
            if (propertyName.Equals("Name", StringComparison.Ordinal))
            {
                ScriptModule.IsDirty = true;
            }
        }

        protected void NotifyFullNameChanged()
        {
            // The handler is copied to a local before the null check so an unsubscribe between
            // check and call cannot cause a null invocation.
            var handler = FullNameChanged;
            if (handler != null)
            {
                // The event arguments carry the new full name rather than a property name.
                handler(this, new PropertyChangedEventArgs(FullName));
            }
        }

        protected void NotifyOwnerRegistered()
        {
            var handler = OwnerRegistered;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        protected void NotifyOwnerUnregistered()
        {
            var handler = OwnerUnregistered;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The public On... methods let the owner pass its own changes down so this service can
        /// raise the matching events.
        /// </summary>
        public void OnFullNameChanged()
        {
            NotifyFullNameChanged();
        }

        public void OnIsReadOnlyChanged()
        {
            NotifyIsReadOnlyChanged();
        }

        public void OnOwnerRegistered()
        {
            NotifyOwnerRegistered();
        }

        public void OnOwnerUnregistered()
        {
            NotifyOwnerUnregistered();
        }

        /// <summary>
        /// Maps a changed child to the name of the collection property that holds it. The first
        /// matching interface wins, an item of none of the four types raises nothing, and a null
        /// item throws from GetType.
        /// </summary>
        public void OnChildItemPropertyChanged(object item, PropertyChangedEventArgs args)
        {
            if (typeof(IWebSvcContractDescriptor).IsAssignableFrom(item.GetType()))
            {
                NotifyPropertyChanged("ContractsCollection");
            }
            else if (typeof(IWebSvcBindingDescriptor).IsAssignableFrom(item.GetType()))
            {
                NotifyPropertyChanged("BindingsCollection");
            }
            else if(typeof(IWebSvcBehaviorDescriptor).IsAssignableFrom(item.GetType()))
            {
                NotifyPropertyChanged("BehaviorsCollection");
            }
            else if(typeof(IWebSvcEndpointDescriptor).IsAssignableFrom(item.GetType()))
            {
                NotifyPropertyChanged("EndpointsCollection");
            }
        }

        public void OnChildItemsCollectionChanging(object item, CollectionChangeAction action)
        {
            if (typeof(IWebSvcContractDescriptor).IsAssignableFrom(item.GetType()))
            {
                var contract = (ContractDescriptor)item;
            }
        }
        
        /// <summary>
        /// Raises the collection notification for the child's type. On removal of a binding or
        /// behavior, endpoints that referred to it are repointed to the default one.
        /// </summary>
        public void OnChildItemsCollectionChanged(object item, CollectionChangeAction action)
        {
            if (typeof(IWebSvcContractDescriptor).IsAssignableFrom(item.GetType()))
            {
                NotifyPropertyChanged("ContractsCollection");
            }
            else if (typeof(IWebSvcBindingDescriptor).IsAssignableFrom(item.GetType()))
            {
                NotifyPropertyChanged("BindingsCollection");
                if (action == CollectionChangeAction.Remove)
                {
                    //Reset bindingId for endpoint if removed binding used.
                    foreach (EndpointDescriptor endpoint in EndpointsCollection)
                    {
                        // Bindings are matched by NativeName ignoring case, so removing binding
                        // "Http1" also resets an endpoint whose BindingId is "HTTP1".
                        if (endpoint.BindingId.Equals(((IWebSvcBindingDescriptor)item).NativeName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            endpoint.BindingId = DefaultBindingDescriptor.DefaultName;
                        }
                    }
                }

            }
            else if(typeof(IWebSvcBehaviorDescriptor).IsAssignableFrom(item.GetType()))
            {
                NotifyPropertyChanged("BehaviorsCollection");
                if (action == CollectionChangeAction.Remove)
                {
                    //Reset behavior id for endpoints if removed behavior used.
                    foreach (EndpointDescriptor endpoint in EndpointsCollection)
                    {
                        // Behaviors are matched by Id, unlike bindings, which are matched by name.
                        if (endpoint.BehaviorId == ((IWebSvcBehaviorDescriptor)item).Id)
                        {
                            endpoint.BehaviorId = DefaultBehaviorDescriptor.DefaultId;
                        }
                    }
                }
            }
            else if(typeof(IWebSvcEndpointDescriptor).IsAssignableFrom(item.GetType()))
            {
                NotifyPropertyChanged("EndpointsCollection");
            }
        }

        /// <summary>
        /// Returns a single entry, keyed by the localized main-properties caption, that wraps this
        /// object for a property view.
        /// </summary>
        public virtual IDictionary<string, Object> GetNestedObjects()
        {
            var mainProperties = new CustomTypeDescriptorWrapper(this);
            return new Dictionary<string, Object>()
            {
                { 
                    AplicationResources.Strings.MainProperties,
                    mainProperties
                }
            };
        } 
           
        #endregion

        #region Bindable properties

        [Browsable(false)]
        public IWebSvcManager OwnerManager
        {
            get
            {
                // Null when the owner is not a service provider or provides no IWebSvcManager.
                var serviceProvider = Owner as IServiceProvider;
                return (serviceProvider == null) ? null : serviceProvider.GetService(typeof(IWebSvcManager)) as IWebSvcManager;
            }
        }

        [Browsable(false)]
        public bool IsDesignMode
        {
            get
            {
                // False when there is no manager or the manager is not bound to a project item.
                var item = OwnerManager as IProjectItemBoundObject;
                return (item != null) && item.IsDesignMode;
            }
        }
        
        [Browsable(false)]
        public override IModelItemOwner Owner
        {
            get { return base.Owner; }
            // Assigns only when the owner actually changes, so setting the same owner again leaves
            // the base setter untouched.
            protected internal set { if (Owner != value){ base.Owner = value; } }
        }

        [Browsable(false)]
        public override bool IsDirty
        {
            get
            {
                // True if the service itself, the script module or any of the four collections is
                // dirty; m_ScriptModule is dereferenced without a check, since DoAfterCreate
                // always leaves one in place.
                return base.IsDirty || m_ScriptModule.IsDirty
                   || ContractsCollection.IsDirty
                   || BindingsCollection.IsDirty
                   || BehaviorsCollection.IsDirty
                   || EndpointsCollection.IsDirty;
            }
            set
            {
                base.IsDirty = value;
                // Setting true flags only the service itself; only setting false clears the
                // collections and the script module too.
                if(!value)
                {
                    ContractsCollection.IsDirty = false;
                    BindingsCollection.IsDirty = false;
                    BehaviorsCollection.IsDirty = false;
                    EndpointsCollection.IsDirty = false;
                    m_ScriptModule.IsDirty = false;
                }
            }
        }

        [Browsable(false)]
        public virtual Guid Id
        {
            get { return m_Id; }
        }

        [LCategory("General")]
        [LDisplayName("Prop_Name")]
        [LDescription("Desc_Name")]
        [SortIndex(0)]
        public override string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                // An unchanged name returns early, so no validation, undo entry or notification
                // occurs.
                if (value == m_Name)
                {
                    return;
                }
                
                var _newName = value;
                
                // All checks run before the undo helper is called, so an invalid, empty or
                // read-only rename throws with m_Name unchanged.
                Constraints.CheckNotNullOrEmpty(value, "Name");
                Constraints.CheckNameForIdentifier(_newName, "Name");
                Constraints.CheckOPCPathPart(_newName, "Name");
                Constraints.CheckNotIsReadOnly(IsReadOnly);
    
                UndoRedoHelper.SetUndoProperty("Name",
                    FormatProperty(AplicationResources.Strings.BaseName_Service, AplicationResources.Strings.Prop_Name),
                        UndoPolicy, this, m_Name, _newName, 
                            () => 
                            { 
                                // This delegate throws if the owner already has a service with the
                                // requested name.
                                if (Owner.ContainsChildItemName<IWebSvcServiceDescriptor>(_newName))
                                {
                                    throw new Exception(AplicationResources.Strings.NameExists);
                                }
                            },
                            (newValue) =>
                            {
                                // This delegate applies a value, which may come from the helper
                                // rather than _newName, and raises both the Name and the FullName
                                // notifications.
                                m_Name = newValue;
                                NotifyPropertyChanged("Name");
                                NotifyFullNameChanged();
                            });
            }
        }

        [Browsable(false)]
        public override string FullName
        {
            get
            {
                // Built from the owner's full name, e.g. owner "Project" and name "Svc1" give
                // "Project.Svc1"; reading it without an owner throws.
                return Owner.FullName + "." + Name;
            }
        }

        [Browsable(false)]
        public override bool IsVisibleName
        {
            get { return true; }
        }


        private bool IsScripEditorOpened
        {
            get
            {
                // Every read asks the shell whether a window is open for this service and stores
                // the answer in m_IsScripEditorOpened.
                m_IsScripEditorOpened = Shell.Instance.GetWnd(this) != null;
                return m_IsScripEditorOpened;
            }
        }

        [Browsable(false)]
        public object OwnerObject
        {
            get { return this; }
        }

        [Browsable(false)]
        public object Context
        {
            get { return this; }
        }

        [Browsable(false)]
        public bool NoScriptInvoke
        {
            get { return false; }
        }

        [Browsable(false)]
        public IArgumentEngine ArgumentEngine
        {
            // Argument handling is delegated to the script module.
            get { return m_ScriptModule.ArgumentEngine; }
        }

        [Browsable(false)]
        public bool IsObjectBinderReadOnly
        {
            get { return true; }
        }

        [Browsable(false)]
        public bool IsRunScriptReadOnly
        {
            get { return false; }
        }

        [Browsable(false)]
        public bool IsArgumentPropertiesReadOnly
        {
            get { return true; }
        }

        [LCategory("General")]
        [LDisplayName("Prop_Contracts")]
        [LDescription("Desc_Contracts")]
        [SortIndex(1)]
        [Browsable(false)]
        public ContractDescriptorCollection ContractsCollection
        {
            get
            {
                return m_ContractsCollection;
            }
        }

        [Browsable(false)]
        public IWebSvcContractCollection Contracts
        {
            get
            {
                return m_ContractsCollection;
            }
        }

        [LCategory("General")]
        [LDisplayName("Prop_Bindings")]
        [LDescription("Desc_Bindings")]
        [SortIndex(2)]
        [Browsable(false)]
        public BindingDescriptorCollection BindingsCollection
        {
            get
            {
                return m_BindingsCollection;
            }
        }

        [Browsable(false)]
        public IWebSvcBindingCollection Bindings
        {
            get
            {
                return m_BindingsCollection;
            }
        }

        [LCategory("General")]
        [LDisplayName("Prop_Behaviors")]
        [LDescription("Desc_Behaviors")]
        [SortIndex(3)]
        [Browsable(false)]
        public BehaviorDescriptorCollection BehaviorsCollection
        {
            get
            {
                return m_BehaviorsCollection;
            }
        }

        [Browsable(false)]
        public IWebSvcBehaviorCollection Behaviors
        {
            get
            {
                return m_BehaviorsCollection;
            }
        }

        [LCategory("General")]
        [LDisplayName("Prop_Endpoints")]
        [LDescription("Desc_Endpoints")]
        [SortIndex(4)]
        [Browsable(false)]
        public EndpointDescriptorCollection EndpointsCollection
        {
            get
            {
                return m_EndpointsCollection;
            }
        }

        [Browsable(false)]
        public IWebSvcEndpointCollection Endpoints
        {
            get
            {
                return m_EndpointsCollection;
            }
        }

        [LCategory("General")]
        [LDisplayName("Prop_Script")]
        [LDescription("Desc_Script_WebService")]
        [SortIndex(5)]
        [TypeConverter(typeof(WebSvcScriptModuleConverter))]
        [Editor(typeof(WebSvcScriptModuleEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public ScriptModule ScriptModule
        {
            get
            {
                return m_ScriptModule;
            }
        }

        [Browsable(false)]
        protected virtual IBindingDescriptorFactory BindingFactory
        {
            get 
            { 
                // Factory keyed on ServiceDescriptor itself, so a derived type gets this factory
                // unless it overrides the property.
                return BaseBindingFactory.GetFactory(typeof(ServiceDescriptor));
            }
        }

        [Browsable(false)]
        protected virtual IBehaviorDescriptorFactory BehaviorFactory
        {
            get
            {
                return BaseBehaviorFactory.GetFactory(typeof(ServiceDescriptor));
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Returns the short name for PathType.Name, the dotted full name for PathType.Full, and an
        /// empty string for any other value.
        /// </summary>
        public string GetPath(PathType type)
        {
            switch (type)
            { 
                case Ralvatix.Tools.Scripting.PathType.Name:
                    return Name;
                case Ralvatix.Tools.Scripting.PathType.Full:
                    return FullName;
                default :
                    return String.Empty;
            }
        }
        /// <summary>
        /// Only for system event services.
        /// </summary>
        /// <param name="itemName"></param>
        /// <returns></returns>
        public object GetEventSourceInstance(String itemName)
        {
            return null;
        }

        /// <summary>
        /// Marks only the service itself dirty, since the IsDirty setter with true leaves
        /// collections and script untouched.
        /// </summary>
        public void OnArgumentsChanged()
        {
            IsDirty = true;
        }

        public bool IsLibraryStatus()
        {
            return false;
        }
        /// <summary>
        /// Delegates unique-name creation to the collection matching T. For any other type it
        /// returns a new Guid in "B" format, a braced, hyphenated string, so the name is unique but
        /// not readable.
        /// </summary>
        public override string CreateChildItemName<T>(string baseName)
        {
            if (typeof(IWebSvcContractDescriptor).IsAssignableFrom(typeof(T)))
            {
                return ContractsCollection.CreateName(baseName);
            }
            else if (typeof(IWebSvcBindingDescriptor).IsAssignableFrom(typeof(T)))
            {
                return BindingsCollection.CreateName(baseName);
            }
            else if (typeof(IWebSvcBehaviorDescriptor).IsAssignableFrom(typeof(T)))
            {
                return BehaviorsCollection.CreateName(baseName);
            }
            else if (typeof(IWebSvcEndpointDescriptor).IsAssignableFrom(typeof(T)))
            {
                return EndpointsCollection.CreateName(baseName);
            }
            return Guid.NewGuid().ToString("B");
        }

        /// <summary>
        /// Checks the collection matching T; for any other type it reports false, so such names
        /// never count as taken.
        /// </summary>
        public override bool ContainsChildItemName<T>(string name)
        {
             if (typeof(IWebSvcContractDescriptor).IsAssignableFrom(typeof(T)))
            {
                return ContractsCollection.ContainsName(name);
            }
            else if (typeof(IWebSvcBindingDescriptor).IsAssignableFrom(typeof(T)))
            {
                return BindingsCollection.ContainsName(name);
            }
            else if (typeof(IWebSvcBehaviorDescriptor).IsAssignableFrom(typeof(T)))
            {
                return BehaviorsCollection.ContainsName(name);
            }
            else if (typeof(IWebSvcEndpointDescriptor).IsAssignableFrom(typeof(T)))
            {
                return EndpointsCollection.ContainsName(name);
            }

            return false;
        }

        /// <summary>
        /// Get a service by interface type.
        /// </summary>
        public virtual object GetService(Type serviceType)
        {
            // A new configuration is built on each request; if building it throws, the exception
            // is swallowed and null is returned.
            if (serviceType == typeof(IWebSvcConfiguration))
            {
                try
                {
                    return new WebSvcConfiguration(this);
                }
                catch
                {
                    return null;
                }
            }

            // All other service types are forwarded to the owner manager, returning null when
            // there is none.
            var serviceProvider = OwnerManager as IServiceProvider;
            return (serviceProvider == null) ? null : serviceProvider.GetService(serviceType);
        }
        /// <summary>
        /// Required for Visitor implementation
        /// </summary>
        /// <param name="visitor"> visitor-class instance </param>
        public virtual void AcceptVisitor(Visitor visitor)
        {
            // When the visitor descends, the script module is passed as the only child; otherwise
            // the owner is passed.
            visitor.Visit(this, visitor.IsGoChild() ? new object[] { ScriptModule } : new object[] { Owner });
        }

        /// <summary>
        /// Turns a base clone into an independent service: new id, no event subscribers,
        /// deep-copied lists, a cloned script module and no compiled cache.
        /// </summary>
        private void CloneCore(ServiceDescriptor clonedObject)
        {

            clonedObject.m_Id = Guid.NewGuid();
            clonedObject.FullNameChanged = null;
            clonedObject.OwnerRegistered = null;
            clonedObject.OwnerUnregistered = null;
            clonedObject.m_ContractsList = ArrayUtilities.DeepClone(m_ContractsList);
            clonedObject.m_BindingsList = ArrayUtilities.DeepClone(m_BindingsList);
            clonedObject.m_BehaviorsList = ArrayUtilities.DeepClone(m_BehaviorsList);
            clonedObject.m_EndpointsList = ArrayUtilities.DeepClone(m_EndpointsList);
            clonedObject.m_ScriptModule = (WebSvcScriptModule)m_ScriptModule.Clone();
            clonedObject.m_ScriptBinaryAssembly = null;
            clonedObject.m_IsScripEditorOpened = false;
            // Rebuilds the wrappers over the copied lists; DoAfterCreate clears the script
            // module's dirty flag, so it is set again on the next line to force a recompile and a
            // save.
            clonedObject.DoAfterCreate();
            clonedObject.m_ScriptModule.IsDirty = true;
            clonedObject.m_IsDirty = true;
        }

        public override Object Clone()
        {
            var ret = (ServiceDescriptor)base.Clone();
            CloneCore(ret);

            return ret;
        }


        /// <summary>
        /// Same as Clone but also moves the copy to the given owner; the wrappers are built before
        /// the owner is changed.
        /// </summary>
        public virtual IWebSvcServiceDescriptor FullClone(IModelItemOwner owner)
        {
            var ret = (ServiceDescriptor)base.Clone();
            CloneCore(ret);

            ret.Owner = owner;
            return ret;
        }

        public virtual void Dispose()
        {
        }
        #region scripting

        /// <summary>
        /// Returns a fresh copy of the compiled script bytes so callers can't alter the cache. It
        /// rebuilds when the editor window is open, the script is dirty or nothing is cached, and
        /// caches the result only when the editor is closed and the script is clean.
        /// </summary>
        public byte[] CompileScript()
        {
            byte[] retValue = m_ScriptBinaryAssembly;
            
            // IsScripEditorOpened is evaluated first in the condition, so it always refreshes
            // m_IsScripEditorOpened, which the check below reads.
            if(IsScripEditorOpened || ScriptModule.IsDirty || m_ScriptBinaryAssembly == null)
            {
                m_ScriptBinaryAssembly = null;

                // Compiles a clone of the module attached to this service, so the live module is
                // not touched by the build.
                WebSvcScriptModule scriptModuleCopy = (WebSvcScriptModule)ScriptModule.Clone();
                scriptModuleCopy.Client = this;

                WebSvcScriptChecker scriptChecker  = (WebSvcScriptChecker)scriptModuleCopy.CreateScriptChecker();
                retValue = scriptChecker.BuildBinaryAssembly();

                // Compiling does not clear the dirty flag, so a dirty script is rebuilt on every
                // call until something else clears it.
                if (!m_IsScripEditorOpened && !ScriptModule.IsDirty)
                {
                    m_ScriptBinaryAssembly = retValue;
                }
            }

            // A failed build yields null without caching, so the next call tries again.
            if (retValue == null)
            {
                return null;
            }
            
            var copyArray = new Byte[retValue.Length];
            retValue.CopyTo(copyArray, 0);
            return copyArray;
        }

        /// <summary>
        /// Validates a clone of the script without message boxes, copies every error and warning
        /// into the supplied exception, then starts the script through the web service script host.
        /// It returns false on failed validation, no host, a refused start or any exception from
        /// the start.
        /// </summary>
        public bool RunScript(CompoundException exception)
        {
            WebSvcScriptModule scriptModuleCopy = (WebSvcScriptModule)ScriptModule.Clone();
            scriptModuleCopy.Client = this;

            WebSvcScriptChecker  scriptChecker = (WebSvcScriptChecker)scriptModuleCopy.CreateScriptChecker();
            scriptChecker.ShowErrorMessageBoxes = false;

            bool retValue = scriptChecker.Validate();
            
            foreach (ErrorInfo errorInfo in scriptChecker.ScriptError.GetErrors())
            {
                // Warnings are collected too; only Validate's result decides whether to continue.
                exception.Add(new WebSvcException(errorInfo.LDescription, errorInfo.IsWarning));
            }

            if (!retValue)
            {
                return false;
            }

            IWebSvcScript script = WebServiceScriptHelper.GetWebServicesOwner(this);
            
            if (script == null)
            {
                // Missing host: the error message names the IWebSvcScript interface that could not
                // be found.
                exception.Add(new  WebSvcException(
                    StringUtilities.FormatString(AplicationResources.Strings.ServiceNotFound, typeof(IWebSvcScript).Name), false));
                
                return false;
            }
            
            try
            {
                if (!script.StartScript(this))
                {
                    // A refused start is turned into an exception so the catch below records it
                    // like any other start failure.
                    throw new WebSvcException(AplicationResources.Strings.NoStartScript, false);
                }
            }
            catch (Exception ex)
            {
                exception.Add(ex);
                retValue = false;
            }
      
            return retValue;
        }

        /// <summary>
        /// Does nothing when no script host is found for this service.
        /// </summary>
        public void StopScripts()
        {
            IWebSvcScript script = WebServiceScriptHelper.GetWebServicesOwner(this);
            if (script != null)
            {
                script.StopScripts(this);
            }
        }
        #endregion
        #region Internal methods
        
        /// <summary>
        /// Returns a new runtime service on each call; it is virtual so derived services can supply
        /// their own runtime.
        /// </summary>
        internal protected virtual WebSvcRuntimeService GetRuntime()
        {
            return new WebSvcRuntimeService(this);
        }

        #endregion Internal methods
        
        #endregion methods
    }
}

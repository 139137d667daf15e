/*
 * Holds the consumed web services and the common bindings and behaviors of a project item as three
 * lists, which are the only state it saves, through either binary serialization or the custom
 * serializer. Every way of creating an instance ends in DoAfterCreate, which wraps the lists in
 * configuration collections and relays their change events as the manager's own. When the item
 * enters Binding, the scripts of all services are compiled into one script assembly and run, and a
 * runtime is started; Stopping and Dispose undo both, runtime first. The script members also let a
 * single service be recompiled in place of its stored version.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.WebServiceBase;
using Ralvatix.ObjectModel.WebServiceBase.Behaviors;
using Ralvatix.ObjectModel.WebServiceBase.Bindings;
using Ralvatix.ObjectModel.WebServiceBase.Factory;
using Ralvatix.ObjectModel.WebServiceBase.Scripting;
using Ralvatix.ObjectModel.WebServiceBase.Services;
using Ralvatix.ObjectModel.WebServices.Configuration;
using Ralvatix.ObjectModel.WebServices.Resources;
using Ralvatix.ObjectModel.WebServices.Runtime;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.WebServicesInterfaces.Runtime;
using Ralvatix.Tools.Base;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.WebServices
{
    /// <summary>
    /// The Web Services manager of a project item: holds the consumed web services and the common
    /// bindings and behaviors, saves them with the item, and runs their runtime while the item runs.
    /// It is the owner of the services' scripts: their modules (with the imported proxy code) are
    /// compiled into one script assembly, which runs while the item runs or a service starts it.
    /// </summary>
    [Serializable]
    public class WebSvcManager : ProjectItemBoundObject, IWebSvcManagerDescriptor, ICustomSerializable, IWebSvcScript
    {
        /// <summary>
        /// Key that ties saved project items to this type; a different value would leave items
        /// saved before it unmatched.
        /// </summary>
        public static readonly Guid Id = new Guid("{3C9E1B52-7D4A-4E8F-A6B0-5F2D8C1E9A47}");

        /// <summary>
        /// Written first by Serialize and compared with the stored value in DeserializeImpl before
        /// any collection is read.
        /// </summary>
        private const int Version = 1;

        /// <summary>
        /// The three persisted lists; both serialization routes write and read them, and
        /// DoAfterCreate hands them to the collections.
        /// </summary>
        private IList<IWebSvcService> m_ServicesList;
        private IList<IWebSvcBinding> m_BindingsList;
        private IList<IWebSvcBehavior> m_BehaviorsList;

        /// <summary>
        /// None of these is saved; the collections are rebuilt by DoAfterCreate on each creation
        /// path, and without that call the collection properties return null.
        /// </summary>
        [NonSerialized]
        private ServiceDescriptorConfigurationCollection m_ServicesCollection;
        [NonSerialized]
        private BindingDescriptorConfigurationCollection m_BindingsCollection;
        [NonSerialized]
        private BehaviorDescriptorConfigurationCollection m_BehaviorsCollection;
        /// <summary>
        /// Set only between the Binding and Stopping states, or until Dispose.
        /// </summary>
        [NonSerialized]
        private WebSvcManagerRuntime m_Runtime;
        /// <summary>
        /// Replaced only after a successful compile in RunScripts; StopScripts stops it but keeps
        /// the reference.
        /// </summary>
        [NonSerialized]
        private WebSvcScriptAssembly m_ScriptAssembly;
        /// <summary>
        /// The running script; StopScripts disposes it and sets it to null.
        /// </summary>
        [NonSerialized]
        private WebSvcScript m_Script;

        public WebSvcManager()
            : base(true)
        {
            m_ServicesList = new List<IWebSvcService>();
            m_BindingsList = new List<IWebSvcBinding>();
            m_BehaviorsList = new List<IWebSvcBehavior>();
            DoAfterCreate();
        }

        /// <summary>
        /// A missing key yields an empty list, so a stream lacking one of the three values still
        /// gives a usable manager; the collections are built later, in OnDeserialized.
        /// </summary>
        protected WebSvcManager(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            m_ServicesList = SerializationUtilities.GetValueOrDefault(info, "ServicesList_Value", (IList<IWebSvcService>)new List<IWebSvcService>());
            m_BindingsList = SerializationUtilities.GetValueOrDefault(info, "BindingsList_Value", (IList<IWebSvcBinding>)new List<IWebSvcBinding>());
            m_BehaviorsList = SerializationUtilities.GetValueOrDefault(info, "BehaviorsList_Value", (IList<IWebSvcBehavior>)new List<IWebSvcBehavior>());
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // The keys must match those read by the serialization constructor.
            info.AddValue("ServicesList_Value", m_ServicesList, typeof(IList<IWebSvcService>));
            info.AddValue("BindingsList_Value", m_BindingsList, typeof(IList<IWebSvcBinding>));
            info.AddValue("BehaviorsList_Value", m_BehaviorsList, typeof(IList<IWebSvcBehavior>));
        }

        /// <summary>
        /// The lists read by the serialization constructor are complete only after the whole graph
        /// is read, so the collections are built here.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            DoAfterCreate();
        }

        /// <summary>
        /// Used by Create, the factory the object factory calls when reading a manager back; reads
        /// the lists, then builds the collections.
        /// </summary>
        protected WebSvcManager(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            DeserializeImpl(deserializer);
            DoAfterCreate();
        }

        public static object Create(ICustomDeserializer deserializer)
        {
            return new WebSvcManager(deserializer);
        }

        /// <summary>
        /// The order is version, services, bindings, behaviors, as DeserializeImpl reads it; each
        /// item must be the concrete descriptor type, or Cast throws when ToList enumerates it.
        /// </summary>
        public void Serialize(ICustomSerializer serializer)
        {
            serializer.Write(Version);
            CustomSerializerHelper.WriteCollection(serializer, m_ServicesList.Cast<ServiceDescriptor>().ToList());
            CustomSerializerHelper.WriteCollection(serializer, m_BindingsList.Cast<BindingDescriptor>().ToList());
            CustomSerializerHelper.WriteCollection(serializer, m_BehaviorsList.Cast<BehaviorDescriptor>().ToList());
        }

        /// <summary>
        /// Replaces all three lists and builds new collections around them; references taken
        /// earlier from the collection properties keep pointing at the old collections.
        /// </summary>
        public void Deserialize(ICustomDeserializer deserializer)
        {
            DeserializeImpl(deserializer);
            DoAfterCreate();
        }

        private void DeserializeImpl(ICustomDeserializer deserializer)
        {
            Constraints.CheckVersion(deserializer.ReadInt32(), Version);
            var services = new List<ServiceDescriptor>();
            CustomSerializerHelper.ReadCollection(deserializer, services);
            // Read into a list of the concrete descriptor type, then copied into a new list typed
            // by the interface the field holds.
            m_ServicesList = new List<IWebSvcService>(services.Cast<IWebSvcService>());
            var bindings = new List<BindingDescriptor>();
            CustomSerializerHelper.ReadCollection(deserializer, bindings);
            m_BindingsList = new List<IWebSvcBinding>(bindings.Cast<IWebSvcBinding>());
            var behaviors = new List<BehaviorDescriptor>();
            CustomSerializerHelper.ReadCollection(deserializer, behaviors);
            m_BehaviorsList = new List<IWebSvcBehavior>(behaviors.Cast<IWebSvcBehavior>());
        }

        /// <summary>
        /// Binding and behavior collections get the factories registered for IWebSvcManager, the
        /// manager-level ones, so those factories must be registered before any manager is created.
        /// </summary>
        private void DoAfterCreate()
        {
            m_ServicesCollection = new ServiceDescriptorConfigurationCollection(this, m_ServicesList);
            m_BindingsCollection = new BindingDescriptorConfigurationCollection(this, m_BindingsList, BaseBindingFactory.GetFactory(typeof(IWebSvcManager)));
            m_BehaviorsCollection = new BehaviorDescriptorConfigurationCollection(this, m_BehaviorsList, BaseBehaviorFactory.GetFactory(typeof(IWebSvcManager)));

            // Each lambda reads the event field when the collection changes, so subscribers added
            // after creation are reached; the sender passed on is the manager, not the collection.
            m_ServicesCollection.CollectionChanged += (sender, e) => OnCollectionChanged(ServicesCollectionChanged, e);
            m_BindingsCollection.CollectionChanged += (sender, e) => OnCollectionChanged(CommonBindingsCollectionChanged, e);
            m_BehaviorsCollection.CollectionChanged += (sender, e) => OnCollectionChanged(CommonBehaviorsCollectionChanged, e);
        }

        private void OnCollectionChanged(CollectionChangeEventHandler handler, CollectionChangeEventArgs e)
        {
            if (handler != null)
                handler(this, e);
        }

        #region Events

        /// <summary>
        /// Subscribers are not saved with the manager; after reading it back each event has no
        /// subscribers until code attaches again.
        /// </summary>
        [field: NonSerialized]
        public event CollectionChangeEventHandler ServicesCollectionChanged;

        [field: NonSerialized]
        public event CollectionChangeEventHandler CommonBindingsCollectionChanged;

        [field: NonSerialized]
        public event CollectionChangeEventHandler CommonBehaviorsCollectionChanged;

        [field: NonSerialized]
        public event EventHandler<WebSvcIOErrorEventArgs> WebSvcIOErrorOccurred;

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Services and ServicesCollection return the same object under two types; the bindings and
        /// behaviors pairs below do the same.
        /// </summary>
        [Browsable(false)]
        public IWebSvcServiceCollection Services
        {
            get { return m_ServicesCollection; }
        }

        [Browsable(false)]
        public ServiceDescriptorCollection ServicesCollection
        {
            get { return m_ServicesCollection; }
        }

        [Browsable(false)]
        public IWebSvcBindingCollection CommonBindings
        {
            get { return m_BindingsCollection; }
        }

        [Browsable(false)]
        public BindingDescriptorCollection CommonBindingsCollection
        {
            get { return m_BindingsCollection; }
        }

        [Browsable(false)]
        public IWebSvcBehaviorCollection CommonBehaviors
        {
            get { return m_BehaviorsCollection; }
        }

        [Browsable(false)]
        public BehaviorDescriptorCollection CommonBehaviorsCollection
        {
            get { return m_BehaviorsCollection; }
        }

        /// <summary>
        /// The runtime exists only while the project item runs; null otherwise.
        /// </summary>
        [Browsable(false)]
        public IWebSvcRuntimeManager Runtime
        {
            get { return m_Runtime; }
        }

        /// <summary>
        /// The name comes from the resource strings and does not change; the setter drops any
        /// value.
        /// </summary>
        public string Name
        {
            get { return Strings.WebSvcManager; }
            set { }
        }

        [Browsable(false)]
        public string FullName
        {
            // With a project item named "Plant1" the result is "Plant1." followed by Name; without
            // one it is Name alone.
            get { return ProjectItem != null ? ProjectItem.Name + "." + Name : Name; }
        }

        [Browsable(false)]
        public bool IsVisibleName
        {
            get { return true; }
        }

        /// <summary>
        /// Returns null through the interface, so walks over the model items stop at the manager,
        /// while AcceptVisitor hands the inherited Owner to visitors going up.
        /// </summary>
        IModelItemOwner IModelItem.Owner
        {
            get { return null; }
        }

        [Browsable(false)]
        public override bool IsDirty
        {
            // True when the manager itself or any of its three collections has changes.
            get
            {
                return base.IsDirty || m_ServicesCollection.IsDirty || m_BindingsCollection.IsDirty || m_BehaviorsCollection.IsDirty;
            }
            // The value is pushed to the base and all three collections, so clearing it after a
            // save also clears the collections.
            set
            {
                base.IsDirty = value;
                m_ServicesCollection.IsDirty = value;
                m_BindingsCollection.IsDirty = value;
                m_BehaviorsCollection.IsDirty = value;
            }
        }

        #endregion

        #region IChildNameProvider

        /// <summary>
        /// Bindings are tested first, then behaviors; any other T, including unrelated model item
        /// types, is named within the services collection.
        /// </summary>
        public string CreateChildItemName<T>(string baseName) where T : IModelItem
        {
            if (typeof(IWebSvcBindingDescriptor).IsAssignableFrom(typeof(T)))
                return m_BindingsCollection.CreateName(baseName);
            if (typeof(IWebSvcBehaviorDescriptor).IsAssignableFrom(typeof(T)))
                return m_BehaviorsCollection.CreateName(baseName);
            return m_ServicesCollection.CreateName(baseName);
        }

        public bool ContainsChildItemName<T>(string name) where T : IModelItem
        {
            if (typeof(IWebSvcBindingDescriptor).IsAssignableFrom(typeof(T)))
                return m_BindingsCollection.ContainsName(name);
            if (typeof(IWebSvcBehaviorDescriptor).IsAssignableFrom(typeof(T)))
                return m_BehaviorsCollection.ContainsName(name);
            return m_ServicesCollection.ContainsName(name);
        }

        #endregion

        /// <summary>
        /// Answers the three manager types with the manager itself and leaves every other type to
        /// the base.
        /// </summary>
        public override object GetService(Type serviceType)
        {
            if (serviceType == typeof(IWebSvcManager) || serviceType == typeof(IWebSvcManagerDescriptor) || serviceType == typeof(WebSvcManager))
                return this;
            return base.GetService(serviceType);
        }

        /// <summary>
        /// A visitor going down (the search, the verification) is handed the services, whose scripts
        /// are below them; one going up, the project item.
        /// </summary>
        public override void AcceptVisitor(Visitor visitor)
        {
            // The children are passed as a new array built from the list at the moment of the
            // visit.
            visitor.Visit(this, visitor.IsGoChild() ? m_ServicesList.Cast<object>().ToArray() : new object[] { Owner });
        }

        /// <summary>
        /// Starts the runtime of the services when the item starts, and stops it when it stops,
        /// as the other managers switch their runtimes.
        /// </summary>
        protected override void OnDesignModeChanging(ProjectItemState state)
        {
            // The base runs first, before the scripts or the runtime change.
            base.OnDesignModeChanging(state);

            switch (state)
            {
                case ProjectItemState.Binding:
                    // Before the tag sources start (Starting): they open their endpoints on this runtime and script assembly.
                    RunScripts(null);
                    // A new runtime is created for each run; Stopping sets it back to null, so
                    // Runtime is null outside a run.
                    m_Runtime = new WebSvcManagerRuntime(this);
                    m_Runtime.Start();
                    break;
                // Teardown is the reverse of start: the runtime stops before the scripts it was
                // started on.
                case ProjectItemState.Stopping:
                    if (m_Runtime != null)
                    {
                        m_Runtime.Stop();
                        m_Runtime = null;
                    }
                    StopScripts(null);
                    break;
            }
        }

        #region IWebSvcScript

        [Browsable(false)]
        public string WebOwnerName
        {
            get { return FullName; }
        }

        [Browsable(false)]
        public bool IsWebScriptEnabled
        {
            get { return true; }
        }

        [Browsable(false)]
        public string AssemblyNamespace
        {
            get { return WebSvcScriptModule.GetAssemblyNamespace(); }
        }

        /// <summary>
        /// Maps each service Id to its Name; ToDictionary throws if two services share an Id.
        /// </summary>
        public IDictionary<Guid, string> GetWebServicesDescriptor()
        {
            return m_ServicesCollection.ToDictionary(service => service.Id, service => service.Name);
        }

        /// <summary>
        /// Each call asks the service for a freshly compiled script through CompileScript; nothing
        /// is cached here.
        /// </summary>
        public byte[] GetCodeAssembly(Guid wsId)
        {
            var service = (ServiceDescriptor)m_ServicesCollection[wsId];
            return service != null ? service.CompileScript() : null;
        }

        public string GetScriptLocalCode(Guid wsId)
        {
            var service = (ServiceDescriptor)m_ServicesCollection[wsId];
            return service != null ? service.ScriptModule.LocalCodeUser : null;
        }

        public object GetVerificableObject(Guid wsId)
        {
            return m_ServicesCollection[wsId];
        }

        /// <summary>
        /// Returns a clone whose Client is the service, made the same way as the modules RunScripts
        /// adds to the script assembly.
        /// </summary>
        public ScriptModule GetCloneScriptModule(Guid wsId)
        {
            var service = (ServiceDescriptor)m_ServicesCollection[wsId];
            return service != null ? CloneScriptModule(service) : null;
        }

        /// <summary>
        /// Compiles the scripts of all services, the given one as it is now (in place of the service of
        /// its id or name, e.g. one whose metadata is being refreshed), and runs them in place of the
        /// scripts that ran before.
        /// </summary>
        public bool StartScript(IScriptModuleClient webService)
        {
            return RunScripts(webService as ServiceDescriptor);
        }

        /// <summary>
        /// The argument is not used: every call disposes the running script first, then stops the
        /// script assembly, whatever service is passed.
        /// </summary>
        public void StopScripts(IScriptModuleClient webService)
        {
            if (m_Script != null)
            {
                m_Script.Dispose();
                m_Script = null;
            }
            if (m_ScriptAssembly != null)
                m_ScriptAssembly.Stop();
        }

        /// <summary>
        /// Compares namespaces for equality, so for "A.B" types in "A.B.C" are not returned; before
        /// the first successful compile the list is empty.
        /// </summary>
        public IList<Type> GetTypesInExecutingAssembly(string nameSpace)
        {
            Type[] types = m_ScriptAssembly != null ? m_ScriptAssembly.GetExecutingTypes() : new Type[0];
            return types.Where(type => type.Namespace == nameSpace).ToList();
        }

        [Browsable(false)]
        public string ExecutingAssemblyFullName
        {
            // Empty string until a compile in RunScripts has succeeded.
            get { return m_ScriptAssembly != null ? m_ScriptAssembly.CompiledFullName : string.Empty; }
        }

        private static ScriptModule CloneScriptModule(ServiceDescriptor service)
        {
            var module = (ScriptModule)service.ScriptModule.Clone();
            module.Client = service;
            return module;
        }

        /// <summary>
        /// Stops the current scripts first, so if compilation fails no script is running, the error
        /// is traced and the result is false; on success the result is true only when Run returns a
        /// script.
        /// </summary>
        private bool RunScripts(ServiceDescriptor started)
        {
            StopScripts(null);
            var assembly = new WebSvcScriptAssembly();
            foreach (ServiceDescriptor service in m_ServicesCollection)
            {
                // A stored service is left out when its Id or its Name equals that of started.
                // With services A (id 1) and B (id 2), started as an edited B with id 2 adds A,
                // skips B, and adds the edited B last.
                if (started == null || (service.Id != started.Id && service.Name != started.Name))
                    assembly.AddModule(CloneScriptModule(service));
            }
            if (started != null)
                assembly.AddModule(CloneScriptModule(started));
            if (!assembly.Compile(false, false))
            {
                WebServiceClientLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, assembly.ScriptError.GenerateErrorMessage());
                return false;
            }
            m_ScriptAssembly = assembly;
            m_Script = assembly.Run(assembly.GetModules());
            return m_Script != null;
        }

        #endregion

        /// <summary>
        /// Reports an error of a service's input or output to the listeners.
        /// </summary>
        internal void OnWebSvcIOErrorOccurred(WebSvcIOErrorEventArgs e)
        {
            // The handler is copied to a local first, so a subscriber removed between the check
            // and the call does not turn the call into a null call.
            var handler = WebSvcIOErrorOccurred;
            if (handler != null)
                handler(this, e);
        }

        /// <summary>
        /// Does the same teardown as the Stopping state before the base disposes, so a manager
        /// disposed while running stops its runtime and scripts.
        /// </summary>
        public override void Dispose()
        {
            if (m_Runtime != null)
            {
                m_Runtime.Stop();
                m_Runtime = null;
            }
            StopScripts(null);
            base.Dispose();
        }
    }
}

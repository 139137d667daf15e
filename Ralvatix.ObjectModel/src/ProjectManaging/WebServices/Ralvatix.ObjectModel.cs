/*
 * Keeps a project item's web services and reports changes to them. The manager wraps the given
 * list in a WebServiceCollection that holds a reference back to the manager. The manager's
 * protected internal hooks for collection and item changes mark it dirty and raise
 * PropertyChanged, and collection changes also raise WebServicesCollectionChanged. Read-only state
 * and the undo policy come from the owning LocalProjectItem. After a project save, each service's
 * script module is told the save finished. A separate script assembly type accepts only
 * WebServiceScriptModule modules and returns its assembly data as bytes.
 */
namespace Ralvatix.ObjectModel.ProjectManaging.WebServices
{
    using Ralvatix.ObjectModel.ProjectManaging;
    using Ralvatix.ObjectModel.ProjectManaging.WebServices.Editors;
    using Ralvatix.ObjectModel.ProjectManaging.WebServices.Scripting;
    using Ralvatix.ObjectModel.Resources;
    using Ralvatix.Tools;
    using Ralvatix.Tools.PropertyGridCustomize;
    using Ralvatix.Tools.TreeWalking;
    using Ralvatix.Tools.UndoServices;
    using Ralvatix.Tools.Utilities;
    using System;
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Drawing.Design;
    using System.Linq;
    using System.Runtime.Serialization;

    [TypeConverter(typeof(Ralvatix.ObjectModel.ProjectManaging.WebServices.Editors.ManagerReadonlyExpandablePropertiesConverter))]
    public class WebServicesManager : System.ComponentModel.INotifyPropertyChanged, Ralvatix.ObjectModel.ProjectManaging.WebServices.IWebServicesManager, Ralvatix.Tools.TreeWalking.IVisitable, System.IDisposable, Ralvatix.Tools.IDirtyState
    {
        [NonSerialized]
        private WebServiceCollection m_WebServices;
        /// <summary>
        /// Holds only the manager's own dirty flag; the IsDirty property combines it with the
        /// collection's flag.
        /// </summary>
        public bool m_IsDirty = false;

        [Browsable(false)]
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        [Browsable(false)]
        [field: NonSerialized]
        public event CollectionChangeEventHandler WebServicesCollectionChanged;

        public WebServicesManager(LocalProjectItem owner, System.Collections.Generic.IList<WebService> items)
        {
            // Both arguments are required, because the collection is built from items and keeps
            // this manager as its parent.
            Ralvatix.Tools.Utilities.Constraints.ParameterNotNull(owner, "owner");
            Ralvatix.Tools.Utilities.Constraints.ParameterNotNull(items, "items");
            this.Owner = owner;
            this.m_WebServices = new WebServiceCollection(this, items);
        }

        public void AcceptVisitor(Ralvatix.Tools.TreeWalking.Visitor visitor)
        {
            Ralvatix.Tools.TreeWalking.Visitor visitor2 = visitor;
            // When the visitor goes down, the children are a snapshot array of the services;
            // otherwise the only neighbour passed is Owner. For example, with two services and
            // IsGoChild true, Visit gets this manager and a two-element array.
            object[] children = visitor.IsGoChild() ? ((object[]) ((Ralvatix.Tools.Collections.Collection<WebService, Ralvatix.Tools.Synchronization.SingleThreadSynchronizer>) this.WebServices).ToArray()) : new object[] { this.Owner };
            visitor2.Visit(this, children);
        }

        public void Dispose()
        {
        }

        public string CreateServiceName(string baseName)
        {
            // Name generation and uniqueness rules belong to the collection; the manager only
            // passes the call on.
            return this.WebServices.CreateName(baseName);
        }

        public bool ContainsServiceName(string name)
        {
            return this.WebServices.ContainsName(name);
        }

        public System.Collections.Generic.IDictionary<Guid, string> GetWebServicesDictionary()
        {
            System.Collections.Generic.Dictionary<Guid, string> rcSvc = new System.Collections.Generic.Dictionary<Guid, string>();
            // Maps each service Id to its Name; Dictionary.Add throws ArgumentException if two
            // services share an Id.
            this.WebServices.ForEach(item => rcSvc.Add(item.Id, item.Name));
            return rcSvc;
        }

        internal void CompleteSaved(SerializationType savingType)
        {
            // Other serialization types leave the script modules untouched.
            if (savingType == SerializationType.Project)
            {
                // The cast requires every service's ScriptModule to be a WebServiceScriptModule,
                // or an InvalidCastException stops the loop.
                this.WebServices.ForEach(item => ((WebServiceScriptModule) item.ScriptModule).AfterSave());
            }
        }

        [Browsable(false)]
        public LocalProjectItem Owner { get; private set; }

        [Browsable(false)]
        public bool IsDirty
        {
            get
            {
                // The manager counts as dirty when either its own flag or the collection reports
                // dirty.
                return this.m_IsDirty || this.WebServices.IsDirty;
            }
            set
            {
                this.m_IsDirty = value;
                // Clearing propagates to the collection, but setting true changes only the own
                // flag. For example, setting false after an edit makes both flags false, so the
                // getter returns false.
                if (!this.m_IsDirty)
                {
                    this.WebServices.IsDirty = this.m_IsDirty;
                }
            }
        }

        [Browsable(false)]
        public virtual bool IsReadOnly
        {
            get
            {
                // With no owner the manager is never read-only.
                return ((this.Owner != null) && this.Owner.IsReadOnly);
            }
        }

        [Browsable(false)]
        public Ralvatix.Tools.UndoServices.UndoPolicy UndoPolicy
        {
            get
            {
                Ralvatix.Tools.UndoServices.UndoPolicy service = null;
                if (this.Owner != null)
                {
                    // Asks the owner for a project-specific policy; the result is null if the
                    // service is not registered.
                    service = this.Owner.GetService(typeof(Ralvatix.Tools.UndoServices.UndoPolicy)) as Ralvatix.Tools.UndoServices.UndoPolicy;
                }
                // Falls back to the current policy when there is no owner or no registered policy.
                return (service ?? Ralvatix.Tools.UndoServices.UndoPolicy.Current);
            }
        }

        /// <summary>
        /// свойство видимо дизайнеру
        /// </summary>
        [SortIndex(0x7), LDescription("Description_WebServices"), LDisplayName("Property_WebServices"), LCategory("Special")]
        public WebServiceCollection WebServices
        {
            get
            {
                return this.m_WebServices;
            }
        }


        protected void NotifyPropertyChanged(string propertyName)
        {
            // The dirty flag is set before handlers run, so any subscriber already sees IsDirty as
            // true.
            this.IsDirty = true;
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot cause a null reference.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// вызывается до изменения коллекции WebServices
        /// </summary>
        /// <param name="item">элемент, который изменяют</param>
        /// <param name="action">тип изменения</param>
        protected internal virtual void OnWebServicesCollectionChanging(WebService item, CollectionChangeAction action)
        {
        }

        /// <summary>
        /// вызывается после изменения коллекции WebServices
        /// </summary>
        /// <param name="item">элемент, котоырй был изменен</param>
        /// <param name="action">тип изменения</param>
        protected internal virtual void OnWebServicesCollectionChanged(WebService item, CollectionChangeAction action)
        {
            // A collection change is reported twice, first as a WebServices property change and
            // then with the action and item on the collection event.
            this.NotifyPropertyChanged("WebServices");
            CollectionChangeEventHandler handler = this.WebServicesCollectionChanged;
            if (handler != null)
            {
                handler(this, new CollectionChangeEventArgs(action, item));
            }
        }

        /// <summary>
        /// вызывается после изменения свойства из коллекции WebServices
        /// </summary>
        /// <param name="item">элемент, котоырй был изменен</param>
        /// <param name="e">аргумент с именем изменившегося свойства</param>
        protected internal virtual void OnWebServicesPropertyChanged(object item, PropertyChangedEventArgs e)
        {
            // A property change inside any item is reported as a change of the whole WebServices
            // property and also marks the manager dirty.
            this.NotifyPropertyChanged("WebServices");
        }
    }
}


namespace Ralvatix.ObjectModel.ProjectManaging.WebServices.Scripting
{
    using Ralvatix.Tools.CustomSerialize;
    using Ralvatix.Tools.Scripting;
    using Ralvatix.Tools.Utilities;
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Serializable script assembly whose constructors cover direct creation, standard
    /// deserialization and the custom deserializer, each passing straight to the base.
    /// </summary>
    [Serializable]
    public class WebServiceScriptAssembly : StandartScriptAssembly
    {
        public WebServiceScriptAssembly()
        {
        }

        protected WebServiceScriptAssembly(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        protected WebServiceScriptAssembly(ICustomDeserializer deserializer) : base(deserializer)
        {
        }

        public override void AddModule(ScriptModule scriptModule)
        {
            Constraints.CheckNotNull(scriptModule, "scriptModule");
            // The module's runtime type is checked against WebServiceScriptModule before the base
            // is allowed to add it.
            Constraints.CheckInheritance(scriptModule.GetType(), "scriptModule", new System.Type[] { typeof(WebServiceScriptModule) });
            base.AddModule(scriptModule);
        }

        public byte[] GetBinaryAssembly()
        {
            // Returns whatever the base assembly reports as its data, unchanged.
            return base.GetAssemblyData();
        }
    }
}

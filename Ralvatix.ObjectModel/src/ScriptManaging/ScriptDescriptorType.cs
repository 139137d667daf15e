/*
 * Defines a serializable, project-item-bound tree object that holds a description and a
 * bound-value script module, plus a small events-to-bound-value adapter used when reading stored
 * data. The module's client is a ScriptDescriptor placed in a private ProxyOwner. That proxy takes
 * its read-only state from this type and its names from this type's owner. The client is rebuilt
 * after construction, cloning and deserialization, so it always belongs to the current instance.
 * Stored data can supply the module directly under "ScriptModule" or as a ScriptHolder, which
 * OnDeserialization converts. IsDirty combines the module's own flag with the base state.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Security.Permissions;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Scripting.Arguments;
using Ralvatix.Tools.Scripting.BoundValueBasedScripting;
using Ralvatix.Tools.Scripting.EventsBasedScripting;

namespace Ralvatix.ObjectModel.ScriptManaging
{
    /// <summary>
    /// Represents a <see cref="ScriptDescriptorType"/> object.
    /// </summary>
    [Serializable]
    [ValidParent(typeof(ScriptDescriptorTypeTree))]
    [ValidParent(typeof(ScriptDescriptorTypeTreeNode))]
    public class ScriptDescriptorType : ProjectItemBoundObject, IDeserializationCallback
    {
        /// <summary>
        /// One key serves the event handler map, the undo property command and the serialization
        /// entry, so changing it also changes the entry name read from stored data.
        /// </summary>
        private const string DescriptionProperty = "Description";
        private string m_description;
        /// <summary>
        /// Assigned by the constructor, by Clone, or during deserialization from either the
        /// "ScriptModule" entry or the converted holder.
        /// </summary>
        private BoundValueBasedScriptModule m_scriptModule;
        /// <summary>
        /// Non-null only between the deserialization constructor and OnDeserialization, which
        /// converts it and then clears it.
        /// </summary>
        private ScriptHolder m_scriptHolderForDeserialization;

        #region Events

        /// <summary>
        /// Occurs when the description property changed.
        /// </summary>
        [Browsable(false)]
        public event PropertyChangedEventHandler DescriptionChanged
        {
            // Handlers live in the shared map under DescriptionProperty instead of a delegate
            // field, and OnDescriptionChanged invokes them from there.
            add { PropertyChangedEventHandlerMap.AddHandler(DescriptionProperty, value); }
            remove { PropertyChangedEventHandlerMap.RemoveHandler(PropertyChangedEventHandlerMap, DescriptionProperty, value); }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of <see cref="ScriptDescriptorType"/> class.
        /// </summary>
        public ScriptDescriptorType()
        {
            // Starting empty rather than null lets the setter's Equals call work on a fresh
            // object.
            m_description = String.Empty;
            m_scriptModule = new BoundValueBasedScriptModule(new ArgumentEngineWithBoundValues());
            // The client must be created after m_scriptModule is assigned, because
            // CreateClientForScriptModule hands m_scriptModule to the new ScriptDescriptor.
            m_scriptModule.Client = this.CreateClientForScriptModule();
        }

        /// <summary>
        /// Initializes a new instance of <see cref="ScriptDescriptorType"/> class from an existing one.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The streaming context.</param>
        protected ScriptDescriptorType(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            if (info == null)
                throw new ArgumentNullException("info", Strings.ArgumentNull);
            // Description is read unconditionally, so stored data must contain it; both script
            // entries below are optional.
            m_description = info.GetString(DescriptionProperty);

            // The holder is only kept here. Conversion waits for OnDeserialization, because
            // objects returned by GetValue in a serialization constructor may not yet be fully
            // populated.
            if (SerializationUtilities.IsValueExists("ScriptHolder", info))
                m_scriptHolderForDeserialization = (ScriptHolder)info.GetValue("ScriptHolder", typeof(ScriptHolder));

            // If both entries exist, OnDeserialization replaces this module with the one converted
            // from the holder.
            if (SerializationUtilities.IsValueExists("ScriptModule", info))
                m_scriptModule = (BoundValueBasedScriptModule)info.GetValue("ScriptModule", typeof(BoundValueBasedScriptModule));
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        [LCategory("Basic")]
        [LDisplayName("Description")]
        [LDescription("ScriptDescriptorType_description")]
        public string Description
        {
            get
            {
                return m_description;
            }
            set
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);
                Constraints.CheckNotNull(value, "value");

                // Assigning an equal string returns early, so no undo entry, dirty flag or event
                // is produced.
                if (m_description.Equals(value))
                    return;

                // The command receives the old m_description before it is overwritten. The undo
                // label uses the owner's name, or an empty string when the type has no owner.
                using (Transaction _transaction = PropertyCommand<string>.CreateTransaction(UndoPolicy,
                    Ralvatix.Tools.Utilities.StringUtilities.Format(
                    Strings.TagDescriptorType_description_changed,
                    Owner != null ? ((INamed)Owner).Name : String.Empty), this, DescriptionProperty, m_description))
                {
                    m_description = value;
                    OnDescriptionChanged();

                    // CreateTransaction may return null; the new value is already assigned in
                    // either case.
                    if (_transaction != null)
                        _transaction.Commit();
                }
            }
        }

        /// <summary>
        /// Gets the library id.
        /// </summary>
        /// <value>The library id.</value>
        [Browsable(false)]
        public static Guid LibraryId
        {
            get
            {
                // The library id is defined as the tree id, so the two can never differ.
                return ScriptDescriptorTypeTree.TreeId;
            }
        }

        /// <summary>
        /// Determines whether the object is dirty.
        /// </summary>
        /// <value></value>
        /// <returns>true if the object  is dirty, false otherwise.</returns>
        [Browsable(false)]
        public override bool IsDirty
        {
            get
            {
                // A change inside the script module marks the whole type dirty even when the base
                // state is clean.
                if (ScriptModule.IsDirty)
                    return true;

                return base.IsDirty;
            }
        }

        /// <summary>
        /// Gets the script module.
        /// </summary>
        /// <value>The script module.</value>
        [Browsable(false)]
        public ScriptModule ScriptModule
        {
            get
            {
                return this.m_scriptModule;
            }
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Resets the dirty signal of the object and its children.
        /// </summary>
        /// <overloads>Resets the dirty signal of the object and its children.</overloads>
        protected override void ResetDirtyRecursive()
        {
            // m_scriptModule can be null when deserialized data held neither script entry.
            if (m_scriptModule != null)
                m_scriptModule.IsDirty = false;

            base.ResetDirtyRecursive();
        }

        #endregion

        #region IClonableEntity Members

        /// <summary>
        /// Creates and exact copy of this object.
        /// </summary>
        /// <returns>The object this method creates.</returns>
        public override object Clone()
        {
            // The clone gets its own copy of the module and a new client built from the clone.
            // Script edits and proxy lookups on the clone therefore do not reach this instance.
            ScriptDescriptorType _clone = (ScriptDescriptorType)base.Clone();
            _clone.m_scriptModule = (BoundValueBasedScriptModule)m_scriptModule.Clone();
            _clone.m_scriptModule.Client = _clone.CreateClientForScriptModule();
            return _clone;
        }

        #endregion

        #region ISerializible Members

        /// <summary>
        /// Populates a <see cref="SerializationInfo"/> with the data needed to serialize the target object.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> to populate with data.</param>
        /// <param name="context">The destination for this serialization.</param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            Constraints.CheckNotNull(info, "info");

            base.GetObjectData(info, context);
            // Only the "ScriptModule" entry is written, never "ScriptHolder", so data saved again
            // always takes the direct-module form.
            info.AddValue(DescriptionProperty, m_description);
            info.AddValue("ScriptModule", m_scriptModule);
        }

        #endregion

        #region IDeserializationCallback Members

        /// <summary>
        /// Completes the object after deserialization.
        /// </summary>
        /// <param name="sender">The object that initiated the callback.</param>
        public void OnDeserialization(object sender)
        {
            if (m_scriptHolderForDeserialization != null)
            {
                // The converted module replaces any module read directly, and the two references
                // below are added to those copied from the holder.
                m_scriptModule = m_scriptHolderForDeserialization.ScriptModule;

                m_scriptModule.SystemReferences.Add("System");
                m_scriptModule.SystemReferences.Add("System.Windows.Forms");

                // Cleared so that a later callback does not convert the holder a second time.
                m_scriptHolderForDeserialization = null;
            }

            // Runs on every deserialization path so the client belongs to a ProxyOwner of this
            // instance.
            m_scriptModule.Client = this.CreateClientForScriptModule();
        }

        #endregion

        #region IVisitable Members

        /// <summary>
        /// Accepts the calls from <see cref="Visitor"/> objects.
        /// </summary>
        /// <param name="visitor">The <see cref="Visitor"/> to accept.</param>
        public override void AcceptVisitor(Visitor visitor)
        {
            // A visitor walking downward receives the script module; one walking upward receives
            // the owner.
            visitor.Visit(this, visitor.IsGoChild() ? new object[] { ScriptModule } : new object[] { Owner });
        }

        #endregion

        /// <summary>
        /// Called when the description changed.
        /// </summary>
        protected virtual void OnDescriptionChanged()
        {
            // The dirty flag is set before handlers run, so they already see the object as dirty.
            IsDirty = true;

            // The CanInvoke check skips building event arguments when no handler is registered.
            if (PropertyChangedEventHandlerMap.CanInvoke(PropertyChangedEventHandlerMap, DescriptionProperty))
                PropertyChangedEventHandlerMap.InvokeHandler(PropertyChangedEventHandlerMap, DescriptionProperty, this, new PropertyChangedEventArgs(DescriptionProperty));
        }

        private ScriptDescriptor CreateClientForScriptModule()
        {
            // Each call creates a new ProxyOwner, so each client descriptor has its own owner.
            ProxyOwner _proxyOwner = ProxyOwner.Create(this);

            // The descriptor wraps the current m_scriptModule together with a fixed identifier
            // string.
            ScriptDescriptor _script = new ScriptDescriptor(m_scriptModule, "ac286bd4-eb12-404a-8eb9-da7db68bfd39");

            // Adding it to the proxy's ScriptDescriptors gives the descriptor an owner. After
            // that, ScriptDescriptorCollection.InsertItem rejects it for any other collection.
            _proxyOwner.ScriptDescriptors.Add(_script);

            return _script;
        }

        /// <summary>
        /// Called when the project item value changed.
        /// </summary>
        protected override void OnProjectItemChanged()
        {
            base.OnProjectItemChanged();

            // The project item is forwarded only when the client is a ProjectItemBoundObject;
            // otherwise nothing happens.
            ProjectItemBoundObject _client = m_scriptModule.Client as ProjectItemBoundObject;

            if (_client != null)
                _client.ChangeProjectItem(ProjectItem);
        }

        #region Private classes

        /// <summary>
        /// Serves as a minimal owner for the client descriptor. It follows the type's read-only
        /// state, never reports itself dirty, and forwards names from the type's owner.
        /// </summary>
        private class ProxyOwner : TaggedObject
        {
            private readonly ScriptDescriptorType m_owner;

            private ProxyOwner(ScriptDescriptorType owner)
            {
                m_owner = owner;
            }

            public static ProxyOwner Create(ScriptDescriptorType owner)
            {
                ProxyOwner proxy =  new ProxyOwner(owner);
                // AfterCreate runs right after construction, which is why the constructor is
                // private and callers must use Create.
                proxy.AfterCreate();
                return proxy;
            }

            public override bool IsReadOnly
            {
                get
                {
                    return m_owner.IsReadOnly;
                }
            }

            public override bool IsDirty
            {
                get
                {
                    // Always false, and the setter ignores its value, so the proxy never reports
                    // dirty state; changes show up through the type's own module instead.
                    return false;
                }
                set
                {
                }
            }

            #region INamed Members

            [Browsable(false)]
            public override string FullName
            {
                get
                {
                    INamed _owner = (INamed)m_owner.Owner;

                    // Both name properties return an empty string while the type has no owner.
                    return (_owner != null) ? _owner.FullName : String.Empty;
                }
            }

            [Browsable(false)]
            public override string Name
            {
                get
                {
                    INamed _owner = (INamed)m_owner.Owner;

                    return (_owner != null) ? _owner.Name : String.Empty;
                }
            }

            #endregion
        }

        #endregion
    }

    /// <summary>
    /// Used only when reading stored data. It reads an events-based module under "ScriptModule" and
    /// exposes it as a new bound-value module.
    /// </summary>
    [Serializable]
    class ScriptHolder : ISerializable
    {
        private readonly EventsBasedScriptModule m_scriptModule;

        protected ScriptHolder(SerializationInfo info, StreamingContext context)
        {
            Constraints.CheckNotNull(info, "info");

            // The cast throws if the stored module is not an EventsBasedScriptModule.
            m_scriptModule = (EventsBasedScriptModule)info.GetValue("ScriptModule", typeof(ScriptModule));
        }

        public BoundValueBasedScriptModule ScriptModule
        {
            get
            {
                // Each read builds a new module, and the argument engine is cloned so the result
                // does not share an engine with the holder's module.
                BoundValueBasedScriptModule _boundScriptModule = new BoundValueBasedScriptModule((ArgumentEngine)((ICloneable)m_scriptModule.ArgumentEngine).Clone())
                {
                    ConstructorUser = m_scriptModule.ConstructorUser,
                    DestructorUser = m_scriptModule.DestructorUser,
                    LocalCodeUser = m_scriptModule.LocalCodeUser
                };

                // The list is cleared first, so only the source module's references remain after
                // the copy loop.
                _boundScriptModule.SystemReferences.Clear();

                foreach (string _reference in m_scriptModule.SystemReferences)
                    _boundScriptModule.SystemReferences.Add(_reference);

                _boundScriptModule.SetUserReferences(m_scriptModule.GetUserReferences());
                _boundScriptModule.SetUserWebServiceReferences(m_scriptModule.GetUserWebServiceReferences());
                _boundScriptModule.SetImports(m_scriptModule.GetImports());

                // Only the handler script for this one named event is carried into UserCode.
                _boundScriptModule.UserCode = m_scriptModule.GetEventHandlerScript(
                    "ScriptHolder", "AttributeChanged", "OnAttributeChanged");

                return _boundScriptModule;
            }
        }


        /// <summary>
        /// Writes nothing; ScriptDescriptorType.GetObjectData never stores a holder.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {            
        }
    }
}

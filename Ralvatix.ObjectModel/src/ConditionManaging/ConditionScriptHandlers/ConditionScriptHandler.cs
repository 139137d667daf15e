namespace Ralvatix.ObjectModel.ConditionManaging.ConditionScriptHandlers
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.Serialization;
    using System.Security.Permissions;
    using Ralvatix.ObjectModel.AttributeManaging;
    using Ralvatix.ObjectModel.ProjectManaging;
    using Ralvatix.ObjectModel.Resources;
    using Ralvatix.ObjectModel.ScriptManaging;
    using Ralvatix.ObjectModel.TagManaging;
    using Ralvatix.Tools;
    using Ralvatix.Tools.PropertyGridCustomize;
    using Ralvatix.Tools.Scripting;
    using Ralvatix.Tools.Scripting.Arguments;
    using Ralvatix.Tools.TreeWalking;
    using Ralvatix.Tools.UndoServices;
    using Ralvatix.Tools.Utilities;

    /// <summary>
    /// Represents the configuration data of the script located on the server.
    /// </summary>
    [Serializable]
    public class ConditionScriptHandler : ProjectItemBoundObject, IArgumentHolder3, IReadOnlyState, IScriptModuleClient,
        INamed, INotifyPropertyChanged
    {                
        private const string NameProperty = "Name";
        private const string ScriptModuleProperty = "ScriptModule";

        private string m_name;
        private ConditionScriptHandlerScriptModule m_scriptModule;

        [Browsable(false)]
        public virtual event PropertyChangedEventHandler NameChanged
        {
            add { PropertyChangedEventHandlerMap.AddHandler(NameProperty, value); }
            remove { PropertyChangedEventHandlerMap.RemoveHandler(PropertyChangedEventHandlerMap, NameProperty, value); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConditionScriptHandler"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        public ConditionScriptHandler(string name)
            : this(name, new string[0])
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConditionScriptHandler"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="attributesToStartScript">The attributes to start script names.</param>
        public ConditionScriptHandler(string name, string[] attributesToStartScript)
        {
            // Name must be non-empty here, even though the Name setter defers to CheckOPCPathPart.
            Constraints.CheckNotNullOrEmpty(name, "name");
            Constraints.CheckNotNull(attributesToStartScript, "attributesToStartScript");

            m_name = name;
            m_scriptModule = new ConditionScriptHandlerScriptModule();

            // The module keeps a back reference to this handler as its client.
            m_scriptModule.Client = this;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConditionScriptHandler"/> class for the deserilization.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        protected ConditionScriptHandler(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Constraints.CheckNotNull(info, "info");

            // Keys must match those written in GetObjectData.
            m_name = info.GetString(NameProperty);
            m_scriptModule = (ConditionScriptHandlerScriptModule)info.GetValue(ScriptModuleProperty, typeof(ConditionScriptHandlerScriptModule));
        }

        /// <summary>
        /// IsDirty also reads the module's flag, so the module must be cleared too or the handler
        /// would stay dirty.
        /// </summary>
        protected override void ResetDirtyRecursive()
        {
            if (m_scriptModule != null)
            {
                m_scriptModule.IsDirty = false;
            }

            base.ResetDirtyRecursive();
        }

        public override object Clone()
        {
            ConditionScriptHandler result = (ConditionScriptHandler)base.Clone();

            // The clone gets its own copy of the script module, so the two handlers do not share
            // one argument engine.
            result.m_scriptModule = (ConditionScriptHandlerScriptModule)result.m_scriptModule.Clone();

            // The copied module's Client must point at the clone, not the original.
            result.m_scriptModule.Client = result;

            // Drops any PropertyChanged handlers carried over from the original, so its
            // subscribers are not told about the clone's renames.
            result.PropertyChanged = null;

            return result;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is dirty.
        /// </summary>
        /// <value>
        /// true if this instance is dirty; otherwise, false.
        /// </value>
        public override bool IsDirty
        {
            // Any unsaved change to the script module makes the handler dirty.
            get { return m_scriptModule.IsDirty || base.IsDirty; }
        }

        /// <summary>
        /// When implemented in a derived class, gets the required data needed to serialize the target object.
        /// </summary>
        /// <param name="info">The information.</param>
        /// <param name="context">The context.</param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            Constraints.CheckNotNull(info, "info");

            base.GetObjectData(info, context);

            info.AddValue(NameProperty, m_name);
            info.AddValue(ScriptModuleProperty, m_scriptModule);
        }

        #region IArgumentHolder3 Members

        /// <summary>
        /// Gets the argument engine.
        /// </summary>
        /// <value>The argument engine.</value>
        [Browsable(false)]
        public IArgumentEngine ArgumentEngine
        {
            get { return m_scriptModule.ArgumentEngine; }
        }

        #endregion

        #region IArgumentHolder3endPropertyEditor Members

        /// <summary>
        /// Gets a value indicating whether the value Script Binder is read only.
        /// </summary>
        /// <value>Always true.</value>
        [Browsable(false)]
        public bool IsObjectBinderReadOnly
        {
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating whether the Run Script is read only.
        /// </summary>
        /// <value>true if this instance is read only; otherwise, false.</value>
        [Browsable(false)]
        public bool IsRunScriptReadOnly
        {
            get { return IsReadOnly; }
        }

        /// <summary>
        /// Gets a value indicating whether Argument Properties is read only.
        /// </summary>
        /// <value>The value which indicates that Argument Properties is read only.</value>
        [Browsable(false)]
        public bool IsArgumentPropertiesReadOnly
        {
            get { return true; }
        }

        #endregion

        #region IArgumentHolder2 Members

        /// <summary>
        /// Gets the owner object.
        /// </summary>
        /// <value>The owner object.</value>
        [Browsable(false)]
        public object OwnerObject
        {
            get { return this; }
        }

        /// <summary>
        /// Gets the context.
        /// </summary>
        /// <value>The context.</value>
        [Browsable(false)]
        public object Context
        {
            get { return this; }
        }

        #endregion

        #region IScriptModuleClient Members

        /// <summary>
        /// Gets the script module.
        /// </summary>
        /// <value>The script module.</value>
        [Browsable(false)]
        public ScriptModule ScriptModule
        {
            get { return m_scriptModule; }
        }

        /// <summary>
        /// Gets a value indicating whether script invocation is disabled.
        /// </summary>
        [Browsable(false)]
        public bool NoScriptInvoke
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the path.
        /// </summary>
        /// <param name="type">Object nformation type</param>
        /// <returns> path </returns>
        public string GetPath(PathType type)
        {
            return Name;
        }

        /// <summary>
        /// Gets the event source instance.
        /// </summary>
        /// <param name="itemName">Name of the item.</param>
        /// <returns>Event source instance.</returns>
        public object GetEventSourceInstance(string itemName)
        {
            return null;
        }

        /// <summary>
        /// Call on arguments changed.
        /// </summary>
        public void OnArgumentsChanged()
        {
            // Argument edits change the saved configuration, so the handler is marked dirty.
            IsDirty = true;
        }

        /// <summary>
        /// determine that this item in library or not.
        /// </summary>
        /// <returns>bool</returns>
        public bool IsLibraryStatus()
        {
            return false;
        }

        #endregion

        ///<summary>
        ///Принимает объект <see cref="Visitor"/> для обхода и передает объекту Visitor информацию об объекте.
        ///</summary>
        ///<param name="visitor">Объект Visitor для обхода элементов дерева объектов <see cref="Visitable"/>.</param>
        public override void AcceptVisitor(Visitor visitor)
        {
            // Walking down visits the script module. Walking up visits the owner, which may be
            // null.
            visitor.Visit(this, visitor.IsGoChild() ? new object[] { ScriptModule } : new object[] { Owner });
        }

        ///<summary>
        /// Gets or sets наименование скрипта.
        /// <para>
        /// Допустимо пустое значение.
        /// </para>
        /// </summary>
        ///<value>Наименование скрипта.</value>
        [SortIndex(0)]
        [LCategory("Basic")]
        [LDisplayName("Name")]
        [LDescription("ConditionScriptHandlerName")]
        public string Name
        {
            get { return m_name; }

            set
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);
                Constraints.CheckOPCPathPart(value, NameProperty);

                // The equality check comes before the uniqueness check, so assigning the current
                // name returns early instead of failing against the handler's own entry.
                // Comparison is ordinal and case-sensitive.
                if (m_name.Equals(value))
                {
                    return;
                }

                // With no owner the collection passed is null, so a detached handler is checked
                // only for the path-part rule.
                Constraints.CheckNameNotExist(value, Owner != null ? ((AttributeAlarmConditionType)Owner).ScriptHandlers : null, NameProperty);

                string oldName = m_name;

                // The transaction captures the old name before the field changes. When UndoPolicy
                // yields no transaction the rename still happens, with nothing to commit.
                using (Transaction transaction = PropertyCommand<string>.CreateTransaction(UndoPolicy,
                           StringUtilities.Format(Strings.ConditionScriptHandlerNameChanged, m_name),
                           this, NameProperty, m_name))
                {
                    m_name = value;
                    OnNameChanged(oldName);

                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
        }

        ///<summary>
        /// Gets полное имя элемента, определяющее его положение относительно корня дерева элементов, к которому 
        /// он принадлежит.
        ///</summary>
        ///<value>полное имя элемента.</value>
        [Browsable(false)]
        public string FullName
        {
            // For example, an owner with FullName "Tag1.Alarm" and Name "Handler" give
            // "Tag1.Alarm.Handler". Owner must implement INamed.
            get { return Owner != null ? ((INamed)Owner).FullName + "." + Name : Name; }
        }

        /// <summary>
        /// Gets a value indicating whether value is visible name.
        /// </summary>
        [Browsable(false)]
        public bool IsVisibleName
        {
            get { return true; }
        }

        ///<summary>
        /// Called when loading is complete.
        ///</summary>
        ///<param name="loadingType">The serialization type.</param>
        protected override void OnCompleteLoading(SerializationType loadingType)
        {
            // The deserialization constructor does not set Client, so it is set here before base
            // loading completes.
            m_scriptModule.Client = this;
            
            base.OnCompleteLoading(loadingType);
        }

        /// <summary>
        /// Called when <see cref="Owner"/> property value changed.
        /// </summary>
        protected override void OnOwnerChanged()
        {
            base.OnOwnerChanged();

            // Arguments are synced with the tag only once the handler sits under a condition that
            // itself has an owner, and never while an undo operation is active. Owner must be an
            // AlarmConditionType and its owner a TagDescriptorType, or the casts throw.
            if (Owner != null && Owner.Owner != null && !UndoPolicy.Current.IsActive)
            {
                AlarmConditionType alarmConditionType = ((AlarmConditionType)Owner);

                // Stale arguments are gathered first and removed in a second loop, so the
                // collection is not changed while it is being enumerated.
                List<Argument> invisibleArguments = new List<Argument>(m_scriptModule.ArgumentEngine.Arguments.Count);

                foreach (Argument argument in m_scriptModule.ArgumentEngine.Arguments)
                {
                    // An argument stays only if its name matches an attribute descriptor (the
                    // indexer yields null when none matches) or a sub-condition name.
                    if (((TagDescriptorType)alarmConditionType.Owner).AttributeDescriptors[argument.Name] == null &&
                        !IsContainsSubCondition(alarmConditionType.SubConditionList, argument.Name))
                    {
                        invisibleArguments.Add(argument);
                    }
                }

                foreach (Argument invisibleArgument in invisibleArguments)
                {
                    m_scriptModule.ArgumentEngine.Arguments.Remove(invisibleArgument);
                }

                // Attributes are added before sub-conditions, so a sub-condition whose name equals
                // an attribute name gets no argument of its own.
                foreach (AttributeDescriptor attributeDescriptor in ((TagDescriptorType)alarmConditionType.Owner).AttributeDescriptors)
                {
                    if (m_scriptModule.ArgumentEngine.Arguments.IndexByName(attributeDescriptor.Name) == -1)
                    {
                        m_scriptModule.ArgumentEngine.Arguments.Add(
                            new Argument(attributeDescriptor.Name, attributeDescriptor.UserName, attributeDescriptor.ValueType, false));
                    }
                }

                foreach (AlarmSubConditionType subCondition in alarmConditionType.SubConditionList)
                {
                    if (m_scriptModule.ArgumentEngine.Arguments.IndexByName(subCondition.Name) == -1)
                    {
                        m_scriptModule.ArgumentEngine.Arguments.Add(CreateSubConditionArgument(subCondition));
                    }
                }
            }
        }

        /// <summary>
        /// Called when <see cref="ProjectManaging.ProjectItemBoundObject.ProjectItem"/> property value changing.
        /// </summary>
        /// <param name="newProjectItem">New value <see cref="ProjectManaging.ProjectItemBoundObject.ProjectItem"/>.</param>
        protected override void OnProjectItemChanging(IProjectItem newProjectItem)
        {
            // Unregistering runs before the base call, while ProjectItem still holds the old item.
            // It happens only when detaching from a project.
            if (ProjectItem != null && newProjectItem == null)
            {
                var manager = (ConditionScriptHandlersManager)GetService(typeof(ConditionScriptHandlersManager));

                if (manager != null && m_scriptModule != null)
                {
                    manager.RemoveModule(m_scriptModule);
                }
            }

            base.OnProjectItemChanging(newProjectItem);
        }

        /// <summary>
        /// Called when <see cref="ProjectManaging.ProjectItemBoundObject.ProjectItem"/> property value changed.
        /// </summary>
        protected override void OnProjectItemChanged()
        {
            // Registration happens whenever the new ProjectItem is non-null, and only if the
            // manager service is found.
            if (ProjectItem != null)
            {
                var manager = (ConditionScriptHandlersManager)GetService(typeof(ConditionScriptHandlersManager));

                if (manager != null && m_scriptModule != null)
                {
                    manager.AddModule(m_scriptModule);
                }
            }

            base.OnProjectItemChanged();
        }

        ///<summary>
        /// Вызывается при изменении свойства <see cref="Name"/>.
        ///</summary>
        ///<param name="oldName">Старое значение свойства <see cref="Name"/>.</param>
        protected virtual void OnNameChanged(string oldName)
        {
            IsDirty = true;

            // Name-specific subscribers get NameChangedEventArgs carrying the old name. Generic
            // PropertyChanged subscribers are raised afterwards.
            if (PropertyChangedEventHandlerMap.CanInvoke(PropertyChangedEventHandlerMap, NameProperty))
            {
                PropertyChangedEventHandlerMap.InvokeHandler(PropertyChangedEventHandlerMap, NameProperty, this,
                    new NameChangedEventArgs(NameProperty, oldName));
            }

            // The delegate is copied first so an unsubscribe between the null check and the call
            // cannot leave a null delegate.
            var eh = PropertyChanged;

            if (eh != null)
            {
                eh(this, new PropertyChangedEventArgs(NameProperty));
            }
        }

        internal void OnAttributeDescriptorsChanged(AttributeDescriptor oldItem, AttributeDescriptor newItem,
            CollectionChangeAction action)
        {
            if (action == CollectionChangeAction.Add)
            {
                IArgumentCollection arguments = m_scriptModule.ArgumentEngine.Arguments;

                Dictionary<string, string> dictionary = new Dictionary<string, string>();

                foreach (Argument argument in arguments)
                {
                    // Dictionary.Add throws if two existing arguments share a name, so argument
                    // names must already be unique.
                    dictionary.Add(argument.Name, argument.NameAlias);
                }

                // On a name clash the new argument gets a name made unique against the existing
                // argument names.
                if (arguments.IndexByName(newItem.Name) >= 0)
                {
                    IList<string> names = new List<string>(dictionary.Keys);

                    string name = ArrayUtilities.CreateUniqueName(names, newItem.Name);

                    IList<string> aliases = new List<string>(dictionary.Values);

                    // The alias is made unique against the existing argument aliases.
                    string nameAlias = ArrayUtilities.CreateUniqueName(aliases, newItem.UserName);

                    arguments.Add(new Argument(name, nameAlias, newItem.ValueType, false));
                }
                else
                {
                    arguments.Add(new Argument(newItem.Name, newItem.UserName, newItem.ValueType, false));
                }
            }
            else if (action == CollectionChangeAction.Remove)
            {
                // For Remove, oldItem must be non-null. A missing argument is ignored.
                int argumentIndex =
                    m_scriptModule.ArgumentEngine.Arguments.IndexByName(
                        oldItem.Name);

                if (argumentIndex != -1)
                {
                    m_scriptModule.ArgumentEngine.Arguments.RemoveAt(argumentIndex);
                }
            }
            else if
                (action == CollectionChangeAction.Refresh &&
                 oldItem != null &&
                 newItem != null)
            {
                int argumentIndex =
                    m_scriptModule.ArgumentEngine.Arguments.IndexByName(
                        oldItem.Name);

                if (argumentIndex != -1)
                {
                    // The builder starts from the existing argument, so only script name, alias
                    // and type follow the new descriptor and its other settings are kept.
                    ArgumentBuilder builder =
                        new ArgumentBuilder(
                            m_scriptModule.ArgumentEngine
                                .Arguments[argumentIndex])
                            {
                                NameForScript = newItem.Name,
                                NameAlias = newItem.UserName,
                                TypeCode =
                                    newItem.
                                        ValueType
                            };

                    m_scriptModule.ArgumentEngine.Arguments[argumentIndex] =
                        builder.ToArgument();
                }
            }
        }

        internal void OnAlarmSubConditionTypeChanged(AlarmSubConditionType oldItem, AlarmSubConditionType newItem, CollectionChangeAction action)
        {
            if (action == CollectionChangeAction.Add)
            {
                // Unlike attribute additions, the sub-condition name is used as is, with no
                // uniqueness check.
                m_scriptModule.ArgumentEngine.Arguments.Add(CreateSubConditionArgument(newItem));
            }
            else if (action == CollectionChangeAction.Remove)
            {
                int argumentIndex =
                    m_scriptModule.ArgumentEngine.Arguments.IndexByName(
                        oldItem.Name);

                if (argumentIndex != -1)
                {
                    m_scriptModule.ArgumentEngine.Arguments.RemoveAt(argumentIndex);
                }
            }
            else if
                (action == CollectionChangeAction.Refresh &&
                 oldItem != null &&
                 newItem != null)
            {
                int argumentIndex =
                    m_scriptModule.ArgumentEngine.Arguments.IndexByName(
                        oldItem.Name);

                if (argumentIndex != -1)
                {
                    // The argument is rebuilt from the new sub-condition, so any setting not made
                    // by CreateSubConditionArgument goes back to its default.
                    m_scriptModule.ArgumentEngine.Arguments[argumentIndex] =
                        CreateSubConditionArgument(newItem);
                }
            }
        }

        private static Argument CreateSubConditionArgument(AlarmSubConditionType subCondition)
        {
            // Sub-condition arguments are object-typed, use the sub-condition name as alias, and
            // take a wrapper around the sub-condition itself as default value.
            ArgumentBuilder argumentBuilder =
                new ArgumentBuilder(subCondition.Name,
                    Ralvatix.Tools.AttributeValue.TypeCode.Object)
                    {
                        NameAlias = subCondition.Name,
                        DefaultValue = new AttributeValue(new ArgumentSubConditionWrapper(subCondition))
                    };

            return argumentBuilder.ToArgument();
        }

        private static bool IsContainsSubCondition(IEnumerable<AlarmSubConditionType> subConditions, string name)
        {
            // Names match exactly, and an empty list gives false.
            foreach (AlarmSubConditionType subCondition in subConditions)
            {
                if (subCondition.Name == name)
                {
                    return true;
                }
            }

            return false;
        }
    }
}

/*
 * Represents a named project macro whose script module is compiled and run on demand, with
 * undoable design-time edits of its name and auto-start flag. Name and IsRunWhenStart changes go
 * through PropertyCommand transactions and raise change events stored in
 * PropertyChangedEventHandlerMap. CurrentState reports Run, Stopping and Stopped to StateChanged
 * subscribers. Start runs the script synchronously: it asks the owning MacroManager for a
 * MacroScript, runs it, then stops, disposes and clears it inside one undo transaction sequence.
 * PendStop uses the m_scriptLock that Start also takes, and asks a running script to stop;
 * Initialize must run after construction, loading and cloning so the module exists and points back
 * at this macro.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.ConditionManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.ScriptManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.SCADA.Core.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.Arguments;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using Visitor = Ralvatix.Tools.TreeWalking.Visitor;

namespace Ralvatix.SCADA.Core.Macros
{
    /// <summary>
    /// Serialized through GetObjectData and the protected serialization constructor, which store
    /// the name, the auto-start flag and the script module but not the run state.
    /// </summary>
    [Serializable]
    public class Macro : ProjectItemBoundObject, INamed, IParent, IArgumentHolder3, IScriptModuleClient
    {
        /// <summary>
        /// Run-time lifecycle of one Start call: Run while the script executes, Stopping once
        /// PendStop reached a live script, Stopped otherwise. Stopped is the zero value, so new and
        /// deserialized macros begin in it.
        /// </summary>
        public enum State
        {
            Stopped,
            Stopping,
            Run
        }

        /// <summary>
        /// Each key names its property in three places: serialization entries, the handler map and
        /// the undo PropertyCommand.
        /// </summary>
        private const String NameProperty = "Name";
        private const String IsRunWhenStartProperty = "IsRunWhenStart";
        private const String StateProperty = "State";

        private String m_name;
        private bool m_isRunWhenStart;
        private State m_currentState;
        /// <summary>
        /// Holds the script source, imports and argument engine of the macro; Initialize creates it
        /// when absent, and it is serialized under the key m_scriptModule.
        /// </summary>
        private MacroScriptModule m_scriptModule;
        /// <summary>
        /// Set only while Start is running a script, between manager.StartScript and the end of
        /// Start's finally block.
        /// </summary>
        private MacroScript m_script;
        private readonly Object m_scriptLock = new Object();

        #region IDesignObserverReadOnly members

        /// <summary>
        /// Handlers are kept per property key in PropertyChangedEventHandlerMap rather than in
        /// delegate fields; NameChanged subscribers receive NameChangedEventArgs that carry the
        /// previous name.
        /// </summary>
        [Browsable(false)]
        public event PropertyChangedEventHandler NameChanged
        {
            add { PropertyChangedEventHandlerMap.AddHandler(NameProperty, value); }
            remove { PropertyChangedEventHandlerMap.RemoveHandler(PropertyChangedEventHandlerMap, NameProperty, value); }
        }

        [Browsable(false)]
        public event PropertyChangedEventHandler IsRunWhenStartChanged
        {
            add { PropertyChangedEventHandlerMap.AddHandler(IsRunWhenStartProperty, value); }
            remove
            {
                PropertyChangedEventHandlerMap.RemoveHandler(PropertyChangedEventHandlerMap, IsRunWhenStartProperty, value);
            }
        }

        [Browsable(false)]
        public event PropertyChangedEventHandler StateChanged
        {
            add { PropertyChangedEventHandlerMap.AddHandler(StateProperty, value); }
            remove { PropertyChangedEventHandlerMap.RemoveHandler(PropertyChangedEventHandlerMap, StateProperty, value); }
        }

        #endregion

        /// <summary>
        /// Rejects a null or empty name and builds the default script module through Initialize;
        /// uniqueness among sibling macros is checked only by the Name setter.
        /// </summary>
        public Macro(String name)
        {
            Constraints.CheckNotNullOrEmpty(name, "name");
            m_name = name;
            Initialize();
        }

        /// <summary>
        /// Restores what GetObjectData wrote but does not call Initialize, so the module's Client
        /// is not set until OnCompleteLoading runs.
        /// </summary>
        protected Macro(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Constraints.CheckNotNull(info, "info");
            m_name = info.GetString(NameProperty);
            m_isRunWhenStart = info.GetBoolean(IsRunWhenStartProperty);
            m_scriptModule = (MacroScriptModule) info.GetValue("m_scriptModule", typeof (MacroScriptModule));
        }

        [SortIndex(9)]
        [LDisplayName("Name")]
        [LCategory("Basic")]
        [LDescription("MacroName")]
        public String Name
        {
            get { return m_name; }
            set
            {
                // Order of checks: edits outside design mode are refused, the value must be a
                // valid OPC path part, an unchanged value returns early, and a duplicate check
                // runs only when the macro already has a manager as owner.
                Constraints.CheckNotIsReadOnly(IsReadOnly);
                Constraints.CheckOPCPathPart(value, NameProperty);
                // Assigning the current name returns before the duplicate check, raises no event
                // and records no undo step.
                if (m_name.Equals(value))
                {
                    return;
                }
                if (Owner != null)
                {
                    Constraints.CheckNameNotExist(value, ((MacroManager) Owner).Macros, NameProperty);
                }
                String oldName = m_name;
                // The transaction records the old value under NameProperty before the field
                // changes, so undo can restore it; when CreateTransaction returns null the change
                // is applied and nothing is committed.
                using (
                    Transaction trans = PropertyCommand<String>.CreateTransaction(UndoPolicy,
                                                                                  String.Format(CultureInfo.InvariantCulture,
                                                                                                Strings.MacroNameChanged,
                                                                                                m_name), this, NameProperty,
                                                                                  m_name))
                {
                    // The field is set before OnNameChanged so handlers read the new Name while
                    // the event args still hold oldName.
                    m_name = value;
                    OnNameChanged(oldName);
                    if (trans != null)
                    {
                        trans.Commit();
                    }
                }
            }
        }

        [SortIndex(20)]
        [LDisplayName("IsRunWhenStart")]
        [LCategory("Basic")]
        [LDescription("MacroIsRunWhenStart")]
        public Boolean IsRunWhenStart
        {
            get { return m_isRunWhenStart; }
            set
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);
                // Same pattern as Name: no-op on equal value, otherwise an undoable change, then a
                // dirty mark and change event.
                if (m_isRunWhenStart == value)
                {
                    return;
                }
                using (
                    Transaction trans = PropertyCommand<Boolean>.CreateTransaction(UndoPolicy,
                                                                                   String.Format(
                                                                                       CultureInfo.InvariantCulture,
                                                                                       Strings.MacroIsRunWhenStartChanged,
                                                                                       m_name), this, IsRunWhenStartProperty,
                                                                                   m_isRunWhenStart))
                {
                    m_isRunWhenStart = value;
                    OnIsRunWhenStartChanged();
                    if (trans != null)
                    {
                        trans.Commit();
                    }
                }
            }
        }

        [Browsable(false)]
        public override bool IsReadOnly
        {
            // Outside design mode a macro is read-only whatever the base flag says; in design mode
            // the base flag decides.
            get { return !IsDesignMode || base.IsReadOnly; }
        }

        [Browsable(false)]
        public State CurrentState
        {
            get { return m_currentState; }
            // Assigns and notifies on every set, even for an unchanged value, so one run raises
            // StateChanged at least twice, for Run and for Stopped.
            private set
            {
                m_currentState = value;
                if (PropertyChangedEventHandlerMap.CanInvoke(PropertyChangedEventHandlerMap, StateProperty))
                {
                    PropertyChangedEventHandlerMap.InvokeHandler(PropertyChangedEventHandlerMap, StateProperty, this,
                                                                 new PropertyChangedEventArgs(StateProperty));
                }
            }
        }

        /// <summary>
        /// Blocks the calling thread until the script has run, been stopped and been disposed.
        /// Without a MacroManager owner it returns at once and the state stays as it was.
        /// </summary>
        public void Start()
        {
            var manager = ((MacroManager) Owner);
            if (manager == null)
            {
                return;
            }
            // Run is reported before a script exists, so subscribers see Run and then Stopped even
            // when StartScript yields null.
            CurrentState = State.Run;
            Object undoTransaction = null;
            // Changes made by the script are grouped into one undo sequence named after the macro,
            // so a single undo reverts the whole run; CanUndo is queried again before committing.
            if (Project.Instance.UndoPolicy.CanUndo())
            {
                undoTransaction = Project.Instance.UndoPolicy.BeginTransactionSequence(StringUtilities.Format(Strings.MacroCommandUndo, Name));
            }
            try
            {
                // StartScript may return null; then nothing runs, but the finally block still
                // commits the sequence and resets the state.
                m_script = manager.StartScript(this);
                if (m_script != null)
                {
                    m_script.Run();
                }
            }
            finally
            {
                // PendStop goes out before Dispose, so each script instance is asked to stop
                // before RunScript.Dispose calls _Stop and AfterStop on it.
                if (m_script != null)
                {
                    m_script.PendStop();
                    m_script.Dispose();
                }
                if (Project.Instance.UndoPolicy.CanUndo())
                {
                    Project.Instance.UndoPolicy.CommitTransactionSequence(undoTransaction);
                }
                // Once the field is null under the lock, PendStop finds no script and leaves the
                // state alone; Stopped is then set outside the lock.
                lock (m_scriptLock)
                {
                    m_script = null;
                }
                CurrentState = State.Stopped;
            }
        }

        /// <summary>
        /// Holds the lock under which Start clears the script, so Stopping never follows Stopped.
        /// </summary>
        public void PendStop()
        {
            lock (m_scriptLock)
            {
                // When no run is in progress the method does nothing and the state is left
                // unchanged.
                MacroScript script = m_script;
                if (script != null)
                {
                    script.PendStop();
                    CurrentState = State.Stopping;
                }
            }
        }

        /// <summary>
        /// The script module's dirty flag is cleared along with the macro's own, before the base
        /// resets the rest.
        /// </summary>
        protected override void ResetDirtyRecursive()
        {
            m_scriptModule.IsDirty = false;
            base.ResetDirtyRecursive();
        }

        /// <summary>
        /// Creates the script module if loading produced none and reattaches its Client to this
        /// instance before the base finishes loading.
        /// </summary>
        protected override void OnCompleteLoading(SerializationType loadingType)
        {
            Initialize();
            base.OnCompleteLoading(loadingType);
        }

        /// <summary>
        /// Hands the script module to the owning manager once the macro is registered; the cast
        /// requires Owner to be a MacroManager.
        /// </summary>
        protected override void OnRegistered()
        {
            base.OnRegistered();
            ((MacroManager) Owner).AddModule(m_scriptModule);
        }

        /// <summary>
        /// The module is withdrawn from the manager only when the macro is actually removed
        /// (isRemove), and before the base unregisters it.
        /// </summary>
        protected override void OnUnregistered(bool isRemove)
        {
            if (isRemove)
            {
                ((MacroManager) Owner).RemoveModule(m_scriptModule);
            }
            base.OnUnregistered(isRemove);
        }

        #region Implementation of IParent

        [Browsable(false)]
        public object Parent
        {
            get { return Owner; }
        }

        /// <summary>
        /// Downward walks get the script module as the single child; upward walks get the owner, so
        /// tree walkers can move between manager, macro and module.
        /// </summary>
        public override void AcceptVisitor(Visitor visitor)
        {
            var children = new ArrayList();
            if (visitor.IsGoChild())
            {
                children.Add(m_scriptModule);
            }
            else
            {
                children.Add(Owner);
            }
            visitor.Visit(this, children.ToArray());
        }

        #endregion

        /// <summary>
        /// The copy gets its own clone of the script module, and Initialize makes the copy, not the
        /// original, that module's Client.
        /// </summary>
        public override object Clone()
        {
            var result = (Macro) base.Clone();
            result.m_scriptModule = (MacroScriptModule) m_scriptModule.Clone();
            result.Initialize();
            return result;
        }

        /// <summary>
        /// Writes the name, the auto-start flag and the script module; m_currentState and m_script
        /// are not stored.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            Constraints.CheckNotNull(info, "info");
            info.AddValue(NameProperty, m_name);
            info.AddValue(IsRunWhenStartProperty, m_isRunWhenStart);
            info.AddValue("m_scriptModule", m_scriptModule);
        }

        [Browsable(false)]
        public IArgumentEngine ArgumentEngine
        {
            get { return m_scriptModule.ArgumentEngine; }
        }

        [Browsable(false)]
        public bool IsObjectBinderReadOnly
        {
            get { return true; }
        }

        [Browsable(false)]
        public bool IsRunScriptReadOnly
        {
            get { return true; }
        }

        [Browsable(false)]
        public bool IsArgumentPropertiesReadOnly
        {
            get { return true; }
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
        public ScriptModule ScriptModule
        {
            get { return m_scriptModule; }
        }

        [Browsable(false)]
        public bool NoScriptInvoke
        {
            get { return false; }
        }

        #region Implementation of IScriptModuleClient

        /// <summary>
        /// PathType.Name yields the bare name; other path types prefix the bound project item, so
        /// item Plant and macro Fill give Plant.Fill, and no project item falls back to Fill.
        /// </summary>
        public String GetPath(PathType type)
        {
            if (type == PathType.Name)
            {
                return Name;
            }
            if (ProjectItem == null)
            {
                return Name;
            }
            return ProjectItem.Name + "." + Name;
        }

        /// <summary>
        /// Macros expose no event sources to scripts, so every item name maps to null.
        /// </summary>
        public Object GetEventSourceInstance(String itemName)
        {
            return null;
        }

        #endregion

        #region IArgumentHolder3 Members

        public void OnArgumentsChanged()
        {
        }

        public bool IsLibraryStatus()
        {
            return false;
        }

        #endregion

        #region Implementation of INamed

        public String FullName
        {
            get { return Name; }
        }

        public Boolean IsVisibleName
        {
            get { return true; }
        }

        #endregion

        /// <summary>
        /// Marks the macro dirty and raises NameChanged with NameChangedEventArgs carrying the
        /// previous name.
        /// </summary>
        protected virtual void OnNameChanged(String oldName)
        {
            IsDirty = true;
            if (PropertyChangedEventHandlerMap.CanInvoke(PropertyChangedEventHandlerMap, NameProperty))
            {
                PropertyChangedEventHandlerMap.InvokeHandler(PropertyChangedEventHandlerMap, NameProperty, this,
                                                             new NameChangedEventArgs(NameProperty, oldName));
            }
        }

        /// <summary>
        /// Marks the macro dirty and raises IsRunWhenStartChanged with plain
        /// PropertyChangedEventArgs.
        /// </summary>
        protected virtual void OnIsRunWhenStartChanged()
        {
            IsDirty = true;
            if (PropertyChangedEventHandlerMap.CanInvoke(PropertyChangedEventHandlerMap, IsRunWhenStartProperty))
            {
                PropertyChangedEventHandlerMap.InvokeHandler(PropertyChangedEventHandlerMap, IsRunWhenStartProperty, this,
                                                             new PropertyChangedEventArgs(IsRunWhenStartProperty));
            }
        }

        /// <summary>
        /// Builds the default module only when none exists: an argument engine with bound values, a
        /// reference to Ralvatix.SCADA.Core.dll and imports of the object model namespaces, so
        /// macro scripts can use those types unqualified. Client is set on every call, including
        /// for modules that came from deserialization or Clone.
        /// </summary>
        private void Initialize()
        {
            if (m_scriptModule == null)
            {
                m_scriptModule = new MacroScriptModule(new ArgumentEngineWithBoundValues());
                m_scriptModule.SetUserReferences(new[] {"Ralvatix.SCADA.Core.dll"});
                m_scriptModule.AddImport("Ralvatix.ObjectModel.AttributeManaging");
                m_scriptModule.AddImport("Ralvatix.ObjectModel.Binding");
                m_scriptModule.AddImport("Ralvatix.ObjectModel.ConditionManaging");
                m_scriptModule.AddImport("Ralvatix.ObjectModel.NotificationManaging");
                m_scriptModule.AddImport("Ralvatix.ObjectModel.PresentationManaging");
                m_scriptModule.AddImport("Ralvatix.ObjectModel.ProjectManaging");
                m_scriptModule.AddImport("Ralvatix.ObjectModel.ScriptManaging");
                m_scriptModule.AddImport("Ralvatix.ObjectModel.TagManaging");
                m_scriptModule.AddImport("Ralvatix.ObjectModel.Trees");
                m_scriptModule.AddImport("Ralvatix.Tools.UIBlocks");
            }
            m_scriptModule.Client = this;
        }
    }
}

/*
 * A named, serializable script handler owned by a tag descriptor type. It owns a
 * TagScriptHandlerScriptModule whose argument list mirrors the owner's attribute descriptors. The
 * module's Client is pointed back at this handler on construction, on clone and after loading. The
 * module is registered with the TagScriptHandlerManager service while the handler is bound to a
 * project item. Arguments are reconciled in full when the owner changes, and
 * OnAttributeDescriptorsChanged applies single descriptor edits later on. A rename goes through an
 * undo transaction and raises NameChanged.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Collections.Generic;
using System.Security.Permissions;
using System.Runtime.Serialization;
using Ralvatix.Tools;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.Arguments;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.Collections;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.AttributeManaging;

namespace Ralvatix.ObjectModel.ScriptHandlers {
	/// <summary>
	/// Summary description for TagScriptHandler.
	/// </summary>
	[Serializable]
	public class TagScriptHandler : ProjectItemBoundObject, IArgumentHolder3, IScriptModuleClient, INamed {
		public TagScriptHandler(string name)
			: this(name, new string[] { })
		{
		}

		/// <summary>
		/// The name must be non-null and non-empty; the new module starts with this handler as its
		/// Client.
		/// </summary>
		public TagScriptHandler(string name, string[] attributesToStartScript)
		{
			Constraints.CheckNotNullOrEmpty(name, "name");
			Constraints.CheckNotNull(attributesToStartScript, "attributesToStartScript");
			m_name = name;
			m_scriptModule = new TagScriptHandlerScriptModule();
			m_scriptModule.Client = this;
		}

		/// <summary>
		/// The deserialization constructor restores the name and module but not the module's
		/// Client; OnCompleteLoading sets that.
		/// </summary>
		protected TagScriptHandler(SerializationInfo info, StreamingContext context) : base(info,context) {
			Constraints.CheckNotNull(info, "info");
			m_name = info.GetString(NameProperty);
			m_scriptModule = (TagScriptHandlerScriptModule)info.GetValue(ScriptModuleProperty, typeof(TagScriptHandlerScriptModule));
		}

		
		
		#region TarnHidden
		/// <summary>
		/// The module's flag is cleared too, because IsDirty also reports true whenever the module
		/// is dirty.
		/// </summary>
		protected override void ResetDirtyRecursive() {
			if(m_scriptModule != null)
				m_scriptModule.IsDirty = false;
			base.ResetDirtyRecursive();
		}
		#endregion

		/// <summary>
		/// The module is cloned separately and re-pointed at the copy, so script edits on the clone
		/// stay out of the source's module.
		/// </summary>
		public override object Clone() {
			TagScriptHandler cloned = (TagScriptHandler)base.Clone();
			cloned.m_scriptModule = (TagScriptHandlerScriptModule)cloned.m_scriptModule.Clone();
			cloned.m_scriptModule.Client = cloned;
			return cloned;
		}

		/// <summary>
		/// The handler counts as dirty when either its script module or the base object is dirty.
		/// </summary>
		public override bool IsDirty {
			get {
				if(m_scriptModule.IsDirty)
					return true;
				return base.IsDirty;
			}
		}

		[SecurityPermission(SecurityAction.Demand, SerializationFormatter=true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context) {
			Constraints.CheckNotNull(info, "info");
			base.GetObjectData(info, context);
			info.AddValue(NameProperty, m_name);
			info.AddValue(ScriptModuleProperty, m_scriptModule);
		}

		#region IArgumentHolder3 Members

		[Browsable(false)]
		public IArgumentEngine ArgumentEngine {
			get {
				return m_scriptModule.ArgumentEngine;
			}
		}

		[Browsable(false)]
		public bool IsObjectBinderReadOnly {
			get {
				return true;
			}
		}

		[Browsable(false)]
		public bool IsRunScriptReadOnly {
			get {
				return IsReadOnly;
			}
		}

		[Browsable(false)]
		public bool IsArgumentPropertiesReadOnly {
			get {
				return true;
			}
		}
		[Browsable(false)]
		public object OwnerObject {
			get {
				return this;
			}
		}
		#endregion

		#region IArgumentHolder2 Members
		[Browsable(false)]
		public object Context {
			get {
				return this;
			}
		}

		#endregion

		#region IArgumentHolder Members

		[Browsable(false)]
		public ScriptModule ScriptModule {
			get {
				return m_scriptModule;
			}
		}

		[Browsable(false)]
		public bool NoScriptInvoke {
			get {
				return false;
			}
		}

		#endregion

		#region IScriptModuleClient Members

		public string GetPath(PathType type) {
			return this.Name;
		}

		public object GetEventSourceInstance(string itemName) {
			return null;
		}

		#endregion

		/// <summary>
		/// Calls when script arguments changed.
		/// </summary>
		public void OnArgumentsChanged() {
			IsDirty = true;
		}

		#region IHack Members

		public bool IsLibraryStatus() {
			return true;
		}

		#endregion

		#region IVisitable Members

		/// <summary>
		/// A visitor going down is handed the script module as the only child; otherwise it is sent
		/// up to the Owner.
		/// </summary>
		public override void AcceptVisitor(Visitor visitor) {
			visitor.Visit(this, (visitor.IsGoChild()) ? new object[] { ScriptModule } : new object[] { this.Owner });
		}

		#endregion

		const string NameProperty		= "Name";
		const string ScriptModuleProperty = "ScriptModule";

		#region Private Members

		/// <summary>
		/// Deserialization leaves the module without a Client, so it is linked back here once
		/// loading completes.
		/// </summary>
		protected override void OnCompleteLoading(SerializationType loadingType) {
			base.OnCompleteLoading(loadingType);
			m_scriptModule.Client = this;
		}

		/// <summary>
		/// Reconciliation runs only when there is an owner and UndoPolicy.Current is not active.
		/// The owner must be a TagDescriptorType or the cast throws.
		/// </summary>
		protected override void OnOwnerChanged() {
			base.OnOwnerChanged();
			if(Owner != null && !UndoPolicy.Current.IsActive) {
				TagDescriptorType tagDescriptorType = (TagDescriptorType)Owner;
				// Stale arguments are collected first and removed afterwards, so the list is not
				// changed while it is being indexed.
				List<Argument> oldArguments = new List<Argument>(m_scriptModule.ArgumentEngine.Arguments.Count);
				for(int i = 0; i < m_scriptModule.ArgumentEngine.Arguments.Count; i++) {
					Argument argument = m_scriptModule.ArgumentEngine.Arguments[i];
					if(tagDescriptorType.AttributeDescriptors[argument.Name] == null)
						oldArguments.Add(argument);
				}
				foreach(Argument argument in oldArguments)
					m_scriptModule.ArgumentEngine.Arguments.Remove(argument);

				// For example, arguments {A, B} with descriptors {B, C} become {B, C}: A is
				// removed, C is appended with the descriptor's user name and value type, and B is
				// kept.
				foreach(AttributeDescriptor attributeDescriptor in tagDescriptorType.AttributeDescriptors) {
					if(m_scriptModule.ArgumentEngine.Arguments.IndexByName(attributeDescriptor.Name) == -1) {
						m_scriptModule.ArgumentEngine.Arguments.Add(new Argument(attributeDescriptor.Name, attributeDescriptor.UserName, 
							attributeDescriptor.ValueType, false));
					}
				}
			}
		}

		/// <summary>
		/// When the handler leaves its project item (current set, new null), the module is
		/// unregistered from the manager before the base handles the change.
		/// </summary>
		protected override void OnProjectItemChanging(IProjectItem newProjectItem) {
			if(ProjectItem != null && newProjectItem == null) {
				TagScriptHandlerManager manager = (TagScriptHandlerManager)GetService(typeof(TagScriptHandlerManager));
				if(manager != null && m_scriptModule != null)
					manager.RemoveModule(m_scriptModule);
			}
			base.OnProjectItemChanging(newProjectItem);
		}

		/// <summary>
		/// Once bound to a project item, the module is registered with the manager, if that service
		/// is available.
		/// </summary>
		protected override void OnProjectItemChanged() {
			if(ProjectItem != null) {
				TagScriptHandlerManager manager = (TagScriptHandlerManager)GetService(typeof(TagScriptHandlerManager));
				if(manager != null && m_scriptModule != null)
					manager.AddModule(m_scriptModule);
			}
			base.OnProjectItemChanged();
		}

		#region Events
		/// <summary>
		/// Notifies object events subscribers about name changed.
		/// </summary>
		protected virtual void OnNameChanged(string oldName) {
			IsDirty = true;
			if(PropertyChangedEventHandlerMap.CanInvoke(PropertyChangedEventHandlerMap, NameProperty)) {
				PropertyChangedEventHandlerMap.InvokeHandler(PropertyChangedEventHandlerMap, NameProperty, this, new NameChangedEventArgs(NameProperty, oldName));
			}
		}

		/// <summary>
		/// Add appends an argument built from the new descriptor. Remove drops the argument named
		/// after the old descriptor and does nothing if there is none. Refresh needs both items.
		/// </summary>
		internal void OnAttributeDescriptorsChanged(AttributeDescriptor oldItem, AttributeDescriptor newItem, CollectionChangeAction action) {
			if(action == CollectionChangeAction.Add) {
				//We dont need check collisions because of, names of arguments are not visible in a script. 
				//They must be unique only.
				m_scriptModule.ArgumentEngine.Arguments.Add(new Argument(newItem.Name, newItem.UserName, 
					newItem.ValueType, false));
			}
			else if(action == CollectionChangeAction.Remove) {
				int index = m_scriptModule.ArgumentEngine.Arguments.IndexByName(oldItem.Name);
				if(index != -1)
					m_scriptModule.ArgumentEngine.Arguments.RemoveAt(index);
			}
			else if(action == CollectionChangeAction.Refresh && oldItem != null && newItem != null) {
				// The existing argument is rebuilt through ArgumentBuilder, so only its script
				// name, alias and type change. It is then written back at the same index.
				int index = m_scriptModule.ArgumentEngine.Arguments.IndexByName(oldItem.Name);
				if(index != -1) {
					ArgumentBuilder ab = new ArgumentBuilder(m_scriptModule.ArgumentEngine.Arguments[index]);
					ab.NameForScript = newItem.Name;
					ab.NameAlias = newItem.UserName;
					ab.TypeCode = newItem.ValueType;
					m_scriptModule.ArgumentEngine.Arguments[index] = ab.ToArgument();
				}
			}	
		}

		#endregion Events

		#endregion

		#region Properties

		/// <summary>
		/// Name of tag script handler.
		/// </summary>
		[Ralvatix.Tools.PropertyGridCustomize.SortIndex(0),
		LCategory("Basic"),
		LDisplayName(NameProperty),
		LDescription("TagScriptHandlerName")]
		public string Name {
			get {
				return m_name;
			}
			// The read-only and path-part checks run before the equality test. Setting the current
			// name returns early, with no transaction and no NameChanged.
			set{
				Constraints.CheckNotIsReadOnly(IsReadOnly);
				Constraints.CheckOPCPathPart(value, NameProperty);
				if(m_name.Equals(value))
					return;
				// Uniqueness is checked against the owner's handler collection; with no owner, a
				// null collection is passed.
				Constraints.CheckNameNotExist(value, Owner != null ? ((TagDescriptorType)Owner).TagScriptHandlers : null, NameProperty);
				string oldName = m_name;
				// The transaction records the old name for undo. It is committed only after the
				// name changes and listeners are told; when no transaction is created, the change
				// still happens.
				using(Transaction transaction = PropertyCommand<string>.CreateTransaction(
					UndoPolicy,
					StringUtilities.Format(Strings.TagScriptHandlerNameChanged, m_name),
					this, NameProperty, m_name)) {
					m_name = value;
					OnNameChanged(oldName);
					if(transaction != null) {
						transaction.Commit();
					}
				}		
			}
		}

		[Browsable(false)]
		public string FullName {
			get {
				// For example, owner "Tank1" and handler "Alarm" give "Tank1.Alarm". The owner
				// must implement INamed.
				return Owner != null ? ((INamed)Owner).FullName + "." + Name : Name;
			}
		}

		[Browsable(false)]
		public bool IsVisibleName {
			get {
				return true;
			}
		}

		private string m_name;
		private TagScriptHandlerScriptModule m_scriptModule;

		[Browsable(false)]
		public virtual event PropertyChangedEventHandler NameChanged {
			add {
				PropertyChangedEventHandlerMap.AddHandler(NameProperty, value);
			}
			remove {
				PropertyChangedEventHandlerMap.RemoveHandler(PropertyChangedEventHandlerMap, NameProperty, value);
			}
		}

		#endregion

	}
}

/*
 * Extends an alarm condition type with a list of condition script handlers and the name of the
 * active one. Initialize wraps the list in a ConditionScriptHandlerCollection bound to this
 * instance and registers each handler as a child. The public constructors call Initialize at once,
 * while deserialization defers it to OnCompleteLoading. Changes to the condition's sub-condition
 * types and to attribute descriptors are forwarded to every handler, and handler changes come back
 * through OnConditionScriptHandlersChanged.
 */
using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.ConditionManaging.ConditionScriptHandlers;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.TreeWalking;
using System.ComponentModel;
using System.Runtime.Serialization;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Collections;
using System.Linq;

namespace Ralvatix.ObjectModel.ConditionManaging
{
	/// <summary>
	/// This AlarmConditionType is used for special alarm conditions requiring ScriptOnCondition
	/// </summary>
	[Serializable]
	public sealed class AttributeAlarmConditionType : AlarmConditionType
	{
		#region Fields

		/// <summary>
		/// Holds a handler name only; nothing in this class checks it against the handler list.
		/// </summary>
		private string m_activeScriptHandler;

		private ConditionScriptHandlerCollection m_conditionHandlersCollection;
		/// <summary>
		/// Backing list shared with m_conditionHandlersCollection, which Initialize builds over it.
		/// </summary>
		private IList<ConditionScriptHandler> m_conditionHandlersList;
		#endregion

		#region Events

		/// <summary>
		/// Raised by OnConditionScriptHandlersChanged with the action and the new item.
		/// </summary>
		[Browsable(false)]
		public event CollectionChangeEventHandler ConditionScriptHandlersChanged;
		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="AttributeAlarmConditionType"/> class with specific name.
		/// </summary>
		/// <param name="name">The name.</param>
		public AttributeAlarmConditionType(string name)
			: base(name)
		{
			m_conditionHandlersList = new List<ConditionScriptHandler>();
			Initialize();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AttributeAlarmConditionType"/> class.
		/// </summary>
		/// <remarks>
		/// This constructor is called by Deserializer after it deserializes all project.
		/// </remarks>
		public AttributeAlarmConditionType(string name, string comment, bool acknowledgeRequired, IList<AlarmSubConditionType> subConditions, IList<ConditionScriptHandler> scriptHandlers)
			: base(name, comment, acknowledgeRequired, subConditions)
		{
			// The caller's list is used as is, not copied, so later changes to it show up in the
			// collection.
			m_conditionHandlersList = scriptHandlers;
			Initialize();
		}

		private AttributeAlarmConditionType(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// These keys must match those written in GetObjectData; the collection wrapper is
			// rebuilt later, in OnCompleteLoading, not here.
			m_conditionHandlersList = (List<ConditionScriptHandler>)info.GetValue("ConditionHandlers", typeof(List<ConditionScriptHandler>));
			m_activeScriptHandler = info.GetString("ActiveScriptHandler");
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets a <see cref="ConditionScriptHandlerCollection"/> by which we could control OnCondition method.
		/// </summary>
		[Browsable(false)]
		public ConditionScriptHandlerCollection ScriptHandlers
		{
			get
			{
				return m_conditionHandlersCollection;
			}
			// Only the wrapper is replaced; ConditionHandlersList still refers to the existing
			// list.
			internal set
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly);
				Constraints.CheckNotNull(value, "value");
				m_conditionHandlersCollection = value;
			}
		}

		[Browsable(false)]
		public string ActiveScriptHandler
		{
			get => m_activeScriptHandler;
			set => m_activeScriptHandler = value;
		}

		#endregion

		#region Internal Properties

		[Browsable(false)]
		internal IList<ConditionScriptHandler> ConditionHandlersList
		{
			get
			{
				return m_conditionHandlersList;
			}
		}
		#endregion

		#region Internal Methods

		/// <summary>
		/// Called when child <see cref="AttributeDescriptor"/> object of our owner
		/// <see cref="AttributeSetType"/> node changed.
		/// </summary>
		/// <param name="oldItem">Old item.</param>
		/// <param name="newItem">New item.</param>
		/// <param name="action">Action being made.</param>
		internal void OnAttributeDescriptorsChanged(AttributeDescriptor oldItem, AttributeDescriptor newItem, CollectionChangeAction action)
		{
			// Forwards the change to every handler so each can react to the attribute change.
			foreach (ConditionScriptHandler handler in m_conditionHandlersList)
			{
				handler.OnAttributeDescriptorsChanged(oldItem, newItem, action);
			}
		}
		#endregion

		#region Protected Methods

		protected override AlarmConditionType CloneWithContext(CloneContext context)
		{
			var clone = (AttributeAlarmConditionType)base.CloneWithContext(context);

			// Each handler is cloned and its script module marked dirty, so the clone shares no
			// handler objects with the original.
			clone.m_conditionHandlersList = new List<ConditionScriptHandler>(m_conditionHandlersList.Count);

			foreach (ConditionScriptHandler handler in m_conditionHandlersList)
			{
				var newHandler = (ConditionScriptHandler)handler.Clone();
				newHandler.ScriptModule.IsDirty = true;
				clone.m_conditionHandlersList.Add(newHandler);
			}

			// Builds a new collection bound to the clone and registers the cloned handlers as its
			// children.
			clone.Initialize();

			// Clears subscribers so the original's listeners are not attached to the clone.
			clone.ConditionScriptHandlersChanged = null;

			return clone;
		}

		protected override void OnCompleteLoading(SerializationType loadingType)
		{
			// Runs before the base step, so the handler collection and child registrations are in
			// place when base loading completes.
			Initialize();
			base.OnCompleteLoading(loadingType);
		}

		protected internal override void OnAlarmSubConditionTypeChanged(AlarmSubConditionType oldItem, AlarmSubConditionType newItem, CollectionChangeAction action)
		{
			base.OnAlarmSubConditionTypeChanged(oldItem, newItem, action);

			// The base update still runs, but handlers are not told while the undo manager reports
			// an operation in progress.
			if (UndoManager.Instance.IsInOperation)
			{
				return;
			}

			foreach (ConditionScriptHandler handler in m_conditionHandlersList)
			{
				handler.OnAlarmSubConditionTypeChanged(oldItem, newItem, action);
			}
		}

		internal void OnConditionScriptHandlersChanging(ConditionScriptHandler item, CollectionChangeAction action)
		{
		}

		internal void OnConditionScriptHandlersChanged(ConditionScriptHandler oldItem, ConditionScriptHandler item, CollectionChangeAction action)
		{
			// Add registers the new handler and Remove unregisters the old one; any other action
			// only marks the condition dirty and raises the event.
			if (action == CollectionChangeAction.Add)
			{
				RegisterChild(item);
			}
			else if (action == CollectionChangeAction.Remove)
			{
				UnregisterChild(oldItem, true);
			}
			IsDirty = true;
			CollectionChangeEventHandler handler = ConditionScriptHandlersChanged;
			if (handler != null)
			{
				handler(this, new CollectionChangeEventArgs(action, item));
			}
		}
		#endregion

		#region ISerializable Members

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("ConditionHandlers", m_conditionHandlersList);
			info.AddValue("ActiveScriptHandler", m_activeScriptHandler);
		}
		#endregion

		#region Private Methods
		private void Initialize()
		{
			m_conditionHandlersCollection = new ConditionScriptHandlerCollection(this, m_conditionHandlersList);
			foreach (ConditionScriptHandler handler in m_conditionHandlersList)
			{
				RegisterChild(handler);
			}
		}
		#endregion

		#region TreeNodeBase Methods

		/// <summary>
		/// Takes an array snapshot of the handlers. When the visitor goes to children, it visits
		/// that snapshot; otherwise it visits a one-element array holding the owner.
		/// </summary>
		public override void AcceptVisitor(Visitor visitor)
		{
			ConditionScriptHandler[] conditionArray = new ConditionScriptHandler[ConditionHandlersList.Count];
			ConditionHandlersList.CopyTo(conditionArray, 0);

			visitor.Visit(this, visitor.IsGoChild() ? conditionArray : new object[] { Owner });

		}
		#endregion
	}
}

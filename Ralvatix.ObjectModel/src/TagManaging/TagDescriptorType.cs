/*
 * Keeps a description and three child collections (attribute descriptors, tag script handlers and
 * alarm condition types), each built over a plain list that is what gets serialized. Initialize
 * builds the collections over those lists and registers the script handlers and alarm conditions
 * as children; it runs in the constructor, after loading and on each clone. The change hooks mark
 * the object dirty and, outside an undo/redo operation and only when a ProjectItem exists, report
 * the change to Project.Instance. Attribute changes are also passed on to scripts and
 * attribute-based alarm conditions before the matching event is raised. Name, FullName and Id are
 * all read from the owning ObjectTreeNode.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Security.Permissions;
using System.Drawing.Design;
using System.Windows.Forms;

using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.UndoServices;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.ConditionManaging;
using Ralvatix.ObjectModel.AttributeManaging.Design;
using Ralvatix.ObjectModel.ScriptHandlers;

namespace Ralvatix.ObjectModel.TagManaging
{
	/// <summary>
	/// Represents ObjectModel.TagDescriptorType object of application.
	/// </summary>
	[ValidParent(typeof(TagDescriptorTypeTree))]
	[ValidParent(typeof(TagDescriptorTypeTreeNode))]
	[LDisplayName("TagDescriptorTypeName")]
	[Serializable]
	public class TagDescriptorType : ProjectItemBoundObject, INamed, IStorageId
	{
		#region Events
		/// <summary>
		/// Occurs then need refresh Description property.
		/// </summary>
		[Browsable(false)]
		public event PropertyChangedEventHandler DescriptionChanged;
		/// <summary>
		/// Occurs then need refresh attribute descriptors collection.
		/// </summary>
		[Browsable(false)]
		public virtual event CollectionChangeEventHandler AttributeDescriptorsChanged;
		/// <summary>
		/// Occurs then need refresh tag script handlers collection.
		/// </summary>
		[Browsable(false)]
		public virtual event CollectionChangeEventHandler TagScriptHandlersChanged;
		/// <summary>
		/// Raised by OnAlarmConditionTypeChanged after the alarm condition list changes, including
		/// during undo/redo.
		/// </summary>
		[Browsable(false)]
		public virtual event CollectionChangeEventHandler AlarmConditionTypesChanged;
		#endregion

		#region Fields
		/// <summary>
		/// The default constructor sets this to empty and the Description setter rejects null,
		/// because the setter calls Equals on the current value.
		/// </summary>
		private string m_description;

		//Whole attribute descriptors collection.
		private AttributeDescriptorCollection m_attributeDescriptors;
		//List of attribute descriptors for serialization.
		private IList<AttributeDescriptor> m_attributeDescriptorList = new List<AttributeDescriptor>();
		//List of attribute descriptors for deserialization only.
		private IList m_attributeDescriptorListForDeserialization;
		//A List with scripts
		private IList<TagScriptHandler> m_tagScriptHandlerList = new List<TagScriptHandler>();
		//Whole tag scripts collection
		private TagScriptHandlerCollection m_tagScriptHandlers;
		//alarm conditions
		private AlarmConditionTypeCollection m_alarmConditionTypes;
		//list of alarm conditions
		private IList<AlarmConditionType> m_alarmConditionTypeList = new List<AlarmConditionType>();

		#endregion

		/// <summary>
		/// Initializes an instance of this class.
		/// </summary>
		public TagDescriptorType()
		{
			// Starts as empty rather than null so the first Description assignment can call
			// m_description.Equals without failing.
			this.m_description = string.Empty;
			// Runs after the field initializers, so the collections are built over the empty lists
			// created above.
			Initialize();
		}

		/// <summary>
		/// Initializes a new instance of this class with serialized data.
		/// </summary>
		/// <param name="info">The SerializationInfo that holds the serialized object data about the exception being thrown.</param>
		/// <param name="context">The StreamingContext that contains contextual information about the source or destination.</param>
		protected TagDescriptorType(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			Constraints.CheckNotNull(info, "info");

			this.m_description = info.GetString("Description");

			// Attribute descriptors can come under two keys. The untyped list is kept aside and
			// merged in OnCompleteLoading, while the typed list replaces the field outright. A
			// missing key leaves the field's empty initializer list, or null for the untyped one.
			// No collections are built here; Initialize runs later in OnCompleteLoading.
			if (SerializationUtilities.IsValueExists("AttributeDescriptorList", info))
			{
				m_attributeDescriptorListForDeserialization = (IList)info.GetValue("AttributeDescriptorList", typeof(IList));
			}
			if (SerializationUtilities.IsValueExists("AttributeDescriptorListTyped", info))
			{
				m_attributeDescriptorList = (IList<AttributeDescriptor>)info.GetValue("AttributeDescriptorListTyped", typeof(IList<AttributeDescriptor>));
			}
			if (SerializationUtilities.IsValueExists("TagScriptHandlerList", info))
			{
				m_tagScriptHandlerList = (IList<TagScriptHandler>)info.GetValue("TagScriptHandlerList", typeof(IList<TagScriptHandler>));
			}
			if (SerializationUtilities.IsValueExists("AlarmConditionTypeList", info))
			{
				m_alarmConditionTypeList = (IList<AlarmConditionType>)info.GetValue("AlarmConditionTypeList", typeof(IList<AlarmConditionType>));
			}
		}

		#region Properties

		#region Basic
		/// <summary>
		/// Description of tag descriptor type.
		/// </summary>
		[LCategory("Basic")]
		[LDisplayName("Description")]
		[LDescription("TagDescriptorType_description")]
		public string Description
		{
			get
			{
				return this.m_description;
			}
			set
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly);
				Constraints.CheckNotNull(value, "value");

				// An equal value returns before any transaction is created, so no undo step is
				// recorded and IsDirty is not set.
				if (this.m_description.Equals(value))
				{
					return;
				}
				// The transaction is created before assignment so it captures the old value. Its
				// label uses the owner node's name, or an empty string when there is no owner. If
				// CreateTransaction returns null, the value is still changed but nothing is
				// committed.
				using (Transaction transaction = PropertyCommand<string>.CreateTransaction(
						   UndoPolicy, StringUtilities.Format(Strings.TagDescriptorType_description_changed,
							   (Owner != null ? ((ObjectTreeNode)Owner).Name : string.Empty)), this, "Description", this.m_description))
				{
					this.m_description = value;
					// Marks the object dirty and raises DescriptionChanged inside the transaction,
					// before the commit.
					this.OnDescriptionChanged();
					if (transaction != null)
					{
						transaction.Commit();
					}
				}
			}
		}

		/// <summary>
		/// Tag descriptor type attributes.
		/// </summary>
		[LCategory("Basic")]
		[LDisplayName("AttributeDescriptorCollection")]
		[LDescription("TagDescriptorType_attributes")]
		[Editor(typeof(AttributeDescriptorCollectionEditor), typeof(UITypeEditor))]
		public AttributeDescriptorCollection AttributeDescriptors
		{
			get
			{
				// Initialize replaces this instance, so a reference taken before OnCompleteLoading
				// or before cloning points at the earlier collection.
				return this.m_attributeDescriptors;
			}
		}
		#endregion

		#region Scripts

		/// <summary>
		/// List of scripts.
		/// </summary>
		[Browsable(false)]
		public TagScriptHandlerCollection TagScriptHandlers
		{
			get
			{
				return m_tagScriptHandlers;
			}
		}
		#endregion

		#region
		/// <summary>
		/// All alarm conditions
		/// </summary>
		[Browsable(false)]
		public AlarmConditionTypeCollection AlarmConditionTypes
		{
			get
			{
				return m_alarmConditionTypes;
			}
		}
		#endregion
		#endregion

		#region Protected Internal Properties

		/// <summary>
		/// Internal attribute descriptors collection. Used for serialization.
		/// </summary>
		protected internal IList<AttributeDescriptor> AttributeDescriptorList
		{
			get
			{
				// This is the list handed to the AttributeDescriptorCollection constructor in
				// Initialize and written out by GetObjectData.
				return m_attributeDescriptorList;
			}
		}

		/// <summary>
		/// Internal tag scripts collection. Used for serialization.
		/// </summary>
		protected internal IList<TagScriptHandler> TagScriptHandlerList
		{
			get
			{
				return m_tagScriptHandlerList;
			}
		}

		protected internal IList<AlarmConditionType> AlarmConditionTypeList
		{
			get
			{
				return m_alarmConditionTypeList;
			}
		}
		#endregion

		#region Internal
		/// <summary>
		/// Get ID.
		/// </summary>
		[Browsable(false)]
		internal Guid Id
		{
			get
			{
				// Falls back to Guid.Empty when the owner is missing or is not an ObjectTreeNode;
				// StorageId returns the same value.
				ObjectTreeNode treeNode = this.Owner as ObjectTreeNode;
				if (treeNode != null)
				{
					return treeNode.Id;
				}

				return Guid.Empty;
			}
		}

		#endregion

		#region IStorageId Members
		/// <summary>
		/// Gets storage ID.
		/// </summary>
		[Browsable(false)]
		public Guid StorageId
		{
			get
			{
				return Id;
			}
		}
		#endregion

		#region Protected Internal Methods
		/// <summary>
		/// Performs application-defined actions before the owner tree node removed from tree.
		/// </summary>
		/// <param name="tagDescriptorTypeId">Id of removed node.</param>
		protected internal virtual void OnDeleted(Guid tagDescriptorTypeId)
		{
			// Forwards the removed node's id to the Project singleton; subclasses that override
			// this skip that call unless they invoke the base.
			Project.Instance.OnTagDescriptorTypeRemoved(tagDescriptorTypeId);
		}

		protected internal virtual TagDescriptorType CloneWithContext(CloneContext context)
		{
			// The clone gets new list objects for all three lists. Attribute descriptors are added
			// by reference, while script handlers and alarm conditions are cloned one by one.
			TagDescriptorType tagDescriptorType = (TagDescriptorType)base.Clone();
			tagDescriptorType.m_attributeDescriptorList = new List<AttributeDescriptor>(this.AttributeDescriptorList.Count);
			foreach (AttributeDescriptor attributeDescriptor in this.AttributeDescriptorList)
			{
				tagDescriptorType.m_attributeDescriptorList.Add(attributeDescriptor);
			}

			tagDescriptorType.m_tagScriptHandlerList = new List<TagScriptHandler>(this.TagScriptHandlerList.Count);
			foreach (TagScriptHandler tagScriptHandler in this.TagScriptHandlerList)
			{
				TagScriptHandler newTagScriptHandler = (TagScriptHandler)tagScriptHandler.Clone();
				// Each cloned handler's script module is flagged dirty.
				newTagScriptHandler.ScriptModule.IsDirty = true;
				tagDescriptorType.m_tagScriptHandlerList.Add(newTagScriptHandler);
			}

			tagDescriptorType.m_alarmConditionTypeList = new List<AlarmConditionType>(this.m_alarmConditionTypeList.Count);
			foreach (AlarmConditionType tagAlarmCondition in this.m_alarmConditionTypeList)
			{
				tagDescriptorType.m_alarmConditionTypeList.Add((AlarmConditionType)tagAlarmCondition.Clone());
			}

			// The clone's four events are set to null so it starts with no subscribers before its
			// collections are rebuilt.
			tagDescriptorType.DescriptionChanged = null;
			tagDescriptorType.AttributeDescriptorsChanged = null;
			tagDescriptorType.TagScriptHandlersChanged = null;
			tagDescriptorType.AlarmConditionTypesChanged = null;
			// Builds fresh collections over the clone's new lists and registers the cloned
			// handlers and conditions as children of the clone.
			tagDescriptorType.Initialize();

			return tagDescriptorType;
		}
		#endregion

		#region INamed Members
		/// <summary>
		/// Reads and writes the owner node's name. With no owner the getter returns empty and the
		/// setter does nothing. A non-ObjectTreeNode owner makes the cast throw.
		/// </summary>
		[Browsable(false)]
		public string Name
		{
			get
			{
				if (Owner == null)
				{
					return string.Empty;
				}

				return ((ObjectTreeNode)Owner).Name;
			}
			set
			{
				if (Owner != null)
				{
					((ObjectTreeNode)Owner).Name = value;
				}
			}
		}

		/// <summary>
		/// Same owner rule as Name: empty string with no owner, otherwise the owner node's
		/// FullName.
		/// </summary>
		[Browsable(false)]
		public string FullName
		{
			get
			{
				if (Owner == null)
				{
					return string.Empty;
				}

				return ((ObjectTreeNode)Owner).FullName;
			}
		}

		/// <summary>
		/// Always true for this type.
		/// </summary>
		[Browsable(false)]
		public bool IsVisibleName
		{
			get
			{
				return true;
			}
		}
		#endregion

		#region ISerializable

		/// <summary>
		/// Serializes data.
		/// </summary>
		/// <param name="info">The SerializationInfo that holds the serialized object data about the exception being thrown.</param>
		/// <param name="context">The StreamingContext that contains contextual information about the source or destination.</param>
		[SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Only the typed attribute list key is written; the untyped key is only ever read by
			// the deserialization constructor.
			base.GetObjectData(info, context);
			info.AddValue("Description", this.m_description);
			info.AddValue("AttributeDescriptorListTyped", this.AttributeDescriptorList);
			info.AddValue("TagScriptHandlerList", this.TagScriptHandlerList);
			info.AddValue("AlarmConditionTypeList", this.AlarmConditionTypeList);
		}
		#endregion

		#region ICloneable Members
		/// <summary>
		/// Cloning without a context passes CloneContext.Empty; CloneWithContext does not read the
		/// context.
		/// </summary>
		public override object Clone()
		{
			return CloneWithContext(CloneContext.Empty);
		}
		#endregion

		#region Base Public Methods
		/// <summary>
		/// Accepts TreeWalker.
		/// </summary>
		/// <param name="visitor">The tree walker visitor.</param>
		public override void AcceptVisitor(Visitor visitor)
		{
			// The visitor sees this object only when its owner is a visible ObjectTreeNode. Going
			// down, the three collections are passed as children; otherwise the owner is passed
			// instead.
			ObjectTreeNode parent = Owner as ObjectTreeNode;
			if (parent != null && parent.Visible)
			{
				ArrayList childCollection = new ArrayList();
				if (visitor.IsGoChild())
				{
					childCollection.Add(this.m_attributeDescriptors);
					childCollection.Add(this.m_tagScriptHandlers);
					childCollection.Add(this.m_alarmConditionTypes);
				}
				else
				{
					childCollection.Add(Owner);
				}
				visitor.Visit(this, childCollection.ToArray());
			}
		}
		#endregion Base Member Overrides
		#region Protected virtual Methods

		protected virtual void OnDescriptionChanged()
		{
			// The dirty flag is set before handlers run, so handlers already see IsDirty as true.
			IsDirty = true;
			PropertyChangedEventHandler handler = DescriptionChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs("Description"));
			}
		}
		#endregion

		#region Protected Internal virtual Methods
		/// <summary>
		/// Empty hook that subclasses may override; nothing here runs before an attribute change.
		/// </summary>
		protected internal virtual void OnAttributeDescriptorsChanging(AttributeDescriptor item, CollectionChangeAction action)
		{
		}

		protected internal virtual void OnAttributeDescriptorsChanged(AttributeDescriptor oldItem, AttributeDescriptor newItem, CollectionChangeAction action)
		{
			// IsDirty and the event happen on every change, but the database refresh and the
			// forwarding to scripts and alarm conditions are skipped while UndoManager is
			// replaying an undo or redo.
			IsDirty = true;
			//refresh db if already saved in db
			if (!UndoManager.Instance.IsInOperation)
			{
				RefreshTagDescriptorTypeInDatabase(oldItem, newItem, action);
				foreach (TagScriptHandler scriptHandler in m_tagScriptHandlerList)
				{
					scriptHandler.OnAttributeDescriptorsChanged(oldItem, newItem, action);
				}
				foreach (AlarmConditionType alarmCondition in m_alarmConditionTypeList)
				{
					// Only alarm conditions of type AttributeAlarmConditionType are told about
					// attribute changes; other condition types are skipped.
					AttributeAlarmConditionType attAlarmCondition = alarmCondition as AttributeAlarmConditionType;
					if (attAlarmCondition != null)
					{
						attAlarmCondition.OnAttributeDescriptorsChanged(oldItem, newItem, action);
					}
				}
			}

			CollectionChangeEventHandler handler = AttributeDescriptorsChanged;
			if (handler != null)
			{
				// The event args carry newItem only; oldItem is not passed to subscribers.
				handler(this, new CollectionChangeEventArgs(action, newItem));
			}
		}

		protected internal virtual void OnTagScriptHandlersChanging(TagScriptHandler item, CollectionChangeAction action)
		{
		}

		protected internal virtual void OnTagScriptHandlersChanged(TagScriptHandler item, System.ComponentModel.CollectionChangeAction action)
		{
			//change node parent
			if (action == System.ComponentModel.CollectionChangeAction.Add)
			{
				// Add registers the handler as a child and Remove unregisters it. Any other
				// action, such as Refresh, only marks the object dirty and raises the event.
				RegisterChild(item);
			}
			if (action == System.ComponentModel.CollectionChangeAction.Remove)
			{
				UnregisterChild(item, true);
			}
			IsDirty = true;

			CollectionChangeEventHandler handler = TagScriptHandlersChanged;
			if (handler != null)
			{
				handler(this, new CollectionChangeEventArgs(action, item));
			}
		}
		#endregion

		#region OnCompleteLoading
		protected override void OnCompleteLoading(SerializationType loadingType)
		{
			// Items from the untyped list are appended after any typed items, cast one by one, so
			// a non-AttributeDescriptor element throws. The list is then dropped so a repeated
			// call does not add them again.
			if (this.m_attributeDescriptorListForDeserialization != null)
			{
				for (int i = 0; i < this.m_attributeDescriptorListForDeserialization.Count; i++)
				{
					this.m_attributeDescriptorList.Add(
						(AttributeDescriptor)this.m_attributeDescriptorListForDeserialization[i]);
				}
				this.m_attributeDescriptorListForDeserialization = null;
			}

			// The collections are rebuilt over the loaded lists before the base class finishes
			// loading.
			Initialize();

			base.OnCompleteLoading(loadingType);
		}
		#endregion

		#region AlarmConditionTypes
		/// <summary>
		/// Add registers the new item while Remove unregisters oldItem, so a removal must supply
		/// oldItem. The event always carries the new item.
		/// </summary>
		protected internal virtual void OnAlarmConditionTypeChanged(AlarmConditionType oldItem, AlarmConditionType item, CollectionChangeAction action)
		{
			//change node parent
			if (action == System.ComponentModel.CollectionChangeAction.Add)
			{
				RegisterChild(item);
			}
			if (action == System.ComponentModel.CollectionChangeAction.Remove)
			{
				UnregisterChild(oldItem, true);
			}
			IsDirty = true;

			if (!UndoManager.Instance.IsInOperation)
			{
				// The database is updated only outside undo/redo and only when a ProjectItem
				// exists, as checked in RefreshTagDescriptorTypeConditionsInDatabase.
				RefreshTagDescriptorTypeConditionsInDatabase(oldItem, item, action);
			}

			CollectionChangeEventHandler handler = AlarmConditionTypesChanged;
			if (handler != null)
			{
				handler(this, new CollectionChangeEventArgs(action, item));
			}
		}

		protected internal virtual void OnAlarmConditionTypeChanging(AlarmConditionType item, CollectionChangeAction action)
		{
		}
		#endregion

		#region Methods
		/// <summary>
		/// Each call replaces all three collections and registers every script handler and alarm
		/// condition in the lists; attribute descriptors are not registered as children here.
		/// </summary>
		private void Initialize()
		{
			this.m_attributeDescriptors = new AttributeDescriptorCollection(this, m_attributeDescriptorList, false);
			this.m_tagScriptHandlers = new TagScriptHandlerCollection(this, m_tagScriptHandlerList);
			this.m_alarmConditionTypes = new AlarmConditionTypeCollection(this, m_alarmConditionTypeList, false);
			foreach (TagScriptHandler scriptHandler in m_tagScriptHandlerList)
			{
				RegisterChild(scriptHandler);
			}
			foreach (AlarmConditionType alarmCondition in m_alarmConditionTypeList)
			{
				RegisterChild(alarmCondition);
			}
		}

		/// <summary>
		/// Refresh TagDescriptorType in database.
		/// </summary>
		private void RefreshTagDescriptorTypeInDatabase(AttributeDescriptor oldItem, AttributeDescriptor newItem, CollectionChangeAction action)
		{
			// Without a ProjectItem, attribute changes are not reported to the project.
			if (ProjectItem != null)
			{
				Project.Instance.OnTagDescriptorTypeChanged(this, oldItem, newItem, action);
			}
		}

		private void RefreshTagDescriptorTypeConditionsInDatabase(AlarmConditionType oldItem, AlarmConditionType newItem, CollectionChangeAction action)
		{
			if (ProjectItem != null)
			{
				Project.Instance.OnTagDescriptorTypeConditionsChanged(this, oldItem, newItem, action);
			}
		}
		#endregion
	}

}

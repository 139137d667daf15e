using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Runtime.Serialization;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.ConditionManaging.Design;
using Ralvatix.Tools;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.ConditionManaging
{
	/// <summary>
	/// Provides properties to manipulate conditions of alarms.
	/// </summary>
	[Serializable]
	public class AlarmConditionType : ProjectItemBoundObject, INotifyPropertyChanged, INamed
	{
		#region константы, поля
		/// <summary>
		/// These constants are the keys of the per-property handler map and also the keys written
		/// by GetObjectData and read back when loading. Renaming one changes the saved format and
		/// detaches the matching Changed event.
		/// </summary>
		private const string NameProperty = "Name";
		private const string CommentProperty = "Comment";
		private const string SourceAttributeProperty = "SourceAttribute";
		private const string AcknowledgeRequiredProperty = "AcknowledgeRequired";
		private const string NormalCategoryProperty = "NormalCategory";
		private const string AckedCategoryProperty = "AckedCategory";
		private const string AckedMessageProperty = "AckedMessage";
		private const string NormalMessageProperty = "NormalMessage";
		private const string EnabledProperty = "Enabled";
		private const string SendEventsProperty = "SendEvents";


		private string m_name;
		private string m_comment;
		private bool m_acknowledgeRequired;
		private bool m_enabled;
		private AlarmSubConditionTypeCollection m_subConditions;
		private SubConditionEventCategory m_normalCategory;
		public SubConditionEventCategory m_ackedCategory;
		public SubConditionEventMessage m_ackedMessage;
		public SubConditionEventMessage m_normalMessage;
		private IList<AlarmSubConditionType> m_subConditionsList = new List<AlarmSubConditionType>();
		/// <summary>
		/// Every constructor overwrites this initial value.
		/// </summary>
		private string m_sourceAttribute = Resources.Strings.Default;
		private SecurityObjectCollection m_securityObjects;
		private bool m_sendEvents;
		#endregion

		/// <summary>
		/// Occurs when the <see cref="Name"/> property is changed.
		/// </summary>
		[Browsable(false)]
		public event PropertyChangedEventHandler NameChanged
		{
			// Handlers are stored in PropertyChangedEventHandlerMap under the property's name, and
			// OnPropertyChanged looks them up by the same string. The key here must match the one
			// passed when the property changes.
			add { PropertyChangedEventHandlerMap.AddHandler(NameProperty, value); }
			remove { PropertyChangedEventHandlerMap.RemoveHandler(PropertyChangedEventHandlerMap, NameProperty, value); }
		}

		/// <summary>
		/// Occurs when the <see cref="SubConditions"/> collection is changed.
		/// </summary>
		[Browsable(false)]
		public event CollectionChangeEventHandler AlarmSubConditionTypesChanged;

		/// <summary>
		/// Occurs when the <see cref="Comment"/> property is changed.
		/// </summary>
		[Browsable(false)]
		public virtual event PropertyChangedEventHandler CommentChanged
		{
			add { PropertyChangedEventHandlerMap.AddHandler(CommentProperty, value); }
			remove { PropertyChangedEventHandlerMap.RemoveHandler(PropertyChangedEventHandlerMap, CommentProperty, value); }
		}

		/// <summary>
		/// Occurs when the <see cref="SourceAttribute"/> property is changed.
		/// </summary>
		[Browsable(false)]
		public virtual event PropertyChangedEventHandler SourceAttributeChanged
		{
			add { PropertyChangedEventHandlerMap.AddHandler(SourceAttributeProperty, value); }
			remove { PropertyChangedEventHandlerMap.RemoveHandler(PropertyChangedEventHandlerMap, SourceAttributeProperty, value); }
		}

		/// <summary>
		/// Occurs when the <see cref="NormalCategory"/> property is changed.
		/// </summary>
		[Browsable(false)]
		public virtual event PropertyChangedEventHandler NormalCategoryChanged
		{
			add { PropertyChangedEventHandlerMap.AddHandler(NormalCategoryProperty, value); }
			remove { PropertyChangedEventHandlerMap.RemoveHandler(PropertyChangedEventHandlerMap, NormalCategoryProperty, value); }
		}

		/// <summary>
		/// Occurs when the <see cref="AckedMessage"/> property is changed.
		/// </summary>
		[Browsable(false)]
		public virtual event PropertyChangedEventHandler AckedMessageChanged
		{
			add { PropertyChangedEventHandlerMap.AddHandler(AckedMessageProperty, value); }
			remove { PropertyChangedEventHandlerMap.RemoveHandler(PropertyChangedEventHandlerMap, AckedMessageProperty, value); }
		}

		/// <summary>
		/// Occurs when the <see cref="NormalMessage"/> property is changed.
		/// </summary>
		[Browsable(false)]
		public virtual event PropertyChangedEventHandler NormalMessageChanged
		{
			add { PropertyChangedEventHandlerMap.AddHandler(NormalMessageProperty, value); }
			remove { PropertyChangedEventHandlerMap.RemoveHandler(PropertyChangedEventHandlerMap, NormalMessageProperty, value); }
		}

		/// <summary>
		/// Occurs when the <see cref="AcknowledgeRequired"/> property is changed.
		/// </summary>
		[Browsable(false)]
		public virtual event PropertyChangedEventHandler AcknowledgeRequiredChanged
		{
			add { PropertyChangedEventHandlerMap.AddHandler(AcknowledgeRequiredProperty, value); }
			remove { PropertyChangedEventHandlerMap.RemoveHandler(PropertyChangedEventHandlerMap, AcknowledgeRequiredProperty, value); }
		}

		/// <summary>
		/// Occurs when the <see cref="Enabled"/> property is changed.
		/// </summary>
		[Browsable(false)]
		public virtual event PropertyChangedEventHandler EnabledChanged
		{
			add { PropertyChangedEventHandlerMap.AddHandler(EnabledProperty, value); }
			remove { PropertyChangedEventHandlerMap.RemoveHandler(PropertyChangedEventHandlerMap, EnabledProperty, value); }
		}

		/// <summary>
		/// Gets or sets the name of the alarm condition.
		/// </summary>
		/// <remarks>
		/// Event <see cref="NameChanged"/> will be raised if the value is changed.
		/// </remarks>
		[SortIndex(0)]
		[LCategory("Basic")]
		[LDisplayName("Name")]
		[LDescription("ConditionType_name")]
		[UniqueMember]
		public string Name
		{
			get { return m_name; }
			set
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly);

				Constraints.CheckNotNull(value, "value");
				// An unchanged name returns here, before the uniqueness check, so setting the
				// current name never conflicts with itself. Renaming needs an Owner that is a
				// TagDescriptorType, because uniqueness is checked against its
				// AlarmConditionTypes.
				if (m_name.Equals(value))
					return;

				// проверка на уникальность имен
				Constraints.CheckNameNotExist(value, ((TagDescriptorType)Owner).AlarmConditionTypes, NameProperty);

				// The transaction is created with the old value before the field is overwritten,
				// so undo can restore it. CreateTransaction may return null; the change is still
				// applied and only Commit is skipped. If the change throws, the using block
				// disposes the transaction without committing.
				using (Transaction transaction = PropertyCommand<string>.CreateTransaction(
					UndoPolicy,
					Resources.Strings.AlarmConditionType_name_changed,
					this, NameProperty, m_name))
				{
					// Changing is raised before the field is assigned, so handlers still read the
					// old value. Changed follows the assignment and also sets IsDirty.
					OnPropertyChanging(NameProperty);
					m_name = value;
					OnPropertyChanged(NameProperty);

					if (transaction != null)
						transaction.Commit();
				}
			}
		}

		/// <summary>
		/// Gets or sets the comment message of that alarm condition.
		/// </summary>
		/// 
		/// <remarks>
		/// Event <see cref="CommentChanged"/> will be raised when the value is changed.
		/// </remarks>
		[SortIndex(1)]
		[LCategory("Basic")]
		[LDisplayName("Comment")]
		[LDescription("ConditionType_comment")]
		public string Comment
		{
			get { return m_comment; }
			set
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly);

				// A null or empty value is stored as an empty string.
				string comment = (string.IsNullOrEmpty(value) ? "" : value);
				if (m_comment.Equals(comment))
					return;

				using (Transaction transaction = PropertyCommand<string>.CreateTransaction(
					UndoPolicy,
					Resources.Strings.AlarmConditionType_comment_changed,
					this, CommentProperty, m_comment))
				{
					OnPropertyChanging(CommentProperty);
					m_comment = comment;
					OnPropertyChanged(CommentProperty);

					if (transaction != null)
						transaction.Commit();
				}
			}
		}

		/// <summary>
		/// Gets or sets the source attribute for that alarm condition.
		/// </summary>
		/// 
		/// <remarks>
		/// Event <see cref="SourceAttributeChanged"/> will be raised when the value is changed.
		/// </remarks>
		[SortIndex(1)]
		[LCategory("Basic")]
		[LDisplayName("SourceAttribute")]
		[LDescription("ConditionType_SourceAttribute")]
		public string SourceAttribute
		{
			get { return m_sourceAttribute; }
			set
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly);

				// A null or empty value is stored as an empty string, as in Comment.
				string sourceAttribute = (string.IsNullOrEmpty(value) ? "" : value);
				if (m_sourceAttribute.Equals(sourceAttribute))
					return;

				using (Transaction transaction = PropertyCommand<string>.CreateTransaction(
					UndoPolicy,
					Resources.Strings.AlarmConditionType_sourceAttribute_changed,
					this, SourceAttributeProperty, m_sourceAttribute))
				{
					OnPropertyChanging(SourceAttributeProperty);
					m_sourceAttribute = sourceAttribute;
					OnPropertyChanged(SourceAttributeProperty);

					if (transaction!=null)
						transaction.Commit();
				}
			}
		}

		/// <summary>
		/// Gets or sets value indicating whether an alarm require a human acknowledgement.
		/// </summary>
		/// 
		/// <remarks>
		/// Event <see cref="AcknowledgeRequiredChanged"/> will be raised when the value is changed.
		/// </remarks>
		[SortIndex(2)]
		[LCategory("State")]
		[LDisplayName("AcknowledgeRequired")]
		[LDescription("ConditionType_acknowledgeRequired")]
		public bool AcknowledgeRequired
		{
			get { return m_acknowledgeRequired; }
			set
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly);

				if (m_acknowledgeRequired == value)
					return;

				using (Transaction transaction = PropertyCommand<bool>.CreateTransaction(
					UndoPolicy,
					Resources.Strings.AlarmConditionType_acknowledgeRequired_changed,
					this, AcknowledgeRequiredProperty, m_acknowledgeRequired))
				{
					OnPropertyChanging(AcknowledgeRequiredProperty);
					m_acknowledgeRequired = value;
					OnPropertyChanged(AcknowledgeRequiredProperty);

					if (transaction != null)
						transaction.Commit();
				}
			}
		}


		/// <summary>
		/// Category of the normal alarm
		/// </summary>
		/// <remarks>
		/// Event <see cref="NormalCategoryChanged"/> will be raised if the value is changed.
		/// </remarks>
		[SortIndex(3)]
		[LCategory("Basic")]
		[LDisplayName("NormalCategory")]
		[LDescription("ConditionType_normalCategory")]
		public SubConditionEventCategory NormalCategory
		{
			get { return m_normalCategory; }
			set
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly);

				if (m_normalCategory == value)
					return;

				using (Transaction transaction = PropertyCommand<SubConditionEventCategory>.CreateTransaction(
					UndoPolicy,
					Resources.Strings.AlarmConditionType_normalCategory_changed,
					this, NormalCategoryProperty, m_normalCategory))
				{
					OnPropertyChanging(NormalCategoryProperty);
					m_normalCategory = value;
					OnPropertyChanged(NormalCategoryProperty);

					if (transaction != null)
						transaction.Commit();
				}
			}
		}

		/// <summary>
		/// Cообщение, которое будет генерировать сработавший тег
		/// </summary>
		/// <remarks>
		/// Event <see cref="NormalMessageChanged"/> will be raised when the value is changed.
		/// </remarks>
		[SortIndex(4)]
		[LCategory("Basic")]
		[LDisplayName("NormalMessage")]
		[LDescription("ConditionType_NormalMessage")]
		public SubConditionEventMessage NormalMessage
		{
			get { return m_normalMessage; }
			set
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly);

				if (m_normalMessage == value)
					return;

				using (Transaction transaction = PropertyCommand<SubConditionEventMessage>.CreateTransaction(
					UndoPolicy,
					Resources.Strings.AlarmConditionTypeNormalMessageСhanged,
					this, NormalMessageProperty, m_normalMessage))
				{
					OnPropertyChanging(NormalMessageProperty);
					m_normalMessage = value;
					OnPropertyChanged(NormalMessageProperty);

					if (transaction != null)
						transaction.Commit();
				}
			}
		}

		/// <summary>
		/// Gets or sets the name of the category that will be used in event messages when the tag is acknowledged.
		/// </summary>
		[SortIndex(5)]
		[LCategory("Basic")]
		[LDisplayName("AckedCategory")]
		[LDescription("ConditionType_ackedCategory")]
		public SubConditionEventCategory AckedCategory
		{
			get { return m_ackedCategory; }
			set
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly);

				if (m_ackedCategory == value)
					return;

				using (Transaction transaction = PropertyCommand<SubConditionEventCategory>.CreateTransaction(
					UndoPolicy,
					Resources.Strings.AlarmConditionType_ackedCategory_changed,
					this, AckedCategoryProperty, m_ackedCategory))
				{
					OnPropertyChanging(AckedCategoryProperty);
					m_ackedCategory = value;
					OnPropertyChanged(AckedCategoryProperty);

					if (transaction != null)
						transaction.Commit();
				}
			}
		}

		/// <summary>
		/// Подтвержденное сообщение.		
		/// </summary>
		/// <remarks>
		/// Event <see cref="AckedMessageChanged"/> will be raised if the value is changed.
		/// </remarks>
		[SortIndex(6)]
		[LCategory("Basic")]
		[LDisplayName("AckedMessage")]
		[LDescription("ConditionType_AckedMessage")]
		public SubConditionEventMessage AckedMessage
		{
			get { return m_ackedMessage; }
			set
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly);

				if (m_ackedMessage == value)
					return;

				using (Transaction transaction = PropertyCommand<SubConditionEventMessage>.CreateTransaction(
					UndoPolicy,
					Resources.Strings.AlarmConditionTypeAckedMessageСhanged,
					this, AckedMessageProperty, m_ackedMessage))
				{
					OnPropertyChanging(AckedMessageProperty);
					m_ackedMessage = value;
					OnPropertyChanged(AckedMessageProperty);

					if (transaction != null)
						transaction.Commit();
				}
			}
		}

		/// <summary>
		/// Gets a collection of alarm subconditions, that includes into this alarm condition type.
		/// </summary>
		/// 
		/// <remarks>
		/// Событие <see cref="AlarmSubConditionTypesChanged"/> будет сгенерировано в случае, если коллекция изменилась.
		/// </remarks>
		[SortIndex(7)]
		[LCategory("Basic")]
		[LDisplayName("SubConditionTypes")]
		[LDescription("ConditionType_subConditionTypes")]
		[TypeConverter(typeof (AlarmSubConditionCollectionConverter))]
		[Editor(typeof (AlarmSubConditionCollectionEditor), typeof (UITypeEditor))]
		[UniqueMember]
		public virtual AlarmSubConditionTypeCollection SubConditions
		{
			get { return m_subConditions; }
		}

		/// <summary>
		/// Gets or sets value indicating whether an alarm is enabled.
		/// </summary>
		/// <remarks>
		/// Event <see cref="EnabledChanged"/> will be raised when the value is changed.
		/// </remarks>
		[SortIndex(8)]
		[LCategory("State")]
		[LDisplayName("Enabled")]
		[LDescription("ConditionType_enabled")]
		public bool Enabled
		{
			get { return m_enabled; }
			set
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly);

				if (m_enabled == value)
					return;

				using (Transaction transaction = PropertyCommand<bool>.CreateTransaction(
					UndoPolicy,
					Resources.Strings.AlarmConditionType_enabled_changed,
					this, EnabledProperty, m_enabled))
				{
					OnPropertyChanging(EnabledProperty);
					m_enabled = value;
					OnPropertyChanged(EnabledProperty);

					if (transaction != null)
						transaction.Commit();
				}
			}
		}

		/// <summary>
		/// Отправлять события тегом или нет
		/// </summary>
		[SortIndex(9)]
		[LCategory("State")]
		[LDisplayName("SendEvents")]
		[LDescription("ConditionType_SendEvents")]
		public bool SendEvents
		{
			get { return m_sendEvents; }
			set
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly);

				if (m_sendEvents == value)
					return;

				using (Transaction transaction = PropertyCommand<bool>.CreateTransaction(
					UndoPolicy,
					Resources.Strings.AlarmConditionType_SendEvents_changed,
					this,SendEventsProperty, m_sendEvents))
				{
					OnPropertyChanging(SendEventsProperty);
					m_sendEvents = value;
					OnPropertyChanged(SendEventsProperty);

					if (transaction != null)
						transaction.Commit();
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether the properties of the current object has been changed.
		/// </summary>
		public override bool IsDirty
		{
			// Dirty if this object or any sub-condition is dirty, so an edit inside a
			// sub-condition marks the whole condition dirty without touching its own flag.
			get { return m_subConditionsList.Any(subCondition => subCondition.IsDirty) || base.IsDirty; }
		}

		/// <summary>
		/// A save marks the condition clean with its sub-conditions, which IsDirty counts.
		/// </summary>
		protected override void ResetDirtyRecursive()
		{
			base.ResetDirtyRecursive();
			foreach (AlarmSubConditionType subCondition in m_subConditionsList)
				subCondition.IsDirty = false;
		}

		/// <summary>
		/// Gets a value containing the fully qualified name of this object.
		/// For example: <c>MyTagDescriptor.MyAlarmConditionType</c>.
		/// </summary>
		[Browsable(false)]
		public string FullName
		{
			get
			{
				// Without an owner only the bare Name is returned. With one, owner "Pump1" and
				// name "High" give "Pump1.High". The owner must be a TagDescriptorType.
				if (Owner == null)
					return Name;
				else
					return String.Format("{0}.{1}", ((TagDescriptorType)Owner).FullName, Name);
			}
		}
        /// <summary>
        /// Gets a value indicating whether a name of this object must be 
        /// displyed in human readable code or metadata manipulations.
        /// </summary>
        [Browsable(false)]
        public bool IsVisibleName
        {
            get { return true; }
        }

		/// <summary>
		/// Gets an underlying collection of alarm subconditions.
		/// </summary>
		protected internal IList<AlarmSubConditionType> SubConditionList
		{
			// The same list object that the SubConditions collection wraps.
			get { return m_subConditionsList; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AlarmConditionType"/> class with the specified name, empty comment,
		/// acknowledgement required and default values.
		/// </summary>
		/// <param name="name">Name of the alarm condition.</param>
		public AlarmConditionType(string name)
            : this(name, string.Empty, true, new List<AlarmSubConditionType>(0))
		{ }

		/// <summary>
		/// Initializes a new instance of the <see cref="AlarmConditionType"/> class with the specified name, comment
		/// and acknowledgement flags.
		/// </summary>
		/// <param name="name">Name of the alarm condition.</param>
		/// <param name="comment">Comment of the alarm condition.</param>
		/// <param name="acknowledgeRequired">Value indicating whether acknowledgement of this alarm condition is required.</param>
		/// <param name="subConditions">Initial collection of alarm subconditions.</param>
		/// <param name="sourceAttribute">Source attribute for create alarms.</param>
		public AlarmConditionType(string name, string comment, bool acknowledgeRequired, IList<AlarmSubConditionType> subConditions, string sourceAttribute)
		{
			Constraints.CheckNotNullOrEmpty(name, "name");
			Constraints.CheckNotNull(subConditions, "subConditions");

			m_name = name;
			m_comment = comment;
			m_sourceAttribute = sourceAttribute;
			m_acknowledgeRequired = acknowledgeRequired;
			// The list is kept by reference, not copied. The collection built in Initialize wraps
			// this same list, so the caller's list and the condition share items.
			m_subConditionsList = subConditions;
			// Defaults: enabled, sending events, normal category Plan, acknowledged category Avar.
			m_enabled = true;
			m_sendEvents = true;
			m_normalCategory = SubConditionEventCategory.Plan;
			m_ackedCategory = SubConditionEventCategory.Avar;

			// Normal messages carry the position and value attributes, while acknowledged messages
			// carry position only. SetMainAttribute later replaces the second normal attribute.
			var normalAdditionalAttributes = new List<string>()
												 {
													 Strings.PositionAttributeName,
													 Strings.ValueAttributeName
												 };
			m_normalMessage = new SubConditionEventMessage(SubConditionEventSeverity.Normal, normalAdditionalAttributes);
			m_ackedMessage = new SubConditionEventMessage(SubConditionEventSeverity.Avar, new List<string> { Strings.PositionAttributeName });
			m_securityObjects = new SecurityObjectCollection();

			// Runs last, once m_subConditionsList holds its final value, because the collection
			// wraps that list.
			Initialize();
		}

		/// <summary>
		/// The source attribute defaults to Strings.Default.
		/// </summary>
		public AlarmConditionType(string name, string comment, bool acknowledgeRequired, IList<AlarmSubConditionType> subConditions)
			: this(name, comment, acknowledgeRequired, subConditions, Strings.Default)
		{
		}

		/// <summary>
		/// Represents the method that will be called to initialize serialization of the 
		/// <b>AlarmConditionType</b> class instance.
		/// </summary>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Every key written here is read back by the serialization constructor under the same
			// name. A new key must be read with an IsValueExists fallback so that data saved
			// without it still loads.
			base.GetObjectData(info, context);
			info.AddValue(NameProperty, m_name);
			info.AddValue(CommentProperty, m_comment);
			info.AddValue(AcknowledgeRequiredProperty, m_acknowledgeRequired);
			// Written as the raw list; loading casts it back to List<AlarmSubConditionType>.
			info.AddValue("SubConditions", m_subConditionsList);
			info.AddValue(EnabledProperty, m_enabled);
			info.AddValue(NormalCategoryProperty, m_normalCategory);
			info.AddValue(AckedCategoryProperty, m_ackedCategory);
			info.AddValue("SecurityObjects", m_securityObjects);
			info.AddValue(SendEventsProperty, m_sendEvents);
			info.AddValue(SourceAttributeProperty, m_sourceAttribute);
			info.AddValue(AckedMessageProperty, m_ackedMessage);
			info.AddValue(NormalMessageProperty, m_normalMessage);
		}

		/// <summary>
		/// 	Creates and initializes a new instance of the <see cref="AlarmConditionType"/> class with the serialized data.
		/// </summary>
		/// <param name = "info">The object containing information required to initialize the instance.</param>
		/// <param name = "context">The streaming context containing source and destination.</param>
		protected AlarmConditionType(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			Constraints.CheckNotNull(info, "info");

			// Name, Comment, AcknowledgeRequired, SubConditions and Enabled are read with no
			// presence check, so data lacking any of them fails to load. The remaining keys fall
			// back to defaults when absent.
			m_name = info.GetString(NameProperty);
			m_comment = info.GetString(CommentProperty);
			m_acknowledgeRequired = info.GetBoolean(AcknowledgeRequiredProperty);
			// The sub-condition collection is not built here, so SubConditions returns null after
			// deserialization until OnCompleteLoading calls Initialize.
			m_subConditionsList = (List<AlarmSubConditionType>)info.GetValue("SubConditions",
				typeof(List<AlarmSubConditionType>));
			
			m_enabled = info.GetBoolean(EnabledProperty);
			// A missing category falls back to SubConditionEventCategory.Default, not the Plan and
			// Avar chosen by the public constructor. Missing messages likewise become
			// SubConditionEventMessage.Default.
			m_normalCategory = info.IsValueExists(NormalCategoryProperty)
				? (SubConditionEventCategory)info.GetValue(NormalCategoryProperty, typeof(SubConditionEventCategory))
				: SubConditionEventCategory.Default;

			m_ackedCategory = info.IsValueExists(AckedCategoryProperty)
				? (SubConditionEventCategory)info.GetValue(AckedCategoryProperty, typeof(SubConditionEventCategory))
				: SubConditionEventCategory.Default;

			m_securityObjects = info.IsValueExists("SecurityObjects")
				? (SecurityObjectCollection)info.GetValue("SecurityObjects", typeof(SecurityObjectCollection))
				: new SecurityObjectCollection();

			// A missing SendEvents loads as true, matching the public constructor.
			m_sendEvents = info.IsValueExists(SendEventsProperty)
				? info.GetBoolean(SendEventsProperty)
				: true;

			m_sourceAttribute = info.IsValueExists(SourceAttributeProperty)
				? info.GetString(SourceAttributeProperty)
				: Strings.Default;

			m_ackedMessage = info.IsValueExists(AckedMessageProperty)
				? (SubConditionEventMessage)info.GetValue(AckedMessageProperty, typeof(SubConditionEventMessage))
				: SubConditionEventMessage.Default;
			
			m_normalMessage = info.IsValueExists(NormalMessageProperty)
				? (SubConditionEventMessage)info.GetValue(NormalMessageProperty, typeof(SubConditionEventMessage))
				: SubConditionEventMessage.Default;
		}

		/// <summary>
		/// Occurs when a property value on an object is about to change.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanging;

		/// <summary>
		/// Occurs when a property value on an object has been changed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Метод заменяет второй атрибут в блоке NormalMessage на заоданный, для регистрации порогов экспорта
		/// </summary>
		public void SetMainAttribute(string attributeName)
		{
			// Replaces the whole normal message. Severity resets to Normal, the first attribute
			// stays position and the second becomes attributeName; anything else in the previous
			// message is dropped. Unlike the property setters, this does not check IsReadOnly,
			// create an undo transaction, raise change events or set IsDirty.
			var normalAdditionalAttributes = new List<string>()
												 {
													 Strings.PositionAttributeName,
													 attributeName
												 };
			m_normalMessage = new SubConditionEventMessage(SubConditionEventSeverity.Normal, normalAdditionalAttributes);
		}

		/// <summary>
		/// Creates a copy of the <see cref="AlarmConditionType"/>.
		/// </summary>
		/// <returns>Cloned instance of the <see cref="AlarmConditionType"/>.</returns>
		public override object Clone()
		{
			return CloneWithContext(CloneContext.Empty);
		}

		/// <summary>
		/// Raises the <see cref="PropertyChanging"/> event.
		/// </summary>
		protected virtual void OnPropertyChanging(string propertyName)
		{
			// Copying the delegate to a local means a handler removed between the check and the
			// call cannot cause a null invocation.
			var handler = PropertyChanging;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Raises the <see cref="PropertyChanged"/> event.
		/// </summary>
		protected virtual void OnPropertyChanged(string propertyName)
		{
			// set dirty flag
			IsDirty = true;

			// Order: the dirty flag is set first, then handlers registered for this property only,
			// then general PropertyChanged subscribers.
			if (PropertyChangedEventHandlerMap.CanInvoke(PropertyChangedEventHandlerMap, propertyName))
				PropertyChangedEventHandlerMap.InvokeHandler(PropertyChangedEventHandlerMap, propertyName,
					this, new PropertyChangedEventArgs(propertyName));

			var handler = PropertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Called before the collection of alarm subconditions is changed.
		/// </summary>
		protected internal virtual void OnAlarmSubConditionTypeChanging(AlarmSubConditionType item,
			CollectionChangeAction action)
		{ }

		/// <summary>
		/// Raises the <see cref="AlarmSubConditionTypesChanged"/> event.
		/// </summary>
		protected internal virtual void OnAlarmSubConditionTypeChanged(AlarmSubConditionType olditem,
			AlarmSubConditionType item,
			CollectionChangeAction action)
		{
			// set dirty flag
			IsDirty = true;

			// Only the new item reaches subscribers; olditem is not passed on.
			var handler = AlarmSubConditionTypesChanged;
			if (handler != null)
				handler(this, new CollectionChangeEventArgs(action, item));
		}

		/// <devdoc>
		///    <para>Raises the <see cref='IProjectItem.OnCompleteLoading'/> method.</para>
		/// </devdoc>
		protected override void OnCompleteLoading(SerializationType loadingType)
		{
			// Deserialization does not build m_subConditions, so it is created here before the
			// base completion runs.
			Initialize();
			base.OnCompleteLoading(loadingType);
		}

		/// <summary>
		/// Creates a copy of the <see cref="AlarmConditionType"/> with the specified context.
		/// </summary>
		/// <param name="context">The context in which the clone will be created.</param>
		/// <returns>Cloned instance of the <see cref="AlarmConditionType"/>.</returns>
		/// <remarks>
		/// All subconditions of the current instance will be also cloned.
		/// </remarks>
		protected virtual AlarmConditionType CloneWithContext(CloneContext context)
		{
			AlarmConditionType clone = (AlarmConditionType) base.Clone();
			// A fresh list of cloned items, so the clone and the original share no sub-condition
			// instances.
			clone.m_subConditionsList = new List<AlarmSubConditionType>(m_subConditionsList.Count);
			foreach (AlarmSubConditionType subCondition in m_subConditionsList)
                clone.m_subConditionsList.Add((AlarmSubConditionType)subCondition.Clone());
			// The clone starts with no PropertyChanging, PropertyChanged or
			// AlarmSubConditionTypesChanged subscribers, so its edits are not reported to the
			// original's listeners.
			clone.PropertyChanging = null;
			clone.PropertyChanged = null;
			clone.AlarmSubConditionTypesChanged = null;
			// Security objects are cloned rather than shared with the original.
			clone.m_securityObjects = (SecurityObjectCollection) m_securityObjects.Clone();

			// Rebuilds the collection so that SubConditions on the clone wraps the clone's new
			// list.
			clone.Initialize();

			return clone;
		}

		private void Initialize()
		{
			// The collection is a view over m_subConditionsList with this object passed as its
			// parent. It must be rebuilt whenever that field is replaced.
			m_subConditions = new AlarmSubConditionTypeCollection(this, m_subConditionsList, false);
		}
	}
}

/*
 * Base class for alarm notifications attached to a tagged object. It holds a name, an enabled
 * flag, a library flag and a flag for reporting a return to normal, plus a script module whose
 * arguments bind to alarm conditions. When the project item enters Binding, argument locators are
 * expanded into alarm condition locators and grouped under a key built from object id, tag and
 * condition. Each key is advised once on the node's conditions access, and DesignTime unadvises
 * them. At runtime OnConditionStateChanged looks up the key, picks a locator that fits the change
 * mask, drops changes that must not notify, and hands the rest to the abstract OnNotify. Setters
 * run inside undo transactions and raise handlers keyed by property name, and state persists
 * through SerializationInfo or a versioned custom serializer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.ConditionManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.Arguments;
using Ralvatix.Tools.Scripting.BoundValueBasedScripting;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.ReservationManaging;
using LocalArgumentBuilder=Ralvatix.Tools.Scripting.Arguments.ArgumentBuilder;

namespace Ralvatix.ObjectModel.NotificationManaging
{
	/// <summary>
	/// Класс сообщения
	/// </summary>
	[Serializable()]
	[ValidParent(typeof(TaggedObject))]
	public abstract class Notification : ProjectItemBoundObject, INotification, IScriptModuleClient, IConditionChangedCallback, ICustomSerializable
	{
		#region Constants
		/// <summary>
		/// Serialize writes this first and the custom-deserializing constructor checks it. Version
		/// 2 adds the NotifyOnSetNormalCondition flag after the script module.
		/// </summary>
		private const int Version = 2;	
		/// <summary>
		/// Name and Enabled use these strings both as SerializationInfo entry names and as keys in
		/// PropertyChangedEventHandlerMap, so renaming one changes the saved data and the event
		/// routing together.
		/// </summary>
		public const string NameProperty = "Name";

		public const string IsLibraryProperty = "IsLibrary";
		public const string OpenNotification = "OpenNotification";
		public const string EnabledProperty = "Enabled";
		#endregion

		#region Fields
		private string m_name;
		/// <summary>
		/// Starts as true in the name constructor, and also when SerializationInfo has no Enabled
		/// entry.
		/// </summary>
		private bool m_enabled;
		/// <summary>
		/// While true, IsReadOnly reports true. It changes only through ChangeIsLibrary or
		/// CloneWithContext.
		/// </summary>
		private bool m_isLibrary;
		/// <summary>
		/// When false, a change of Active or ActiveSubCondition that leaves the condition inactive
		/// sends nothing.
		/// </summary>
		private bool _notifyOnSetNormalCondition;
		#endregion

		#region Abstract members
		/// <summary>
		/// Called by OnConditionStateChanged only after every filter has passed.
		/// changedObjectFullName receives the SavedHintPath of the chosen locator.
		/// </summary>
		public abstract void OnNotify(IAlarmCondition alarmCondition, string changedObjectFullName, string tag, string condition, ChangeMask changeMask);
		#endregion

		#region Constructors
		/// <summary>
		/// Инициализирует новый экземпляр <see cref="Notification"/>
		/// </summary>
		/// <param name="name">Имя</param>
		/// <param name="owner">Владелец</param>
		protected Notification(string name, IProjectItemBoundObject owner)
		{
			Constraints.CheckNotNullOrEmpty(name, "name");
			m_name = name;
			m_enabled = true;

			//
			List<Argument> listArgument = new List<Argument>(1);
			// Without an owner the script module starts with no arguments. With one, it gets a
			// single object argument bound to the owning tagged object.
			if (owner != null)
			{
				// owner.Owner is the tree node that holds the tagged object and must be an
				// ObjectTreeNode. The combined condition locator targets TaggedObject through a
				// locator to that node, built with the node's preferred path type.
				ObjectTreeNode ownerTreeNode = (ObjectTreeNode)owner.Owner;
				Ralvatix.Tools.Binding.PathType preferredPathType = ObjectTreeNodeLocator.GetPreferredPathType(ownerTreeNode, owner.Owner);
				ObjectTreeNodeLocator ownerLocator = ObjectTreeNodeLocator.Create(ownerTreeNode, owner.Owner, preferredPathType);
				CombinedConditionLocator taggedObjectLocator = CombinedConditionLocator.Create(typeof(TaggedObject), ownerLocator, preferredPathType);
				// The name is made unique against an empty list, so it is simply the first name
				// generated from the Argument resource string.
				Argument taggedObjectArgument = new LocalArgumentBuilder(
					ArrayUtilities.CreateUniqueName(new string[0], Strings.Argument),
					Ralvatix.Tools.AttributeValue.TypeCode.Object) { ObjectBinder = new CombinedConditionBinder(taggedObjectLocator, new ExchangeStrategy()) }.ToArgument();
				listArgument.Add(taggedObjectArgument);	
			}

			// Client links the module back to this notification as its IScriptModuleClient.
			ScriptModule = new BoundValueBasedScriptModule(new ArgumentEngine(listArgument)) { Client = this };
		}
		
		/// <summary>
		/// Инициализирует новый экземпляр <see cref="Notification"/>
		/// </summary>
		/// <param name="info">Сериализующие данные</param>
		/// <param name="context">Контекст сериализации</param>
		protected Notification(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			Constraints.CheckNotNull(info, "info");
			// Name must be present in the data. Enabled is optional and falls back to true.
			// NotifyOnSetNormalCondition is not read on this path, so it keeps its default of
			// false.
			this.m_name = info.GetString(NameProperty);
			//
			if (SerializationUtilities.IsValueExists(EnabledProperty, info))
			{
				this.m_enabled = (bool) info.GetValue(EnabledProperty, typeof (bool));
			}
			else
			{
				this.m_enabled = true;
			}

			//
			this.ScriptModule = (BoundValueBasedScriptModule) info.GetValue("ScriptModule", typeof(BoundValueBasedScriptModule));
		}

		protected Notification(ICustomDeserializer deserializer)
			: base(deserializer)
		{
			// The version comes first, followed by the fields in exactly the order Serialize
			// writes them.
			int version = deserializer.ReadInt32();
			Constraints.CheckVersion(version, Version);
			// Version 1 layout is name, enabled flag, then the script module. The module's Client
			// is linked back to this object after loading.
			Action v1deserialization = () =>
				{
					m_name = deserializer.ReadString();
					m_enabled = deserializer.ReadBoolean();
					this.ScriptModule = (BoundValueBasedScriptModule)BoundValueBasedScriptModule.Load(deserializer);
					this.ScriptModule.Client = this;
				};
			// Version 2 is the version 1 layout followed by the NotifyOnSetNormalCondition flag,
			// which matches the trailing write in Serialize.
			Action v2deserialisation = () =>
				{
					v1deserialization();
					_notifyOnSetNormalCondition = deserializer.ReadBoolean();
				};
			switch (version)
			{
			case 1:
				v1deserialization();
				break;
			case 2:
				v2deserialisation();
				break;
			}
		}
		#endregion

		#region ILibrarianObject members

		#region Event  IsLibraryChanged

		/// <summary>
		/// Срабатывает при изменении <see cref="IsLibrary"/> 
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public event System.ComponentModel.PropertyChangedEventHandler IsLibraryChanged
		{
			// Handlers live in the shared PropertyChangedEventHandlerMap under the IsLibrary key,
			// and OnIsLibraryChanged raises them.
			add
			{
				this.PropertyChangedEventHandlerMap.AddHandler(IsLibraryProperty, value);
			}
			remove
			{
				PropertyChangedEventHandlerMap.RemoveHandler(this.PropertyChangedEventHandlerMap, IsLibraryProperty, value);
			}
		}

		#endregion

		#endregion

		#region Event EnabledChanged
		/// <summary>
		/// Срабатывает при изменении <see cref="Enabled"/> 
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public event System.ComponentModel.PropertyChangedEventHandler EnabledChanged
		{
			// Stored under the Enabled key. The Enabled setter raises them through
			// OnPropertyChanged.
			add
			{
				this.PropertyChangedEventHandlerMap.AddHandler(EnabledProperty, value);
			}
			remove
			{
				PropertyChangedEventHandlerMap.RemoveHandler(this.PropertyChangedEventHandlerMap, EnabledProperty, value);
			}
		}
		#endregion

		#region Serialization
		/// <summary>
		/// Сериализует данные
		/// </summary>
		/// <param name="info"><see cref="SerializationInfo"/> - сериализующие данные</param>
		/// <param name="context"><see cref="StreamingContext"/> - контекст сериализации</param>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{

			// Base data goes first. The Name, Enabled and ScriptModule entries written here are
			// the ones the SerializationInfo constructor reads back.
			Constraints.CheckNotNull(info, "info");
			//
			base.GetObjectData(info, context);
			//
			info.AddValue(NameProperty, this.m_name);
			info.AddValue(EnabledProperty, this.m_enabled);
			//
			info.AddValue("ScriptModule", this.ScriptModule);
		}
		#endregion

		public override bool IsDirty
		{
			get
			{
				// Edits inside the script module count as edits of the notification even when the
				// base flag is clear.
				if (ScriptModule != null && ScriptModule.IsDirty)
					return true;
				return base.IsDirty;
			}
		}

		protected override void ResetDirtyRecursive()
		{
			// The module flag is cleared too. Otherwise IsDirty would keep returning true through
			// the module after the reset.
			ScriptModule.IsDirty = false;
			base.ResetDirtyRecursive();
		}

		/// <summary>
		/// Признак библиотечного объекта
		/// </summary>
		[LDisplayName("IsLibrary")]
		[LCategory("Basic")]
		[LDescription("Notification_is_library")]
		public bool IsLibrary
		{
			get
			{
				return m_isLibrary;
			}
			set
			{
				#region Verify state
				// A library notification is read-only, so the extra m_isLibrary test still lets it
				// be switched out of library mode. Other read-only notifications are refused.
				if (IsReadOnly && !m_isLibrary)
					throw new InvalidOperationException(Strings.NotSupported_ReadOnly);

				if (ProjectItem == null)
					throw new NotSupportedException(Strings.ProjectItem_must_be);

                // Validation runs only when library mode is being turned on, no undo operation is
                // in progress, and there is an owner. Turning it off, or undo replay, skips these
                // checks.
                if (value && !UndoManager.Instance.IsInOperation && Owner != null)
				{
                    TaggedObject taggedObject = (TaggedObject)Owner;
                    if (!taggedObject.IsLibrarySupported || taggedObject.LibraryPartLocator == null)
						throw new NotSupportedException(Strings.Library_mode_not_supported) { HelpLink = HelpUtilities.MakeUrl("Notifications", "LibrarianProperty") };

                    // The library part is found from the node holding the owner. It must exist and
                    // hold a stored object, and that object must have a notification with this
                    // same name, or library mode is refused.
                    ObjectTreeNode libraryPart = (ObjectTreeNode)taggedObject.LibraryPartLocator.Find(Owner.Owner);
					if (libraryPart == null)
                        throw new ItemNotFoundException(String.Format(System.Globalization.CultureInfo.InvariantCulture, Strings.Library_part_not_found, taggedObject.LibraryPartLocator.GetHintPath(Owner.Owner)));

					if (((ITaggedObjectTreeNode)libraryPart).StoredObject == null)
						throw new NotSupportedException(Strings.Library_mode_not_supported) { HelpLink = HelpUtilities.MakeUrl("Notifications", "LibrarianProperty") };

					if (((ITaggedObjectTreeNode)libraryPart).StoredObject.Notifications[this.Name] == null)
						throw new NotSupportedException(Strings.Library_mode_not_supported) { HelpLink = HelpUtilities.MakeUrl("Notifications", "LibrarianProperty") };
				}
				#endregion

				// All state change, events and undo recording happen in ChangeIsLibrary, which
				// OnOwnerChanged also calls without these checks.
				ChangeIsLibrary(value);
			}
		}
		#region IsReadOnly override

		//Признак "Только чтение"
		[LDisplayName("IsReadOnly")]
		[LCategory("Basic")]
		[LDescription("Notification_is_readonly")]
		public override bool IsReadOnly
		{
			get
			{
				// Library notifications are always read-only, whatever the base class says.
				if (m_isLibrary)
					return true; 
				return base.IsReadOnly;
			}
		}

		#endregion


		protected internal virtual Notification CloneWithContext(CloneContext context)
		{
			// The clone gets its own new, empty locator map, which is filled only when the clone
			// itself runs ChangeSubscription.
			Notification clone = (Notification)base.Clone();
			//
			clone.m_dictionaryLocators = new Dictionary<string, List<AlarmConditionLocator>>();
			//
			switch (context)
			{
				// Clone uses Empty, which turns off library mode. AssignLibraryPart marks the copy
				// as a library notification and clears its dirty flag.
				case CloneContext.Empty:
					clone.m_isLibrary = false;
					break;
				case CloneContext.AssignLibraryPart:
					clone.m_isLibrary = true;
					clone.IsDirty = false;
					break;
			}
			return clone;
		}

		protected internal virtual void ConvertToLibraryObject(Notification prototype, IProjectItem targetProjectItem)
		{
		}

		internal void ChangeIsLibrary(bool isLibrary)
		{
			// Returns before any event or undo record when the value would not change.
			if (this.m_isLibrary == isLibrary)
				return;
			// Subclasses see the new value before the field changes and before the undo
			// transaction opens.
			this.OnIsLibraryChanging(isLibrary);
			//
			object token = null;
			// The undo command stores the property name and the old value. A transaction opens
			// only when UndoPolicy allows undo.
			if (UndoPolicy.CanUndo())
			    token = UndoPolicy.BeginTransaction(new SimpleUndoCommandWithChangeMethod(String.Format(System.Globalization.CultureInfo.InvariantCulture, Strings.Notification_is_library_changed, this.Name), this, IsLibraryProperty, this.m_isLibrary));
			//

			try
			{
				this.m_isLibrary = isLibrary;
				//
				IsDirty = true;
				OnIsLibraryChanged();
			}
			catch
			{
				// If setting the field or raising the events throws, the undo transaction is
				// rolled back and the exception is rethrown.
				UndoPolicy.RollbackTransaction(token);
				throw;
			}
			UndoPolicy.CommitTransaction(token);
		}

		protected internal virtual void OnReloading()
		{
		}

		protected virtual void OnNameChanged(string oldName)
		{
			// Keyed handlers receive NameChangedEventArgs carrying the old name. The untyped
			// PropertyChanged event then fires as well.
			if (PropertyChangedEventHandlerMap.CanInvoke(this.PropertyChangedEventHandlerMap, NameProperty))
				PropertyChangedEventHandlerMap.InvokeHandler(this.PropertyChangedEventHandlerMap, NameProperty, this, new NameChangedEventArgs(NameProperty, oldName));
			if (PropertyChanged != null) PropertyChanged(this, new EventArgs());
		}

		protected virtual void OnIsLibraryChanging(bool library)
		{
		}

		/// <summary>
		/// Обработка изменения IsLibrary"
		/// </summary>
		protected virtual void OnIsLibraryChanged()
		{
            if (PropertyChangedEventHandlerMap.CanInvoke(this.PropertyChangedEventHandlerMap, IsLibraryProperty))
                PropertyChangedEventHandlerMap.InvokeHandler(this.PropertyChangedEventHandlerMap, IsLibraryProperty, this, new System.ComponentModel.PropertyChangedEventArgs(IsLibraryProperty));
            // IsReadOnly depends on m_isLibrary, so its change is announced together with
            // IsLibrary.
            OnIsReadOnlyChanged();
			if (PropertyChanged != null) PropertyChanged(this, new EventArgs());
		}

		protected virtual void OnPropertyChanged(string propertyName)
		{
			// Raises the handlers registered under propertyName, then the general PropertyChanged
			// event for any listener.
			if (PropertyChangedEventHandlerMap.CanInvoke(this.PropertyChangedEventHandlerMap, propertyName))
				PropertyChangedEventHandlerMap.InvokeHandler(this.PropertyChangedEventHandlerMap, propertyName, this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			if (PropertyChanged != null) PropertyChanged(this, new EventArgs());
		}

		/// <summary>
		/// Detaching goes through ChangeIsLibrary(false), so the reset is recorded for undo and
		/// raises the usual events.
		/// </summary>
		protected override void OnOwnerChanged()
		{
			// возвращающийся к объекту linked обратно становится native 
			if (Owner == null)
				ChangeIsLibrary(false);
		}

		[Browsable(false)]
		public string FullFileName
		{
			get
			{
				// Gives an empty string when the notification is not attached to a project item.
				IProjectItem projectItem = ProjectItem;
				if (projectItem != null)
					return projectItem.FileName;
				return String.Empty;
			}
		}

		#region ICloneable Members

		public override object Clone()
		{
			return CloneWithContext(CloneContext.Empty);
		}
		#endregion


		#region Event NameChanged
		/// <summary>
		/// Срабатывает при изменении <see cref="Name"/> 
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public event System.ComponentModel.PropertyChangedEventHandler NameChanged
		{
			add
			{
				this.PropertyChangedEventHandlerMap.AddHandler(NameProperty, value);
			}
			remove
			{
				PropertyChangedEventHandlerMap.RemoveHandler(this.PropertyChangedEventHandlerMap, NameProperty, value);
			}
		}
		#endregion

		#region Event PropertyChanged
		/// <summary>
		/// Срабатывает при изменении свойств
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public event EventHandler PropertyChanged;
		#endregion

		protected Dictionary<string, List<AlarmConditionLocator>> m_dictionaryLocators = new Dictionary<string, List<AlarmConditionLocator>>(); // ключ ObjectID + TagName + ConditionName

		/// <summary>
		/// Walks the locators in order. The first property locator that fits the mask wins at once,
		/// while a plain locator is only kept until a later one replaces it. Example: for [plain A,
		/// property Acked, plain B], a mask with Acked changed returns the Acked locator. A mask
		/// without it skips that entry and returns B. An empty list gives null.
		/// </summary>
		protected static AlarmConditionLocator FindLocator(IEnumerable<AlarmConditionLocator> listAlarmConditionLocators, ChangeMask changeMask)
		{
			AlarmConditionLocator current = null;
			foreach (AlarmConditionLocator alc in listAlarmConditionLocators)
			{
				var alcPropLoc = alc as AlarmConditionPropertyLocator;
				if (alcPropLoc != null)
				{
					// A property locator is accepted only if its property is in the change mask or
					// it is LastChangingTime.
					if (!PropertyChangeMaskHelper.IsPropertyChanged(changeMask, alcPropLoc.PropertyName) && 
						!"LastChangingTime".Equals(alcPropLoc.PropertyName)) // нотификатор приеннимает к свойствам, не привязанным к локаторам 
						continue;
					current = alc;
					break;
				}
				// Plain locators are accepted, but the loop goes on, so a later locator can
				// replace this one.
				current = alc;
			}		
			return current;
		}

		/// <summary>
		/// Keys whose first Quality change has already been seen. That first change per key is
		/// swallowed, and the map is emptied on each Binding.
		/// </summary>
		private readonly Dictionary<string, bool> _isFirstQualityChange = new Dictionary<string, bool>();
		/// <summary>
		/// This runs for every advised condition change. It does nothing outside Runtime, while
		/// disabled, or for a key that ChangeSubscription never registered.
		/// </summary>
		/// <summary>
		/// Notifications follow the live condition state only; a saved (inactive, unacknowledged)
		/// condition sends nothing.
		/// </summary>
		public void OnSavedConditionStateChanged(ITaggedObjectConditionsAccess sender, string tag)
		{
		}

		/// <summary>
		/// Applies a fixed chain of filters, each of which can end processing quietly. The chain
		/// checks runtime state, enabled state, a registered key, a fitting locator, readable
		/// condition, the normal-state, acknowledgement and first-quality rules, and reservation
		/// slave status.
		/// </summary>
		public virtual void OnConditionStateChanged(ITaggedObjectConditionsAccess sender, string tag, string condition, ChangeMask changeMask)
		{ // ключ ObjectID + Tag + Condition 
			if (this.ProjectItem.ProjectItemState != ProjectItemState.Runtime)
				return;
			if (!Enabled)
				return;
			// The key has to match the one ChangeSubscription builds. Example: node id G, tag "T",
			// condition "Hi" gives the string G followed directly by "T" and "Hi".
			Guid objId = ((TaggedObjectRuntime)sender).ObjectTreeNode.Id;
			string key = objId.ToString() + tag + condition;
			if (!m_dictionaryLocators.ContainsKey(key))
				return;
			IEnumerable<AlarmConditionLocator> listLoc = m_dictionaryLocators[key];
			// With no locator that fits this change mask, nothing is sent.
			AlarmConditionLocator current = FindLocator(listLoc, changeMask);
			if (current == null)
				return;

            IAlarmCondition curCondition;
			// A ProjectSecurityException while reading the condition is traced at Information
			// level and the change is dropped.
			try
			{
				curCondition = sender.GetCondition(tag, condition);
			}
			catch (ProjectSecurityException ex)
			{
				ObjectModelLog.Trace.TraceData(System.Diagnostics.TraceEventType.Information, 0, ex);
				return;
			}
			if (curCondition == null)
				return;
			// A change of Active or ActiveSubCondition into the inactive state notifies only when
			// NotifyOnSetNormalCondition is set.
			if (PropertyChangeMaskHelper.IsPropertyChanged(changeMask, "Active") || 
				PropertyChangeMaskHelper.IsPropertyChanged(changeMask, "ActiveSubCondition"))
				if (!curCondition.Active && NotifyOnSetNormalCondition == false)
					return;
			// A locator bound to LastInactive reports only while the condition is inactive.
			if (PropertyChangeMaskHelper.IsPropertyChanged(changeMask, "LastInactive") && 
				current is AlarmConditionPropertyLocator && 
				(current as AlarmConditionPropertyLocator).PropertyName == "LastInactive" && 
				curCondition.Active)
				return;
			// Locators bound to Acked, AcknowledgerID, Comment or LastAckTime report only once the
			// condition is acknowledged. The following checks repeat this rule for each of those
			// properties.
			if (PropertyChangeMaskHelper.IsPropertyChanged(changeMask, "Acked") && 
				current is AlarmConditionPropertyLocator && 
				(current as AlarmConditionPropertyLocator).PropertyName == "Acked" && 
				curCondition.Acked == false)
				return;
			if (PropertyChangeMaskHelper.IsPropertyChanged(changeMask, "AcknowledgerID") && 
				current is AlarmConditionPropertyLocator && 
				(current as AlarmConditionPropertyLocator).PropertyName == "AcknowledgerID" && 
				curCondition.Acked == false)
				return;
			if (PropertyChangeMaskHelper.IsPropertyChanged(changeMask, "Comment") &&
				current is AlarmConditionPropertyLocator &&
				(current as AlarmConditionPropertyLocator).PropertyName == "Comment" &&
				curCondition.Acked == false)
				return;
			if (PropertyChangeMaskHelper.IsPropertyChanged( changeMask, "LastAckTime" ) &&
				current is AlarmConditionPropertyLocator &&
				(current as AlarmConditionPropertyLocator).PropertyName == "LastAckTime" &&
				curCondition.Acked == false )
				return;
			// The first Quality change per key after Binding is recorded and swallowed. Later
			// Quality changes for that key go on.
			if (PropertyChangeMaskHelper.IsPropertyChanged(changeMask, "Quality") && !_isFirstQualityChange.ContainsKey(key))
			{
				_isFirstQualityChange.Add(key, false);
				return;
			}
			
			LocalProjectItem localProjectItem = (LocalProjectItem)ProjectItem;

			if (localProjectItem != null)
			{
				ReservationManager reservationManager = (ReservationManager)localProjectItem.GetService(typeof(ReservationManager));
				// A project running as a reservation slave server sends no notifications.
				if (reservationManager != null && reservationManager.IsReservation && reservationManager.IsServerStatusSlave)
					return;
			}
			
			OnNotify (curCondition, current.SavedHintPath, tag, condition, changeMask);
		}

		#region Localization


		/// <summary>
		/// Получает локаторы с локаторами подсценариев, привязанными к переменным
		/// </summary>
		/// <returns>Локаторы локаторов подсценариев, привязанными к переменным</returns>
		private IEnumerable<Locator> GetLocators()
		{
            //
            List<Locator> list = new List<Locator>();
		    // Collects the locator of every argument binder. Arguments without a binder or without
		    // a locator are skipped.
		    foreach (Argument argument in ArgumentEngine.Arguments)
		    {
                ObjectBinder objectBinder = argument.ObjectBinder;    
                if (objectBinder != null)
                    if (objectBinder.Locator != null)
                        list.Add(objectBinder.Locator);			        
		    }
            return list;
		}

        /// <summary>
        /// Получает локаторы условия, привязанные через ArgumentObjectBinder
        /// </summary>
        /// <param name="locators">Локаторы</param>
        /// <returns>Локаторы условия</returns>
		private IEnumerable<AlarmConditionLocator> GetAlarmConditionLocators(IEnumerable<Locator> locators)
		{
			List<AlarmConditionLocator> list = new List<AlarmConditionLocator>();
			foreach (Locator locator in locators)
			{
				// Alarm condition locators are taken as they are. Combined condition locators,
				// including those wrapped by a property locator, are expanded through the
				// ICombinedConditionService.
				AlarmConditionLocator alarmConditionLocator = locator as AlarmConditionLocator;
				if (alarmConditionLocator != null)
					list.Add(alarmConditionLocator);
				else
				{
					CombinedConditionLocator combinedConditionLocator;
					CombinedConditionPropertyLocator combinedConditionPropertyLocator = locator as CombinedConditionPropertyLocator;
					if (combinedConditionPropertyLocator != null)
						combinedConditionLocator = combinedConditionPropertyLocator.CombinedConditionLocator;
					else
                        combinedConditionLocator = locator as CombinedConditionLocator;
					if (combinedConditionLocator != null)
					{
                        // The service turns the combined locator into concrete condition locators
                        // over the resolved tree node.
                        ICombinedConditionService service = (ICombinedConditionService)ProjectItem.GetService(typeof(ICombinedConditionService));
						try
						{
							Locator l = combinedConditionLocator.OwnerLocator;
							// The owning object must resolve from Owner.Owner before the tree node
							// is looked up.
							object val = l.Find(Owner.Owner);
						    if (val == null)
						    {
                                if (Log.Warnings.Switch.ShouldTrace(System.Diagnostics.TraceEventType.Warning)) Log.Warnings.TraceData(System.Diagnostics.TraceEventType.Warning, 0, StringUtilities.Format(Strings.ObjectNotFound, l.SavedHintPath));
						        // Returning null discards every locator gathered so far, and
						        // ChangeSubscription then changes no subscription at all.
						        return null;
						    }
						    IObjectTreeNodeLocator otl = l as IObjectTreeNodeLocator;
							if (otl != null)
							{
								// For tree-node locators, the underlying base locator is the one
								// resolved to the ObjectTreeNode.
								l = otl.BaseLocator;
							}
							ObjectTreeNode otn = l.Find(Owner.Owner) as ObjectTreeNode;
                            if (otn == null)
                            {
                                if (Log.Warnings.Switch.ShouldTrace(System.Diagnostics.TraceEventType.Warning)) Log.Warnings.TraceData(System.Diagnostics.TraceEventType.Warning, 0, StringUtilities.Format(Strings.ObjectNotFound, l.SavedHintPath));
                                return null;
                            }
							if (otn.Tree == null)
                            {
                                if (Log.Warnings.Switch.ShouldTrace(System.Diagnostics.TraceEventType.Warning)) Log.Warnings.TraceData(System.Diagnostics.TraceEventType.Warning, 0, StringUtilities.Format(Strings.ObjectNotFound, l.SavedHintPath));
                                return null;
                            }
							list.AddRange(service.GetConditionLocators(otn, combinedConditionLocator));
						}
						catch (Exception e)
						{
							// Any other exception is traced as an error. Only this locator is
							// skipped, and the loop continues.
							ObjectModelLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, e);
						}
					}
					else
						ObjectModelLog.Trace.TraceData(System.Diagnostics.TraceEventType.Warning, 0, Strings.ErrorLocatorNotFound);
				}
			}
			return list;
		}


		private void ChangeSubscription(bool advise)
		{
			#region Check
		    // Locator resolution starts from the script arguments, so argument bindings decide
		    // which conditions are watched.
		    IEnumerable<AlarmConditionLocator> listLocators = GetAlarmConditionLocators(GetLocators());
            if (listLocators == null)
                return;
			#endregion
			foreach (AlarmConditionLocator locator in listLocators)
			{
				// Each condition's object is resolved against Context, the node that holds the
				// owner. Locators that resolve to nothing, or to a node without conditions access,
				// are skipped with a warning.
				ITaggedObjectTreeNode otn = locator.ObjectLocator.Find(Context) as ITaggedObjectTreeNode;
				if (otn == null || otn.ConditionsAccess == null)
				{
					ObjectModelLog.Trace.TraceData(System.Diagnostics.TraceEventType.Warning, 0, Strings.ErrorObjectNotFound);
					continue;
				}
                // Same key format as OnConditionStateChanged uses for lookup.
                string key = ((ObjectTreeNode)otn).Id.ToString() + locator.TagDescriptorName + locator.AlarmConditionName;
                if (advise)
				{
                    // Only the first locator for a key advises the conditions access. Later ones
                    // are appended to the list, so one callback serves all of them.
                    if (m_dictionaryLocators.ContainsKey(key))
                        m_dictionaryLocators[key].Add(locator);
                    else
                    {
                        m_dictionaryLocators.Add(key, new List<AlarmConditionLocator> { locator });
                        otn.ConditionsAccess.Advise(locator.TagDescriptorName, locator.AlarmConditionName, this);
                    }                    
				}							
				// Отключить уведомление.
                else if (m_dictionaryLocators.ContainsKey(key))
                {
                    // Unadvises once, then drops the whole locator list for that key.
                    otn.ConditionsAccess.Unadvise(locator.TagDescriptorName, locator.AlarmConditionName, this);
                    m_dictionaryLocators[key].Clear();
                    m_dictionaryLocators.Remove(key);
                }
                
			}
		}

		protected override void OnDesignModeChanging(ProjectItemState state)
		{
			// Both maps are emptied before subscribing, so each Binding starts fresh and
			// first-quality tracking resets.
			if (state == ProjectItemState.Binding)
			{
                m_dictionaryLocators.Clear();
                _isFirstQualityChange.Clear();
				ChangeSubscription(true);
			}

            else if (state == ProjectItemState.DesignTime)
            {
                // Leaving for DesignTime removes every subscription that these locators resolve
                // to.
                ChangeSubscription(false);
            }

			// The base handler runs after the subscriptions have been changed.
			base.OnDesignModeChanging(state);
		}

		#endregion

        /// <summary>
        /// Copies only the Enabled flag from the other notification.
        /// </summary>
        public virtual void CloneData(INotification notification)
        {
            this.Enabled = notification.Enabled;
        }
	    #region INotification Memebers

        [Browsable(false)]
        public object Context
        {
	        get
	        {
	            // Returns null while detached. Otherwise it is the node that holds the tagged
	            // object, against which condition locators are resolved.
	            if (Owner == null)
	                return null;
                return this.Owner.Owner;
	        }
        }
        [Browsable(false)]
        public ScriptModule ScriptModule { get; private set; }
	    
        [Browsable(false)]
        public IArgumentEngine ArgumentEngine
		{
			get
			{
                // Gives null when there is no script module.
                if (ScriptModule == null)
                    return null;
			    return ScriptModule.ArgumentEngine;
			}
		}

	    [Browsable(false)]
	    public bool IsRunScriptPropertyEnabled
	    {
	        get { return false; }
	    }

        [Browsable(false)]
	    public bool IsUseWithPropertyGrid
	    {
	        get { return true; }
	    }

        [Browsable(false)]
	    public object OwnerObject
	    {
	        get { return this; }
	    }

        [Browsable(false)]
	    public bool NoScriptInvoke
	    {
		    get {return false;}
	    }

	    /// <summary>
	    /// Example: PathType.Name for "High" gives "High", and any other type gives FullName.
	    /// </summary>
	    public string GetPath(Ralvatix.Tools.Scripting.PathType type)
	    {
	        if (type == Ralvatix.Tools.Scripting.PathType.Name)
				return this.Name;
	        return this.FullName;
	    }

	    public object GetEventSourceInstance(string itemName)
	    {
	        return null;
	    }

	    public void OnArgumentsChanged()
	    {
	        // Any argument change marks the notification dirty, which IsDirty and the save logic
	        // then see.
	        IsDirty = true;
	    }

	    /// <summary>
	    /// A script of a library notification runs as a library part.
	    /// </summary>
	    public bool IsLibraryStatus()
	    {
	        // Reports the library flag as the script's library status.
	        return IsLibrary;
	    }

	    #endregion

		#region INamed + PropertyGrid members
		[LDisplayName("Name")]
		[LCategory("Basic")]
		[LDescription("Notification_name")]
		[UniqueMember]
		public string Name
		{
			get
			{
				return m_name;
			}
			set
			{
				// Read-only and path-part checks run before the equality shortcut. After that, the
				// new name must not already exist among the owner's notifications.
				Constraints.CheckNotIsReadOnly(this.IsReadOnly);
				Constraints.CheckOPCPathPart(value, NameProperty);
				#region Check
				if (this.m_name.Equals(value))
					return;	

				//проверяем:
				Constraints.CheckNameNotExist(value, Owner != null ? ((ITaggedObject)Owner).Notifications : null, NameProperty);
				#endregion

				// The old name is passed on to OnNameChanged so NameChanged handlers receive it.
				string oldName = this.m_name;
				using (var token = PropertyCommand<string>.CreateTransaction(this.UndoPolicy, StringUtilities.Format(Strings.Notification_name_changed, this.m_name), this, NameProperty, this.m_name))
				{
					this.m_name = value;
					//
					IsDirty = true;
					OnNameChanged(oldName);
					// The token can be null when there is no undo transaction. The value is still
					// applied, and commit happens only when a transaction exists.
					if (token != null)
						token.Commit();
				}
			}
		}

		[Browsable(false)]
		public bool IsVisibleName
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Полное имя
		/// </summary>
		[Browsable(false)]
		public virtual string FullName
		{
			get
			{
				// Example: project "P", owner full name "Tank1", name "High" gives "P.Tank1.High".
				// Without a project item or owner, only the name is returned.
				if (ProjectItem != null && this.Owner != null)
					return ProjectItem.Name+"."+ ((INamed)Owner).FullName+"."+Name;
				return this.Name;
			}
		}

		//Включен
		[Browsable(true)]
		[LDisplayName("NotificationEnabled")]
		[LCategory("Basic")]
		[LDescription("NotificationEnabled_descr")]
		[SortIndex(3)]
		public virtual bool Enabled
		{
			get
			{
				return this.m_enabled;
			}
			set
			{
				// No transaction or event is created when the value does not change.
				if (this.m_enabled == value)
					return;

				using (var token = PropertyCommand<bool>.CreateTransaction(UndoPolicy, Strings.Notification_enabled_changed, this, EnabledProperty, this.m_enabled))
				{
					this.m_enabled = value;
					//
					IsDirty = true;
					OnPropertyChanged(EnabledProperty);
					if (token != null)
						token.Commit();
				}
			}
		}

        [LDisplayName("NotificationNotifyOnSetNormalCondition")]
		[LCategory("Basic")]
        [LDescription("NotificationNotifyOnSetNormalCondition_description")]
        [SortIndex(4)]
        public bool NotifyOnSetNormalCondition 
		{
			get
			{
                return _notifyOnSetNormalCondition;
			}
			set
			{
				// Like Name, this flag is blocked while the notification is read-only, including
				// while it is a library notification.
				Constraints.CheckNotIsReadOnly(this.IsReadOnly);

				if (_notifyOnSetNormalCondition == value)
					return;
                using (var token = PropertyCommand<bool>.CreateTransaction(UndoPolicy, Strings.Notification_OnSetNormalCondition_changed, this, "NotifyOnSetNormalCondition", _notifyOnSetNormalCondition))
				{
                    _notifyOnSetNormalCondition = value;
					IsDirty = true;	
					OnPropertyChanged("NotifyOnSetNormalCondition");
					if (token != null)
						token.Commit();
				}
			}
		}
		#endregion

		#region IObjectValidator Members

		/// <summary>
		/// Every property is read-only while the owner is read-only. IsLibrary is also read-only
		/// for a TaggedObject owner that has no library part locator.
		/// </summary>
		public override bool GetPropertyReadOnlyState(string propertyName)
		{
			Constraints.CheckNotNull(propertyName, "propertyName");
			//
			if (Owner != null && Owner.IsReadOnly)
				return true;

			if (propertyName.Equals(IsLibraryProperty))
				return Owner is TaggedObject && (Owner as TaggedObject).LibraryPartLocator == null;
			return base.GetPropertyReadOnlyState(propertyName);
		}

		#endregion

		#region ICustomSerializable Members

		/// <summary>
		/// Writes the version 2 layout in the exact order the ICustomDeserializer constructor reads
		/// it. ScriptModule must be set here.
		/// </summary>
		public virtual void Serialize(ICustomSerializer serializer)
		{
			serializer.Write(Version);
			serializer.Write(m_name);
			serializer.Write(m_enabled);
            ScriptModule.Serialize(serializer);
			// Version 2
			serializer.Write(this._notifyOnSetNormalCondition);
		}

		public void Deserialize(ICustomDeserializer deserializer)
		{
			// Custom deserialization is done by the ICustomDeserializer constructor, not by this
			// method.
			throw new NotSupportedException();
		}

		#endregion
	}
}

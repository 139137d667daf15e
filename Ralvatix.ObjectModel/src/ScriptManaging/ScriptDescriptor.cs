/*
 * Describes one named script attached to a tagged object, holding the script module that runs it
 * and the bindings of its arguments. A script either owns its module, or points to a script type
 * through m_typeLocator and rebuilds its module from that type each time it is bound to a project
 * item. Because of that rebuild, cloning, both serialization paths and the project-item hooks save
 * the current argument engine in m_savedArguments, and RestoreArguments copies the saved bindings
 * onto the new module's arguments by Id. Name, Description and IsLibrary changes go through undo
 * transactions and raise change events. IsLibrary turns the script read-only and is checked
 * against the owner's library part.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Policy;
using System.Security.Permissions;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.ObjectModel.Trees;

namespace Ralvatix.ObjectModel.ScriptManaging
{
	/// <summary>
	/// Скрипт
	/// </summary>
	[Serializable]
	[ValidParent(typeof(TaggedObject))]
	[Resources.LDisplayName("ScriptDescriptorName")]
	public class ScriptDescriptor :
		ProjectManaging.ProjectItemBoundObject,
		INamed,
		Ralvatix.Tools.Scripting.IArgumentHolder3,
		Ralvatix.Tools.IReadOnlyState,
		Ralvatix.Tools.Scripting.IScriptModuleClient,
		Ralvatix.Tools.CustomSerialize.ICustomSerializable,
		Ralvatix.Tools.ILibrarySupport
	{
		#region Property names
		/// <summary>
		/// Keys shared by the undo commands, the change-event map, the SerializationInfo entries
		/// and GetPropertyReadOnlyState, so renaming one changes all of those at once.
		/// </summary>
		private const string NameProperty = "Name";
		private const string DescriptionProperty = "Description";
		private const string IsLibraryProperty = "IsLibrary";
		#endregion

		/// <summary>
		/// Имя предопределенного скрипта(Inovke Method)
		/// </summary>
		public const string ScriptTypeName = "ac286bd4-eb12-404a-8eb9-da7db68bfd39";
		
		/// <summary>
		/// Raw stored name; Name may report the owner's name instead, but equality checks and undo
		/// texts use this field.
		/// </summary>
		private string m_name;
		/// <summary>
		/// Имя
		/// </summary>
		[SortIndex(0)]
		[Resources.LCategory("Basic")]
		[Resources.LDisplayName("Name")]
		[Resources.LDescription("ScriptDescriptor_name")]
		[UniqueMember]
		public string Name
		{
			get 
			{
				// When the stored name equals ScriptTypeName and the script has an owner, the
				// owner's name is reported instead of the stored one.
				if (Owner != null && m_name.Equals(ScriptTypeName))
					return ((INamed)Owner).Name;
				return m_name;
			}
			set
			{
				// Order matters: read-only state first, then path-part validity, then the no-op
				// test, and only then the costlier uniqueness check against the owner's other
				// scripts.
				Ralvatix.Tools.Utilities.Constraints.CheckNotIsReadOnly(IsReadOnly);
				Ralvatix.Tools.Utilities.Constraints.CheckOPCPathPart(value, NameProperty);

				if (m_name.Equals(value))
					return;

				// An unowned script skips the uniqueness check, since a null collection is passed.
				Constraints.CheckNameNotExist(value, Owner == null ? null : ((TaggedObject)Owner).ScriptDescriptors, NameProperty);
				string oldName = m_name;

				// The transaction records the old name before the field is written, so undo can
				// restore it; it is committed only when CreateTransaction returned one.
				using (Transaction transaction = PropertyCommand<string>
					.CreateTransaction(UndoPolicy, StringUtilities.Format(Resources.Strings.ScriptDescriptor_name_changed, m_name), 
					this, NameProperty, m_name))
				{
					m_name = value;
					OnNameChanged(oldName);

					if(transaction != null)
						transaction.Commit();
				}
			}
		}
		/// <summary>
		/// Полное имя скрипта
		/// </summary>
		[Browsable(false)]
		public string FullName
		{
			get 
			{
				// The same name substitution as in Name, applied only when there is an owner.
				if (Owner != null && m_name.Equals(ScriptTypeName))
					return ((INamed)Owner).FullName;

				// Example: owner FullName "Pump1" and Name "Start" give "Pump1.Start"; an owner
				// with an empty FullName, or no owner, gives just "Start".
				INamed owner = (INamed)Owner;
				if (owner != null && owner.FullName.Length > 0)
					return owner.FullName + "." + Name;

				return Name;
			}
		}
		/// <summary>
		/// Имя видимо всегда
		/// </summary>
		[Browsable(false)]
		public bool IsVisibleName
		{
			get{ return true; }
		}
		private string m_description;
		/// <summary>
		/// Описание
		/// </summary>
		[SortIndex(1)]
		[Resources.LCategory("Basic")]
		[Resources.LDisplayName("Description")]
		[Resources.LDescription("ScriptDescriptor_description")]
		public string Description
		{
			get { return m_description; }
			set
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly);
				// Null is rejected so that the Equals call on the next line and later
				// serialization always have a string.
				Constraints.CheckNotNull(value, "value");
				
				if (m_description.Equals(value))
					return;

				// Same undo pattern as Name: the old description is captured before the change and
				// the transaction is committed only if one was created.
				using (Transaction transaction = PropertyCommand<string>
					.CreateTransaction(UndoPolicy, StringUtilities.Format(Resources.Strings.ScriptDescriptor_description_changed, m_name), 
					this, DescriptionProperty, m_description))
				{
					m_description = value;
					OnDescriptionChanged();

					if(transaction != null)
						transaction.Commit();
				}
			}
		}
		private bool m_isLibrary;
		/// <summary>
		/// Библиотечный объект
		/// </summary>
		[SortIndex(2)]
		[Resources.LCategory("Basic")]
		[Resources.LDisplayName("IsLibrary")]
		[Resources.LDescription("ScriptDescriptor_is_library")]
		public bool IsLibrary
		{
			get { return m_isLibrary; }
			set
			{
				// IsReadOnly is always true for a library script, so passing IsReadOnly alone
				// would forbid turning the flag back off. Example: m_isLibrary true gives true &&
				// false, so the check passes. A non-library script that is read-only for other
				// reasons gives true && true, so it throws.
				Constraints.CheckNotIsReadOnly(IsReadOnly && !m_isLibrary);

                // Validation runs only when switching on, outside an undo/redo operation and with
                // an owner, so replaying history is not blocked by the current library state.
                if (value && !UndoManager.Instance.IsInOperation && Owner != null)
                {
                    TaggedObject scrOwner = (TaggedObject)Owner;
                    if (!scrOwner.IsLibrarySupported || scrOwner.LibraryPartLocator == null)                            
                    {                        
                        throw new NotSupportedException(Resources.Strings.Library_mode_not_supported)
                        {
                            HelpLink = HelpUtilities.MakeUrl("TaggedObjectScripts", "LibrarianProperty")
                        };
                    }

                    // The library part is looked up relative to the tagged object's own owner, and
                    // it must hold a script with this same name.
                    ITaggedObjectTreeNode librapyNode = (ITaggedObjectTreeNode)scrOwner.LibraryPartLocator.Find(scrOwner.Owner);
                    if (librapyNode == null)
                        throw new ItemNotFoundException
                            (StringUtilities.Format(Resources.Strings.Library_part_not_found, scrOwner.LibraryPartLocator.GetHintPath(scrOwner.Owner)));

                    if (librapyNode.StoredObject == null)
                        throw new NotSupportedException(Resources.Strings.Library_mode_not_supported)
                        {
                            HelpLink = HelpUtilities.MakeUrl("TaggedObjectScripts", "LibrarianProperty")
                        };

                    if (librapyNode.StoredObject.ScriptDescriptors[Name] == null)
                        throw new NotSupportedException(Resources.Strings.Library_mode_not_supported)
                        {
                            HelpLink = HelpUtilities.MakeUrl("TaggedObjectScripts", "LibrarianProperty")
                        };                        
                }

				ChangeIsLibrary(value);
			}
		}
		internal void ChangeIsLibrary(bool isLibrary)
		{
			// Returns early so that setting the same value creates no undo entry and raises no
			// events.
			if (m_isLibrary == isLibrary)
				return;

			object transaction = null;
			// A transaction is opened only when undo is possible; otherwise null is passed to
			// rollback and commit.
			if (UndoPolicy.CanUndo())
				transaction = UndoPolicy.BeginTransaction(
					new SimpleUndoCommandWithChangeMethod(StringUtilities.Format(Resources.Strings.ScriptDescriptor_is_library_changed, m_name), 
					this, IsLibraryProperty, m_isLibrary));

			// If a change handler throws, the transaction is rolled back and the exception is
			// rethrown, so the caller sees the failure.
			try
			{
				m_isLibrary = isLibrary;
				OnIsLibraryChanged();
			}
			catch
			{
				UndoPolicy.RollbackTransaction(transaction);
				throw;
			}
			UndoPolicy.CommitTransaction(transaction);
		}
		/// <summary>
		/// Null means the script owns and serializes its own module. Non-null means the module is
		/// rebuilt from the located script type in OnProjectItemChanged, and only the argument
		/// bindings are kept.
		/// </summary>
		internal Binding.ObjectTreeNodeLocator m_typeLocator = null;
		/// <summary>
		/// Локатор типа данного скрипта
		/// </summary>
		[Resources.LCategory("Basic")]
		[Resources.LDisplayName("TypeLocator")]
		[Resources.LDescription("ScriptDescriptor_type_locator")]
		public Binding.ObjectTreeNodeLocator ScriptDescriptorTypeLocator
		{
			get { return m_typeLocator; }
			set
			{
				// Unlike the other setters, this one opens no undo transaction and raises no
				// event; it only marks the object dirty.
				Constraints.CheckNotNull(value, "value");
				if (Object.Equals(m_typeLocator, value))
					return;
				this.m_typeLocator = value;
				IsDirty = true;
			}
		}
		/// <summary>
		/// Runtime module; its Client is always set back to this descriptor after creation, cloning
		/// or loading. It can be null for a type-based script between cloning or loading and the
		/// next OnProjectItemChanged.
		/// </summary>
		private Ralvatix.Tools.Scripting.BoundValueBasedScripting.BoundValueBasedScriptModule m_scriptModule;
		
		#region Constructors

		/// <summary>
		/// Создает скрипт с заданными имененем
		/// </summary>
		/// <param name="name">Имя.</param>
		public ScriptDescriptor(string name)
			: this(name, name)
		{}

		/// <summary>
		/// Создает скрипт с заданными имененем и описанием
		/// </summary>
		/// <param name="name">Имя.</param>
		/// <param name="description">Описание.</param>
		public ScriptDescriptor(string name, string description)
		{
			// The name is validated as a path part but the description only for null; the
			// single-argument constructor passes the name as the description too.
			Ralvatix.Tools.Utilities.Constraints.CheckOPCPathPart(name, "name");
			Ralvatix.Tools.Utilities.Constraints.CheckNotNull(description, "description");		
			this.m_name = name;
			this.m_description = description;	
			// A script without a type starts with an empty argument engine that supports bound
			// values.
			m_scriptModule = new Ralvatix.Tools.Scripting.BoundValueBasedScripting.BoundValueBasedScriptModule(new Ralvatix.Tools.Scripting.Arguments.ArgumentEngineWithBoundValues() );
			m_scriptModule.Client = this;
		}

		/// <summary>
		/// Создает скрипт с заданными имененем и типом
		/// </summary>
		/// <param name="name">Имя.</param>
		/// <param name="type">Имя.</param>
		public ScriptDescriptor(string name, ScriptDescriptorType type)		
			:this(name, name, type)
		{
		}

		/// <summary>
		/// Создает скрипт с заданными имененем, описанием и типом
		/// </summary>
		/// <param name="name">Имя.</param>
		/// <param name="description">Описание.</param>
		/// <param name="type">Тип скрипта без привязки.</param>
		public ScriptDescriptor(string name, string description, ScriptDescriptorType type)
		{
			Ralvatix.Tools.Utilities.Constraints.CheckOPCPathPart(name, "name");
			Ralvatix.Tools.Utilities.Constraints.CheckNotNull(description, "description");
			Ralvatix.Tools.Utilities.Constraints.CheckNotNull(type, "type");
			// A type that is not held in a library has no tree node to build a locator from, so it
			// is rejected.
			if (type.Owner == null)
				throw new ArgumentException(Resources.Strings.StringDescriptorTypeMustBeInLibrary, "type");

			this.m_name = name;
			this.m_description = description;
			this.m_typeLocator = Binding.ObjectTreeNodeLocator.Create((ObjectTreeNode)type.Owner);
			this.m_scriptModule = (Ralvatix.Tools.Scripting.BoundValueBasedScripting.
				BoundValueBasedScriptModule)type.ScriptModule.Clone();
			m_scriptModule.Client = this;
		}

		internal ScriptDescriptor(Ralvatix.Tools.Scripting.BoundValueBasedScripting.BoundValueBasedScriptModule module, string name)
		{
			Ralvatix.Tools.Utilities.Constraints.CheckNotNull(module, "module");
			// The description defaults to the name; unlike the public constructors, the name is
			// only checked for null or empty, not as a path part.
			Ralvatix.Tools.Utilities.Constraints.CheckNotNullOrEmpty(name, "name");
			this.m_name = name;
			this.m_description = name;
			m_scriptModule = module;
			m_scriptModule.Client = this;
		}

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="ScriptDescriptor"/> из потока сериализации
		/// </summary>
		/// <param name="info">SerializationInfo.</param>
		/// <param name="context">StreamingContext.</param>
		protected ScriptDescriptor(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			Ralvatix.Tools.Utilities.Constraints.CheckNotNull(info, "info");
			this.m_name = info.GetString(NameProperty);
			this.m_description = info.GetString(DescriptionProperty);

			// "Type", "ScriptModule" and "SavedArguments" are optional entries, but "TypeLocator"
			// is always read, so streams written by GetObjectData must contain it.
			if (SerializationUtilities.IsValueExists("Type", info))
				m_typeForDeserialization = (ScriptDescriptorType)info.GetValue("Type", typeof(ScriptDescriptorType));

			m_typeLocator = (Binding.ObjectTreeNodeLocator)info.GetValue("TypeLocator", typeof(Binding.ObjectTreeNodeLocator));

			if (SerializationUtilities.IsValueExists("ScriptModule", info))
				m_scriptModule = (Ralvatix.Tools.Scripting.BoundValueBasedScripting.BoundValueBasedScriptModule)info.GetValue("ScriptModule", typeof(Ralvatix.Tools.Scripting.BoundValueBasedScripting.BoundValueBasedScriptModule));

			if (SerializationUtilities.IsValueExists("SavedArguments", info))
				m_savedArguments = (Ralvatix.Tools.Scripting.Arguments.IArgumentEngine)info.GetValue("SavedArguments", typeof(Ralvatix.Tools.Scripting.Arguments.IArgumentEngine));
		
		}		
		#endregion
		#region Custom serialization
		/// <summary>
		/// Written first by Serialize and checked by the custom deserializing constructor; any
		/// change to the field order below must change this number on both sides.
		/// </summary>
		private const int Version = 1;

		/// <summary>
		/// Создает объект из десериализатора
		/// </summary>
		/// <param name="deserializer">десериализатор</param>
		public ScriptDescriptor(Ralvatix.Tools.CustomSerialize.ICustomDeserializer deserializer)
			: base(deserializer)
		{
			// Reads fields in exactly the order Serialize writes them: version, name, description,
			// locator, a flag followed by the module, then a flag followed by the saved arguments.
			int v = deserializer.ReadInt32();
			Ralvatix.Tools.Utilities.Constraints.CheckVersion(v, Version);
			m_name = deserializer.ReadString();
			m_description = deserializer.ReadString();			
			m_typeLocator = deserializer.ReadRegisteregObject<Binding.ObjectTreeNodeLocator>();
			// The flag is true only when the script had no type locator, so the module is present
			// only for self-owned scripts.
			if (deserializer.ReadBoolean())
				m_scriptModule = (Ralvatix.Tools.Scripting.BoundValueBasedScripting.
					BoundValueBasedScriptModule)Ralvatix.Tools.Scripting.BoundValueBasedScripting.BoundValueBasedScriptModule.Load(deserializer);
			// Saved arguments are present only for type-based scripts that had a module when
			// written.
			if (deserializer.ReadBoolean())
				m_savedArguments = (Ralvatix.Tools.Scripting.Arguments.IArgumentEngine)deserializer.ReadObject<Ralvatix.Tools.CustomSerialize.ICustomSerializable>();
		}

		/// <summary>
		/// Фабрика для десериализации
		/// </summary>
		/// <param name="deserializer">The deserializer.</param>
		/// <returns></returns>
		public static object Load(Ralvatix.Tools.CustomSerialize.ICustomDeserializer deserializer)
		{
			// Factory entry used by the custom deserializer in place of Deserialize, which throws.
			return new ScriptDescriptor(deserializer);
		}

		/// <summary>
		/// Only the SerializationInfo constructor sets this, and OnCompleteLoading consumes it and
		/// clears it.
		/// </summary>
		private ScriptDescriptorType m_typeForDeserialization = null;		
		/// <summary>
		/// Argument bindings kept while the module is absent or about to be rebuilt from its type;
		/// RestoreArguments applies them and then clears this field.
		/// </summary>
		private Ralvatix.Tools.Scripting.Arguments.IArgumentEngine m_savedArguments = null;
		#endregion
		#region Clone
		/// <summary>
		/// Создает копию объекта
		/// </summary>
		/// <returns>Копия</returns>
		public override object Clone()
		{
			// A plain clone uses the Empty context, so the copy is never a library object.
			return CloneWithContext(CloneContext.Empty);
		}

		#region Clone context
		/// <summary>
		/// Контекст клонирования
		/// </summary>
		protected internal virtual ScriptDescriptor CloneWithContext(CloneContext context)
		{
			ScriptDescriptor result = (ScriptDescriptor)base.Clone();
			// A self-owned module is deep-cloned and reattached to the copy; it is marked dirty
			// unless the copy is being assigned as a library part.
			if (m_typeLocator == null)
			{
				result.m_scriptModule = (Ralvatix.Tools.Scripting.BoundValueBasedScripting.BoundValueBasedScriptModule)m_scriptModule.Clone();
				result.m_scriptModule.Client = result;
				if (context != CloneContext.AssignLibraryPart)
					result.m_scriptModule.IsDirty = true;
			}
			else
			{
				// A type-based copy gets no module. Its current bindings go into m_savedArguments,
				// and OnProjectItemChanged rebuilds the module from the type and restores them.
				if (m_scriptModule != null)
					result.m_savedArguments = (Ralvatix.Tools.Scripting.Arguments.IArgumentEngine)m_scriptModule.ArgumentEngine.Clone();
				result.m_scriptModule = null;
			}

			// Empty clears the library flag and AssignLibraryPart sets it and clears dirtiness.
			// Any other context keeps whatever value base.Clone carried over.
			if (context == CloneContext.Empty)
			{
				result.m_isLibrary = false;
			}
			else if (context == CloneContext.AssignLibraryPart)
			{
				result.m_isLibrary = true;
				result.IsDirty = false;
			}

			return result;
		}

		#endregion
		/// <summary>
		/// Converts to library object.
		/// </summary>
		/// <param name="prototype">The prototype.</param>
		/// <param name="targetProjectItem">The target project item.</param>
		protected internal virtual void ConvertToLibraryObject(ScriptDescriptor prototype, ProjectManaging.IProjectItem targetProjectItem)
		{
			// Works on this descriptor's module by index, so both engines must list their
			// arguments in the same order and this module must exist and have at least as many
			// arguments.
			if (prototype.m_scriptModule == null)
				return;

			// Only arguments whose binder uses an absolute locator are rewritten; relative and
			// unbound arguments are left as they are.
			for (int i = 0; i < prototype.m_scriptModule.ArgumentEngine.Arguments.Count; i++)
				if (prototype.m_scriptModule.ArgumentEngine.Arguments[i].ObjectBinder != null && 
					prototype.m_scriptModule.ArgumentEngine.Arguments[i].ObjectBinder.Locator != null &&
					prototype.m_scriptModule.ArgumentEngine.Arguments[i].ObjectBinder.Locator.PathType == Ralvatix.Tools.Binding.PathType.Absolute)
				{
                    Ralvatix.Tools.Binding.Locator lc = null;

                    try
                    {
                        // The absolute path is made relative to the prototype's tagged-object tree
                        // node; if that fails, the warning is logged and lc stays null.
                        lc = prototype.m_scriptModule.ArgumentEngine.Arguments[i].ObjectBinder.Locator.ConvertToRelativeAndCheckResult(prototype.Owner.Owner);
                    }
                    catch (Exception ex)
                    {
                        ObjectModelLog.Trace.TraceData(System.Diagnostics.TraceEventType.Warning, 0, ex);
                    }

                    Ralvatix.Tools.Scripting.Arguments.ArgumentBuilder builder
                        = new Ralvatix.Tools.Scripting.Arguments.ArgumentBuilder(m_scriptModule.ArgumentEngine.Arguments[i]);

                    if(lc != null)
                        builder.ObjectBinder = Ralvatix.Tools.Binding.ObjectBinderBuilder.SetLocator(
                            m_scriptModule.ArgumentEngine.Arguments[i].ObjectBinder, lc);

					// When conversion failed, the argument is still rebuilt from its own builder
					// but keeps its original binder.
					m_scriptModule.ArgumentEngine.Arguments[i] = builder.ToArgument();
				}
		}

		#endregion
		#region Dirty
		/// <summary>
		/// Признак изменения объекта с учетом модуля скрипта
		/// </summary>
		[Browsable(false)]
		public override bool IsDirty
		{
			get
			{
				// A self-owned module's edits count as changes to the descriptor; a type-based
				// module is rebuilt from its type, so its dirtiness is ignored.
				if (m_typeLocator == null && m_scriptModule != null && m_scriptModule.IsDirty)
					return true;
				return base.IsDirty;
			}
		}
		#endregion
		#region OnChanged
		/// <summary>
		/// Вызывает событие для Name
		/// </summary>
		protected virtual void OnNameChanged(string oldName)
		{
			// Marked dirty before handlers run, so handlers already see the changed state.
			IsDirty = true;
			// The handler gets NameChangedEventArgs carrying the old name, so listeners can find
			// entries still keyed by it.
			if (PropertyChangedEventHandlerMap.CanInvoke(this.PropertyChangedEventHandlerMap, NameProperty))
				PropertyChangedEventHandlerMap.InvokeHandler(this.PropertyChangedEventHandlerMap, NameProperty,
					this, new Ralvatix.Tools.NameChangedEventArgs(NameProperty, oldName));
		}

		/// <summary>
		/// Event
		/// </summary>
		[Browsable(false)]
		public virtual event PropertyChangedEventHandler NameChanged
		{
			add { PropertyChangedEventHandlerMap.AddHandler(NameProperty, value); }
			remove { PropertyChangedEventHandlerMap.RemoveHandler(this.PropertyChangedEventHandlerMap, NameProperty, value); }
		}

		/// <summary>
		/// Вызывает событие для Description
		/// </summary>
		protected virtual void OnDescriptionChanged()
		{
			IsDirty = true;
			if (PropertyChangedEventHandlerMap.CanInvoke(this.PropertyChangedEventHandlerMap, DescriptionProperty))
				PropertyChangedEventHandlerMap.InvokeHandler(this.PropertyChangedEventHandlerMap, DescriptionProperty,
					this, new PropertyChangedEventArgs(DescriptionProperty));
		}
		/// <summary>
		/// Event
		/// </summary>
		[Browsable(false)]
		public event PropertyChangedEventHandler DescriptionChanged
		{
			add { PropertyChangedEventHandlerMap.AddHandler(DescriptionProperty, value); }
			remove { PropertyChangedEventHandlerMap.RemoveHandler(this.PropertyChangedEventHandlerMap, DescriptionProperty, value); }
		}

		/// <summary>
		/// Вызывает событие для IsLibrary
		/// </summary>
		protected virtual void OnIsLibraryChanged()
		{
			IsDirty = true;
			if (PropertyChangedEventHandlerMap.CanInvoke(PropertyChangedEventHandlerMap, IsLibraryProperty))
				PropertyChangedEventHandlerMap.InvokeHandler(PropertyChangedEventHandlerMap, IsLibraryProperty,
					this, new PropertyChangedEventArgs(IsLibraryProperty));

			// IsReadOnly depends on m_isLibrary, so every IsLibrary change also reports a
			// read-only change.
			OnIsReadOnlyChanged();
		}

		/// <summary>
		/// Event
		/// </summary>
		[Browsable(false)]
		public event PropertyChangedEventHandler IsLibraryChanged
		{
			add { PropertyChangedEventHandlerMap.AddHandler(IsLibraryProperty, value); }
			remove { PropertyChangedEventHandlerMap.RemoveHandler(this.PropertyChangedEventHandlerMap, IsLibraryProperty, value); }
		}
		#endregion

		#region Seriaization
        /// <summary>
        /// Получает данные состояния объекта.
        /// </summary>
        /// <param name="info">Объект, содержащий сериализованные данные.</param>
        /// <param name="context">Контекст сериализации.</param>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter=true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			Constraints.CheckNotNull(info, "info");
			base.GetObjectData(info, context);
			info.AddValue(NameProperty, m_name);
			info.AddValue(DescriptionProperty, m_description);
			info.AddValue("TypeLocator", m_typeLocator);
			// A type-based script stores a null module because the module is rebuilt from the
			// type; its argument engine goes into "SavedArguments" instead.
			if (m_typeLocator != null)
				info.AddValue("ScriptModule", null);
			else
				info.AddValue("ScriptModule", m_scriptModule);
			if (m_typeLocator != null && m_scriptModule != null)
				info.AddValue("SavedArguments", m_scriptModule.ArgumentEngine);
		}
		#endregion
		#region InitialLoad
		/// <summary>
		/// Вызывается в конце загрузки
		/// </summary>
		/// <param name="loadingType"></param>
		protected override void OnCompleteLoading(Ralvatix.ObjectModel.ProjectManaging.SerializationType loadingType)
		{
			// The module object is taken from the deserialized type as is, without cloning, and
			// the temporary reference is dropped.
			if (m_typeForDeserialization != null)
			{
				m_scriptModule = (Ralvatix.Tools.Scripting.BoundValueBasedScripting.
					BoundValueBasedScriptModule)m_typeForDeserialization.ScriptModule;
				m_typeForDeserialization = null;
			}
			// Modules restored from either source need their Client reset to this descriptor.
			if (m_scriptModule != null)
				m_scriptModule.Client = this;

			base.OnCompleteLoading(loadingType);
		}

        /// <summary>
        /// Выполняется при перезагрузке
        /// </summary>
        protected internal virtual void OnReloading()
        {
            // Unregisters the module from the script manager; a later OnProjectItemChanged
            // registers the current module again.
            RemoveScriptModule();
        }
		#endregion
		#region ReadOnly
		/// <summary>
		/// Запрос состояния
		/// </summary>
		[Resources.LCategory("Basic")]
		[Resources.LDisplayName("IsReadOnly")]
		[Resources.LDescription("ScriptDescriptor_is_readonly")]
		public override bool IsReadOnly
		{
			get
			{				
				// A library script is always read-only, whatever the base state.
				if (m_isLibrary)
					return true;				
				return base.IsReadOnly;
			}
		}
		/// <summary>
		/// Запрос состояния свойства
		/// </summary>
		/// <param name="propertyName">Имя свойства</param>
		/// <returns>Признак редактции</returns>
		public override bool GetPropertyReadOnlyState(string propertyName)
		{
			Constraints.CheckNotNull(propertyName, "propertyName");

			// A read-only owner makes every property read-only, even IsLibrary.
			if (Owner != null && Owner.IsReadOnly)
				return true;

			// IsLibrary stays editable on a library script so the flag can be turned off, which
			// matches the check in its setter.
			if (propertyName.Equals(IsLibraryProperty) && m_isLibrary)
				return false;

			// A type-based script's module is defined by its type and cannot be edited here.
			if (propertyName.Equals("ScriptModule") && m_typeLocator != null)
				return true;
						
			return base.GetPropertyReadOnlyState(propertyName);
		}
		#endregion
		#region IArgumentHolder3 implementation

        /// <summary>
        /// Аргументы скрипта
        /// </summary>
        [Browsable(false)]
        public Ralvatix.Tools.Scripting.Arguments.IArgumentEngine ArgumentEngine
        {
            // Null when no module exists, which happens for type-based scripts until the module is
            // rebuilt.
            get { if (m_scriptModule != null) return m_scriptModule.ArgumentEngine; else  return null; }
        }
        /// <summary>
        /// Признак состояния строителя привязки объекта
        /// </summary>
        [Browsable(false)]
        public bool IsObjectBinderReadOnly
        {
            get { return IsReadOnly; }
        }
        /// <summary>
        /// Признак состояния строителя методов выполнения
        /// </summary>
        [Browsable(false)]
        public bool IsRunScriptReadOnly
        {
            get { return IsReadOnly; }
        }
        /// <summary>
        /// Признак состояния свойств объекта
        /// </summary>
        [Browsable(false)]
        public bool IsArgumentPropertiesReadOnly
        {
            // Type-based scripts may change bindings but not the argument definitions, which come
            // from the type.
            get { return IsReadOnly || m_typeLocator != null; }
        }
        /// <summary>
        /// Возвращает объект для переименования
        /// </summary>
        [Browsable(false)]
        public object OwnerObject
        {
            get { return this; }
        }
        /// <summary>
        /// Контекст разрешения имен
        /// </summary>
        [Browsable(false)]
        public object Context
        {
            get
            {
                // The owner's owner is used for name resolution, the same node that relative
                // locators in this class are resolved against; it is null when the script has no
                // owner.
                if (Owner != null)
                    return Owner.Owner;
                return null;
            }
        }
		#endregion
		#region IScriptModuleOwner implementation
        /// <summary>
        /// Запуск скрипта
        /// </summary>
        [Browsable(false)]
		public Ralvatix.Tools.Scripting.ScriptModule ScriptModule
		{
			get { return m_scriptModule; }
		}
		#endregion
		#region IScriptModuleClient implementation
		/// <summary>
		/// Запуск скрипта
		/// </summary>
		[Browsable(false)]
		public bool NoScriptInvoke
		{
			get { return false; }
		}
		/// <summary>
		/// Полное имя метода/свойства описанных в сложном типе 
		/// если(type) или имя свойства типа if(type instanceOf PropertyCDescriptor)
		/// </summary>
		/// <param name="type">Тип полного имени</param>
		/// <returns></returns>
		public string GetPath(Ralvatix.Tools.Scripting.PathType type)
		{
			// PathType.Name gives the short name and any other path type gives the dotted full
			// name.
			if (type == Ralvatix.Tools.Scripting.PathType.Name)
				return Name;
			return FullName;
		}
		/// <summary>
		/// Возвращает объект события по локальному имени
		/// </summary>
		/// <param name="itemName">Локальное имя</param>
		public object GetEventSourceInstance(string itemName)
		{
			return null;
		}
		/// <summary>
		/// Вызывается при изменении аргументов
		/// </summary>
		public void OnArgumentsChanged()
		{
			IsDirty = true;
		}
		#endregion

		#region IScriptLibarySupport
		/// <summary>
		/// Признак использования в режиме библиотечного объекта
		/// </summary>
		/// <returns></returns>
		public bool IsLibraryStatus()
		{
			return m_isLibrary;
		}				
		#endregion

		#region TreeWalking
		/// <summary>
		/// Обход дерева объекта
		/// </summary>
		/// <param name="visitor"></param>
		public override void AcceptVisitor(Ralvatix.Tools.TreeWalking.Visitor visitor)
		{
			// When the visitor is going to children, the script module is visited next; otherwise
			// the visit moves up to the owner.
			visitor.Visit(this, visitor.IsGoChild() ? new object[] {this.ScriptModule} : new object[] {Owner});
		}
		#endregion
		#region RegionName_ICustomSerializable_Members
		/// <summary>
		/// Сериализация объекта
		/// </summary>
		/// <param name="serializer"></param>
		public virtual void Serialize(Ralvatix.Tools.CustomSerialize.ICustomSerializer serializer)
		{
			// The order written here must match the custom deserializing constructor and be
			// reflected by Version.
			serializer.Write(Version);
			serializer.Write(m_name);
			serializer.Write(m_description);
			serializer.Write(m_typeLocator);
			// The flag tells the reader whether a module follows; writing the module requires
			// m_scriptModule to be non-null whenever the locator is null.
			serializer.Write(m_typeLocator == null);
			if (m_typeLocator == null)
				m_scriptModule.Serialize(serializer);
			// A second flag guards the saved arguments, written only for type-based scripts that
			// currently have a module.
			serializer.Write(m_typeLocator != null && m_scriptModule != null);
			if (m_typeLocator != null && m_scriptModule != null)
				serializer.Write((Ralvatix.Tools.CustomSerialize.ICustomSerializable)m_scriptModule.ArgumentEngine);
		}

		/// <summary>
		/// Не поддерживается
		/// </summary>
		/// <param name="deserializer"></param>
		public void Deserialize(Ralvatix.Tools.CustomSerialize.ICustomDeserializer deserializer)
		{
			// Custom deserialization goes through the constructor and Load, never through this
			// instance method.
			throw new NotSupportedException();
		}
		#endregion
		
		private void AddScriptModule()
		{
			// Registration happens only if the manager service exists, a module exists and the
			// tagged object sits directly under a primary tree node.
			TaggedObjectScriptManager m = (TaggedObjectScriptManager)GetService(typeof(TaggedObjectScriptManager));
			if (m != null && m_scriptModule != null && Owner.Owner is TaggedObjectPrimaryTreeNode)
				m.AddModule(m_scriptModule);
		}

		private void RemoveScriptModule()
		{
			// Mirrors AddScriptModule with the same conditions, so only modules that were
			// registered are removed.
			TaggedObjectScriptManager m = (TaggedObjectScriptManager)GetService(typeof(TaggedObjectScriptManager));
			if (m != null && m_scriptModule != null && Owner.Owner is TaggedObjectPrimaryTreeNode)
				m.RemoveModule(m_scriptModule);
		}

		/// <summary>
		/// Unregistereds the specified is remove.
		/// </summary>
		/// <param name="isRemove">if set to <c>true</c> [is remove].</param>
		protected override void OnUnregistered(bool isRemove)
		{
			// The module is unregistered before the base unregistration runs.
			RemoveScriptModule();
			base.OnUnregistered(isRemove);
		}

        /// <summary>
        /// Сброс признака изменения для объекта и всех
        /// его потомков
        /// </summary>
        protected override void ResetDirtyRecursive()
        {
            // The module's flag is cleared too, since the IsDirty getter reads it.
            if (m_scriptModule != null)
                m_scriptModule.IsDirty = false;
            base.ResetDirtyRecursive();
        }

		/// <summary>
		/// Вызывается для инициализации объекта после реферирования элемента проекта
		/// </summary>
		protected override void OnProjectItemChanged()
		{
			if (ProjectItem != null)
			{
				// On each attachment, a type-based script saves its current bindings and then
				// rebuilds its module from the type found relative to the tagged object's owner.
				if (m_typeLocator != null)
				{
					// When the module is null, as after cloning or loading, the bindings saved
					// earlier in m_savedArguments are kept.
					if (m_scriptModule != null)
						m_savedArguments = (Ralvatix.Tools.Scripting.Arguments.IArgumentEngine)
							m_scriptModule.ArgumentEngine.Clone();
					ScriptDescriptorTypeTreeNode scriptDescriptorTypeNode = (ScriptDescriptorTypeTreeNode)m_typeLocator.Find(this.Owner.Owner);
					// A missing type node, or one without a stored object, is logged and replaced
					// by an empty module so the script still has a module; restored bindings then
					// find no arguments to match.
					if (scriptDescriptorTypeNode == null || scriptDescriptorTypeNode.StoredObject == null)
					{
						if (ObjectModelLog.Trace.Switch.ShouldTrace(System.Diagnostics.TraceEventType.Warning))
							ObjectModelLog.Trace.TraceData(System.Diagnostics.TraceEventType.Warning, 0, StringUtilities.Format(@"Не найдена библиотечная часть для скрипта {0}, путь до библиотечной части - {1}", this.FullName, m_typeLocator.GetHintPath(this.Owner.Owner)));
						System.Diagnostics.Trace.WriteLine
							(
								StringUtilities.Format(Resources.Strings.ScriptDescriptorTypeNotFound, FullName, m_typeLocator.GetHintPath(this.Owner.Owner))
							);

						m_scriptModule = new Ralvatix.Tools.Scripting.BoundValueBasedScripting.
							BoundValueBasedScriptModule(new Ralvatix.Tools.Scripting.Arguments.ArgumentEngineWithBoundValues());
					}
					else
					{
						m_scriptModule = (Ralvatix.Tools.Scripting.BoundValueBasedScripting.
							BoundValueBasedScriptModule)scriptDescriptorTypeNode.StoredObject.ScriptModule.Clone();
					}
					// Restoration must happen before Client is set and before registration, so the
					// manager gets the final arguments.
					RestoreArguments();
					m_scriptModule.Client = this;
				}
				// Both self-owned and type-based modules are registered once a project item is
				// present.
				AddScriptModule();
			}
			base.OnProjectItemChanged();
		}

		/// <summary>
		/// Вызывается до смены элемента проекта
		/// </summary>
		/// <param name="newProjectItem">The new project item.</param>
		protected override void OnProjectItemChanging(ProjectManaging.IProjectItem newProjectItem)
		{
			// The module is unregistered only when detaching from a project item; switching to
			// another item leaves registration to OnProjectItemChanged.
			if (ProjectItem != null && newProjectItem == null)
				RemoveScriptModule();
			base.OnProjectItemChanging(newProjectItem);
		}

		#region Restore arguments after initialization
		private void RestoreArguments()
		{
			if (m_savedArguments == null)
				return;

			// Undo is suspended while restoring bindings, so the rebuild does not appear as a user
			// edit; it is re-enabled after the loop.
			m_scriptModule.ArgumentEngine.UndoPolicy.DisableUndo();
			for (int i = 0; i < m_scriptModule.ArgumentEngine.Arguments.Count; i++)
			{
				// Saved arguments are matched by Id. Type arguments with no saved match keep their
				// defaults, and saved arguments missing from the type are dropped.
				Ralvatix.Tools.Scripting.Arguments.Argument arg = m_savedArguments.GetArgument(m_scriptModule.ArgumentEngine.Arguments[i].Id);
				if (arg != null)
				{
                    Ralvatix.Tools.Scripting.Arguments.ArgumentBuilder builder = new Ralvatix.Tools.Scripting.Arguments.ArgumentBuilder(
                        m_scriptModule.ArgumentEngine.Arguments[i]);
                    // Only the binder and the start-script flag are taken from the saved argument;
                    // every other property comes from the type's module.
                    builder.ObjectBinder = arg.ObjectBinder;
                    builder.IsStartScript = arg.IsStartScript;
					m_scriptModule.ArgumentEngine.Arguments[i] = builder.ToArgument();
				}
			}
			m_scriptModule.ArgumentEngine.UndoPolicy.EnableUndo();
			// Cleared so the same bindings are not applied again on the next rebuild unless they
			// are saved anew.
			m_savedArguments = null;
		}
		#endregion
	}
}

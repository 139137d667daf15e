/*
 * Represents one item of a project that lives in a local file. The item holds object trees, web
 * services, email and SMTP settings, password protection, a database of tag tables and services
 * registered per item type. New items are built from a name and given persistence through Create.
 * Loaded items come back through the serialization constructor and OnDeserialization, which
 * rebuild the same runtime state: a Root that binds trees and services to the item, plus bind
 * managers and helper services handed out through GetService. The nested Services object is the
 * entry point for loading, saving, registration and the start/stop state machine in
 * SetProjectItemState.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Permissions;

using Ralvatix.DataBase;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.ConditionManaging;
using Ralvatix.ObjectModel.DataBase;
using Ralvatix.ObjectModel.ProjectManaging.WebServices;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Email;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Sound;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.ProjectManaging
{
	/// <summary>
	/// Локальный элемент проекта: файл с деревьями объектов, сервисами элемента и его базой данных.
	/// </summary>
	[Serializable]
	public class LocalProjectItem : MarshalByRefObject, IProjectItem, IReadOnlyState, IServiceProvider, IVisitable,
		ISound, IEmailManager2, ISerializable, IDeserializationCallback, IDisposable, INamed
	{
		#region Constants
		/// <summary>
		/// Format version written by GetObjectData; the deserializing constructor passes the stored
		/// number to Constraints.CheckVersion together with this one.
		/// </summary>
		private const int Version = 1;
		/// <summary>
		/// Расширение файла элемента проекта.
		/// </summary>
		public const string FileExtension = ".kritem";
		#endregion Constants

		#region Static fields
		/// <summary>
		/// Типы сервисов, создаваемых в каждом элементе проекта, по их идентификаторам
		/// (в порядке регистрации).
		/// </summary>
		private static readonly List<KeyValuePair<Guid, KeyValuePair<Type, ProjectItemTypes>>> s_customServiceTypes =
			new List<KeyValuePair<Guid, KeyValuePair<Type, ProjectItemTypes>>>();
		#endregion Static fields

		#region Fields
		private Guid m_id;
		private string m_name;
		/// <summary>
		/// The item's file as named in the project: either a bare name with the extension, or a
		/// path that may be relative to the project folder or carry path macros.
		/// </summary>
		internal string m_fileName;
		/// <summary>
		/// Where the item file was last read or written (the project may have moved since).
		/// </summary>
		[NonSerialized]
		internal string m_fullFileName;
		/// <summary>
		/// Only ProjectItemVersion writes this field. GetObjectData does not store it, so the
		/// deserializing constructor leaves it empty.
		/// </summary>
		internal string m_projectItemVersion = string.Empty;
		/// <summary>
		/// Set to the major.minor version of this assembly on creation and again on every Save.
		/// </summary>
		internal string m_projectItemInternalVersion = string.Empty;
		private ProjectItemType m_projectItemType;
		private int m_versionNumber;
		/// <summary>
		/// Version numbers of the other items of the project, keyed by their Id, as last given to
		/// SetProjectItemsVersionsTable. CheckVersions compares them against the items' current
		/// VersionNumber.
		/// </summary>
		private Dictionary<Guid, int> m_projectItemsVersions = new Dictionary<Guid, int>();
		private List<ObjectTree> m_trees = new List<ObjectTree>();
		private List<WebService> m_webServices = new List<WebService>();
		private bool m_recalculateConditionsByStartProject;
		private bool m_isRecordingAlarmLog = true;
		private string m_smtpServerName = string.Empty;
		private int m_smtpServerPort = 25;
		private bool m_smtpUseSSL;
		private string m_smtpLogin = string.Empty;
		private string m_smtpPassword = string.Empty;
		private string m_smtpDomain = string.Empty;
		private string m_passwordHash = string.Empty;
		private bool m_isBrowsingProtect;

		/// <summary>
		/// These hold the deserialized arrays only between the serialization constructor and
		/// OnDeserialization, which moves them into the lists and then sets these fields back to
		/// null.
		/// </summary>
		private ObjectTree[] m_deserializedTrees;
		private WebService[] m_deserializedWebServices;

		// Состояние времени работы, не сохраняется.
		private Root m_root;
		private Services m_services;
		private ProtectionService m_protectionService;
		private DataBaseService m_dataBaseService;
		/// <summary>
		/// Registered custom services in the order LoadCustomServices added them. GetService,
		/// AcceptVisitor, Save, IsDirty and Dispose walk them in this same order.
		/// </summary>
		private List<KeyValuePair<Guid, ProjectItemBoundObject>> m_customServices;
		private TagBindManager m_tagBindManager;
		private AlarmConditionBindManager m_conditionBindManager;
		private AlarmConditionPropertyBindManager m_conditionPropertyBindManager;
		private CombinedConditionBindManager m_combinedConditionBindManagerBase;
		private CombinedConditionPropertyBindManager m_combinedConditionBindManager;
		private NotificationBindManager m_notificationBindManager;
		private NotificationPropertyBindManager m_notificationPropertyBindManager;
		private AlarmConditionServices m_alarmConditionServices;
		private WebServicesManager m_webServicesManager;
		private SoundTaskManager m_soundTaskManager;
		/// <summary>
		/// Created on the first email call from the SMTP settings of that moment. StopEmail drops
		/// it, so a settings change only reaches a manager built after the next stop or dispose.
		/// </summary>
		private EmailManager m_emailManager;
		private ProjectItemPersistence m_persistence;
		private DataStore m_dataStore;
		private ProjectItemState m_projectItemState;
		private bool m_designMode;
		private bool m_isDirty;
		/// <summary>
		/// Whether the item was dirty when it entered runtime (state Creating). Clearing uses it to
		/// undo the dirty mark that runtime writes leave on the data store.
		/// </summary>
		private bool m_isDirtyBeforeRuntime;
		#endregion Fields

		#region Constructors
		/// <summary>
		/// Создаёт новый элемент проекта указанного типа.
		/// </summary>
		protected LocalProjectItem(string name, ProjectItemType projectItemType)
		{
			// Every new item gets a fresh identity; a deserialized item keeps the stored Id.
			m_id = Guid.NewGuid();
			// The new-item wizards hand in the item's file name (with its folder and extension): the item takes the file's name.
			bool isFileName = name.EndsWith(FileExtension, StringComparison.OrdinalIgnoreCase);
			// Macros are expanded before the file name is taken. For example,
			// "C:\Proj\Pump\Pump.kritem" gives the name "Pump" and keeps that path as m_fileName,
			// while a plain "Pump" becomes the file name "Pump.kritem".
			m_name = isFileName ? Path.GetFileNameWithoutExtension(PathMacroses.ProcessPathMacroses(name)) : name;
			m_fileName = isFileName ? name : name + FileExtension;
			// A new item is on disk only once saved, so the wizards' file check misses an unsaved item of the
			// same name: the new one takes a name unique in the project, in its file and in a folder named after it.
			string unique = Project.Instance == null ? m_name : Project.Instance.ProjectItems.ToArray().Select(item => item.Name).ToArray().CreateUniqueName(m_name);
			// Traced with m_fileName "C:\Proj\Pump\Pump.kritem" and the unique name "Pump2":
			// folder is "C:\Proj\Pump\", and parent "C:\Proj\Pump" ends in "Pump", so the folder
			// becomes "C:\Proj\Pump2\" and the file "C:\Proj\Pump2\Pump2.kritem". For a bare
			// "Pump.kritem" the folder is empty and the result is "Pump2.kritem".
			if (unique != m_name)
			{
				string folder = m_fileName.Substring(0, m_fileName.Length - m_name.Length - FileExtension.Length), parent = folder.TrimEnd('/', '\\');
				if (Path.GetFileName(parent) == m_name)
					folder = parent.Substring(0, parent.Length - m_name.Length) + unique + folder.Substring(parent.Length);
				m_fileName = folder + unique + FileExtension;
				m_name = unique;
			}
			m_projectItemType = projectItemType;
			m_projectItemInternalVersion = TypeUtilities.GetMajorMinorVersion(Assembly.GetExecutingAssembly());
			// A library item starts with three trees, for library objects, tag descriptor types
			// and script descriptor types; any other type starts with the primary tree alone.
			if (projectItemType == ProjectItemType.Library)
			{
				m_trees.Add(TaggedObjectLibraryTree.Create());
				m_trees.Add(TagDescriptorTypeTree.Create());
				m_trees.Add(ScriptDescriptorTypeTree.Create());
			}
			else
			{
				m_trees.Add(TaggedObjectPrimaryTree.Create());
			}

			// The runtime state must exist before the custom services are loaded, because
			// LoadCustomServices adds to m_customServices and registers with m_root.
			InitializeRuntimeState();
			m_dataStore = new DataStore();
			// A new item has nothing stored, so the loader returns null for every id and each
			// registered service is created fresh.
			LoadCustomServices(delegate { return null; });
			// A new item counts as changed until it is first saved.
			m_isDirty = true;
		}

		/// <summary>
		/// Конструктор для десериализации.
		/// </summary>
		protected LocalProjectItem(SerializationInfo info, StreamingContext context)
		{
			// Keys read here must match those written by GetObjectData. This constructor creates
			// no data store and no custom services; the runtime state is built later, in
			// OnDeserialization.
			Constraints.CheckVersion(info.GetInt32("Version"), Version);
			m_id = (Guid)info.GetValue("Id", typeof(Guid));
			m_name = info.GetString("Name");
			m_projectItemType = (ProjectItemType)info.GetValue("ProjectItemType", typeof(ProjectItemType));
			m_versionNumber = info.GetInt32("VersionNumber");
			m_projectItemsVersions = (Dictionary<Guid, int>)info.GetValue("ProjectItemsVersions", typeof(Dictionary<Guid, int>));
			// The arrays are filled only when the whole graph is read: they are taken over in OnDeserialization.
			m_deserializedTrees = (ObjectTree[])info.GetValue("Trees", typeof(ObjectTree[]));
			m_deserializedWebServices = (WebService[])info.GetValue("WebServices", typeof(WebService[]));
			m_recalculateConditionsByStartProject = info.GetBoolean("RecalculateConditionsByStartProject");
			m_isRecordingAlarmLog = info.GetBoolean("IsRecordingAlarmLog");
			m_smtpServerName = info.GetString("SmtpServerName");
			m_smtpServerPort = info.GetInt32("SmtpServerPort");
			m_smtpUseSSL = info.GetBoolean("SmtpUseSSL");
			m_smtpLogin = info.GetString("SmtpLogin");
			m_smtpPassword = info.GetString("SmtpPassword");
			m_smtpDomain = info.GetString("SmtpDomain");
			m_passwordHash = info.GetString("PasswordHash");
			m_isBrowsingProtect = info.GetBoolean("IsBrowsingProtect");
		}

		void IDeserializationCallback.OnDeserialization(object sender)
		{
			// Returns early when the arrays were already taken over, so a second callback does not
			// rebuild the runtime state.
			if (m_deserializedTrees == null)
				return;
			m_trees = new List<ObjectTree>(m_deserializedTrees);
			m_webServices = new List<WebService>(m_deserializedWebServices);
			m_deserializedTrees = null;
			m_deserializedWebServices = null;
			// Runs after the lists are filled, because InitializeRuntimeState registers each tree
			// and hands m_webServices to the WebServicesManager.
			InitializeRuntimeState();
		}
		#endregion Constructors

		#region Static methods
		/// <summary>
		/// Создаёт новый элемент проекта.
		/// </summary>
		/// <param name="name">Имя элемента (и его файла в папке проекта).</param>
		/// <param name="projectItemType">Тип элемента.</param>
		public static LocalProjectItem Create(string name, ProjectItemType projectItemType)
		{
			// Null or empty names are rejected here, before the constructor calls EndsWith on the
			// name.
			Constraints.CheckNotNullOrEmpty(name, "name");

			LocalProjectItem item = new LocalProjectItem(name, projectItemType);
			// The persistence setter makes this item the owner of the new persistence object.
			item.Persistence = Project.CreateProjectItemPersistence();
			return item;
		}

		/// <summary>
		/// Регистрирует тип сервиса, который создаётся в каждом элементе проекта указанных типов
		/// и сохраняется в нём под своим идентификатором.
		/// </summary>
		public static void AddCustomServiceType(Guid id, Type serviceType, ProjectItemTypes projectItemTypes)
		{
			// Only ProjectItemBoundObject types are accepted, since LoadCustomServices casts each
			// created instance to that type.
			Constraints.CheckNotNull(serviceType, "serviceType");
			if (!typeof(ProjectItemBoundObject).IsAssignableFrom(serviceType))
				throw new ArgumentException(Strings.Invalid_cast, "serviceType");

			lock (s_customServiceTypes)
			{
				// A second registration under an id already present is ignored and returns before
				// the stream name is registered again; the first type and flags stay.
				if (s_customServiceTypes.Any(entry => entry.Key == id))
					return;
				s_customServiceTypes.Add(new KeyValuePair<Guid, KeyValuePair<Type, ProjectItemTypes>>(
					id, new KeyValuePair<Type, ProjectItemTypes>(serviceType, projectItemTypes)));
			}
			// The service is saved in a stream of this name, which compaction must keep.
			StorageRegistrator.RegisterStreamName(StringUtilities.GuidToName(id));
		}

		private static bool IsServiceForType(ProjectItemTypes types, ProjectItemType type)
		{
			// A library item matches the Library flag and any other item type matches Normal. For
			// example, Library | Normal matches every item, while Normal alone skips libraries.
			ProjectItemTypes flag = type == ProjectItemType.Library ? ProjectItemTypes.Library : ProjectItemTypes.Normal;
			return (types & flag) != 0;
		}
		#endregion Static methods

		#region Events
		public event EventHandler<ProjectItemStateChangedEventArgs> ProjectItemStateChanged;
		public event EventHandler<ProjectItemStateChangedEventArgs> ProjectItemStateChanging;
		public event EventHandler Disposing;
		public event PropertyChangedEventHandler NameChanged;
		public event PropertyChangedEventHandler FileNameChanged;
		public event PropertyChangedEventHandler DesignModeChanging;
		public event PropertyChangedEventHandler DesignModeChanged;
		[Browsable(false)]
		public event PropertyChangedEventHandler ProjectItemVersionChanged;
		public event PropertyChangedEventHandler IsReadOnlyChanged;
		#endregion Events

		#region Properties
		[Browsable(false)]
		public Guid Id
		{
			get { return m_id; }
		}

		/// <summary>
		/// Renaming needs design mode and a writable item. OnNameChanging moves the file first, so
		/// a failed move throws before m_name changes.
		/// </summary>
		[LCategory("General")]
		public string Name
		{
			get { return m_name; }
			set
			{
				Constraints.CheckNotNullOrEmpty(value, "value");
				if (!IsDesignMode)
					throw new InvalidOperationException(Strings.NotSupported_RuntimeMode);
				Constraints.CheckNotIsReadOnly(IsReadOnly);
				if (m_name == value)
					return;
				OnNameChanging(value);
				m_name = value;
				m_isDirty = true;
				PropertyChangedEventHandler handler = NameChanged;
				if (handler != null)
					handler(this, new PropertyChangedEventArgs("Name"));
			}
		}

		/// <summary>
		/// The item's file takes the new name, as the project's own file does, and the project file then names it.
		/// </summary>
		private void OnNameChanging(string name)
		{
			// Uses the path the file was last read from or written to, and computes it from
			// m_fileName only when none is known.
			string source = m_fullFileName ?? GetFullFileName();
			string target = Path.Combine(Path.GetDirectoryName(source), name + FileExtension);
			// An item that has never been saved has no file to move, so only its stored file name
			// changes.
			bool isSaved = File.Exists(source);
			try
			{
				if (isSaved)
					File.Move(source, target);
			}
			catch (IOException ex)
			{
				// An IOException from the move, such as a target that already exists, is rethrown
				// as InvalidOperationException, which leaves the old name in place.
				throw new InvalidOperationException(Strings.Cannot_rename_file, ex);
			}
			// Replaces only the last segment of m_fileName and keeps its folder part as written.
			// For example, "Items\Pump.kritem" renamed to "Valve" becomes "Items\Valve.kritem".
			m_fileName = m_fileName.Substring(0, m_fileName.Length - Path.GetFileName(source).Length) + name + FileExtension;
			// A known full path follows the move to the target; an unknown one stays null and is
			// computed when next needed.
			m_fullFileName = m_fullFileName == null ? null : target;
			if (isSaved)
				Project.Instance.OnProjectItemFileNameChanged();
		}

		[LCategory("General")]
		[LDisplayName("FileName")]
		[ReadOnly(true)]
		public string FileName
		{
			get
			{
				// A path with macros is kept as written, so the project file keeps the macro.
				return PathMacroses.IsMustProcessPathMacroses(m_fileName) ? m_fileName : m_fullFileName ?? GetFullFileName();
			}
		}

		[Browsable(false)]
		public bool IsLocal
		{
			get { return true; }
		}

		/// <summary>
		/// Free text set by the user. Setting it raises ProjectItemVersionChanged, the same event
		/// CheckVersions raises after a refresh.
		/// </summary>
		[LCategory("General")]
		[LDisplayName("ProjectItemVersion")]
		[LDescription("ProjectItemVersionDescription")]
		public string ProjectItemVersion
		{
			get { return m_projectItemVersion; }
			set
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly);
				m_projectItemVersion = value ?? string.Empty;
				m_isDirty = true;
				PropertyChangedEventHandler handler = ProjectItemVersionChanged;
				if (handler != null)
					handler(this, new PropertyChangedEventArgs("ProjectItemVersion"));
			}
		}

		[Browsable(false)]
		public ProjectItemType ProjectItemType
		{
			get { return m_projectItemType; }
		}

		[Browsable(false)]
		public ProjectItemState ProjectItemState
		{
			get { return m_projectItemState; }
		}

		[Browsable(false)]
		public bool IsDesignMode
		{
			get { return m_designMode; }
		}

		/// <summary>
		/// Номер сохранённой версии элемента: растёт при каждом сохранении изменений.
		/// </summary>
		[Browsable(false)]
		public int VersionNumber
		{
			get { return m_versionNumber; }
		}

		[LCategory("Events")]
		[LDisplayName("RecalculateConditionsByStartProject")]
		[LDescription("RecalculateConditionsDescription")]
		public bool RecalculateConditionsByStartProject
		{
			get { return m_recalculateConditionsByStartProject; }
			set
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly);
				m_recalculateConditionsByStartProject = value;
				m_isDirty = true;
			}
		}

		[LCategory("Events")]
		[LDisplayName("RecordingAlarmLog")]
		[LDescription("RecordingAlarmLogDescription")]
		public bool IsRecordingAlarmLog
		{
			get { return m_isRecordingAlarmLog; }
			set
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly);
				m_isRecordingAlarmLog = value;
				m_isDirty = true;
			}
		}

		[LCategory("Email")]
		public string SmtpServerName
		{
			get { return m_smtpServerName; }
			set { SetSmtp(ref m_smtpServerName, value ?? string.Empty); }
		}

		[LCategory("Email")]
		public int SmtpServerPort
		{
			get { return m_smtpServerPort; }
			set { SetSmtp(ref m_smtpServerPort, value); }
		}

		[LCategory("Email")]
		public bool SmtpUseSSL
		{
			get { return m_smtpUseSSL; }
			set { SetSmtp(ref m_smtpUseSSL, value); }
		}

		[LCategory("Email")]
		public string SmtpLogin
		{
			get { return m_smtpLogin; }
			set { SetSmtp(ref m_smtpLogin, value ?? string.Empty); }
		}

		[LCategory("Email")]
		[PasswordPropertyText(true)]
		public string SmtpPassword
		{
			get { return m_smtpPassword; }
			set { SetSmtp(ref m_smtpPassword, value ?? string.Empty); }
		}

		[LCategory("Email")]
		public string SmtpDomain
		{
			get { return m_smtpDomain; }
			set { SetSmtp(ref m_smtpDomain, value ?? string.Empty); }
		}

		/// <summary>
		/// Returns a copy, so callers may keep enumerating while trees are added or removed.
		/// </summary>
		[Browsable(false)]
		public IEnumerable<ObjectTree> ListObjectTrees
		{
			get { return m_trees.ToArray(); }
		}

		[Browsable(false)]
		public IEnumerable<IProjectItemBoundObject> ListServices
		{
			get { return m_customServices.Select(entry => (IProjectItemBoundObject)entry.Value).ToArray(); }
		}

		[Browsable(false)]
		public bool IsReadOnly
		{
			// The item is read-only in three cases: it is in runtime; the project is in design
			// mode but read-only; or a password protects the item and it is not temporarily
			// unlocked.
			get
			{
				Project project = Project.Instance;
				// The item's own mode stands for the project's run: at Stop the items, back in design mode,
				// tell their read-only state before the project leaves its run.
				return !IsDesignMode ||
					(project != null && project.IsDesignMode && project.IsReadOnly) ||
					m_protectionService.IsProtected && !m_protectionService.IsTemporaryUnlocked;
			}
		}

		[Browsable(false)]
		public string FullName
		{
			// Prefixes the project's name when a project is loaded, for example "Plant.Pump".
			get { return Project.Instance == null ? Name : Project.Instance.Name + "." + Name; }
		}

		[Browsable(false)]
		public bool IsVisibleName
		{
			get { return true; }
		}

		/// <summary>
		/// База данных элемента проекта (значения атрибутов, журнал условий).
		/// </summary>
		internal DataStore DataStore
		{
			get { return m_dataStore; }
			// Existing TagTable objects refer to the previous store, so the cached tables are
			// dropped whenever the store is replaced.
			set
			{
				m_dataStore = value;
				m_dataBaseService.Reset();
			}
		}

		internal ProjectItemPersistence Persistence
		{
			get { return m_persistence; }
			set
			{
				m_persistence = value;
				// Setting null leaves the previous persistence object's owner as it was.
				if (value != null)
					value.Owner = this;
			}
		}

		internal IEnumerable<KeyValuePair<Guid, ProjectItemBoundObject>> CustomServices
		{
			get { return m_customServices.ToArray(); }
		}
		#endregion Properties

		#region Methods
		public ObjectTree GetTreeById(Guid id)
		{
			return m_trees.FirstOrDefault(tree => tree.Id == id);
		}

		public ObjectTree GetTreeByTreeId(Guid id)
		{
			return m_trees.FirstOrDefault(tree => tree.TypeId == id);
		}

		public bool GetPropertyReadOnlyState(string propertyName)
		{
			return IsReadOnly;
		}

		/// <summary>
		/// Запоминает номера версий всех элементов проекта на момент сохранения; таблица
		/// записывается с элементом, когда он сам сохраняется.
		/// </summary>
		public void SetProjectItemsVersionsTable(KeyValuePair<Guid, int>[] items)
		{
			Constraints.CheckNotNull(items, "items");
			// The item's own entry is dropped, and later calls replace the whole table.
			// ToDictionary throws if the same id appears twice in the array.
			m_projectItemsVersions = items.Where(item => item.Key != m_id).ToDictionary(item => item.Key, item => item.Value);
		}

		/// <summary>
		/// Проверяет, не изменились ли другие элементы проекта (библиотеки типов) после последнего
		/// сохранения этого элемента; если изменились, таблицы базы данных приводятся к типам тегов.
		/// </summary>
		public void CheckVersions(IDictionary<Guid, TagDescriptorType> tagDescriptorTypes)
		{
			Project project = Project.Instance;
			if (project == null)
				return;

			bool changed = false;
			// Only other local items are compared. For example, an item stored as version 4 that
			// is now at 5, or an item missing from the table because it was added later, both
			// count as a change.
			foreach (IProjectItem item in project.ProjectItems)
			{
				LocalProjectItem localItem = item as LocalProjectItem;
				if (localItem == null || localItem == this)
					continue;
				int version;
				if (!m_projectItemsVersions.TryGetValue(localItem.Id, out version) || version != localItem.VersionNumber)
					changed = true;
			}

			if (!changed)
				return;

			// After a change the tag tables are rebuilt first, then the root and the
			// ProjectItemVersionChanged listeners are told.
			RefreshDatabase(tagDescriptorTypes);
			m_root.OnVersionChanged();
			PropertyChangedEventHandler handler = ProjectItemVersionChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs("ProjectItemVersion"));
		}

		/// <summary>
		/// Приводит таблицы значений тегов к текущим типам тегов.
		/// </summary>
		public void RefreshDatabase(IDictionary<Guid, TagDescriptorType> tagDescriptorTypes)
		{
			Constraints.CheckNotNull(tagDescriptorTypes, "tagDescriptorTypes");
			foreach (KeyValuePair<Guid, TagDescriptorType> type in tagDescriptorTypes)
			{
				// Tables in the data store are named by the type id's ToString(); types with no
				// table in this item are skipped.
				if (m_dataStore.Tables[type.Key.ToString()] != null)
				{
					new TagTable(m_dataStore, type.Value).Update();
				}
			}
			// TagTable.Update may change the tables, so the cached wrappers are discarded and
			// built again when next asked for.
			m_dataBaseService.Reset();
		}

		internal void OnTagDescriptorTypeChanged(TagDescriptorType tagDescriptorType, AttributeDescriptor oldItem,
			AttributeDescriptor newItem, CollectionChangeAction action)
		{
			// A type with no table in this item needs no update, so the change is ignored.
			TagTable table = GetExistingTagTable(tagDescriptorType);
			if (table == null)
				return;
			switch (action)
			{
				case CollectionChangeAction.Add:
					table.OnAttributeAdded(newItem);
					break;
				case CollectionChangeAction.Remove:
					table.OnAttributeRemoved(oldItem);
					break;
				// Any action other than Add or Remove, such as Refresh, is handled as an attribute
				// that was changed in place.
				default:
					table.OnAttributeChanged(oldItem, newItem);
					break;
			}
		}

		internal void OnTagDescriptorTypeConditionChanged(TagDescriptorType tagDescriptorType, AlarmConditionType oldItem,
			AlarmConditionType newItem, CollectionChangeAction action)
		{
			TagTable table = GetExistingTagTable(tagDescriptorType);
			if (table == null)
				return;
			switch (action)
			{
				case CollectionChangeAction.Add:
					table.OnConditionAdded(newItem);
					break;
				case CollectionChangeAction.Remove:
					table.OnConditionRemoved(oldItem);
					break;
				// As with attributes, any action other than Add or Remove is treated as a change
				// of the condition.
				default:
					table.OnConditionChanged(oldItem, newItem);
					break;
			}
		}

		internal void OnTagDescriptorTypeRemoved(Guid tagDescriptorTypeId)
		{
			m_dataBaseService.TagDescriptorTable.OnTagDescriptorTypeRemoved(tagDescriptorTypeId);
			// Cached table wrappers may refer to the removed type, so they are dropped.
			m_dataBaseService.Reset();
		}

		/// <summary>
		/// Копирует файл элемента в указанную папку (при копировании проекта).
		/// </summary>
		public void CopyProjectItemTo(string directory, string projectDirectory)
		{
			Constraints.CheckNotNull(directory, "directory");
			string source = m_fullFileName ?? GetFullFileName();
			// The item keeps its place beside the project (the copied project file names it by the same relative path).
			string relative = PathUtilities.MakeRelative(projectDirectory, m_fileName);
			// A relative path such as "Items\Pump.kritem" is kept under the target folder. If no
			// relative path can be made and a rooted one comes back, the file lands directly in
			// the target folder under its own name.
			string target = Path.Combine(PathMacroses.ProcessPathMacroses(directory), Path.IsPathRooted(relative) ? Path.GetFileName(source) : relative);
			// Copying a file onto itself is skipped by comparing full paths case-insensitively.
			// The full path is still moved to the target in that case.
			if (!string.Equals(Path.GetFullPath(source), Path.GetFullPath(target), StringComparison.OrdinalIgnoreCase))
			{
				Directory.CreateDirectory(Path.GetDirectoryName(target));
				File.Copy(source, target, true);
			}
			// The copied project uses the copy from now on.
			m_fullFileName = target;
		}

		/// <summary>
		/// Сжимает файл элемента, удаляя из него то, что элементу больше не принадлежит.
		/// </summary>
		public bool CompactStorage()
		{
			// An item that has no persistence object yet reports false without doing anything.
			return m_persistence != null && m_persistence.CompactStorage();
		}

		/// <summary>
		/// Полный путь к файлу элемента.
		/// </summary>
		internal string GetFullFileName()
		{
			string fileName = PathMacroses.ProcessPathMacroses(m_fileName);
			Project project = Project.Instance;
			// A rooted path, or any path when no project is loaded, is returned after macro
			// expansion alone. Otherwise, for example "Items\Pump.kritem" under a project at
			// "C:\Proj\Plant.x" resolves against "C:\Proj".
			if (project == null || Path.IsPathRooted(fileName))
				return fileName;
			return PathUtilities.GetFullFileName(fileName, Path.GetDirectoryName(PathMacroses.ProcessPathMacroses(project.FileName)));
		}

		/// <summary>
		/// Создаёт (или загружает) сервисы элемента, зарегистрированные для его типа.
		/// </summary>
		internal void LoadCustomServices(Func<Guid, object> load)
		{
			KeyValuePair<Guid, KeyValuePair<Type, ProjectItemTypes>>[] types;
			// A snapshot is taken under the lock, so a registration on another thread cannot
			// change the list while it is walked.
			lock (s_customServiceTypes)
				types = s_customServiceTypes.ToArray();

			foreach (KeyValuePair<Guid, KeyValuePair<Type, ProjectItemTypes>> entry in types)
			{
				if (!IsServiceForType(entry.Value.Value, m_projectItemType))
					continue;
				// The loader's result is used when it is a ProjectItemBoundObject. Otherwise a new
				// instance is made through the parameterless constructor, which may be non-public.
				// Each call appends, so the list is expected to be empty beforehand.
				ProjectItemBoundObject service = load(entry.Key) as ProjectItemBoundObject ??
					(ProjectItemBoundObject)Activator.CreateInstance(entry.Value.Key, true);
				m_customServices.Add(new KeyValuePair<Guid, ProjectItemBoundObject>(entry.Key, service));
				m_root.Register(service);
			}
		}

		public void Dispose()
		{
			// Disposing is raised first so that listeners still see the item with all its services
			// in place.
			EventHandler handler = Disposing;
			if (handler != null)
				handler(this, EventArgs.Empty);

			StopEmail();
			m_root.Dispose();
			foreach (KeyValuePair<Guid, ProjectItemBoundObject> service in m_customServices)
				service.Value.Dispose();
			m_tagBindManager.Dispose();
			m_conditionBindManager.Dispose();
			m_conditionPropertyBindManager.Dispose();
			m_combinedConditionBindManagerBase.Dispose();
			m_combinedConditionBindManager.Dispose();
			m_notificationBindManager.Dispose();
			m_notificationPropertyBindManager.Dispose();
			m_webServicesManager.Dispose();
		}

		public override object InitializeLifetimeService()
		{
			// A null lease keeps the remoted item alive for as long as the host process runs.
			return null;
		}

		public override string ToString()
		{
			return Name;
		}
		#endregion Methods

		#region IServiceProvider Members
		public virtual object GetService(Type serviceType)
		{
			// The checks run in order, and the first match wins; for example,
			// IAttributeBindService is answered by the tag bind manager.
			if (serviceType == typeof(IReadOnlyState))
				return this;
			if (serviceType == typeof(IProjectItemControlService) ||
				serviceType == typeof(IPersistenceService) ||
				serviceType == typeof(IProjectItemPersistenceService) ||
				serviceType == typeof(IFileLoadService) || serviceType == typeof(IFileService))
				return m_services;
			if (serviceType == typeof(IProtectionService))
				return m_protectionService;
			if (serviceType == typeof(IDataBaseService))
				return m_dataBaseService;
			if (serviceType == typeof(ITagBindService) || serviceType == typeof(IAttributeBindService))
				return m_tagBindManager;
			if (serviceType == typeof(IAlarmConditionBindService))
				return m_conditionBindManager;
			if (serviceType == typeof(IAlarmConditionPropertyBindService))
				return m_conditionPropertyBindManager;
			if (serviceType == typeof(ICombinedConditionBindServiceBase))
				return m_combinedConditionBindManagerBase;
			if (serviceType == typeof(ICombinedConditionBindService))
				return m_combinedConditionBindManager;
			if (serviceType == typeof(INotificationBindService))
				return m_notificationBindManager;
			if (serviceType == typeof(INotificationPropertyBindService))
				return m_notificationPropertyBindManager;
			if (serviceType == typeof(IAlarmAcknowledgementService) ||
				serviceType == typeof(ILocalAlarmAcknowledgementService) ||
				serviceType == typeof(ICombinedConditionService))
				return m_alarmConditionServices;
			if (serviceType == typeof(IWebServicesManager) || serviceType == typeof(WebServicesManager))
				return m_webServicesManager;
			if (serviceType == typeof(ISoundTaskManagerExtensionService))
				return m_soundTaskManager;

			// Custom services are matched by runtime type in registration order, so when two of
			// them share an interface, the first one registered is returned.
			foreach (KeyValuePair<Guid, ProjectItemBoundObject> service in m_customServices)
			{
				if (serviceType.IsInstanceOfType(service.Value))
					return service.Value;
			}

			// Anything not served by this item falls back to the project-wide provider.
			Project project = Project.Instance;
			return project == null ? null : project.GetService(serviceType);
		}
		#endregion IServiceProvider Members

		#region IVisitable Members
		public void AcceptVisitor(Visitor visitor)
		{
			var children = new ArrayList();

			// Walking down visits the trees, the web services manager and the custom services;
			// walking up visits the project.
			if (visitor.IsGoChild())
			{
				children.AddRange(m_trees);
				children.Add(m_webServicesManager);
				foreach (KeyValuePair<Guid, ProjectItemBoundObject> service in m_customServices)
					children.Add(service.Value);
			}
			else if (Project.Instance != null)
			{
				children.Add(Project.Instance);
			}

			visitor.Visit(this, children.ToArray());

			// The tables of the item's database are no visitables of their own; they are handed to
			// the visitor here so that walks for stored objects (compaction) find them.
			if (visitor.IsGoChild() && m_dataStore != null)
			{
				// Each table is passed with null children, since tables have no children of their
				// own.
				foreach (TableDescription table in m_dataStore.TableDescriptions)
					visitor.Visit(table, null);
			}
		}
		#endregion IVisitable Members

		#region ISound Members
		public bool IsExistTask(SoundTask task)
		{
			return m_soundTaskManager.IsExistTask(task);
		}

		public bool AddTask(SoundTask task)
		{
			return m_soundTaskManager.AddTask(task);
		}

		public bool DeleteTask(SoundTask task)
		{
			return m_soundTaskManager.DeleteTask(task);
		}
		#endregion ISound Members

		#region IEmailManager2 Members
		public void AddEmailMessage(string from, string to, string subject, string body, string replyTo, int priority, bool isBodyHtml)
		{
			// Each email overload creates the email manager on first use with the current SMTP
			// settings and forwards the message to it.
			GetEmailManager().AddEmailMessage(from, to, subject, body, replyTo, priority, isBodyHtml);
		}

		public void AddEmailMessage(string from, string to, string subject, string body, string replyTo, int priority, bool isBodyHtml, IEnumerable<string> files)
		{
			GetEmailManager().AddEmailMessage(from, to, subject, body, replyTo, priority, isBodyHtml, files);
		}

		public void AddEmailMessage(string from, string to, IEnumerable<string> cc, string subject, string body, string replyTo, int priority, bool isBodyHtml, IEnumerable<string> files)
		{
			GetEmailManager().AddEmailMessage(from, to, cc, subject, body, replyTo, priority, isBodyHtml, files);
		}

		public void AddEmailMessage(string from, string to, IEnumerable<string> cc, string subject, string body, string replyTo, int priority, bool isBodyHtml, IEnumerable<string> files, int tryCount, TimeSpan delay)
		{
			GetEmailManager().AddEmailMessage(from, to, cc, subject, body, replyTo, priority, isBodyHtml, files, tryCount, delay);
		}

		public void ClearEmailMessages()
		{
			// Clearing does not create a manager; with no manager there is nothing queued to
			// clear.
			if (m_emailManager != null)
				m_emailManager.ClearEmailMessages();
		}
		#endregion IEmailManager2 Members

		#region ISerializable Members
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			Constraints.CheckNotNull(info, "info");
			info.AddValue("Version", Version);
			info.AddValue("Id", m_id);
			info.AddValue("Name", m_name);
			info.AddValue("ProjectItemType", m_projectItemType);
			info.AddValue("VersionNumber", m_versionNumber);
			info.AddValue("ProjectItemsVersions", m_projectItemsVersions);
			info.AddValue("Trees", m_trees.ToArray());
			// The web services are taken from the manager, whose list is the one edited at design
			// time; the constructor reads them back under the same key.
			info.AddValue("WebServices", m_webServicesManager.WebServices.ToArray());
			info.AddValue("RecalculateConditionsByStartProject", m_recalculateConditionsByStartProject);
			info.AddValue("IsRecordingAlarmLog", m_isRecordingAlarmLog);
			info.AddValue("SmtpServerName", m_smtpServerName);
			info.AddValue("SmtpServerPort", m_smtpServerPort);
			info.AddValue("SmtpUseSSL", m_smtpUseSSL);
			info.AddValue("SmtpLogin", m_smtpLogin);
			info.AddValue("SmtpPassword", m_smtpPassword);
			info.AddValue("SmtpDomain", m_smtpDomain);
			// Only the hash of the protection password is stored, never the password itself.
			info.AddValue("PasswordHash", m_passwordHash);
			info.AddValue("IsBrowsingProtect", m_isBrowsingProtect);
		}
		#endregion ISerializable Members

		#region Private methods
		private void InitializeRuntimeState()
		{
			// Everything built here is new, so this method runs once per item: from the creating
			// constructor or from OnDeserialization.
			m_root = new Root(this);
			m_services = new Services(this);
			m_protectionService = new ProtectionService(this);
			m_dataBaseService = new DataBaseService(this);
			m_customServices = new List<KeyValuePair<Guid, ProjectItemBoundObject>>();
			m_tagBindManager = new TagBindManager();
			m_conditionBindManager = new AlarmConditionBindManager();
			m_conditionPropertyBindManager = new AlarmConditionPropertyBindManager();
			m_combinedConditionBindManagerBase = new CombinedConditionBindManager();
			m_combinedConditionBindManager = new CombinedConditionPropertyBindManager();
			m_notificationBindManager = new NotificationBindManager();
			m_notificationPropertyBindManager = new NotificationPropertyBindManager();
			m_alarmConditionServices = new AlarmConditionServices();
			m_webServicesManager = new WebServicesManager(this, m_webServices);
			// A host with a UI plays sounds locally; any other host uses the web sound player. The
			// item's id is passed to the manager.
			m_soundTaskManager = new SoundTaskManager(
				HostConfiguration.Instance.IsUIEnabled ? (ISoundPlayer)new SoundPlayer() : new WebSoundPlayer(), m_id);
			// Every item starts, and restarts after loading, in design time.
			m_projectItemState = ProjectItemState.DesignTime;
			m_designMode = true;

			foreach (ObjectTree tree in m_trees)
				m_root.Register(tree);
			// Trees are registered with the root before the bind managers; custom services are
			// registered later, as LoadCustomServices adds them.
			m_root.Register(m_tagBindManager);
			m_root.Register(m_conditionBindManager);
			m_root.Register(m_conditionPropertyBindManager);
			m_root.Register(m_combinedConditionBindManagerBase);
			m_root.Register(m_combinedConditionBindManager);
			m_root.Register(m_notificationBindManager);
			m_root.Register(m_notificationPropertyBindManager);
		}

		private void SetSmtp<T>(ref T field, T value)
		{
			// Every SMTP setter checks read-only state and marks the item dirty, even when the
			// value has not changed. Null strings are turned into empty strings by the properties
			// before they reach here.
			Constraints.CheckNotIsReadOnly(IsReadOnly);
			field = value;
			m_isDirty = true;
		}

		private IEmailManager2 GetEmailManager()
		{
			if (m_emailManager == null)
				m_emailManager = new EmailManager(m_smtpServerName, m_smtpServerPort, m_smtpLogin, m_smtpPassword, m_smtpDomain, m_smtpUseSSL);
			return m_emailManager;
		}

		private void StopEmail()
		{
			if (m_emailManager != null)
				m_emailManager.Dispose();
			// The field is cleared even when it was already null, so the next email call builds a
			// manager from the settings then in force.
			m_emailManager = null;
		}

		private TagTable GetExistingTagTable(TagDescriptorType tagDescriptorType)
		{
			Guid id;
			// Returns null when the type has no id or no table exists in this item's store;
			// otherwise it returns the cached wrapper.
			if (!DataBaseUtilities.GetTagDescriptorTypeId(tagDescriptorType, out id) || m_dataStore.Tables[id.ToString()] == null)
				return null;
			return m_dataBaseService.GetTagTable(id);
		}

		private void OnIsReadOnlyChanged()
		{
			// The root is notified before outside listeners of IsReadOnlyChanged.
			m_root.ReadOnlyChanged();
			PropertyChangedEventHandler handler = IsReadOnlyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs("IsReadOnly"));
		}

		/// <summary>
		/// The expected sequence is Creating, Starting, Stopping, Clearing. The item leaves design
		/// mode at Creating and enters runtime state at Starting; Stopping raises
		/// DesignModeChanging, and Clearing returns the item to design mode and DesignTime.
		/// </summary>
		private void SetProjectItemState(ProjectItemState newState)
		{
			// Creating leaves design mode and Stopping enters it; the matching Changed calls come
			// after the state is stored, on Starting and Clearing.
			if (newState == ProjectItemState.Creating || newState == ProjectItemState.Stopping)
			{
				PropertyChangedEventHandler changing = DesignModeChanging;
				if (changing != null)
					changing(this, new PropertyChangedEventArgs("IsDesignMode"));
			}
			if (newState == ProjectItemState.Creating)
			{
				m_designMode = false;
				// IsDirty is captured at the moment the item enters runtime, so that Clearing can
				// tell whether the changes came only from runtime.
				m_isDirtyBeforeRuntime = IsDirty;
			}

			EventHandler<ProjectItemStateChangedEventArgs> stateChanging = ProjectItemStateChanging;
			if (stateChanging != null)
				stateChanging(this, new ProjectItemStateChangedEventArgs(newState));

			m_root.DesignModeChanging(newState);
			// The incoming state is stored for the duration of the notifications. Starting and
			// Clearing are then replaced by Runtime and DesignTime, and ProjectItemStateChanged
			// reports the replacement.
			m_projectItemState = newState;

			if (newState == ProjectItemState.Starting)
				m_projectItemState = ProjectItemState.Runtime;
			else if (newState == ProjectItemState.Clearing)
			{
				// Stopping the email manager drops any queued messages held by the runtime
				// manager.
				StopEmail();
				// The runtime writes the tags' values into the item's tables; an item unchanged before Play stays unchanged.
				if (!m_isDirtyBeforeRuntime && m_dataStore != null)
					m_dataStore.IsDirty = false;
				m_designMode = true;
				m_projectItemState = ProjectItemState.DesignTime;
			}

			if (newState == ProjectItemState.Starting || newState == ProjectItemState.Clearing)
			{
				m_root.DesignModeChanged();
				PropertyChangedEventHandler changed = DesignModeChanged;
				if (changed != null)
					changed(this, new PropertyChangedEventArgs("IsDesignMode"));
				// Read-only state follows design mode, so its listeners are told on both
				// transitions.
				OnIsReadOnlyChanged();
			}

			EventHandler<ProjectItemStateChangedEventArgs> stateChanged = ProjectItemStateChanged;
			if (stateChanged != null)
				stateChanged(this, new ProjectItemStateChangedEventArgs(m_projectItemState));
		}

		private void Save()
		{
			// An item built without Create gets its persistence object here, on the first save.
			if (m_persistence == null)
				Persistence = Project.CreateProjectItemPersistence();

			m_root.CompleteSaving(SerializationType.Project);
			// The number is raised before writing, so the file holds the new number. If
			// m_persistence.Save throws, the raised number and the dirty flags stay as they are.
			m_versionNumber++;
			m_projectItemInternalVersion = TypeUtilities.GetMajorMinorVersion(Assembly.GetExecutingAssembly());
			m_persistence.Save();
			m_root.CompleteSaved(SerializationType.Project);
			// Only the custom services are given CompleteSaved here besides the root; the dirty
			// flags are reset afterwards.
			foreach (KeyValuePair<Guid, ProjectItemBoundObject> service in m_customServices)
				service.Value.CompleteSaved(SerializationType.Project);
			ResetDirty();
		}

		private bool IsDirty
		{
			get
			{
				// The item counts as changed when its own fields, the root, the web services, the
				// data store or any custom service has changed.
				return m_isDirty || m_root.IsDirty || m_webServicesManager.IsDirty ||
					(m_dataStore != null && m_dataStore.IsDirty) ||
					m_customServices.Any(service => service.Value.IsDirty);
			}
		}

		private void ResetDirty()
		{
			// Clears every flag that IsDirty reads.
			m_isDirty = false;
			m_root.IsDirty = false;
			m_webServicesManager.IsDirty = false;
			if (m_dataStore != null)
				m_dataStore.IsDirty = false;
			foreach (KeyValuePair<Guid, ProjectItemBoundObject> service in m_customServices)
				service.Value.IsDirty = false;
		}
		#endregion Private methods

		#region Nested Types
		/// <summary>
		/// Корень объектов элемента: через него деревья и сервисы узнают свой элемент проекта.
		/// </summary>
		private sealed class Root : ProjectItemBoundObject
		{
			private readonly LocalProjectItem m_owner;

			/// <summary>
			/// The base constructor receives false; the meaning of that flag is defined by
			/// ProjectItemBoundObject.
			/// </summary>
			public Root(LocalProjectItem owner) : base(false)
			{
				m_owner = owner;
			}

			public override bool IsReadOnly
			{
				get { return m_owner.IsReadOnly; }
			}

			public void RegisterChildItems()
			{
				// Children are bound to the owning item before they receive OnRegistered.
				ChangeProjectItem(m_owner);
				OnRegistered();
			}

			public void UnregisterChildItems(bool isRemove)
			{
				OnUnregistered(isRemove);
				// Only a removal detaches the children from the item; otherwise they stay bound.
				if (isRemove)
					ChangeProjectItem(null);
			}

			public void Register(ProjectItemBoundObject child)
			{
				RegisterChild(child);
			}

			public void InitializeChildItems()
			{
				// Only children that implement IInitializable are initialized, working on an array
				// copy of the children.
				foreach (IInitializable child in ChildItemsAsArray().OfType<IInitializable>())
					child.Initialize();
			}

			public override void AcceptVisitor(Visitor visitor)
			{
				// Walking up from the root leads to the owning item; walking down passes no
				// children.
				visitor.Visit(this, visitor.IsGoChild() ? null : new object[] { m_owner });
			}
		}

		/// <summary>
		/// Сервисы управления жизненным циклом и сохранением элемента.
		/// </summary>
		private sealed class Services : MarshalByRefObject, IProjectItemControlService, IPersistenceService, IProjectItemPersistenceService, IFileService
		{
			private readonly LocalProjectItem m_owner;

			public Services(LocalProjectItem owner)
			{
				m_owner = owner;
			}

			// Files of the item (sounds, pictures): relative names resolve against the folder of the item file, as
			// RemoteProjectItem does on the server.
			public byte[] LoadFile(string fileName)
			{
				// Relative file names resolve against the folder of FileName; when that holds a
				// macro path, it is the unexpanded folder.
				return FileLoadServiceHelper.LoadFile(Path.GetDirectoryName(m_owner.FileName), fileName);
			}

			public bool IsFileExist(string fileName)
			{
				return FileLoadServiceHelper.IsFileExist(Path.GetDirectoryName(m_owner.FileName), fileName);
			}

			public void SaveFile(string fileName, byte[] content)
			{
				FileLoadServiceHelper.SaveFile(Path.GetDirectoryName(m_owner.FileName), fileName, content);
			}

			public string GetAbsolutePath(string fileName)
			{
				return FileLoadServiceHelper.GetAbsolutePath(fileName);
			}

			public void CompleteLoading()
			{
				// The root finishes loading before the custom services, in registration order.
				m_owner.m_root.CompleteLoading(SerializationType.Project);
				foreach (KeyValuePair<Guid, ProjectItemBoundObject> service in m_owner.m_customServices)
					service.Value.CompleteLoading(SerializationType.Project);
			}

			public void Register()
			{
				m_owner.m_root.RegisterChildItems();
			}

			public void Initialize()
			{
				m_owner.m_root.InitializeChildItems();
			}

			public void Unregister(bool isRemove)
			{
				EventHandler disposing = m_owner.Disposing;
				// Disposing is raised only when the item is being removed, not when it is only
				// unregistered.
				if (isRemove && disposing != null)
					disposing(m_owner, EventArgs.Empty);
				m_owner.m_root.UnregisterChildItems(isRemove);
			}

			public int GetStartStopSteps(bool isDesign)
			{
				// The start/stop progress steps are the node count of the primary tree. A library
				// item has no primary tree, so it reports 0.
				ObjectTree tree = m_owner.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId);
				return tree == null ? 0 : tree.NodeMap.Count;
			}

			public void SetProjectItemState(ProjectItemState newState)
			{
				m_owner.SetProjectItemState(newState);
			}

			public void ResetDirty()
			{
				m_owner.ResetDirty();
			}

			public bool IsDirty
			{
				get { return m_owner.IsDirty; }
			}

			public void Save(object context)
			{
				m_owner.Save();
			}

			public Type ProjectItemPersistenceType
			{
				// Dereferences the persistence object, so it needs one to have been set by Create
				// or Save.
				get { return m_owner.m_persistence.GetType(); }
			}

			public bool CompactStorage()
			{
				return m_owner.CompactStorage();
			}

			public byte[] GetRawCustomObjectData(Guid id)
			{
				return m_owner.m_persistence.GetRawCustomObjectData(id);
			}

			public object LoadCustomObject(Guid id)
			{
				return m_owner.m_persistence.LoadCustomObject(id);
			}

			public void SaveCustomObject(Guid id, object target)
			{
				m_owner.m_persistence.SaveCustomObject(id, target);
			}

			public void SaveCustomObjectWithCustomSerialize(Guid id, Ralvatix.Tools.CustomSerialize.ICustomSerializable target)
			{
				m_owner.m_persistence.SaveCustomObjectWithCustomSerialize(id, target);
			}

			public void RemoveCustomObjectStream(Guid id)
			{
				m_owner.m_persistence.RemoveCustomObjectStream(id);
			}

			public override object InitializeLifetimeService()
			{
				return null;
			}
		}

		/// <summary>
		/// Защита элемента проекта паролем (хеш SHA-1, как у проекта).
		/// </summary>
		private sealed class ProtectionService : IProtectionService
		{
			private readonly LocalProjectItem m_owner;
			private bool m_isTemporaryUnlocked;

			public ProtectionService(LocalProjectItem owner)
			{
				m_owner = owner;
			}

			public event PropertyChangedEventHandler IsProtectedChanged;

			public bool IsProtected
			{
				// An empty hash means no password is set.
				get { return m_owner.m_passwordHash.Length != 0; }
			}

			public bool IsTemporaryUnlocked
			{
				get { return m_isTemporaryUnlocked; }
			}

			public bool IsBrowsingProtect
			{
				get { return m_owner.m_isBrowsingProtect; }
			}

			public string PasswordHash
			{
				get { return m_owner.m_passwordHash; }
			}

			public string CopyPasswordHash
			{
				get { throw new NotImplementedException(); }
			}

			public string ProjectNumber
			{
				get { throw new NotImplementedException(); }
			}

			public bool Lock(string oldPassword, string newPassword, bool isBrowsingProtect)
			{
				CheckDesignMode();
				Constraints.CheckNotNull(oldPassword, "oldPassword");
				Constraints.CheckNotNull(newPassword, "newPassword");
				// The old password is checked only when the item is already protected; it is
				// compared as a SHA-1 hash against the stored one.
				if (IsProtected && !StringUtilities.ComputeSHA1Hash(oldPassword).Equals(m_owner.m_passwordHash))
					return false;

				// An empty new password removes protection and also clears browsing protection;
				// any other password is stored as its hash.
				m_owner.m_passwordHash = newPassword.Length == 0 ? string.Empty : StringUtilities.ComputeSHA1Hash(newPassword);
				m_owner.m_isBrowsingProtect = newPassword.Length != 0 && isBrowsingProtect;
				// Setting or removing a password ends a temporary unlock.
				m_isTemporaryUnlocked = false;
				OnIsProtectedChanged();
				return true;
			}

			public bool Unlock(string password)
			{
				CheckDesignMode();
				Constraints.CheckNotNull(password, "password");
				// An unprotected item counts as unlocked without checking the password.
				if (!IsProtected)
					return true;
				if (!StringUtilities.ComputeSHA1Hash(password).Equals(m_owner.m_passwordHash))
					return false;
				// The unlock lasts until Lock or RevertUnlock; it is not serialized.
				m_isTemporaryUnlocked = true;
				OnIsProtectedChanged();
				return true;
			}

			public bool LockCopy(string number, string newPassword)
			{
				throw new NotImplementedException();
			}

			public bool UnlockCopy(string number, string password)
			{
				throw new NotImplementedException();
			}

			public void RevertUnlock()
			{
				CheckDesignMode();
				m_isTemporaryUnlocked = false;
				OnIsProtectedChanged();
			}

			private void CheckDesignMode()
			{
				if (!m_owner.IsDesignMode)
					throw new InvalidOperationException(Strings.NotSupported_RuntimeMode);
			}

			private void OnIsProtectedChanged()
			{
				PropertyChangedEventHandler handler = IsProtectedChanged;
				if (handler != null)
					handler(this, new PropertyChangedEventArgs("IsProtected"));
				// Every change of protection state, including a temporary unlock, marks the item
				// dirty and re-announces its read-only state.
				m_owner.m_isDirty = true;
				m_owner.OnIsReadOnlyChanged();
			}
		}

		/// <summary>
		/// Доступ к таблицам базы данных элемента.
		/// </summary>
		private sealed class DataBaseService : IDataBaseService
		{
			private readonly LocalProjectItem m_owner;
			private readonly Dictionary<Guid, TagTable> m_tagTables = new Dictionary<Guid, TagTable>();
			private TagDescriptorTable m_tagDescriptorTable;
			private ConditionsLogTable m_conditionsLogTable;

			public DataBaseService(LocalProjectItem owner)
			{
				m_owner = owner;
			}

			public DataStore DataStore
			{
				get { return m_owner.m_dataStore; }
			}

			public TagDescriptorTable TagDescriptorTable
			{
				// Built on first use over the current store; Reset discards it so that a new store
				// gets a new wrapper.
				get { return m_tagDescriptorTable ?? (m_tagDescriptorTable = new TagDescriptorTable(DataStore)); }
			}

			public ConditionsLogTable ConditionsLogTable
			{
				get { return m_conditionsLogTable ?? (m_conditionsLogTable = new ConditionsLogTable(DataStore)); }
			}

			public bool IsRecordingAlarmLog
			{
				get { return m_owner.m_isRecordingAlarmLog; }
			}

			public TagTable GetTagTable(Guid id)
			{
				lock (m_tagTables)
				{
					TagTable table;
					if (!m_tagTables.TryGetValue(id, out table))
					{
						// A missing table gives null and is not cached, so a table created later
						// is picked up on the next call.
						if (DataStore.Tables[id.ToString()] == null)
							return null;
						table = new TagTable(DataStore, id);
						m_tagTables.Add(id, table);
					}
					return table;
				}
			}

			public void Reset()
			{
				// Only the cache of tag tables is locked; the two single tables are cleared
				// without the lock.
				lock (m_tagTables)
					m_tagTables.Clear();
				m_tagDescriptorTable = null;
				m_conditionsLogTable = null;
			}
		}
		#endregion Nested Types
	}
}

/*
 * Bundles four managers (tags, presentations, notifications, scripts) into one object bound to a
 * project item, and forwards collections, change events, library-part operations and project
 * lifecycle calls to each of them. An instance comes from Create, from the standard serialization
 * constructor or from the custom deserializer constructor. After creation, loading or cloning,
 * Initialize registers the managers as children and initializes them. A library-part locator can
 * point at another tree node, whose stored TaggedObject is resolved when a project item is
 * assigned and is then handed to every manager. Locator changes go through an undo transaction and
 * raise LibraryPartLocatorChanged.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.UndoServices;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.DataBase;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.NotificationManaging;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.ScriptManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using PropertyChangedEventHandler=System.ComponentModel.PropertyChangedEventHandler;
using Ralvatix.Tools.Collections;

namespace Ralvatix.ObjectModel
{
   ///<summary>
   /// Класс представляет собой объект
   ///</summary>
   [Serializable]
   [ValidChild(typeof(ScriptDescriptor))]
   [ValidChild(typeof(TagDescriptor))]
   [ValidChild(typeof(Presentation))]
   [ValidChild(typeof(Notification))]
   [ValidChild(typeof(TaggedObject))]
   [ValidParent(typeof(TaggedObjectTree))]
   [ValidParent(typeof(ITaggedObjectTreeNode))]
   [LDisplayName("TaggedObjectName")]
   public class TaggedObject : ProjectItemBoundObject, ITaggedObject, INamed, IPathProvider, ICustomSerializable
   {
      #region Constants

      /// <summary>
      /// Written first by Serialize and checked by the custom deserializer constructor before any
      /// manager is read, so it must change whenever the written field order changes.
      /// </summary>
      private const int Version = 1;

      ///<summary>Атрибут условий подтверждения событий</summary>
      public const string AckCondition = "AckCondition";

      ///<summary>Locator для библиотечного объекта</summary>
      public const string LibraryPartLocatorProperty = "LibraryPartLocator";

      #endregion

      #region Fields

      /// <summary>
      /// The four manager fields stay null until AfterCreate, a deserializing constructor or
      /// CloneWithContext assigns them. The forwarding properties, events and methods use them
      /// without null checks.
      /// </summary>
      private TagManager m_tagManager;

      private ScriptManager m_scriptManager;

      private PresentationManager m_presentationManager;

      private NotificationManager m_notificationManager;

      /// <summary>
      /// Null means the object has no library part. OnProjectItemChanged clears it when the locator
      /// resolves back to the owner itself.
      /// </summary>
      internal ObjectTreeNodeLocator m_libraryPartLocator;

      #endregion

      /// <summary>
      /// Handlers are kept in PropertyChangedEventHandlerMap under the LibraryPartLocatorProperty
      /// key, and OnLibraryPartLocatorChanged invokes them from there.
      /// </summary>
      [Browsable(false)]
      public event PropertyChangedEventHandler LibraryPartLocatorChanged
      {
         add
         {
            PropertyChangedEventHandlerMap.AddHandler(LibraryPartLocatorProperty, value);
         }
         remove
         {
            PropertyChangedEventHandlerMap.RemoveHandler(PropertyChangedEventHandlerMap,
               LibraryPartLocatorProperty, value);
         }
      }

      #region Constructors

      ///<summary>
      /// Создает объект <see cref="TaggedObject"/>
      ///</summary>
      protected TaggedObject()
         : base(true)
      {
      }

      /// <summary>
      /// Инициализирует экземпляр класса <see cref="TaggedObject"/>,
      /// используя заданные данные сериализации и контекст.
      /// </summary>
      /// <param name="info">
      /// Содержит сериализованные данные, требуемые для инициализации нового объекта.
      /// </param>
      /// <param name="context">
      /// Структура, содержащая поток сериализованных данных.
      /// </param>
      /// <exception cref="ArgumentNullException">Если <paramref name="info"/> есть <see cref="null"/>.</exception>
      protected TaggedObject(SerializationInfo info, StreamingContext context)
         :
         base(info, context)
      {
         // A null info throws ArgumentNullException here, after it has already been passed to the
         // base constructor.
         if (info == null) throw new ArgumentNullException("info", Strings.ArgumentNull);

         // Keys read here must match the keys written in GetObjectData. The managers are not
         // initialized here; OnCompleteLoading does that through Initialize.
         m_tagManager = (TagManager) info.GetValue("TagManager", typeof (TagManager));
         m_presentationManager = (PresentationManager) info.GetValue("PresentationManager", typeof (PresentationManager));
         // A stream with no NotificationManager entry gets a fresh empty manager instead of
         // failing on the missing key.
         if (SerializationUtilities.IsValueExists("NotificationManager", info))
            m_notificationManager = (NotificationManager)info.GetValue("NotificationManager", typeof(NotificationManager));
         else
            m_notificationManager = new NotificationManager();

         m_scriptManager = (ScriptManager) info.GetValue("ScriptManager", typeof (ScriptManager));
         m_libraryPartLocator = (ObjectTreeNodeLocator) info.GetValue(LibraryPartLocatorProperty, typeof (ObjectTreeNodeLocator));
      }

      ///<summary>
      /// Создает объект описания, считывая данные из <paramref name="deserializer"/>
      ///</summary>
      ///<param name="deserializer"></param>
      public TaggedObject(ICustomDeserializer deserializer)
         : base(deserializer)
      {
         // Values are read in exactly the order Serialize writes them: version, tag, presentation,
         // notification and script managers, then the locator. Reordering either side would
         // misread the stream.
         int version = deserializer.ReadInt32();
         Constraints.CheckVersion(version, Version);
         m_tagManager = deserializer.ReadRegisteregObject<TagManager>();
         m_presentationManager = deserializer.ReadRegisteregObject<PresentationManager>();
         m_notificationManager = deserializer.ReadRegisteregObject<NotificationManager>();
         m_scriptManager = deserializer.ReadRegisteregObject<ScriptManager>();
         m_libraryPartLocator = deserializer.ReadRegisteregObject<ObjectTreeNodeLocator>();
      }

      #endregion

      /// <summary>
      /// Exposes the manager itself, hidden from the property grid. This is null until creation,
      /// loading or cloning has assigned it.
      /// </summary>
      [Browsable(false)]
      public TagManager TagManager
      {
         get { return m_tagManager; }
      }

      [Browsable(false)]
      public PresentationManager PresentationManager
      {
         get { return m_presentationManager; }
      }

      [Browsable(false)]
      public NotificationManager NotificationManager
      {
         get { return m_notificationManager; }
      }

      [Browsable(false)]
      public ScriptManager ScriptManager
      {
         get { return m_scriptManager; }
      }

      /// <summary>
      /// Derived types can override this to opt out of library support; the base always returns
      /// true.
      /// </summary>
      [Browsable(false)]
      public virtual bool IsLibrarySupported
      {
         get { return true; }
      }

      /// <summary>
      /// Shown read-only in the property grid. It changes only through ChangeLibraryPartLocator or
      /// OnProjectItemChanged.
      /// </summary>
      [LDisplayName("LibraryPartLocator")]
      [LCategory("Basic")]
      [LDescription("TaggedObject_library_part_locator")]
      [SortIndex(3)]
      public ObjectTreeNodeLocator LibraryPartLocator
      {
         get { return m_libraryPartLocator; }
      }

      #region Static Methods

      ///<summary>
      /// Создает объект с библиотечными или уникальными объектами в зависимости от типа владельца -
      /// библиотечного или уникального узла
      ///</summary>
      public static TaggedObject Create()
      {
         // The protected constructor leaves every manager null, so AfterCreate must run before the
         // object is handed out.
         TaggedObject result = new TaggedObject();
         result.AfterCreate();
         return result;
      }

      /// <summary> 
      /// преобразует десериализованный объект
      /// </summary>
      ///<param name="deserializer"></param>
      public static object Load(ICustomDeserializer deserializer)
      {
         // Entry point for custom deserialization; it only forwards to the deserializing
         // constructor.
         return new TaggedObject(deserializer);
      }

      #endregion

      #region Methods

      ///<summary>
      /// Создает runtime объект для узла <paramref name="node"/>
      ///</summary>
      virtual public TaggedObjectRuntime CreateRuntimeObject(TaggedObjectPrimaryTreeNode node)
      {
         return new TaggedObjectRuntime(node);
      }

      /// <summary>
      /// The factory methods run in the order tag, presentation, notification, script. Derived
      /// types override them to substitute managers, and Initialize runs only after all four exist.
      /// </summary>
      protected virtual void AfterCreate()
      {
         m_tagManager = CreateTagManager();
         m_presentationManager = CreatePresentationManager();
         m_notificationManager = CreateNotificationManager();
         m_scriptManager = CreateScriptManager();

         Initialize();
      }

      ///<summary>
      /// Возвращает копию объекта с учетом контекста клонирования
      ///</summary>
      protected virtual TaggedObject CloneWithContext(CloneContext context)
      {
         // Each manager field of the base copy is then replaced by the result of this object's
         // manager CloneWithContext. Initialize registers and initializes those replacements on
         // the copy.
         TaggedObject tagged = (TaggedObject) base.Clone();

         tagged.m_tagManager = m_tagManager.CloneWithContext(context);
         tagged.m_presentationManager = m_presentationManager.CloneWithContext(context);
         tagged.m_notificationManager = m_notificationManager.CloneWithContext(context);
         tagged.m_scriptManager = m_scriptManager.CloneWithContext(context);

         tagged.Initialize();

         return tagged;
      }

      /// <summary>
      /// Overridable factories used only by AfterCreate; cloning and loading do not call them.
      /// </summary>
      protected virtual TagManager CreateTagManager()
      {
         return new TagManager();
      }

      protected virtual PresentationManager CreatePresentationManager()
      {
         return new PresentationManager();
      }

      protected virtual NotificationManager CreateNotificationManager()
      {
         return new NotificationManager();
      }

      protected virtual ScriptManager CreateScriptManager()
      {
         return new ScriptManager();
      }

      ///<summary>
      /// Устанавливает библиотечный объект для данного объекта
      ///</summary>
      ///<param name="libraryPart">Библиотечный объект или <see cref="null"/></param>
      protected virtual void AssignLibraryPart(TaggedObject libraryPart)
      {
         // A null libraryPart passes null to every manager, detaching each from its library
         // counterpart.
         m_tagManager.AssignLibraryPart(libraryPart != null? libraryPart.m_tagManager : null);
         m_presentationManager.AssignLibraryPart(libraryPart != null ? libraryPart.m_presentationManager : null);
         m_notificationManager.AssignLibraryPart(libraryPart != null ? libraryPart.m_notificationManager : null);
         m_scriptManager.AssignLibraryPart(libraryPart != null ? libraryPart.m_scriptManager : null);
      }

      ///<summary>
      /// Конвертирует уникальный объект в библиотечный
      ///</summary>
      protected internal virtual void ConvertToLibraryObject(TaggedObject prototype, IProjectItem targetProjectItem)
      {
         // prototype is dereferenced for every manager without a check, so it must not be null.
         m_tagManager.ConvertToLibraryObject(prototype.m_tagManager, targetProjectItem);
         m_presentationManager.ConvertToLibraryObject(
            prototype.m_presentationManager, targetProjectItem);
         m_notificationManager.ConvertToLibraryObject(prototype.m_notificationManager, targetProjectItem);
         m_scriptManager.ConvertToLibraryObject(prototype.m_scriptManager, targetProjectItem);
      }

      ///<summary>
      /// Конвертирует библиотечный объект в уникальный объект с библиотечной частью
      ///</summary>
      protected internal virtual void ConvertToObjectWithLibraryPart(ObjectTreeNode libraryPart)
      {
         // The locator is built relative to Owner with its preferred path type.
         // ChangeLibraryPartLocator may throw when read-only or skip a self-referencing locator,
         // and the managers are flagged as library in both cases where it returns.
         ChangeLibraryPartLocator(ObjectTreeNodeLocator.Create(libraryPart, Owner, ObjectTreeNodeLocator.GetPreferredPathType(libraryPart, Owner)));

         m_tagManager.ChangeIsLibrary(true);
         m_presentationManager.ChangeIsLibrary(true);
         m_notificationManager.ChangeIsLibrary(true);
         m_scriptManager.ChangeIsLibrary(true);
      }

      ///<summary>
      /// Уведомляет объект о том, что он подключен и необходимо произвести перезагрузку объект
      ///</summary>
      protected internal virtual void OnReloading()
      {
         // Reloading reaches scripts, presentations and notifications in that order. Tag
         // descriptors come last and receive this object.
         foreach (ScriptDescriptor scriptDescriptor in ScriptDescriptors)
         {
            scriptDescriptor.OnReloading();
         }

         foreach (Presentation presentation in Presentations)
            presentation.OnReloading();

         foreach (Notification notification in Notifications)
            notification.OnReloading();

         foreach (TagDescriptor tagDescriptor in TagDescriptors)
         {
            tagDescriptor.OnTaggedObjectReloading(this);
         }
      }

      ///<summary>
      /// Получить значение <paramref name="attribute"/> тэга <paramref name="tag"/>
      ///</summary>
      [Obsolete("Метод будет удален")]
      virtual public AttributeValue GetValue(string tag, string attribute)
      {
         // Always returns a new default AttributeValue, whatever tag and attribute are given.
         return new AttributeValue();
      }

      #endregion

      #region Events

      [Browsable(false)]
      public event CollectionChangeEventHandler TagDescriptorsChanged
      {
         // Subscriptions go straight to the manager's event, so subscribing before the managers
         // exist throws. Handlers stay on the manager they were attached to.
         add
         {
            m_tagManager.TagDescriptorsChanged += value;
         }
         remove
         {
            m_tagManager.TagDescriptorsChanged -= value;
         }
      }

      [Browsable(false)]
      public event CollectionChangeEventHandler PresentationsChanged
      {
         add
         {
            m_presentationManager.PresentationsChanged += value;
         }
         remove
         {
            m_presentationManager.PresentationsChanged -= value;
         }
      }

      [Browsable(false)]
      public event CollectionChangeEventHandler NotificationsChanged
      {
         add
         {
            m_notificationManager.NotificationsChanged += value;
         }
         remove
         {
            m_notificationManager.NotificationsChanged -= value;
         }
      }

      [Browsable(false)]
      public event CollectionChangeEventHandler ScriptDescriptorsChanged
      {
         add
         {
            m_scriptManager.ScriptDescriptorsChanged += value;
         }
         remove
         {
            m_scriptManager.ScriptDescriptorsChanged -= value;
         }
      }
      
      #endregion

      #region Properties

      /// <summary>
      /// The collection returned here belongs to the tag manager; no copy is made.
      /// </summary>
      [Browsable(false)]
      public TagDescriptorCollection TagDescriptors
      {
         get { return m_tagManager.TagDescriptors; }
      }

      [Browsable(false)]
      public PresentationCollection Presentations
      {
         get { return m_presentationManager.Presentations; }
      }

      [Browsable(false)]
      public NotificationCollection Notifications
      {
         get { return m_notificationManager.Notifications; }
      }

      [Browsable(false)]
      public ScriptDescriptorCollection ScriptDescriptors
      {
         get { return m_scriptManager.ScriptDescriptors; }
      }

      #endregion

      #region INamed Members

      [Browsable(false)]
      public virtual string Name
      {
         get
         {
            // The name lives on the owning ObjectTreeNode. If Owner is not one, the getter returns
            // an empty string.
            ObjectTreeNode node = Owner as ObjectTreeNode;

            return node != null? node.Name: string.Empty;
         }
         set
         {
            // When Owner is not an ObjectTreeNode, the assigned value is silently dropped.
            ObjectTreeNode node = Owner as ObjectTreeNode;

            if (node != null)
               node.Name = value;
         }
      }

      [Browsable(false)]
      public virtual string FullName
      {
         get
         {
            ObjectTreeNode node = Owner as ObjectTreeNode;

            return node != null? node.FullName: string.Empty;
         }
      }

      [Browsable(false)]
      public bool IsVisibleName
      {
         // Always false for this type.
         get { return false; }
      }

      #endregion
      #region IPathProvider Members

      [Browsable(false)]
      public string FullFileName
      {
         get
         {
            // Empty string when the object is not bound to a project item.
            return ProjectItem != null ? ProjectItem.FileName : string.Empty;
         }
      }
      #endregion
      #region ISerializable Members

      [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
      public override void GetObjectData(SerializationInfo info, StreamingContext context)
      {
         // Keys written here must match those read by the serialization constructor, and
         // NotificationManager is the only one that is optional on reading.
         Constraints.CheckNotNull(info, "info");
         
         base.GetObjectData(info, context);
         
         info.AddValue("TagManager", m_tagManager);
         info.AddValue("PresentationManager", m_presentationManager);
         info.AddValue("NotificationManager", m_notificationManager);
         info.AddValue("ScriptManager", m_scriptManager);
         info.AddValue(LibraryPartLocatorProperty, m_libraryPartLocator);
      }

      #endregion

      #region ICloneable Members
      ///<summary>
      /// Клонирование объекта
      ///</summary>
      override public object Clone()
      {
         // Plain cloning always uses the OwnerCloning context.
         return CloneWithContext(CloneContext.OwnerCloning);
      }
      #endregion

      #region IVisitable Members

      public override void AcceptVisitor(Visitor visitor)
      {
         // When the visitor goes down, children are passed in the order tags, scripts,
         // presentations, notifications. Otherwise Owner is the only neighbour passed, so the walk
         // goes up.
         System.Collections.ArrayList list = new System.Collections.ArrayList();
         if (visitor.IsGoChild())
         {
            list.AddRange(TagDescriptors);
            list.AddRange(ScriptDescriptors);
            list.AddRange(Presentations);
            list.AddRange(Notifications);
         }
         else
            list.Add(Owner);
         
         visitor.Visit(this, list.ToArray());
      }

      #endregion

      #region ICustomSerializable Members

      public virtual void Serialize(ICustomSerializer serializer)
      {
         // The write order here is the read order of the custom deserializer constructor, starting
         // with Version.
         serializer.Write(Version);
         serializer.Write(m_tagManager);
         serializer.Write(m_presentationManager);
         serializer.Write(m_notificationManager);
         serializer.Write(m_scriptManager);
         serializer.Write(m_libraryPartLocator);
      }

      public void Deserialize(ICustomDeserializer deserializer)
      {
         // Custom loading goes through the deserializer constructor or Load instead, so this
         // always throws.
         throw new NotSupportedException();
      }

      #endregion

      ///<summary>
      /// Вызывает события <see cref="LibraryPartLocatorChanged"/>
      ///</summary>
      virtual protected void OnLibraryPartLocatorChanged()
      {
         // The event is raised only when at least one handler is registered under the locator key.
         if (PropertyChangedEventHandlerMap.CanInvoke(PropertyChangedEventHandlerMap,
            LibraryPartLocatorProperty))
            PropertyChangedEventHandlerMap.InvokeHandler(PropertyChangedEventHandlerMap,
               LibraryPartLocatorProperty, this, new PropertyChangedEventArgs(LibraryPartLocatorProperty));
      }

      #region ProjectItemBoundObject Overriden Members
      protected override void OnCompleteLoading(SerializationType loadingType)
      {
         // The managers restored by deserialization are registered and initialized before the base
         // completion logic runs.
         Initialize();
         
         base.OnCompleteLoading(loadingType);
      }

      protected override void OnProjectItemChanging(IProjectItem newProjectItem)
      {
         base.OnProjectItemChanging(newProjectItem);

         // Only a detach (new item null while one is set) removes the owner from the tag
         // descriptor table. Owner is cast to ObjectTreeNode, so a different owner type throws
         // here.
         if (newProjectItem == null && ProjectItem != null)
         {
            IDataBaseService dataBaseService =
               (IDataBaseService) GetService(typeof (IDataBaseService));
            if (dataBaseService != null)
            {
               // Uses the service's existing table, or builds one over its DataStore when none is
               // set.
               TagDescriptorTable tagDescriptorTable = dataBaseService.TagDescriptorTable ??
                 new TagDescriptorTable(dataBaseService.DataStore);
               tagDescriptorTable.RemoveTaggedObject((ObjectTreeNode)Owner);
         }
      }
      }

      protected override void OnProjectItemChanged()
      {
         base.OnProjectItemChanged();

         // Only a real assignment does work: resolve the library part, update the tag descriptor
         // table, then notify the managers.
         if (ProjectItem != null)
         {
            if (m_libraryPartLocator != null)
            {
               TaggedObject libraryPart;
               try
               {
                  // A locator that finds nothing yields null, and a self-reference throws. Both
                  // end with AssignLibraryPart receiving null, and only the self-reference also
                  // clears the locator.
                  libraryPart = GetLibraryPart();
               }
               catch (InvalidOperationException ex)
               {
                  System.Diagnostics.Trace.Write(ex.Message);
                  libraryPart = null;
                  m_libraryPartLocator = null;
               }
               AssignLibraryPart(libraryPart);
            }

            IDataBaseService dataBaseService =
               (IDataBaseService)GetService(typeof(IDataBaseService));
         if (dataBaseService != null)
         {
            TagDescriptorTable tagDescriptorTable = dataBaseService.TagDescriptorTable ??
               new TagDescriptorTable(dataBaseService.DataStore);
               // The table row is keyed by the owner node's Id and refreshed from this object.
               tagDescriptorTable.UpdateFromTaggedObject(((ObjectTreeNode)Owner).Id, this);
         }

            // Managers are told about the project after the library part and database steps, in
            // the order tag, presentation, notification, script.
            m_tagManager.OnProjectAssigned();
            m_presentationManager.OnProjectAssigned();
            m_notificationManager.OnProjectAssigned();
            m_scriptManager.OnProjectAssigned();
         }
      }

      #endregion

      private void Initialize()
      {
         // Registration starts with the script manager, while initialization starts with the tag
         // manager.
         RegisterChild(m_scriptManager);
         RegisterChild(m_tagManager);
         RegisterChild(m_presentationManager);
         RegisterChild(m_notificationManager);

         m_tagManager.Initialize();
         m_presentationManager.Initialize();
         m_notificationManager.Initialize();
         m_scriptManager.Initialize();
      }

      private TaggedObject GetLibraryPart()
      {
         // The search starts from Owner. A missing node is traced with its hint path and gives
         // null instead of an error.
         var libraryNode = (ObjectTreeNode)m_libraryPartLocator.Find(Owner);
            if(libraryNode == null)
            {
            System.Diagnostics.Trace.WriteLine(
               string.Format(CultureInfo.InvariantCulture, LR.GetString("Library_part_not_found"),
               m_libraryPartLocator.GetHintPath(Owner)));
               return null;
            }

         // A locator that leads back to Owner would make the object its own library part, so it
         // throws; OnProjectItemChanged catches this.
         if (libraryNode == Owner)
            throw new InvalidOperationException(
               string.Format(Strings.LibraryPartSelfLocatorForbidden,
               m_libraryPartLocator.SavedHintPath));

               // The found node is cast to ITaggedObjectTreeNode and its stored object to
               // TaggedObject, so a node of another kind throws InvalidCastException.
               return (TaggedObject) ((ITaggedObjectTreeNode) libraryNode).StoredObject;
            }

      internal void ChangeLibraryPartLocator(ObjectTreeNodeLocator libraryPartLocator)
      {
         // Read-only objects reject any locator change with InvalidOperationException.
         if (IsReadOnly)
            throw new InvalidOperationException(Strings.NotSupported_ReadOnly);

         // The same reference or an equal locator is a no-op: no undo entry, no dirty flag, no
         // event.
         if (ReferenceEquals(m_libraryPartLocator,libraryPartLocator) ||
            m_libraryPartLocator != null && m_libraryPartLocator.Equals(libraryPartLocator))
            return;
         // A locator resolving to Owner is traced and ignored instead of thrown, unlike
         // GetLibraryPart.
         if (libraryPartLocator != null && libraryPartLocator.Find(Owner) == Owner)
         {
            System.Diagnostics.Trace.WriteLine(string.Format(Strings.LibraryPartSelfLocatorForbidden,
               libraryPartLocator.GetHintPath(Owner)));
            return;
         }

         object transactionId = null;
         // The undo command records the property name and the old locator. When undo is
         // unavailable, transactionId stays null and is still passed to rollback and commit.
         if (UndoPolicy.CanUndo())
            transactionId = UndoPolicy.BeginTransaction(
               new SimpleUndoCommandWithChangeMethod(
                  string.Format( CultureInfo.InvariantCulture,
                     Strings.TaggedObject_is_library_changed, ((ObjectTreeNode)Owner).Name),
                  this, LibraryPartLocatorProperty, m_libraryPartLocator));
         
         // If setting the field, marking dirty or raising the event throws, the transaction is
         // rolled back and the exception rethrown; otherwise it is committed.
         try
         {
            m_libraryPartLocator = libraryPartLocator;
            IsDirty = true;
            OnLibraryPartLocatorChanged();
         }
         catch
         {
            UndoPolicy.RollbackTransaction(transactionId);
            throw;
         }
         UndoPolicy.CommitTransaction(transactionId);
      }
   }

   ///<summary>
   /// Аргументы для событий, связанных с классом <seealso cref="TaggedObject"/>
   ///</summary>
   public class TaggedObjectEventArgs : EventArgs
   {
      #region Fields
      /// <summary>
      /// Both values are stored as given, without null checks, and exposed read-only.
      /// </summary>
      private readonly ObjectTreeNode m_node;
      private readonly TaggedObject m_storedObject;
      #endregion

      #region Constructors
      public TaggedObjectEventArgs(ObjectTreeNode node, TaggedObject storedObject)
      {
         m_node = node;
         m_storedObject = storedObject;
      }
      #endregion

      #region Properties
      public ObjectTreeNode Node
      {
         get { return m_node; }
      }

      public TaggedObject StoredObject
      {
         get { return m_storedObject; }
      }
      #endregion
   }
}

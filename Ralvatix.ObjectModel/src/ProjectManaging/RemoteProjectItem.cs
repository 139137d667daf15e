/*
 * Mirrors one project item that lives on a remote project server as a read-only object tree in
 * this process. The constructor asks the server's ProjectStructure for the item and its primary
 * tree and builds the tree from the returned node list. It creates custom services from the static
 * factories and registers the tree, the bind managers and those services under a hidden Root bound
 * object. The nested Services object receives project state changes and runs the design-mode and
 * state hooks in a fixed order. Once the state reaches Starting, a timer pushes changed attribute
 * values and conditions to the server and pulls fresh ones back as length-prefixed binary batches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting;
using System.Security.Permissions;
using System.Text;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.ConditionManaging;
using Ralvatix.ObjectModel.ConditionManaging.Server;
using Ralvatix.ObjectModel.NotificationManaging;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.ReservationManaging;
using Ralvatix.ObjectModel.ScriptManaging;
using Ralvatix.ObjectModel.Server;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Caching;
using Ralvatix.Tools.Email;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.Sound;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.ProjectManaging
{
    using Resources = Ralvatix.ObjectModel.Resources.Strings;

	/// <summary>
	/// Every property edit is refused through IReadOnlyState. ISound calls go to a
	/// SoundTaskManager, the e-mail methods do nothing, and service lookups map interface types
	/// onto the members below before falling back to the project.
	/// </summary>
	public class RemoteProjectItem : MarshalByRefObject, IProjectItem, IReadOnlyState, IServiceProvider, IVisitable, 
        ISound, IEmailManager2, IDisposable
	{
        public delegate void ServerChangedHandler(ProjectServer server);

		/// <summary>
		/// Uses an exchange period of one second.
		/// </summary>
		public RemoteProjectItem(ProjectServer server, Guid id, string computerName) : this(server, id, computerName, 1) {}

		/// <summary>
		/// dataExchangePeriod is in seconds; for example 5 gives a timer period of 5000
		/// milliseconds. Any exception raised inside the try block, including the item-not-found
		/// and library checks, reaches the caller as the inner exception of an
		/// ObjectModelServerException that names the computer.
		/// </summary>
		public RemoteProjectItem(ProjectServer server, Guid id, string computerName, int dataExchangePeriod)
		{
			// Root is created before the try block because the RegisterChild calls after it go
			// through m_root.
			m_root = new Root(this);

			try
			{
                // The server must be stored first, since the ProjectStructure property uses it
                // both for its cache key and for the service lookup.
                m_server = server;
				ProjectItemInfo[] projectItemInfos = ProjectStructure.ListProjectItems();

				// FindIndex returns -1 when no item info carries this id.
				int findedItemInfoIndex = Array.FindIndex(projectItemInfos, info => info.Id == id);
				if (findedItemInfoIndex == -1)
					throw new ObjectModelServerException(Resources.ErrorWhenLoadRemoteDataProjectItemNotFound);
				// Library items cannot be mirrored remotely and are rejected here.
				if (projectItemInfos[findedItemInfoIndex].ProjectItemType == ProjectItemType.Library)
					throw new ObjectModelServerException(Resources.ErrorWhenLoadRemoteDataProjectItemNotSupported);

				m_id = id;
				Name = projectItemInfos[findedItemInfoIndex].Name;
				m_fileName = projectItemInfos[findedItemInfoIndex].FileName;

				// One Services instance answers the file-loading, file and control service
				// requests for this item.
				m_services = new Services(this);
                // The version field is readonly and assigned only here, so ProjectItemVersion
                // always returns an empty string for remote items.
                m_projectItemVersion = String.Empty;

				// Both calls need m_server and m_id set above: the factories receive them, and
				// tree loading queries the server by item id.
				CreateCustomServices();
				CreatePrimaryTree();
			}
			catch (Exception exception)
			{
				throw new ObjectModelServerException(String.Format(CultureInfo.CurrentUICulture, Resources.ErrorWhenConnectToComputer, computerName), exception);
			}

            // A desktop SoundPlayer is used when the host has UI enabled; otherwise a
            // WebSoundPlayer is used. This line sits outside the try block, so its failures are
            // not wrapped.
            m_soundTaskManager = new SoundTaskManager((HostConfiguration.Instance.IsUIEnabled) ? (ISoundPlayer) new SoundPlayer() : new WebSoundPlayer(), Id);

            // The timer only gets its period and handler here; it is started later by
            // OnProjectItemStateChanged when the state becomes Starting.
            m_attributeExchangeTimer.Period = dataExchangePeriod * 1000;
            m_attributeExchangeTimer.Tick += OnUpdateAttributesTimer;

            // Each child is attached to Root, so Root's register and unregister calls reach the
            // tree, every bind manager and every custom service.
            RegisterChild(m_primaryTree);
            RegisterChild(m_attributeBindManager);
            RegisterChild(m_conditionBindManager);
            RegisterChild(m_conditionPropertyBindManager);
            RegisterChild(m_combinedConditionBindManagerBase);
            RegisterChild(m_combinedConditionBindManager);
            RegisterChild(m_notificationBindManager);
            RegisterChild(m_notificationPropertyBindManager);

            foreach (var service in m_customServices)
                RegisterChild(service);
		}

    	public event PropertyChangedEventHandler NameChanged;
	    public event PropertyChangedEventHandler FileNameChanged;
	    public event PropertyChangedEventHandler DesignModeChanging;
	    public event PropertyChangedEventHandler DesignModeChanged;
	    [Browsable(false)]
		public event PropertyChangedEventHandler ProjectItemVersionChanged;
        /// <summary>
        /// Raised from OnProjectItemStateChanged after the new state has been stored.
        /// </summary>
        public event EventHandler<ProjectItemStateChangedEventArgs> ProjectItemStateChanged;
        /// <summary>
        /// Raised from OnProjectItemStateChanging with the incoming state.
        /// </summary>
        public event EventHandler<ProjectItemStateChangedEventArgs> ProjectItemStateChanging;
        /// <summary>
        /// Raised by the exchange timer handler when a SocketException shows that the server cannot
        /// be reached.
        /// </summary>
        public event EventHandler<EventArgs> LossServerChanged;
        /// <summary>
        /// Raised from OnUnregister, not from Dispose.
        /// </summary>
        public event EventHandler Disposing;

        /// <summary>
        /// GetService also hands out this manager for ISoundTaskManagerExtensionService.
        /// </summary>
        private readonly SoundTaskManager m_soundTaskManager;
                       
        #region Cross-dependent fields
        /// <summary>
        /// Null until the first condition exchange asks the server. Only IsAnyConditions assigns
        /// it, so the first answer is kept for the life of the object.
        /// </summary>
        private Nullable<bool> m_isAnyConditions;
        /// <summary>
        /// Sent with every condition query and replaced by the time parsed from each non-null
        /// answer; it starts as default(DateTime).
        /// </summary>
        private DateTime m_lastGetConditionsTime;
	    #endregion

        public Guid Id
		{
			get { return m_id; }
		}

		/// <summary>
		/// Set from the server's item info at construction; the setter raises no NameChanged event.
		/// </summary>
		public string Name { get; set; }

		public string FileName
		{
			get { return m_fileName; }
		}

		public ProjectServer Server
		{
			get { return m_server; }
			// Setting a new server tells custom services that implement IReservationNotification.
			// The cached exchange services are not cleared here; InitializeExchangeServices does
			// that.
			set
			{
                m_server = value;
                NotifyServerChanged(m_server);
			}
		}

		public string ProjectItemVersion
		{
			get { return m_projectItemVersion; }
		}

		public ProjectStructure ProjectStructure
		{
			get 
			{
				Cache cache = Cache.Instance;
                // The structure proxy is shared through the process-wide cache for one minute
                // under a key per server object, so remote items on the same server share it.
                string cacheKey = "RemoteProjectStructure" + RuntimeHelpers.GetHashCode(m_server).ToString(CultureInfo.InvariantCulture);
                // On a cache miss the server's service is added for one minute. If the server
                // returns something that is not a ProjectStructure, the cast yields null and the
                // check below throws.
                var result = cache.Get(cacheKey) as ProjectStructure
                    ?? cache.AddItem(cacheKey, m_server.GetService(typeof(ProjectStructure)), TimeSpan.FromMinutes(1)) as ProjectStructure;
				if (result == null)
					throw new ObjectModelServerException(Resources.ErrorWhenLoadRemoteDataServiceNotSupported);

				return result;
			}
		}

		public MiscTasks MiscTasks
		{
			get 
			{
				// The service is fetched from the server on every access without caching. A null
				// result throws, while a wrong type fails the cast.
				var result = (MiscTasks) m_server.GetService(typeof (MiscTasks));
				if (result == null)
					throw new ObjectModelServerException(Resources.ErrorWhenLoadRemoteDataServiceNotSupported);

				return result;
			}
		}
        
		public bool IsLocal
		{
			get { return false; }
		}

		public ProjectItemType ProjectItemType
		{
			get { return ProjectItemType.Normal; }
		}

		public ProjectItemState ProjectItemState
		{
			get { return m_projectItemState; }
		}

		public bool IsDesignMode
		{
			get { return m_designMode; }
		}

	    /// <summary>
	    /// Exposes the custom services created by the factories, in factory order.
	    /// </summary>
	    [Browsable(false)]
		public IEnumerable<IProjectItemBoundObject> ListServices
		{
			get { return m_customServices.Cast<IProjectItemBoundObject>(); }
		}

		/// <summary>
		/// The remote item only ever exposes its primary tree.
		/// </summary>
		[Browsable(false)]
		public virtual IEnumerable<ObjectTree> ListObjectTrees
		{
			get 
			{
				yield return m_primaryTree;
			}
		}

		/// <summary>
		/// Matches the tree instance id, which comes from the tree info's Id.
		/// </summary>
		public virtual ObjectTree GetTreeById(Guid id)
		{
			if (id == m_primaryTree.Id)
				return m_primaryTree;

			return null;
		}

		/// <summary>
		/// Matches the tree type id, which is the TreeId of the primary tree info.
		/// </summary>
		public virtual ObjectTree GetTreeByTreeId(Guid id)
		{
			if (id == m_primaryTree.TypeId)
				return m_primaryTree;

			return null;
		}

		/// <summary>
		/// The list is static and shared by every instance. Only factories added before a
		/// RemoteProjectItem is constructed take part, because CreateCustomServices runs in the
		/// constructor.
		/// </summary>
		public static void AddCustomServiceFactory(IRemoteServiceFactory factory)
		{
			s_customServiceFactories.Add(factory);
		}

		/// <summary>
		/// item must be a RemoteTaggedObjectTreeNode, or the cast throws InvalidCastException. When
		/// enabled, that node's get query asks for all of its values instead of only the referenced
		/// ones.
		/// </summary>
		public static void EnableFullDataExchangeForObject(object item, bool isEnable)
		{
            Constraints.CheckNotNull(item, "item");
		    var node = (RemoteTaggedObjectTreeNode) item;
			node.EnableFullDataExchange(isEnable);
		}

		protected void RegisterChild(ProjectItemBoundObject child)
		{
			m_root.Register(child);
		}

		protected void UnregisterChild(ProjectItemBoundObject child)
		{
			m_root.Unregister(child);
		}

		/// <summary>
		/// Each null check guards one owned member. Disposing does not raise the Disposing event,
		/// which only OnUnregister raises.
		/// </summary>
		public void Dispose()
		{
			if (m_attributeExchangeTimer != null)
				m_attributeExchangeTimer.Dispose();

			if (m_root != null)
				m_root.Dispose();

			if (m_primaryTree != null)
				m_primaryTree.Dispose();

		    if (m_attributeBindManager != null)
		        m_attributeBindManager.Dispose();
            if (m_conditionBindManager != null)
                m_conditionBindManager.Dispose();
            if (m_conditionPropertyBindManager != null)
                m_conditionPropertyBindManager.Dispose();
            if (m_combinedConditionBindManager != null)
                m_combinedConditionBindManager.Dispose();
            if (m_combinedConditionBindManagerBase != null)
                m_combinedConditionBindManagerBase.Dispose();
            if (m_notificationBindManager != null)
                m_notificationBindManager.Dispose();
            if (m_notificationPropertyBindManager != null)
                m_notificationPropertyBindManager.Dispose();

	        m_soundTaskManager.Dispose();
		}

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

        /// <summary>
        /// Every AddEmailMessage overload and ClearEmailMessages accepts the call and drops the
        /// message.
        /// </summary>
        public void AddEmailMessage(string from, string to, string subject, string body, string replyTo, int priority, bool isBodyHtml)
        {
            // RemoteProjectItem can not send e-mail
        }

        public void AddEmailMessage(string from, string to, string subject, string body, string replyTo, int priority, bool isBodyHtml, IEnumerable<string> files)
        {
            // RemoteProjectItem can not send e-mail
        }

        public void AddEmailMessage(string from, string to, IEnumerable<string> cc, string subject, string body, string replyTo, int priority, bool isBodyHtml, IEnumerable<string> files)
        {
            // RemoteProjectItem can not send e-mail
        }

        public void AddEmailMessage(string from, string to, IEnumerable<string> cc, string subject, string body, string replyTo, int priority, bool isBodyHtml, IEnumerable<string> files, int tryCount, TimeSpan delay)
        {
            // RemoteProjectItem can not send e-mail
        }

        public void ClearEmailMessages()
        {
            // RemoteProjectItem can not send e-mail
        }

        /// <summary>
        /// Types are tested in a fixed order, and the first match returns. File-loading, file and
        /// control requests all share the Services object. Custom services are tested with
        /// IsInstanceOfType in factory order, so the first compatible one wins. Any type that
        /// nothing matches is passed on to the project.
        /// </summary>
        public virtual object GetService(Type serviceType)
		{
            if (serviceType == typeof(IReadOnlyState))
                return this;
            else
                if (serviceType == typeof(IFileLoadService) || serviceType == typeof(IFileService))
                    return m_services;
                else
                    if (serviceType == typeof(IProjectItemControlService))
                        return m_services;
                    else
                        if (serviceType == typeof(IAttributeBindService))
                            return m_attributeBindManager;
                        else
                            if (serviceType == typeof(IAlarmConditionBindService))
                                return m_conditionBindManager;
                            else
                                if (serviceType == typeof(IAlarmConditionPropertyBindService))
                                    return m_conditionPropertyBindManager;
                                else
                                    if (serviceType == typeof(ICombinedConditionBindServiceBase))
                                        return m_combinedConditionBindManagerBase;
                                    else
                                        if (serviceType == typeof(ICombinedConditionBindService))
                                            return m_combinedConditionBindManager;
                                        else
                                            if (serviceType == typeof(INotificationBindService))
                                                return m_notificationBindManager;
                                            else
                                                if (serviceType == typeof(INotificationPropertyBindService))
                                                    return m_notificationPropertyBindManager;
                                                else
                                                    if (serviceType == typeof(ISoundTaskManagerExtensionService))
                                                        return m_soundTaskManager;
                                                    else
                                                        foreach (ProjectItemBoundObject service in m_customServices)
                                                            if (serviceType.IsInstanceOfType(service))
                                                                return service;

            return Project.Instance.GetService(serviceType);
		}

		public event PropertyChangedEventHandler IsReadOnlyChanged;

		/// <summary>
		/// Together with GetPropertyReadOnlyState returning true for every name, this makes the
		/// whole mirrored item non-editable.
		/// </summary>
		public bool IsReadOnly
		{
		    get { return true; }
		}

		public bool GetPropertyReadOnlyState(string propertyName)
		{
			return true;
		}

		/// <summary>
		/// When walking down, the visitor sees the tree, the Services object and each custom
		/// service. When walking up, it sees the Project singleton as parent.
		/// </summary>
		public void AcceptVisitor(Visitor visitor)
		{
			var children = new ArrayList();

			if (visitor.IsGoChild())
			{
				children.Add(m_primaryTree);
				children.Add(m_services);
				foreach (ProjectItemBoundObject customService in m_customServices)
					children.Add(customService);
			}
			else
				children.Add(Project.Instance);

			visitor.Visit(this, children.ToArray());
		}

		public string FullName
		{
			// For example, a project named Plant and an item named Line1 give Plant.Line1.
			get { return Project.Instance.Name + "." + Name; }
		}

        /// <summary>
        /// Called by Services.Register after Root has bound its children to this item.
        /// </summary>
        protected virtual void OnRegister()
        {
            
        }

        /// <summary>
        /// Called by Services.Unregister before Root unregisters the children. Handlers of
        /// Disposing therefore still see registered children, and the timer is disposed rather than
        /// just stopped.
        /// </summary>
        protected virtual void OnUnregister()
        {
            EventHandler disposing = Disposing;
            if (disposing != null) disposing(this, EventArgs.Empty);
            m_attributeExchangeTimer.Dispose();
        }

        protected virtual void OnProjectItemStateChanging(ProjectItemState state)
        {
            // The timer is stopped before the children hear of the change, so exchange ticks halt
            // before nodes move into design time.
            if (state == ProjectItemState.DesignTime)
                m_attributeExchangeTimer.Stop();

            // Root passes the state on to its children; tree nodes build their condition tables
            // when they see Creating.
            m_root.DesignModeChanging(state);

            // The Changing event is raised from the Changing hook, before the new state has been
            // stored.
            var stateChanging = ProjectItemStateChanging;
            if (stateChanging != null) stateChanging(this, new ProjectItemStateChangedEventArgs(state));
        }

        protected virtual void OnProjectItemStateChanged()
        {
            // Children are told first, then listeners, and only then is the timer started. The
            // first tick therefore runs against nodes that already know the new state.
            m_root.DesignModeChanged();

            var stateChanged = ProjectItemStateChanged;
            if (stateChanged != null) stateChanged(this, new ProjectItemStateChangedEventArgs(m_projectItemState));

            if (m_projectItemState == ProjectItemState.Starting)
                m_attributeExchangeTimer.Start();
        }

	    protected virtual void OnDesignModeChanging(bool isDesignMode)
	    {
	        // Notifications are read from the server before listeners run. m_designMode is cleared
	        // only after the handlers return, so they still see IsDesignMode as true. Entering
	        // design mode changes nothing here; OnDesignModeChanged(true) sets the flag.
	        if (!isDesignMode)
	            QueryNotification();

	        var designModeChanging = DesignModeChanging;
            if (designModeChanging != null) designModeChanging(this, new PropertyChangedEventArgs("IsDesignMode"));

	        if (!isDesignMode)
	            m_designMode = false;
	    }

        protected virtual void OnDesignModeChanged(bool isDesignMode)
	    {
	        // This overwrites the state just stored by SetProjectItemState. Clearing ends as
	        // DesignTime, and Starting ends as Runtime.
	        if (isDesignMode)
	        {
	            m_designMode = true;
	            m_projectItemState = ProjectItemState.DesignTime;
	        }
	        else
                m_projectItemState = ProjectItemState.Runtime;

			var designModeChanged = DesignModeChanged;
            if (designModeChanged != null) designModeChanged(this, new PropertyChangedEventArgs("IsDesignMode"));
	    }

		/// <summary>
		/// Runs on each timer period. With remote control enabled, local changes are pushed before
		/// fresh values are pulled, and custom remote services exchange last.
		/// </summary>
		private void OnUpdateAttributesTimer(object sender, EventArgs e)
		{
			try
			{
                var project = Project.Instance;

                // No project instance means there is nothing to exchange with yet, so the tick is
                // skipped.
                if (project == null)
                    return;

				var services = GetExchangeServices();

				// The indexes follow the order of the type array passed to GetServices.
				var attributeExchange = (AttributeValueExchange) services[0];
				var alarmExchange = (AlarmConditionExchange) services[1];

				if (project.IsRemoteControlEnabled)
				{
					SetAttributeValues(attributeExchange);
					SetConditions(alarmExchange);
				}

				QueryAttributeValues(attributeExchange);
				QueryConditions(alarmExchange);

				foreach (IRemoteService customService in m_customServices.OfType<IRemoteService>())
					customService.DoExchange();
			}
            catch (RemotingException)
            {
                // Loss Server
                m_exchangeServices = null; 
            }
            catch (SocketException)
            {
                // Loss Server
                m_exchangeServices = null;

                var lossServerChanged = LossServerChanged;
                if (lossServerChanged != null)
                    lossServerChanged(this, EventArgs.Empty);
            }
			catch (Exception exception)
			{
				RemoteErrorPublisher.Publish(this, exception);
			}
		}

		/// <summary>
		/// Lazily resolves both exchange services in one server call and caches the array until a
		/// remoting failure or InitializeExchangeServices clears it.
		/// </summary>
		private object[] GetExchangeServices()
		{
			if (m_exchangeServices == null)
			{
				object[] services = m_server.GetServices(new[] {typeof (AttributeValueExchange), typeof (AlarmConditionExchange)});
				if (services == null)
					throw new ObjectModelServerException(Resources.ErrorWhenLoadRemoteDataServiceNotSupported);

				m_exchangeServices = services;
			}
			return m_exchangeServices;
		}

	    /// <summary>
	    /// Forces the next tick to resolve the exchange services again, for example after Server
	    /// has been replaced.
	    /// </summary>
	    public void InitializeExchangeServices()
	    {
            m_exchangeServices = null;
	    }

	    /// <summary>
	    /// The server is asked once whether the item has any conditions. A false answer makes both
	    /// condition exchanges return early for the rest of the object's life.
	    /// </summary>
	    private bool IsAnyConditions(AlarmConditionExchange alarmExchange)
		{
			if (m_isAnyConditions == null)
				m_isAnyConditions = alarmExchange.IsAnyConditions(m_id, m_primaryTree.TypeId);

			return m_isAnyConditions.Value;
		}

		private void QueryConditions(AlarmConditionExchange alarmExchange)
		{
			if (!IsAnyConditions(alarmExchange))
				return;

			byte[] queryInBuffer;
			using (var queryStream = new MemoryStream())
			{
				// Strings written through this writer are encoded as UTF-16 with a length prefix.
				var queryWriter = new BinaryWriter(queryStream, Encoding.Unicode);
				// The request is a leading Int32 followed by the time of the last answer.
				queryWriter.Write(3);
				StreamUtilities.Write(queryWriter, m_lastGetConditionsTime);
				queryWriter.Flush();
				queryStream.Flush();

				queryInBuffer = queryStream.ToArray();
			}
			
			byte[] queryOutBuffer = alarmExchange.GetConditions(m_id, m_primaryTree.TypeId, ref queryInBuffer);
            // A null answer leaves all conditions and m_lastGetConditionsTime unchanged.
            if (queryOutBuffer == null)
				return;

			using (var answerStream = new MemoryStream(queryOutBuffer))
			{
				var answerReader = new BinaryReader(answerStream, Encoding.Unicode);
				// The parser updates the tree's condition tables and returns the time to send with
				// the next query.
				m_lastGetConditionsTime = RemoteAlarmConditionTable.ParseGetAnswer(m_primaryTree, answerReader);
			}
		}

		private void SetConditions(AlarmConditionExchange alarmExchange)
		{
			if (!IsAnyConditions(alarmExchange))
				return;

			byte[] queryInBuffer;
			using (var queryStream = new MemoryStream())
			{
				var queryWriter = new BinaryWriter(queryStream, Encoding.Unicode);

				// When no node has a condition change, the method returns without calling the
				// server; the using block still disposes the stream.
				if (!RemoteAlarmConditionTable.FormatSetQuery(m_primaryTree, queryWriter))
					return;

				queryWriter.Flush();
				queryStream.Flush();

				queryInBuffer = queryStream.ToArray();
			}

			alarmExchange.SetConditions(m_id, m_primaryTree.TypeId, ref queryInBuffer);
		}

	    private void QueryNotification()
        {
            // The result is keyed by tree node id. Folders are skipped. A node missing from the
            // map, or a null map, gets SetNotifications(null), which gives it an empty collection.
            Dictionary<Guid, NotificationSoundInfo[]> notificationSoundInfosByTreeNodeId = ProjectStructure.GetNotifications(m_id, m_primaryTree.TypeId);
            foreach (DictionaryEntry entry in m_primaryTree.NodeMap)
            {
                var objectTreeNode = entry.Value as RemoteTaggedObjectTreeNode;
                if (objectTreeNode != null && !objectTreeNode.IsFolder)
                {
                    var storedObject = objectTreeNode.StoredObject as RemoteTaggedObject;
                    if (storedObject != null)
                    {
                        NotificationSoundInfo[] notificationSoundInfos = null;
                        if (notificationSoundInfosByTreeNodeId != null)
                            notificationSoundInfosByTreeNodeId.TryGetValue((Guid)entry.Key, out notificationSoundInfos);

                        storedObject.SetNotifications(notificationSoundInfos);
                    }
                }
            }
        }

        private void CreateCustomServices()
		{
            // One service is created per registered factory, in registration order, and each
            // factory gets the server and this item's id.
            foreach (IRemoteServiceFactory factory in s_customServiceFactories)
                m_customServices.Add(factory.Create(m_server, m_id));
		}

		private void CreatePrimaryTree()
		{
			ObjectTreeInfo[] projectItemTreeInfoArray = ProjectStructure.ListProjectItemTrees(m_id);
			// The primary tree is the one whose TreeId equals TaggedObjectPrimaryTree.TreeId. Its
			// TreeId becomes the tree's TypeId, and its Id becomes the tree's Id.
			int primaryTreeInfoIndex = Array.FindIndex(projectItemTreeInfoArray, info => info.TreeId == TaggedObjectPrimaryTree.TreeId);
			if (primaryTreeInfoIndex == -1)
				throw new ObjectModelServerException(Resources.ErrorWhenLoadRemoteDataPrimaryTreeNotFound);

		    // The flat node list is fetched for that tree and turned into a tree by the
		    // RemoteTaggedObjectTree constructor.
		    ObjectTreeNodeInfo[] objectTreeNodes = ProjectStructure.ListProjectItemTreeNodes(m_id, projectItemTreeInfoArray[primaryTreeInfoIndex].TreeId);
            m_primaryTree = new RemoteTaggedObjectTree(projectItemTreeInfoArray[primaryTreeInfoIndex].Id, projectItemTreeInfoArray[primaryTreeInfoIndex].TreeId, objectTreeNodes);
		}

		private void SetAttributeValues(AttributeValueExchange attributeExchange)
		{
			byte[] queryInBuffer;
			using (var queryStream = new MemoryStream())
			{
				var queryWriter = new BinaryWriter(queryStream, Encoding.Unicode);

				// Formatting clears each value's changed flag as it is written. A false result
				// means nothing changed, and the server is not called.
				if (!RemoteAttributeValueTable.FormatSetQuery(m_primaryTree, queryWriter))
					return;

				queryWriter.Flush();
				queryStream.Flush();

				queryInBuffer = queryStream.ToArray();
			}

			attributeExchange.SetValues(m_id, m_primaryTree.TypeId, ref queryInBuffer);
		}

		private void QueryAttributeValues(AttributeValueExchange attributeExchange)
		{
			byte[] queryInBuffer;
			using (var queryStream = new MemoryStream())
			{
				var queryWriter = new BinaryWriter(queryStream, Encoding.Unicode);
				// A false result means no node referenced any value or asked for full exchange, so
				// the server call is skipped.
				if (!RemoteAttributeValueTable.FormatGetQuery(m_primaryTree, queryWriter))
					return;

				queryWriter.Flush();
				queryStream.Flush();

				queryInBuffer = queryStream.ToArray();
			}

			byte[] queryOutBuffer = attributeExchange.GetValues(m_id, m_primaryTree.TypeId, ref queryInBuffer);
			using (var answerStream = new MemoryStream(queryOutBuffer))
			{
				var answerReader = new BinaryReader(answerStream, Encoding.Unicode);
				// The answer is written back into the matching nodes' attribute value tables.
				RemoteAttributeValueTable.ParseGetAnswer(m_primaryTree, answerReader);
			}
		}

	    private void NotifyServerChanged(ProjectServer server)
	    {
	        foreach (IReservationNotification service in m_customServices.OfType<IReservationNotification>())
                service.ServerChanged(server);
	    }

        #region Nested Types
        /// <summary>
        /// Hidden bound object that acts as the parent of every child registered by the item. It
        /// binds all of them to the owning item and unbinds them from it in one call.
        /// </summary>
        private sealed class Root : ProjectItemBoundObject
		{
			private readonly IProjectItem m_owner;

			public Root(IProjectItem item)
			{
				m_owner = item;
			}

			/// <summary>
			/// Children are bound to the owner before OnRegistered runs, so their registration
			/// hooks can reach the project item.
			/// </summary>
			public void RegisterChildItems()
			{
				ChangeProjectItem(m_owner);

				OnRegistered();
			}

			/// <summary>
			/// Children are always notified. They are detached from the project item only when the
			/// item is being removed.
			/// </summary>
			public void UnregisterChildItems(bool isRemove)
			{
                OnUnregistered(isRemove);

				if (isRemove)
					ChangeProjectItem(null);
			}

			public void Register(ProjectItemBoundObject child)
			{
				RegisterChild(child);
			}

			public void Unregister(ProjectItemBoundObject child)
			{
				// A single child is unregistered without the remove flag.
				UnregisterChild(child, false);
			}

			public override void AcceptVisitor(Visitor visitor)
			{
				// Root exposes no children to visitors, and its parent is the owning item.
				visitor.Visit(this, visitor.IsGoChild() ? null : new object[] {m_owner});
			}
		}

		/// <summary>
		/// File names are combined by FileLoadServiceHelper.CreateAbsoluteName with the directory
		/// part of the item's FileName and then read or written through the server's MiscTasks.
		/// GetAbsolutePath is the one method that does not use the item's directory.
		/// </summary>
		private class Services : MarshalByRefObject, IFileLoadService, IFileService, IProjectItemControlService, IVisitable
		{
			private readonly RemoteProjectItem m_owner;

			public Services(RemoteProjectItem owner)
			{
				m_owner = owner;
			}

			public byte[] LoadFile(string fileName)
			{
				return m_owner.MiscTasks.LoadFile(FileLoadServiceHelper.CreateAbsoluteName(Path.GetDirectoryName(m_owner.FileName), fileName));
			}

			public bool IsFileExist(string fileName)
			{
				return m_owner.MiscTasks.IsFileExist(FileLoadServiceHelper.CreateAbsoluteName(Path.GetDirectoryName(m_owner.FileName), fileName));
			}

			public void SaveFile(string fileName, byte[] content)
			{
				m_owner.MiscTasks.SaveFile(FileLoadServiceHelper.CreateAbsoluteName(Path.GetDirectoryName(m_owner.FileName), fileName), content);
			}

		    public string GetAbsolutePath(string fileName)
		    {
		        return FileLoadServiceHelper.GetAbsolutePath(fileName);
		    }

		    public void CompleteLoading()
		    {
			}

			/// <summary>
			/// Root registers the children before the owner's OnRegister hook runs.
			/// </summary>
			public void Register()
			{
				m_owner.m_root.RegisterChildItems();

				m_owner.OnRegister();
			}

		    public void Initialize()
		    {
		    }

		    /// <summary>
		    /// The owner's hook runs before the children are unregistered, which is the reverse of
		    /// Register.
		    /// </summary>
		    public void Unregister(bool isRemove)
			{
				m_owner.OnUnregister();

				m_owner.m_root.UnregisterChildItems(isRemove);
			}


			/// <summary>
			/// A remote item reports no start or stop steps.
			/// </summary>
			public int GetStartStopSteps(bool isDesign)
			{
				return 0;
			}

			/// <summary>
			/// For Creating, OnDesignModeChanging(false) reads notifications and clears design
			/// mode. The Changing hook then lets nodes build condition tables, the state is stored
			/// as Creating, and the Changed hook raises its event. For Starting, the Changed hook
			/// starts the timer, and OnDesignModeChanged(false) then replaces the state with
			/// Runtime. For DesignTime, only the DesignModeChanging event is raised first, and the
			/// Changing hook stops the timer. For Clearing, OnDesignModeChanged(true) finally sets
			/// design mode and the DesignTime state.
			/// </summary>
			public void SetProjectItemState(ProjectItemState newState)
			{
				if (newState == ProjectItemState.Creating)
				    m_owner.OnDesignModeChanging(false);
				else
				    if (newState == ProjectItemState.DesignTime)
				        m_owner.OnDesignModeChanging(true);

				m_owner.OnProjectItemStateChanging(newState);
				m_owner.m_projectItemState = newState;
				m_owner.OnProjectItemStateChanged();

			    if (newState == ProjectItemState.Starting)
			        m_owner.OnDesignModeChanged(false);
			    else
			        if (newState == ProjectItemState.Clearing)
			            m_owner.OnDesignModeChanged(true);
			}

			public void ResetDirty()
			{
				// Root's dirty flag is cleared.
				m_owner.m_root.IsDirty = false;
			}

		    public void AcceptVisitor(Visitor visitor)
		    {
		        visitor.Visit(this, visitor.IsGoChild() ? null : new object[] {m_owner});
		    }
        }

        #region internal class RemoteTaggedObjectTree and its parts and dependences

        /// <summary>
        /// Builds the tree from a flat node list. The first entry is the root. Every later entry is
        /// placed by its dot-separated FullName, whose segments are resolved starting from the
        /// root's children, so each parent must appear in the list before its children.
        /// </summary>
        private class RemoteTaggedObjectTree : TaggedObjectTree
        {
            private readonly Guid m_typeId;

            public RemoteTaggedObjectTree(Guid id, Guid typeId, ObjectTreeNodeInfo[] nodes) : base(id)
            {
                m_typeId = typeId;

                // An empty list has no root and is rejected.
                if (nodes.Length == 0)
                    throw new ObjectModelServerException(Resources.ErrorWhenLoadRemoteTreeNodesNoNodes);

                ObjectTreeNode node = new RemoteTaggedObjectTreeNode(nodes[0]);
                NodeMap[node.Id] = node;
                SetRootNode(node);

                for (int index = 1; index < nodes.Length; index++)
                {
                    // For example, A.B.C walks root, then A, then B, and adds the new node under
                    // B; a one-segment name is added directly under the root. The last segment is
                    // not used, because the node takes its name from its info.
                    string[] fullNameStrings = nodes[index].FullName.Split('.');
                    if (fullNameStrings.Length != 0)
                    {
                        ObjectTreeNode parentNode = RootNode;

                        for (int levelIndex = 0; levelIndex < fullNameStrings.Length-1; levelIndex++)
                        {
                            ObjectTreeNode parent = parentNode.Nodes[fullNameStrings[levelIndex]];
                            // A missing parent means the list did not put parents first, and the
                            // build fails.
                            if (parent == null)
                                throw new ObjectModelServerException(Resources.ErrorWhenLoadRemoteTreeNodesInvalidOrder);
                            else
                                parentNode = parent;
                        }

                        ObjectTreeNode currentNode = new RemoteTaggedObjectTreeNode(nodes[index]);
                        parentNode.NodeList.Add(currentNode);	// bypass Tree verification
                        // After the direct list insert, the node is given the tree, registered as
                        // the parent's child, and added to NodeMap. The exchange loops and
                        // ParseGetAnswer find nodes by id through NodeMap.
                        currentNode.ChangeTree(this);
                        parentNode.RegisterChild(currentNode);
                        NodeMap[currentNode.Id] = currentNode;
                    }
                }
            }

            public override Guid TypeId
            {
                get { return m_typeId; }
            }

            /// <summary>
            /// Both creation overrides throw, so the remote tree cannot be extended locally.
            /// </summary>
            public override ObjectTreeNode CreateNode(string name, ProjectItemBoundObject storedItem)
            {
                throw new NotSupportedException(Resources.NotSupportedInRemoteMode);
            }

            protected override ObjectTreeNode CreateRootNode()
            {
                throw new NotSupportedException(Resources.NotSupportedInRemoteMode);
            }
        }

        /// <summary>
        /// Node of the remote tree. Non-folder nodes own a RemoteTaggedObject and an attribute
        /// value table. The condition table and manager appear only when the item passes through
        /// Creating, and every condition member below depends on them. Folders have neither table.
        /// </summary>
        public class RemoteTaggedObjectTreeNode : ObjectTreeNode, ITaggedObjectDataAccess, ITaggedObjectConditionsAccess,
            IDirectConditionsAccessTreeNode, ITaggedObjectTreeNode
        {
            private readonly Guid m_id;
            private readonly string m_name;
            private readonly RemoteTaggedObject m_storedObject;
            
            private readonly RemoteAttributeValueTable m_attributeValueTable;
	        private RemoteAlarmConditionTable m_conditionsTable;
	        private ClientAlarmConditionsManager m_conditionManager;

            public RemoteTaggedObjectTreeNode(ObjectTreeNodeInfo info)
            {
                m_id = info.Id;
                m_name = info.Name;
                // The folder flag is set before the check below, which decides whether this node
                // gets a stored object and a value table.
                ChangeIsFolder(info.IsFolder);

                if (!IsFolder)
                {
                    m_storedObject = new RemoteTaggedObject();
                    RegisterChild(m_storedObject);
                    m_attributeValueTable = new RemoteAttributeValueTable(this);
                }
            }

            /// <summary>
            /// The conditions are read through the project's login service, so the node makes its condition
            /// table and manager when its item leaves design mode inside the remote project.
            /// </summary>
            protected override void OnDesignModeChanging(ProjectItemState state)
            {
                // The null check means the table and manager are made once, even if the item
                // passes through Creating again. The permission callback passes this node along
                // with the tag and condition.
                if (state == ProjectItemState.Creating && !IsFolder && m_conditionsTable == null)
                {
                    m_conditionsTable = new RemoteAlarmConditionTable(this);
                    m_conditionManager = new ClientAlarmConditionsManager(this,
                        (tag, condition) => AlarmConditionPremissionsHelper.ClientCheckConditionPremission(this, tag, condition));
                }
                base.OnDesignModeChanging(state);
            }

            public override Guid Id
            {
                get { return m_id; }
            }

            public override string Name
            {
                get { return m_name; }
                // Remote nodes cannot be renamed.
                set { throw new NotSupportedException(Resources.NotSupportedInRemoteMode); }
            }

		    #region ITaggedObjectTreeNode Members
            public ObjectTreeNode ObjectTreeNode
            {
                get { return this; }
            }

            public ITaggedObject StoredObject
            {
                get { return m_storedObject; }
            }

            public ITaggedObjectDataAccess DataAccess
            {
                get { return this; }
            }

            public ITaggedObjectConditionsAccess ConditionsAccess
            {
                get { return this; }
            }

            public bool ConditionExist(string tag, string condition)
            {
                return m_conditionsTable.IsConditionExist(tag, condition);
            }

            public Tools.Alarms.IAlarmCondition GetCondition(string tag, string condition)
            {
                return m_conditionManager.GetCondition(tag, condition);
            }

            public void SetCondition(string tag, Tools.Alarms.IAlarmCondition alarmCondition)
            {
                m_conditionManager.SetCondition(tag, alarmCondition);
            }

            public void Advise(string tag, string condition, IConditionChangedCallback callback)
            {
                // The table is advised before the manager; Unadvise releases them in the reverse
                // order.
                m_conditionsTable.AdviseCondition(tag, condition, callback);
                m_conditionManager.Advise(tag, condition, callback);
            }

            public void Unadvise(string tag, string condition, IConditionChangedCallback callback)
            {
                m_conditionManager.Unadvise(tag, condition, callback);
                m_conditionsTable.UnadviseCondition(tag, condition, callback);
            }

            public IDirectConditionsAccess DirectConditionsAccess
            {
                // The condition table itself serves direct access.
                get { return m_conditionsTable; }
            }

            // Acknowledgements of a client go to the server through RemoteAlarmConditionServices,
            // so the node itself does not serve them.
            public void AckUnActiveUnAckedAlarm(string tagName, IAlarmLogItem alarmLogItem, string acknowledgerID, string comment)
            {
                throw new NotSupportedException(Resources.NotSupportedInRemoteMode);
            }

            public void AckUnActiveUnAckedAlarms(string tagName, List<IAlarmLogItem> alarmLogItems, string acknowledgerId, string comment)
            {
                throw new NotSupportedException(Resources.NotSupportedInRemoteMode);
            }

            public void GetConditionType(string tagName, string conditionTypeName, out AlarmConditionType conditionType)
            {
                throw new NotSupportedException(Resources.NotSupportedInRemoteMode);
            }

            public List<IAlarmLogItem> GetUnActiveUnAckedAlarms(ITaggedObjectTreeNode node, string tagName, string conditionTypeName)
            {
                throw new NotSupportedException(Resources.NotSupportedInRemoteMode);
            }

            #endregion

            /// <summary>
            /// Returns the same object as StoredObject.
            /// </summary>
            public ITaggedObject PeekObject()
            {
                return m_storedObject;
            }

          #region Exchange support

            /// <summary>
            /// These members serve the static batch methods. The batch methods skip folders, whose
            /// tables are null.
            /// </summary>
            public bool FormatSetQuery(BinaryWriter writer)
            {
                return m_attributeValueTable.InternalFormatSetQuery(writer);
            }

            public bool FormatGetQuery(BinaryWriter writer)
            {
                return m_attributeValueTable.InternalFormatGetQuery(writer);
            }

            public void ParseGetAnswer(int version, BinaryReader reader)
            {
                m_attributeValueTable.InternalParseGetAnswer(version, reader);
            }

            /// <summary>
            /// The flag is read by InternalFormatGetQuery on the next tick.
            /// </summary>
            public void EnableFullDataExchange(bool isEnable)
            {
                m_attributeValueTable.EnableFullDataExchange(isEnable);
            }

            public bool FormatConditionsSetQuery(BinaryWriter writer)
            {
                return m_conditionsTable.InternalFormatSetQuery(writer);
            }

            public bool FormatConditionsGetQuery(BinaryWriter writer)
            {
                return m_conditionsTable.InternalFormatGetQuery(writer);
            }

			public void ParseConditionsGetAnswer(int version, BinaryReader reader)
			{
				m_conditionsTable.InternalParseGetAnswer(version, reader);
			}

         #endregion

            #region ITaggedObjectDataAccess Members

            public bool ValueExist(string tag, string attribute)
            {
                return m_attributeValueTable.IsAttributeValueExist(tag, attribute);
            }

            public void SetValue(string tag, string attribute, AttributeValue value)
            {
                m_attributeValueTable.SetAttributeValue(tag, attribute, value);
            }

            public AttributeValue GetValue(string tag, string attribute)
            {
                return m_attributeValueTable.GetAttributeValue(tag, attribute);
            }

            public void Advise(string tag, string attribute, IAttributeChangedCallback callback)
            {
                m_attributeValueTable.AdviseAttributeValue(tag, attribute, callback);
            }

            public void Unadvise(string tag, string attribute, IAttributeChangedCallback callback)
            {
                m_attributeValueTable.UnadviseAttributeValue(tag, attribute, callback);
            }

            #endregion

            #region ISecurityObject Members

        	public SecurityObjectCollection SecurityObjects
        	{
				get
				{
					// A new collection with a single OpenTreeNode entry is built on every read.
					var securityObject = new SecurityObjectCollectionBuilder {
						{"OpenTreeNode", new SecurityObject()}
					};

					return securityObject.ToSecurityObjectCollection();
				}
				// Security objects of a remote node cannot be replaced.
				set { throw new NotSupportedException(); }
        	}

        	public bool ShowUnallowedMessage { get; set; }

        	public Type[] GetChildTypes()
            {
                throw new NotSupportedException();
            }

            public void ResetChildSecurityObjects()
            {
                throw new NotSupportedException();
            }

            public event EventHandler ProtectionChanged;

            public bool IsProtected
            {
                get { return false; }
            }

            #endregion

        	public override void AcceptVisitor(Visitor visitor)
            {
                var children = new ArrayList();

                // Walking down gives the child nodes and then the stored object; walking up gives
                // the owner.
                if (visitor.IsGoChild())
                {
                    children.AddRange(Nodes);
                    children.Add(StoredObject);
                }
                else
                    children.Add(Owner);

                visitor.Visit(this, children.ToArray());
            }
		}

        #region Remote value table support
        /// <summary>
        /// Per-node attribute table used by the exchange. Its lock guards Index and the
        /// full-exchange flag between the exchange tick and other callers.
        /// </summary>
        private class RemoteAttributeValueTable : AttributeValueTable
		{
			private readonly RemoteTaggedObjectTreeNode m_owner;
            private bool m_isFullExchangeEnabled;

			public RemoteAttributeValueTable(RemoteTaggedObjectTreeNode owner) : base(owner)
			{
				m_owner = owner;
			}

            public void EnableFullDataExchange(bool isEnable)
            {
                lock (this)
                {
                    m_isFullExchangeEnabled = isEnable;
                }
            }

            #region Static Methods to Support Mini Batch

            /// <summary>
            /// Batch layout: Int32 1, then one record per non-folder node that has indexed values,
            /// then Guid.Empty as the end marker. The result is true only when some node wrote at
            /// least one changed value. A node with entries but no changes still writes its id and
            /// terminator.
            /// </summary>
            public static bool FormatSetQuery(ObjectTree tree, BinaryWriter writer)
			{
				var hasChanged = false;

				writer.Write(1);

				foreach (DictionaryEntry entry in tree.NodeMap)
				{
					var node = entry.Value as RemoteTaggedObjectTreeNode;
					if (node != null && !node.IsFolder)
					{
						if (node.FormatSetQuery(writer))
							hasChanged = true;
					}
				}

				StreamUtilities.Write(writer, Guid.Empty);
				return hasChanged;
			}

			/// <summary>
			/// Uses the same framing as FormatSetQuery. Each record holds the node id and the
			/// full-exchange flag; when the flag is false, the referenced tag and attribute pairs
			/// follow, ended by two empty strings.
			/// </summary>
			public static bool FormatGetQuery(ObjectTree tree, BinaryWriter writer)
			{
				var hasExchanged = false;

				writer.Write(1);

				foreach (DictionaryEntry entry in tree.NodeMap)
				{
					var node = entry.Value as RemoteTaggedObjectTreeNode;
					if (node != null && !node.IsFolder)
					{
						if (node.FormatGetQuery(writer))
							hasExchanged = true;
					}
				}

				StreamUtilities.Write(writer, Guid.Empty);
				return hasExchanged;
			}

			public static void ParseGetAnswer(ObjectTree tree, BinaryReader reader)
			{
				// Answers with a format number above 1 are rejected. The message includes the
				// received number and 1.
				int version = reader.ReadInt32();

				if (version > 1)
					throw new ObjectModelServerException(String.Format(CultureInfo.CurrentUICulture, Resources.ErrorInvalidAttributeValueExchangeVersion, version, 1));

				for (;;)
				{
					// Each record begins with an Int32 byte count and that many bytes forming the
					// node Guid. Guid.Empty ends the batch.
					int byteArrayLength = reader.ReadInt32();
					var storedObjectId = new Guid(reader.ReadBytes(byteArrayLength));
					if (storedObjectId == Guid.Empty)
						break;

					// Ids not in the local node map are skipped with their payload, so the reader
					// stays in step for the following records.
					var node = tree.NodeMap[storedObjectId] as RemoteTaggedObjectTreeNode;
					if (node != null)
					{
						// Folder records are not parsed here.
						if (!node.IsFolder)
							node.ParseGetAnswer(version, reader);
					}
					else
					{
						for (;;)
						{
							string tag = reader.ReadString();
							string attribute = reader.ReadString();
							// The node's payload ends when either the tag or the attribute is
							// empty; values read before that are only decoded and dropped.
							if (tag.Length == 0 || attribute.Length == 0)
								break;
							var value = new AttributeValue((AttributeValue.TypeCode)reader.ReadInt32());
							value.ReadData(reader);
						}
					}
				}
			}

		    #endregion

            #region Per Object Exchange

            /// <summary>
            /// A node with no indexed values writes nothing at all, not even its id. Otherwise its
            /// id is followed by every changed value as tag, attribute, Int32 type code and data.
            /// QueryValueChangedAndReset clears each flag so that every change is sent once.
            /// </summary>
            internal bool InternalFormatSetQuery(BinaryWriter writer)
            {
                var hasChanged = false;

                lock (this)
                {
                    if (Index.Count == 0)
                        return false;

                    StreamUtilities.Write(writer, m_owner.Id);

                    foreach (KeyValuePair<StringPair, int> entry in Index)
                    {
                        if (QueryValueChangedAndReset(entry.Value))
                        {
                            hasChanged = true;

                            writer.Write(entry.Key.First);
                            writer.Write(entry.Key.Second);

                            AttributeValue value = GetAttributeValue(entry.Key.First, entry.Key.Second);
                            writer.Write((int)value.ValueType);
                            value.WriteData(writer);
                        }
                    }
                }

				// Two empty strings end this node's record, matching the check used by the
				// parsers.
				writer.Write(String.Empty);
				writer.Write(String.Empty);
                return hasChanged;
            }

            /// <summary>
            /// A node is skipped only when full exchange is off and nothing is indexed. For
            /// example, with full exchange on and an empty Index, it writes its id and true, and
            /// then returns true.
            /// </summary>
            internal bool InternalFormatGetQuery(BinaryWriter writer)
			{
                var hasReferenced = false;

				lock (this)
				{
					if (!m_isFullExchangeEnabled && Index.Count == 0)
						return false;

					StreamUtilities.Write(writer, m_owner.Id);
					writer.Write(m_isFullExchangeEnabled);

					if (m_isFullExchangeEnabled)
						hasReferenced = true;
					else
					{
						foreach (KeyValuePair<StringPair, int> entry in Index)
						{
							if (IsValueReferenced(entry.Value))
							{
								hasReferenced = true;

								writer.Write(entry.Key.First);
								writer.Write(entry.Key.Second);
							}
						}

						writer.Write(String.Empty);
						writer.Write(String.Empty);
					}
				}

				return hasReferenced;
			}

            /// <summary>
            /// version is not used in this method. When SetAttributeValue returns false for a pair,
            /// the pair is added as a new entry instead. This is how values the node had never
            /// indexed arrive with a full exchange.
            /// </summary>
            internal void InternalParseGetAnswer(int version, BinaryReader reader)
			{
				for (;;)
				{
					string tag = reader.ReadString();
					string attribute = reader.ReadString();

					if (tag.Length == 0 || attribute.Length == 0)
						break;
					
					var typeCode = (AttributeValue.TypeCode) reader.ReadInt32();
					var value = new AttributeValue(typeCode);
					value.ReadData(reader);

					if (!SetAttributeValue(false, tag, attribute, value))
						AddAttributeValueEntry(tag, attribute, value);
				}
			}

		    #endregion
        }

        /// <summary>
        /// Object stored in each non-folder remote node. Tag and script descriptors are empty lists
        /// created on first read. Presentations are loaded from the server on first read, and
        /// notifications come from SetNotifications. The synchronized getters lock on the instance,
        /// so lazy creation happens once.
        /// </summary>
        internal sealed class RemoteTaggedObject : ProjectItemBoundObject, ITaggedObject
        {
            /// <summary>
            /// Stays Guid.Empty until OnOwnerChanged copies the owning node's id.
            /// </summary>
            private Guid m_id = Guid.Empty;
            private ScriptDescriptorCollection m_scriptDescriptors; 
            private PresentationCollection m_presentations;
            private NotificationCollection m_notifications;
            private TagDescriptorCollection m_tagDescriptors;

            #region ITaggedObject Members

            public event CollectionChangeEventHandler TagDescriptorsChanged;

            public event CollectionChangeEventHandler PresentationsChanged;

            public event CollectionChangeEventHandler ScriptDescriptorsChanged;

            public event CollectionChangeEventHandler NotificationsChanged;

            public Guid Id
            {
                get { return m_id; }
            }

            public TagDescriptorCollection TagDescriptors
            {
                [MethodImpl(MethodImplOptions.Synchronized)]
                get
                {
                    return m_tagDescriptors ??
                        (m_tagDescriptors = new TagDescriptorCollection(null, new List<TagDescriptor>()));
                }
            }

            public PresentationCollection Presentations
            {
                [MethodImpl(MethodImplOptions.Synchronized)]
                get
                {
                    // The first read assumes the project item is a RemoteProjectItem and the owner
                    // an ObjectTreeNode, because both are cast directly.
                    if (m_presentations == null)
                    {
                        var list = new List<IPresentation>();
                        var project = (RemoteProjectItem) ProjectItem;
                        var owner = (ObjectTreeNode) Owner;

                        PresentationInfo[] presentationInfoArray;
                        try
                        {
                            // The server is queried by item id, tree type id and node id.
                            presentationInfoArray = project.ProjectStructure.ListPresentations(project.Id, owner.Tree.TypeId, owner.Id);
                        }
                        catch (FileNotFoundException exception)
                        {
                            // A missing component file is reported as ObjectModelException with
                            // ComponentNotFound.
                            throw new ObjectModelException(Resources.ComponentNotFound, exception);
                        }
                        foreach (PresentationInfo presentationInfo in presentationInfoArray)
                        {
                            IPresentation presentation = PresentationProxy.CreateProxy(presentationInfo);
                            // Infos for which no proxy could be made are left out; every kept
                            // proxy is registered as a child.
                            if (presentation != null)
                            {
                                list.Add(presentation);
                                RegisterChild((ProjectItemBoundObject) presentation);
                            }
                        }

                        m_presentations = new PresentationCollection(null, list);
                    }
                    return m_presentations;
                }
            }

            public NotificationCollection Notifications
            {
                // Null until SetNotifications has run.
                [MethodImpl(MethodImplOptions.Synchronized)]
                get { return m_notifications; }
            }

            public ScriptDescriptorCollection ScriptDescriptors
            {
                [MethodImpl(MethodImplOptions.Synchronized)]
                get { return m_scriptDescriptors ?? (m_scriptDescriptors = new ScriptDescriptorCollection(null, new List<ScriptDescriptor>())); }
            }

            public string Name
            {
                get { return ((ObjectTreeNode) Owner).Name; }
				// With a RemoteTaggedObjectTreeNode owner, the node's Name setter throws
				// NotSupportedException.
				set { ((ObjectTreeNode) Owner).Name = value; }
            }

            public string FullName
            {
                get { return ((ObjectTreeNode) Owner).FullName; }
            }

            public bool IsVisibleName
            {
                get { return true; }
            }

            #endregion

            protected override void OnOwnerChanged()
            {
                // The id is copied before the base hook runs, so Id is already correct during
                // owner-change handling.
                m_id = ((ObjectTreeNode) Owner).Id;
                base.OnOwnerChanged();
            }

            #region IVisitable Members

            public override void AcceptVisitor(Visitor visitor)
            {
                var children = new ArrayList();

                if (visitor.IsGoChild())
                {
                    children.AddRange(TagDescriptors);
                    children.AddRange(ScriptDescriptors);
                    children.AddRange(Presentations);
                    // Notifications are null until SetNotifications runs, so they are skipped
                    // before that.
                    var notifications = Notifications;
                    if (notifications != null)
                        children.AddRange(notifications);
                }
                else
                    children.Add(Owner);

                visitor.Visit(this, children.ToArray());
            }

            #endregion

            /// <summary>
            /// A new collection replaces the old one on each call. A null array gives an empty
            /// collection, and each created notification is registered as a child.
            /// </summary>
            internal void SetNotifications(NotificationSoundInfo[] notificationSoundInfos)
            {
                var list = new List<INotification>();

                if (notificationSoundInfos != null)
                {
                    foreach (INotification notification in notificationSoundInfos.Select(info => info.CreateNotification()))
                    {
                        list.Add(notification);
                        RegisterChild((ProjectItemBoundObject) notification);
                    }
                }

                m_notifications = new NotificationCollection(null, list);
            }
        }
        #endregion
        #endregion

        #region Support classes for ObjectModelLocator

        /// <summary>
        /// Locator strategy that returns the object it is given unchanged.
        /// </summary>
        private class FindValidContextFromRemoteTaggedObjectToObjectTreeNodeStrategy : IObjectProvider
        {

            #region IObjectProvider Members

            public object GetObject(object locatorOwner)
            {
                return locatorOwner;
            }

            #endregion
        }

        #endregion

        #endregion

        /// <summary>
        /// Tells the Locator to use that strategy when it needs an ObjectTreeNode context from a
        /// RemoteTaggedObject.
        /// </summary>
        internal static void RegisterFindValidContextStrategies()
        {
            Locator.RegisterFindValidContextStrategy(
                typeof(RemoteTaggedObject),
                typeof(ObjectTreeNode),
                new FindValidContextFromRemoteTaggedObjectToObjectTreeNodeStrategy());
        }
        #region private Fields

        /// <summary>
        /// A new item starts in design time with design mode on, until Services.SetProjectItemState
        /// moves it on.
        /// </summary>
        private ProjectItemState m_projectItemState = ProjectItemState.DesignTime;
        private bool m_designMode = true;

        private readonly Root m_root;
        /// <summary>
        /// These managers are created by field initializers, before the constructor body runs, so
        /// the constructor can register them. GetService hands them out by interface.
        /// </summary>
        private readonly AttributeBindManager m_attributeBindManager = new AttributeBindManager();
        private readonly AlarmConditionBindManager m_conditionBindManager = new AlarmConditionBindManager();
        private readonly AlarmConditionPropertyBindManager m_conditionPropertyBindManager = new AlarmConditionPropertyBindManager();
        /// <summary>
        /// The field named ...Base holds a CombinedConditionBindManager and serves
        /// ICombinedConditionBindServiceBase. The next field holds the property manager and serves
        /// ICombinedConditionBindService.
        /// </summary>
        private readonly CombinedConditionBindManager m_combinedConditionBindManagerBase = new CombinedConditionBindManager();
        private readonly CombinedConditionPropertyBindManager m_combinedConditionBindManager = new CombinedConditionPropertyBindManager();
        private readonly NotificationBindManager m_notificationBindManager = new NotificationBindManager();
        private readonly NotificationPropertyBindManager m_notificationPropertyBindManager = new NotificationPropertyBindManager();

        private ProjectServer m_server;
        private readonly Guid m_id;
        private readonly string m_fileName;
        private readonly string m_projectItemVersion;
        private static readonly List<IRemoteServiceFactory> s_customServiceFactories = new List<IRemoteServiceFactory>();
        /// <summary>
        /// Filled once in the constructor, in factory order.
        /// </summary>
        private readonly List<ProjectItemBoundObject> m_customServices = new List<ProjectItemBoundObject>();

        private RemoteTaggedObjectTree m_primaryTree;
        /// <summary>
        /// Started on Starting, stopped on DesignTime, and disposed on unregister or Dispose.
        /// </summary>
        private readonly TimerThread m_attributeExchangeTimer = new TimerThread("AttributeTagsAndAlarmsExchangeTimer");
        private readonly Services m_services;
        /// <summary>
        /// Holds the attribute exchange and alarm exchange services in that order; null means they
        /// are resolved again on the next tick.
        /// </summary>
        private object[] m_exchangeServices;
		#endregion
	}
}

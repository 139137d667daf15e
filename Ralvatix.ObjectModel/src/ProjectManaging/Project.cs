/*
 * Holds the single open project: its settings, its project items and the runtime services that
 * work on them. Create, CreateRemote and Open build the instance under a shared lock and publish
 * it through Instance, and Dispose clears it again. Property setters wrap each change in an undo
 * transaction and set a dirty flag that Save reads. Switching IsDesignMode or IsImitation runs a
 * phased start or stop across every item's control service, negotiates a master or slave role when
 * reservation is enabled, and opens or closes the remoting channels. The nested Services class
 * handles password protection, and RuntimeSecurityService tracks user logins per client and
 * decides role-based permissions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Windows.Forms;
using System.Windows.Threading;
using System.Drawing.Design;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Globalization;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Threading;
using System.Reflection;
using System.Security.Cryptography;
using Ralvatix.Tools;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.CalculateTraffic;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.RemotingCompression;
using Ralvatix.Tools.Reservation;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.ConditionManaging;
using Ralvatix.ObjectModel.ConditionManaging.ActiveAlarmConditions;
using Ralvatix.ObjectModel.ProjectManaging.LicenseManaging;
using Ralvatix.ObjectModel.ReservationManaging;
using Ralvatix.ObjectModel.Server;
using Ralvatix.ObjectModel.Trees;
using System.ServiceModel;
using System.Runtime.Serialization.Formatters;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.ObjectModel.Resources;
using System.Linq;
using Ralvatix.InterfaceProvider;


namespace Ralvatix.ObjectModel.ProjectManaging
{
	/// <summary>
	/// Representation of RALVATIX project. Create project.
	/// Singleton.
	/// </summary>
	public class Project : MarshalByRefObject, IDisposable, IReadOnlyState, IServiceProvider, IUndoPolicyProvider, IVisitable, INamed
	{
		/// <summary>
		/// Upper bound shared by the four port setters; a value below 0 or above 65535 is rejected
		/// with ArgumentException before any transaction starts.
		/// </summary>
		private const int MaxPortNumber = 65535;
		/// <summary>
		/// Number of consecutive non-Master answers from the master check after which a slave
		/// promotes itself; the tick handler compares with ==, so the switch fires once, when the
		/// counter reaches 3.
		/// </summary>
		private const int ChangeStatusDisconnectMax = 3;
		/// <summary>
		/// Upper limit in seconds for PingMasterServerPeriod: 5 * 60 = 300, so the setter accepts 0
		/// through 300.
		/// </summary>
		private const int MaxPingMasterServerPeriod = 5 * 60;
		public const string FileExt     = ".krproj";
		/// <summary>
		/// Lock held for the whole body of Create, CreateRemote, Open and Dispose, so that
		/// publishing and clearing s_Instance never overlap.
		/// </summary>
		private static readonly MultyThreadSynchronizer s_sync = new MultyThreadSynchronizer();

		/// <summary>
		/// Maximum tags count in demo licensed project.
		/// Applicable only for Ralvatix.ObjectModel.ProjectManaging.LicenseManaging.ILicenseService with LicenseType.Demonstration type.
		/// </summary>
		public  const int    MaxTrialTags       = 50;
		public  const string SystemProjectItemsPathMacros = "%SystemProjectItems%";
		public  const string SharedProjectItemsPathMacros = "%SharedProjectItems%";

		/// <summary>
		/// Generated per instance, so each Create or Open yields a new session id, while m_id comes
		/// from the project file on Open and from a new Guid on Create.
		/// </summary>
		private  readonly Guid m_sessionId = Guid.NewGuid();

		/// <summary>
		/// Static and shared by all instances: Open clears it and then stores one MD5 digest per
		/// loaded item, keyed by item name, and CalculateStartServerStatus sends it to the other
		/// server when connecting. GetProjectItemsMd5 hands out this same dictionary.
		/// </summary>
		private static          Dictionary<string, byte[]> m_projectItemsMD5 = new Dictionary<string, byte[]>();
		/// <summary>
		/// Read without the lock through Instance; written only by the factory methods inside
		/// s_sync and set to null at the end of Dispose.
		/// </summary>
		private static volatile Project                 s_Instance;
		private readonly        Guid                    m_id;
		private                 string                  m_name;
		private                 string                  m_fileName;
		private                 bool                    m_isRemoteAccessEnabled;
		/// <summary>
		/// The defaults 4314, 4313, 4315 and 4312 for the client, reserve, reserve service and
		/// monitoring ports are all different, so the clash checks in the port setters pass when
		/// reservation is enabled with default values.
		/// </summary>
		private                 int                     m_port = 4314;
		private                 bool                    m_isImitation;
		private                 bool                    m_isRuntime;

		private readonly UndoPolicy           m_undoPolicy;
		private readonly IList<IProjectItem>  m_projectItemsList;
		private readonly ProjectItemCollection m_projectItemCollection;
		/// <summary>
		/// Tracks its own dirty state apart from m_isDirty; IsDirty and Save look at both flags.
		/// </summary>
		private readonly DirtyStateDictionary<string, object> m_extendedProperties;
		private bool                          m_disposing;
		internal         bool                 m_IsBrowsingProtect;
		/// <summary>
		/// Exposed as Cache; nothing in this class adds to it or clears it.
		/// </summary>
		private readonly Dictionary<string, object>         m_dataCache = new Dictionary<string, object>();
		private readonly Services             m_services;

		/// <summary>
		/// Starts true so that a newly created project counts as modified; Open sets it to false
		/// after copying the stored settings, and Save clears it.
		/// </summary>
		private bool                 m_isDirty     = true;
		/// <summary>
		/// An empty string means the project has no password; Services.IsProtected tests only its
		/// length.
		/// </summary>
		private String               m_passwordHash = "";
		private IRuntimeLicenseService m_runtimeLicenseObject;
		private IRuntimeSecurityObject m_runtimeSecurityObject;
		private IReservationPermissions m_reservationPermitionService;
		private ReservationInputUserValuesService m_reservationInputUserValuesService;
		private ReservationAckService m_reservationAckService;
		private ReservationAlarmLogService m_reservationAlarmLogService;
		private ReservationDataSourcesParametersService m_reservationDataSourcesParametersService;
		private ReservationObjectTagsAttributeValuesService m_reservationTagsAttributeValuesService;
		private ReservationHistoryValuesService m_reservationHistoryValuesService;
		private WorkingStatusService m_workingStatusService;

		private TcpServerChannel       m_channel;
		private ProjectSecuritySettings m_securitySettings;
		private bool                   m_isRemoteControlEnabled;

		private ActiveAlarmsWindowManager m_alarmsWindowManager;

		private bool           m_isWithDebug = false;

		private bool           m_isDesignMode = true;

		/// <summary>
		/// Minutes between backups; InitAutobackup overwrites it and the backup tick compares
		/// elapsed minutes against it.
		/// </summary>
		private int            m_backupSavingPeriod = 30; // in minutes
		/// <summary>
		/// Backup slot number handed to BackUpHelper.SaveBackUp; the tick handler cycles it through
		/// 1, 2, 3 and then back to 1.
		/// </summary>
		private int            m_backupIndex;
		private DateTime       m_lastBackupTime     = DateTime.UtcNow;
		private readonly object  m_syncObject;
		private TimerThread    m_autobackupTimerThread;

		private bool m_isReservationSupport = false;
		/// <summary>
		/// Stays Undefined until CalculateStartServerStatus picks Master or Slave; failed
		/// negotiation, a nonoperable start and a lost master all set it back to Undefined.
		/// </summary>
		private ServerStatusEnum m_serverStatus = ServerStatusEnum.Undefined;
		private string m_serverIPAddress = string.Empty;
		private int m_reservePort = 4313;
		private string m_reserveServerIPAddress = string.Empty;
		private int m_reserveServicePort = 4315;
		private TcpServerChannel m_reserveMasterChannel;
		private TcpClientChannel m_reserveSlaveChannel;
		private TimerThread m_pingMasterServerTimerThread;
		private DateTime m_lastPingMasterServer = DateTime.UtcNow;
		/// <summary>
		/// Seconds between master checks made by a slave; the setter allows 0 to
		/// MaxPingMasterServerPeriod.
		/// </summary>
		private int m_pingMasterServerPeriod = 15; // in seconds
		/// <summary>
		/// Counts consecutive failed master checks; any Master answer resets it to 0.
		/// </summary>
		private int m_failConnectCount = 0;
		private readonly object m_pingMasterServerSyncObject;
		private SlaveModeHelper m_slaveModeHelper;
		private int m_monitoringPort = 4312;
		private TcpServerChannel m_monitoringChannel;
		/// <summary>
		/// Set only by CalculateStartServerStatus when one local address matches one of the two
		/// configured server addresses; OnDesignModeChanged and the master channel setup read it
		/// while reservation is enabled.
		/// </summary>
		private IPAddress m_ownIpAddress;
		/// <summary>
		/// Dispatcher of the thread that constructed the project; SetStatusToShell posts status bar
		/// updates onto it because status changes also happen on timer threads.
		/// </summary>
		private Dispatcher m_dispUI;
		/// <summary>
		/// Raised by ChangeServerStatusInternal and OnByTimerChangeServerStatus; InitSlaveMode
		/// attaches OnChangeServerStatus to it, which stops the ping timer.
		/// </summary>
		public EventHandler ChangeServerStatus;

		#region Events

		/// <summary>
		/// Static, so listeners need no instance; raised by Intialize and CompleteLoading after
		/// every control service has registered and initialized.
		/// </summary>
		[Browsable(false)]
		public static event EventHandler Opened;
		/// <summary>
		/// Raised by Dispose before the project is switched back to design mode, so handlers still
		/// see the items in their running state.
		/// </summary>
		[Browsable(false)]
		public static event EventHandler Closed;

		[Browsable(false)]
		public event PropertyChangedEventHandler      NameChanged;
		[Browsable(false)]
		public event PropertyChangedEventHandler FileNameChanged;
		[Browsable(false)]
		public event CollectionChangeEventHandler     ProjectItemsChanged;
		[Browsable(false)]
		public event PropertyChangedEventHandler IsRemoteAccessEnabledChanged;
		[Browsable(false)]
		public event PropertyChangedEventHandler PortChanged;
		[Browsable(false)]
		public event PropertyChangedEventHandler ServerIPAddressChanged;
		[Browsable(false)]
		public event PropertyChangedEventHandler ReserveServerIPAddressChanged;
		[Browsable(false)]
		public event PropertyChangedEventHandler PingMasterServerPeriodChanged;
		[Browsable(false)]
		public event PropertyChangedEventHandler IsReservationSupportChanged;
		[Browsable(false)]
		public event PropertyChangedEventHandler ReservePortChanged;
		[Browsable(false)]
		public event PropertyChangedEventHandler ReserveServicePortChanged;
		[Browsable(false)]
		public event PropertyChangedEventHandler MonitoringPortChanged;
		[Browsable(false)]
		public event PropertyChangedEventHandler ReserveSlaveServicePortChanged;
		/// <summary>
		/// Raised by OnIsReadOnlyChanged, which the Services class calls whenever protection or
		/// temporary unlock changes.
		/// </summary>
		[Browsable(false)]
		public event PropertyChangedEventHandler IsReadOnlyChanged;

		/// <summary>
		/// Raised at the start of OnDesignModeChanging in both directions, before any item changes
		/// state.
		/// </summary>
		public event EventHandler ProjectDesignModeChanging;

		/// <summary>
		/// Raised at the very end of OnDesignModeChanged, after the network channels were opened or
		/// closed.
		/// </summary>
		public event EventHandler ProjectDesignModeChanged;

		public event EventHandler ProjectExitByNonoperability;

		#endregion Events

		#region Constructors 

		/// <summary> 
		/// Construct project.
		/// </summary>
		private Project(Guid id, string fileName)
		{
			m_id = id;
			m_name = Strings.Project;
			// An empty file name keeps the localized default name; otherwise the name is the file
			// name without extension, so Plant.krproj gives Plant.
			if (fileName.Length != 0)
			{
				m_name = Path.GetFileNameWithoutExtension(fileName);
			}
			m_fileName = fileName;
			// The undo policy is bound to the project id; the UndoPolicy property hands it out
			// only in design mode without imitation.
			m_undoPolicy = new UndoPolicyNormal(id);
			m_projectItemsList = new List<IProjectItem>();
			// The collection wraps the same list that Open fills directly while loading, before
			// s_Instance is published.
			m_projectItemCollection = new ProjectItemCollection(this, m_projectItemsList);
			m_extendedProperties = new  DirtyStateDictionary<string, object>(new Dictionary<string, object>(), false);
			m_services = new Services(this);

			m_securitySettings = new ProjectSecuritySettings();
			// Local implementations are created for every instance; CreateRemote replaces the
			// security and license objects right after construction.
			m_runtimeSecurityObject = new RuntimeSecurityService(this);
			m_reservationPermitionService = new ReservationPermitionService(this);
			m_reservationInputUserValuesService =  new ReservationInputUserValuesService(this);
			m_reservationAckService = new ReservationAckService(this);
			m_reservationAlarmLogService = new ReservationAlarmLogService(this);
			m_reservationDataSourcesParametersService = new ReservationDataSourcesParametersService(this);
			m_reservationTagsAttributeValuesService = new ReservationObjectTagsAttributeValuesService(this);
			m_reservationHistoryValuesService = new ReservationHistoryValuesService(this);
			m_workingStatusService = new  WorkingStatusService(this);
			m_runtimeLicenseObject =  new ClientRuntimeLicenseService();
			m_alarmsWindowManager = new ActiveAlarmsWindowManager();
			m_isReservationSupport = false;
			m_syncObject = new object();
			m_pingMasterServerSyncObject = new object();
            // Captured here so that later status updates from worker threads can be marshalled
            // back to the constructing thread.
            m_dispUI = Dispatcher.CurrentDispatcher;
            // Lets assemblies stored inside project items be resolved on demand; Dispose detaches
            // the handler again.
            ApplicationHost.Instance.AssemblyResolve +=OnAssemblyResolve;
		}

		#endregion

		#region Project properties

		/// <summary>
		/// Null before the first Create or Open and again after Dispose, so callers must check it.
		/// </summary>
		public static Project               Instance
		{
		    get { return s_Instance; }
		}

		/// <summary>
		/// Gets a value indicating whether current user has the specified security premission.
		/// </summary>
		/// <value>A value indicating whether current user has the specified security premission.</value>
		[Browsable(false)]
		public IRuntimeSecurityObject RunTimeSecurity
		{
			get { return m_runtimeSecurityObject; }
		}
		
		/// <summary>
		/// Gets a reservation permission service.
		/// </summary>
		/// <value>A reservation permission .</value>
		[Browsable(false)]
		public IReservationPermissions RunTimeReservationPermissions
		{
			get { return m_reservationPermitionService; }
		}
		
		[Browsable(false)]
		public IReservationInputUserValues RunTimeInputUserValues
		{
			get { return m_reservationInputUserValuesService; }
		}
		
		[Browsable(false)]
		public IReservationAck RunTimeAck
		{
			get { return m_reservationAckService; }
		}
		
		[Browsable(false)]
		public IWorkingStatusService RunTimeWorkingStatus
		{
			get { return m_workingStatusService; }
		}
		
		[Browsable(false)]
		public IReservationAlarmLog RunTimeAlarmLogValues
		{
			get { return m_reservationAlarmLogService; }
		}
		
		[Browsable(false)]
		public IReservationDataSourcesParameters RunTimeDataSourcesParametersService
		{
			get { return m_reservationDataSourcesParametersService; }
		}

		/// <summary>
		/// Gets a unique identificator of project.
		/// </summary>
		[Browsable(false)]
		public Guid                      Id
		{
			get { return m_id; }
		}

		/// <summary>
		/// Gets a unique session identificator of project. (Only valid per project runtime session).
		/// </summary>
		[Browsable(false)]
		public  Guid                     SessionId
		{
			get { return m_sessionId; }
		}

        /// <summary>
        /// Sets/gets a unique identificator of reservation client.
        /// </summary>
		[Browsable(false)]
		public Guid                     ClientId { get; set; }

		/// <summary>
		/// Gets or sets a Project project opened only for browsing.
		/// </summary>
		/// <remarks>
		/// If project is only for browsing, cannot move in design mode.
		/// </remarks>
		[Browsable(false)]
		public  bool                     IsBrowsingProtect
		{
			// Set by the Services class when a password is set with browsing protection, and
			// cleared when the password is removed.
			get { return m_IsBrowsingProtect; }
		}

		[Browsable(false)]
		public String                    PasswordHash
		{
			get { return m_passwordHash; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether project is currently in design mode.
		/// </summary>
		[Browsable(false)]
		public bool                      IsDesignMode
		{
			get { return m_isDesignMode; }
			set
			{
				if (value == m_isDesignMode)
				{
					return;
				}
				// Entering runtime sets m_isRuntime before the start runs, because
				// OnDesignModeChanging and OnDesignModeChanged check IsRuntime to send the open
				// event and to open the network channels.
				if (!value)
				{
					m_isRuntime = true;
				}
				
				try
				{
					OnDesignModeChanging(value);
				}
				catch when (!value)
				{
					// A start that fails half way stops what it started, as Stop does, so that
					// neither a later Play nor the exit finds it running.
					OnDesignModeChanging(true);
					m_isRuntime = false;
					throw;
				}
				// The mode flag changes only after the start or stop succeeded, so while
				// OnDesignModeChanging runs IsDesignMode still reports the old mode.
				m_isDesignMode = value;
				OnDesignModeChanged(value);
		
				// m_isRuntime is cleared only after OnDesignModeChanged ran, so the stop path
				// still sees IsRuntime and unregisters the channels and sends the close event.
				if (value)
				{
					m_isRuntime = false;
				}
			}
		}

		[Browsable(false)]
		public bool                      IsImitation
		{
			get { return m_isImitation; }
			set
			{
				if (value == m_isImitation)
				{
					return;
				}
				// Imitation runs the same start or stop sequence (true starts, false stops) but
				// leaves m_isRuntime alone, so the steps that check IsRuntime, such as the network
				// channels and the open and close events, are skipped.
				OnDesignModeChanging(!value);
				m_isImitation = value;
				OnDesignModeChanged(!value);
				// Leaving imitation also clears the debug flag, so IsWithDebugImitation cannot
				// stay true while imitation is off.
				if (!m_isImitation)
				{
					m_isWithDebug = false;
				}
			}
		}

		[Browsable(false)]
		public bool                      IsWithDebugImitation
		{
			get { return m_isWithDebug; }
			set
			{
                // Any call that passes this check ends with IsImitation = true, so this setter can
                // start imitation but never stops it; stopping goes through IsImitation, which
                // clears the debug flag.
                if (value == m_isWithDebug && value == m_isImitation)
                    return;
                m_isWithDebug = value;
				IsImitation = true;
			}
		}

		[Browsable(false)]
		public bool                      IsRuntime
		{
			get { return m_isRuntime; }
		}

		/// <summary>
		/// Project name.
		/// </summary>
		[LDisplayName("Name")]
		[LCategory("Basic")]
		[LDescription("Project_name")]
		public  string                   Name
		{
			get { return m_name; }
			set
			{
				// Renaming is refused at runtime; the two Constraints checks validate the new name
				// as a path part before the equality test, so an invalid name throws even if it is
				// unchanged.
				if (!IsDesignMode)
				{
					throw new InvalidOperationException(Strings.NotSupported_RuntimeMode);
				}
				Constraints.CheckPathPart(value, "Name");
				Constraints.CheckOPCPathPart(value, "Name");
				if (m_name.Equals(value))
				{
					return;
				}
				string oldName = m_name;
				// The description is formatted with the old name; when CreateTransaction returns
				// null the value is still changed and only Commit is skipped, as in every setter
				// below.
				using (Transaction transaction = PropertyCommand<String>.CreateTransaction
				       (UndoPolicy, string.Format(CultureInfo.InvariantCulture,
				                                  Strings.TaggedObjectContainer_name_changed, m_name), this, "Name", m_name))
				{
					m_name = value;
					// OnNameChanged moves the project file on disk; if the move fails it throws
					// before Commit, so the transaction is disposed without being committed.
					OnNameChanged(oldName);
					if (transaction != null)
					{
						transaction.Commit();
					}
				}
			}
		}

		/// <summary>
		/// Get project file name (full path and extention).
		/// </summary>
		[LDisplayName("FileName")]
		[LCategory("Basic")]
		[LDescription("Project_file_name")]
		public  string                  FileName
		{
			get { return m_fileName; }
		}

		/// <summary>
		/// Get project item collection.
		/// </summary>
		[Browsable(false)]
		public  ProjectItemCollection    ProjectItems
		{
			get { return m_projectItemCollection; }
		}

		/// <summary>
		/// Gets extended project properties.
		/// </summary>
		[Browsable(false)]
		public IDictionary<string, object> ExtendedProperties
		{
			get { return m_extendedProperties; }
		}

        /// <summary>
        /// Gets cache for tag definitions.
        /// </summary>
		[Browsable(false)]
		public IDictionary<string, object> Cache
		{
		    get { return m_dataCache; }
		}

		/// <summary>
		/// Network access status project.
		/// </summary>
		[LCategory("RemoteConnect")]
		[LDisplayName("IsRemoteAccessEnabled")]
		[LDescription("IsRemoteAccessEnabledDescription")]
		public bool IsRemoteAccessEnabled
		{
			get { return m_isRemoteAccessEnabled; }
			set
			{
				// Like the other network setters, this is refused while IsReadOnly is true: at
				// runtime, during imitation, or while the project is protected and not temporarily
				// unlocked.
				Constraints.CheckNotIsReadOnly(IsReadOnly);
				if (m_isRemoteAccessEnabled == value)
				{
					return;
				}
				using (Transaction transaction = PropertyCommand<bool>.CreateTransaction
				       (UndoPolicy, string.Format(CultureInfo.InvariantCulture,
				                                  Strings.IsRemoteAccessEnabledChanged,
				                                  m_name), this, "IsRemoteAccessEnabled", m_isRemoteAccessEnabled))
				{
					m_isRemoteAccessEnabled = value;
					OnIsRemoteAccessEnabledChanged();
					if (transaction != null)
					{
						transaction.Commit();
					}
	                // Enabling remote access with no server address fills in the loopback address
	                // through ServerIPAddress, which runs its own validation and undo transaction
	                // inside this using block.
	                if (m_isRemoteAccessEnabled && m_serverIPAddress.Equals(string.Empty))
	                {
	                    ServerIPAddress = "127.0.0.1";
	                }
				}
			}
		}

		/// <summary>
		/// TCP port for remote access.
		/// </summary>
		[LCategory("RemoteConnect")]
		[LDisplayName("Port")]
		[LDescription("PortDescription")]
		public int Port
			{
				get { return m_port; }
				set
				{
					Constraints.CheckNotIsReadOnly(IsReadOnly);
					if (m_port == value)
					{
						return;
					}
					// Range check first: setting -1 or 70000 throws with the plain invalid-port
					// message.
					if (value < 0 ||
					    value > MaxPortNumber)
					{
						throw new ArgumentException(Strings.InvalidPortNumber);
					}
					// Only with reservation enabled must the client port differ from the reserve,
					// reserve service and monitoring ports; with the defaults, setting 4313 here
					// then throws. Turning reservation on later does not recheck values already
					// stored.
					if (m_isReservationSupport && (value == m_reservePort || value == m_reserveServicePort || value == m_monitoringPort))
					{
						throw new ArgumentException(String.Format(Strings.InvalidPortNumberReservationSettings, value));
					}
					using (Transaction transaction = PropertyCommand<int>.CreateTransaction
						(UndoPolicy, string.Format(CultureInfo.InvariantCulture,
						                           Strings.PortChanged,
						                           m_name), this, "Port", m_port))
					{
						m_port = value;
						OnPortChanged();
						if (transaction != null)
						{
							transaction.Commit();
						}
				}
			}
		}

		/// <summary>
		/// Server IP address for remote access.
		/// </summary>
		[LCategory("RemoteConnect")]
		[LDisplayName("ServerIPAddress")]
		[LDescription("ServerIPAddressDescription")]
		public string ServerIPAddress
		{
			get { return m_serverIPAddress; }
			set
				{
					Constraints.CheckNotIsReadOnly(IsReadOnly);
					if (m_serverIPAddress == value)
					{
						return;
					}
					// Address syntax is validated only while remote access is enabled, so any
					// string can be stored while it is off.
					if (m_isRemoteAccessEnabled && !StringUtilities.CheckIpDnsAddress(value))
					{
						throw new ArgumentException(Strings.InvalidIpAddress);
					}
					// With reservation enabled the client server address must differ from the
					// reserve server address; the comparison is an exact string match.
					if (m_isReservationSupport && value == m_reserveServerIPAddress)
					{
						throw new ArgumentException(string.Format(Strings.InvalidIpAddressReservationSettings, value));
					}
					using (Transaction transaction = PropertyCommand<String>.CreateTransaction
						(UndoPolicy, string.Format(CultureInfo.InvariantCulture,
						                           Strings.ServerIPAddressChanged, m_name),
						 this, "ServerIPAddress", m_serverIPAddress))
					{
						m_serverIPAddress = value;
						OnServerIPAddressChanged();
						if (transaction != null)
						{
							transaction.Commit();
						}
				}
			}
		}

		/// <summary>
		/// Use or not Reservation.
		/// </summary>
		[LCategory("ReservsationSupport")]
		[LDisplayName("IsReservsationSupport")]
		[LDescription("IsReservsationSupportDescription")]
		[SortIndex(0)]
		public bool IsReservationSupport
		{
			get { return m_isReservationSupport; }
			set
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly);
				if (m_isReservationSupport == value)
				{
					return;
				}
				using (Transaction transaction = PropertyCommand<bool>.CreateTransaction
					(UndoPolicy, string.Format(CultureInfo.InvariantCulture,
					                           Strings.IsReservationSupportChanged,
					                           m_name), this, "IsReservsationSupport", m_isReservationSupport))
				{
					m_isReservationSupport = value;
					OnReservsationSupportChanged();
					if (transaction != null)
					{
						transaction.Commit();
					}
				}
			}
		}

		/// <summary>
		/// TCP port for reservation.
		/// </summary>
		[LCategory("ReservsationSupport")]
		[LDisplayName("Port")]
		[LDescription("ReservePortDescription")]
		[SortIndex(2)]
		public int ReservеPort
		{
			get { return m_reservePort; }
			set
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly);
				if (m_reservePort == value)
				{
					return;
				}
				if (value < 0 ||
				    value > MaxPortNumber)
				{
					throw new ArgumentException(Strings.InvalidPortNumber);
				}
				// Compared against the client, reserve service and monitoring ports when
				// reservation is enabled.
				if (m_isReservationSupport && (value == m_port || value == m_reserveServicePort || value == m_monitoringPort))
				{
					throw new ArgumentException(String.Format(Strings.InvalidPortNumberReservationSettings, value));
				}
				using (Transaction transaction = PropertyCommand<int>.CreateTransaction
					(UndoPolicy, string.Format(CultureInfo.InvariantCulture,
					                           Strings.ReservePortChanged,
					                           m_name), this, "ReservеPort", m_reservePort))
				{
					m_reservePort = value;
					OnReservePortChanged();
					if (transaction != null)
					{
						transaction.Commit();
					}
				}
			}
		}

		/// <summary>
		/// Server IP address for reservation.
		/// </summary>
		[LCategory("ReservsationSupport")]
		[LDisplayName("ReserveServerIPAddress")]
		[LDescription("ReserveServerIPAddressDescription")]
		[SortIndex(1)]
		public string ReserveServerIPAddress
		{
			get { return m_reserveServerIPAddress; }
			set
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly);
				if (m_reserveServerIPAddress == value)
				{
					return;
				}
				// Syntax and the difference from the server address are both checked only while
				// reservation is enabled.
				if (m_isReservationSupport && !StringUtilities.CheckIpDnsAddress(value))
				{
					throw new ArgumentException(Strings.InvalidIpAddress);
				}
				if (m_isReservationSupport && value == m_serverIPAddress)
				{
					throw new ArgumentException(string.Format(Strings.InvalidIpAddressReservationSettings, value));
				}
				using (Transaction transaction = PropertyCommand<String>.CreateTransaction
					(UndoPolicy, string.Format(CultureInfo.InvariantCulture,
					                           Strings.ReserveServerIPAddressChanged, m_name),
					 this, "ReserveServerIPAddress", m_reserveServerIPAddress))
				{
					m_reserveServerIPAddress = value;
					OnReserveServerIPAddressChanged();
					if (transaction != null)
					{
						transaction.Commit();
					}
				}
			}
		}

		/// <summary>
		/// Period (in sec) slave server pings master server for check status.
		/// </summary>
		[LCategory("ReservsationSupport")]
		[LDisplayName("PingMasterServerPeriod")]
		[LDescription("PingMasterServerPeriodDescription")]
		[SortIndex(6)]
		public int PingMasterServerPeriod
		{
			get { return m_pingMasterServerPeriod; }
			set
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly);
				if (m_pingMasterServerPeriod == value)
				{
					return;
				}
				// Accepts 0 through 300 seconds; a new value reaches an existing ping timer only
				// through the tick handler, which reads the field on each tick.
				if (value < 0 ||
				    value > MaxPingMasterServerPeriod)
				{
					throw new ArgumentException(string.Format(Strings.InvalidPingMasterServerPeriod, MaxPingMasterServerPeriod));
				}
				using (Transaction transaction = PropertyCommand<int>.CreateTransaction
					(UndoPolicy, string.Format(CultureInfo.InvariantCulture,
					                           Strings.PingMasterServerPeriodChanged, m_name),
					 this, "PingMasterServerPeriod", m_pingMasterServerPeriod))
				{
					m_pingMasterServerPeriod = value;
					OnPingMasterServerPeriodChanged();
					if (transaction != null)
					{
						transaction.Commit();
					}
				}
			}
		}

		/// <summary>
		/// TCP port for service for reservation.
		/// </summary>
		[LCategory("ReservsationSupport")]
		[LDisplayName("ReserveServicePort")]
		[LDescription("ReserveServicePortDescription")]
		[SortIndex(4)]
		public int ReservеServicePort
		{
			get { return m_reserveServicePort; }
			set
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly);
				if (m_reserveServicePort == value)
				{
					return;
				}
				if (value < 0 ||
				    value > MaxPortNumber)
				{
					throw new ArgumentException(Strings.InvalidPortNumber);
				}
				// This setter compares only with the reserve port and the client port.
				if (m_isReservationSupport && (value == m_reservePort || value == m_port))
				{
					throw new ArgumentException(String.Format(Strings.InvalidPortNumberReservationSettings, value));
				}
				using (Transaction transaction = PropertyCommand<int>.CreateTransaction
					(UndoPolicy, string.Format(CultureInfo.InvariantCulture,
					                           Strings.ReserveServicePortChanged,
					                           m_name), this, "ReservеServicePort", m_reserveServicePort))
				{
					m_reserveServicePort = value;
					OnReserveServicePortChanged();
					if (transaction != null)
					{
						transaction.Commit();
					}
				}
			}
		}

		/// <summary>
		/// TCP monitoring port number.
		/// </summary>
		[LCategory("ReservsationSupport")]
		[LDisplayName("MonitoringPort")]
		[LDescription("MonitoringPortDescription")]
		[SortIndex(7)]
		public int MonitoringPort
		{
			get { return m_monitoringPort; }
			set
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly);
				if (m_monitoringPort == value)
				{
					return;
				}
				if (value < 0 ||
				    value > MaxPortNumber)
				{
					throw new ArgumentException(Strings.InvalidPortNumber);
				}
				// The monitoring port must differ from all three other ports when reservation is
				// enabled.
				if (m_isReservationSupport && (value == m_reservePort || value == m_port || value == m_reserveServicePort))
				{
					throw new ArgumentException(String.Format(Strings.InvalidPortNumberReservationSettings, value));
				}
				using (Transaction transaction = PropertyCommand<int>.CreateTransaction
				       (UndoPolicy, string.Format(CultureInfo.InvariantCulture,
				                                  Strings.MonitoringPortChanged,
				                                  m_name), this, "MonitoringPort", m_monitoringPort))
				{
					m_monitoringPort = value;
					OnMonitoringPortChanged();
					if (transaction != null)
					{
						transaction.Commit();
					}
				}
			}
		}

		/// <summary>
		/// Return true if project or his children are modified, false otherwise.
		/// </summary>
		[Browsable(false)]
		public bool                   IsDirty
		{
			get
			{
				// The project counts as dirty if any item's persistence service reports dirty,
				// else if the extended properties changed, else by m_isDirty; items without an
				// IPersistenceService never count.
				var changedItem = ProjectItems.Find
					(delegate(IProjectItem item)
					 	{
							var persistenceService = (IPersistenceService)item.GetService(typeof(IPersistenceService));
							if (persistenceService != null && persistenceService.IsDirty)
							{
								return true;
							}
							return false; 
						});

				if (changedItem != null)
				{
					return true;
				}

				if (m_extendedProperties.IsDirty)
				{
					return true;
				}
				return m_isDirty;
			}
		}

		/// <summary>
		/// Return true if projet was disposed.
		/// </summary>
		[Browsable(false)]
		public bool                   Disposing
		{
			get { return m_disposing; }
		}

		/// <summary>
		/// Gets or sets project security settings.
		/// </summary>
		[Browsable(false)]
		public  ProjectSecuritySettings SecuritySettings
		{
			get { return m_securitySettings; }
			set
			{
				// Unlike the network setters there is no read-only check here, and the project is
				// marked dirty whether or not a transaction was created.
				using (Transaction transaction = PropertyCommand<ProjectSecuritySettings>.CreateTransaction(UndoPolicy,
					Strings.SecuritySettingsChanged, this, "SecuritySettings", m_securitySettings))
				{
					m_securitySettings = value;
					m_isDirty = true;
					if (transaction != null)
					{
						transaction.Commit();
					}
				}
			}
		}
		#endregion

		#region Publics

		[Browsable(false)]
		public bool IsRemoteControlEnabled
		{
			get { return m_isRemoteControlEnabled; }
		}

		/// <summary>
		/// Creates a RALVATIX project.
		/// Instance expected to be invalid.
		/// </summary>
		public static void               Create()
		{
			Create(string.Empty);
		}

		public static void CreateRemote(ProjectServer server, bool isRemoteControlEnabled, LoginStrategy loginStrategy)
		{
			// Same one-instance rule as Create; the lock is held until Intialize has raised
			// Opened.
			using (Lock @lock = new Lock(s_sync))
			{
				if (s_Instance != null)
				{
					throw new InvalidOperationException(Strings.Project_always_exist);
				}
				s_Instance = new Project(Guid.NewGuid(), string.Empty);
				// The local security and license services built by the constructor are replaced
				// with ones that talk to the server before any Opened handler can see the project.
				s_Instance.m_runtimeSecurityObject = new RemoteRuntimeSecurityObject(server, loginStrategy);
				s_Instance.m_runtimeLicenseObject =  new RemoteRuntimeLicenseService(server);
                s_Instance.m_isRemoteControlEnabled = isRemoteControlEnabled;
                // The client id comes from the server connection; RuntimeSecurityService keys
                // logins and active roles by it.
                s_Instance.ClientId = server.ClientId;
				s_Instance.Intialize();
			}
		}

		public static void CreateRemote(ProjectServer server, bool isRemoteControlEnabled)
		{
			CreateRemote(server, isRemoteControlEnabled, new ClientLoginStrategy());
		}

		/// <summary>
		/// Creates a RALVATIX project identified by a file name.
		/// </summary>
		/// <param name="fileName">The path of the project file.</param>
		public static void               Create(string fileName)
		{
			using (Lock @lock = new Lock(s_sync))
			{
				if (s_Instance != null)
				{
					throw new InvalidOperationException(Strings.Project_always_exist);
				}
				// An empty file name here leaves the project with the default localized name and
				// no file on disk.
				s_Instance = new Project(Guid.NewGuid(), fileName);
				s_Instance.Intialize();
			}
		}
        
		public static void               Open(string fileName)
		{
			using (Lock @lock = new Lock(s_sync))
			{
				if (s_Instance != null)
				{
					throw new InvalidOperationException(Strings.Project_always_exist);
				}
				// The null check comes after the instance check, so a null name with a project
				// already open reports the existing project.
				if (fileName == null)
				{
					throw new ArgumentNullException("fileName", Strings.ArgumentNull);
				}
				Stopwatch sw = new Stopwatch();
				sw.Start();
	
				Project project;

				CompoundException exceptions = new CompoundException(StringUtilities.FormatString(Strings.ErrorsWhenLoadProject, fileName));
				try
				{
                    // Any failure while reading the project file goes to the outer catch, which
                    // wraps it and throws before s_Instance is set.
                    ProjectPersistentSettings persistentData = ProjectPersistence.Load(fileName);
					
					// The stored id string becomes the project Guid, so a reopened project keeps
					// its identity while SessionId is new.
					project = new Project(new Guid(persistentData.Id), fileName);
					project.m_passwordHash = persistentData.PasswordHash;
					project.m_isRemoteAccessEnabled = persistentData.IsRemoteAccessEnabled;
					project.m_port = persistentData.Port;
					project.m_serverIPAddress = persistentData.ServerIPAddress;
					project.m_isReservationSupport = persistentData.IsReservationSupport;
					project.m_reservePort = persistentData.ReservеPort;
					project.m_reserveServerIPAddress = persistentData.ReserveServerIPAddress;
					project.m_reserveServicePort = persistentData.ReservеServicePort;
					project.m_pingMasterServerPeriod = persistentData.PingMasterServerPeriod;
					project.m_monitoringPort = persistentData.MonitoringPort;
					// Values were copied straight into the fields, bypassing the setters, so no
					// validation, undo or change events run; clearing the flag marks the loaded
					// state as unchanged.
					project.m_isDirty = false;
					// A file without stored security settings gets an empty settings object, so
					// SecuritySettings is not null after Open.
					project.m_securitySettings = persistentData.SecuritySettings == null ?
                        new ProjectSecuritySettings() : persistentData.SecuritySettings.GetSecuritySettings();

                    if (persistentData.Properties != null)
                    {
                        foreach (ProjectProperty property in persistentData.Properties)
                        {
                            // Each stored property is converted from its string form by name; the
                            // dirty flag is reset afterwards so loading does not count as a
                            // change.
                            project.m_extendedProperties.Add(property.Name, ExtendedPropertyTypesRegistrator.ConvertFromString(property.Value, property.Name));
                        }
                        project.m_extendedProperties.IsDirty = false;
                    }

                    // Cleared before loading so only digests of this project remain; the
                    // dictionary is static and outlives earlier projects.
                    m_projectItemsMD5.Clear();
                    
					foreach (LocalItem objectContainer in persistentData.LocalItems)
					{
						// A failing item is recorded in the compound exception and loading
						// continues with the next one; only ProtectedProjectException escapes and
						// aborts the whole open through the outer catch.
						try
						{
							var persistence = new ProjectItemPersistenceOnCompoundStorage();
							byte[] md5;
							IProjectItem item = persistence.Load(objectContainer.Path, fileName, out md5);
							// Two items with the same id: the second throws, is recorded, and is
							// left out of the project.
							foreach (IProjectItem itemFromProject in project.m_projectItemsList)
							{
								if (item.Id.Equals(itemFromProject.Id))
								{
									throw new ObjectModelException(Strings.Project_item_id_exists);
								}
							}
                            // The digest is added before the item, so a second item with the same
                            // name throws here and is also left out, without its digest.
                            m_projectItemsMD5.Add(item.Name, md5);
							project.m_projectItemsList.Add(item);
 
						}
						catch (ProtectedProjectException)
						{
							throw;
						}
						catch (Exception exception)
						{
							exceptions.Add(exception);
						}
					}
				}
				catch
					(Exception exception)
				{
					exceptions.Add(exception);
					throw exceptions;
				}
				// The instance is published before CompleteLoading, so Opened handlers raised
				// there already see the new project through Instance.
				s_Instance = project;
				s_Instance.CompleteLoading();
                sw.Stop();
                Trace.WriteLine(string.Format(Strings.ProjectLoadSpeed, project.Name, sw.ElapsedMilliseconds));
                ObjectModelLog.Trace.TraceData(TraceEventType.Information, 0, string.Format(Strings.ProjectLoadSpeed, project.Name, sw.ElapsedMilliseconds));

				// Item errors are thrown only after the project is published; the project stays
				// open, and a caller catching this exception still owns an open instance that
				// needs Dispose.
				if (exceptions.Count > 0)
				{
					throw exceptions;
				}
			}
		}

		/// <summary>
		/// Saves the project and all modified project items.
		/// </summary>
		public void                   		Save()
		{
			// Every local item first receives the current id-to-version table of all local items.
			RefreshLocalItemsVersionsTable();

			// The project file is rewritten only when project-level state or extended properties
			// changed; item changes alone do not rewrite it.
			if (m_isDirty ||
			    m_extendedProperties.IsDirty)
			{
				ProjectPersistence.Save(this);
			}
			// Both flags are cleared only when ProjectPersistence.Save did not throw, since an
			// exception leaves the method here.
			m_isDirty = false;
            m_extendedProperties.IsDirty = false;

			// Tag descriptor types are collected once from all items and passed to each Normal
			// local item's RefreshDatabase, which runs even for items that are not dirty.
			IDictionary<Guid, TagDescriptorType> tagDescriptorTypes = this.GetTagDescriptorTypes();
					
			CompoundException exception = new CompoundException(Strings.ErrorsWhenSaveProject);
			ProjectItems.ForEach(
				delegate(IProjectItem item)
					{
						LocalProjectItem localProjectItem = item as LocalProjectItem;
						if (localProjectItem != null && localProjectItem.ProjectItemType == ProjectItemType.Normal)
						{
							localProjectItem.RefreshDatabase(tagDescriptorTypes);
						}
						var persistenceService = (IPersistenceService)item.GetService(typeof(IPersistenceService));
						// Items without a persistence service, or that are not dirty, are not
						// saved.
						if (persistenceService == null || !persistenceService.IsDirty)
						{
							return;
						}
						try
						{
							persistenceService.Save(null);
						}
						catch (Exception ex)
						{
							exception.Add(ex);
						}
					});
			// Every dirty item gets its save attempt first; failures are then thrown together and
			// the completion trace is written only when all succeeded.
			if (exception.Count > 0)
			{
				throw exception;
			}
			ObjectModelLog.Trace.TraceData(TraceEventType.Information, 0, string.Format(Strings.SaveProjectComplited, Name));
		}

		/// <summary>
		/// Create a project item persistence.
		/// </summary>
		/// <returns>A new project item persistence service.</returns>
		public static ProjectItemPersistence CreateProjectItemPersistence()
		{
			return new ProjectItemPersistenceOnCompoundStorage();
		}

		/// <summary>
		/// Reads ID of project item from file.
		/// </summary>
		/// <param name="fileName">Project item file name.</param>
		/// <returns>Project item ID.</returns>
		public  static Guid              ReadProjectItemId(string fileName)
		{
			return ProjectItemPersistenceOnCompoundStorage.ReadId(fileName);
		}

        /// <summary>
        /// Reads version of project item from file.
        /// </summary>
        /// <param name="fileName">Project item file name.</param>
        /// <returns>Project item version.</returns>
        public static string ReadProjectItemVersion(string fileName)
        {
            return ProjectItemPersistenceOnCompoundStorage.ReadVersion(fileName);
        }

		#endregion

		/// <summary>
		/// Forwards a change of a tag descriptor type's attributes to every Normal local item;
		/// library items and items of other types are skipped, and the two methods below follow the
		/// same rule.
		/// </summary>
		internal void OnTagDescriptorTypeChanged(TagDescriptorType tagDescriptorType, AttributeDescriptor oldItem, AttributeDescriptor newItem, CollectionChangeAction action)
		{
			ProjectItems.ForEach(
				delegate(IProjectItem item)
					{
						LocalProjectItem localProjectItem = item as LocalProjectItem;
						if (localProjectItem != null && localProjectItem.ProjectItemType == ProjectItemType.Normal)
						{
							localProjectItem.OnTagDescriptorTypeChanged(tagDescriptorType, oldItem, newItem, action);
						}
					});
		}

		internal void OnTagDescriptorTypeConditionsChanged(TagDescriptorType tagDescriptorType, AlarmConditionType oldItem, AlarmConditionType newItem, CollectionChangeAction action)
		{
			ProjectItems.ForEach(
				delegate(IProjectItem item)
					{
						LocalProjectItem localProjectItem = item as LocalProjectItem;
						if (localProjectItem != null && localProjectItem.ProjectItemType == ProjectItemType.Normal)
						{
							localProjectItem.OnTagDescriptorTypeConditionChanged(tagDescriptorType, oldItem, newItem, action);
						}
					});
		}

		internal void OnTagDescriptorTypeRemoved(Guid tagDescriptorTypeId)
		{
			ProjectItems.ForEach(
				delegate(IProjectItem item)
					{
						LocalProjectItem localProjectItem = item as LocalProjectItem;
						if (localProjectItem != null && localProjectItem.ProjectItemType == ProjectItemType.Normal)
						{
							localProjectItem.OnTagDescriptorTypeRemoved(tagDescriptorTypeId);
						}
					});
		}

		private void OnNameChanged(string oldName)
		{
			string tmp = m_fileName;
			// Keeps the directory and extension and swaps in the new name, so folder\Old.krproj
			// renamed to New becomes folder\New.krproj; an unchanged path returns without moving
			// or raising events.
			m_fileName = Path.Combine(Path.GetDirectoryName(m_fileName), m_name + Path.GetExtension(m_fileName));
			if (m_fileName.Equals(tmp))
			{
				return;
			}
			m_isDirty = true;
			try
			{
				// Path macros are expanded only for the move itself, so m_fileName keeps its macro
				// form.
				File.Move(PathMacroses.ProcessPathMacroses(tmp), PathMacroses.ProcessPathMacroses(m_fileName));
			}
			catch (IOException ex)
			{
				// On failure the old file name is restored and the IOException is wrapped, so
				// neither NameChanged nor FileNameChanged fires.
				m_fileName = tmp;
				throw new InvalidOperationException(Strings.Cannot_rename_file, ex);
			}
			PropertyChangedEventHandler handler = NameChanged;
			if (handler != null) 
				handler(this, new NameChangedEventArgs("Name",oldName));

			handler = FileNameChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs("FileName"));
		}

		private void OnIsRemoteAccessEnabledChanged()
		{
			m_isDirty = true;

			PropertyChangedEventHandler handler = IsRemoteAccessEnabledChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs("IsRemoteAccessEnabledChanged"));
		}

		private void OnPortChanged()
		{
			m_isDirty = true;

			PropertyChangedEventHandler handler = PortChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs("Port"));
		}

		private void OnReservsationSupportChanged()
		{
			m_isDirty = true;

			PropertyChangedEventHandler handler = IsReservationSupportChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs("IsReservsationSupportChanged"));
		}

		private void OnReservePortChanged()
		{
			m_isDirty = true;

			PropertyChangedEventHandler handler = ReservePortChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs("ReservePortChanged"));
		}

		private void OnReserveServicePortChanged()
		{
			m_isDirty = true;

			PropertyChangedEventHandler handler = ReserveServicePortChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs("ReserveServicePortChanged"));
		}

		private void OnMonitoringPortChanged()
		{
			m_isDirty = true;

			PropertyChangedEventHandler handler = MonitoringPortChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs("MonitoringPortChanged"));
		}

		private void OnReserveSlaveServicePortChanged()
		{
			m_isDirty = true;

			PropertyChangedEventHandler handler = ReserveSlaveServicePortChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs("ReserveSlaveServicePortChanged"));
		}

		private void OnServerIPAddressChanged()
		{
			m_isDirty = true;

			PropertyChangedEventHandler handler = ServerIPAddressChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs("ServerIPAddress"));
		}

		private void OnReserveServerIPAddressChanged()
		{
			m_isDirty = true;

			PropertyChangedEventHandler handler = ReserveServerIPAddressChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs("ReserveServerIPAddress"));
		}

		private void OnPingMasterServerPeriodChanged()
		{
			m_isDirty = true;

			PropertyChangedEventHandler handler = PingMasterServerPeriodChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs("PingMasterServerPeriod"));
		}

		private void OnDesignModeChanging(bool isDesign)
		{
			OnProjectDesignModeChanging();
   
			// The list holds library items' services first, so every phase loop below reaches
			// library items before the others.
			List<IProjectItemControlService> services = GetProjectItemControlServices();

			int stepsCount = 0;
			foreach (IProjectItemControlService service in services)
			{
				stepsCount = stepsCount + service.GetStartStopSteps(isDesign);
			}
			// Steps are weighted by direction: if two services report 3 and 2 steps, a stop shows
			// 5 × 2 = 10 and a start 5 × 4 = 20.
			stepsCount = stepsCount*(isDesign ? 2 : 4);
			using (new LongProcessUI(stepsCount, isDesign ? Strings.Stop_process : Strings.Start_process))
			{
				if (isDesign)
				{
					// The close event goes out only for a real runtime stop, not when imitation
					// ends.
					if (IsRuntime)
					{
						SendSimpleEvent(this, string.Format(Strings.ProjectDescription, Name),
						                string.Format(Strings.CloseProject, Name));
					}
					
					Stopwatch sw = new Stopwatch();
					sw.Start();
					// The alarm window manager stops before any item changes state, and slave
					// workers stop next when reservation is enabled.
					m_alarmsWindowManager.Stop();
                    if (m_isReservationSupport)
                    {
                        m_reservationInputUserValuesService.StopSlaveWorking();
                        m_reservationAckService.StopSlaveWorking();
                        m_reservationAlarmLogService.StopSlaveWorking();
                        m_reservationDataSourcesParametersService.StopSlaveWorking();
                    }

					// Stopping completes on every item before Clearing starts on any of them.
					foreach (IProjectItemControlService service in services)
					{
						service.SetProjectItemState(ProjectItemState.Stopping);
					}

					foreach (IProjectItemControlService service in services)
					{
						service.SetProjectItemState(ProjectItemState.Clearing);
					}
					sw.Stop();
					string msg = string.Format(Strings.StoppingProjectObjectModel, Name, sw.ElapsedMilliseconds);
					Trace.WriteLine(msg);
					ObjectModelLog.Trace.TraceData(TraceEventType.Information, 0, msg);
				}
				else
				{
                    bool reservationSupport = true;
                    bool masterWorkOnClient = false;

                    if (m_isReservationSupport && reservationSupport)
                    {
                        // If not in runtime (as during imitation) and any item is still in
                        // DesignTime state, this start skips the reservation negotiation and the
                        // master or slave setup.
                        foreach (IProjectItem projItem in ProjectItems)
                        {
                            if (projItem.ProjectItemState == ProjectItemState.DesignTime && IsRuntime == false)
                            {
                                masterWorkOnClient = true;
                                break;
                            }
                        }

                        if (!masterWorkOnClient)
                        {
                            try
                            {
                                // A negotiation failure is logged and turns reservation off in
                                // memory for the rest of the session; m_isDirty is not touched, so
                                // the saved setting stays as it was.
                                CalculateStartServerStatus();
                            }
                            catch (ReservationException exc)
                            {
                                m_isReservationSupport = false;
                                m_serverStatus = ServerStatusEnum.Undefined;
                                Log.TraceError(ObjectModelLog.Trace, exc);
                            }
                        }
                    }

					// Item databases are refreshed with the current tag descriptor types before
					// any item is created.
					IDictionary<Guid, TagDescriptorType> tagDescriptorTypes = this.GetTagDescriptorTypes();
					
					foreach (IProjectItem item in ProjectItems)
					{
						LocalProjectItem localProjectItem = item as LocalProjectItem;
						if (localProjectItem != null && localProjectItem.ProjectItemType == ProjectItemType.Normal)
						{
							localProjectItem.RefreshDatabase(tagDescriptorTypes);
						}
					}

                    if (m_isReservationSupport && !masterWorkOnClient)
                    {
                        // Master opens the reserve service channel; Slave starts the ping timer
                        // and the slave workers; Undefined does neither.
                        if (m_serverStatus == ServerStatusEnum.Master)
                        {
                            InitMasterMode();
                        }
                        if (m_serverStatus == ServerStatusEnum.Slave)
                        {
                            InitSlaveMode();
                        }
                    }

					Stopwatch sw = new Stopwatch();
					sw.Start();

					// Each phase runs on every service before the next phase starts:
					// BeforeCreating, Creating, Binding, then the configuration check, then
					// Starting.
					foreach (IProjectItemControlService service in services)
					{
						service.SetProjectItemState(ProjectItemState.BeforeCreating);
					}

					foreach (IProjectItemControlService service in services)
					{
						service.SetProjectItemState(ProjectItemState.Creating);
					}

					foreach (IProjectItemControlService service in services)
					{
						service.SetProjectItemState(ProjectItemState.Binding);
					}

                    if (m_isReservationSupport && !masterWorkOnClient)
                    {
                        // The exchange configuration is compared only after binding; a mismatch is
                        // reported as an event and logged but does not stop the start.
                        bool operativeDataConfStatus = m_reservationTagsAttributeValuesService.CheckOperativeDataExchangeConfiguration();
                        if (!operativeDataConfStatus)
                        {
                            Project.SendSimpleEvent(this, string.Format(Strings.ProjectDescription, Name), Strings.ConnectorsConfigurationsNotEquals);
                            ReservationSlaveLog.Trace.TraceData(TraceEventType.Information, 0, Strings.ConnectorsConfigurationsNotEquals);
                        }
                    }

					foreach (IProjectItemControlService service in services)
					{
						service.SetProjectItemState(ProjectItemState.Starting);
					}

					sw.Stop();
					string msg = string.Format(Strings.StartingProjectObjectModel, Name, sw.ElapsedMilliseconds);
					Trace.WriteLine(msg);
					ObjectModelLog.Trace.TraceData(TraceEventType.Information, 0, msg);
					// The alarm window manager starts only after all items reached Starting.
					m_alarmsWindowManager.Start();
					if (IsRuntime)
					{
						SendSimpleEvent(this, string.Format(Strings.ProjectDescription, Name),
						                string.Format(Strings.OpenProject, Name));
					}

                    if (m_isReservationSupport && !masterWorkOnClient)
                    {
                        m_workingStatusService.InitCalculateWorkingStatus();
                    }

                    // If the working status reports nonoperability right after the start,
                    // reservation is switched off: a master unregisters its reserve channel, a
                    // slave stops its workers, and the status becomes Undefined and is announced.
                    if (m_isReservationSupport && !masterWorkOnClient && m_workingStatusService.CheckNonoperabilityStatus())
                    {
                        m_isReservationSupport = false;

                        if (m_serverStatus == ServerStatusEnum.Master)
                        {
                            ChannelServices.UnregisterChannel(m_reserveMasterChannel);
                            ReservationMasterLog.Trace.TraceData(TraceEventType.Information, 0, string.Format(Strings.ReservationMasterChannelClosed));
                        }
                        if (m_serverStatus == ServerStatusEnum.Slave)
                        {
                            m_reservationInputUserValuesService.StopSlaveWorking();
                            m_reservationAckService.StopSlaveWorking();
                            m_reservationAlarmLogService.StopSlaveWorking();
                            m_reservationDataSourcesParametersService.StopSlaveWorking();
                        }

                        m_serverStatus = ServerStatusEnum.Undefined;
                        ChangeServerStatusInternal();
                        string statusValue = TypeUtilities.GetEnumValueDisplayName(m_serverStatus, typeof(ServerStatusEnum));
                        Project.SendSimpleEvent(this, string.Format(Strings.ProjectDescription, Name), string.Format(Strings.SetReservationStatus, statusValue));
                        SetStatusToShell(m_serverStatus);
                    }

                    // Skipped whenever the block above ran, because it clears
                    // m_isReservationSupport.
                    if (IsRuntime && m_isReservationSupport && !masterWorkOnClient)
					{
                        string statusValue = TypeUtilities.GetEnumValueDisplayName(m_serverStatus, typeof(ServerStatusEnum));
                        Project.SendSimpleEvent(this, string.Format(Strings.ProjectDescription, Name), string.Format(Strings.SetReservationStatus, statusValue));
				    }
				}
			}
		}

		private void OnDesignModeChanged(bool isDesign)
		{
			// The editor manager exists only when the host has a UI.
			if (HostConfiguration.Instance.IsUIEnabled)
			{
                Shell.Instance.EditorManager.IsDesignMode = isDesign;
			}

            // This default is also what the monitoring channel below binds to when remote access
            // is off.
            string serverIp = "127.0.0.1";
			if (m_isRemoteAccessEnabled &&
			    IsRuntime)
			{
				try
				{
				    if (!isDesign)
				    {
				        // Port choice: with reservation, the client port is used when the own
				        // address equals the server address and the reserve port when it equals
				        // the reserve address; if that port cannot be bound, the client port is
				        // used. Without reservation, the client port is always used.
				        int serverPort = 4314;
                        if (m_isReservationSupport)
                        {
                            serverIp = m_ownIpAddress.ToString();
                            if (serverIp.Equals(m_serverIPAddress))
                            {
                                serverPort = m_port;
                            }
                            if (serverIp.Equals(m_reserveServerIPAddress))
                            {
                                serverPort = m_reservePort;
                            }
                            if (!CheckPortToConnect(serverIp, serverPort))
                            {
                                serverPort = m_port;
                            }
                        }
                        else
                        {
                            serverPort = m_port;
                        }

                        // With no negotiated role the configured server address replaces the own
                        // address, and an empty one falls back to loopback just below.
                        if (m_serverStatus == ServerStatusEnum.Undefined)
                        {
                            serverIp = m_serverIPAddress;
                        }

                        if (string.IsNullOrEmpty(serverIp))
                        {
                            serverIp = "127.0.0.1";
                        }
				        // serverIp is never empty here, so only the literal localhost makes the
				        // channel bind to IPAddress.Any.
				        bool isLocalhost = string.IsNullOrEmpty(serverIp) || serverIp == "localhost";
				        try
				        {
				            // A trial bind checks that the port is free; a failure is only logged
				            // and the channel is still created.
				            IPEndPoint myEndpoint = new IPEndPoint(isLocalhost ? IPAddress.Any : IPAddress.Parse(serverIp), serverPort);
				            using (System.Net.Sockets.Socket socket = new System.Net.Sockets.Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
				            {
				                socket.Bind(myEndpoint);
				                socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, 1);
				                socket.Close();
				            }
				        }
				        catch (Exception e)
				        {
				            Log.TraceError(ObjectModelLog.Trace, new ObjectModelException(Strings.ErrorTestSocket, e), null, !isDesign);
				        }
				        // The server sink chain runs compression first and then the binary
				        // formatter, with the full type filter level.
				        BinaryServerFormatterSinkProvider provider = new BinaryServerFormatterSinkProvider
				            {
				                Next = null,
				                TypeFilterLevel = TypeFilterLevel.Full
				            };

				        CompressionServerChannelSinkProvider compressionProvider = new CompressionServerChannelSinkProvider(
				            new Hashtable {{"compressionThreshold", 1}}, null) {Next = provider};
				        IDictionary props = new Hashtable();
				        props["port"] = serverPort;
				        if (!isLocalhost)
				        {
				            props["bindTo"] = serverIp;
				        }
				        props["exclusiveAddressUse"] = false;
				        var config = HostConfiguration.Instance.OpenConfiguration(ConfigurationUserLevel.None);
				        // socketTimeout from the application settings overrides the default of
				        // 15000 for the client channel.
				        var socketTimeoutElement = config.AppSettings.Settings["socketTimeout"];
				        if (socketTimeoutElement != null)
				        {
				            props["timeout"] = socketTimeoutElement.Value;
				        }
				        else
				        {
				            props["timeout"] = 15000;
				        }
				        m_channel = new TcpServerChannel(props, compressionProvider);
				        ChannelServices.RegisterChannel(m_channel, false);
                        if (m_isReservationSupport)
                        {
                            if (m_serverStatus == ServerStatusEnum.Master)
                            {
                                ReservationMasterLog.Trace.TraceData(TraceEventType.Information, 0, string.Format(Strings.ReservationMasterForClientsChannelCreated, serverIp, serverPort));
                            }
                            if (m_serverStatus == ServerStatusEnum.Slave)
                            {
                                ReservationSlaveLog.Trace.TraceData(TraceEventType.Information, 0, string.Format(Strings.ReservationSlaveForClientsChannelCreated, serverIp, serverPort));
                            }
                        }
				    }
				    else
				    {
				        // Stopping unregisters the channel opened on the last start.
				        ChannelServices.UnregisterChannel(m_channel);
				    }
				}
				catch (Exception ex)
				{
					// Network errors during start or stop are logged, not thrown, so the mode
					// change itself still completes.
					Log.TraceError(ObjectModelLog.Trace, new ObjectModelException(Strings.ErrorWhenStartStopNetworkAccess, ex),
					               null, !isDesign);
				}
			}
		    // The monitoring channel depends only on runtime, not on remote access.
		    if (IsRuntime)
		    {
		        if (!isDesign)
		        {
                    // FindMonitoringPort parses serverIp as a literal address; a host name such as
                    // localhost makes every trial fail, the result is -1 and no monitoring channel
                    // is opened.
                    var monitoringPort = FindMonitoringPort(serverIp, isDesign);
                    if (monitoringPort != -1)
                    {
                        BinaryServerFormatterSinkProvider binaryProvider =
                            new BinaryServerFormatterSinkProvider(){Next = null, TypeFilterLevel = TypeFilterLevel.Low};

                        Hashtable settings = new Hashtable();
                        settings.Add("compressionThreshold", 1);
                        CompressionServerChannelSinkProvider compressionProvider =
                            new CompressionServerChannelSinkProvider((IDictionary) settings, null)
                                {Next = binaryProvider};
                        bool isLocalhost = string.IsNullOrEmpty(serverIp) || serverIp == "localhost";

                        IDictionary props = new Hashtable();
                        props["port"] = monitoringPort;
                        props["name"] = "Server_Monitoring";
                        if (!isLocalhost)
                        {
                            props["bindTo"] = serverIp;
                        }
                        props["exclusiveAddressUse"] = false;
                        var config = HostConfiguration.Instance.OpenConfiguration(ConfigurationUserLevel.None);
                        var socketTimeoutElement = config.AppSettings.Settings["socketTimeout"];
                        if (socketTimeoutElement != null)
                        {
                            props["timeout"] = socketTimeoutElement.Value;
                        }
                        else
                        {
                            props["timeout"] = 10000;
                        }
                        m_monitoringChannel = new TcpServerChannel(props, compressionProvider);
                        ChannelServices.RegisterChannel(m_monitoringChannel, false);
                        ObjectModelLog.Trace.TraceData(TraceEventType.Information, 0, string.Format("MonitoringChannelCreated" + serverIp + monitoringPort));
                    }
		        }
		        else
		        {
		            // The monitoring channel is unregistered and cleared so a later start creates
		            // a new one.
		            if (m_monitoringChannel != null)
		            {
		                ChannelServices.UnregisterChannel(m_monitoringChannel);
		                m_monitoringChannel = null;
		            }
		        }
		    }

			OnProjectDesignModeChanged();
		}

        /// <summary>
        /// Tries the configured monitoring port and then 100 more starting 10 above it: with 4312
        /// the candidates are 4312, then 4322 through 4421. The first port that binds is returned;
        /// a design-mode call or no free port gives -1.
        /// </summary>
        private int FindMonitoringPort(string serverIp, bool isDesign)
        {
            if (!isDesign)
            {
                var ports = new List<int>();
                ports.Add(m_monitoringPort);
                var currentPort = m_monitoringPort;
                for (int i = 0; i < 100; i++)
                {
                    ports.Add(currentPort + 10 + i);
                }
                foreach (var port in ports)
                {
                    try
                    {
                        IPEndPoint myEndpoint = new IPEndPoint(IPAddress.Parse(serverIp), port);
                        using (System.Net.Sockets.Socket socket = new System.Net.Sockets.Socket(
                            AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
                        {

                            socket.Bind(myEndpoint);
                            socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, 1);
                            socket.Close();
                        }
                        return port;
                    }
                    catch (Exception e)
                    {
                        ObjectModelLog.Trace.TraceInformation(Strings.ErrorTestSocket, new ObjectModelException(Strings.ErrorTestSocket, e));
                    }
                }
            }
            return -1;
        }

		private void OnProjectDesignModeChanging()
		{
			if (null != ProjectDesignModeChanging)
			{
				ProjectDesignModeChanging(this, EventArgs.Empty);
			}
		}

		private void OnProjectDesignModeChanged()
		{
			if (null != ProjectDesignModeChanged)
			{
				ProjectDesignModeChanged(this, EventArgs.Empty);
			}
		}
		
		/// <summary>
		/// An added item is registered, initialized and, if the project is running or imitating,
		/// brought through the start phases; a removed item is stopped first and then unregistered.
		/// Either way the project becomes dirty.
		/// </summary>
		internal void OnProjectItemsChanged(IProjectItem item, CollectionChangeAction action)
		{
			if (action == CollectionChangeAction.Add)
			{
				IProjectItemControlService sevice = (IProjectItemControlService)item.GetService(typeof(IProjectItemControlService));
				sevice.Register();
				sevice.Initialize();
				EnsureStartedIfNecessary(item);
			}
			else
				if (action == CollectionChangeAction.Remove)
				{
					EnsureStopped(item);
					IProjectItemControlService sevice = (IProjectItemControlService)item.GetService(typeof(IProjectItemControlService));
					sevice.Unregister(false);
				}

			m_isDirty = true;

			CollectionChangeEventHandler handler = ProjectItemsChanged;
			if (handler != null)
				handler(this, new CollectionChangeEventArgs(action, item));
		}

		public void OnIsReadOnlyChanged()
		{
			PropertyChangedEventHandler handler = IsReadOnlyChanged;
			if (handler != null) 
				handler(this, new PropertyChangedEventArgs("IsReadOnly"));
		}

		internal void OnProjectItemFileNameChanged()
		{
			// Writes the project file at once, whatever the dirty flags say.
			ProjectPersistence.Save(this);
		}

		private Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
		{
			// Only the simple name before the first comma is used, so Foo, Version=...,
			// Culture=... looks for Foo.dll.
			string[] assemblyData = args.Name.Split(new char[] {','});
			string assemblyDisplayName = assemblyData[0];

            try
            {
                // Items are searched in collection order and the first item that has the file
                // wins.
                foreach (IProjectItem item in this.ProjectItems)
                {
                    var fileLoader = (IFileLoadService)item.GetService(typeof(IFileLoadService));
                    if (fileLoader != null)
                    {
                        string assemblyFileName = string.Format("{0}.dll", assemblyDisplayName);
                        // A DLL at the item's root is loaded straight from its bytes.
                        if (fileLoader.IsFileExist(assemblyFileName))
                        {
                            return Assembly.Load(fileLoader.LoadFile(assemblyFileName));
                        }
                        // A DLL under Modules is copied to the temp folder and loaded from that
                        // file; an existing copy is deleted first, and a failed deletion is only
                        // logged.
                        assemblyFileName = Path.Combine("Modules", assemblyFileName);
                        if (fileLoader.IsFileExist(assemblyFileName))
                        {
                            string tempPath = Path.GetTempPath();
                            string tempFileName = Path.GetFileName(assemblyFileName);
                            if (string.IsNullOrEmpty(tempFileName))
                            {
                                return null;
                            }
                            string destinationFileName = Path.Combine(tempPath, tempFileName);
                            try
                            {
                                if (File.Exists(destinationFileName))
                                {
                                    File.Delete(destinationFileName);
                                }
                            }
                            catch (Exception exp)
                            {
                                ObjectModelLog.Trace.TraceData(TraceEventType.Information, 0, exp);
                            }

                            try
                            {
                                using (var fileStream = File.Create(destinationFileName))
                                {
                                    var fileContent = fileLoader.LoadFile(assemblyFileName);
                                    fileStream.Write(fileContent, 0, fileContent.Length);
                                }
                                return Assembly.LoadFile(destinationFileName);

                            }
                            catch(IOException ex)
                            {
                                ObjectModelLog.Trace.TraceData(TraceEventType.Information, 0, ex);
                            }
                        }
                        

                    }
                }
            }
            catch (Exception ex)
            {
                ObjectModelLog.Trace.TraceData(TraceEventType.Information, 0, ex);
            }
             
			// Returns null when no item holds the assembly, letting other resolvers or the default
			// failure take over.
			return null;
		}

		public static void SendSimpleEvent(Project project, string source, string message)
		{
		    // Public shortcut with category 1 and severity 500.
		    SendSimpleEvent(project, source, message, 1, 500);
		}

	    private static void SendSimpleEvent(Project project, string source, string message, int category, int severity)
		{
		    // Registers the event once in the alarm manager of every Normal local item; the alarm
		    // manager is used without a null check.
		    foreach (IProjectItem projectItem in project.ProjectItems)
		    {
		        if (projectItem.ProjectItemType == ProjectItemType.Normal &&
		            projectItem is LocalProjectItem)
		        {
		            IAlarmManager alarmManager =
		                (IAlarmManager)projectItem.GetService(typeof(IAlarmManager));
		            using (IEventRegistrator eventRegistrator = alarmManager.GetEventRegistrator())
		            {
		                eventRegistrator.RegisterSimpleEvent(source, DateTime.UtcNow, category,
		                                                     severity, message);
		            }
		        }
		    }
		}

        /// <summary>
        /// Variant with a group id, sent through AlarmServiceHelper; the security service uses it
        /// with category 2, severity 500 and group 4 for failed logins.
        /// </summary>
        private static void SendSimpleEvent(Project project, string source, string message, int category, int severity, int groupId)
        {
            foreach (IProjectItem projectItem in project.ProjectItems)
            {
                if (projectItem.ProjectItemType == ProjectItemType.Normal && projectItem is LocalProjectItem)
                {
                    AlarmServiceHelper.SendSimpleEvent(projectItem, source, category, severity, groupId, message);
                }
            }
        }
        
        /// <summary>
        /// Probes by binding a socket to the address and port: true means the bind succeeded and
        /// the port is free on this host. An empty address means loopback, and a failure is logged
        /// as a warning and gives false.
        /// </summary>
        private bool CheckPortToConnect(string address, int port)
        {
            Constraints.CheckNotNull(address, "address");
            Constraints.CheckNotNull(port, "port");

            bool result = false;
            var serverIp = address;
            if (string.IsNullOrEmpty(serverIp))
            {
                serverIp = "127.0.0.1";
            }
            try
            {
                IPEndPoint myEndpoint = new IPEndPoint(IPAddress.Parse(serverIp), port);
                using (System.Net.Sockets.Socket socket = new System.Net.Sockets.Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
                {
                    socket.Bind(myEndpoint);
                    socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, 1);
                    socket.Close();
                }
                result = true;
            }
            catch (Exception e)
            {
                ReservationSlaveLog.Trace.TraceData(TraceEventType.Warning, 0, string.Format(Strings.ConnectPortBusy, port, serverIp) + "\n" +e.Message); 
            }
            return result;
        }
        
        /// <summary>
        /// Client sink chain: binary formatter, then compression, then traffic counting. The
        /// timeout is given in seconds and multiplied by 1000, so 5 gives 5000. The channel is
        /// registered globally; on failure null is returned, and the caller must unregister a
        /// returned channel when done.
        /// </summary>
        private TcpClientChannel CreateChannelForReservationOnSlaveMode(int timeout)
        {
            TcpClientChannel clientChannel = null;
            try
            {
                CalculateTrafficChannelSinkProvider trafficProvider = new CalculateTrafficChannelSinkProvider()
                    {
                        Next = null
                    };
                CompressionClientChannelSinkProvider compressionProvider =
                    new CompressionClientChannelSinkProvider(new Hashtable {{"compressionThreshold", 1}}, null)
                        {Next = trafficProvider};
                BinaryClientFormatterSinkProvider provider = new BinaryClientFormatterSinkProvider
                    {
                        Next = compressionProvider
                    };
                clientChannel = new TcpClientChannel(new Hashtable { { "timeout", timeout * 1000 }, { "name", "SlaveServiceChannel" } }, provider);
                ChannelServices.RegisterChannel(clientChannel, false);
                return clientChannel;
            }
            catch (Exception e)
            {
                ReservationSlaveLog.Trace.TraceData(TraceEventType.Error, 0, e.Message);
            }
            return clientChannel;
        }

        private void CreateChannelForReservationOnMasterMode()
        {
            // Does nothing unless the negotiated status is Master.
            if (m_serverStatus == ServerStatusEnum.Master)
            {
                try
                {
                    if (IsRuntime)
                    {
                        // m_ownIpAddress must already be set by CalculateStartServerStatus; the
                        // channel listens on the reserve service port.
                        var serverIp = m_ownIpAddress.ToString();
                        var serverPort = m_reserveServicePort;

                        bool isLocalhost = string.IsNullOrEmpty(serverIp) || serverIp == "localhost";

                        IPEndPoint myEndpoint = new IPEndPoint(isLocalhost ? IPAddress.Any : IPAddress.Parse(serverIp), serverPort);
                        using (System.Net.Sockets.Socket socket = new System.Net.Sockets.Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
                        {
                            // Here a failed trial bind throws into the catch below, so no master
                            // channel is registered.
                            socket.Bind(myEndpoint);
                            socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, 1);
                            socket.Close();
                        }
                        
                        BinaryServerFormatterSinkProvider provider = new BinaryServerFormatterSinkProvider
                            {
                                Next = null, 
                                TypeFilterLevel = TypeFilterLevel.Low
                            };
 
                        CompressionServerChannelSinkProvider compressionProvider = new CompressionServerChannelSinkProvider(
                            new Hashtable {{"compressionThreshold", 1}}, null) {Next = provider};
                        IDictionary props = new Hashtable();
                        props["port"] = serverPort;
                        props["name"] = "MasterServer_Reservation";
                        if (!isLocalhost)
                        {
                            props["bindTo"] = serverIp;
                        }
                        props["exclusiveAddressUse"] = false;
                        var config = HostConfiguration.Instance.OpenConfiguration(ConfigurationUserLevel.None);
                        var socketTimeoutElement = config.AppSettings.Settings["socketTimeout"];
                        if (socketTimeoutElement != null)
                        {
                            props["timeout"] = socketTimeoutElement.Value;
                        }
                        else
                        {
                            props["timeout"] = 5000;
                        }
                        m_reserveMasterChannel = new TcpServerChannel(props, compressionProvider);
                        ChannelServices.RegisterChannel(m_reserveMasterChannel, false);

                        ReservationMasterLog.Trace.TraceData(TraceEventType.Information, 0, string.Format(Strings.ReservationMasterChannelCreated, serverIp, serverPort));
                    }
                    else
                    {
                        ChannelServices.UnregisterChannel(m_reserveMasterChannel);
                        ReservationMasterLog.Trace.TraceData(TraceEventType.Information, 0, string.Format(Strings.ReservationMasterChannelClosed));
                    }
                }
                catch (Exception ex)
                {
                    // Errors are logged, not thrown, so the mode change continues without a master
                    // channel.
                    ReservationMasterLog.Trace.TraceData(TraceEventType.Error, 0, new ObjectModelException(Strings.ErrorWhenStartStopNetworkAccess, ex),
                        null, !IsRuntime);
                }
            }
        }
        
        /// <summary>
        /// Decides which configured address belongs to this host: the first local address equal to
        /// one of the two configured addresses becomes the own address and the other configured
        /// address the master candidate. Both addresses must be set; a parse or DNS failure gives
        /// false.
        /// </summary>
        private bool GetMasterAndOwnIpAddress(out IPAddress masterServerIp, out IPAddress ownIpAddress)
        {
            masterServerIp = null;
            ownIpAddress = null;
            bool result = false;

            if (!string.IsNullOrEmpty(m_serverIPAddress) && !string.IsNullOrEmpty(m_reserveServerIPAddress))
            {
                try
                {
                    IPAddress server1Ip = IPAddress.Parse(m_serverIPAddress);
                    IPAddress server2Ip = IPAddress.Parse(m_reserveServerIPAddress);
                    string hostName = Dns.GetHostName();
                    IList<IPAddress> ownIpAddressList = new List<IPAddress>(Dns.GetHostByName(hostName).AddressList);
                    //второй сервер уже запущен
                    if (ApplicationHost.Instance.AnotherInstanceRunning())
                    {
                        // When another instance runs on this host, one of the first two local
                        // addresses is dropped depending on whether the reserve service port on
                        // the server address is free, so the two instances end up with different
                        // own addresses. With fewer than two local addresses RemoveAt throws and
                        // the result is false.
                        if (CheckPortToConnect(m_serverIPAddress, m_reserveServicePort))
                        {
                            if (server1Ip.Equals(ownIpAddressList[0]))
                            {
                                ownIpAddressList.RemoveAt(1);
                            }
                            else
                            {
                                ownIpAddressList.RemoveAt(0);
                            }
                        }
                        else
                        {
                            if (server1Ip.Equals(ownIpAddressList[0]))
                            {
                                ownIpAddressList.RemoveAt(0);
                            }
                            else
                            {
                                ownIpAddressList.RemoveAt(1);
                            }
                        }
                    }

                    foreach (IPAddress of in ownIpAddressList)
                    {
                        ReservationSlaveLog.Trace.TraceData(TraceEventType.Information, 0, of.ToString());
                        if (of.Equals(server1Ip))
                        {
                            ReservationSlaveLog.Trace.TraceData(TraceEventType.Information, 0, server1Ip.ToString() + " == " + of.ToString());
                            ownIpAddress = of;
                            masterServerIp = server2Ip;
                            result = true;
                            break;
                        }
                        else if (of.Equals(server2Ip))
                        {
                            ReservationSlaveLog.Trace.TraceData(TraceEventType.Information, 0, server2Ip.ToString() + " == " + of.ToString());
                            ownIpAddress = of;
                            masterServerIp = server1Ip;
                            result = true;
                            break;
                        }
                    }
                }
                catch (Exception)
                {
                    result = false;
                    return result;
                }
            }
            return result;
        }
        
        public WorkingStatus GetWorkingStatus()
        {
            // Read straight from the working status service, which InitCalculateWorkingStatus sets
            // up during a reserved start.
            return m_workingStatusService.CurrentWorkingStatus;
        }

        public Dictionary<string, byte[]> GetProjectItemsMd5()
        {
            // Returns the shared static dictionary itself, not a copy.
            return m_projectItemsMD5;
        }

		[Browsable(false)] 
		public ServerStatusEnum ServerStatus
		{
			get { return m_serverStatus; }
		}

		private void InitSlaveMode()
		{
			// The ping timer starts before the slave workers.
			InitPingMasterServer();
			m_reservationInputUserValuesService.StartSlaveWorking();
			m_reservationAckService.StartSlaveWorking();
            m_reservationAlarmLogService.StartSlaveWorking();
			m_reservationDataSourcesParametersService.StartSlaveWorking();
			// Removing before adding keeps a single subscription when slave mode is entered more
			// than once.
			ChangeServerStatus -= OnChangeServerStatus;
			ChangeServerStatus += OnChangeServerStatus;
			SetStatusToShell(m_serverStatus);
		}

		private void InitMasterMode()
		{
			CreateChannelForReservationOnMasterMode();
			SetStatusToShell(m_serverStatus);
		}

	    /// <summary>
	    /// Starts the promotion of a slave whose master stopped answering: the status becomes
	    /// Undefined and ChangeServerStatus fires. OnChangeServerStatus, attached in slave mode,
	    /// sets IsStop on the ping timer, and the promotion to master itself is done in
	    /// OnPingMasterServerTimerThreadOnStopped when it sees Undefined.
	    /// </summary>
	    private void ChangeServerStatusToMaster()
	    {
	        m_serverStatus = ServerStatusEnum.Undefined;
	        if (ReservationSlaveLog.Trace.Switch.ShouldTrace(TraceEventType.Information))
	        {
	            ReservationSlaveLog.Trace.TraceData(TraceEventType.Error, 0, Strings.ChangeServerStatusToMaster);
	        }
	        OnByTimerChangeServerStatus();
	    }

		public ServerStatusEnum GetResevationStatus()
		{
			return m_serverStatus;
		}

		private void OnChangeServerStatus(object sender, EventArgs e)
		{
			// Fires on every status change once slave mode has attached it, not only when the
			// timer reports a lost master.
			m_pingMasterServerTimerThread.IsStop = true;
			if (IsRuntime)
			{
				SendSimpleEvent(this, string.Format(Strings.ProjectDescription, Name), 
					string.Format(Strings.ChangeReservationStatus, Name));
			}
		}

		/// <summary>
		/// The status value is captured at call time, so a later status change does not alter an
		/// update that is already queued.
		/// </summary>
		private void SetStatusToShell(ServerStatusEnum serverStatus)
		{
			// Normal is the priority of BeginInvoke(method, args), which Mono's WindowsBase does not implement.
			m_dispUI.BeginInvoke(DispatcherPriority.Normal, new Action(() => 
			{
				string statusValue = TypeUtilities.GetEnumValueDisplayName(serverStatus, typeof(ServerStatusEnum));
				Shell.Instance.StatusBar.SetReservationStatus(statusValue);
			}));
		}

		/// <summary>
		/// Decision on start: no test channel, or no own address found, gives Undefined and a
		/// ReservationException. Otherwise the helper connects to the other server. A connect with
		/// an error, a connect whose status is false, or a failed connect without error gives
		/// Master. A connect with status true gives Slave and keeps the channel. A failed connect
		/// with an error gives Undefined and throws.
		/// </summary>
		private void CalculateStartServerStatus()
		{
		    // 5 seconds becomes a 5000 client channel timeout; the channel serves as the slave
		    // channel only if this server ends up as Slave and is unregistered in every other
		    // branch.
		    TcpClientChannel testChannel = CreateChannelForReservationOnSlaveMode(5);
            if (testChannel != null)
            {
                var result = GetMasterAndOwnIpAddress(out var masterIpAddress, out var ownIpAddress);
                if (result)
                {
                    m_ownIpAddress = ownIpAddress;
                    ReservationSlaveLog.Trace.TraceData(TraceEventType.Information, 0, String.Format(Strings.OwnIpAddress, m_ownIpAddress));
                    var masterIps = masterIpAddress.ToString();
                    ConnectionSettings settings = new ConnectionSettings(masterIps, m_reserveServicePort, 10, 1);
                    m_slaveModeHelper = new SlaveModeHelper();
                    // The project id and the item digests are sent with the connection.
                    m_slaveModeHelper.Connect(settings, Id, m_projectItemsMD5);
                    if (m_slaveModeHelper.LastConnectResult)
                    {
                        if (m_slaveModeHelper.LastError != null)
                        {
                            ChannelServices.UnregisterChannel(testChannel);
                            m_serverStatus = ServerStatusEnum.Master;                            
                            ReservationMasterLog.Trace.TraceData(TraceEventType.Information, 0, string.Format(Strings.SetServerMode, m_serverStatus));
                            ChangeServerStatusInternal();
                        }
                        else
                        {
                            bool newStatus = m_slaveModeHelper.LastStatus;
                            if (newStatus)
                            {
                                ReservationSlaveLog.Trace.TraceData(TraceEventType.Information, 0, Strings.CreateClientChannelForSlaveMode);
                                // Only the Slave branch keeps the test channel; CloseSlaveChannel
                                // unregisters it when the slave is promoted.
                                m_reserveSlaveChannel = testChannel;
                                m_serverStatus = ServerStatusEnum.Slave;
                                ReservationSlaveLog.Trace.TraceData(TraceEventType.Information, 0, string.Format(Strings.SetServerMode, m_serverStatus));
                                ChangeServerStatusInternal();
                            }
                            else
                            {
                                m_serverStatus = ServerStatusEnum.Master;
                                ReservationMasterLog.Trace.TraceData(TraceEventType.Information, 0, string.Format(Strings.SetServerMode, m_serverStatus));
                                ChannelServices.UnregisterChannel(testChannel);
                                ChangeServerStatusInternal();
                            }
                        }
                    }
                    else
                    {
                        if (m_slaveModeHelper.LastError != null)
                        {
                            ReservationSlaveLog.Trace.TraceData(TraceEventType.Error, 0,
                                m_slaveModeHelper.LastError.Message);
                            m_serverStatus = ServerStatusEnum.Undefined;
                            ChannelServices.UnregisterChannel(testChannel);
                            // Thrown exceptions are caught in OnDesignModeChanging, which then
                            // turns reservation off for the session.
                            throw new ReservationException(m_slaveModeHelper.LastError.Message);
                        }
                        else
                        {
                            m_serverStatus = ServerStatusEnum.Master;
                            ReservationMasterLog.Trace.TraceData(TraceEventType.Information, 0, string.Format(Strings.SetServerMode, m_serverStatus));
                            ChannelServices.UnregisterChannel(testChannel);
                            ChangeServerStatusInternal();
                        }
                    }
                }
                else
                {
                    ReservationSlaveLog.Trace.TraceData(TraceEventType.Error, 0,
                        Strings.ConnectIPAddressException);
                    ChannelServices.UnregisterChannel(testChannel);
                    m_serverStatus = ServerStatusEnum.Undefined;
                    throw new ReservationException(Strings.ConnectIPAddressException +
                                                          "\n" + Strings.ReservationDenied);
                }
            }
            else
            {
                ReservationSlaveLog.Trace.TraceData(TraceEventType.Error, 0,
                    Strings.ConnectCreateSlaveChannel);
                m_serverStatus = ServerStatusEnum.Undefined;
                throw new ReservationException(Strings.ConnectCreateSlaveChannel +
                                                      "\n" + Strings.ReservationDenied);
            }
		}

		private void ChangeServerStatusInternal()
		{
			EventHandler handler = ChangeServerStatus;
			if (handler != null) handler(this, EventArgs.Empty);
		}

	    private void OnByTimerChangeServerStatus()
	    {
	        EventHandler handler = ChangeServerStatus;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
	    }

		public bool IsServerStatusSlave()
		{
			if (this.m_serverStatus == ServerStatusEnum.Slave)
			{
				return true;
			}
			return false;
		}

        public bool IsServerStatusMaster()
        {
            if (this.m_serverStatus == ServerStatusEnum.Master)
            {
                return true;
            }
            return false;
        }

		#region Ping master server

		public void InitPingMasterServer()
		{
			EnsurePingMasterServerTimerCreated();
		}

		private void EnsurePingMasterServerTimerCreated()
		{
			// Double-checked creation under its own lock, so concurrent callers create the timer
			// once; a later call only stamps the last-ping time again.
			if (m_pingMasterServerTimerThread == null)
			{
				lock (m_pingMasterServerSyncObject)
				{
					if (m_pingMasterServerTimerThread == null)
					{
						m_lastPingMasterServer = DateTime.MinValue;
						// Receives 1000 × the period, e.g. 15 seconds gives 15000; Instance must
						// already be set because its name labels the thread.
						m_pingMasterServerTimerThread = new TimerThread(0, 1000*m_pingMasterServerPeriod,
						                                                string.Format(
						                                                    "Ralvatix.ObjectModel.ProjectManaging.Project.PingMasterServerThread[{0}]",
						                                                    Instance.Name));
						m_pingMasterServerTimerThread.Tick += OnPingMasterServerTimerThreadTick;
						m_pingMasterServerTimerThread.Start();
						m_pingMasterServerTimerThread.Stopped += OnPingMasterServerTimerThreadOnStopped;
						
					}
				}
			}
			// The tick handler measures elapsed time from this stamp.
			m_lastPingMasterServer = DateTime.UtcNow;
			ReservationSlaveLog.Trace.TraceData(TraceEventType.Information, 0, Strings.PingMasterServerTimerCreated);
		}

		private void OnPingMasterServerTimerThreadOnStopped(object sender, EventArgs eventArgs)
		{
			ReservationSlaveLog.Trace.TraceData(TraceEventType.Information, 0, Strings.PingMasterServerTimerStopped);
			SetStatusToShell(m_serverStatus);
			// Only an Undefined status, as set by ChangeServerStatusToMaster, promotes: the slave
			// channel closes, the slave workers stop, the status becomes Master, the master
			// channel opens and the change is announced. Other statuses only refresh the status
			// bar.
			if (m_serverStatus == ServerStatusEnum.Undefined)
			{
				CloseSlaveChannel();
				m_reservationInputUserValuesService.StopSlaveWorking();
				m_reservationAckService.StopSlaveWorking();
				m_reservationAlarmLogService.StopSlaveWorking();
				m_reservationDataSourcesParametersService.StopSlaveWorking();
				m_serverStatus = ServerStatusEnum.Master;
				InitMasterMode();
				ChangeServerStatusInternal();
			}
		}
		private void CloseSlaveChannel()
		{
		    ChannelServices.UnregisterChannel(m_reserveSlaveChannel);
			ReservationSlaveLog.Trace.TraceData(TraceEventType.Information, 0, Strings.CloseSlaveChannel);
		}

		private void OnPingMasterServerTimerThreadTick(object sender,  EventArgs e)
		{
			try
			{
                DateTime nowDateTime = DateTime.UtcNow;
				// Only a slave checks, and only once a full period has passed since the last
				// Master answer.
				if ((Math.Abs((nowDateTime - m_lastPingMasterServer).TotalSeconds) >= m_pingMasterServerPeriod) && IsServerStatusSlave())
				{
                    ReservationSlaveLog.Trace.TraceData(TraceEventType.Information, 0, String.Format(Strings.CheckMasterServerFromSlave));
					m_slaveModeHelper.CheckMasterServer(out var statusValue);
					// A Master answer stamps the time and resets the failure counter; any other
					// answer counts a failure without stamping, so the next ticks check again
					// until the master answers or three failures in a row trigger the promotion.
					if (statusValue == ServerStatusEnum.Master)
					{
                        m_lastPingMasterServer = nowDateTime;
                        m_failConnectCount = 0;
                        ReservationSlaveLog.Trace.TraceData(TraceEventType.Information, 0, 
                            string.Format(Strings.GetMasterServerStatus, statusValue.ToString(), nowDateTime, m_failConnectCount));
					}
					else
					{
                        m_failConnectCount = m_failConnectCount + 1;
                        ReservationSlaveLog.Trace.TraceData(TraceEventType.Information, 0,
                            string.Format(Strings.GetMasterServerStatus, statusValue.ToString(), nowDateTime, m_failConnectCount));
					    if (m_failConnectCount == ChangeStatusDisconnectMax)
					    {
					        ReservationSlaveLog.Trace.TraceData(TraceEventType.Information, 0, 
					            string.Format(Strings.FailConnectCount, m_failConnectCount));
					        ChangeServerStatusToMaster();
					    }
					}
				}
			}
			catch (Exception ex)
			{
				ReservationSlaveLog.Trace.TraceData(TraceEventType.Error, 0, ex);
			}
		}

		private void DisposePingMasterServerTimer()
		{
			if (m_pingMasterServerTimerThread != null)
			{
				m_pingMasterServerTimerThread.Dispose();
				m_pingMasterServerTimerThread = null;
			}
		}

		#endregion Ping master server

		public void CopyProjectTo(string filePath)
		{
			Constraints.CheckNotNull(filePath, "filePath");
			string tmp = m_fileName;
			string tmpName = m_name;
			// Name and file name switch to the copy before copying, and m_isDirty stays true even
			// if the copy fails.
			m_fileName = filePath;
			m_name = Path.GetFileNameWithoutExtension(m_fileName);
			m_isDirty = true;
			try
			{
				// File.Copy does not overwrite, so an existing target raises IOException and both
				// values are restored.
				File.Copy(PathMacroses.ProcessPathMacroses(tmp), PathMacroses.ProcessPathMacroses(filePath));
				ProjectItems.ForEach(delegate(IProjectItem item)
										 	{
												var localItem = item as LocalProjectItem;
												// Only local items whose file name contains no path
												// macro are copied along into the copy's folder;
												// macro-based items stay where they are.
												if (localItem != null &&
												    CheckProjItemPath(localItem.m_fileName))
												{
													localItem.CopyProjectItemTo(Path.GetDirectoryName(m_fileName), Path.GetDirectoryName(PathMacroses.ProcessPathMacroses(tmp)));
												}
											});
			}
			catch (IOException ex)
			{
				m_fileName = tmp;
				m_name = tmpName;
				throw new InvalidOperationException(string.Format(Strings.Cannot_copy_file, filePath), ex);
			}

			// Only FileNameChanged is raised, although the name also changed.
			PropertyChangedEventHandler handler = FileNameChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs("FileName"));
			}
		}

		/// <summary>
		/// True when the path has no macro, meaning the item lives beside the project file.
		/// </summary>
		private static bool CheckProjItemPath(string fileNeme)
		{
			if (!PathMacroses.IsMustProcessPathMacroses(fileNeme))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Intialize the project.
		/// </summary>
		private void Intialize()
		{
			// Every service registers before any service initializes, then Opened fires; library
			// items come first in both passes.
			List<IProjectItemControlService> services = GetProjectItemControlServices();

			foreach (IProjectItemControlService service in services)
			{
				service.Register();
			}

			foreach (IProjectItemControlService  service in services)
			{
				service.Initialize();
			}

			EventHandler handler = Opened;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		private void RefreshLocalItemsVersionsTable()
		{
			// Two passes: an id-to-version table of all local items is built first, then every
			// local item receives the same array of it; a duplicate id keeps the last version
			// seen.
			Dictionary<Guid, int> projectItemsVersionsTable =
				new Dictionary<Guid, int>(ProjectItems.Count);
			foreach (IProjectItem projItem in ProjectItems)
			{
				LocalProjectItem locProjectItem = projItem as LocalProjectItem;
				if (locProjectItem != null)
				{
					projectItemsVersionsTable[locProjectItem.Id] = locProjectItem.VersionNumber;
				}
			}
			KeyValuePair<Guid, int>[] items = Utilities.DictionaryToKeyValuePairArray(projectItemsVersionsTable);
			foreach (IProjectItem projItem in ProjectItems)
			{
				LocalProjectItem locProjectItem = projItem as LocalProjectItem;
				if (locProjectItem != null)
				{
					locProjectItem.SetProjectItemsVersionsTable(items);
				}
			}
		}

		private void CompleteLoading()
		{
			// Each step runs across all services before the next: CompleteLoading, Register,
			// Initialize, ResetDirty, so loading does not leave items dirty.
			List<IProjectItemControlService> services = GetProjectItemControlServices();

			foreach (IProjectItemControlService service in services)
			{
				service.CompleteLoading();
			}

			foreach (IProjectItemControlService service in services)
			{
				service.Register();
			}

			foreach (IProjectItemControlService service in services)
			{
				service.Initialize();
			}
			foreach (IProjectItemControlService service in services)
			{
				service.ResetDirty();
			}

			EventHandler handler = Opened;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}

			// Versions are checked after Opened, with the tag descriptor types gathered from all
			// local items.
			IDictionary<Guid, TagDescriptorType> tagDescriptorTypes = this.GetTagDescriptorTypes();
			foreach (IProjectItem projItem in ProjectItems)
			{
				var locProjectItem = projItem as LocalProjectItem;
				if (locProjectItem != null && locProjectItem.ProjectItemType == ProjectItemType.Normal)
				{
					locProjectItem.CheckVersions(tagDescriptorTypes);
				}
			}
		}

		public void InitAutobackup(int savingPeriod)
		{
			EnsureAutobackupTimerCreated(savingPeriod);
		}

		private void EnsureAutobackupTimerCreated(int savingPeriod)
		{
			// The period is stored on every call, but only the first call creates the timer; a
			// later call changes the period checked by the tick handler, not the value the
			// existing timer was given.
			m_backupSavingPeriod = savingPeriod;
			if (m_autobackupTimerThread == null)
			{
				lock (m_syncObject)
				{
					if (m_autobackupTimerThread == null)
					{
						m_lastBackupTime = DateTime.MinValue;
						// Receives 60000 × the period, so 30 minutes gives 1800000.
						m_autobackupTimerThread = new TimerThread(0, 60000*m_backupSavingPeriod,
						                                          string.
						                                          	Format(
						                                          	"Ralvatix.ObjectModel.ProjectManaging.Project.AutobackupTimerThread[{0}]",
						                                          	Instance.Name));
						m_autobackupTimerThread.Tick += OnAutobackupTimerThreadTick;
						m_autobackupTimerThread.Start();
					}
				}
			}
			m_lastBackupTime = DateTime.UtcNow;
		}

		private void OnAutobackupTimerThreadTick(object sender, EventArgs e)
		{
			try
			{
				DateTime now = DateTime.UtcNow;
				// Backs up only when the stored period has passed since the last backup; the stamp
				// moves forward only after a successful backup.
				if (Math.Abs((now - m_lastBackupTime).TotalMinutes) >= m_backupSavingPeriod)
				{
					Project project = Instance;
					if (project != null)
					{
						string fileName = Path.GetDirectoryName(project.FileName);
						// Backups go to a Backup folder beside the project file, which is created
						// when missing.
						string directoryName = fileName + "\\Backup";
						DirectoryInfo directory = Directory.CreateDirectory(directoryName);
						
						// Slots run 1, 2, 3, and after slot 3 the index resets to 0, so the next
						// backup uses slot 1 again.
						m_backupIndex++;
						var currentIndex = m_backupIndex;
						BackUpHelper.SaveBackUp(project, directory.FullName, currentIndex);
		
						// The backup is taken before Save, so it holds the previously saved state.
						project.Save();
						if (m_backupIndex == 3)
						{
						    m_backupIndex = 0;
						}
						m_lastBackupTime = now;
					}
				}
			}
			catch (IOException ex)
			{
				// An IOException is wrapped and rethrown on the timer thread.
				throw new InvalidOperationException(Strings.CannotCreateBackup, ex);
			}
		}

		private void DisposeAutobackupTimer()
		{
			if (m_autobackupTimerThread != null)
			{
				m_autobackupTimerThread.Dispose();
				m_autobackupTimerThread = null;
			}
		}

		private IDictionary<Guid, TagDescriptorType> GetTagDescriptorTypes()
		{
			// Gathers every tag descriptor type from the trees of all local items, not only Normal
			// ones; a later item overwrites an earlier entry with the same id.
			IDictionary<Guid, TagDescriptorType> tagDescriptorTypesTable = new Dictionary<Guid, TagDescriptorType>();
							
			foreach (IProjectItem item in ProjectItems)
			{
				LocalProjectItem localProjectItem = item as LocalProjectItem;
				if (localProjectItem != null)
				{
					TagDescriptorTypeTree tagDescriptorTypesTree = 
                        (TagDescriptorTypeTree)localProjectItem.GetTreeByTreeId(TagDescriptorTypeTree.TreeId);
					if (tagDescriptorTypesTree != null)
					{
						EnumerateTagDescriptorTypes(tagDescriptorTypesTable, tagDescriptorTypesTree.RootNode);
					}
				}
			}

		    return tagDescriptorTypesTable;
		}

	    private static void EnumerateTagDescriptorTypes(IDictionary<Guid, TagDescriptorType> tagDescriptorTypesTable, ObjectTreeNode parentNode)
		{
			foreach (TagDescriptorTypeTreeNode node in parentNode.Nodes)
			{
                // A node that stores an object is recorded under its node id; a node without one
                // is treated as a folder and searched recursively.
                if (node.StoredObject != null)
                {
                    tagDescriptorTypesTable[node.Id] = node.StoredObject;
                }
                else
				{
					EnumerateTagDescriptorTypes(tagDescriptorTypesTable, node);
				}
			}			                                                                            
		}

		private void EnsureStartedIfNecessary(IProjectItem item)
		{
			// Starts an added item only if it is still in design mode while the project is running
			// or imitating, using the same four phases as a full start.
			if (item.IsDesignMode)
			{
				if (!IsDesignMode || IsImitation)
				{
					IProjectItemControlService sevice = (IProjectItemControlService) item.GetService(typeof (IProjectItemControlService));
					sevice.SetProjectItemState(ProjectItemState.BeforeCreating);
					sevice.SetProjectItemState(ProjectItemState.Creating);
					sevice.SetProjectItemState(ProjectItemState.Binding);
					sevice.SetProjectItemState(ProjectItemState.Starting);
				}
			}
		}

		private static void EnsureStopped(IProjectItem item)
		{
			// Stops a removed item only if it is running, with the same two phases as a full stop.
			if (!item.IsDesignMode)
			{
				IProjectItemControlService sevice = (IProjectItemControlService) item.GetService(typeof (IProjectItemControlService));
				sevice.SetProjectItemState(ProjectItemState.Stopping);
				sevice.SetProjectItemState(ProjectItemState.Clearing);
			}
		}

		private List<IProjectItemControlService> GetProjectItemControlServices()
		{
			List<IProjectItemControlService> services = new List<IProjectItemControlService>(ProjectItems.Count);

			// Fisrtly we should to register ProjectItems with LibraryItemType.
			ProjectItems.ForEach(delegate(IProjectItem item)
									 	{
											var service = (IProjectItemControlService)item.GetService(typeof(IProjectItemControlService));
											if (item.ProjectItemType == ProjectItemType.Library && service != null)
											{
												services.Add(service);
											}
									 	});
			// Second pass appends every non-library item's service in collection order; items
			// without a control service are left out in both passes.
			ProjectItems.ForEach(delegate(IProjectItem item)
									 	{
											var service = (IProjectItemControlService)item.GetService(typeof(IProjectItemControlService));
											if (item.ProjectItemType != ProjectItemType.Library && service != null)
											{
												services.Add(service);
											}
									 	});

			return services;
		}

		#region DataMembers
	
		#region Class Services
		
		/// <summary>
		/// Password protection for the project: the hash lives in the owner, and the temporary
		/// unlock flag starts false on every new project.
		/// </summary>
		private class Services : IProtectionService
		{
			private readonly Project   m_owner;
			private          bool      m_isTemporaryUnlocked;

			public Services(Project owner)
			{
				m_owner     = owner;
			}
			
			public event PropertyChangedEventHandler IsProtectedChanged;
			
			public bool IsProtected
			{
				// Protected means any non-empty hash.
				get { return m_owner.m_passwordHash.Length != 0; }
			}
			
			public bool IsTemporaryUnlocked
			{
				get { return m_isTemporaryUnlocked; }
			}

			public bool IsBrowsingProtect
			{
				get { return m_owner.m_IsBrowsingProtect; }
			}

			public String PasswordHash
			{
				get { return m_owner.m_passwordHash;}
			}

			public String CopyPasswordHash
			{
				get {throw new NotImplementedException(); }
			}

			public string ProjectNumber
			{
				get {throw new NotImplementedException(); }
			}

			public bool                      Lock(string oldPassword, string newPassword, bool isBrowsingProtect)
			{
				if (!m_owner.IsDesignMode)
				{
					throw new InvalidOperationException(Strings.NotSupported_RuntimeMode);
				}
				if (oldPassword == null)
				{
					throw new ArgumentNullException("oldPassword", Strings.ArgumentNull);
				}
				if (newPassword == null)
				{
					throw new ArgumentNullException("newPassword", Strings.ArgumentNull);
				}
				// When a password is set, the old one must hash to it, otherwise the call returns
				// false and changes nothing; on an unprotected project any old password passes.
				if (m_owner.m_passwordHash.Length != 0 && !StringUtilities.ComputeSHA1Hash((oldPassword)).Equals(m_owner.m_passwordHash))
				{
					return false;
				}
				// An empty new password removes protection and browsing protection together;
				// otherwise the SHA1 hash of the new password is stored with the given browsing
				// flag.
				if (newPassword.Length == 0)
				{
					m_owner.m_passwordHash = "";
					m_owner.m_IsBrowsingProtect = false;
				}
				else
				{
					m_owner.m_passwordHash = StringUtilities.ComputeSHA1Hash(newPassword);
					m_owner.m_IsBrowsingProtect = isBrowsingProtect;
				}
				// Children are updated with the same passwords, then the temporary unlock ends and
				// IsReadOnlyChanged fires.
				LockChilds(oldPassword, newPassword, isBrowsingProtect);
				m_isTemporaryUnlocked = false;
				OnIsProtectedChanged();
				return true;
			}

			public bool                      Unlock(string password)
			{
				if (!m_owner.IsDesignMode)
				{
					throw new InvalidOperationException(Strings.NotSupported_RuntimeMode);
				}
				if (password == null)
				{
					throw new ArgumentNullException("password", Strings.ArgumentNull);
				}
				// An unprotected project reports success at once without touching its items.
				if (m_owner.m_passwordHash.Length == 0)
				{
					return true;
				}
				if (!StringUtilities.ComputeSHA1Hash(password).Equals(m_owner.m_passwordHash))
				{
					return false;
				}
				// A correct password unlocks only until RevertUnlock or the next Lock.
				m_isTemporaryUnlocked = true;
				UnlockChilds(password);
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

			public void                      RevertUnlock()
			{
				if (!m_owner.IsDesignMode)
				{
					throw new InvalidOperationException(Strings.NotSupported_RuntimeMode);
				}
				
				m_isTemporaryUnlocked =  false;
				RevertUnlockChilds();
				OnIsProtectedChanged();
			}

			private void OnIsProtectedChanged()
			{
				PropertyChangedEventHandler handler = IsProtectedChanged;
				if (handler != null) 
					handler(this, new PropertyChangedEventArgs("IsProtected"));

				// The project is marked dirty even for Unlock and RevertUnlock, and
				// IsReadOnlyChanged is raised because IsReadOnly depends on protection.
				m_owner.m_isDirty = true;
				m_owner.OnIsReadOnlyChanged();
			}

			private void LockChilds(string oldPassword, string newPassword, bool isBrowsingProtect)
			{
				m_owner.ProjectItems.ForEach(
					delegate(IProjectItem item)
					 	{
							var service = (IProtectionService)item.GetService(typeof(IProtectionService));
							if (service != null)
							{
								// Only items with no password or the same old password are locked,
								// so an item protected with a different password keeps it.
								if (service.PasswordHash.Length == 0 ||
								    StringUtilities.ComputeSHA1Hash((oldPassword)).Equals(service.PasswordHash))
								{
									service.Lock(oldPassword, newPassword, isBrowsingProtect);
								}
							}
						});		
			}

			private void UnlockChilds(string password)
			{
				m_owner.ProjectItems.ForEach(delegate(IProjectItem item)
														{
															var service = (IProtectionService)item.GetService(typeof(IProtectionService));
															if (service != null)
															{
																if (service.PasswordHash.Length == 0 ||
																    StringUtilities.ComputeSHA1Hash((password)).Equals(service.PasswordHash))
																{
																	service.Unlock(password);
																}
															}
														});
			}

			private void RevertUnlockChilds()
			{
				m_owner.ProjectItems.ForEach(delegate(IProjectItem item)
														{
															var service = (IProtectionService)item.GetService(typeof(IProtectionService));
															if (service != null)
															{
																// Items are reverted when they have no password or
																// the project's current hash.
																if (service.PasswordHash.Length == 0 ||
																   m_owner.m_passwordHash.Equals(service.PasswordHash))
																{
																	service.RevertUnlock();
																}
															}
														});
			}
		}
		#endregion Class Services
		
		/// <summary>
		/// Runtime user management: logins per client id, active role counts per client, and
		/// permission decisions that walk from an action's security object up through its owners.
		/// </summary>
		public sealed class RuntimeSecurityService : IRuntimeSecurityObject , ILoginUser, ISecurityPremissions
		{
			/// <summary>
			/// One logged-in user per client id; a second login for the same client is refused.
			/// </summary>
			public Dictionary<Guid, ProjectUser> m_clientsId2Users = new Dictionary<Guid, ProjectUser>();
			private readonly Project m_owner;
			private ProjectUser      m_lastUser;
			private readonly  List<ProjectUser>  m_loginUsers;
			/// <summary>
			/// Client id to role id to count, where the count is the number of sources granting the
			/// role. A role held directly and through a group has count 2, and removing one source
			/// leaves it active.
			/// </summary>
			private readonly  Dictionary<Guid, Dictionary<Guid, int>>    m_rolesIds;
			private readonly LoginAttemptCounter m_LoginAttemptCounter;

			enum Premission
			{
				Allowed,
				Unallowed,
				Undefined
			}

			public RuntimeSecurityService(Project owner)
			{
				m_owner = owner;
				m_loginUsers = new List<ProjectUser>();
				m_rolesIds = new Dictionary<Guid, Dictionary<Guid, int>>();
				m_LoginAttemptCounter = new LoginAttemptCounter();
			}

			public string[] ProjectUsers
			{
				get { return GetUserNames(m_owner.SecuritySettings.Users);}
			}

			public Guid ClientId
			{
				get
				{
					return m_owner.ClientId;
				}
			}

			public IProjectRole[] ProjectRoles
			{
				get { return m_owner.SecuritySettings.Roles.OfType<IProjectRole>().ToArray(); }
			}

			public bool IsProtected
			{
				// Security here means any project users exist, which is separate from the password
				// protection in Services.
				get { return m_owner.SecuritySettings.Users.Count > 0; }
			}

			public bool IsEditUsersRuntime
			{
				get { return m_owner.SecuritySettings.IsEditUsersRuntime; }
			}

			public IProjectUser GetCurrentUserPerClient(Guid clientId)
			{
				if (m_clientsId2Users.ContainsKey(clientId))
					return m_clientsId2Users[clientId];
				return null;
			}

			public event EventHandler<UserEventArgs> LoginUserChanged;

			public IProjectUser LastUser
			{
				get { return m_lastUser; }
			}

			public IProjectUser GetUser(string userName)
			{
				if (string.IsNullOrEmpty(userName))
				{
					return null;
				}
				return
					(IProjectUser)
					m_owner.SecuritySettings.Users.Find(delegate(ProjectUser item) { return item.Name == userName; });
			}

			public string[] LoginUsers
			{
				// Only entries for the current instance's ClientId are listed, so at most one
				// name.
				get { return GetUserNames(m_clientsId2Users); }
			}

			public void LoginUser(bool isLocal, string ipAddress, Guid clientId, string name, Byte[] hashPassword)
			{
				Ralvatix.Tools.HostFramework.HostConfiguration.Instance.ApplyLanguageToThread();
				// With no users defined, the login returns silently and nothing is recorded.
				if (m_owner.SecuritySettings.Users.Count < 1)
				{
					return;
				}

				var user = m_owner.SecuritySettings.GetUser(name);
				ThrowIfLoginFailed(isLocal, ipAddress, clientId, name, hashPassword, user);
				
				m_LoginAttemptCounter.Reset(name);
				// The last user is set before the duplicate-client check, so it changes even when
				// this login is then refused.
				m_lastUser = user;

				bool canTryConnect = false;
				// Same test as ContainsKey in the other overload.
				foreach (var ckl in m_clientsId2Users)
				{
					if (ckl.Key == clientId)
						canTryConnect = true;
				}

				if (!canTryConnect)
				{
					m_loginUsers.Add(user);
					m_clientsId2Users.Add(clientId, user);
					SendMessage(string.Format(Strings.LoginUser, name));
					AddRoles(user, clientId);
					OnUserChanged(user, UserAction.Login);
				}
				else
				{
					SendMessage(Strings.AnotherUserHasBeenLogined);
					throw new ProjectSecurityException(Strings.AnotherUserHasBeenLogined);
				}
			}

			public void LoginUser(bool isLocal, string ipAddress, Guid clientId, string name, string password)
			{
				Ralvatix.Tools.HostFramework.HostConfiguration.Instance.ApplyLanguageToThread();
				if (m_owner.SecuritySettings.Users.Count < 1)
				{
					return;
				}

				var user = m_owner.SecuritySettings.GetUser(name);
				ThrowIfLoginFailed(isLocal, ipAddress, clientId, name, password, user);
				
				m_LoginAttemptCounter.Reset(name);
				m_lastUser = user;

				if (!m_clientsId2Users.ContainsKey(clientId))
				{
					m_loginUsers.Add(user);
					m_clientsId2Users.Add(clientId, user);
					SendMessage(string.Format(Strings.LoginUser, name));
					AddRoles(user, clientId);
					OnUserChanged(user, UserAction.Login);
				}
				else
				{
					SendMessage(Strings.AnotherUserHasBeenLogined);
					throw new ProjectSecurityException(Strings.AnotherUserHasBeenLogined);
				}
			}

			/// <summary>
			/// An unknown user records an attempt and fails. Otherwise the password is checked by
			/// an LDAP bind with Negotiate, the user's domain account and domain; only
			/// LdapException counts as a wrong password, and other exceptions propagate.
			/// </summary>
			private void ThrowIfLoginFailed(bool isLocal, string ipAddress, Guid clientId, string name, string password, ProjectUser user)
			{
				if (user == null)
				{
					SendMessage(Strings.UserNameOrPasswordAreNotValid, 2, 500, 4);
					m_LoginAttemptCounter.SetAttemptTime(name);
					Log.TraceError(Log.System, new ProjectSecurityException(string.Format(Strings.UserNameOrPasswordAreNotValidException, ipAddress, name)), null, false);
					throw new ProjectSecurityException(Strings.UserNameOrPasswordAreNotValid);
				}
				bool loginSuccess;
				try
				{
					using (var ldapConnection = new System.DirectoryServices.Protocols.LdapConnection(
					      new System.DirectoryServices.Protocols.LdapDirectoryIdentifier((string) null, false, false)))
					{
						var credential = new NetworkCredential(user.DomainUser, password, user.DomainName);
						ldapConnection.Credential = credential;
						ldapConnection.AuthType = System.DirectoryServices.Protocols.AuthType.Negotiate;
						ldapConnection.Bind(credential);
						loginSuccess = true;
					}
				}
				catch (System.DirectoryServices.Protocols.LdapException)
				{
					loginSuccess = false;
				}

				if (!loginSuccess)
				{
					// An attempt is recorded when retries are not yet used up or the timeout has
					// elapsed; then IsRetriesElapsed true with IsTimeOutElapsed false means
					// locked.
					if (!m_LoginAttemptCounter.IsRetriesElapsed(user.Name)
						|| m_LoginAttemptCounter.IsTimeOutElapsed(user.Name))
					{
						m_LoginAttemptCounter.SetAttemptTime(name);
					}
					if ((!m_LoginAttemptCounter.IsTimeOutElapsed(user.Name)) && (m_LoginAttemptCounter.IsRetriesElapsed(name)))
					{
						SendMessage(string.Format(Strings.AccountLocked, user.Name), 2, 500, 4);
						Log.TraceError(Log.System, new ProjectSecurityException(string.Format(Strings.AccountLocked, user.Name)), null, false);
						throw new ProjectSecurityException(Strings.LoginDisabled);
					}
					else
					{
						SendMessage(Strings.UserNameOrPasswordAreNotValid, 2, 500, 4);
						Log.TraceError(Log.System, new ProjectSecurityException(string.Format(Strings.UserNameOrPasswordAreNotValidException, ipAddress, name)), null, false);
						throw new ProjectSecurityException(Strings.UserNameOrPasswordAreNotValid);
					}
				}

				// Even a correct password is refused while the account is locked.
				if ((!m_LoginAttemptCounter.IsTimeOutElapsed(name)) && (m_LoginAttemptCounter.IsRetriesElapsed(name)))
				{
						SendMessage(string.Format(Strings.AccountLocked, user.Name), 2, 500, 4);
						Log.TraceError(Log.System, new ProjectSecurityException(string.Format(Strings.AccountLocked, user.Name)), null, false);
						throw new ProjectSecurityException(Strings.LoginDisabled);
				}
			}

			private void ThrowIfLoginFailed(bool isLocal, string ipAddress, Guid clientId,  string name, Byte[] hashPassword, ProjectUser user)
			{
				if (user == null)
				{
					SendMessage(Strings.UserNameOrPasswordAreNotValid, 2, 500, 4);					
					m_LoginAttemptCounter.SetAttemptTime(name);
					Log.TraceError(Log.System, new ProjectSecurityException(string.Format(Strings.UserNameOrPasswordAreNotValidException,ipAddress, name)), null, false);
					throw new ProjectSecurityException(Strings.UserNameOrPasswordAreNotValid);
				}

				// Same flow as the LDAP variant, but compares the stored password hash with the
				// given hash.
				if (!ArrayUtilities.Compare(user.HashPassword, hashPassword))
				{
					if (!m_LoginAttemptCounter.IsRetriesElapsed(user.Name)
						|| m_LoginAttemptCounter.IsTimeOutElapsed(user.Name))
					{
						m_LoginAttemptCounter.SetAttemptTime(name);
					}
					if ((!m_LoginAttemptCounter.IsTimeOutElapsed(user.Name)) && (m_LoginAttemptCounter.IsRetriesElapsed(name)))
					{
						SendMessage(string.Format(Strings.AccountLocked, user.Name), 2, 500, 4);
						Log.TraceError(Log.System, new ProjectSecurityException(string.Format(Strings.AccountLocked,user.Name)), null, false);
						throw new ProjectSecurityException(Strings.LoginDisabled);
					}
					else
					{
						SendMessage(Strings.UserNameOrPasswordAreNotValid, 2, 500, 4);
						Log.TraceError(Log.System, new ProjectSecurityException(string.Format(Strings.UserNameOrPasswordAreNotValidException, ipAddress, name)), null, false);
						throw new ProjectSecurityException(Strings.UserNameOrPasswordAreNotValid);
					}
				}
				if ((!m_LoginAttemptCounter.IsTimeOutElapsed(name)) && (m_LoginAttemptCounter.IsRetriesElapsed(name)))
				{
						SendMessage(string.Format(Strings.AccountLocked, user.Name), 2, 500, 4);
						Log.TraceError(Log.System, new ProjectSecurityException(string.Format(Strings.AccountLocked, user.Name)), null, false);
						throw new ProjectSecurityException(Strings.LoginDisabled);
				}
			}

			/// <summary>
			/// Checks credentials without recording attempts, logging in or adding roles; any
			/// exception, and a project without users, returns false.
			/// </summary>
			public bool                       CheckPassword(bool isLocal, string ipAddress, string name, Byte[] hashPassword)
			{
				try
				{
					Ralvatix.Tools.HostFramework.HostConfiguration.Instance.ApplyLanguageToThread();
					if (m_owner.SecuritySettings.Users.Count < 1)
					{
						return false;
					}

					var user = m_owner.SecuritySettings.GetUser(name);
					ThrowIfCheckPasswordFailed(isLocal, ipAddress, name, hashPassword, user);
					
					SendMessage(string.Format(Strings.LoginUser, name));
					return true;
				}
				catch (ProjectSecurityException)
				{
					return false;
				}
				catch (Exception)
				{
					return false;
				}
			}

			private void ThrowIfCheckPasswordFailed(bool isLocal, string ipAddress, string name, Byte[] hashPassword, ProjectUser user)
			{
				if (user == null)
				{
					SendMessage(Strings.UserNameOrPasswordAreNotValid, 2, 500, 4);
					Log.TraceError(Log.System, new ProjectSecurityException(string.Format(Strings.UserNameOrPasswordAreNotValidException, ipAddress, name)), null, false);
					throw new ProjectSecurityException(Strings.UserNameOrPasswordAreNotValid);
				}

				if (!ArrayUtilities.Compare(user.HashPassword, hashPassword))
				{
					SendMessage(Strings.UserNameOrPasswordAreNotValid, 2, 500, 4);
					Log.TraceError(Log.System, new ProjectSecurityException(string.Format(Strings.UserNameOrPasswordAreNotValidException, ipAddress, name)),  null, false);
					throw new ProjectSecurityException(Strings.UserNameOrPasswordAreNotValid);
				}
			}

			public void LogoffUser(bool isLocal, string name, Guid clientId)
			{
				// Unknown names throw; roles are removed for the given client, and one matching
				// entry leaves the login list.
				var user = m_owner.SecuritySettings.GetUser(name);
				if (user == null)
				{
					throw new ProjectSecurityException(Strings.UserNotExistInSystem);
				}
				RemoveRoles(user, clientId);
				m_loginUsers.Remove(user);
				m_LoginAttemptCounter.RemoveLoginedUser(name);
				if (m_clientsId2Users.ContainsKey(clientId))
				{
					m_clientsId2Users.Remove(clientId);
				}
				SendMessage(string.Format(Strings.LogoffUser, name));
				OnUserChanged(user, UserAction.Logoff);
			}

			public bool CheckPremission(SecurityObjectCollection securityObjects, string actionName, object owner)
			{
				// Everything is allowed in design mode or imitation, and when no users are
				// defined.
				if (m_owner.IsImitation ||
				    m_owner.IsDesignMode)
				{
					return true;
				}
				
				if (m_owner.SecuritySettings.Users.Count < 1)
				{
					return true;
				}
                
				// Uses the roles of this project's own ClientId; a client that is not logged in
				// gets an empty set, which makes any configured restriction Unallowed.
				Dictionary<Guid, int> activeRoles = m_rolesIds.ContainsKey(ClientId) ? m_rolesIds[ClientId] : new Dictionary<Guid, int>();
				return CheckPremission(securityObjects, actionName, owner, activeRoles.Keys);
			}

			public bool CheckPremissionForUsers(string[] userNames, SecurityObjectCollection securityObjects, string actionName, object owner)
			{
				if (m_owner.SecuritySettings.Users.Count < 1)
				{
					return true;
				}

				// Unions direct roles and group roles of every named user that exists; direct
				// roles are added without deduplication.
				var rolesIds = new List<Guid>();

				foreach (var userName in userNames)
				{
					var user = m_owner.SecuritySettings.GetUser(userName);
					if (user != null)
					{
						rolesIds.AddRange(user.RolesId);
						foreach (var groupId in user.RolesGroupsId)
						{
							var rolesGroup = m_owner.SecuritySettings.GetRolesGroup(groupId);
							foreach (var roleId in rolesGroup.RolesId)
							{
								if (!rolesIds.Contains(roleId))
								{
									rolesIds.Add(roleId);
								}
							}
						}
					}
				}

				return CheckPremission(securityObjects, actionName, owner, rolesIds);
			}

			/// <summary>
			/// Includes users logged in from every client, not only this one.
			/// </summary>
			public bool CheckPermissionsForLoggedUsers(SecurityObjectCollection securityObjects, string actionName, object owner)
			{
				List<string> userNames = new List<string>();
				foreach (ProjectUser user in m_loginUsers)
				{
					userNames.Add(user.Name);
				}

				return CheckPremissionForUsers(userNames.ToArray(), securityObjects, actionName, owner);
			}

			public bool CheckPermissionsForLoggedUsers(Guid сlientId, SecurityObjectCollection securityObjects, string actionName,
														 object owner)
			{
				List<string> userNames = new List<string>();
				foreach (ProjectUser user in m_loginUsers)
				{
					userNames.Add(user.Name);
				}

				return CheckPremissionForUsers(сlientId, userNames.ToArray(), securityObjects, actionName, owner);
			}

		    public void ReloadUsers(List<ProjectUser> newUsers)
			{
				// Users whose id matches are replaced by the new instance, and unknown ones are
				// appended. Users missing from newUsers are kept, so with stored {A,B} and new
				// {A',C} the result holds B, A' and C.
				List<ProjectUser> sUsers = m_owner.SecuritySettings.Users;
                List<ProjectUser> newListUsers = new List<ProjectUser>();
                List<ProjectUser> foundListUsers = new List<ProjectUser>();
				foreach (ProjectUser newUser in newUsers)
				{
					bool isFound = false;
					foreach (ProjectUser user in sUsers)
					{
						if (user.Id == newUser.Id)
						{
                            isFound = true;
                            foundListUsers.Add(user);
                            newListUsers.Add(newUser);
							break;
						}
					}
                    if (!isFound)
                    {
                        newListUsers.Add(newUser);
                    }
				}

			    foreach (ProjectUser sUser in foundListUsers)
			    {
			        m_owner.SecuritySettings.Users.Remove(sUser);
			    }
			    foreach (ProjectUser newUser in newListUsers)
			    {
			        m_owner.SecuritySettings.Users.Add(newUser);
			    }
			}

		    public bool CheckPremissionForUsers(Guid clientId, string[] userNames, SecurityObjectCollection securityObjects, string actionName, object owner)
			{
				if (m_owner.SecuritySettings.Users.Count < 1)
				{
					return true;
				}

				// Ignores the user names: the client's active roles decide, and a client that is
				// not logged in is refused.
				if (!m_rolesIds.ContainsKey(clientId))
				{
					return false;
				}

				return CheckPremission(securityObjects, actionName, owner, m_rolesIds[clientId].Keys);
			}

			private void OnUserChanged(IProjectUser user, UserAction action)
			{
				EventHandler<UserEventArgs> changed = LoginUserChanged;
				if (changed != null)
				{
					changed(this, new UserEventArgs(user, action));
				}
			}

			private void SendMessage(string message)
			{
				Project.SendSimpleEvent(m_owner, string.Format(Strings.ProjectDescription, m_owner.Name), message);
			}

			private void SendMessage(string message, int category, int severity, int groupId)
			{
				Project.SendSimpleEvent(m_owner, string.Format(Strings.ProjectDescription, m_owner.Name), message, category, severity, groupId);
			}

			private void AddRoles(ProjectUser user, Guid clientId)
			{
				AddRolesIds(user.RolesId, clientId);

				foreach (var groupId in user.RolesGroupsId)
				{
					var rolesGroup = m_owner.SecuritySettings.GetRolesGroup(groupId);
					if (rolesGroup != null)
					{
						AddRolesIds(rolesGroup.RolesId, clientId);
					}
				}
				
			}

			private void AddRolesIds(IEnumerable<Guid> ids, Guid clientId)
			{
				if (!m_rolesIds.ContainsKey(clientId))
				{
					m_rolesIds.Add(clientId, new Dictionary<Guid, int>());
				}
				
				foreach (var tmpId in ids)
				{
					if (m_rolesIds[clientId].ContainsKey(tmpId))
					{
						m_rolesIds[clientId][tmpId] += 1;
					}
					else
					{
						m_rolesIds[clientId].Add(tmpId, 1);
					}
				}
			}

			private void RemoveRolesIds(IEnumerable<Guid> ids, Guid clientId)
			{
				// Each granting source lowers the count by one and a role is dropped at zero; a
				// client left with no roles is removed entirely.
				foreach (var tmpId in ids.Where(id => m_rolesIds.ContainsKey(clientId) && m_rolesIds[clientId].ContainsKey(id)))
				{
					if (m_rolesIds[clientId][tmpId] > 1)
					{
						m_rolesIds[clientId][tmpId] -= 1;
					}
					else
					{
						m_rolesIds[clientId].Remove(tmpId);
					}
				}

				if (m_rolesIds.Count > 0 && m_rolesIds.ContainsKey(clientId) && m_rolesIds[clientId].Count == 0)
				{
					m_rolesIds.Remove(clientId);
				}
			}
			
            private void RemoveRoles(ProjectUser user, Guid clientId)
			{
				RemoveRolesIds(user.RolesId, clientId);
				
				foreach (var groupId in user.RolesGroupsId)
				{
					var rolesGroup = m_owner.SecuritySettings.GetRolesGroup(groupId);
					if (rolesGroup != null)
					{
						RemoveRolesIds(rolesGroup.RolesId, clientId);
	                }
				}				
			}
			
            private static String[] GetUserNames(IEnumerable<ProjectUser> users)
			{
				return users.Select(user => user.Name).ToArray();
			}

			private static String[] GetUserNames(IEnumerable<KeyValuePair<Guid, ProjectUser>> users)
			{
				return users.Where(u => u.Key == Instance.ClientId).Select(user => user.Value.Name).ToArray();
			}
			
            private bool CheckPremission(SecurityObjectCollection securityObjects, string actionName, object owner, ICollection<Guid> activeRoles)
			{
				// Order of decision: the action's entry in the given collection, then the owner's
				// own entry, then each ancestor; the first Allowed or Unallowed wins.
				var securityObject = securityObjects[actionName];
				
				Premission premission = GetPremission(securityObject, activeRoles);

				switch (premission)
				{
					case Premission.Allowed:  return true;
					case Premission.Unallowed: return false;
					case Premission.Undefined:
				        {
				            var finalObject = owner as ISecurityObject;
				            if (finalObject != null)
				            {
				                Premission finalPremission = GetPremission(finalObject.SecurityObjects[actionName], activeRoles);
				                switch (finalPremission)
				                {
				                    case Premission.Unallowed: return false;
				                    case Premission.Allowed: return true;
				                }
				            }

				            bool result = CheckPremissionRec(actionName, owner, activeRoles);
				            return result;
				        }
					default:
				        return false;
				}
			}

			/// <summary>
			/// Walks up the Owner chain of a ProjectItemBoundObject; an owner of another type
			/// throws InvalidCastException. If no ancestor decides, the action is allowed.
			/// </summary>
			private bool CheckPremissionRec(string actionName, object protectedObject, ICollection<Guid> activeRoles)
			{	
				var parentProtectedObject = protectedObject as ProjectItemBoundObject;
				if (parentProtectedObject == null)
				{
                    throw new InvalidCastException();
				}
				while ((parentProtectedObject = parentProtectedObject.Owner) != null)
				{
					var securityObject = parentProtectedObject as ISecurityObject;
					if (securityObject != null)
					{
						Premission premission = GetPremission(securityObject.SecurityObjects[actionName], activeRoles);
						switch (premission)
						{
							case Premission.Unallowed: return false;
							case Premission.Allowed:   return true;
							case Premission.Undefined: return CheckPremissionRec(actionName, parentProtectedObject, activeRoles);
						}
					}
				}

				return true;
			}

			/// <summary>
			/// No configured roles gives Undefined. With active roles, a match in allowed gives
			/// Allowed, then a match in unallowed gives Unallowed, then a non-empty allowed list
			/// gives Unallowed. Without active roles, any configuration gives Unallowed. Allowed
			/// {A}, unallowed {B}, active {A,B} gives Allowed; unallowed {B} alone with active {C}
			/// gives Undefined.
			/// </summary>
			private Premission GetPremission(SecurityObject securityObject, ICollection<Guid> activeRoles)
			{
				if (securityObject == null)
				{
					return Premission.Undefined;
				}
				List<Guid> allowedRoles = GetAllowedRoles(securityObject);
				List<Guid> unallowedRoles = GetUnallowedRoles(securityObject);

				if (allowedRoles.Count == 0 &&
				    unallowedRoles.Count == 0)
				{
					return Premission.Undefined;
				}

				if (allowedRoles.Count > 0 ||
				    unallowedRoles.Count > 0)
				{
					if (activeRoles.Count > 0)
					{
						if (allowedRoles.Count > 0 && 
                            allowedRoles.Any(activeRoles.Contains))
						{
							return Premission.Allowed;
						}
						if (unallowedRoles.Count > 0 &&
                            unallowedRoles.Any(activeRoles.Contains))
						{
							return Premission.Unallowed;
						}
						if (allowedRoles.Count > 0)
						{
							return Premission.Unallowed;
						}
					}

					if (activeRoles.Count == 0)
					{
						if (allowedRoles.Count > 0)
						{
							return Premission.Unallowed; 
						}
						if (unallowedRoles.Count > 0)
						{
							return Premission.Unallowed;
						}
					}
				}	
                
				return Premission.Undefined;
			}

			/// <summary>
			/// Direct allowed roles plus the roles of allowed groups, deduplicated; unknown groups
			/// are skipped, and GetUnallowedRoles follows the same rule.
			/// </summary>
			private List<Guid> GetAllowedRoles(SecurityObject securityObject)
			{
				List<Guid> allowedRoles = new List<Guid>();
				foreach (Guid id in securityObject.AllowedRolesId)
				{
					if (!allowedRoles.Contains(id))
					{
						allowedRoles.Add(id);
					}
				}
				foreach (Guid groupId in securityObject.AllowedRolesGroupsId)
				{
					ProjectRolesGroup rolesGroup = m_owner.SecuritySettings.GetRolesGroup(groupId);
					if (rolesGroup == null)
					{
						continue;
					}
					foreach (Guid id in rolesGroup.RolesId)
					{
						if (!allowedRoles.Contains(id))
						{
							allowedRoles.Add(id);
						}
					}
				}
				return allowedRoles;
			}

			private List<Guid> GetUnallowedRoles(SecurityObject securityObject)
			{
				List<Guid> unallowedRoles = new List<Guid>();
				foreach (Guid id in securityObject.UnallowedRolesId)
				{
					if (!unallowedRoles.Contains(id))
					{
						unallowedRoles.Add(id);
					}
				}
				foreach (Guid groupId in securityObject.UnallowedRolesGroupsId)
				{
					ProjectRolesGroup rolesGroup = m_owner.SecuritySettings.GetRolesGroup(groupId);
					if (rolesGroup == null)
					{
						continue;
					}
					foreach (Guid id in rolesGroup.RolesId)
					{
						if (!unallowedRoles.Contains(id))
						{
							unallowedRoles.Add(id);
						}
					}
				}
				
				return unallowedRoles;
			}
		}
		#endregion DataMembers

		#region Implementation of IDisposable

		public void                      Dispose()
		{
			// Runs under the same lock as the factory methods, so no Create or Open can publish a
			// new instance halfway through.
			using (Lock @lock = new Lock(s_sync))
			{
				// The name is taken before teardown for the final trace.
				String s = Name;
				ApplicationHost.Instance.AssemblyResolve -= OnAssemblyResolve;

				m_disposing = true;

				DisposeAutobackupTimer();
				DisposePingMasterServerTimer();
				EventHandler handler = Closed;
				if (handler != null)
				{
					handler(this, EventArgs.Empty);
				}

				// Leaving runtime and imitation here runs the full stop sequence if the project
				// was running, before every service is unregistered.
				IsDesignMode = true;
				IsImitation = false;
				m_isWithDebug = false;
				ProjectItems.ForEach(delegate(IProjectItem item)
									 	{
											IProjectItemControlService sevice = (IProjectItemControlService) item.GetService(
							                                          	typeof (IProjectItemControlService));
							                                 		sevice.Unregister(false);
									 	});
				s_Instance = null;
				ObjectModelLog.Trace.TraceData(TraceEventType.Information, 0, string.Format(Strings.CloseProjectComplited, s));
			}
		}

		#endregion

		#region Implementation of IReadOnlyState

		[LDisplayName("IsReadOnly")]
		[LCategory("Basic")]
		[LDescription("Project_is_readonly")]
		public bool IsReadOnly
		{
			get
			{
				// && binds tighter than ||: read-only at runtime, during imitation, or when
				// protected and not temporarily unlocked.
				return !IsDesignMode ||
				       IsImitation ||
				       m_services.IsProtected &&
				       !m_services.IsTemporaryUnlocked;
			}
		}

		public bool GetPropertyReadOnlyState(string propertyName)
		{
			Constraints.CheckNotNull(propertyName, "propertyName");
			// IsImitation and IsDesignMode stay editable even when read-only, so a running project
			// can still be stopped.
			if (propertyName.Equals("IsImitation"))
					return false;
				
			if (propertyName.Equals("IsDesignMode"))
					return false;
				
			return IsReadOnly;
		}

		#endregion

		#region Implementation  of IServiceProvider

		public object GetService(Type serviceType)
		{
			// Exact type match only; ISecurityPremissions and ILoginUser both return the runtime
			// security object, and an unknown type returns null.
			if (serviceType == typeof(IProtectionService))
			{
				return m_services;
			}
			if (serviceType == typeof(ISecurityPremissions))
			{
				return m_runtimeSecurityObject;
			}
			if (serviceType == typeof(IReservationPermissions))
			{
				return m_reservationPermitionService;
			}
			if (serviceType == typeof(IReservationInputUserValues))
			{
				return m_reservationInputUserValuesService;
			}
			if (serviceType == typeof(IReservationAck))
			{
				return m_reservationAckService;
			}
			if (serviceType == typeof(IReservationAlarmLog))
			{
				return m_reservationAlarmLogService;
			}
			if (serviceType == typeof(IReservationDataSourcesParameters))
			{
				return m_reservationDataSourcesParametersService;
			}
			if (serviceType == typeof(IReservationTagsAttributeValues))
			{
				return m_reservationTagsAttributeValuesService;
			}
			if (serviceType == typeof(IReservationHistoryValues))
			{
				return m_reservationHistoryValuesService;
			}
			if (serviceType == typeof(IWorkingStatusService))
			{
				return m_workingStatusService;
			}
			if (serviceType == typeof(ILoginUser))
			{
				return m_runtimeSecurityObject;
			}
			if (serviceType == typeof(IRuntimeLicenseService))
			{
				return m_runtimeLicenseObject;
			}
			if (serviceType == typeof(ProjectSecuritySettings))
			{
				return m_securitySettings;
			}
			if (serviceType == typeof(ActiveAlarmsWindowManager))
			{
				return m_alarmsWindowManager;
			}
			
			return null;
		}

		#endregion

		#region Implementation of IUndoPolicyProvider

		[Browsable(false)]
		public UndoPolicy                UndoPolicy
		{
			get
			{
				// Outside plain design mode the disabled policy is returned, so property changes
				// made at runtime or during imitation are not recorded for undo.
				if (IsDesignMode && !IsImitation)
				{
					return m_undoPolicy;
				}
				return UndoPolicy.Disabled;
			}
		}

		#endregion

		#region IVisitable Members

		public void        AcceptVisitor(Visitor visitor)
		{
			ArrayList children = new ArrayList();
			// Children are passed only when the visitor asks for them, taken straight from the
			// internal item list.
			if (visitor.IsGoChild())
			{
				foreach (IProjectItem item in m_projectItemsList)
				{
					children.Add(item);
				}
			}
			visitor.Visit(this, children.ToArray());
		}

		#endregion

		#region INamed Members

		[Browsable(false)]
		public string FullName
		{
			get { return Name; }
		}

		[Browsable(false)]
		public bool IsVisibleName
		{
			get { return true; }
		}

		#endregion	

		[Browsable(false)]
		public SlaveModeHelper SlaveModeDataHelper
		{
			// Null until CalculateStartServerStatus has run.
			get { return m_slaveModeHelper; }
		}

		[Browsable(false)]
        public ISignal<WorkingStatus> ExitSignal { get; set; }

        public void UpdateSecuritySettingsRuntime(ProjectSecuritySettings editorSecuritySettings)
        {
            // Pushes users edited in the editor into the running security service through
            // ReloadUsers.
            if (m_runtimeSecurityObject != null)
            {
                m_runtimeSecurityObject.ReloadUsers(editorSecuritySettings.Users);
            }
        }
    }
}

/*
 * Hosts a desktop application: it sets up logging, assembly resolution and exception handlers,
 * checks registration, enforces a single running instance, and runs initializer types from the
 * configured assemblies. A startup object named in HostConfiguration does the UI work and is
 * created lazily. Init must succeed before Run, since Run only uses that startup object once Init
 * has created it. After Init, two timers may start in protected mode. One counts down trial or
 * temporary-license days; the other polls a hardware key and exits the application after a grace
 * period. Other AppDomains get their own host through a MarshalByRefObject helper.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.WinAPI;

namespace Ralvatix.Tools.HostFramework
{
    public sealed class ApplicationHost : IDisposable
    {
        #region Nested Types

        /// <summary>
        /// COM contract through which an unmanaged key reader returns the key text. KeyTimer
        /// compares that text with the registration info.
        /// </summary>
        [Guid("25DF5A54-BACD-4661-8878-CDB98C95EA71")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        [ComImport]
        private interface IRalvatixSCADAHardwareKey
        {
            void ReadKey(out string key);
        }

        public delegate void KeyStatusEventHandler(KeyStatusEventArgs e);

        /// <summary>
        /// Created inside another AppDomain by InitializeDomain(AppDomain, ...). Because it derives
        /// from MarshalByRefObject, calls on the returned proxy run in that domain, where static
        /// fields such as s_host are separate.
        /// </summary>
        private class InitializeDomainHelper : MarshalByRefObject
        {
            /// <summary>
            /// Takes registration values as plain arguments because the calling domain's objects
            /// are not shared. The constructor sets this domain's s_host, which the next two lines
            /// rely on. Assemblies are then initialized without a progress callback.
            /// </summary>
            public void InitializeDomain(string registrationInfo, string registrationKey,
                bool isTrial, long trialTotal, long trialLeft, string hardwareID, bool isProtect)
            {
                new ApplicationHost(registrationInfo, registrationKey, isTrial, trialTotal, trialLeft, hardwareID, isProtect);

                AppDomain.CurrentDomain.DomainUnload += new EventHandler(OnDomainUnload);

                s_host.InitializeDomainImpl(null);
            }

            private static void OnDomainUnload(object sender, EventArgs args)
            {
                s_host.Dispose();
            }
        }

        /// <summary>
        /// Counts remaining licensed days once per calendar day and exits the application after the
        /// count goes below zero.
        /// </summary>
        internal static class LicenseTimer
        {
            private static System.Threading.Timer s_licenseTimer;
            private static DateTime m_lastTimerTick = DateTime.MinValue;
            /// <summary>
            /// int.MaxValue means no limit. Start creates the timer only when this value has been
            /// replaced.
            /// </summary>
            private static long m_daysToExit = int.MaxValue;
            private static bool m_isNextTimeExit;

            /// <summary>
            /// Does nothing unless protection is on. A trial uses TrialLeft. A temporary license
            /// uses the whole days from today to its last date, for example last date the 10th and
            /// today the 7th gives 3.
            /// </summary>
            public static void Start()
            {
                if (!Instance.RegistrationInformation.IsProtect)
                {
                    return;
                }

                if (Instance.RegistrationInformation.IsTrial)
                {
                    m_daysToExit = Instance.RegistrationInformation.TrialLeft;
                }
                else if (Instance.RegistrationInformation.TemporaryLicenseLastData != DateTime.MinValue)
                {
                    m_daysToExit = (Instance.RegistrationInformation.TemporaryLicenseLastData - DateTime.Now.Date).Days;
                }

                if (m_daysToExit != (long)int.MaxValue)
                {
                    // The first tick comes after 30 seconds, then one every 30 minutes. The
                    // domain-unload handler disposes the timer.
                    s_licenseTimer = new System.Threading.Timer(new TimerCallback(OnTimer), null,
                        new TimeSpan(0, 0, 30), new TimeSpan(0, 30, 0));
                    AppDomain.CurrentDomain.DomainUnload += new EventHandler(OnDomainUnload);
                }
            }

            public static long DaysToExit
            {
                get { return m_daysToExit; }
            }

            /// <summary>
            /// Exit happens one tick after the count goes negative, so the warning message is shown
            /// before the close. Example with 1 day left: the first tick only records today's date.
            /// The next day the count drops to 0 and shows the one-day message. The day after it
            /// drops to -1, shows the exit message and sets the flag, and the following tick exits.
            /// </summary>
            private static void OnTimer(object state)
            {
                lock (s_licenseTimer)
                {
                    HostConfiguration.Instance.ApplyLanguageToThread();

                    if (m_isNextTimeExit)
                    {
                        Instance.ApplicationControl.Exit();
                        return;
                    }

                    DateTime now = DateTime.Now.Date;
                    // Math.Abs makes a clock set backwards also count as days passed. On the first
                    // tick m_lastTimerTick is MinValue, so the difference is large but is not
                    // subtracted.
                    int diffDays = Math.Abs((now - m_lastTimerTick).Days);
                    if (diffDays > 0)
                    {
                        if (m_lastTimerTick != DateTime.MinValue)
                        {
                            m_daysToExit -= diffDays;
                        }
                        m_lastTimerTick = now;

                        if (m_daysToExit == 0)
                        {
                            Instance.ApplicationControl.SendMessage(Strings.One_day_left);
                        }
                        else if (m_daysToExit < 0)
                        {
                            m_isNextTimeExit = true;
                            Instance.ApplicationControl.SendMessage(Strings.No_day_left_exit);
                        }

                        Log.System.TraceData(TraceEventType.Verbose, 0, string.Format(Strings.Days_left, m_daysToExit));
                    }
                }
            }

            private static void OnDomainUnload(object sender, EventArgs e)
            {
                if (s_licenseTimer != null)
                {
                    s_licenseTimer.Dispose();
                }
            }
        }

        /// <summary>
        /// Polls the hardware key every 30 minutes. After the key is first found missing, it starts
        /// a 7-day countdown and shows a reminder at most once an hour. The application exits once
        /// the countdown ends.
        /// </summary>
        private static class KeyTimer
        {
            private static System.Threading.Timer s_keyTimer;
            /// <summary>
            /// The countdown starts when the key is first found missing; MaxValue means no
            /// countdown is running.
            /// </summary>
            private static DateTime m_lastHightlightTime = DateTime.UtcNow;
            private static DateTime m_shutdownTime = DateTime.MaxValue;
            private static bool m_isNextTimeExit;

            /// <summary>
            /// Runs only when protection is on and the registration value "Key" is exactly "1". The
            /// first check happens 30 minutes after start.
            /// </summary>
            public static void Start()
            {
                if (!Instance.RegistrationInformation.IsProtect)
                {
                    return;
                }

                if (!string.Equals(Instance.RegistrationInformation.Value("Key"), "1"))
                {
                    return;
                }

                s_keyTimer = new System.Threading.Timer(new TimerCallback(OnTimer), null,
                    new TimeSpan(0, 30, 0), new TimeSpan(0, 30, 0));
                AppDomain.CurrentDomain.DomainUnload += new EventHandler(OnDomainUnload);
            }

            private static void OnTimer(object state)
            {
                HostConfiguration.Instance.ApplyLanguageToThread();

                if (m_isNextTimeExit)
                {
                    Instance.ApplicationControl.Exit();
                    return;
                }

                DateTime nowUT = DateTime.UtcNow;
                var applicationControl2 = Instance.ApplicationControl as IApplicationControl2;
                bool keyUnplugged = false;
                // When a COM reader was supplied through InitHardwareKeyCallback, the key it
                // returns must equal RegistrationInfo. A different value or a COMException counts
                // as unplugged. Without a reader, the native CheckKey call decides.
                if (Instance.m_keyReader != IntPtr.Zero)
                {
                    try
                    {
                        object reader = Marshal.GetUniqueObjectForIUnknown(Instance.m_keyReader);
                        string key;
                        ((IRalvatixSCADAHardwareKey)reader).ReadKey(out key);
                        if (!string.Equals(key, Instance.RegistrationInformation.RegistrationInfo))
                        {
                            keyUnplugged = true;
                        }
                        Marshal.ReleaseComObject(reader);
                    }
                    catch (COMException)
                    {
                        //  When key had been losted
                        keyUnplugged = true;
                    }
                }
                else
                {
                    keyUnplugged = !UnsafeNativeMethods.CheckKey(12, (int)0xddaa);
                }

                if (keyUnplugged)
                {
                    // On first detection the deadline is set 7 days ahead. The last reminder time
                    // is set an hour back so that the reminder below shows on this same tick.
                    if (m_shutdownTime == DateTime.MaxValue)
                    {
                        m_shutdownTime = nowUT.AddDays(7);
                        m_lastHightlightTime = nowUT.AddHours(-1);
                    }

                    // The reminder and KeyStatusChanged(true) are limited to once per hour. The
                    // countdown text is still updated on every tick.
                    if (Math.Abs((nowUT - m_lastHightlightTime).TotalHours) >= 1)
                    {
                        if (applicationControl2 != null)
                        {
                            applicationControl2.ShowNoKeyMessage();
                        }
                        m_lastHightlightTime = nowUT;
                        Instance.OnKeyStatusChanged(new KeyStatusEventArgs(true));
                    }
                    if (applicationControl2 != null)
                    {
                        applicationControl2.UpdateNoKeyMessage(m_shutdownTime - nowUT);
                    }
                    // When the deadline has passed, only the flag is set. Exit happens on the next
                    // tick, 30 minutes later.
                    if ((m_shutdownTime - nowUT).TotalMinutes <= 0)
                    {
                        m_isNextTimeExit = true;
                    }
                }
                else
                {
                    if (applicationControl2 != null)
                    {
                        applicationControl2.HideNoKeyMessage();
                    }
                    // Plugging the key back in cancels the countdown, so a later loss starts a
                    // fresh 7 days. KeyStatusChanged(false) is raised on every tick while the key
                    // is present.
                    m_shutdownTime = DateTime.MaxValue;
                    Instance.OnKeyStatusChanged(new KeyStatusEventArgs(false));
                }
            }

            private static void OnDomainUnload(object sender, EventArgs e)
            {
                if (s_keyTimer != null)
                {
                    s_keyTimer.Dispose();
                }
            }
        }

        public class KeyStatusEventArgs : EventArgs
        {
            public KeyStatusEventArgs(bool isUnplugged)
            {
                Unplugged = isUnplugged;
            }

            public bool Unplugged { get; private set; }
        }

        #endregion // Nested Types

        #region Fields

        /// <summary>
        /// Only one host may exist per AppDomain; the constructor throws if this field is already
        /// set.
        /// </summary>
        private static ApplicationHost s_host;
        private readonly string m_codeLocationFolder;
        private readonly RegistrationInformation m_registrationInformation;
        private IApplicationControl m_applicationControl;
        private Mutex m_singleInstanceMutex;
        private bool m_isDomainInitialized;
        private bool m_isExitWhenCriticalException;
        private List<IHasHiddenFeatures> m_hiddenFeaturedAssemblies = new List<IHasHiddenFeatures>();
        /// <summary>
        /// IUnknown pointer set by InitHardwareKeyCallback. Zero means KeyTimer uses the native key
        /// check instead.
        /// </summary>
        private IntPtr m_keyReader; // interface of specified UnManaged interface. NULL - default key checking 
        #endregion // Fields

        #region Ctor

        /// <summary>
        /// Chains to the main constructor, so the log is set up there and then created again with
        /// the given size limit.
        /// </summary>
        public ApplicationHost(string registrationInfo, string registrationKey, bool isTrial, int trialTotal,
            int trialLeft, string hardwareId, bool isProtect, long maxLogFileSize) :
            this(registrationInfo, registrationKey, isTrial, trialTotal, trialLeft, hardwareId, isProtect)
        {
            Log.Create(maxLogFileSize);
        }

        public ApplicationHost(string registrationInfo, string registrationKey, bool isTrial, long trialTotal,
            long trialLeft, string hardwareID, bool isProtect)
        {
            // Errors here go to Trace and are rethrown, because the log may not exist yet. The
            // resolve handler is attached before anything else, so later loads from the code
            // folder can succeed.
            try
            {
                AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;

                m_codeLocationFolder = Path.GetDirectoryName(System.Reflection.Assembly.GetAssembly(typeof(ApplicationHost)).Location);
                Log.Create();
            }
            catch (Exception e)
            {
                // warn because Log in this case may not be initialized
                Trace.WriteLine(e);
                throw;
            }
            try
            {
                // A second host in the same AppDomain throws. The exception is logged and rethrown
                // by the catch below.
                if (s_host != null)
                {
                    throw new ApplicationException(Strings.ApplicationHostAlreadyCreated);
                }
                s_host = this;

                AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
                Application.ThreadException += OnGUIThreadException;

                HostConfiguration.Instance.ApplyLanguageToThread();

                m_registrationInformation = new RegistrationInformation(registrationInfo, registrationKey, isTrial, trialTotal,
                    trialLeft, hardwareID, isProtect);
            }
            catch (Exception ex)
            {
                Log.TraceError(Log.System, ex);
                throw;
            }
        }

        #endregion

        #region Properties

        public static ApplicationHost Instance
        {
            get { return s_host; }
        }

        public bool IsExitWhenCriticalException
        {
            get { return m_isExitWhenCriticalException; }
            internal set { m_isExitWhenCriticalException = value; }
        }

        public RegistrationInformation RegistrationInformation
        {
            get { return m_registrationInformation; }
        }

        /// <summary>
        /// Created on first access from the type named by HostConfiguration.StartupType.
        /// Type.GetType is told to throw, so a bad type name fails here rather than returning null.
        /// </summary>
        private IApplicationControl ApplicationControl
        {
            get
            {
                return m_applicationControl ??
                    (m_applicationControl = (IApplicationControl)Activator.CreateInstance(Type.GetType(
                    HostConfiguration.Instance.StartupType, true)));
            }
        }

        public string CodeLocationFolder
        {
            get { return m_codeLocationFolder; }
        }
        #endregion // Properties

        #region Events

        public event KeyStatusEventHandler KeyStatusChanged;
        public event ResolveEventHandler AssemblyResolve;

        /// <summary>
        /// Copies the delegate before the null check so a handler removed on another thread cannot
        /// cause a null call. Handlers run on the KeyTimer thread pool thread.
        /// </summary>
        private void OnKeyStatusChanged(KeyStatusEventArgs e)
        {
            KeyStatusEventHandler handler = KeyStatusChanged;
            if (handler != null)
            {
                handler(e);
            }
        }
        #endregion // Events

        #region Methods

        /// <summary>
        /// Order matters. Registration is checked first, then the single-instance guard, the
        /// optional BeforeInit veto, assembly initialization between BeginInit and EndInit, and
        /// finally the license and key timers. A failure at any step logs the error and returns
        /// false. InitializationFailedException is logged as a warning; anything else is logged as
        /// critical.
        /// </summary>
        public bool Init()
        {
            try
            {
                m_registrationInformation.Init();
            }
            catch (Exception ex)
            {
                Log.TraceError(Log.System, ex);
                return false;
            }

            try
            {
                bool anotherOneIsRunning = AnotherInstanceRunning();

                // When another instance holds the mutex, this process passes its command line to
                // that instance if the startup object supports it. Otherwise it shows the
                // already-started message. Either way Init returns false.
                if (anotherOneIsRunning)
                {
                    ICommandLineControl commandLineControl = ApplicationControl as ICommandLineControl;

                    if (commandLineControl != null && commandLineControl.SendCommandLine(Environment.GetCommandLineArgs()))
                    {
                        return false;
                    }

                    ApplicationControl.SendMessage(string.Format(Strings.Application_already_started, HostConfiguration.Instance.GroupName));
                    return false;
                }

                IVerifyApplication verifyApplication = ApplicationControl as IVerifyApplication;
                if (verifyApplication != null && !verifyApplication.BeforeInit())
                {
                    return false;
                }

                IOperationProgressCallback operationProgressCallback = ApplicationControl.BeginInit();
                InitializeDomainImpl(operationProgressCallback);
                ApplicationControl.EndInit();

                LicenseTimer.Start();
                KeyTimer.Start();
            }
            catch (InitializationFailedException ex)
            {
                Log.TraceWarning(Log.System, ex);
                return false;
            }
            catch (Exception ex)
            {
                Log.TraceCritical(Log.System, ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// GetIUnknownForObject adds a COM reference held in m_keyReader. KeyTimer uses it only if
        /// this is called before the timer's ticks.
        /// </summary>
        public void InitHardwareKeyCallback(object value)
        {
            m_keyReader = Marshal.GetIUnknownForObject(value);
        }

        /// <summary>
        /// Uses the field rather than the property, so nothing runs if Init never created the
        /// startup object.
        /// </summary>
        public void Run()
        {
            if (m_applicationControl != null)
            {
                m_applicationControl.Run();
            }
        }

        public void InitializeDomain(AppDomain domain)
        {
            InitializeDomain(domain, null);
        }

        /// <summary>
        /// For the current domain this is the same idempotent initialization Init performs. For
        /// another domain, a helper there creates that domain's host from this host's registration
        /// values.
        /// </summary>
        public void InitializeDomain(AppDomain domain, IOperationProgressCallback callback)
        {
            if (domain == AppDomain.CurrentDomain)
            {
                InitializeDomainImpl(callback);
            }
            else
            {
                InitializeDomainHelper helper = (InitializeDomainHelper)domain.CreateInstanceAndUnwrap(
                    typeof(InitializeDomainHelper).Assembly.ToString(), typeof(InitializeDomainHelper).FullName);

                helper.InitializeDomain(m_registrationInformation.RegistrationInfo,
                    m_registrationInformation.RegKey,
                    m_registrationInformation.IsTrial, m_registrationInformation.TrialTotal, m_registrationInformation.TrialLeft,
                    m_registrationInformation.HardwareID, m_registrationInformation.IsProtect);
            }
        }

        /// <summary>
        /// Highest Revision among loaded assemblies whose name starts with "Ralvatix.". Returns 0
        /// when none are loaded.
        /// </summary>
        public static int QueryMaximumFixNumber()
        {
            int revision = 0;
            foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.GetName().Name.StartsWith("Ralvatix."))
                {
                    int rev = assembly.GetName().Version.Revision;
                    if (revision < rev)
                    {
                        revision = rev;
                    }
                }
            }
            return revision;
        }

        /// <summary>
        /// The list is filled during assembly initialization, so it is empty until Init or
        /// InitializeDomain has run. It depends on Instance being set.
        /// </summary>
        public static void InitializeHiddenFeatures()
        {
            foreach (IHasHiddenFeatures hiddenFeaturesName in Instance.m_hiddenFeaturedAssemblies)
            {
                hiddenFeaturesName.InitializeHiddenFearures();
            }
        }

        /// <summary>
        /// Both fields are nulled, so a second call does nothing. Closing the mutex frees the
        /// single-instance name for a new process.
        /// </summary>
        public void Dispose()
        {
            if (m_applicationControl != null)
            {
                m_applicationControl.Dispose();
            }
            m_applicationControl = null;

            if (m_singleInstanceMutex != null)
            {
                m_singleInstanceMutex.Close();
            }
            m_singleInstanceMutex = null;
        }

        #endregion // Methods

        #region Protected and Private Methods

        /// <summary>
        /// Resolution order is: an already loaded assembly with the same simple name (version is
        /// ignored), then a "Ralvatix." file in the code folder, then external AssemblyResolve
        /// handlers until one returns non-null.
        /// </summary>
        private System.Reflection.Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            string[] nameArray = args.Name.Split(',');
            string name = nameArray[0];
            System.Reflection.Assembly assembly = FindLoadedAssembly(name);
            if (assembly != null)
            {
                return assembly;
            }

            if (name.StartsWith("Ralvatix."))
            {
                for (int i = 1; i < nameArray.Length; i++)
                {
                    // A non-neutral culture sends the lookup to a culture subfolder. For example,
                    // "Ralvatix.X.resources, Culture=de-DE" becomes de-DE\Ralvatix.X.resources.dll
                    // under the code folder.
                    if (nameArray[i].Trim().StartsWith("Culture="))
                    {
                        string[] cultureValue = nameArray[i].Split('=');
                        if (cultureValue.Length > 1 && !cultureValue[1].StartsWith("neutral"))
                        {
                            name = Path.Combine(cultureValue[1].Trim(), name);
                        }
                    }
                }

                string path = Path.Combine(m_codeLocationFolder, name + ".dll");
                if (File.Exists(path))
                {
                    return System.Reflection.Assembly.LoadFrom(Path.Combine(m_codeLocationFolder, name + ".dll"));
                }
            }

            if (AssemblyResolve != null)
            {
                foreach (ResolveEventHandler handler in AssemblyResolve.GetInvocationList())
                {
                    assembly = handler(this, args);
                    if (assembly != null)
                    {
                        return assembly;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Only logs, passing false to TraceCritical. The process is not closed from here.
        /// </summary>
        private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs args)
        {
            // it was thrown in other thread..lets just trace the data
            Log.TraceCritical(Log.System, (Exception)args.ExceptionObject, false);
        }

        /// <summary>
        /// When TraceCritical returns true, the flag is set and the application exits through the
        /// startup object. If that object was never created, Application.Exit is used.
        /// </summary>
        private static void OnGUIThreadException(object sender, ThreadExceptionEventArgs args)
        {
            if (Log.TraceCritical(Log.System, args.Exception))
            {
                Instance.IsExitWhenCriticalException = true;
                if (Instance.m_applicationControl != null)
                {
                    Instance.m_applicationControl.Exit();
                }
                else
                {
                    Application.Exit();
                }
            }
        }

        /// <summary>
        /// The flag makes repeated calls from Init and InitializeDomain run the initializers only
        /// once per host.
        /// </summary>
        private void InitializeDomainImpl(IOperationProgressCallback callback)
        {
            if (m_isDomainInitialized)
            {
                return;
            }

            InitializeAssemblies(callback);

            m_isDomainInitialized = true;
        }

        /// <summary>
        /// The progress total is the configured assembly count plus one, the extra step being this
        /// assembly. With three configured names, Start(4) is called. Configured names whose file
        /// is missing still report progress and are skipped. Stop runs in finally even if an
        /// initializer throws.
        /// </summary>
        private void InitializeAssemblies(IOperationProgressCallback callback)
        {
            if (callback != null)
            {
                callback.Start(HostConfiguration.Instance.Assemblies.Length + 1);
            }

            try
            {
                if (callback != null)
                {
                    callback.Progress(typeof(ApplicationHost).Assembly.GetName().Name);
                }

                AssemblyInitializer couplingInitializer = new AssemblyInitializer();
                couplingInitializer.Initialize();

                foreach (string assemblyFileName in HostConfiguration.Instance.Assemblies)
                {
                    System.Reflection.Assembly loadedAssembly = FindLoadedAssembly(assemblyFileName);
                    if (loadedAssembly == null)
                    {
                        string assemblyLocation = Path.Combine(m_codeLocationFolder, assemblyFileName + ".dll");
                        if (File.Exists(assemblyLocation))
                        {
                            loadedAssembly = System.Reflection.Assembly.LoadFrom(assemblyLocation);
                        }
                        else
                        {
                            if (callback != null)
                            {
                                callback.Progress(assemblyFileName);
                            }
                            continue;
                        }
                    }

                    // Each AssemblyInitializerAttribute names a factory type that is created and
                    // initialized. Instances that also implement IHasHiddenFeatures are kept for
                    // InitializeHiddenFeatures.
                    object[] attributes = loadedAssembly.GetCustomAttributes(typeof(AssemblyInitializerAttribute), false);
                    if (attributes != null)
                    {
                        foreach (object obj in attributes)
                        {
                            AssemblyInitializerAttribute assemblyInitializerAttribute = obj as AssemblyInitializerAttribute;
                            if (assemblyInitializerAttribute != null)
                            {
                                IInitializable initializable = (IInitializable)loadedAssembly.CreateInstance(assemblyInitializerAttribute.FactoryType);
                                //register hidden features
                                if (initializable as IHasHiddenFeatures != null)
                                    m_hiddenFeaturedAssemblies.Add(initializable as IHasHiddenFeatures);

                                initializable.Initialize();
                            }
                        }
                    }
                    else
                    {
                        // Obsolete
                        foreach (Type type in loadedAssembly.GetExportedTypes())
                        {
                            foreach (object attribute in type.GetCustomAttributes(false))
                            {
                                if (attribute.GetType() == typeof(InitializerAttribute))
                                {
                                    IInitializable initializable = (IInitializable)loadedAssembly.CreateInstance(type.FullName);
                                    if (callback != null)
                                    {
                                        callback.Progress(loadedAssembly.GetName().Name);
                                    }
                                    initializable.Initialize();
                                    break;
                                }
                            }
                        }
                    }

                    if (callback != null)
                    {
                        callback.Progress(assemblyFileName);
                    }
                }
            }
            finally
            {
                if (callback != null)
                {
                    callback.Stop();
                }
            }
        }

        /// <summary>
        /// Compares simple names exactly and case-sensitively, and returns the first match.
        /// </summary>
        private static System.Reflection.Assembly FindLoadedAssembly(string assemlyFileName)
        {
            foreach (System.Reflection.Assembly loadedAssembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (loadedAssembly.GetName().Name.Equals(assemlyFileName))
                {
                    return loadedAssembly;
                }
            }

            return null;
        }

        /// <summary>
        /// Does nothing and returns false when the startup object gives no instance name. The Mutex
        /// out flag is true only when this call created the mutex, so a false flag means another
        /// process holds it. The mutex is kept in a field until Dispose so the name stays claimed.
        /// </summary>
        public bool AnotherInstanceRunning()
        {
            if (!string.IsNullOrEmpty(ApplicationControl.SingleInstanceName))
            {
                bool anotherInstanceRunning;

                m_singleInstanceMutex = new Mutex(true, ApplicationControl.SingleInstanceName, out anotherInstanceRunning);

                if (!anotherInstanceRunning)
                {
                    return true;
                }
            }

            return false;
        }

        #endregion // Protected and Private Methods
    }
}

/*
 * Exercises the watchdog service's types by reflection from WatchdogDomainRunner, a
 * MarshalByRefObject created in a throwaway AppDomain, so each case starts with the service's
 * static state fresh and a config file of its choice. InServiceDomain builds that domain on the
 * test binaries' folder, hands the runner's proxy to the case and unloads the domain even if the
 * case throws. The runner returns plain arrays and values, which cross back to the test domain by
 * value for the asserts. Cases cover starting and stopping the service, interval limits, the
 * command lines built per program, liveness checks with and without a server, restart limits and
 * one monitoring pass.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.SharedMemory;
using Xunit;

namespace Ralvatix.Tests.Programs
{
    /// <summary>
    /// The watchdog service (052), each case in an AppDomain that reads the service's .exe.config
    /// (or a config of the test's own), since its settings and liveness state are static.
    /// </summary>
    public class WatchdogServiceTests
    {
        /// <summary>
        /// One name serves both the service's .exe.config file name and the assembly part of every
        /// type lookup in WatchdogDomainRunner.
        /// </summary>
        internal const string Assembly = "Ralvatix.SCADA.RuntimeHostWdtService";
        /// <summary>
        /// Folder of the test assembly; it becomes the application base of each service domain, so
        /// the service assembly resolves from there.
        /// </summary>
        private static readonly string Bin = Path.GetDirectoryName(typeof(WatchdogServiceTests).Assembly.Location);

        private static T InServiceDomain<T>(string configFile, Func<WatchdogDomainRunner, T> action)
        {
            // With configFile null the domain reads the service's own .exe.config in Bin; a test
            // passes its own file to set specific appSettings.
            var setup = new AppDomainSetup { ApplicationBase = Bin, ConfigurationFile = configFile ?? Path.Combine(Bin, Assembly + ".exe.config") };
            AppDomain domain = AppDomain.CreateDomain("watchdog", null, setup);
            try
            {
                // The runner is created inside the new domain and unwrapped as a proxy, so every
                // call on it executes in that domain against its static state.
                var runner = (WatchdogDomainRunner)domain.CreateInstanceAndUnwrap(typeof(WatchdogDomainRunner).Assembly.FullName, typeof(WatchdogDomainRunner).FullName);
                return action(runner);
            }
            finally
            {
                // Unloading in finally discards the service's static settings and liveness state
                // before the next case.
                AppDomain.Unload(domain);
            }
        }

        [Fact]
        public void ServiceStartedAndStoppedAsTheHostDoesRunsAPassAndStops()
        {
            int[] passes = InServiceDomain(null, runner => runner.StartAndStopService());
            // passes[0] is the number of traced records when OnStop was called; at least one means
            // a pass ran after OnStart.
            Assert.True(passes[0] >= 1);
            // passes[1] is the count six seconds after stop; equal to passes[0] means no further
            // pass traced anything.
            Assert.Equal(passes[0], passes[1]);
        }

        [Fact]
        public void MonitoringIntervalIsTakenOnlyWithinItsLimits()
        {
            string folder = Path.Combine(Path.GetTempPath(), "wdt-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                // Writes a config whose only appSetting is MonitoringInterval with the given
                // value, then reads the interval the service took in a domain using that config.
                Func<string, int> intervalOf = value =>
                {
                    string config = Path.Combine(folder, value + ".config");
                    File.WriteAllText(config, "<?xml version=\"1.0\"?><configuration><appSettings><add key=\"MonitoringInterval\" value=\"" + value + "\" /></appSettings></configuration>");
                    return InServiceDomain(config, runner => runner.ReadInterval());
                };
                // 5000 lies within the limits and is kept as is.
                Assert.Equal(5000, intervalOf("5000"));
                // 2000 and 12000 are both refused and give 15000, so any value outside the limits
                // falls back to that figure.
                Assert.Equal(15000, intervalOf("2000"));
                Assert.Equal(15000, intervalOf("12000"));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ListSavedByTheHostMonitorReadsBackWithTheSameValues()
        {
            // HostMonitoringTests' own domain helper runs the host monitor's save-and-read-back;
            // the two strings must match each other.
            string[] values = HostMonitoringTests.InProgramDomain(HostMonitoringTests.Assembly, runner => runner.SaveAndReadApplicationList(true));
            Assert.Equal(values[0], values[1]);
            // Pipe-joined fields of the read list; they match the values Arguments passes to the
            // RuntimeHostAppSettings constructor (True, 4320, the project path, 5, 7, 3, 10), plus
            // the web settings' True and Plant.
            Assert.Equal("True|4320|/srv/plant.krproj|5|7|3|10|True|Plant", values[1]);
        }

        [Fact]
        public void EachProgramGetsItsCommandLine()
        {
            string[] arguments = InServiceDomain(null, runner => runner.Arguments());
            Assert.Equal("/proj:/srv/plant.krproj", arguments[0]);
            Assert.Equal("/RemoteProjectName:\"Plant One\"", arguments[1]);
            // Client manager state: IsActive is False and PossibleToRestart with 100 and the
            // current time is True.
            Assert.Equal("False|True", arguments[2]);
            Assert.StartsWith(" /ProcessURI=\"DataRateWebControlProcess.rem\" /ProcessPort=\"49152\" /ServerURL=\"", arguments[3]);
            Assert.Contains(" /DataExchangePeriod=\"1000\" /UserSessionLeasingTime=\"", arguments[3]);
            Assert.EndsWith(" /ProjectName=\"Plant\" /SessionId=\"<session-id>\" /CollectUnusedViews=\"False\" /RegistrationInfo=\"\" /RegistrationKey=\"\" /IsProtect=\"False\" /IsTrial=\"True\"", arguments[3]);
        }

        [Fact]
        public void RuntimeWithoutServerIsAliveOnlyUntilTheOpeningTimeout()
        {
            // The first check counts a silent server alive; after the outage start is moved two
            // minutes back it no longer does.
            bool[] alive = InServiceDomain(null, runner => runner.CheckWithoutServer());
            Assert.Equal(new[] { true, false }, alive);
        }

        [Fact]
        public void RuntimeWhoseReservationServerGivesAFreshStatusIsAlive()
        {
            string folder = Path.Combine(Path.GetTempPath(), "wdt-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                // ServedProject runs a project server on a free port in the folder; only its Port
                // is passed into the service domain.
                using (var served = new Ralvatix.Tests.WebControl.ServedProject(folder))
                    Assert.True(InServiceDomain(null, runner => runner.CheckWithServer(served.Port)));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void RestartNeedsACountBelowTheMaximumAndTheTimeoutPassed()
        {
            // Three restart checks; see RestartLimits for the numbers behind true, false, false.
            bool[] allowed = InServiceDomain(null, runner => runner.RestartLimits());
            Assert.Equal(new[] { true, false, false }, allowed);
        }

        [Fact]
        public void PassStartsTheRuntimeThatDoesNotRunAndWritesTheMap()
        {
            string line = InServiceDomain(null, runner => runner.OnePassWithRuntimeEnabled());
            // The map line written by one pass starts with "1*" and carries the project path from
            // the JSON settings.
            Assert.StartsWith("1*", line);
            Assert.Contains("/proj:/tmp/watchdog-test.krproj", line);
        }
    }

    public class WatchdogDomainRunner : MarshalByRefObject
    {
        /// <summary>
        /// Builds the full type name from the service namespace plus a relative name such as
        /// "Service.WdtService"; throwOnError true makes a wrong name throw.
        /// </summary>
        private static Type ServiceType(string name)
        {
            return Type.GetType("Ralvatix.SCADA.RuntimeHostWdtService." + name + ", " + WatchdogServiceTests.Assembly, true);
        }

        private static object Call(Type type, string method, object target, params object[] args)
        {
            // Finds the method by name alone across public, nonpublic, static and instance
            // members, so each name used here must be unique on its type; static calls pass null
            // as target.
            return type.GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance).Invoke(target, args);
        }

        public int[] StartAndStopService()
        {
            Log.Create();
            // The service's static TraceSource; the counting listener added to it counts every
            // TraceData record the service writes.
            var trace = (TraceSource)ServiceType("Service.WdtServiceLog").GetProperty("Trace", BindingFlags.Public | BindingFlags.Static).GetValue(null);
            var listener = new CountingListener();
            trace.Listeners.Add(listener);

            object service = Activator.CreateInstance(ServiceType("Service.WdtService"));
            Call(service.GetType(), "OnStart", service, new object[] { new string[0] });
            // Polls up to 100 times at 100 ms, about 10 seconds, until the first traced record
            // shows that a pass ran.
            for (int i = 0; i < 100 && listener.Count == 0; i++)
                Thread.Sleep(100);
            Call(service.GetType(), "OnStop", service);
            int afterStop = listener.Count;
            // Six seconds after OnStop a further pass would have traced by now; the count is read
            // again and returned next to afterStop.
            Thread.Sleep(6000);
            return new[] { afterStop, listener.Count };
        }

        public int ReadInterval()
        {
            Log.Create();
            Type config = ServiceType("Configuration.ConfigUtility");
            // The application list is read from config before MonitoringInterval is read from the
            // static property.
            Call(config, "GetApplicationListFromConfig", null);
            return (int)config.GetProperty("MonitoringInterval").GetValue(null);
        }

        public string[] Arguments()
        {
            Log.Create();
            // The same values appear, in the same order, in the list string the host monitor test
            // expects.
            object runtime = Activator.CreateInstance(ServiceType("Applications.RuntimeHostAppSettings"), true, 4320, "/srv/plant.krproj", 5, 7, 3, 10);
            object client = Activator.CreateInstance(ServiceType("Applications.RuntimeClientHostAppSettings"), "Plant One");
            object web = Activator.CreateInstance(ServiceType("Applications.WebControlAppSettings"), "Plant");
            object clientManager = Activator.CreateInstance(ServiceType("Applications.ApplicationManager"), client);
            Type managerType = clientManager.GetType();
            return new[]
            {
                (string)Call(runtime.GetType(), "GetArguments", runtime),
                (string)Call(client.GetType(), "GetArguments", client),
                Call(managerType, "IsActive", clientManager) + "|" + Call(managerType, "PossibleToRestart", clientManager, 100, DateTime.Now),
                (string)Call(web.GetType(), "GetArguments", web)
            };
        }

        public bool[] CheckWithoutServer()
        {
            Log.Create();
            // Binding port 0 lets the system pick a free loopback port; stopping the listener
            // right after leaves nothing answering on it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            Type helper = ServiceType("Applications.CheckRuntimeHostHelper");
            // Arguments 1, 1, the port and the loopback host; with no server this first check
            // still returns true.
            bool first = (bool)Call(helper, "CheckServerStatus", null, 1, 1, port, "127.0.0.1");
            // The outage began more than the opening timeout (1 min) ago.
            helper.GetField("m_dtStartWorking", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, DateTime.UtcNow.AddMinutes(-2));
            bool later = (bool)Call(helper, "CheckServerStatus", null, 1, 1, port, "127.0.0.1");
            return new[] { first, later };
        }

        public bool CheckWithServer(int port)
        {
            Log.Create();
            Type helper = ServiceType("Applications.CheckRuntimeHostHelper");
            // An outage older than the opening timeout: only the server's own answer can count it alive.
            helper.GetField("m_startWorkingFlag", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
            helper.GetField("m_dtStartWorking", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, DateTime.UtcNow.AddMinutes(-2));
            return (bool)Call(helper, "CheckServerStatus", null, 1, 1, port, "127.0.0.1");
        }

        public bool[] RestartLimits()
        {
            // Arguments are maximum 3, timeout 5 minutes, count and last restart time: count 2
            // with 6 minutes passed is allowed; count 2 with only 4 minutes is not; count 3
            // reaches the maximum, so even 60 minutes passed is refused.
            Type helper = ServiceType("Applications.CheckRuntimeHostHelper");
            return new[]
            {
                (bool)Call(helper, "CheckPossibleToRestart", null, 3, 5, 2, DateTime.Now.AddMinutes(-6)),
                (bool)Call(helper, "CheckPossibleToRestart", null, 3, 5, 2, DateTime.Now.AddMinutes(-4)),
                (bool)Call(helper, "CheckPossibleToRestart", null, 3, 5, 3, DateTime.Now.AddMinutes(-60))
            };
        }

        public string OnePassWithRuntimeEnabled()
        {
            Log.Create();
            // The monitor reads its program list from this JSON in the domain's base folder; the
            // file is deleted in finally.
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HostMonitoringConfiguration.json");
            File.WriteAllText(file, "{\"RuntimeHostAppSettings\":{\"Enable\":true,\"ProjectName\":\"/tmp/watchdog-test.krproj\",\"OpeningTimeout\":1,\"ClosingTimeout\":1,"
                + "\"Port\":4312,\"MaxCountRestart\":3,\"RestartTimeout\":1,\"AppName\":\"Ralvatix.SCADA.RuntimeHost\"}}");
            object monitor = Activator.CreateInstance(ServiceType("Service.ApplicationMonitor"), true);
            // A second view on the same named 1024-byte shared memory, used to read what the
            // monitor writes there.
            var reader = new SharedMemory("WdtServiceLogMap", 1024);
            try
            {
                // Opens the monitor's own shared memory and stores the result in
                // m_isSharedMemoryOpen before the pass runs.
                monitor.GetType().GetField("m_isSharedMemoryOpen", BindingFlags.NonPublic | BindingFlags.Instance)
                    .SetValue(monitor, ((SharedMemory)monitor.GetType().GetField("m_sharedMemory", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(monitor)).Open());
                // One CheckApplications pass with the runtime enabled in the JSON, which starts
                // the runtime and writes the map line.
                Call(monitor.GetType(), "CheckApplications", monitor);
                // The reader must be able to open the map for reading before the line is read.
                Assert.True(reader.OpenOnRead());
                string line;
                reader.ReadString(out line);
                return line;
            }
            finally
            {
                File.Delete(file);
                ((IDisposable)monitor).Dispose();
                // The runtime the pass started (under Mono it is not found by its name).
                var restarts = (System.Collections.IDictionary)monitor.GetType().GetField("m_restarts", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(monitor);
                // Each restart entry's Started process, when present and still running, is killed
                // so no runtime outlives the test.
                foreach (object state in restarts.Values)
                {
                    var started = (Process)state.GetType().GetField("Started").GetValue(state);
                    if (started != null && !started.HasExited)
                        started.Kill();
                }
            }
        }

        /// <summary>
        /// Counts TraceData calls only, with Interlocked, since records may be traced from another
        /// thread; Write and WriteLine do nothing.
        /// </summary>
        private class CountingListener : TraceListener
        {
            public int Count;

            public override void TraceData(TraceEventCache eventCache, string source, TraceEventType eventType, int id, object data)
            {
                Interlocked.Increment(ref Count);
            }

            public override void Write(string message)
            {
            }

            public override void WriteLine(string message)
            {
            }
        }
    }
}

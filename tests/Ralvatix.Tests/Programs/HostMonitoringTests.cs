/*
 * Tests the host monitoring program in two ways. One way starts its executable under mono and
 * polls the X window tree for its form title. The other loads its classes into a fresh AppDomain
 * whose configuration file is the program's .exe.config, then drives their private members by
 * reflection through ProgramDomainRunner. InProgramDomain creates that domain, builds the runner
 * inside it, runs the test's action against the runner and always unloads the domain afterwards.
 * Every public runner method returns a string array, which is what the facts receive back across
 * the domain boundary.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.SharedMemory;
using Xunit;

namespace Ralvatix.Tests.Programs
{
    /// <summary>
    /// The host monitor (051) as its program runs it: the process with its .exe.config, and its
    /// classes in an AppDomain that reads that config.
    /// </summary>
    public class HostMonitoringTests
    {
        /// <summary>
        /// Serves as the file name of the executable and its config (with ".exe" or ".exe.config"
        /// added) and as the assembly part of every type name the runner resolves.
        /// </summary>
        internal const string Assembly = "Ralvatix.SCADA.RuntimeHostMonitoring";
        /// <summary>
        /// This folder is both where the program files are looked up and the ApplicationBase of
        /// each new domain, so the domain resolves the program's assemblies from here.
        /// </summary>
        private static readonly string Bin = Path.GetDirectoryName(typeof(HostMonitoringTests).Assembly.Location);

        internal static T InProgramDomain<T>(string exe, Func<ProgramDomainRunner, T> action)
        {
            // With ConfigurationFile pointing at the program's own config, configuration reads
            // made by program classes inside the domain see the program's settings rather than
            // those of the test host.
            var setup = new AppDomainSetup { ApplicationBase = Bin, ConfigurationFile = Path.Combine(Bin, exe + ".exe.config") };
            AppDomain domain = AppDomain.CreateDomain(exe, null, setup);
            try
            {
                // ProgramDomainRunner derives from MarshalByRefObject, so this returns a proxy and
                // every call on it runs inside the new domain.
                var runner = (ProgramDomainRunner)domain.CreateInstanceAndUnwrap(typeof(ProgramDomainRunner).Assembly.FullName, typeof(ProgramDomainRunner).FullName);
                return action(runner);
            }
            finally
            {
                // Unloading in finally discards the static state of the program's classes, even
                // when the action throws, so the next fact starts with a fresh domain.
                AppDomain.Unload(domain);
            }
        }

        /// <summary>
        /// Returns the full xwininfo listing of the root window tree; window names appear in double
        /// quotes there, which is why callers search for a quoted name.
        /// </summary>
        internal static string WindowNames()
        {
            var info = new ProcessStartInfo("xwininfo", "-root -tree") { RedirectStandardOutput = true, UseShellExecute = false };
            using (Process process = Process.Start(info))
            {
                string output = process.StandardOutput.ReadToEnd();
                // Standard output is read to the end before waiting, so a child that fills the
                // pipe cannot block waiting for a reader.
                process.WaitForExit();
                return output;
            }
        }

        [Fact]
        public void ProgramStartsWithItsConfigAndShowsItsForm()
        {
            // The path is quoted so that a folder containing spaces stays a single argument to
            // mono.
            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, Assembly + ".exe") + "\"") { UseShellExecute = false };
            using (Process process = Process.Start(info))
            {
                try
                {
                    bool shown = false;
                    // Polls at most 60 times, 500 ms apart (about 30 s), and stops early once the
                    // title is found or the process has exited.
                    for (int i = 0; i < 60 && !shown && !process.HasExited; i++)
                    {
                        Thread.Sleep(500);
                        shown = WindowNames().Contains("\"Host monitoring\"");
                    }
                    Assert.True(shown);
                    // Checks that the program was still running after its form appeared, not only
                    // that the form showed briefly.
                    Assert.False(process.HasExited);
                }
                finally
                {
                    // The program is killed in finally unless it has already exited, so a failed
                    // assertion does not leave it running.
                    if (!process.HasExited)
                        process.Kill();
                }
            }
        }

        [Fact]
        public void ServiceLogLineInTheMapIsLoggedOnceByItsId()
        {
            // Three lines are written, id 7 twice and then id 6; the single expected message means
            // the repeated id 7 is logged once and the line with id 6 is not logged.
            string[] logged = InProgramDomain(Assembly, runner => runner.ReadServiceLogMap("7*Pump started", "7*Pump started", "6*Old line"));
            Assert.Equal(new[] { "Pump started" }, logged);
        }

        [Fact]
        public void SavedListOfSupervisedProgramsReadsBack()
        {
            // Passing false reads the list back only through the monitor's own ConfigUtility; the
            // expected text is Describe's pipe-joined form of the values built in
            // SaveAndReadApplicationList.
            string[] values = InProgramDomain(Assembly, runner => runner.SaveAndReadApplicationList(false));
            Assert.Equal(new[] { "True|4320|/srv/plant.krproj|5|7|3|10|True|Plant" }, values);
        }

        [Fact]
        public void StartingAMissingServiceGivesNotFoundWithTheConfiguredName()
        {
            // The service name comes from the config read inside the domain, so the not-found
            // message names the service configured in the .exe.config.
            string[] result = InProgramDomain(Assembly, runner => runner.StartService());
            Assert.Equal("False", result[0]);
            Assert.Equal("The monitoring service DataRateServiceMonitoring was not found.", result[1]);
        }

        [Fact]
        public void ClosingTheFormEndsTheRefreshTimerThread()
        {
            string[] facts = null;
            UiThread.Run(() =>
            {
                // The expected result is "3" and "False": all three ModalDriver steps were taken,
                // and the refresh timer's worker thread is no longer alive.
                facts = InProgramDomain(Assembly, runner => runner.RunAndClose());
            });
            Assert.Equal(new[] { "3", "False" }, facts);
        }

        [Fact]
        public void TraceOfTheMonitorAppearsAsARowOfTheLogView()
        {
            string[] rows = null;
            UiThread.Run(() =>
            {
                // Each returned string is cell 1 of one grid row.
                rows = InProgramDomain(Assembly, runner => runner.TraceToLogView("Runtime restarted"));
            });
            Assert.Contains("Runtime restarted", rows);
        }
    }

    /// <summary>
    /// Runs the program's classes in an AppDomain whose configuration is the program's .exe.config.
    /// </summary>
    public class ProgramDomainRunner : MarshalByRefObject
    {
        private static Type ProgramType(string name)
        {
            // Passing true for throwOnError makes a misspelt type name fail at once instead of
            // returning null.
            return Type.GetType(name + ", " + HostMonitoringTests.Assembly, true);
        }

        private static object Call(Type type, string method, object target, params object[] args)
        {
            // Matches by name alone, public or not, static or instance; a null target is used for
            // static methods.
            return type.GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance).Invoke(target, args);
        }

        private static TraceSource MonitorTrace
        {
            // The program's static Trace property; listeners added to it receive what the program
            // traces.
            get { return (TraceSource)ProgramType("Ralvatix.SCADA.RuntimeHostMonitoring.HostMonitoringLog").GetProperty("Trace").GetValue(null); }
        }

        public string[] ReadServiceLogMap(params string[] lines)
        {
            Log.Create();
            var listener = new CollectingListener();
            // The listener is attached before any line is read, so every message logged by
            // ReadNewTimeStamps is captured.
            MonitorTrace.Listeners.Add(listener);

            Type program = ProgramType("Ralvatix.SCADA.RuntimeHostMonitoring.RuntimeHostMonitoringProgram");
            // Acts as the writing side of the shared map, named WdtServiceLogMap with a size of
            // 1024.
            var writer = new SharedMemory("WdtServiceLogMap", 1024);
            Assert.True(writer.Open());
            FieldInfo open = program.GetField("m_isSharedMemoryOpen", BindingFlags.NonPublic | BindingFlags.Static);
            var reader = (SharedMemory)program.GetField("m_sharedMemory", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            // The program's open flag is set by hand to the result of OpenOnRead on its own
            // reader, so ReadNewTimeStamps treats the map as open.
            open.SetValue(null, reader.OpenOnRead());
            try
            {
                foreach (string line in lines)
                {
                    writer.WriteString(line);
                    // Called as an event handler, with a null sender and EventArgs.Empty, after
                    // each write, so the program reads once per line written.
                    Call(program, "ReadNewTimeStamps", null, null, EventArgs.Empty);
                }
            }
            finally
            {
                writer.Close();
            }
            return listener.Messages.ToArray();
        }

        /// <summary>Saves a list with 051's ConfigUtility and reads it back with 051's (and, if asked, 052's).</summary>
        public string[] SaveAndReadApplicationList(bool alsoByWatchdog)
        {
            Log.Create();
            const string ns = "Ralvatix.SCADA.RuntimeHostMonitoring.Configuration.";
            // Arguments in order: enable, port, project path and four numbers, which Describe
            // reads back in that same order as "True|4320|/srv/plant.krproj|5|7|3|10".
            object runtime = Activator.CreateInstance(ProgramType(ns + "RuntimeHostAppSettings"), true, 4320, "/srv/plant.krproj", 5, 7, 3, 10);
            object client = Activator.CreateInstance(ProgramType(ns + "RuntimeClientHostAppSettings"), true, "Plant");
            Type settingsType = ProgramType(ns + "ApplicationSettings");
            object settings = Activator.CreateInstance(settingsType);
            settingsType.GetProperty("RuntimeHostAppSettings").SetValue(settings, runtime);
            settingsType.GetProperty("RuntimeClientHostAppSettings").SetValue(settings, client);

            Type monitorConfig = ProgramType(ns + "ConfigUtility");
            // The saved list is deleted in finally so that no file stays in the domain's base
            // directory for later facts.
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HostMonitoringConfiguration.json");
            try
            {
                Assert.True((bool)Call(monitorConfig, "SaveApplicationList", null, settings));
                var read = new List<string> { Describe(Call(monitorConfig, "GetApplicationListFromConfig", null)) };
                if (alsoByWatchdog)
                {
                    // The watchdog's own ConfigUtility, from its separate assembly, reads the same
                    // saved list when alsoByWatchdog is true.
                    Type watchdogConfig = Type.GetType("Ralvatix.SCADA.RuntimeHostWdtService.Configuration.ConfigUtility, Ralvatix.SCADA.RuntimeHostWdtService", true);
                    read.Add(Describe(Call(watchdogConfig, "GetApplicationListFromConfig", null)));
                }
                return read.ToArray();
            }
            finally
            {
                File.Delete(file);
            }
        }

        private static string Describe(object settings)
        {
            object runtime = settings.GetType().GetProperty("RuntimeHostAppSettings").GetValue(settings);
            object client = settings.GetType().GetProperty("RuntimeClientHostAppSettings").GetValue(settings);
            // Tries a property first and falls back to a field of that name, since the settings
            // classes may expose a value either way.
            Func<object, string, object> value = (o, name) =>
                (object)o.GetType().GetProperty(name)?.GetValue(o) ?? o.GetType().GetField(name).GetValue(o);
            // Joins seven runtime values and two client values with "|", for example
            // "True|4320|/srv/plant.krproj|5|7|3|10|True|Plant".
            return string.Join("|", new[] { "Enable", "Port", "ProjectName", "OpeningTimeout", "ClosingTimeout", "MaxCountRestart", "RestartTimeout" }
                .Select(name => value(runtime, name))
                .Concat(new[] { value(client, "Enable"), value(client, "RemoteProjectName") }));
        }

        public string[] StartService()
        {
            Log.Create();
            Type config = ProgramType("Ralvatix.SCADA.RuntimeHostMonitoring.Configuration.ConfigUtility");
            // Must run first so that ServiceName holds the name taken from the domain's
            // configuration.
            Call(config, "ReadAppConfiguration", null);
            string serviceName = (string)config.GetProperty("ServiceName").GetValue(null);
            // The second slot carries the out parameter: Invoke writes the method's message back
            // into args[1].
            object[] args = { serviceName, null };
            bool started = (bool)Call(ProgramType("Ralvatix.SCADA.RuntimeHostMonitoring.ServiceUtility"), "StartService", null, args);
            return new[] { started.ToString(), (string)args[1] };
        }

        /// <summary>
        /// Runs the program's Main: answers that nothing is installed, closes the form and says Yes to the question;
        /// returns the steps taken and whether the refresh timer's thread is still alive once Main has returned.
        /// </summary>
        public string[] RunAndClose()
        {
            Type program = ProgramType("Ralvatix.SCADA.RuntimeHostMonitoring.RuntimeHostMonitoringProgram");
            // In order: answers the first message box with OK, closes the main form through
            // BeginInvoke so the close runs from the message loop and not inside the timer tick,
            // then answers the next box with Yes. The result is how many of the three steps were
            // taken.
            int steps = ModalDriver.Run(() => Call(program, "Main", null),
                ModalDriver.Answer(DialogResult.OK),
                ModalDriver.On("RuntimeHostMonitoringForm", form => form.BeginInvoke(new Action(form.Close))),
                ModalDriver.Answer(DialogResult.Yes));
            // Read after Main has returned, to check whether the timer's worker thread outlived
            // the form.
            object timer = program.GetField("m_refreshTimer", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            // Field walks up the base types, so m_workerThread is found even when it is declared
            // on a base class.
            return new[] { steps.ToString(), ModalDriver.Field<Thread>(timer, "m_workerThread").IsAlive.ToString() };
        }

        public string[] TraceToLogView(string message)
        {
            Log.Create();
            var listener = (TraceListener)Activator.CreateInstance(ProgramType("Ralvatix.SCADA.RuntimeHostMonitoring.Design.DataGridViewTraceListener"));
            // The listener exposes its DataGridView through Control, and that grid is where traced
            // rows appear.
            var grid = (DataGridView)listener.GetType().GetProperty("Control").GetValue(listener);
            MonitorTrace.Listeners.Add(listener);
            MonitorTrace.TraceEvent(TraceEventType.Information, 0, message);
            // Pumps messages for at most 20 rounds of 50 ms (about 1 s), stopping as soon as a row
            // exists, so a row added through the message queue can show up.
            for (int i = 0; i < 20 && grid.Rows.Count == 0; i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            return grid.Rows.Cast<DataGridViewRow>().Select(row => Convert.ToString(row.Cells[1].Value)).ToArray();
        }

        /// <summary>
        /// Records only the message text of TraceEvent calls; Write and WriteLine do nothing, so
        /// output sent through them is dropped.
        /// </summary>
        private class CollectingListener : TraceListener
        {
            public readonly List<string> Messages = new List<string>();

            public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string message)
            {
                Messages.Add(message);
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

/*
 * Tests that the application host, started the way a program's Main starts it, initializes and
 * runs in a fixed order and refuses a second instance with the same single-instance name. The test
 * class writes a configuration naming a recording startup type and this assembly as a module, then
 * starts each host through a runner object created in a fresh AppDomain. The recording control
 * serves both as application control and as progress callback, appending every call to a static
 * list that the runner hands back as an array.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Xunit;

// The host runs only the initializers that a module assembly names this way; this test assembly is the module.
[assembly: AssemblyInitializer("Ralvatix.Tests.Tools.HostTestModuleInitializer")]

namespace Ralvatix.Tests.Tools
{
    // Start-up as a program's Main does it (HostConfiguration.Create, new ApplicationHost, Init, Run), each host in
    // its own AppDomain, since an AppDomain holds one host.
    [Collection("Ralvatix.Tools.Host")]
    public class ApplicationHostTests : IDisposable
    {
        /// <summary>
        /// A GUID per test instance keeps folders apart across runs; Dispose deletes it with all
        /// contents.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "host-" + Guid.NewGuid().ToString("N"));

        public ApplicationHostTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        private string WriteConfig()
        {
            string path = Path.Combine(folder, "Host.exe.config");
            // startupType names the recording control, and listing this assembly under assemblies
            // is what makes its AssemblyInitializer reachable.
            File.WriteAllText(path, @"<?xml version=""1.0"" encoding=""utf-8""?>
<configuration>
  <configSections>
    <section name=""hostConfiguration"" type=""Ralvatix.Tools.HostFramework.HostConfigurationSection, Ralvatix.Tools"" />
  </configSections>
  <hostConfiguration groupName=""HostTest"" groupNameFull=""Host test"" settingsPath=""" + Path.Combine(folder, "settings") + @"""
      isUIEnable=""false"" CLRVersion=""v4.0"" CLRType=""wks"" initialLanguage=""en-US""
      startupType=""Ralvatix.Tests.Tools.HostTestApplicationControl, Ralvatix.Tests"">
    <assemblies>
      <add name=""Ralvatix.Tests"" />
    </assemblies>
  </hostConfiguration>
</configuration>");
            return path;
        }

        private static HostTestRunner CreateRunner(string name)
        {
            // Reusing the current setup information gives the new domain the same base directory,
            // so it can load this test assembly.
            AppDomain domain = AppDomain.CreateDomain(name, null, AppDomain.CurrentDomain.SetupInformation);
            // The runner derives from MarshalByRefObject, so this returns a proxy and Start
            // executes inside the new domain.
            return (HostTestRunner)domain.CreateInstanceAndUnwrap(typeof(HostTestRunner).Assembly.FullName, typeof(HostTestRunner).FullName);
        }

        [Fact]
        public void InitRunsModuleInitializerWithinProgressAndRunRunsTheControl_SecondInstanceIsRefused()
        {
            string config = WriteConfig();
            // A fresh name per run keeps the mutex from clashing with any other run.
            string instanceName = "Ralvatix.Tests.Host." + Guid.NewGuid().ToString("N");

            HostTestRunner first = CreateRunner("host1");
            // The module's Initialize falls inside the Start(2)/Stop bracket, between the two
            // progress reports.
            Assert.Equal(new[] { "BeginInit", "Start(2)", "Progress(Ralvatix.Tools)", "Initialize", "Progress(Ralvatix.Tests)", "Stop", "EndInit", "Init=True", "Run" },
                first.Start(config, instanceName));

            // The first host still holds the single-instance mutex (on its own thread).
            HostTestRunner second = CreateRunner("host2");
            // Statics are per AppDomain, so this list holds only the second host's calls.
            string[] events = second.Start(config, instanceName);
            Assert.Equal("Init=False", events[events.Length - 1]);
            Assert.Contains(events, e => e.StartsWith("SendMessage(") && e.Contains("HostTest"));
            Assert.DoesNotContain("Initialize", events);
        }
    }

    public class HostTestRunner : MarshalByRefObject
    {
        // Runs on a thread of its own that stays alive, so the mutex the host takes stays owned.
        public string[] Start(string configPath, string singleInstanceName)
        {
            string[] result = null;
            // Signals that result is ready while the thread itself keeps running.
            var done = new ManualResetEvent(false);
            var thread = new Thread(() =>
            {
                // SingleInstanceName reads this static, so it must be set before Init.
                HostTestApplicationControl.InstanceName = singleInstanceName;
                HostConfiguration.Create(configPath);
                var host = new ApplicationHost("", "", true, 30, 30, "", false);
                bool ok = host.Init();
                HostTestApplicationControl.Events.Add("Init=" + ok);
                if (ok)
                    host.Run();
                // Copied before signalling, so the caller gets a fixed snapshot.
                result = HostTestApplicationControl.Events.ToArray();
                done.Set();
                // IsBackground lets the process exit despite this endless sleep.
                Thread.Sleep(Timeout.Infinite);
            }) { IsBackground = true };
            thread.Start();
            done.WaitOne();
            return result;
        }
    }

    public class HostTestApplicationControl : IApplicationControl, IOperationProgressCallback
    {
        /// <summary>
        /// One list per AppDomain, shared by the control and the module initializer.
        /// </summary>
        public static readonly List<string> Events = new List<string>();
        public static string InstanceName;

        public string SingleInstanceName => InstanceName;

        public IOperationProgressCallback BeginInit()
        {
            Events.Add("BeginInit");
            // Returning itself routes the host's progress calls into the same event list.
            return this;
        }

        public void EndInit() => Events.Add("EndInit");
        public void Run() => Events.Add("Run");
        public void Exit() => Events.Add("Exit");
        public void SendMessage(string message) => Events.Add("SendMessage(" + message + ")");
        public void Dispose() { }
        public void Start(int steps) => Events.Add("Start(" + steps + ")");
        public void Progress(string name) => Events.Add("Progress(" + name + ")");
        public void Stop() => Events.Add("Stop");
    }

    public class HostTestModuleInitializer : IInitializable
    {
        /// <summary>
        /// This entry appears only if the host runs the initializer named by the assembly
        /// attribute.
        /// </summary>
        public void Initialize() => HostTestApplicationControl.Events.Add("Initialize");
    }
}

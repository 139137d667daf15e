/*
 * Runs ApplicationHost.Init in a fresh AppDomain for each case and returns what it parsed from a
 * registration string as a list of strings that the facts compare. Run writes a host configuration
 * into a temporary folder for each test, creates the domain with the current setup and unwraps a
 * LicenceProbe there. The probe works on a background thread. It registers PumpsLicence, builds
 * the host, records Init's result and the parsed name, temporary-licence date, hardware flag and
 * pumps value, then calls Check at the limit and one past it. The caller waits on an event, so the
 * list is complete before it crosses back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Security;
using Xunit;

namespace Ralvatix.Tests.Tools
{
    // The registration string given to ApplicationHost is parsed by Init(); a licence's Check(n) refuses more
    // than the registered (in trial, the demo) limit. One host per AppDomain, as in a program. Needs a display (Xvfb):
    // parsing reads the keyboard modifiers.
    [Collection("Ralvatix.Tools.Host")]
    public class LicenceTests : IDisposable
    {
        /// <summary>
        /// A unique folder for each test instance keeps the config and settings of separate runs
        /// apart; the constructor creates it and Dispose removes it with all its contents.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "ralvatix-licence-" + Guid.NewGuid().ToString("N"));

        public LicenceTests() { Directory.CreateDirectory(folder); }
        public void Dispose() { Directory.Delete(folder, true); }

        private string[] Run(string registration, bool isTrial)
        {
            // The probe passes this path to HostConfiguration.Create; its startupType names
            // HostTestApplicationControl, whose InstanceName the probe sets before that call.
            string config = Path.Combine(folder, "Host.exe.config");
            File.WriteAllText(config, @"<?xml version=""1.0"" encoding=""utf-8""?>
<configuration>
  <configSections>
    <section name=""hostConfiguration"" type=""Ralvatix.Tools.HostFramework.HostConfigurationSection, Ralvatix.Tools"" />
  </configSections>
  <hostConfiguration groupName=""LicenceTest"" groupNameFull=""Licence test"" settingsPath=""" + Path.Combine(folder, "settings") + @"""
      isUIEnable=""false"" CLRVersion=""v4.0"" CLRType=""wks"" initialLanguage=""en-US""
      startupType=""Ralvatix.Tests.Tools.HostTestApplicationControl, Ralvatix.Tests"">
    <assemblies>
      <add name=""Ralvatix.Tests"" />
    </assemblies>
  </hostConfiguration>
</configuration>");
            // A new AppDomain per call gives each case its own host and licence registration,
            // since the class comment allows one host per domain.
            AppDomain domain = AppDomain.CreateDomain("licence", null, AppDomain.CurrentDomain.SetupInformation);
            // LicenceProbe derives from MarshalByRefObject, so the unwrapped object is a proxy and
            // Run executes inside the new domain; its string array comes back by value.
            var probe = (LicenceProbe)domain.CreateInstanceAndUnwrap(typeof(LicenceProbe).Assembly.FullName, typeof(LicenceProbe).FullName);
            // A new GUID in the single-instance name means no two runs share one.
            return probe.Run(config, "Ralvatix.Tests.Licence." + Guid.NewGuid().ToString("N"), registration, isTrial);
        }

        [Fact]
        public void RegisteredLimitIsEnforced_TemporaryLicenceHasItsDate()
        {
            // The order follows the probe: Init result, name, date as yyyy-MM-dd, hardware flag,
            // pumps value, then Check(5) passes and Check(6) throws; 31.12.2030 is day.month.year
            // and reads back as 2030-12-31.
            Assert.Equal(new[] { "Init=True", "Plant", "2030-12-31", "False", "5", "Check(5)=ok", "Check(6)=LicenseException" },
                Run("Name=Plant,LicenseData=31.12.2030,Pumps=5", false));
        }

        [Fact]
        public void EmptyStringBecomesTheTrialWithTheDemoLimits()
        {
            // With an empty string and isTrial true, the date is DateTime's default and the pumps
            // value is PumpsLicence.MaximumInDemo, 2, so Check(2) passes and Check(3) fails.
            Assert.Equal(new[] { "Init=True", "2", "0001-01-01", "False", "2", "Check(2)=ok", "Check(3)=LicenseException" },
                Run("", true).Skip1());
        }

        [Fact]
        public void HardwareKeyWithoutNumberMakesInitFalse()
        {
            // Only the first entry is compared, because a failed Init ends the probe's list there;
            // key number 0 fails and 17 passes.
            Assert.Equal("Init=False", Run("Name=Plant,KeyType=hardware,KeyNumber=0", false)[0]);
            Assert.Equal("Init=True", Run("Name=Plant,KeyType=hardware,KeyNumber=17", false)[0]);
        }
    }

    internal static class LicenceTestExtensions
    {
        // The trial name is a localized text: it is replaced by the demo value of the test licence to compare.
        public static string[] Skip1(this string[] values)
        {
            // Clone leaves the caller's array unchanged; index 1 is the name slot in the probe's
            // order, and an array shorter than two, as after a failed Init, throws.
            var copy = (string[])values.Clone();
            copy[1] = "2";
            return copy;
        }
    }

    /// <summary>
    /// The licence the probe registers and checks; MaximumInDemo is the limit that the trial case
    /// expects as its pumps value.
    /// </summary>
    public class PumpsLicence : LicenseBase
    {
        public override string ComponentName => "Pumps";
        public override string Description => "Pumps";
        public override bool IsPublic => true;
        public override string MaximumInDemo => "2";
    }

    public class LicenceProbe : MarshalByRefObject
    {
        public string[] Run(string configPath, string singleInstanceName, string registration, bool isTrial)
        {
            var result = new List<string>();
            // Lets the caller wait for the results without joining the worker, which never ends.
            var done = new ManualResetEvent(false);
            // The thread sleeps forever after reporting, so what the host set up stays alive;
            // IsBackground keeps it from holding the process open.
            var thread = new Thread(() =>
            {
                HostTestApplicationControl.InstanceName = singleInstanceName;
                HostConfiguration.Create(configPath);
                LicenseManager.RegisterLicense(new PumpsLicence());
                var host = new ApplicationHost(registration, "", isTrial, 30, 30, "", false);
                bool ok = host.Init();
                result.Add("Init=" + ok);
                // Details are read only when Init succeeded and a pumps value exists, so otherwise
                // the list holds just the Init entry.
                if (ok && host.RegistrationInformation.Value("pumps") != null)
                {
                    RegistrationInformation info = host.RegistrationInformation;
                    result.Add(info.Name);
                    result.Add(info.TemporaryLicenseLastData.ToString("yyyy-MM-dd"));
                    result.Add(info.IsHardwareKeyType.ToString());
                    result.Add(info.Value("pumps"));
                    var licence = new PumpsLicence();
                    // Checks at the registered value n and at n+1: pumps 5 gives Check(5), then
                    // Check(6).
                    foreach (int n in new[] { int.Parse(info.Value("pumps")), int.Parse(info.Value("pumps")) + 1 })
                    {
                        try
                        {
                            licence.Check(n);
                            result.Add("Check(" + n + ")=ok");
                        }
                        catch (LicenseException)
                        {
                            result.Add("Check(" + n + ")=LicenseException");
                        }
                    }
                }
                // Set before the endless sleep, otherwise WaitOne below would never return.
                done.Set();
                Thread.Sleep(Timeout.Infinite);
            }) { IsBackground = true };
            thread.Start();
            // result is filled on the worker and read only after the event is set.
            done.WaitOne();
            return result.ToArray();
        }
    }
}

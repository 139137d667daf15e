/*
 * Exercises the control-service library: settings written to its config file and read back, the
 * effect of service mode on the current user's Run registry value, the permission catalogues,
 * protocol info kept through the XML saver and loader, and the supported-language list. Each test
 * instance works in its own temporary folder, made the current directory by the constructor and
 * removed with all its contents in Dispose, so one test's settings file never meets another's. A
 * system log is created only if none exists yet.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Ralvatix.ControlService;
using Ralvatix.ControlService.Interfaces;
using Ralvatix.TDS.Tools;
using Ralvatix.TDS.Tools.Exceptions;
using Ralvatix.Tools.Logging;
using Ralvatix.WT.Tools;
using Xunit;

namespace Ralvatix.Tests.ControlService
{
    // Jobs of the control-service library; the settings file goes to a temporary working folder.
    public class ControlServiceTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets its own folder under the
        /// system temp path.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "cs-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Dispose restores this before deleting the folder, so the process no longer has the
        /// folder as its current directory when it is removed.
        /// </summary>
        private readonly string oldDirectory = Environment.CurrentDirectory;

        public ControlServiceTests()
        {
            Directory.CreateDirectory(folder);
            Environment.CurrentDirectory = folder;
            if (Log.System == null)
                Log.Create();
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = oldDirectory;
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Each property set here gets a non-default value, so a property dropped while writing or
        /// reading makes the read options unequal. Only IsService differs between the two modes.
        /// </summary>
        private static ControlServiceOptions MakeOptions(bool isService)
        {
            ControlServiceOptions options = new ControlServiceOptions("Main");
            options.ProviderName = "Npgsql";
            options.ConnectionString = "Host=localhost;Database=wt";
            options.LogFilesPath = "/var/log/wt";
            options.IsService = isService;
            options.AutoStart = true;
            options.RetryConnectionNumber = 7;
            options.RetryConnectionInterval = 12;
            return options;
        }

        /// <summary>
        /// The failure message of the existence check lists everything under the current directory,
        /// which shows where the file went if ControlServicePath points elsewhere.
        /// </summary>
        private static string SettingsFile
        {
            get { return Path.Combine(WTSettingsPath.ControlServicePath, "WT.Settings.config"); }
        }

        // The file is written before the service manager is reached (absent under Mono), and reads back equal.
        [Fact]
        public void SettingsFileRoundTrip()
        {
            ControlServiceOptions options = MakeOptions(false);
            Assert.True(options.IsCorrect());
            Assert.Equal("ru-RU", options.TextLanguage);
            Assert.ThrowsAny<Exception>(() => options.WriteSettings());
            Assert.True(File.Exists(SettingsFile), string.Join(";", Directory.GetFileSystemEntries(".", "*", SearchOption.AllDirectories)));

            ControlServiceOptions read = new ControlServiceOptions("Main");
            // The file's text is the failure message, so a read that fails shows what was written.
            Assert.True(read.ReadSettings(), File.ReadAllText(SettingsFile));
            Assert.True(read.Equals(options));
            Assert.True(((ControlServiceOptions)read.Clone()).Equals(options));
            // A fresh object with only the name set compares unequal, so Equals compares more than
            // the name.
            Assert.False(new ControlServiceOptions("Main").Equals(options));
        }

        // Service mode first removes the logon Run value, then stops where the service manager is needed.
        [Fact]
        public void ServiceModeRemovesAutoRunValue()
        {
            // CreateSubKey opens the key if it already exists. Seeding the value first means the
            // later Null check proves WriteSettings removed it, rather than it never having been
            // there.
            using (RegistryKey run = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run"))
            {
                run.SetValue("WideTrackServer", "ControlService.exe");
            }
            Assert.ThrowsAny<Exception>(() => MakeOptions(true).WriteSettings());
            using (RegistryKey run = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run"))
            {
                Assert.Null(run.GetValue("WideTrackServer"));
            }
            // Desktop mode reaches the service manager (advapi32) before the Run key.
            Assert.Throws<DllNotFoundException>(() => MakeOptions(false).WriteSettings());
        }

        // The permission catalogues the security module registers.
        [Fact]
        public void PermissionCatalogues()
        {
            var project = PPDProjectManagerPermissionInfo.Instance;
            Assert.Equal(PPDProjectManagerPermissionInfo.idPPDProjectManager, project.ID);
            Assert.Equal("Project manager", project.Name);
            var actions = project.Actions.ToList();
            // The IDs are compared as an ordered sequence, so reordering the catalogue fails the
            // test. actions[3] is then ProjectStart, whose name is checked next.
            Assert.Equal(new[] { PPDProjectManagerPermissionInfo.ProjectAdd, PPDProjectManagerPermissionInfo.ProjectRemove,
                PPDProjectManagerPermissionInfo.ProjectEdit, PPDProjectManagerPermissionInfo.ProjectStart,
                PPDProjectManagerPermissionInfo.ProjectStop }, actions.Select(a => a.ID));
            Assert.Equal("Start project", actions[3].Name);

            var schedule = ScheduleManagerPermissionInfo.Instance;
            Assert.Equal(ScheduleManagerPermissionInfo.idScheduleManager, schedule.ID);
            Assert.Equal(6, schedule.Actions.Count());
            Assert.Equal("Delete schedule from scheduler",
                schedule.Actions.Single(a => a.ID == ScheduleManagerPermissionInfo.ScheduleDeleteFromScheduler).Name);
        }

        // Protocol settings through the WT saver and loader.
        [Fact]
        public void ProtocolInfoSaveLoad()
        {
            // The four arguments are read back as IPPort, ObjectInfo, IsUserUse and IsSystemUse by
            // the assertions after the load.
            SProtocolInfo tcp = new SProtocolInfo(8090, "TCP", true, false);
            ISavedData data;
            using (XMLDataSaver saver = new XMLDataSaver(out data))
            {
                tcp.Save(saver);
            }
            SProtocolInfo read = new SProtocolInfo();
            using (XMLDataLoader loader = new XMLDataLoader(data))
            {
                // Each child tag of the root is passed to Load, so the info is found whether Save
                // wrote one tag or several.
                foreach (IDataLoadTag tag in loader.RootTag.Tags)
                    read.Load(tag);
            }
            Assert.Equal(8090, read.IPPort);
            Assert.Equal("TCP", read.ObjectInfo);
            Assert.True(read.IsUserUse);
            Assert.False(read.IsSystemUse);
        }

        // The language list.
        [Fact]
        public void LanguageList()
        {
            string display = SupportLanguage.Instance.GetDisplayName("ru-RU");
            // Exactly one language is offered. Its display name is taken from GetDisplayName, so
            // the test does not depend on the text.
            Assert.Equal(new[] { display }, SupportLanguage.Instance.GetAllDisplayName());
            Assert.Equal("ru-RU", SupportLanguage.Instance.GetCultureName(display));
            // Both lookups throw NotFoundException for a value outside the list instead of
            // returning null.
            Assert.Throws<NotFoundException>(() => SupportLanguage.Instance.GetCultureName("Klingon"));
            Assert.Throws<NotFoundException>(() => SupportLanguage.Instance.GetDisplayName("en-US"));
        }
    }
}

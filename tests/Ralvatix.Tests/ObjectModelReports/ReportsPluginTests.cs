using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Reports;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.Tests.ObjectModel;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Scripting.BoundValueBasedScripting;
using Xunit;

namespace Ralvatix.Tests.ObjectModelReports
{
    /// <summary>
    /// The reports plug-in (032) loaded by the real ApplicationHost, which runs its initializer, on a
    /// project made through Project.Create().
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class ReportsPluginTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "rep-" + Guid.NewGuid().ToString("N"));

        public ReportsPluginTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        private IDictionary<string, string> Run(string scenario)
        {
            AppDomain domain = AppDomain.CreateDomain(scenario, null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                var runner = (ReportsHostRunner)domain.CreateInstanceAndUnwrap(
                    typeof(ReportsHostRunner).Assembly.FullName, typeof(ReportsHostRunner).FullName);
                return runner.Run(folder, scenario).Select(line => line.Split(new[] { '=' }, 2))
                    .ToDictionary(pair => pair[0], pair => pair[1]);
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        [Fact]
        public void WizardAddsAReportWhoseManagerSavesAndClearsSnapshots()
        {
            IDictionary<string, string> facts = Run("CreateAndSnapshot");

            Assert.Equal("True", facts["hostInit"]);
            Assert.Equal("True", facts["wizard"]);
            Assert.Equal("Rep1", facts["presentation"]);
            Assert.Equal("True", facts["emptyReport"]);
            Assert.Equal("True", facts["script"]);
            Assert.Equal("True", facts["manager"]);
            Assert.Equal("0", facts["countBefore"]);
            Assert.Equal("1", facts["countAfterSave"]);
            Assert.Equal("0", facts["countAfterClear"]);
        }
    }

    [Collection("Ralvatix.Tools.Host")]
    public class ReportLicenseTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "replic-" + Guid.NewGuid().ToString("N"));

        public ReportLicenseTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void TrialAllowsAThousandReportsAndRefusesTheNext()
        {
            AppDomain domain = AppDomain.CreateDomain("Licence", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                var runner = (ReportsHostRunner)domain.CreateInstanceAndUnwrap(
                    typeof(ReportsHostRunner).Assembly.FullName, typeof(ReportsHostRunner).FullName);
                var facts = runner.Run(folder, "Licence");
                Assert.Contains("checkAt1000=passed", facts);
                Assert.Contains("checkAt1001=LicenseException", facts);
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }
    }

    public class ReportsHostRunner : MarshalByRefObject
    {
        private readonly List<string> m_facts = new List<string>();

        private void Fact(string name, object value)
        {
            m_facts.Add(name + "=" + value);
        }

        public string[] Run(string folder, string scenario)
        {
            string config = Path.Combine(folder, scenario + ".config");
            File.WriteAllText(config, @"<?xml version=""1.0"" encoding=""utf-8""?>
<configuration>
  <configSections>
    <section name=""hostConfiguration"" type=""Ralvatix.Tools.HostFramework.HostConfigurationSection, Ralvatix.Tools"" />
  </configSections>
  <hostConfiguration groupName=""ReportsTest"" groupNameFull=""Reports test"" settingsPath=""" + Path.Combine(folder, "settings") + @"""
      isUIEnable=""false"" CLRVersion=""v4.0"" CLRType=""wks"" initialLanguage=""en-US""
      startupType=""Ralvatix.Tests.ObjectModel.ObjectModelHostControl, Ralvatix.Tests"">
    <assemblies>
      <add name=""Ralvatix.Tools"" />
      <add name=""Ralvatix.DataBase"" />
      <add name=""Ralvatix.ObjectModel"" />
      <add name=""Ralvatix.ObjectModel.AlarmService"" />
      <add name=""Ralvatix.ObjectModel.ScheduleServiceInterfaces"" />
      <add name=""Ralvatix.ObjectModel.ScheduleService"" />
      <add name=""Ralvatix.Tools.Scripting"" />
      <add name=""Ralvatix.Reporting.Core"" />
      <add name=""Ralvatix.ObjectModel.Reports"" />
    </assemblies>
  </hostConfiguration>
</configuration>");
            ObjectModelHostControl.InstanceName = "Ralvatix.Tests.ObjectModelReports." + Guid.NewGuid().ToString("N");
            HostConfiguration.Create(config);
            var host = new ApplicationHost("", "", true, 30, 30, "", false);
            Fact("hostInit", host.Init());
            string dir = Path.Combine(folder, "project");
            Directory.CreateDirectory(dir);
            try
            {
                GetType().GetMethod(scenario, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(this, new object[] { Path.Combine(dir, "P.krproj") });
            }
            finally
            {
                if (Project.Instance != null)
                    Project.Instance.Dispose();
            }
            return m_facts.ToArray();
        }

        private static ReportPresentation CreateReport(string file, out LocalProjectItem item)
        {
            Project.Create(file);
            item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            ObjectTreeNode root = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;
            WizardBase.GetWizards(NewTaggedObjectWizard.WizardCategory).OfType<NewTaggedObjectWizard>().First().Activate("Obj1", root);
            ITaggedObject owner = ((TaggedObjectHolderTreeNode)root.Nodes[0]).StoredObject;
            NewPresentationWizard wizard = WizardBase.GetWizards(NewPresentationWizard.WizardCategory).OfType<NewPresentationWizard>()
                .FirstOrDefault(w => w.GetType().Name == "NewReportPresentationWizard");
            return wizard == null ? null : (ReportPresentation)wizard.AddItem("Rep1", owner);
        }

        private string CheckLicences()
        {
            try
            {
                Ralvatix.Tools.Security.LicenseManager.CheckLicense();
                return "passed";
            }
            catch (Exception e)
            {
                return e.GetType().Name;
            }
        }

        private void Licence(string file)
        {
            LocalProjectItem item;
            ReportPresentation report = CreateReport(file, out item);
            var wizard = WizardBase.GetWizards(NewPresentationWizard.WizardCategory).OfType<NewPresentationWizard>()
                .First(w => w.GetType().Name == "NewReportPresentationWizard");
            for (int i = 2; i <= 1000; i++)
                wizard.AddItem("Rep" + i, report.Owner);
            Fact("checkAt1000", CheckLicences());
            wizard.AddItem("Rep1001", report.Owner);
            Fact("checkAt1001", CheckLicences());
        }

        private void CreateAndSnapshot(string file)
        {
            LocalProjectItem item;
            ReportPresentation report = CreateReport(file, out item);
            Fact("wizard", report != null);
            if (report == null)
                return;
            Fact("presentation", report.Name);
            Fact("emptyReport", report.Report != null && report.Report.GetDataSources().Count == 0);
            Fact("script", report.ScriptModule is BoundValueBasedScriptModule);

            var manager = item.GetService(typeof(IReportManager)) as IReportManager;
            Fact("manager", manager != null && manager.GetType().Name == "ReportManager");
            Fact("countBefore", manager.GetDataSnaphotsCount(report));
            manager.SaveDataSnapshoot(report);
            Fact("countAfterSave", manager.GetDataSnaphotsCount(report));
            manager.ClearDataSnapshotHistory(report, DateTime.MinValue, DateTime.UtcNow.AddMinutes(1));
            Fact("countAfterClear", manager.GetDataSnaphotsCount(report));
        }
    }
}

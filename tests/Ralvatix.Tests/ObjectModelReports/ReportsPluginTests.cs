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
            return HostRunner.InDomain<ReportsHostRunner>(runner => runner.Run(folder, scenario));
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
            var facts = HostRunner.InDomain<ReportsHostRunner>(runner => runner.Run(folder, "Licence"));
            Assert.Equal("passed", facts["checkAt1000"]);
            Assert.Equal("LicenseException", facts["checkAt1001"]);
        }
    }

    public class ReportsHostRunner : HostRunner
    {
        public string[] Run(string folder, string scenario)
        {
            Fact("hostInit", StartHost(folder, "Reports", "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel", "Ralvatix.ObjectModel.AlarmService", "Ralvatix.ObjectModel.ScheduleServiceInterfaces", "Ralvatix.ObjectModel.ScheduleService", "Ralvatix.Tools.Scripting", "Ralvatix.Reporting.Core", "Ralvatix.ObjectModel.Reports"));
            return RunScenario(folder, scenario);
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

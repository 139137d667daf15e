/*
 * Drives the reports plug-in end to end through a real application host, one scenario per test.
 * Each xUnit test passes a scenario name and its own temporary folder to HostRunner.InDomain,
 * which runs a ReportsHostRunner in a separate domain. The runner starts the host with the needed
 * modules, and the scenario name matches one of its private methods; each of these builds a
 * project with one report through the wizards and records named facts as text, which come back to
 * the test as a dictionary. UI scenarios run on UiThread, usually with a shell main frame, and
 * answer modal dialogs through ModalDriver. The remote scenario starts a second domain,
 * ReportsClientRunner, as a client of the first. Both test classes share one xUnit collection, so
 * their tests run one after another.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Reports;
using Ralvatix.ObjectModel.ScheduleService.Trees;
using Ralvatix.ObjectModel.ScheduleServiceInterfaces;
using Ralvatix.ObjectModel.ScheduleServiceInterfaces.Binding;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.Tests.ObjectModel;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.ScheduleManaging;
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
        /// <summary>
        /// A fresh folder under the system temp path for each test instance. The "N" format gives
        /// the GUID as 32 hex digits with no dashes, so folders of separate runs do not collide.
        /// The runner puts the host's files and the project in it.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "rep-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Runs once, in the runner's own domain, before the first test of this class starts any
        /// host domain, which is the order the comment below relies on.
        /// </summary>
        static ReportsPluginTests()
        {
            // Mono shares generic code across AppDomains: once a test domain that built a runtime parameter is unloaded,
            // the next domain to build one aborts (class.c:2060), unless the runner's own domain built one first.
            Ralvatix.Tools.Parameters.RuntimeParameterStrategyFactory.CreateRuntimeParameter(
                new Ralvatix.Tools.Parameters.ViewParameter("Count", typeof(int), 0), null, null);
        }

        /// <summary>
        /// xUnit builds a new instance for each test, so every scenario starts from an empty folder
        /// of its own.
        /// </summary>
        public ReportsPluginTests()
        {
            Directory.CreateDirectory(folder);
        }

        /// <summary>
        /// Called by xUnit after each test; the recursive delete removes whatever the scenario left
        /// in the folder, project files included.
        /// </summary>
        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// The lambda runs inside a new domain that holds a ReportsHostRunner, and only the folder
        /// path and scenario name cross into it. The facts the runner recorded come back as a
        /// dictionary keyed by fact name, so a key the scenario never recorded makes a test's
        /// lookup fail.
        /// </summary>
        private IDictionary<string, string> Run(string scenario)
        {
            return HostRunner.InDomain<ReportsHostRunner>(runner => runner.Run(folder, scenario));
        }

        [Fact]
        public void WizardAddsAReportWhoseManagerSavesAndClearsSnapshots()
        {
            // Facts hold text, so a recorded bool reads back as "True" or "False" and a count as
            // its decimal digits.
            IDictionary<string, string> facts = Run("CreateAndSnapshot");

            Assert.Equal("True", facts["hostInit"]);
            Assert.Equal("True", facts["wizard"]);
            Assert.Equal("Rep1", facts["presentation"]);
            Assert.Equal("True", facts["emptyReport"]);
            Assert.Equal("True", facts["script"]);
            Assert.Equal("True", facts["manager"]);
            // The snapshot count goes 0, then 1 after one save, then 0 after clearing a range from
            // DateTime.MinValue to a minute past now, which covers the one just saved.
            Assert.Equal("0", facts["countBefore"]);
            Assert.Equal("1", facts["countAfterSave"]);
            Assert.Equal("0", facts["countAfterClear"]);
        }

        [Fact]
        public void VerifyReportsAnUnknownScheduleAndIncompleteEmailing()
        {
            IDictionary<string, string> facts = Run("Verify");

            // A fresh report yields no troubles, so the joined list of type counts is the empty
            // string.
            Assert.Equal("", facts["fresh"]);
            // No SMTP host on the item; empty from address, attachment name, subject, body; no recipients; a script that does not compile.
            Assert.Equal("ProjectItemBoundObjectTrouble:1,ReportPresentationEmailParameterNotValidTrouble:5,ReportPresentationScriptNoCompileTrouble:1,ScheduleLocatorNotFoundTrouble:1",
                facts["faults"]);
            // The five messages, in the order the troubles were found, match the five
            // email-parameter troubles counted above.
            Assert.Equal("Sender address is not valid.|Attachment name is not valid.|Subject is not valid.|Message body is not valid.|Recipient addresses are not valid.",
                facts["emailTroubles"]);
        }

        [Fact]
        public void ViewerOpensTheReportWithItsSnapshotDates()
        {
            IDictionary<string, string> facts = Run("View");

            // The viewer control is whatever type the presentation's CreateControl returns.
            Assert.Equal("ReportPresentationViewerControl", facts["control"]);
            Assert.Equal("True", facts["opened"]);
            Assert.Equal("True", facts["loaded"]);
            // Two snapshots are saved before opening, and a third just before the refresh, giving
            // three rows.
            Assert.Equal("2", facts["snapshotDates"]);
            // The splitter distance after the first toolbar button shows the snapshot list.
            Assert.Equal("185", facts["snapshotListWidth"]);
            Assert.Equal("True", facts["parametersAbove"]);
            Assert.Equal("3", facts["refreshedDates"]);
        }

        [Fact]
        public void RemoteClientSavesAndReadsBackASnapshot()
        {
            IDictionary<string, string> facts = Run("Remote");

            // The client sees the report as a proxy and its manager as a remote one; the one
            // snapshot it saves shows once in its history and once in the server's own count.
            Assert.Equal("ReportPresentationProxy", facts["proxy"]);
            Assert.Equal("RemoteReportManager", facts["manager"]);
            Assert.Equal("1", facts["history"]);
            Assert.Equal("True", facts["readBack"]);
            Assert.Equal("1", facts["serverCount"]);
        }

        [Fact]
        public void VerbsExportAndImportRdlcThroughFileDialogsAndClearSnapshots()
        {
            IDictionary<string, string> facts = Run("Rdlc");

            // Export writes a file holding the report's 6in width, import brings back the edited
            // 7in width, and the clear verb leaves no snapshots.
            Assert.Equal("True", facts["exported"]);
            Assert.Equal("True", facts["imported"]);
            Assert.Equal("0", facts["cleared"]);
        }

        [Fact]
        public void ClosingTheDesignerAfterItsDataSourcesChangedAsksToDropTheSnapshots()
        {
            IDictionary<string, string> facts = Run("DataSourcesChanged");

            // One snapshot exists before the designer closes; one drop question is answered Yes,
            // leaving none, and the added parameter stays.
            Assert.Equal("1", facts["snapshotsBefore"]);
            Assert.Equal("1", facts["dropQuestions"]);
            Assert.Equal("0", facts["snapshotsAfter"]);
            Assert.Equal("1", facts["parameters"]);
            // "True/True" means the XML view holds the indented ReportParameters element and is
            // read-only.
            Assert.Equal("True/True", facts["xmlView"]);
            // The data-source editor, closed before, no longer hears the presentation: the project closes cleanly.
            Assert.Equal("True", facts["projectClosed"]);
        }

        [Fact]
        public void EditVerbOpensTheReportDesignerInTheShell()
        {
            IDictionary<string, string> facts = Run("Design");

            // A designer just opened holds no changes, so HasChanges reads False before the window
            // closes.
            Assert.Equal("ReportPresentationEditorControl", facts["editor"]);
            Assert.Equal("True", facts["surface"]);
            Assert.Equal("False", facts["changes"]);
            Assert.Equal("True", facts["closed"]);
        }

        [Fact]
        public void ReportScriptSavesASnapshotWhenRuntimeStarts()
        {
            IDictionary<string, string> facts = Run("Script");

            // The start section's snapshot call runs only once the project leaves design mode.
            Assert.Equal("0", facts["inDesign"]);
            Assert.Equal("1", facts["atRuntime"]);
        }

        [Fact]
        public void RuntimePublishesIntoTheReportsFolderPathAndAnUnreachableFtpServerBecomesAnAlarmEvent()
        {
            IDictionary<string, string> facts = Run("Publish");

            // Path.Combine uses the platform's separator, matching the relative paths the scenario
            // records under its output folder.
            Assert.Equal(Path.Combine("Obj1", "Rep1.xml"), facts["published"]);
            Assert.Equal("True", facts["ftpEvent"]);
        }

        [Fact]
        public void ManagerEditVerbShowsTheStoragePrinterEmailFolderAndFtpPages()
        {
            IDictionary<string, string> facts = Run("ManagerSettings");

            // Page type names in the order the settings dialog holds them.
            Assert.Equal("ReportSnapshotAccessEditor,PrinterOptionsCollectionControl,EmailingOptionsCollectionControl,FolderPublishCollectionControl,FtpPublishCollectionControl", facts["pages"]);
        }

        [Fact]
        public void ScriptBrowserOpensThePresentationsScriptInTheShell()
        {
            IDictionary<string, string> facts = Run("ScriptBrowser");

            Assert.Equal("ScriptTextEditorView", facts["editor"]);
        }

        [Fact]
        public void CreateToolsWindowCommandShowsTheReportToolbox()
        {
            IDictionary<string, string> facts = Run("ToolsWindow");

            Assert.Equal("Toolbox", facts["tools"]);
        }

        [Fact]
        public void DataSourcesPanelFollowsTheOpenReportDesigner()
        {
            IDictionary<string, string> facts = Run("DataSourcesPanel");

            // The panel opens, follows the designer's data-source provider while the designer is
            // open, and has no provider once it closes.
            Assert.Equal("True", facts["shown"]);
            Assert.Equal("True", facts["followsEditor"]);
            Assert.Equal("True", facts["emptyAfterClose"]);
        }

        /// <summary>A tag data source whose tag is gone: verifying names it in a DataSourceTrouble, whose fix opens the designer,
        /// the data-source panel and the data-source wizard on it (cancelled).</summary>
        [Fact]
        public void FixOfABrokenDataSourceOpensTheDesignerThePanelAndTheDataSourceWizard()
        {
            IDictionary<string, string> facts = Run("FixDataSource");

            // The trouble is found and has a fix; running the fix shows one wizard, and the
            // designer and panel are already open while it shows.
            Assert.Equal("DataSourceTrouble:True", facts["trouble"]);
            Assert.Equal("1", facts["wizards"]);
            Assert.Equal("Data source wizard", facts["wizard"]);
            Assert.Equal("True", facts["designer"]);
            Assert.Equal("True", facts["panel"]);
        }

        /// <summary>A text box added on the designer's surface makes it dirty: closing asks to save, and Yes puts it in the report.</summary>
        [Fact]
        public void ClosingTheDesignerAfterALayoutEditAsksToSaveAndYesSavesIt()
        {
            IDictionary<string, string> facts = Run("SaveQuestion");

            // Adding a text box marks the designer changed; closing asks once, Yes saves, and the
            // exported RDL then holds one Textbox element.
            Assert.Equal("True", facts["changes"]);
            Assert.Equal("1", facts["questions"]);
            Assert.Equal("True", facts["closed"]);
            Assert.Equal("1", facts["savedTextBoxes"]);
        }

        /// <summary>With the data sources changed too, that save asks to drop the snapshots: Cancel there saves nothing, drops none and keeps the designer open.</summary>
        [Fact]
        public void CancelOnTheSnapshotQuestionOfTheSaveOnCloseKeepsTheDesignerOpenAndUnsaved()
        {
            IDictionary<string, string> facts = Run("SaveCancelled");

            // Two questions are asked, save (Yes) and drop snapshots (Cancel); the designer stays
            // open and the one snapshot remains.
            Assert.Equal("2/False/1", facts["questions"] + "/" + facts["closed"] + "/" + facts["snapshots"]);
            // The Cancel stops the save, and the later close answered No saves nothing either.
            Assert.Equal("0", facts["savedTextBoxes"]);
        }

        /// <summary>The IDE's Edit commands reach the open report designer's surface: copy and paste make a second text box, cut and delete remove them.</summary>
        [Fact]
        public void ShellEditCommandsReachTheReportDesignSurface()
        {
            IDictionary<string, string> facts = Run("EditCommands");

            // Counts after adding, after copy and paste, after cutting the original, and after
            // deleting the rest.
            Assert.Equal("1,2,1,0", facts["textBoxes"]);
            // The single question is the save question on close, answered No.
            Assert.Equal("1", facts["questions"]);
        }

        /// <summary>The viewer's Print (as the runtime's print command calls it) shows the print dialog; OK prints a job on the default printer.</summary>
        [Fact]
        public void ViewerPrintsTheReportThroughThePrintDialog()
        {
            IDictionary<string, string> facts = Run("Print");

            // One print dialog is shown, and the printer's job list grows by one.
            Assert.Equal("1", facts["dialogs"]);
            Assert.Equal("1", facts["newJobs"]);
        }

        /// <summary>A sender address typed on the e-mailing page of the manager's settings dialog is applied on OK and saved with the project.</summary>
        [Fact]
        public void ManagerSettingsDialogAppliesOnOkAndSavesWithTheProject()
        {
            IDictionary<string, string> facts = Run("ManagerSave");

            // Two steps, the settings dialog and the save question; the typed sender address is
            // read back both after OK and after saving and reopening the project.
            Assert.Equal("2", facts["steps"]);
            Assert.Equal("scada@plant.local", facts["applied"]);
            Assert.Equal("scada@plant.local", facts["reopened"]);
        }

        [Fact]
        public void ScheduleTicksSaveSnapshotsOnlyAtRuntime()
        {
            IDictionary<string, string> facts = Run("Schedule");

            // No snapshots while in design mode, at least one during runtime, and none added after
            // runtime ends.
            Assert.Equal("0", facts["inDesign"]);
            Assert.NotEqual("0", facts["atRuntime"]);
            Assert.Equal("True", facts["stoppedAfterRuntime"]);
        }
    }

    /// <summary>
    /// License checks of the reports plug-in, run through the same host runner, each in its own
    /// domain and folder.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class ReportLicenseTests : IDisposable
    {
        /// <summary>
        /// Same per-test temp folder scheme as the other class, with its own prefix.
        /// </summary>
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
            // checkAt1000 is taken with exactly 1000 reports in the project, checkAt1001 after one
            // more.
            var facts = HostRunner.InDomain<ReportsHostRunner>(runner => runner.Run(folder, "Licence"));
            Assert.Equal("passed", facts["checkAt1000"]);
            Assert.Equal("LicenseException", facts["checkAt1001"]);
        }

        /// <summary>
        /// Without Reports.Enabled=1 the registration refuses a project holding any report, while a
        /// project with none passes either way.
        /// </summary>
        [Theory]
        [InlineData("Name=Plant", "LicenseException")]
        [InlineData("Name=Plant,Reports.Enabled=1", "passed")]
        public void RegistrationRefusesAnyReportUnlessItEnablesReports(string registration, string expected)
        {
            // RunLicensed starts the host with the given registration and runs OneReport, which
            // checks once without a report and once with one.
            var facts = HostRunner.InDomain<ReportsHostRunner>(runner => runner.RunLicensed(folder, registration, "OneReport"));
            Assert.Equal("True", facts["hostInit"]);
            Assert.Equal("passed", facts["checkWithoutReport"]);
            Assert.Equal(expected, facts["checkWithReport"]);
        }
    }

    /// <summary>
    /// Runs in a host domain created by HostRunner.InDomain. Run or RunLicensed starts the host in
    /// the given folder, then RunScenario runs the named scenario against a project file there.
    /// Scenarios record facts with Fact, and the static helpers build a report, add a schedule,
    /// verify objects and find controls.
    /// </summary>
    public class ReportsHostRunner : HostRunner
    {
        /// <summary>
        /// Assemblies report scripts compile against; Run lists them as vital host modules and
        /// copies their DLLs into the local settings folder.
        /// </summary>
        private static readonly string[] ScriptAssemblies =
        {
            "Ralvatix.Tools", "Ralvatix.Tools.Scripting", "Ralvatix.DataBase", "Ralvatix.ObjectModel", "Ralvatix.ObjectModel.AlarmServiceInterfaces",
            "Ralvatix.ObjectModel.HistoricalServiceInterfaces", "Ralvatix.ObjectModel.WebServicesInterfaces", "Ralvatix.ObjectModel.NotificationServiceInterfaces",
            "Ralvatix.ObjectModel.ScheduleServiceInterfaces", "Ralvatix.Reporting.Core", "Ralvatix.Reporting.Designer"
        };

        /// <summary>
        /// Starts the full host with scripting and the designer, then runs the scenario. The suffix
        /// added to each script assembly name carries vital="true" beside it, while the alarm
        /// service, schedule service and reports plug-in listed after them get no suffix.
        /// </summary>
        public string[] Run(string folder, string scenario)
        {
            // As in the IDE's and runtime's configs (the report designer's initializer included), the assemblies scripts use are vital (see RuntimeRunner).
            Fact("hostInit", StartHost(folder, "Reports", ScriptAssemblies.Select(name => name + "\" vital=\"true")
                .Concat(new[] { "Ralvatix.ObjectModel.AlarmService", "Ralvatix.ObjectModel.ScheduleService", "Ralvatix.ObjectModel.Reports" }).ToArray()));
            // Report scripts are compiled against the product's assemblies, found beside the program or in the local settings folder.
            string settings = HostConfiguration.Instance.LocalSettingsPath;
            // Created first, since File.Copy does not create a missing target folder.
            Directory.CreateDirectory(settings);
            // Overwrite is on, so a copy left from an earlier run is replaced; the reports plug-in
            // and OPC client assemblies are copied too, though they are not in the vital list.
            foreach (string name in ScriptAssemblies.Concat(new[] { "Ralvatix.ObjectModel.Reports", "Ralvatix.Clients.OPCClient" }))
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name + ".dll"), Path.Combine(settings, name + ".dll"), true);
            // Returns the facts RunScenario collected.
            return RunScenario(folder, scenario);
        }

        /// <summary>
        /// A lighter host for the license tests: it takes the registration string and loads no
        /// scripting or designer assemblies, so nothing is copied to the local settings folder.
        /// </summary>
        public string[] RunLicensed(string folder, string registration, string scenario)
        {
            Fact("hostInit", StartHost(folder, "Reports", registration, false, "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel",
                "Ralvatix.ObjectModel.AlarmService", "Ralvatix.ObjectModel.ScheduleService", "Ralvatix.Reporting.Core", "Ralvatix.ObjectModel.Reports"));
            return RunScenario(folder, scenario);
        }

        /// <summary>
        /// The first project is disposed before CreateReport, which creates its own project at the
        /// same file, so the two license checks differ only by the one report.
        /// </summary>
        private void OneReport(string file)
        {
            Project.Create(file);
            Fact("checkWithoutReport", CheckLicences());
            Project.Instance.Dispose();
            LocalProjectItem item;
            CreateReport(file, out item);
            Fact("checkWithReport", CheckLicences());
        }

        /// <summary>
        /// Builds a new project at the file with one normal item, adds the tagged object Obj1 under
        /// the item's primary tree root, and adds the report Rep1 to it through the report wizard,
        /// found by its type name among the presentation wizards. Returns null when no wizard of
        /// that name is registered.
        /// </summary>
        private static ReportPresentation CreateReport(string file, out LocalProjectItem item)
        {
            Project.Create(file);
            item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            ObjectTreeNode root = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;
            // The first tagged-object wizard creates Obj1 under the empty root, so it becomes
            // Nodes[0] below.
            WizardBase.GetWizards(NewTaggedObjectWizard.WizardCategory).OfType<NewTaggedObjectWizard>().First().Activate("Obj1", root);
            ITaggedObject owner = ((TaggedObjectHolderTreeNode)root.Nodes[0]).StoredObject;
            NewPresentationWizard wizard = WizardBase.GetWizards(NewPresentationWizard.WizardCategory).OfType<NewPresentationWizard>()
                .FirstOrDefault(w => w.GetType().Name == "NewReportPresentationWizard");
            return wizard == null ? null : (ReportPresentation)wizard.AddItem("Rep1", owner);
        }

        /// <summary>
        /// Returns "passed" or the thrown exception's type name, such as LicenseException, so a
        /// refusal becomes a fact rather than a test failure.
        /// </summary>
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

        /// <summary>
        /// Rep1 comes from CreateReport and the loop adds Rep2 through Rep1000, 999 more, so the
        /// first check runs at exactly 1000 reports and the second after Rep1001.
        /// </summary>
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

        /// <summary>
        /// Adds a recurring daily schedule that repeats every second to the item's schedule tree
        /// and returns its node, so a scenario can point a report at it. The cast to the concrete
        /// ScheduleManager reaches its ProjectTree.
        /// </summary>
        private static ScheduleTreeNode AddSchedule(ReportPresentation report)
        {
            var manager = (IScheduleManager)report.ProjectItem.GetService(typeof(IScheduleManager));
            var builder = new ScheduleBuilder();
            builder.ScheduleType = ScheduleType.Recurring;
            builder.RecurringJobType = RecurringJobType.Daily;
            builder.DailyFrequency = DailyFrequencyType.Repeatedly;
            builder.UnitTypeForRepeatedJob = TimeUnits.Second;
            builder.UnitsCountRepeatedDailyJob = 1;
            var node = new ScheduleTreeNode("Daily", new Ralvatix.ObjectModel.ScheduleService.ScheduleDescriptor(builder.GetSchedule()));
            ((Ralvatix.ObjectModel.ScheduleService.ScheduleManager)manager).ProjectTree.RootNodeAsScheduleTreeNode.Nodes.Add(node);
            return node;
        }

        /// <summary>
        /// Clears earlier trouble groups, verifies the target and sums up every trouble as
        /// "TypeName:count", grouped by type name, sorted by name and joined with commas. One
        /// missing schedule alone gives "ScheduleLocatorNotFoundTrouble:1"; nothing found gives the
        /// empty string.
        /// </summary>
        private static string Verify(object target)
        {
            var manager = Ralvatix.Tools.VerificationServices.VerificationManager.Instance;
            manager.TroubleGroups.Clear();
            manager.Verify(target);
            return string.Join(",", manager.TroubleGroups.Cast<Ralvatix.Tools.VerificationServices.TroubleGroup>()
                .SelectMany(group => group.Troubles.Cast<Ralvatix.Tools.VerificationServices.Trouble>())
                .GroupBy(trouble => trouble.GetType().Name).OrderBy(g => g.Key).Select(g => g.Key + ":" + g.Count()));
        }

        /// <summary>
        /// Verifies a fresh report, then breaks it several ways before verifying again: a schedule
        /// locator whose node is gone, e-mailing switched on with no e-mail settings, and a script
        /// that does not compile. The e-mail messages are read from the trouble groups the second
        /// verification left.
        /// </summary>
        private void Verify(string file)
        {
            LocalProjectItem item;
            ReportPresentation report = CreateReport(file, out item);
            Fact("fresh", Verify(report));
            ScheduleTreeNode node = AddSchedule(report);
            report.Schedule = new ScheduleLocator(node);
            // Removing the node after building the locator leaves the report pointing at a
            // schedule that is no longer in the tree.
            node.Parent.Nodes.Remove(node);
            report.Report.IsEmailingWhenDataSnapshotSaved = true;
            ((BoundValueBasedScriptModule)report.ScriptModule).UserCode = "this is not C#";
            Fact("faults", Verify(report));
            Fact("emailTroubles", string.Join("|", Ralvatix.Tools.VerificationServices.VerificationManager.Instance.TroubleGroups.Cast<Ralvatix.Tools.VerificationServices.TroubleGroup>()
                .SelectMany(group => group.Troubles.Cast<Ralvatix.Tools.VerificationServices.Trouble>())
                .Where(trouble => trouble.GetType().Name == "ReportPresentationEmailParameterNotValidTrouble").Select(trouble => trouble.Name)));
        }

        private void Schedule(string file)
        {
            LocalProjectItem item;
            ReportPresentation report = CreateReport(file, out item);
            report.Schedule = new ScheduleLocator(AddSchedule(report));
            var manager = (IReportManager)item.GetService(typeof(IReportManager));
            // The schedule ticks every second, so 1.5 s in design mode would show a save if ticks
            // ran there.
            System.Threading.Thread.Sleep(1500);
            Fact("inDesign", manager.GetDataSnaphotsCount(report));
            Project.Instance.IsDesignMode = false;
            System.Threading.Thread.Sleep(2500);
            Project.Instance.IsDesignMode = true;
            // The schedule processor stops on leaving runtime; a tick already running finishes first.
            System.Threading.Thread.Sleep(1500);
            int count = manager.GetDataSnaphotsCount(report);
            Fact("atRuntime", count);
            System.Threading.Thread.Sleep(1500);
            // Equal counts 1.5 s apart mean no tick saved a snapshot after runtime ended.
            Fact("stoppedAfterRuntime", manager.GetDataSnaphotsCount(report) == count);
        }

        /// <summary>
        /// Opens the designer, then the data-sources panel through the controller's
        /// ShowDataSourcesVerbId, read by reflection from the controller's type. Disposing the
        /// controller leaves both windows open; the panel's editor follows the report's data-source
        /// provider until the designer window closes.
        /// </summary>
        private void DataSourcesPanel(string file)
        {
            LocalProjectItem item;
            ReportPresentation report = CreateReport(file, out item);
            UiThread.Run(() =>
            {
                // The shown main frame hosts the shell windows the verbs open; DoEvents lets
                // pending messages run before the first verb.
                using (System.Windows.Forms.Form frame = Ralvatix.InterfaceProvider.Shell.Instance.CreateMainFrame("Reports test"))
                {
                    frame.Show();
                    System.Windows.Forms.Application.DoEvents();
                    using (var controller = Ralvatix.Tools.ViewControllers.ViewController.GetViewController(report))
                    {
                        controller.DoVerb(Ralvatix.ObjectModel.ViewControllers.PresentationViewController.EditVerbId);
                        System.Windows.Forms.Application.DoEvents();
                        controller.DoVerb((Guid)controller.GetType().GetField("ShowDataSourcesVerbId").GetValue(null));
                    }
                    var panel = Ralvatix.InterfaceProvider.Shell.Instance.GetWnd(DataSourcesView.Instance);
                    Fact("shown", panel != null && panel.IsOpen);
                    object provider = report.Report.GetService(typeof(Ralvatix.Tools.DataSources.IDataSourcesAndParametersDescriptorsProvider));
                    Fact("followsEditor", provider != null && DataSourcesView.Instance.ReportDataSourceEditor.Provider == provider);
                    // The designer window is keyed by the edit verb's string followed by the
                    // report's hash code, as in the Design scenario.
                    string cookie = Ralvatix.ObjectModel.ViewControllers.PresentationViewController.EditVerbId.ToString() + report.GetHashCode();
                    Ralvatix.InterfaceProvider.Shell.Instance.GetWnd(cookie).Close();
                    System.Windows.Forms.Application.DoEvents();
                    // DoEvents lets the close finish before the provider is read.
                    Fact("emptyAfterClose", DataSourcesView.Instance.ReportDataSourceEditor.Provider == null);
                    panel?.Close();
                }
            });
        }

        /// <summary>The property grid's context as an editor of the presentation's property receives it.</summary>
        private sealed class GridContext : System.ComponentModel.ITypeDescriptorContext
        {
            public object Instance { get; set; }
            /// <summary>
            /// No container and no services: the editor gets only the instance and the property,
            /// and changes are always allowed.
            /// </summary>
            public System.ComponentModel.IContainer Container => null;
            public System.ComponentModel.PropertyDescriptor PropertyDescriptor { get; set; }
            public object GetService(Type serviceType) => null;
            public bool OnComponentChanging() => true;
            public void OnComponentChanged() { }
        }

        /// <summary>
        /// Saves one snapshot, opens the designer, then adds a parameter through the data-sources
        /// editor and saves it, so the presentation's data sources change before the designer
        /// closes. The editor window is closed before the designer, and the project is disposed at
        /// the end to check that it closes.
        /// </summary>
        private void DataSourcesChanged(string file)
        {
            LocalProjectItem item;
            ReportPresentation report = CreateReport(file, out item);
            var manager = (IReportManager)item.GetService(typeof(IReportManager));
            // One snapshot, so dropping it shows in the counts taken before and after the close.
            manager.SaveDataSnapshoot(report);
            UiThread.Run(() =>
            {
                using (System.Windows.Forms.Form frame = Ralvatix.InterfaceProvider.Shell.Instance.CreateMainFrame("Reports test"))
                {
                    frame.Show();
                    System.Windows.Forms.Application.DoEvents();
                    Guid edit = Ralvatix.ObjectModel.ViewControllers.PresentationViewController.EditVerbId;
                    using (var controller = Ralvatix.Tools.ViewControllers.ViewController.GetViewController(report))
                        controller.DoVerb(edit);
                    var designer = Ralvatix.InterfaceProvider.Shell.Instance.GetWnd(edit.ToString() + report.GetHashCode());
                    // The property grid's editor of the presentation's data sources (019) opens its window.
                    var property = System.ComponentModel.TypeDescriptor.GetProperties(report)["DataSourceDescriptors"];
                    ((System.Drawing.Design.UITypeEditor)property.GetEditor(typeof(System.Drawing.Design.UITypeEditor)))
                        .EditValue(new GridContext { Instance = report, PropertyDescriptor = property }, null, property.GetValue(report));
                    // The editor's window is keyed by the report's full name followed by the
                    // editor's name.
                    var sources = Ralvatix.InterfaceProvider.Shell.Instance.GetWnd(report.FullName + "DataSourcesAndParametersCollectionsEditor");
                    var editor = (Ralvatix.ObjectModel.PresentationManaging.Design.DataSourcesAndParametersCollectionsEditorControl)sources.Editor;
                    // Its Add button on the selected Parameters node adds a parameter; its Save (the shell's Save command) hands the
                    // edited collections to the presentation.
                    var tree = FindAll<System.Windows.Forms.TreeView>(editor).First();
                    tree.SelectedNode = tree.Nodes[1];
                    FindAll<System.Windows.Forms.ToolStrip>(editor).First(bar => bar.Name == "m_toolBar").Items[0].PerformClick();
                    editor.Save();
                    Fact("parameters", report.ParameterDescriptors.Count);
                    // The designer's XML view (its ScintillaNET editor) follows the change: the report's RDL, indented, read-only.
                    var xml = (ScintillaNET.Scintilla)designer.Editor.GetType().GetField("m_rtbXmlEditor", System.Reflection.BindingFlags.NonPublic
                        | System.Reflection.BindingFlags.Instance).GetValue(designer.Editor);
                    // The newline followed by two spaces checks that ReportParameters sits one
                    // indent level in; the fact joins the two bools, giving "True/True".
                    Fact("xmlView", xml.Text.Contains("\n  <ReportParameters>") + "/" + xml.IsReadOnly);
                    sources.Close();
                    // Closing the designer then asks to drop the snapshots.
                    Fact("snapshotsBefore", manager.GetDataSnaphotsCount(report));
                    // ModalDriver.Run's result is recorded as the number of questions asked while
                    // closing; the Yes answer drops the snapshots.
                    Fact("dropQuestions", Ralvatix.Tests.Programs.ModalDriver.Run(() => designer.Close(), Ralvatix.Tests.Programs.ModalDriver.Answer(System.Windows.Forms.DialogResult.Yes)));
                    Fact("snapshotsAfter", manager.GetDataSnaphotsCount(report));
                    // Disposed while still on the UI thread; a null instance afterwards shows the
                    // project closed.
                    Project.Instance.Dispose();
                    Fact("projectClosed", Project.Instance == null);
                }
            });
        }

        /// <summary>
        /// Builds a tag data source whose tag is then removed, verifies the source, and, if a
        /// DataSourceTrouble is found, runs its fix with the shell frame open, cancelling the
        /// wizard it shows. When none is found only the trouble fact is recorded.
        /// </summary>
        private void FixDataSource(string file)
        {
            LocalProjectItem item;
            ReportPresentation report = CreateReport(file, out item);
            // A tag T (library type with one attribute) on the report's object, and a tag data source of 019 over T.Value.
            LocalProjectItem library = LocalProjectItem.Create("Lib", ProjectItemType.Library);
            Project.Instance.ProjectItems.Add(library);
            var type = new Ralvatix.ObjectModel.TagManaging.TagDescriptorType();
            // A library type Analog with one double attribute Value, default 0.0, gives the tag
            // something to bind to.
            type.AttributeDescriptors.Add(new Ralvatix.ObjectModel.AttributeManaging.AttributeDescriptor("Value", "Value", Ralvatix.Tools.AttributeValue.TypeCode.Double, 0.0));
            var typeNode = new Ralvatix.ObjectModel.Trees.TagDescriptorTypeTreeNode("Analog", type);
            library.GetTreeByTreeId(Ralvatix.ObjectModel.Trees.TagDescriptorTypeTree.TreeId).RootNode.Nodes.Add(typeNode);
            var tag = new Ralvatix.ObjectModel.TagManaging.TagDescriptor("T", typeNode.StoredObject);
            var owner = (TaggedObject)report.Owner;
            owner.TagDescriptors.Add(tag);
            object provider = report.Report.GetService(typeof(Ralvatix.Tools.IObjectProvider));
            // The locator is built while the tag is still on the object, using the path type
            // preferred for the report's object provider.
            var locator = Ralvatix.ObjectModel.Binding.TagDescriptorLocator.Load(tag, provider, Ralvatix.ObjectModel.Binding.TagDescriptorLocator.GetPreferredPathType(tag, provider));
            // The data source type is reached by name through the assembly that holds TaggedObject
            // and built with the name, the locator and the attribute list.
            var source = (Ralvatix.Reporting.Core.Model.ReportDataSource)Activator.CreateInstance(typeof(TaggedObject).Assembly.GetType("Ralvatix.ObjectModel.DataSources.TagAttributeDataSource"),
                "T", locator, new[] { "Value" });
            report.Report.DataSources.Add(source);
            // Removing the tag after the source exists leaves the source bound to a tag that is
            // gone.
            owner.TagDescriptors.Remove(tag);
            var verification = Ralvatix.Tools.VerificationServices.VerificationManager.Instance;
            verification.TroubleGroups.Clear();
            // The report's own list is obsolete (a fresh empty one each time; adding only sets the source's owner), so the
            // source is verified on its own, as 011's SQL data source is.
            verification.Verify(source);
            var trouble = verification.TroubleGroups.Cast<Ralvatix.Tools.VerificationServices.TroubleGroup>()
                .SelectMany(group => group.Troubles.Cast<Ralvatix.Tools.VerificationServices.Trouble>()).FirstOrDefault(t => t.GetType().Name == "DataSourceTrouble");
            // IsHasFix is recorded beside the type name, giving "DataSourceTrouble:True".
            Fact("trouble", trouble == null ? "none" : trouble.GetType().Name + ":" + trouble.IsHasFix);
            if (trouble == null)
                return;
            UiThread.Run(() =>
            {
                using (System.Windows.Forms.Form frame = Ralvatix.InterfaceProvider.Shell.Instance.CreateMainFrame("Reports test"))
                {
                    frame.Show();
                    System.Windows.Forms.Application.DoEvents();
                    // The handler runs while the wizard form is open, so the designer and panel
                    // facts show what the fix opened before the wizard; setting Cancel closes it.
                    Fact("wizards", Ralvatix.Tests.Programs.ModalDriver.Run(() => trouble.Fix(), Ralvatix.Tests.Programs.ModalDriver.On("WizardBaseForm", form =>
                    {
                        Fact("wizard", form.Text);
                        Fact("designer", Ralvatix.InterfaceProvider.Shell.Instance.GetWnd(Ralvatix.ObjectModel.ViewControllers.PresentationViewController.EditVerbId.ToString() + report.GetHashCode()) != null);
                        var panel = Ralvatix.InterfaceProvider.Shell.Instance.GetWnd(DataSourcesView.Instance);
                        Fact("panel", panel != null && panel.IsOpen);
                        form.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                    })));
                    // Closes whatever the fix left open; the null-conditional covers a window that
                    // never opened.
                    Ralvatix.InterfaceProvider.Shell.Instance.GetWnd(DataSourcesView.Instance)?.Close();
                    Ralvatix.InterfaceProvider.Shell.Instance.GetWnd(Ralvatix.ObjectModel.ViewControllers.PresentationViewController.EditVerbId.ToString() + report.GetHashCode())?.Close();
                }
            });
        }

        /// <summary>
        /// Adds a text box to the designer's Body, records HasChanges, closes answering the save
        /// question Yes, and counts Textbox elements in the RDL exported after the UI work ends.
        /// </summary>
        private void SaveQuestion(string file)
        {
            LocalProjectItem item;
            ReportPresentation report = CreateReport(file, out item);
            UiThread.Run(() =>
            {
                using (System.Windows.Forms.Form frame = Ralvatix.InterfaceProvider.Shell.Instance.CreateMainFrame("Reports test"))
                {
                    frame.Show();
                    System.Windows.Forms.Application.DoEvents();
                    Guid edit = Ralvatix.ObjectModel.ViewControllers.PresentationViewController.EditVerbId;
                    using (var controller = Ralvatix.Tools.ViewControllers.ViewController.GetViewController(report))
                        controller.DoVerb(edit);
                    var window = Ralvatix.InterfaceProvider.Shell.Instance.GetWnd(edit.ToString() + report.GetHashCode());
                    var editor = (System.Windows.Forms.Control)window.Editor;
                    // A text box created on the surface and put in the body, as the root designer's CreateTool does for a picked tool.
                    var host = FindAll<Ralvatix.Reporting.Designer.Designer.HostControl>(editor).First().DesignerHost;
                    var textBox = (System.Windows.Forms.Control)host.CreateComponent(typeof(Ralvatix.Reporting.Designer.AssemblyInitializer).Assembly
                        .GetType("Ralvatix.Reporting.Designer.Controls.ReportTextBoxControl"));
                    ((System.Windows.Forms.Control)host.RootComponent).Controls.Cast<System.Windows.Forms.Control>().Single(c => c.Name == "Body").Controls.Add(textBox);
                    // HasChanges is read by reflection on the editor's runtime type.
                    Fact("changes", editor.GetType().GetProperty("HasChanges").GetValue(editor));
                    Fact("questions", Ralvatix.Tests.Programs.ModalDriver.Run(() => window.Close(), Ralvatix.Tests.Programs.ModalDriver.Answer(System.Windows.Forms.DialogResult.Yes)));
                    Fact("closed", Ralvatix.InterfaceProvider.Shell.Instance.GetWnd(edit.ToString() + report.GetHashCode()) == null);
                }
            });
            // Matching on LocalName ignores the RDL namespace, so every Textbox element is
            // counted.
            Fact("savedTextBoxes", System.Xml.Linq.XDocument.Parse(report.Report.ExportRdl()).Descendants().Count(e => e.Name.LocalName == "Textbox"));
        }

        /// <summary>
        /// Like SaveQuestion, but with one snapshot saved and the data sources handed over again,
        /// so the save on close also asks to drop snapshots; Cancel there keeps the designer open.
        /// </summary>
        private void SaveCancelled(string file)
        {
            LocalProjectItem item;
            ReportPresentation report = CreateReport(file, out item);
            var manager = (IReportManager)item.GetService(typeof(IReportManager));
            manager.SaveDataSnapshoot(report);
            UiThread.Run(() =>
            {
                using (System.Windows.Forms.Form frame = Ralvatix.InterfaceProvider.Shell.Instance.CreateMainFrame("Reports test"))
                {
                    frame.Show();
                    System.Windows.Forms.Application.DoEvents();
                    Guid edit = Ralvatix.ObjectModel.ViewControllers.PresentationViewController.EditVerbId;
                    using (var controller = Ralvatix.Tools.ViewControllers.ViewController.GetViewController(report))
                        controller.DoVerb(edit);
                    var window = Ralvatix.InterfaceProvider.Shell.Instance.GetWnd(edit.ToString() + report.GetHashCode());
                    var host = FindAll<Ralvatix.Reporting.Designer.Designer.HostControl>((System.Windows.Forms.Control)window.Editor).First().DesignerHost;
                    var textBox = (System.Windows.Forms.Control)host.CreateComponent(typeof(Ralvatix.Reporting.Designer.AssemblyInitializer).Assembly
                        .GetType("Ralvatix.Reporting.Designer.Controls.ReportTextBoxControl"));
                    ((System.Windows.Forms.Control)host.RootComponent).Controls.Cast<System.Windows.Forms.Control>().Single(c => c.Name == "Body").Controls.Add(textBox);
                    // The data sources handed over again, as the data-source editor's Save does.
                    typeof(Presentation).GetProperty("DataSourceDescriptors").SetValue(report, report.DataSourceDescriptors);
                    // Answers in order: Yes to the save question, Cancel to the drop question.
                    Fact("questions", Ralvatix.Tests.Programs.ModalDriver.Run(() => window.Close(), Ralvatix.Tests.Programs.ModalDriver.Answer(System.Windows.Forms.DialogResult.Yes),
                        Ralvatix.Tests.Programs.ModalDriver.Answer(System.Windows.Forms.DialogResult.Cancel)));
                    Fact("closed", Ralvatix.InterfaceProvider.Shell.Instance.GetWnd(edit.ToString() + report.GetHashCode()) == null);
                    Fact("snapshots", manager.GetDataSnaphotsCount(report));
                    // The designer is still open after the cancel; closing it with No leaves no
                    // window behind and saves nothing, so savedTextBoxes stays 0.
                    if (Ralvatix.InterfaceProvider.Shell.Instance.GetWnd(edit.ToString() + report.GetHashCode()) != null)
                        Ralvatix.Tests.Programs.ModalDriver.Run(() => window.Close(), Ralvatix.Tests.Programs.ModalDriver.Answer(System.Windows.Forms.DialogResult.No));
                }
            });
            Fact("savedTextBoxes", System.Xml.Linq.XDocument.Parse(report.Report.ExportRdl()).Descendants().Count(e => e.Name.LocalName == "Textbox"));
        }

        /// <summary>
        /// Runs the shell's create-tools-window command and records the type names of controls in
        /// that window that are ToolsView's toolbox instance, or "none" when the window is not
        /// open.
        /// </summary>
        private void ToolsWindow(string file)
        {
            LocalProjectItem item;
            CreateReport(file, out item);
            UiThread.Run(() =>
            {
                using (System.Windows.Forms.Form frame = Ralvatix.InterfaceProvider.Shell.Instance.CreateMainFrame("Reports test"))
                {
                    frame.Show();
                    System.Windows.Forms.Application.DoEvents();
                    // The View menu's "Create tools window" command, as the shell runs it.
                    Ralvatix.InterfaceProvider.Shell.Instance.InvokeCommand(UICommandsRegistrator.ViewCreateToolsWindowCommandId);
                    Ralvatix.InterfaceProvider.Interfaces.IWnd window = Ralvatix.InterfaceProvider.Shell.Instance.GetWnd(ToolsView.Instance);
                    Fact("tools", window == null || !window.IsOpen ? "none" : string.Join(",", FindAll<System.Windows.Forms.Control>(window.Control)
                        .Where(control => control == ToolsView.Instance.ToolBox).Select(control => control.GetType().Name)));
                    window?.Close();
                }
            });
        }

        /// <summary>
        /// Shows the report's script as the script browser does and records the editor type of the
        /// window keyed by the script module.
        /// </summary>
        private void ScriptBrowser(string file)
        {
            LocalProjectItem item;
            ReportPresentation report = CreateReport(file, out item);
            UiThread.Run(() =>
            {
                using (System.Windows.Forms.Form frame = Ralvatix.InterfaceProvider.Shell.Instance.CreateMainFrame("Reports test"))
                {
                    frame.Show();
                    System.Windows.Forms.Application.DoEvents();
                    // As 060's script browser shows a script: through the helper registered for the client's type.
                    Ralvatix.Tools.Scripting.BrowseScripts.ScriptClientRegistrator.GetHelper(typeof(ReportPresentation)).ShowScript(report, null);
                    Ralvatix.InterfaceProvider.Interfaces.IWnd window = Ralvatix.InterfaceProvider.Shell.Instance.GetWnd(report.ScriptModule);
                    Fact("editor", window == null || window.Editor == null ? "none" : window.Editor.GetType().Name);
                    window?.Close();
                }
            });
        }

        /// <summary>
        /// Opens the report manager's settings dialog through its default verb and records the type
        /// names of its pages in order. Cancel is posted with BeginInvoke, so the dialog gets its
        /// result from its own message loop after the handler returns.
        /// </summary>
        private void ManagerSettings(string file)
        {
            LocalProjectItem item;
            CreateReport(file, out item);
            var controller = Ralvatix.Tools.ViewControllers.ViewController.GetViewController(item.GetService(typeof(IReportManager)));
            UiThread.Run(() => Programs.ModalDriver.Run(() => controller.DoVerb(controller.DefaultVerb),
                Programs.ModalDriver.On<Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets.PropertySheetsDialog>(dialog =>
                {
                    Fact("pages", string.Join(",", dialog.PropertySheetContainerControl.PropertySheets.Cast<System.Windows.Forms.Control>().Select(page => page.GetType().Name)));
                    dialog.BeginInvoke((System.Windows.Forms.MethodInvoker)(() => dialog.DialogResult = System.Windows.Forms.DialogResult.Cancel));
                })));
        }

        /// <summary>
        /// Registers the IDE's commands, opens the designer with one text box, and runs Copy,
        /// Paste, Cut and Delete through the shell on the selected text boxes, recording the count
        /// after each step. Trace: 1 at start, 2 after copy and paste, 1 after cutting the
        /// original, 0 after deleting the pasted one that remains.
        /// </summary>
        private void EditCommands(string file)
        {
            LocalProjectItem item;
            ReportPresentation report = CreateReport(file, out item);
            UiThread.Run(() =>
            {
                using (System.Windows.Forms.Form frame = Ralvatix.InterfaceProvider.Shell.Instance.CreateMainFrame("Reports test"))
                {
                    frame.Show();
                    System.Windows.Forms.Application.DoEvents();
                    // The IDE's (048) Edit group: Cut, Copy, Paste and Delete carry the designer's standard command ids.
                    Ralvatix.SCADA.Devenv.UICommandsRegistrator.Register();
                    Guid edit = Ralvatix.ObjectModel.ViewControllers.PresentationViewController.EditVerbId;
                    using (var controller = Ralvatix.Tools.ViewControllers.ViewController.GetViewController(report))
                        controller.DoVerb(edit);
                    System.Windows.Forms.Application.DoEvents();
                    var window = Ralvatix.InterfaceProvider.Shell.Instance.GetWnd(edit.ToString() + report.GetHashCode());
                    var host = FindAll<Ralvatix.Reporting.Designer.Designer.HostControl>((System.Windows.Forms.Control)window.Editor).First().DesignerHost;
                    var body = ((System.Windows.Forms.Control)host.RootComponent).Controls.Cast<System.Windows.Forms.Control>().Single(c => c.Name == "Body");
                    var textBox = (System.Windows.Forms.Control)host.CreateComponent(typeof(Ralvatix.Reporting.Designer.AssemblyInitializer).Assembly
                        .GetType("Ralvatix.Reporting.Designer.Controls.ReportTextBoxControl"));
                    body.Controls.Add(textBox);
                    var selection = (System.ComponentModel.Design.ISelectionService)host.GetService(typeof(System.ComponentModel.Design.ISelectionService));
                    // Counts only text boxes placed directly in Body, matched by type name.
                    Func<int> count = () => body.Controls.Cast<System.Windows.Forms.Control>().Count(c => c.GetType().Name == "ReportTextBoxControl");
                    // Looks the command up by id and invokes it through the shell, as a menu click
                    // would.
                    Action<Guid> invoke = id => Ralvatix.InterfaceProvider.Shell.Instance.InvokeCommand(Ralvatix.InterfaceProvider.Shell.Instance.GetCommand(id));
                    var counts = new List<int> { count() };
                    selection.SetSelectedComponents(new[] { textBox });
                    invoke(Ralvatix.SCADA.Devenv.UICommandsRegistrator.EditCopyCommandId);
                    invoke(Ralvatix.SCADA.Devenv.UICommandsRegistrator.EditPasteCommandId);
                    counts.Add(count());
                    selection.SetSelectedComponents(new[] { textBox });
                    invoke(Ralvatix.SCADA.Devenv.UICommandsRegistrator.EditCutCommandId);
                    counts.Add(count());
                    // Selects whatever text boxes remain, here the pasted one, for Delete.
                    selection.SetSelectedComponents(body.Controls.Cast<System.Windows.Forms.Control>().Where(c => c.GetType().Name == "ReportTextBoxControl").ToArray());
                    invoke(Ralvatix.SCADA.Devenv.UICommandsRegistrator.EditDeleteCommandId);
                    counts.Add(count());
                    Fact("textBoxes", string.Join(",", counts));
                    // The layout changed: closing asks to save; No closes without saving.
                    Fact("questions", Ralvatix.Tests.Programs.ModalDriver.Run(() => window.Close(), Ralvatix.Tests.Programs.ModalDriver.Answer(System.Windows.Forms.DialogResult.No)));
                }
            });
        }

        /// <summary>
        /// Counts the lines `lpstat -W all -o` prints for the printer, one per job; listing all
        /// jobs includes completed ones, so a job that already finished still counts. Output is
        /// read to the end before WaitForExit, so the child does not block on a full pipe.
        /// </summary>
        private static int CountJobs(string printer)
        {
            var info = new System.Diagnostics.ProcessStartInfo("lpstat", "-W all -o " + printer) { UseShellExecute = false, RedirectStandardOutput = true };
            using (var process = System.Diagnostics.Process.Start(info))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Length;
            }
        }

        /// <summary>
        /// Saves a snapshot, notes the default printer's job count, opens the viewer in a plain
        /// form and prints through its print dialog, then waits for the job list to grow.
        /// </summary>
        private void Print(string file)
        {
            LocalProjectItem item;
            ReportPresentation report = CreateReport(file, out item);
            ((IReportManager)item.GetService(typeof(IReportManager))).SaveDataSnapshoot(report);
            string printer = new System.Drawing.Printing.PrinterSettings().PrinterName;
            int jobs = CountJobs(printer);
            UiThread.Run(() =>
            {
                using (var form = new System.Windows.Forms.Form())
                using (IPresentationControl control = report.CreateControl(null))
                {
                    form.Controls.Add((System.Windows.Forms.Control)control);
                    form.Show();
                    control.OpenPresentation(report);
                    // The print dialog is queued by the viewer; its OK button prints on the printer it shows (the default one).
                    bool clicked = false;
                    Fact("dialogs", Ralvatix.Tests.Programs.ModalDriver.Run(() =>
                    {
                        control.Print();
                        // Print returns before the queued dialog shows, so messages are pumped
                        // until the handler has clicked and no modal form is left.
                        Ralvatix.Tests.Programs.ModalDriver.PumpUntil(() => clicked && !System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().Any(f => f.Modal));
                    }, Ralvatix.Tests.Programs.ModalDriver.On("DialogForm", dialog =>
                    {
                        clicked = true;
                        // The OK button is matched by its DialogResult or by its text with the
                        // mnemonic ampersand removed.
                        Ralvatix.Tests.Programs.ModalDriver.Click(FindAll<System.Windows.Forms.Button>(dialog).First(b => b.DialogResult == System.Windows.Forms.DialogResult.OK || b.Text.Replace("&", "") == "OK"));
                    })));
                }
            });
            // Polls up to 100 times at 100 ms, about 10 s, stopping as soon as the count moves.
            for (int i = 0; i < 100 && CountJobs(printer) == jobs; i++)
                System.Threading.Thread.Sleep(100);
            Fact("newJobs", CountJobs(printer) - jobs);
        }

        /// <summary>
        /// Types a sender address on the e-mailing page, clicks OK, answers the save question Yes,
        /// then reads the address from the concrete ReportManager, saves the project, reopens the
        /// file and reads it again.
        /// </summary>
        private void ManagerSave(string file)
        {
            LocalProjectItem item;
            CreateReport(file, out item);
            // The id finds the same item after reopening, since this item object belongs to the
            // project disposed below.
            Guid itemId = item.Id;
            var manager = (IServiceProvider)item.GetService(typeof(IReportManager));
            var controller = Ralvatix.Tools.ViewControllers.ViewController.GetViewController(manager);
            UiThread.Run(() => Fact("steps", Programs.ModalDriver.Run(() => controller.DoVerb(controller.DefaultVerb),
                Programs.ModalDriver.On<Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets.PropertySheetsDialog>(dialog =>
                {
                    var page = dialog.PropertySheetContainerControl.PropertySheets.OfType<Ralvatix.Reporting.Core.Publishing.EmailingOptionsCollectionControl>().Single();
                    FindAll<System.Windows.Forms.TextBox>(page).First().Text = "scada@plant.local";
                    Programs.ModalDriver.Click(FindAll<System.Windows.Forms.Button>(dialog).First(b => b.DialogResult == System.Windows.Forms.DialogResult.OK));
                }),
                // "Save the configuration?"
                Programs.ModalDriver.Answer(System.Windows.Forms.DialogResult.Yes))));
            Fact("applied", ((Ralvatix.Reporting.Core.ReportManager)manager.GetService(typeof(Ralvatix.Reporting.Core.ReportManager))).EmailingOptions.FromAddress);
            Project.Instance.Save();
            Project.Instance.Dispose();
            Project.Open(file);
            var reopened = (IServiceProvider)Project.Instance.ProjectItems[itemId].GetService(typeof(IReportManager));
            Fact("reopened", ((Ralvatix.Reporting.Core.ReportManager)reopened.GetService(typeof(Ralvatix.Reporting.Core.ReportManager))).EmailingOptions.FromAddress);
        }

        /// <summary>
        /// Publishes one fresh snapshot at runtime, then polls every 200 ms, for at most 20 s,
        /// until the published folder exists and an alarm event whose source ends with Rep1 has
        /// been read, and returns to design mode.
        /// </summary>
        private void Publish(string folder, string file)
        {
            LocalProjectItem item;
            ReportPresentation report = CreateReport(file, out item);
            string output = Path.Combine(folder, "published");
            // The event window starts a minute back and, in the loop, ends a minute ahead, so an
            // event stamped slightly off still falls inside it.
            DateTime start = DateTime.UtcNow.AddMinutes(-1);
            Project.Instance.IsDesignMode = false;
            // As a report script publishes its newest snapshot: into a folder, and to an FTP server that is not there.
            report.SaveDataSnapshot();
            report.FolderPublish(0, output, "{ReportFolder}{ReportName}", "Xml");
            report.FtpPublish(0, true, "127.0.0.1:1", "scada", "secret", "reports", "{ReportName}", "Xml");
            bool ftpEvent = false;
            var watch = System.Diagnostics.Stopwatch.StartNew();
            while ((!ftpEvent || !Directory.Exists(output)) && watch.Elapsed < TimeSpan.FromSeconds(20))
            {
                System.Threading.Thread.Sleep(200);
                ftpEvent = Ralvatix.ObjectModel.AlarmServiceInterfaces.AlarmServiceHelper.ReadEvents(item, start, DateTime.UtcNow.AddMinutes(1))
                    .Any(e => e.SourceID != null && e.SourceID.EndsWith("Rep1"));
            }
            Project.Instance.IsDesignMode = true;
            // output.Length + 1 skips the output path and its separator, so a file at
            // output/Obj1/Rep1.xml is recorded as Obj1/Rep1.xml.
            Fact("published", Directory.Exists(output) ? string.Join(",", Directory.GetFiles(output, "*", SearchOption.AllDirectories)
                .Select(path => path.Substring(output.Length + 1))) : "none");
            Fact("ftpEvent", ftpEvent);
        }

        /// <summary>
        /// Gives the script's start section a call to SaveDataSnapshot; the count is read right
        /// after leaving design mode with no wait, and the test expects 1 there.
        /// </summary>
        private void Script(string file)
        {
            LocalProjectItem item;
            ReportPresentation report = CreateReport(file, out item);
            var manager = (IReportManager)item.GetService(typeof(IReportManager));
            // The script editor's start section calls the presentation's public method through Client.
            ((BoundValueBasedScriptModule)report.ScriptModule).ConstructorUser = "Client.SaveDataSnapshot();";
            Fact("inDesign", manager.GetDataSnaphotsCount(report));
            Project.Instance.IsDesignMode = false;
            Fact("atRuntime", manager.GetDataSnaphotsCount(report));
            Project.Instance.IsDesignMode = true;
        }

        /// <summary>
        /// Depth-first: a child is checked, then its descendants, before the next sibling; returns
        /// the first match or null.
        /// </summary>
        private static T Find<T>(System.Windows.Forms.Control parent) where T : System.Windows.Forms.Control
        {
            foreach (System.Windows.Forms.Control child in parent.Controls)
            {
                T found = child as T ?? Find<T>(child);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// Saves two snapshots more than a second apart, opens them in the viewer in a 900 by 600
        /// form, checks the date list and the toolbar's list and parameter layout, then saves a
        /// third and refreshes.
        /// </summary>
        private void View(string file)
        {
            LocalProjectItem item;
            ReportPresentation report = CreateReport(file, out item);
            var manager = (IReportManager)item.GetService(typeof(IReportManager));
            manager.SaveDataSnapshoot(report);
            System.Threading.Thread.Sleep(1100);
            manager.SaveDataSnapshoot(report);
            UiThread.Run(() =>
            {
                using (var form = new System.Windows.Forms.Form())
                using (IPresentationControl control = report.CreateControl(null))
                {
                    var viewer = (System.Windows.Forms.Control)control;
                    form.ClientSize = new System.Drawing.Size(900, 600);
                    viewer.Dock = System.Windows.Forms.DockStyle.Fill;
                    form.Controls.Add(viewer);
                    form.Show();
                    control.OpenPresentation(report);
                    Fact("control", control.GetType().Name);
                    Fact("opened", ReferenceEquals(control.OpenedPresentation, report));
                    Fact("loaded", viewer.Enabled);
                    var list = Find<Ralvatix.Reporting.Designer.Viewer.ReportViewParamsControl>(viewer);
                    Fact("snapshotDates", Find<System.Windows.Forms.DataGridView>(list).RowCount);
                    // The toolbar's first button shows the snapshot list at its initial width, the second the
                    // parameters above the report.
                    var toolBar = FindAll<System.Windows.Forms.ToolStrip>(viewer).OfType<Ralvatix.Reporting.Designer.Viewer.ReportViewerToolBar>().First();
                    ((System.Windows.Forms.ToolStrip)toolBar).Items[0].PerformClick();
                    ((System.Windows.Forms.ToolStrip)toolBar).Items[1].PerformClick();
                    System.Windows.Forms.Application.DoEvents();
                    // The list's grandparent is the SplitContainer whose splitter distance sets
                    // the list's width.
                    Fact("snapshotListWidth", ((System.Windows.Forms.SplitContainer)list.Parent.Parent).SplitterDistance);
                    var parameters = Find<Ralvatix.Tools.Parameters.RuntimeParamsEditControl>(viewer);
                    System.Windows.Forms.Control shown = Ralvatix.Tests.Programs.ModalDriver.Find(viewer, "ReportViewer");
                    // Above means the parameters' bottom edge on screen is at or over the report
                    // viewer's top edge.
                    Fact("parametersAbove", parameters.PointToScreen(System.Drawing.Point.Empty).Y + parameters.Height <= shown.PointToScreen(System.Drawing.Point.Empty).Y);
                    // The viewer's Refresh (the report viewer's ReportRefresh) reloads the report and the snapshot list.
                    System.Threading.Thread.Sleep(1100);
                    manager.SaveDataSnapshoot(report);
                    System.Windows.Forms.Control reportViewer = Ralvatix.Tests.Programs.ModalDriver.Find(viewer, "ReportViewer");
                    // OnRefreshRequested is invoked by reflection on the report viewer found by
                    // name.
                    reportViewer.GetType().GetMethod("OnRefreshRequested").Invoke(reportViewer, null);
                    Fact("refreshedDates", Find<System.Windows.Forms.DataGridView>(list).RowCount);
                }
            });
        }

        /// <summary>
        /// Picks a free loopback port by binding a listener to port 0 and reading the port it got,
        /// then serves the project on it at runtime while ReportsClientRunner, in another domain,
        /// connects as a client. The client's facts are copied into this runner's, and the server's
        /// own snapshot count for Rep1 is added.
        /// </summary>
        private void Remote(string folder, string file)
        {
            LocalProjectItem item;
            CreateReport(file, out item);
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Project.Instance.Port = port;
            Project.Instance.IsRemoteAccessEnabled = true;
            Project.Instance.IsDesignMode = false;
            foreach (KeyValuePair<string, string> fact in InDomain<ReportsClientRunner>(client => client.Client(folder, port)))
                Fact(fact.Key, fact.Value);
            // Rep1 is reached again through the primary tree's first node, Obj1.
            Fact("serverCount", ((IReportManager)item.GetService(typeof(IReportManager))).GetDataSnaphotsCount(
                (ReportPresentation)((TaggedObjectHolderTreeNode)item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode.Nodes[0]).StoredObject.Presentations["Rep1"]));
            Project.Instance.IsDesignMode = true;
        }

        /// <summary>
        /// A lazy depth-first walk that yields each matching control before the matches among its
        /// descendants.
        /// </summary>
        private static IEnumerable<T> FindAll<T>(System.Windows.Forms.Control parent) where T : System.Windows.Forms.Control
        {
            foreach (System.Windows.Forms.Control child in parent.Controls)
            {
                if (child is T)
                    yield return (T)child;
                foreach (T found in FindAll<T>(child))
                    yield return found;
            }
        }

        /// <summary>Runs the verb on this (UI) thread; its Open/Save file dialog is answered with the path, as a user types it and clicks the button.</summary>
        private static void DoVerbAnswering(Ralvatix.Tools.ViewControllers.ViewController controller, Guid verb, string path, string button)
        {
            // The timer ticks on this thread while DoVerb's modal file dialog runs its message
            // loop. Each tick looks through the open forms for one with an editable combo box and
            // a button with the given text, types the path into the combo, clicks the button and
            // stops the timer, so the dialog is answered once.
            using (var timer = new System.Windows.Forms.Timer { Interval = 200 })
            {
                timer.Tick += delegate
                {
                    foreach (System.Windows.Forms.Form dialog in System.Windows.Forms.Application.OpenForms)
                    {
                        System.Windows.Forms.ComboBox name = FindAll<System.Windows.Forms.ComboBox>(dialog)
                            .FirstOrDefault(combo => combo.DropDownStyle == System.Windows.Forms.ComboBoxStyle.DropDown);
                        System.Windows.Forms.Button ok = FindAll<System.Windows.Forms.Button>(dialog).FirstOrDefault(b => b.Text.Replace("&", "") == button);
                        if (name != null && ok != null)
                        {
                            timer.Stop();
                            name.Text = path;
                            ok.PerformClick();
                            return;
                        }
                    }
                };
                timer.Start();
                controller.DoVerb(verb);
            }
        }

        /// <summary>
        /// Exports the report's RDLC through the Save dialog, writes a copy with the width changed
        /// from 6in to 7in, imports that copy through the Open dialog, then clears the snapshots by
        /// verb.
        /// </summary>
        private void Rdlc(string folder, string file)
        {
            LocalProjectItem item;
            ReportPresentation report = CreateReport(file, out item);
            var manager = (IReportManager)item.GetService(typeof(IReportManager));
            manager.SaveDataSnapshoot(report);
            string exported = Path.Combine(folder, "Exported.rdlc"), imported = Path.Combine(folder, "Imported.rdlc");
            UiThread.Run(() =>
            {
                using (var controller = Ralvatix.Tools.ViewControllers.ViewController.GetViewController(report))
                {
                    // The presentation's controller is internal to the plug-in: its verb ids are read off its type.
                    Func<string, Guid> verb = name => (Guid)controller.GetType().GetField(name).GetValue(null);
                    DoVerbAnswering(controller, verb("ExportRdlcVerbId"), exported, "Save");
                    Fact("exported", File.Exists(exported) && File.ReadAllText(exported).Contains("<Width>6in</Width>"));
                    File.WriteAllText(imported, File.ReadAllText(exported).Replace("<Width>6in</Width>", "<Width>7in</Width>"));
                    DoVerbAnswering(controller, verb("ImportRdlcVerbId"), imported, "Open");
                    Fact("imported", report.Report.ExportRdl().Contains("7in"));
                    controller.DoVerb(verb("ClearSnapshotsVerbId"));
                    Fact("cleared", manager.GetDataSnaphotsCount(report));
                }
            });
        }

        /// <summary>
        /// Opens the designer through the edit verb with a shell frame shown, checks its editor
        /// type, its design surface and HasChanges, then closes it.
        /// </summary>
        private void Design(string file)
        {
            LocalProjectItem item;
            ReportPresentation report = CreateReport(file, out item);
            UiThread.Run(() =>
            {
                using (System.Windows.Forms.Form frame = Ralvatix.InterfaceProvider.Shell.Instance.CreateMainFrame("Reports test"))
                {
                    frame.Show();
                    System.Windows.Forms.Application.DoEvents();
                    Guid edit = Ralvatix.ObjectModel.ViewControllers.PresentationViewController.EditVerbId;
                    using (var controller = Ralvatix.Tools.ViewControllers.ViewController.GetViewController(report))
                        controller.DoVerb(edit);
                    // The controller keys the editor's window by the verb and the presentation.
                    string cookie = edit.ToString() + report.GetHashCode();
                    Ralvatix.InterfaceProvider.Interfaces.IWnd window = Ralvatix.InterfaceProvider.Shell.Instance.GetWnd(cookie);
                    Fact("editor", window == null || window.Editor == null ? "none" : window.Editor.GetType().Name);
                    if (window == null || window.Editor == null)
                        return;
                    var editor = (System.Windows.Forms.Control)window.Editor;
                    Fact("surface", FindAll<System.Windows.Forms.Control>(editor).Any(control => control is Ralvatix.Reporting.Designer.Designer.HostControl));
                    Fact("changes", editor.GetType().GetProperty("HasChanges").GetValue(editor));
                    window.Close();
                    Fact("closed", Ralvatix.InterfaceProvider.Shell.Instance.GetWnd(cookie) == null);
                }
            });
        }

        /// <summary>
        /// Records what the wizard made and the manager's snapshot count before a save, after it
        /// and after clearing. When the report wizard is missing only the wizard fact is recorded.
        /// </summary>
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
            // The type name check tells the local manager from the RemoteReportManager a client
            // gets.
            Fact("manager", manager != null && manager.GetType().Name == "ReportManager");
            Fact("countBefore", manager.GetDataSnaphotsCount(report));
            manager.SaveDataSnapshoot(report);
            Fact("countAfterSave", manager.GetDataSnaphotsCount(report));
            manager.ClearDataSnapshotHistory(report, DateTime.MinValue, DateTime.UtcNow.AddMinutes(1));
            Fact("countAfterClear", manager.GetDataSnaphotsCount(report));
        }
    }

    /// <summary>A client station (as 050 connects one): its remote project item's report manager works through the server's ReportServer.</summary>
    public class ReportsClientRunner : HostRunner
    {
        /// <summary>
        /// Starts a client host, connects to the server's ProjectServer over a TCP remoting
        /// channel, and builds a remote project with the server's one non-library item. At runtime
        /// it saves a snapshot of Rep1 through the remote report manager and records the history
        /// length and whether index 0 reads back. The project is disposed in finally, even when a
        /// step throws.
        /// </summary>
        public string[] Client(string folder, int port)
        {
            StartHost(folder, "ReportsClient", "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel", "Ralvatix.ObjectModel.AlarmService", "Ralvatix.ObjectModel.ScheduleServiceInterfaces", "Ralvatix.ObjectModel.ScheduleService", "Ralvatix.Tools.Scripting", "Ralvatix.Reporting.Core", "Ralvatix.ObjectModel.Reports");
            System.Runtime.Remoting.Channels.ChannelServices.RegisterChannel(new System.Runtime.Remoting.Channels.Tcp.TcpClientChannel(), false);
            var server = (Ralvatix.ObjectModel.Server.ProjectServer)System.Runtime.Remoting.RemotingServices.Connect(typeof(Ralvatix.ObjectModel.Server.ProjectServer),
                "tcp://127.0.0.1:" + port + "/" + Ralvatix.ObjectModel.Server.ProjectServer.RemotingId);
            server.ClientId = Guid.NewGuid();
            var structure = (Ralvatix.ObjectModel.Server.ProjectStructure)server.GetService(typeof(Ralvatix.ObjectModel.Server.ProjectStructure));
            // Single requires exactly one non-library item on the server.
            Ralvatix.ObjectModel.Server.ProjectItemInfo info = structure.ListProjectItems().Single(i => i.ProjectItemType != ProjectItemType.Library);
            var item = new RemoteProjectItem(server, info.Id, "127.0.0.1", 1);
            Project.CreateRemote(server, false);
            try
            {
                Project.Instance.ServerIPAddress = "127.0.0.1";
                Project.Instance.IsDesignMode = false;
                Project.Instance.ProjectItems.Add(item);
                var node = (RemoteProjectItem.RemoteTaggedObjectTreeNode)item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode.Nodes[0];
                var proxy = (IReportPresentation)node.StoredObject.Presentations["Rep1"];
                Fact("proxy", proxy.GetType().Name);
                var manager = (IReportManager)item.GetService(typeof(IReportManager));
                Fact("manager", manager.GetType().Name);
                manager.SaveDataSnapshoot(proxy);
                // The history range from DateTime.MinValue to a minute ahead covers the snapshot
                // just saved.
                Fact("history", manager.GetDataSnapshotHistory(proxy, DateTime.MinValue, DateTime.UtcNow.AddMinutes(1)).Length);
                Fact("readBack", manager.GetDataSnapshot(proxy, 0) != null);
                Project.Instance.IsDesignMode = true;
            }
            finally
            {
                Project.Instance.Dispose();
            }
            // The facts recorded here go back to the server's runner, which copies them into its
            // own.
            return Facts;
        }
    }
}

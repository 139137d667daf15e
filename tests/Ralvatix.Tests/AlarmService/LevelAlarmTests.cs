/*
 * Runs level-alarm scenarios inside a host domain. Each xUnit test passes its temporary folder and
 * a scenario name to HostRunner.InDomain, and compares the string facts that the LevelAlarmRunner
 * scenario records with Fact. Every scenario builds a project with a library tank whose tag T1
 * carries a Level condition. Most then switch to runtime, push T1's value above its H limit and
 * poll until the condition turns active before they export, print, list or query the alarm. The
 * access scenario stays in design mode and edits rights through a tag verb and its modal dialogs.
 * The runtime scenarios set IsDesignMode back to true at their end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.AlarmService;
using Ralvatix.ObjectModel.AlarmService.AlarmLog;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.ObjectModel.ConditionManaging;
using Ralvatix.ObjectModel.ConditionManaging.Wizards;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.Tests.ObjectModel;
using Ralvatix.Tools;
using System.Windows.Forms;
using Ralvatix.Tests.Programs;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.Security.Design;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.ViewControllers;
using Xunit;

namespace Ralvatix.Tests.AlarmService
{
    /// <summary>
    /// An item with a real level alarm on a tag: its alarm log written out as a script asks for it (021's
    /// AlarmServiceHelper), and the tag's per-condition access rights edited through its verb.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class LevelAlarmTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test writes into a fresh folder whose
        /// name a new Guid keeps unique.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "alarmlog-" + Guid.NewGuid().ToString("N"));

        public LevelAlarmTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // The delete is recursive because the scenarios leave event history and export files
            // inside.
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ExportAlarmsWritesTheActiveAlarmOfTheItem()
        {
            // Facts come back as strings, so booleans are compared as "True".
            IDictionary<string, string> facts = HostRunner.InDomain<LevelAlarmRunner>(runner => runner.Run(folder, "ExportAlarms"));

            Assert.Equal("True", facts["active"]);
            Assert.Equal("True", facts["written"]);
            Assert.Equal("True", facts["tagInFile"]);
            Assert.Equal("True", facts["reversedTagInFile"]);
        }

        /// <summary>The script's PrintAlarms reads the alarm log and prints its document through the print controller.</summary>
        [Fact]
        public void PrintAlarmsReadsTheAlarmLogAndRunsItsDocument()
        {
            IDictionary<string, string> facts = HostRunner.InDomain<LevelAlarmRunner>(runner => runner.Run(folder, "PrintAlarms"));

            Assert.Equal("True", facts["active"]);
            Assert.Equal("none", facts["thrown"]);
        }

        /// <summary>The alarm log window, as a reaction opens it, lists two raised alarms sorted by their change time (the alarms source sorts with the log's own comparer);
        /// its category column's header filter lets through only the categories ticked in it.</summary>
        [Fact]
        public void AlarmLogWindowSortsTheAlarmsByTheirChangeTime_CategoryHeaderFilterNarrowsThem()
        {
            IDictionary<string, string> facts = HostRunner.InDomain<LevelAlarmRunner>(runner => runner.Run(folder, "AlarmLogSorting"));

            Assert.Equal("True", facts["active"]);
            // shown is sorted by tag name, so it lists both alarms whatever order the window holds
            // them in; the order itself is checked by sorted.
            Assert.Equal("T1,T2", facts["shown"]);
            Assert.Equal("True", facts["sorted"]);
            Assert.Equal("CategoryFilterStrategy", facts["categoryFilter"]);
            // Ticking only a category that no row has leaves no alarm, which is counted as 0.
            Assert.Equal("0", facts["otherCategory"]);
            Assert.Equal("T1,T2", facts["ownCategory"]);
            Assert.Equal("T1,T2", facts["filterOff"]);
        }

        /// <summary>The active-alarms and alarms-log report data sources give the raised alarm as a row, an alarms log of
        /// one column too; a period that ends before the alarm gives none.</summary>
        [Fact]
        public void AlarmDataSourcesGiveTheRaisedAlarmAsARow()
        {
            IDictionary<string, string> facts = HostRunner.InDomain<LevelAlarmRunner>(runner => runner.Run(folder, "AlarmDataSources"));

            Assert.Equal("True", facts["active"]);
            Assert.Equal("2", facts["activeColumns"]);
            Assert.Equal("1", facts["activeRows"]);
            Assert.Contains("True", facts["activeRow"]);
            Assert.Equal("1", facts["logRows"]);
            Assert.Equal(facts["activeRow"], facts["logRow"]);
            Assert.Equal("0", facts["earlierRows"]);
            Assert.Equal("1", facts["oneColumnRows"]);
        }

        [Fact]
        public void TagVerbEditsWhichRolesMayAckItsCondition()
        {
            IDictionary<string, string> facts = HostRunner.InDomain<LevelAlarmRunner>(runner => runner.Run(folder, "AlarmAccess"));

            Assert.Equal("True", facts["verbListed"]);
            Assert.Equal("Level", facts["pages"]);
            Assert.Equal("Operators", facts["roles"]);
            Assert.Equal("True", facts["granted"]);
        }
    }

    public class LevelAlarmRunner : RuntimeRunner
    {
        /// <summary>A library type with a level alarm, and an object "Tank" with a tag T1 of it.</summary>
        private static TaggedObjectHolderTreeNode CreateLevelAlarm(string folder, string file, out LocalProjectItem item)
        {
            // Creates the project in the given file, then adds a library item and a normal item
            // "Item1" to it before the tank is set up across the two.
            Project.Create(file);
            LocalProjectItem library = LocalProjectItem.Create("Lib", ProjectItemType.Library);
            Project.Instance.ProjectItems.Add(library);
            item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            TaggedObjectHolderTreeNode node = AddLevelTank(library, item);
            ((AlarmManager)item.GetService(typeof(IAlarmManager))).EventsHistorySettings.FilePath = Path.Combine(folder, "events");
            return node;
        }

        /// <summary>The same in runtime, with the alarm raised.</summary>
        private static LocalProjectItem RaiseLevelAlarm(string folder, string file, out bool active)
        {
            LocalProjectItem item;
            TaggedObjectHolderTreeNode node = CreateLevelAlarm(folder, file, out item);
            Project.Instance.IsDesignMode = false;
            // H, the limit, is set before Value, so the 85 arrives against a limit of 80 and
            // exceeds it.
            node.DataAccess.SetValue("T1", "H", new AttributeValue(80f));
            node.DataAccess.SetValue("T1", "Value", new AttributeValue(85f));
            // Polls up to 50 times at 100 ms, about 5 seconds, because the condition turns active
            // later; the result is returned rather than asserted so that each test can record it.
            for (int i = 0; i < 50 && !node.ConditionsAccess.GetCondition("T1", "Level").Active; i++)
                Thread.Sleep(100);
            active = node.ConditionsAccess.GetCondition("T1", "Level").Active;
            return item;
        }

        private void ExportAlarms(string folder, string file)
        {
            bool active;
            LocalProjectItem item = RaiseLevelAlarm(folder, file, out active);
            Fact("active", active);
            string csv = Path.Combine(folder, "alarms.csv");
            AlarmServiceHelper.ExportAlarms(item, csv, ExportFileFormats.Csv);
            // Waits for the export by polling, then waits 200 ms more in case the file appears
            // before it is fully written.
            for (int i = 0; i < 50 && !File.Exists(csv); i++)
                Thread.Sleep(100);
            Thread.Sleep(200);
            Fact("written", File.Exists(csv));
            Fact("tagInFile", File.Exists(csv) && File.ReadAllText(csv).Contains("T1"));
            // A script may give the range end first: the same alarm is read.
            string reversed = Path.Combine(folder, "reversed.csv");
            // The end comes first here: one hour ahead, then one hour back.
            AlarmServiceHelper.ExportAlarms(item, DateTime.UtcNow.AddHours(1), DateTime.UtcNow.AddHours(-1), reversed, ExportFileFormats.Csv);
            for (int i = 0; i < 50 && !File.Exists(reversed); i++)
                Thread.Sleep(100);
            Thread.Sleep(200);
            Fact("reversedTagInFile", File.Exists(reversed) && File.ReadAllText(reversed).Contains("T1"));
            Project.Instance.IsDesignMode = true;
        }

        private void AlarmLogSorting(string folder, string file)
        {
            LocalProjectItem item;
            TaggedObjectHolderTreeNode node = CreateLevelAlarm(folder, file, out item);
            // T2 takes the descriptor type of the first tag, T1, so it carries the same Level
            // condition.
            node.StoredObject.TagDescriptors.Add(new TagDescriptor("T2", node.StoredObject.TagDescriptors.First().TagDescriptorType));
            Project.Instance.IsDesignMode = false;
            foreach (string tag in new[] { "T2", "T1" })
                node.DataAccess.SetValue(tag, "H", new AttributeValue(80f));
            // Values go to T1 and then T2, with a wait for each alarm, so T1 changes first and T2
            // last; the window must list them in that order of time.
            foreach (string tag in new[] { "T1", "T2" })
            {
                node.DataAccess.SetValue(tag, "Value", new AttributeValue(85f));
                for (int i = 0; i < 50 && !node.ConditionsAccess.GetCondition(tag, "Level").Active; i++)
                    Thread.Sleep(100);
            }
            // Only T2, the last alarm raised, is checked here; T1 shows up through shown below.
            Fact("active", node.ConditionsAccess.GetCondition("T2", "Level").Active);
            UiThread.Run(delegate
            {
                // Opens the window as a reaction would; its Alarms property is read by reflection
                // because the control's type isn't named here.
                Control window = AlgorithmHelper.OpenAlarmLogWindow((IAlarmManager)item.GetService(typeof(IAlarmManager)));
                var alarms = (Ralvatix.ObjectModel.DataBase.AlarmLogItem[])window.GetType().GetProperty("Alarms").GetValue(window);
                Fact("shown", string.Join(",", alarms.Select(alarm => alarm.TagName).OrderBy(tag => tag)));
                // Pairs each alarm with the next: three alarms make two pairs, and every pair must
                // be in nondecreasing change time. Fewer than two alarms give no pairs and
                // therefore true.
                Fact("sorted", alarms.Zip(alarms.Skip(1), (a, b) => a.LastChangingTime <= b.LastChangingTime).All(ordered => ordered));

                // The category column's header filter, as its drop-down sets it: ticked names, then the filter switched on or off.
                var grid = (DataGridView)ModalDriver.Find(window, "DataGridView");
                DataGridViewColumn column = grid.Columns["Category"];
                // Takes the category shown in the first row; ownCategory later expects both alarms
                // under it.
                string category = (string)grid.Rows[0].Cells[column.Index].Value;
                var filter = (TextListFilterAction)column.HeaderCell.GetType().GetProperty("Filter").GetValue(column.HeaderCell);
                Fact("categoryFilter", filter.GetType().Name);
                Func<string> shownTags = () => string.Join(",", ((Ralvatix.ObjectModel.DataBase.AlarmLogItem[])window.GetType().GetProperty("Alarms").GetValue(window))
                    .Select(alarm => alarm.TagName).OrderBy(tag => tag));
                // This name is built to differ from the row's category, so no alarm matches it.
                filter.ResultValues = new List<string> { category + " (other)" };
                filter.Active = true;
                // RemoveEmptyEntries makes an empty list count as 0, since a plain Split of ""
                // gives one empty entry.
                Fact("otherCategory", shownTags().Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Length);
                filter.ResultValues = new List<string> { category };
                // Active is already true, so the new ticked list is marked through IsDirty.
                filter.IsDirty = true;
                Fact("ownCategory", shownTags());
                filter.Active = false;
                Fact("filterOff", shownTags());
                // The null-conditional covers a window that has no form around it.
                window.FindForm()?.Close();
            });
            Project.Instance.IsDesignMode = true;
        }

        private void AlarmDataSources(string folder, string file)
        {
            bool active;
            LocalProjectItem item = RaiseLevelAlarm(folder, file, out active);
            Fact("active", active);
            // An empty parameter set, reused for every query.
            var none = new Ralvatix.Tools.Parameters.ParameterValuesCollection(new List<Ralvatix.Tools.Parameters.ParameterValue>());
            // Joins the first row's cells with "/"; the callers check Rows.Count first because an
            // empty table has no row 0.
            Func<System.Data.DataTable, string> row = table => string.Join("/", table.Rows[0].ItemArray);
            // Source id and active state, by display name, are the columns that both descriptors
            // ask for.
            string[] columns = { AlarmLogItemColumnType.SourceId.GetDisplayName(), AlarmLogItemColumnType.Active.GetDisplayName() };

            var activeAlarms = new Ralvatix.ObjectModel.AlarmService.DataSources.ActiveAlarms.ActiveAlarmDataSourceDescriptor("Active", item);
            foreach (string column in columns)
                activeAlarms.NameOfColumns.Add(column);
            // Asking for two columns gives two table columns; the raised alarm should make one row
            // whose Active cell reads True.
            System.Data.DataTable activeTable = activeAlarms.CreateDataSource(null).QueryTable(none);
            Fact("activeColumns", activeTable.Columns.Count);
            Fact("activeRows", activeTable.Rows.Count);
            Fact("activeRow", activeTable.Rows.Count > 0 ? row(activeTable) : "");

            var log = new Ralvatix.ObjectModel.AlarmService.DataSources.AlarmsLog.AlarmsLogDataSourceDescriptor("Log", item);
            foreach (string column in columns)
                log.NameOfColumns.Add(column);
            // A window from one hour before to one hour after now holds the alarm raised moments
            // ago.
            log.StartDateTime = DateTime.UtcNow.AddHours(-1);
            log.EndDateTime = DateTime.UtcNow.AddHours(1);
            System.Data.DataTable logTable = log.CreateDataSource(null).QueryTable(none);
            Fact("logRows", logTable.Rows.Count);
            Fact("logRow", logTable.Rows.Count > 0 ? row(logTable) : "");
            // Ending the period 30 minutes ago, before the alarm was raised, leaves no row.
            log.EndDateTime = DateTime.UtcNow.AddMinutes(-30);
            Fact("earlierRows", log.CreateDataSource(null).QueryTable(none).Rows.Count);
            // A fresh descriptor with only the source id shows that one column is enough to
            // produce a row.
            var oneColumn = new Ralvatix.ObjectModel.AlarmService.DataSources.AlarmsLog.AlarmsLogDataSourceDescriptor("Log1", item);
            oneColumn.NameOfColumns.Add(columns[0]);
            oneColumn.StartDateTime = DateTime.UtcNow.AddHours(-1);
            oneColumn.EndDateTime = DateTime.UtcNow.AddHours(1);
            Fact("oneColumnRows", oneColumn.CreateDataSource(null).QueryTable(none).Rows.Count);
            Project.Instance.IsDesignMode = true;
        }

        private void PrintAlarms(string folder, string file)
        {
            bool active;
            LocalProjectItem item = RaiseLevelAlarm(folder, file, out active);
            Fact("active", active);
            // Any exception is recorded under thrown, so the test reports it instead of the runner
            // failing.
            try
            {
                // Sent to the default printer (.ci/run's CUPS queue); under Mono the page handler then stops at the
                // header (libgdiplus measures in pixels whatever the page unit), so no page leaves.
                AlarmServiceHelper.PrintAlarms(item);
                Fact("thrown", "none");
            }
            catch (Exception e)
            {
                Fact("thrown", e);
            }
            Project.Instance.IsDesignMode = true;
        }

        private void AlarmAccess(string folder, string file)
        {
            LocalProjectItem item;
            TaggedObjectHolderTreeNode node = CreateLevelAlarm(folder, file, out item);
            // A fresh role that the access page should list; its Guid is looked up in the rights
            // at the end.
            var operators = new ProjectRole(Guid.NewGuid(), "Operators", "");
            Project.Instance.SecuritySettings.Roles.Add(operators);
            TagDescriptor tag = node.StoredObject.TagDescriptors["T1"];
            ViewController controller = ViewController.GetViewController(tag);
            // The verb that opens the tag's property sheets, which must be listed among the
            // controller's task verbs.
            Guid verb = new Guid("{89351DBD-6096-400b-987F-B0BFF3E5DAD4}");
            Fact("verbListed", controller.GetTasksCommandVerbs().Any(v => v.Id == verb));
            UiThread.Run(delegate
            {
                // DoVerb shows a modal property sheet dialog; ModalDriver's first step handles
                // that dialog, and its second answers the save question raised on closing.
                ModalDriver.Run(() => controller.DoVerb(verb),
                    ModalDriver.On<PropertySheetsDialog>(dialog =>
                    {
                        // The editors sit deep in the dialog, so All walks every nested control.
                        List<SecurityObjectEditor> editors = All(dialog).OfType<SecurityObjectEditor>().ToList();
                        Fact("pages", string.Join(",", dialog.PropertySheetContainerControl.PropertySheetTree.Nodes.Cast<TreeNode>().Select(page => page.Text)));
                        // The first editor's list holds the project's roles; Operators is the only
                        // role, so it is index 0.
                        CheckedListBox roles = All(editors[0]).OfType<CheckedListBox>().First();
                        Fact("roles", string.Join(",", roles.Items.Cast<object>()));
                        roles.SetItemChecked(0, true);
                        // Closed after this tick: its closing asks to save in a message box, answered by the next step.
                        dialog.BeginInvoke((MethodInvoker)(() => dialog.DialogResult = DialogResult.OK));
                    }),
                    ModalDriver.Answer(DialogResult.Yes));
            });
            // Read after the dialog closed with OK and Yes: the rights of the tag's Level
            // condition must now name the role.
            SecurityObjectCollection rights = ((AlarmConditionSecurityObject)tag.AlarmConditionSecurityObject["Level"]).SecurityObjects;
            // Enumerating the collection gives names, each used to fetch its right; any right that
            // allows the role counts.
            Fact("granted", rights.Cast<string>().Any(name => rights[name].AllowedRolesId.Contains(operators.Id)));
        }

        /// <summary>
        /// Depth first: each child is yielded before its own descendants, then the next sibling.
        /// </summary>
        private static IEnumerable<Control> All(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in All(child))
                    yield return grandChild;
            }
        }
    }
}

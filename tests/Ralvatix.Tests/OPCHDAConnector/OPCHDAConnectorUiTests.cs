/*
 * Opens the OPC HDA connector's windows inside a host domain, one scenario per test.
 * `OPCHDAUiRunner.Run` writes two servers and a history file, exposes them through environment
 * variables, and starts the host with UI enabled. It then hands the scenario name to
 * `RunScenario`. The scenario methods build a project with `NewProject` and `AddConnector`, then
 * start UI work through `WithDialogs`. `WithDialogs` runs that work on a UI thread under
 * `ModalDriver`, answers each form with the steps listed in the order the dialogs are expected,
 * and logs each answered form's type name. Results are recorded with `Fact` and checked by the
 * tests by key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Ralvatix.Clients.OPCHDAClient;
using Ralvatix.Clients.OPCHDAClient.SharedClient;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.OPCHDAConnector;
using Ralvatix.ObjectModel.OPCHDAConnector.TagManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.Tests.Programs;
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.ViewControllers;
using Xunit;

namespace Ralvatix.Tests.OPCHDAConnector
{
    /// <summary>
    /// The OPC HDA connector's windows as the designer and the runtime open them, against the HDA stand-in
    /// (stubs/OPCServer): wizard, Edit sheets, tag picker, tag check, history preview and the tag-name part
    /// dialog. Modal dialogs are answered by <see cref="ModalDriver"/>.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class OPCHDAConnectorUiTests : IDisposable
    {
        /// <summary>
        /// The GUID in N format keeps each test's folder separate from other runs.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "opchdaui-" + Guid.NewGuid().ToString("N"));

        public OPCHDAConnectorUiTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Each scenario runs in a fresh host domain with this test's folder, and its facts come
        /// back keyed by name.
        /// </summary>
        private IDictionary<string, string> Run(string scenario) => HostRunner.InDomain<OPCHDAUiRunner>(runner => runner.Run(folder, scenario));

        [Fact]
        public void WizardCreatesTheConnectorOfTheServerChosenAndChecked_ThenOpensTheTagEditor()
        {
            IDictionary<string, string> facts = Run("Create");

            // The named activation shows the server dialog, the status dialog from Check, the
            // server dialog again for OK, and then the tag editor; the template activation repeats
            // the server part without a tag editor.
            Assert.Equal("SelectOPCServerDialog,GetOPCHDAServerStatusDialog,SelectOPCServerDialog,AddOPCTagsDialog,SelectOPCServerDialog,GetOPCHDAServerStatusDialog,SelectOPCServerDialog", facts["dialogs"]);
            // Conn1 comes from the first activation; T0 and T1 come from the template "T{1}" with
            // count 2.
            Assert.Equal("Conn1,T0,T1", facts["nodes"]);
            // Computer is empty, so the expected fact ends with the description.
            Assert.Equal(OPCHDAUiRunner.HistorianId + "/Plant.Historian.2/Plant historian", facts["connector"]);
        }

        [Fact]
        public void EditSheetsApplyServerAndReinitializationSettingsAsOneUndoStep()
        {
            IDictionary<string, string> facts = Run("Settings");

            // MessageBoxForm is the save question, which the second step answers with Yes.
            Assert.Equal("PropertySheetsDialog,MessageBoxForm", facts["dialogs"]);
            // The fact shows the period, the attempts, and the one tag-name pair P9 to "." written
            // as key|value.
            Assert.Equal("5000/7/P9|.", facts["applied"]);
            // A single Undo restores the period and attempts and empties the pairs, so the changes
            // from both sheets formed one undo step.
            Assert.Equal("10000/3/", facts["undone"]);
        }

        [Fact]
        public void TagPickedInTheEditorBecomesATagTypedFromTheServersDataTypeAttribute()
        {
            IDictionary<string, string> facts = Run("PickTags");

            Assert.Equal("AddOPCTagsDialog", facts["dialogs"]);
            Assert.Equal("1", facts["count"]);
            Assert.Equal("Plant_Boiler_Temperature:Double", facts["tags"]);
        }

        [Fact]
        public void ServerChangeChecksTheTags_InvalidOnesAreRemovedInOneUndoStep()
        {
            IDictionary<string, string> facts = Run("CheckTags");

            Assert.Equal("QuestionToDeleteInvalidTagsDialog", facts["dialogs"]);
            // The only listed row is the item the second server lacks, together with the code
            // shown in the dialog's second column.
            Assert.Equal("Plant.Old/0xC0040007", facts["listed"]);
            Assert.Equal("Plant_Boiler_Temperature", facts["tags"]);
            // After Undo both tags are back, in their original order.
            Assert.Equal("Plant_Boiler_Temperature,Plant_Old", facts["undone"]);
        }

        [Fact]
        public void LoadHistoryVerbPreviewsTheTagsPoints_ItsHelperReadsAsyncToo()
        {
            IDictionary<string, string> facts = Run("Preview");

            Assert.Equal("PreviewHistoryForm,PreviewHistoryForm", facts["dialogs"]);
            // The preview is opened without reserve storages.
            Assert.Equal("False", facts["reserve"]);
            // Both Plant rows were written 10 and 5 minutes before the run, so they fall inside
            // the ranges that end at the current time.
            Assert.Equal("20.5/192,21.5/192", facts["sync"]);
            Assert.Equal("20.5/192,21.5/192", facts["async"]);
            Assert.Equal("Value", facts["attributes"]);
        }

        [Fact]
        public void LoadHistoryThatFailsToRead_LeavesNoHDAClientThreadOnceItsWindowIsClosed()
        {
            IDictionary<string, string> facts = Run("PreviewFails");

            Assert.Equal("PreviewHistoryForm,PreviewHistoryForm", facts["dialogs"]);
            // With the history file gone, no points load while both of the shared client's
            // threads, the worker and the timer, are still running.
            Assert.Equal("0 points, 2 client threads", facts["loaded"]);
            // Once the window is closed, none of those threads are alive.
            Assert.Equal("0", facts["alive"]);
        }

        [Fact]
        public void RuntimeAsksForTagNamePartsAndReadsTheRenamedItem()
        {
            IDictionary<string, string> facts = Run("Rename");

            Assert.Equal("ChangeTagNamesDialog", facts["dialogs"]);
            // Only the Site row is read, because "Plant" was replaced with "Site".
            Assert.Equal("30.5", facts["history"]);
        }
    }

    public class OPCHDAUiRunner : HostRunner
    {
        /// <summary>
        /// Listed in the servers file and used by AddConnector; internal so the test can build the
        /// expected connector fact.
        /// </summary>
        internal static readonly Guid HistorianId = new Guid("5C0F3A10-7D2B-4E61-9A8C-2B7E4D1F0A03");
        /// <summary>
        /// The second listed server, which CheckTags switches the connector to.
        /// </summary>
        private static readonly Guid SecondHistorianId = new Guid("5C0F3A10-7D2B-4E61-9A8C-2B7E4D1F0A04");
        private static readonly DateTime T0 = new DateTime(2026, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        /// <summary>
        /// Kept across a scenario's WithDialogs calls; each call writes the whole list so far as
        /// the "dialogs" fact.
        /// </summary>
        private readonly List<string> m_dialogs = new List<string>();

        /// <summary>
        /// Gives the undo manager a normal policy tied to one editor id, so a scenario can later
        /// undo that editor's step with UndoManager.Instance.Undo(editor).
        /// </summary>
        private class EditorUndo : IUndoPolicyProvider
        {
            public EditorUndo(Guid editor)
            {
                UndoPolicy = new UndoPolicyNormal(editor);
            }

            public UndoPolicy UndoPolicy { get; }
        }

        public string[] Run(string folder, string scenario)
        {
            // The braced HDA category id shared by both server lines.
            string category = "{" + OPCHDAServer.CATID_OPCHDAServer10 + "}";
            File.WriteAllLines(Path.Combine(folder, "servers"), new[]
            {
                "{" + HistorianId + "}\tPlant.Historian.2\tPlant historian\t" + category,
                "{" + SecondHistorianId + "}\tPlant.Historian.3\tSecond historian\t" + category,
            });
            // These times are relative to now, so ranges that end at the current time include
            // them; they are formatted as UTC with a trailing Z.
            string recent = DateTime.UtcNow.AddMinutes(-10).ToString("yyyy-MM-ddTHH:mm:ss") + "Z";
            string later = DateTime.UtcNow.AddMinutes(-5).ToString("yyyy-MM-ddTHH:mm:ss") + "Z";
            // The Site row lies ten minutes after T0, inside the Rename scenario's read from T0 to
            // T0+1h, while the Plant rows lie outside it.
            File.WriteAllLines(Path.Combine(folder, "history"), new[]
            {
                "Plant.Boiler.Temperature\t" + recent + "\t20.5\t192",
                "Plant.Boiler.Temperature\t" + later + "\t21.5\t192",
                "Site.Boiler.Temperature\t2026-01-01T00:10:00Z\t30.5\t192",
            });
            Environment.SetEnvironmentVariable("OPCENUM_SERVERS", Path.Combine(folder, "servers"));
            Environment.SetEnvironmentVariable("OPCHDA_HISTORY", Path.Combine(folder, "history"));
            try
            {
                StartHost(folder, "OPCHDAUi", "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel", "Ralvatix.ObjectModel.AlarmService", "Ralvatix.ObjectModel.OPCHDAConnector");
                // UI is turned on only after StartHost; the scenarios rely on their forms being
                // shown so the steps can answer them.
                HostConfiguration.Instance.IsUIEnabled = true;
                return RunScenario(folder, scenario);
            }
            finally
            {
                // Cleared whatever the outcome, since environment variables are process-wide.
                Environment.SetEnvironmentVariable("OPCENUM_SERVERS", null);
                Environment.SetEnvironmentVariable("OPCHDA_HISTORY", null);
            }
        }

        /// <summary>
        /// Creates the project at the given file with a library item and one normal item, and
        /// returns the root of the normal item's primary tree; the project stays open as
        /// Project.Instance.
        /// </summary>
        private static ObjectTreeNode NewProject(string file)
        {
            Project.Create(file);
            Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Lib", ProjectItemType.Library));
            LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            return item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;
        }

        /// <summary>
        /// Adds the node "Conn1" for HistorianId under root, with one Double tag per item path; Id
        /// is the last dot-separated segment and FullId the whole path, and no tags are added when
        /// items is empty.
        /// </summary>
        private static ObjectTreeNode AddConnector(ObjectTreeNode root, params string[] items)
        {
            OPCHDAConnectorObject connector = OPCHDAConnectorObject.Create(HistorianId, "Plant.Historian.2", "Plant historian", string.Empty);
            ObjectTreeNode node = ((TaggedObjectTree)root.Tree).CreateNode("Conn1", connector);
            root.Nodes.Add(node);
            foreach (string item in items)
                connector.TagDescriptors.Add(OPCHDATagDescriptor.Create(connector, new OPCHDATagItem { Id = item.Split('.').Last(), FullId = item, RequestedDataType = 5 }, OPCItemType.Double));
            return node;
        }

        private static OPCHDAConnectorObject Connector(ObjectTreeNode node) => (OPCHDAConnectorObject)((ITaggedObjectTreeNode)node).PeekObject();

        /// <summary>
        /// Skips the descriptor named System, so only the added tags are listed, comma-joined in
        /// collection order.
        /// </summary>
        private static string Tags(TaggedObject connector) => string.Join(",", connector.TagDescriptors.Cast<TagDescriptor>().Where(t => t.Name != "System").Select(t => t.Name));

        /// <summary>Runs the UI work on a UI thread whose modal dialogs the steps answer; the type names of the forms they met are the fact "dialogs".</summary>
        private void WithDialogs(Action work, params ModalDriver.Step[] steps)
        {
            // Each step's action is wrapped to log its form's type name first, so the log follows
            // the order of answering even when the action closes the form.
            foreach (ModalDriver.Step step in steps)
            {
                Action<Form> act = step.Act;
                step.Act = form =>
                {
                    m_dialogs.Add(form.GetType().Name);
                    act(form);
                };
            }
            // UiThread.Run hosts ModalDriver.Run with the work and the wrapped steps; the dialogs
            // fact is written only after it returns.
            UiThread.Run(() => ModalDriver.Run(work, steps));
            Fact("dialogs", string.Join(",", m_dialogs));
        }

        /// <summary>The server dialog, once its list is loaded: the historian chosen and checked.</summary>
        private static ModalDriver.Step ChooseAndCheck() => ModalDriver.OnTop("SelectOPCServerDialog", form =>
        {
            // The step's third argument waits until the list has items, so this search runs after
            // loading; First throws if Plant.Historian.2 is not listed.
            ModalDriver.Field<ListView>(form, "m_serversList").Items.Cast<ListViewItem>().First(i => i.Text == "Plant.Historian.2").Selected = true;
            ModalDriver.Click(ModalDriver.Field<Button>(form, "m_checkButton"));
        }, form => ModalDriver.Field<ListView>(form, "m_serversList").Items.Count != 0);

        private static void Ok(Form form) => ModalDriver.Click(ModalDriver.Field<Button>(form, "m_OKButton"));

        // The wizard's server dialog and its Check button, then the tag editor of the new connector.
        private void Create(string file)
        {
            ObjectTreeNode root = NewProject(file);
            var wizard = (NewTaggedObjectWizard)WizardBase.GetWizards("NewTaggedObjectWizard").First(w => w.GetType().Name == "NewOPCHDAConnectorWizard");
            WithDialogs(() =>
            {
                // The named activation shows the server dialog (chosen and checked), cancels the
                // status dialog, clicks OK, and then cancels the tag editor.
                wizard.Activate("Conn1", root);
                // The template path: two connectors of the server chosen, no tag editors.
                wizard.Activate("T", root, 2, new Ralvatix.Tools.NameTemplates.Template { TemplateString = "T{1}" });
            }, ChooseAndCheck(), ModalDriver.OnTop("GetOPCHDAServerStatusDialog", form => form.DialogResult = DialogResult.Cancel), ModalDriver.OnTop("SelectOPCServerDialog", Ok),
                ModalDriver.OnTop("AddOPCTagsDialog", form => form.DialogResult = DialogResult.Cancel),
                ChooseAndCheck(), ModalDriver.OnTop("GetOPCHDAServerStatusDialog", form => form.DialogResult = DialogResult.Cancel), ModalDriver.OnTop("SelectOPCServerDialog", Ok));
            // Names are listed in tree order: Conn1, then T0 and T1.
            Fact("nodes", string.Join(",", root.Nodes.Cast<ObjectTreeNode>().Select(n => n.Name)));
            OPCHDAConnectorObject connector = Connector(root.Nodes["Conn1"]);
            // Computer is appended with no separator after the description.
            Fact("connector", connector.ServerId + "/" + connector.ServerName + "/" + connector.ServerDescription + connector.Computer);
        }

        // The Edit verb; one change on each sheet, OK, Yes to save; one undo takes them back.
        private void Settings(string file)
        {
            ObjectTreeNode node = AddConnector(NewProject(file));
            OPCHDAConnectorObject connector = Connector(node);
            Guid editor = Guid.NewGuid();
            // Routes this scenario's undo entries to the editor id; it is set back to null at the
            // end of the method.
            UndoPolicy.Provider = new EditorUndo(editor);
            // For example 5000/7/P9|. after the edit, with pairs comma-joined.
            Func<string> settings = () => connector.CheckServerPeriod + "/" + connector.AttemptsToReinitializeServer + "/"
                + string.Join(",", connector.TagNamesChangeSettings.Select(p => p.Key + "|" + p.Value));
            // The verb opens the property sheets, and the second step answers the save question
            // with Yes.
            WithDialogs(() => ViewController.GetViewController(node).DoVerb(new Guid("31660B00-3CD4-4a08-BF14-37861F2BFC81")), ModalDriver.On("PropertySheetsDialog", form =>
            {
                Control reinitialization = ModalDriver.Find(form, "OPCHDAServerReinitializationSettingsControl");
                ModalDriver.Field<NumericUpDown>(reinitialization, "m_checkServerPeriodUpDown").Value = 5000;
                ModalDriver.Field<NumericUpDown>(reinitialization, "m_attemptsBeforeReinitUpDown").Value = 7;
                // The added row becomes the pair P9 to "." once the sheets apply.
                ModalDriver.Field<DataGridView>(ModalDriver.Find(form, "OPCHDAServerConnectionSettingsControl"), "m_changeTagNameSettingsGrid").Rows.Add("P9", ".");
                Ok(form);
            }), ModalDriver.Answer(DialogResult.Yes));
            Fact("applied", settings());
            // Undoes the editor's last step.
            UndoManager.Instance.Undo(editor);
            Fact("undone", settings());
            UndoPolicy.Provider = null;
        }

        // "Edit tags" over 008's picker: one item checked, OK; its type is read from the server.
        private void PickTags(string file)
        {
            ObjectTreeNode node = AddConnector(NewProject(file));
            WithDialogs(() => ViewController.GetViewController(node).DoVerb(new Guid("352C13E9-9462-4259-BAA3-974144A0B057")), ModalDriver.On("AddOPCTagsDialog", form =>
            {
                Control picker = ModalDriver.Field<Control>(form, "m_selectOPCTagsControl");
                TreeView tree = ModalDriver.Field<TreeView>(picker, "m_branchesTreeView");
                // Pumps until the root has child branches, so the branch to select exists.
                ModalDriver.PumpUntil(() => tree.Nodes.Count == 1 && tree.Nodes[0].Nodes.Count > 0);
                TreeNode plant = tree.Nodes[0].Nodes.Cast<TreeNode>().First(n => n.Text == "Plant");
                tree.SelectedNode = plant;
                // Selecting Plant fills in its one child branch, which is then selected to list
                // its tags.
                ModalDriver.PumpUntil(() => plant.Nodes.Count == 1);
                tree.SelectedNode = plant.Nodes[0];
                ListView tags = ModalDriver.Field<ListView>(picker, "m_tagsListView");
                // The tag list is virtual, so VirtualListSize rather than Items shows the single
                // tag.
                ModalDriver.PumpUntil(() => tags.VirtualListSize == 1);
                tags.SelectedIndices.Add(0);
                // OnItemClicked is not public, so reflection raises the toolbar's click for the
                // check-selected button as a user's click would.
                typeof(ToolStrip).GetMethod("OnItemClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ModalDriver.Field<ToolStrip>(picker, "m_listCommandsToolBar"),
                    new object[] { new ToolStripItemClickedEventArgs(ModalDriver.Field<ToolStripButton>(picker, "m_checkSelectedButton")) });
                // Mono's grid, created on its new-entry row, had counted an empty entry too.
                Fact("count", picker.GetType().GetProperty("SelectedTagsCount").GetValue(picker));
                // OK adds the checked tag to the connector.
                Ok(form);
            }));
            // Each picked tag is listed as name:type, the type being that of its Value attribute.
            Fact("tags", string.Join(",", Connector(node).TagDescriptors.OfType<OPCHDATagDescriptor>()
                .Select(t => t.Name + ":" + t.TagDescriptorType.AttributeDescriptors["Value"].ValueType)));
        }

        // The server id changes (outside undo/redo); the item the server lacks is offered for deletion.
        private void CheckTags(string file)
        {
            ObjectTreeNode node = AddConnector(NewProject(file), "Plant.Boiler.Temperature", "Plant.Old");
            OPCHDAConnectorObject connector = Connector(node);
            Guid editor = Guid.NewGuid();
            UndoPolicy.Provider = new EditorUndo(editor);
            // The step expects this direct assignment of the second server's id to bring up the
            // invalid-tags question.
            WithDialogs(() => connector.ServerId = SecondHistorianId, ModalDriver.On("QuestionToDeleteInvalidTagsDialog", form =>
            {
                // The row is taken only when the dialog's ListView holds exactly one item;
                // otherwise the fact becomes "/" and the assert fails.
                ListViewItem row = ModalDriver.Find(form, "ListView") is ListView list && list.Items.Count == 1 ? list.Items[0] : null;
                Fact("listed", row?.Text + "/" + row?.SubItems[1].Text);
                // OK deletes the listed tag.
                form.DialogResult = DialogResult.OK;
            }));
            Fact("tags", Tags(connector));
            // Undoes the deletion under the same editor id.
            UndoManager.Instance.Undo(editor);
            Fact("undone", Tags(connector));
            UndoPolicy.Provider = null;
        }

        // The "Load history" verb opens the preview (without reserve storages) over a runtime of the connector;
        // Load reads the tag's points (sync, the form's default); the same helper reads async too.
        private void Preview(string file)
        {
            ObjectTreeNode node = AddConnector(NewProject(file), "Plant.Boiler.Temperature");
            OPCHDAConnectorObject connector = Connector(node);
            OPCHDATagDescriptor tag = connector.TagDescriptors.OfType<OPCHDATagDescriptor>().First();
            // The verb is run on the tag descriptor, not on the node.
            WithDialogs(() => ViewController.GetViewController(tag).DoVerb(new Guid("9BA0F867-1D5D-4418-B510-B2A7A472979D")), ModalDriver.On("PreviewHistoryForm", form =>
            {
                Control settings = ModalDriver.Field<Control>(form, "m_getDataControl");
                // IsTrendReservation is read by reflection because the field is typed only as
                // Control here.
                Fact("reserve", settings.GetType().GetProperty("IsTrendReservation").GetValue(settings, null).ToString());
                // Clicks Load; the next step waits on top until the points list is non-empty.
                ModalDriver.Click(ModalDriver.Field<Button>(form, "GetHistoryBtn"));
            }), ModalDriver.OnTop("PreviewHistoryForm", form =>
            {
                Fact("sync", string.Join(",", ModalDriver.Field<List<AttributeValue>>(form, "m_pointsList").Select(v => v.AsDouble + "/" + v.Quality)));
                form.Close();
            }, form => ModalDriver.Field<List<AttributeValue>>(form, "m_pointsList").Count != 0));
            // The helper gets a runtime created directly from the node, outside the preview form.
            var helper = new OPCHDATagLoadHistoryHelper((OPCHDAConnectorRuntime)connector.CreateRuntimeObject((TaggedObjectPrimaryTreeNode)node), tag);
            DateTime end = DateTime.UtcNow;
            // The last hour up to now covers both rows written 10 and 5 minutes before the run; "
            // no time" is appended if the returned elapsed time is not positive.
            TimeSpan elapsed = helper.LoadHistory(end.AddHours(-1), end, 0, false, out AttributeValue[] values, false, "Value");
            Fact("async", string.Join(",", values.Select(v => v.AsDouble + "/" + v.Quality)) + (elapsed > TimeSpan.Zero ? "" : " no time"));
            Fact("attributes", string.Join(",", helper.GetTagAttributesList()));
        }

        // With the server down (its history file gone) Load shows no points; once the window is closed, the
        // shared client's worker and timer threads, which kept DevEnv from ending, are gone.
        private void PreviewFails(string folder, string file)
        {
            // Deleting the history file is what makes the read fail.
            File.Delete(Path.Combine(folder, "history"));
            ObjectTreeNode node = AddConnector(NewProject(file), "Plant.Boiler.Temperature");
            OPCHDATagDescriptor tag = Connector(node).TagDescriptors.OfType<OPCHDATagDescriptor>().First();
            var clients = new List<object>();
            // Counts, over the captured clients, whether the server worker thread and the timer's
            // worker thread are still alive, giving 0 to 2 per client.
            Func<int> alive = () => clients.Sum(client => (ModalDriver.Field<WorkerThread>(client, "m_serverThread").Thread.IsAlive ? 1 : 0)
                + (ModalDriver.Field<Thread>(ModalDriver.Field<TimerThread>(client, "m_timerThread"), "m_workerThread").IsAlive ? 1 : 0));
            WithDialogs(() => ViewController.GetViewController(tag).DoVerb(new Guid("9BA0F867-1D5D-4418-B510-B2A7A472979D")),
                ModalDriver.On("PreviewHistoryForm", form => ModalDriver.Click(ModalDriver.Field<Button>(form, "GetHistoryBtn"))), ModalDriver.OnTop("PreviewHistoryForm", form =>
                {
                    // Clients is a private static dictionary; its values are captured while the
                    // window is still open.
                    clients.AddRange(((IDictionary)typeof(Clients.OPCHDAClient.SharedClient.OPCHDAClient).GetField("Clients", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Values.Cast<object>());
                    // This step runs once m_values is non-null, so the count is taken after Load
                    // has finished.
                    Fact("loaded", ModalDriver.Field<List<AttributeValue>>(form, "m_pointsList").Count + " points, " + alive() + " client threads");
                    form.Close();
                }, form => ModalDriver.Field<AttributeValue[]>(form, "m_values") != null));
            // Counted after WithDialogs returns, that is, after the form was closed.
            Fact("alive", alive());
            // Readers the window left behind are released here, so that the test's domain can unload.
            foreach (object client in clients)
                ModalDriver.Field<List<OPCHDAClientReader>>(client, "m_clientReaders").ToList().ForEach(reader => reader.Dispose());
        }

        // Starting the runtime asks for the tag-name parts; "Site" for "Plant" makes the tag read Site.Boiler.Temperature.
        private void Rename(string file)
        {
            ObjectTreeNode node = AddConnector(NewProject(file), "Plant.Boiler.Temperature");
            OPCHDAConnectorObject connector = Connector(node);
            // One pair keyed Plant; the dialog's second column receives "Site" for it.
            connector.TagNamesChangeSettings = new[] { new KeyValuePair<string, string>("Plant", ".") };
            // This makes starting the runtime ask for the tag-name parts in ChangeTagNamesDialog.
            connector.IsOpenTagNamesChangeDialog = true;
            ICustomHistorySource2 source = null;
            WithDialogs(() =>
            {
                // Leaving design mode inside WithDialogs means the dialog shown while DataAccess
                // builds the runtime is answered on the UI thread.
                Project.Instance.IsDesignMode = false;
                source = (ICustomHistorySource2)((ITaggedObjectTreeNode)node).DataAccess;
            }, ModalDriver.On("ChangeTagNamesDialog", form =>
            {
                DataGridView grid = ModalDriver.Field<DataGridView>(form, "m_tagNamesChangeSettingsGrid");
                grid.Rows[0].Cells[1].Value = "Site";
                Ok(form);
            }));
            try
            {
                using (IHistorySyncReader reader = source.QueryHistorySyncReader(connector.TagDescriptors.OfType<OPCHDATagDescriptor>().First().Name, "Value"))
                {
                    // The range T0 to T0+1h holds only the Site row, because the Plant rows lie
                    // near the time of the run.
                    reader.ReadRaw(T0, T0.AddHours(1), false, out AttributeValue[] values);
                    Fact("history", string.Join(",", values.Select(v => v.AsDouble)));
                }
            }
            finally
            {
                // Design mode is restored even if the read throws.
                Project.Instance.IsDesignMode = true;
            }
        }
    }
}

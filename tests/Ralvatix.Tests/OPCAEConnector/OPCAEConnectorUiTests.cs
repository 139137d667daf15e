/*
 * Drives the OPC AE connector's designer dialogs and verbs from start to finish. Each fact calls
 * Run with a scenario name, which brings up the AE server fixture through
 * OPCAEClientTests.WithServer and runs OPCAEUiRunner through HostRunner.InDomain. The runner
 * starts the host with the connector assemblies and UI on, then hands the scenario name to
 * RunScenario. The scenario names match the runner's private methods, and each of those builds a
 * fresh project in the test's folder and records string facts for the test to assert. Modal
 * dialogs are answered by ModalDriver steps that WithDialogs wraps so that every dialog met is
 * logged. Connector types are reached by reflection through the Connector assembly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.Tests.Programs;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.ViewControllers;
using Xunit;

namespace Ralvatix.Tests.OPCAEConnector
{
    /// <summary>
    /// The OPC AE connector's windows and verbs as the designer runs them, against the AE stand-in (stubs/OPCServer):
    /// the wizard with its server check and subscription dialog, the Edit verb's sheets, the tag check after a server
    /// change, and the Refresh verb of a subscription in imitation. Modal dialogs are answered by <see cref="ModalDriver"/>.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class OPCAEConnectorUiTests : IDisposable
    {
        /// <summary>
        /// xunit makes a new instance for each fact, so every fact gets its own folder under the
        /// temp path, and scenario files such as plant2 or events never collide.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "opcaeui-" + Guid.NewGuid().ToString("N"));

        public OPCAEConnectorUiTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // Recursive, so the project file and everything the scenarios wrote beside it go too.
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// facts is set only inside the callback, so it stays null if WithServer never calls back.
        /// WithServer hands over the sources value the runner keeps to restore OPCAE_SOURCES and to
        /// drive SetLevel.
        /// </summary>
        private IDictionary<string, string> Run(string scenario)
        {
            IDictionary<string, string> facts = null;
            OPCAEClient.OPCAEClientTests.WithServer(sources => facts = HostRunner.InDomain<OPCAEUiRunner>(runner => runner.Run(folder, sources, scenario)));
            return facts;
        }

        [Fact]
        public void WizardCreatesTheConnectorOfTheServerChosenAndChecked_ThenOpensTheTagEditor()
        {
            IDictionary<string, string> facts = Run("Create");

            // The Create trace runs in two parts. The first Activate opens the server dialog, then
            // Check opens the status dialog twice (read, then refreshed), then the server dialog
            // returns for OK, then the subscription dialog and the tag editor. The template
            // Activate then opens one server dialog and one subscription dialog for each of its 2
            // connectors.
            Assert.Equal("SelectOPCServerDialog,OPCAEServerStatusDialog,OPCAEServerStatusDialog,SelectOPCServerDialog,AddSubscriptionDialog,AddOPCTagsDialog,"
                + "SelectOPCServerDialog,AddSubscriptionDialog,AddSubscriptionDialog", facts["dialogs"]);
            // Format is state label, row count, and the second column of the eighth row.
            Assert.Equal("Status OK/8/Plant AE server", facts["status"]);
            Assert.Contains("Plant AE server", facts["copied"]);
            // The list was cleared before Refresh, so 8 rows here can only come from the refresh.
            Assert.Equal("8", facts["refreshed"]);
            // The template "T{1}" with a count of 2 yields T0 and T1 after the first connector.
            Assert.Equal("Conn1,T0,T1", facts["nodes"]);
            // ServerId, ServerName and the filter's EventTypes, joined by slashes.
            Assert.Equal(OPCAEClient.OPCAEClientTests.ServerId + "/Plant.AE.1/7", facts["connector"]);
        }

        [Fact]
        public void SubscriptionDialogRefusesAnEmptyAndATakenName_ProposingAUniqueOne()
        {
            IDictionary<string, string> facts = Run("Refusal");

            // Each refused name costs one message box and a fresh pass through the subscription
            // dialog: the empty name, then the taken "Conn1", then acceptance.
            Assert.Equal("SelectOPCServerDialog,AddSubscriptionDialog,MessageBoxForm,AddSubscriptionDialog,MessageBoxForm,AddSubscriptionDialog,AddOPCTagsDialog", facts["dialogs"]);
            Assert.Equal("Enter name|Enter unique name", facts["messages"]);
            // The last step sets no name, so the subscription takes the name the dialog then
            // holds.
            Assert.Equal("Conn1,Subscription", facts["nodes"]);
        }

        [Fact]
        public void EditSheetsApplyReinitializationSettingsAsOneUndoStep()
        {
            IDictionary<string, string> facts = Run("Settings");

            // The message box after the sheets is answered Yes by ModalDriver.Answer.
            Assert.Equal("PropertySheetsDialog,MessageBoxForm", facts["dialogs"]);
            Assert.Equal("5000/7", facts["applied"]);
            // A single Undo brings back both values, so the two sheet edits form one undo step.
            Assert.Equal("1000/3", facts["undone"]);
        }

        [Fact]
        public void ServerChangeChecksTheSources_MissingOnesAreRemovedInOneUndoStep()
        {
            IDictionary<string, string> facts = Run("CheckTags");

            Assert.Equal("QuestionToDeleteInvalidTagsDialog", facts["dialogs"]);
            // Format is VirtualListSize, a colon, the first row's text, a slash, and its second
            // column.
            Assert.Equal("1:Tank/0xF", facts["listed"]);
            Assert.Equal("Plant_Boiler_Level", facts["tags"]);
            // Undo brings the removed Tank back beside the kept tag.
            Assert.Equal("Plant_Boiler_Level,Tank", facts["undone"]);
        }

        [Fact]
        public void ComputerChangeChecksTheSourcesToo()
        {
            IDictionary<string, string> facts = Run("CheckTagsOnComputer");

            Assert.Equal("QuestionToDeleteInvalidTagsDialog", facts["dialogs"]);
            Assert.Equal("Tank", facts["listed"]);
        }

        [Fact]
        public void RefreshVerbOfASubscriptionInImitationBringsTheActiveConditions()
        {
            IDictionary<string, string> facts = Run("Refresh");

            Assert.Equal("0", facts["before"]);
            // Quality, condition Active, and the name of the active sub-condition.
            Assert.Equal("192/True/OFF", facts["refreshed"]);
        }
        [Fact]
        public void WizardsConnectorRaisesItsAlarmOnceInRuntime_AcknowledgementReachesTheServer()
        {
            IDictionary<string, string> facts = Run("Alarm");

            Assert.Equal("AddSubscriptionDialog", facts["dialogs"]);
            Assert.Equal("True/HIHI/192", facts["raised"]);
            Assert.Equal("1", facts["events"]);
            Assert.Equal("True/operator", facts["acked"]);
        }

        [Fact]
        public void SaveAllAfterTheWizardsConnectorLeavesNothingChanged()
        {
            IDictionary<string, string> facts = Run("SaveAll");

            // An empty join means no project item reported IsDirty after Save.
            Assert.Equal("", facts["changed"]);
        }
    }

    /// <summary>
    /// Runs inside the host set up by HostRunner. Every scenario method takes the project file
    /// path, builds its own tree and records its results with Fact.
    /// </summary>
    public class OPCAEUiRunner : HostRunner
    {
        /// <summary>
        /// Prefix for Connector.GetType, which needs full type names.
        /// </summary>
        private const string Namespace = "Ralvatix.ObjectModel.OPCAEConnector.";
        /// <summary>
        /// Id under which CheckTags registers a second server in the enumeration file.
        /// </summary>
        private static readonly Guid SecondServerId = new Guid("5D1E7A30-9C42-4B6F-A8E3-2F7B6C1D0E94");
        /// <summary>
        /// Never cleared, so each scenario calls WithDialogs once and the "dialogs" fact holds only
        /// that call's forms.
        /// </summary>
        private readonly List<string> m_dialogs = new List<string>();
        /// <summary>
        /// Kept so scenarios that repoint OPCAE_SOURCES can restore it and Alarm can pass it to
        /// SetLevel.
        /// </summary>
        private string m_sources;

        /// <summary>
        /// Gives the undo system an UndoPolicyNormal keyed by one editor id, so a scenario can
        /// later undo exactly that editor's steps with UndoManager.Instance.Undo(editor).
        /// </summary>
        private class EditorUndo : IUndoPolicyProvider
        {
            public EditorUndo(Guid editor)
            {
                UndoPolicy = new UndoPolicyNormal(editor);
            }

            public UndoPolicy UndoPolicy { get; }
        }

        /// <summary>
        /// m_sources must be set before any scenario runs, because CheckTags, CheckTagsOnComputer
        /// and Alarm read it.
        /// </summary>
        public string[] Run(string folder, string sources, string scenario)
        {
            m_sources = sources;
            StartHost(folder, "OPCAEUi", "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel", "Ralvatix.ObjectModel.AlarmService", "Ralvatix.ObjectModel.OPCAEConnector");
            // The scenarios wait for dialogs to appear, so UI is switched on before any of them
            // runs.
            HostConfiguration.Instance.IsUIEnabled = true;
            return RunScenario(folder, scenario);
        }

        /// <summary>
        /// First throws if the connector assembly is not loaded, and Run's StartHost list names it.
        /// </summary>
        private static Assembly Connector => AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name == "Ralvatix.ObjectModel.OPCAEConnector");

        /// <summary>
        /// Builds a new project with a library item and a normal item "Item1". It returns the root
        /// of Item1's primary tree, where all connectors are added.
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
        /// Builds "Conn1" on the default server as the wizard would. The Attributes setter is
        /// fetched with GetSetMethod(true) so a non-public setter is found too. Each source becomes
        /// a pair with an empty second value, and no sources gives an empty list.
        /// </summary>
        private static ObjectTreeNode AddConnector(ObjectTreeNode root, params string[] sources)
        {
            var connector = (TaggedObject)Connector.GetType(Namespace + "OPCAEConnectorObject").GetMethod("Create")
                .Invoke(null, new object[] { "Conn1", OPCAEClient.OPCAEClientTests.ServerId, "Plant.AE.1", "Plant AE server", "" });
            connector.GetType().GetProperty("Attributes").GetSetMethod(true).Invoke(connector, new object[] { Attributes() });
            ObjectTreeNode node = ((TaggedObjectTree)root.Tree).CreateNode("Conn1", connector);
            root.Nodes.Add(node);
            connector.GetType().GetMethod("SetOPCItems").Invoke(connector, new object[] { sources.Select(s => new KeyValuePair<string, string>(s, "")).ToList() });
            return node;
        }

        /// <summary>
        /// A new dictionary on every call with categories 1 and 2, each holding an empty list, so
        /// no two objects share attribute lists.
        /// </summary>
        private static Dictionary<int, IList<Ralvatix.Tools.Alarms.EventAttribute>> Attributes() => new Dictionary<int, IList<Ralvatix.Tools.Alarms.EventAttribute>>
        {
            { 1, new List<Ralvatix.Tools.Alarms.EventAttribute>() }, { 2, new List<Ralvatix.Tools.Alarms.EventAttribute>() }
        };

        /// <summary>
        /// Reflection read by property name; a name the type lacks gives a null PropertyInfo and a
        /// NullReferenceException.
        /// </summary>
        private static object Get(object target, string property) => target.GetType().GetProperty(property).GetValue(target);

        /// <summary>
        /// Tag names without "System", sorted and comma-joined; for example Tank and
        /// Plant_Boiler_Level give "Plant_Boiler_Level,Tank".
        /// </summary>
        private static string Tags(TaggedObject connector) => string.Join(",", connector.TagDescriptors.Cast<TagDescriptor>().Where(t => t.Name != "System").Select(t => t.Name).OrderBy(n => n));

        /// <summary>
        /// ToolBarButton has no PerformClick, so the toolbar's protected OnButtonClick is invoked
        /// with that button to raise ButtonClick as a real click would.
        /// </summary>
        private static void Click(Form form, string toolBar, string button)
        {
            typeof(ToolBar).GetMethod("OnButtonClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(ModalDriver.Field<ToolBar>(form, toolBar), new object[] { new ToolBarButtonClickEventArgs(ModalDriver.Field<ToolBarButton>(form, button)) });
        }

        private static void Ok(Form form) => ModalDriver.Click(ModalDriver.Field<Button>(form, "m_OKButton"));

        /// <summary>Runs the UI work on a UI thread whose modal dialogs the steps answer; the type names of the forms they met are the fact "dialogs".</summary>
        private void WithDialogs(Action work, params ModalDriver.Step[] steps)
        {
            // Steps are changed in place: each Act is replaced by a wrapper that logs the form's
            // type name and then calls the Act captured for that same step.
            foreach (ModalDriver.Step step in steps)
            {
                Action<Form> act = step.Act;
                step.Act = form =>
                {
                    m_dialogs.Add(form.GetType().Name);
                    act(form);
                };
            }
            // The work and the steps run on a dedicated UI thread, and the dialogs fact is written
            // only after the work has returned.
            UiThread.Run(() => ModalDriver.Run(work, steps));
            Fact("dialogs", string.Join(",", m_dialogs));
        }

        /// <summary>The server dialog, once its list is loaded: the stand-in chosen, then <paramref name="button"/> clicked.</summary>
        private static ModalDriver.Step Choose(string button) => ModalDriver.OnTop("SelectOPCServerDialog", form =>
        {
            // First throws if the list lacks "Plant.AE.1"; the step's condition makes it wait
            // until the list has rows.
            ModalDriver.Field<ListView>(form, "m_serversList").Items.Cast<ListViewItem>().First(i => i.Text == "Plant.AE.1").Selected = true;
            ModalDriver.Click(ModalDriver.Field<Button>(form, button));
        }, form => ModalDriver.Field<ListView>(form, "m_serversList").Items.Count != 0);

        // The wizard's server dialog and its Check button (the status dialog, copied and refreshed), then
        // the subscription dialog, then the tag editor of the new connector.
        private void Create(string file)
        {
            ObjectTreeNode root = NewProject(file);
            // Wizards are found by their type name, since the wizard type is not named in code.
            var wizard = (NewTaggedObjectWizard)WizardBase.GetWizards("NewTaggedObjectWizard").First(w => w.GetType().Name == "OPCAEConnectorWizard");
            // Both status-dialog steps wait on this, so the second one fires only once the refresh
            // has refilled all 8 rows.
            Func<Form, bool> queried = form => ModalDriver.Field<ListView>(form, "m_listView").Items.Count == 8;
            WithDialogs(() =>
            {
                // Single-name path: it leads to the status checks, the subscription dialog and the
                // tag editor.
                wizard.Activate("Conn1", root);
                // The template path: two connectors, each with its subscription dialog, no tag editors.
                wizard.Activate("T", root, 2, new Ralvatix.Tools.NameTemplates.Template { TemplateString = "T{1}" });
            }, Choose("m_checkButton"),
                ModalDriver.OnTop("OPCAEServerStatusDialog", form =>
                {
                    ListView list = ModalDriver.Field<ListView>(form, "m_listView");
                    Fact("status", ModalDriver.Field<Label>(form, "m_stateLabel").Text + "/" + list.Items.Count + "/" + list.Items[7].SubItems[1].Text);
                    Click(form, "m_commandsToolBar", "m_copyToolBarButton");
                    // Newlines are flattened to spaces so the copied text fits one fact.
                    Fact("copied", Clipboard.GetText().Replace("\n", " "));
                    // Emptied so the next step's wait for 8 rows proves the refresh reloaded them.
                    list.Items.Clear();
                    // Posted with BeginInvoke so the click runs from the dialog's own message loop
                    // after this step returns.
                    form.BeginInvoke(new Action(() => Click(form, "m_commandsToolBar", "m_refreshToolBarButton")));
                }, queried),
                ModalDriver.OnTop("OPCAEServerStatusDialog", form =>
                {
                    Fact("refreshed", ModalDriver.Field<ListView>(form, "m_listView").Items.Count);
                    // Cancel closes the status dialog and leads back to the server dialog, which
                    // the next step OKs.
                    form.DialogResult = DialogResult.Cancel;
                }, queried),
                ModalDriver.OnTop("SelectOPCServerDialog", Ok),
                ModalDriver.OnTop("AddSubscriptionDialog", Ok),
                ModalDriver.OnTop("AddOPCTagsDialog", form => form.DialogResult = DialogResult.Cancel),
                Choose("m_OKButton"), ModalDriver.OnTop("AddSubscriptionDialog", Ok), ModalDriver.OnTop("AddSubscriptionDialog", Ok));
            Fact("nodes", string.Join(",", root.Nodes.Cast<ObjectTreeNode>().Select(n => n.Name)));
            // PeekObject reads the connector from the node for the fact below.
            object connector = ((ITaggedObjectTreeNode)root.Nodes["Conn1"]).PeekObject();
            // Filter is cast to the client's SubscriptionFilter to read EventTypes.
            Fact("connector", Get(connector, "ServerId") + "/" + Get(connector, "ServerName") + "/" + ((Ralvatix.Clients.OPCAEClient.AEAPI.SubscriptionFilter)Get(connector, "Filter")).EventTypes);
        }

        // The name check: the wizard's subscription dialog under a name already taken ("Conn1"). Mono closes a modal
        // form as soon as a button with a DialogResult is clicked, before the Click handler can refuse (README), so the
        // OK button's DialogResult is kept None while the refusals are shown and given back for the accepted name.
        private void Refusal(string file)
        {
            ObjectTreeNode root = NewProject(file);
            // The connector made here takes the name "Conn1" before the wizard runs.
            AddConnector(root);
            var wizard = (NewTaggedObjectWizard)WizardBase.GetWizards("NewTaggedObjectWizard").First(w => w.GetType().Name == "OPCAEConnectorWizard");
            var messages = new List<string>();
            // A step factory: each call gives a fresh step that sets the subscription name through
            // the settings control's SetName and presses OK.
            Func<string, ModalDriver.Step> name = text => ModalDriver.OnTop("AddSubscriptionDialog", form =>
            {
                ModalDriver.Field<Button>(form, "m_OKButton").DialogResult = DialogResult.None;
                ModalDriver.Field<Control>(form, "m_settings").GetType().GetMethod("SetName").Invoke(ModalDriver.Field<Control>(form, "m_settings"), new object[] { text });
                Ok(form);
            });
            // Records the message box text from its msgbox_text field and closes it with OK,
            // returning to the subscription dialog.
            Func<ModalDriver.Step> message = () => ModalDriver.On("MessageBoxForm", form =>
            {
                messages.Add(ModalDriver.Field<string>(form, "msgbox_text"));
                form.DialogResult = DialogResult.OK;
            });
            WithDialogs(() => wizard.Activate("Conn1", root), Choose("m_OKButton"), name(""), message(), name("Conn1"), message(),
                ModalDriver.OnTop("AddSubscriptionDialog", form =>
                {
                    // DialogResult is set back to OK so this press closes the dialog.
                    ModalDriver.Field<Button>(form, "m_OKButton").DialogResult = DialogResult.OK;
                    Ok(form);
                }), ModalDriver.OnTop("AddOPCTagsDialog", form => form.DialogResult = DialogResult.Cancel));
            Fact("messages", string.Join("|", messages));
            // Node names in tree order, for the name the subscription finally took.
            Fact("nodes", string.Join(",", root.Nodes.Cast<ObjectTreeNode>().Select(n => n.Name)));
        }

        // The connector's Edit verb; a change on the reinitialization sheet, OK, Yes to save, then undo.
        private void Settings(string file)
        {
            ObjectTreeNode node = AddConnector(NewProject(file));
            object connector = ((ITaggedObjectTreeNode)node).PeekObject();
            // A fresh id so the Undo below touches only steps recorded under this policy.
            Guid editor = Guid.NewGuid();
            UndoPolicy.Provider = new EditorUndo(editor);
            ViewController controller = ViewController.GetViewController(node);
            // Reads both reinitialization properties as "period/attempts".
            Func<string> settings = () => Get(connector, "CheckServerPeriod") + "/" + Get(connector, "AttemptsToReinitializeServer");
            // The verb id opens the property sheets. The sheets step edits them, and Answer(Yes)
            // replies to the message box that follows.
            WithDialogs(() => controller.DoVerb(new Guid("31665b00-3cd4-4a08-bf14-37861f2bfc81")), ModalDriver.On("PropertySheetsDialog", form =>
            {
                // Find locates the reinitialization sheet's control inside the sheets dialog by
                // type name.
                Control reinitialization = ModalDriver.Find(form, "OPCAEServerReinitializationSettingsControl");
                ModalDriver.Field<NumericUpDown>(reinitialization, "m_checkServerPeriodUpDown").Value = 5000;
                ModalDriver.Field<NumericUpDown>(reinitialization, "m_attemptsBeforeReinitUpDown").Value = 7;
                Ok(form);
            }), ModalDriver.Answer(DialogResult.Yes));
            Fact("applied", settings());
            UndoManager.Instance.Undo(editor);
            Fact("undone", settings());
            // Cleared so the policy does not outlive the scenario.
            UndoPolicy.Provider = null;
        }

        // The server id changes (outside undo/redo); the source the new server does not know is listed and removed.
        private void CheckTags(string file)
        {
            // Two sources: the boiler level, which both servers know, and Tank, which the second
            // lacks.
            ObjectTreeNode node = AddConnector(NewProject(file), Path.Combine("Plant.Boiler", "Plant.Boiler.Level"), "Tank");
            var connector = (TaggedObject)((ITaggedObjectTreeNode)node).PeekObject();
            // Adds one tab-separated row to the server enumeration file named by OPCENUM_SERVERS.
            // The row holds the new id, its ProgID, a description and a second braced id.
            File.AppendAllLines(Environment.GetEnvironmentVariable("OPCENUM_SERVERS"), new[] { "{" + SecondServerId + "}\tPlant.AE.2\tSecond AE server\t{58E13251-AC87-11d1-84D5-00608CB8A7E9}" });
            // Another plant file restarts the stand-in with its sources: the second server lacks Tank.
            string plant = Path.Combine(Path.GetDirectoryName(file), "plant2");
            // The same plant lines minus those starting with "Tank".
            File.WriteAllLines(plant, OPCAEClient.OPCAEClientTests.Plant.Where(line => !line.StartsWith("Tank")));
            Environment.SetEnvironmentVariable("OPCAE_SOURCES", plant);
            Guid editor = Guid.NewGuid();
            // Installed before ServerId changes so the tag removal is recorded under this editor.
            UndoPolicy.Provider = new EditorUndo(editor);
            try
            {
                // Setting ServerId by reflection runs the tag check, which opens the question
                // dialog with the unknown sources.
                WithDialogs(() => connector.GetType().GetProperty("ServerId").SetValue(connector, SecondServerId), ModalDriver.On("QuestionToDeleteInvalidTagsDialog", form =>
                {
                    ListView list = ModalDriver.Field<ListView>(form, "m_listView");
                    Fact("listed", list.VirtualListSize + ":" + list.Items[0].Text + "/" + list.Items[0].SubItems[1].Text);
                    // OK removes the listed source.
                    Ok(form);
                }));
            }
            finally
            {
                // Restored in finally so the fixture's sources are back even if the dialog step
                // throws.
                Environment.SetEnvironmentVariable("OPCAE_SOURCES", m_sources);
            }
            Fact("tags", Tags(connector));
            // One Undo restores Tank, showing the removal was one step.
            UndoManager.Instance.Undo(editor);
            Fact("undone", Tags(connector));
            UndoPolicy.Provider = null;
        }

        // The computer changes (outside undo/redo): the server there does not know one source, which is listed.
        private void CheckTagsOnComputer(string file)
        {
            ObjectTreeNode node = AddConnector(NewProject(file), Path.Combine("Plant.Boiler", "Plant.Boiler.Level"), "Tank");
            var connector = (TaggedObject)((ITaggedObjectTreeNode)node).PeekObject();
            // Same name as in CheckTags, but each fact has its own folder.
            string plant = Path.Combine(Path.GetDirectoryName(file), "plant2");
            File.WriteAllLines(plant, OPCAEClient.OPCAEClientTests.Plant.Where(line => !line.StartsWith("Tank")));
            Environment.SetEnvironmentVariable("OPCAE_SOURCES", plant);
            try
            {
                // Changing Computer alone runs the same source check.
                WithDialogs(() => connector.GetType().GetProperty("Computer").SetValue(connector, "plant-ae"), ModalDriver.On("QuestionToDeleteInvalidTagsDialog", form =>
                {
                    Fact("listed", ModalDriver.Field<ListView>(form, "m_listView").Items[0].Text);
                    // Cancel, because only the listing is checked here.
                    form.DialogResult = DialogResult.Cancel;
                }));
            }
            finally
            {
                Environment.SetEnvironmentVariable("OPCAE_SOURCES", m_sources);
            }
        }

        // In imitation, the Refresh verb of a subscription under the connector refreshes its server subscription:
        // the condition that was already active when the run began reaches the subscription's tag.
        private void Refresh(string file)
        {
            ObjectTreeNode connectorNode = AddConnector(NewProject(file));
            // Created by reflection: name "S1", a state with the same name, an empty filter and
            // two empty attribute categories.
            object subscription = Connector.GetType(Namespace + "OPCAESubscription").GetMethod("Create").Invoke(null, new object[]
            {
                "S1", new Ralvatix.Clients.OPCAEClient.AEAPI.SubscriptionState { Name = "S1" }, new Ralvatix.Clients.OPCAEClient.AEAPI.SubscriptionFilter(), Attributes()
            });
            var node = (ITaggedObjectTreeNode)((TaggedObjectTree)connectorNode.Tree).CreateNode("S1", (TaggedObject)subscription);
            connectorNode.Nodes.Add((ObjectTreeNode)node);
            // One source, the boiler flame, whose tag name is derived below.
            subscription.GetType().GetMethod("SetOPCItems").Invoke(subscription, new object[] { new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>(Path.Combine("Plant.Boiler", "Plant.Boiler.Flame"), "") } });
            const string tag = "Plant_Boiler_Flame";
            Project.Instance.IsImitation = true;
            try
            {
                // Gives imitation 300 ms to start, so "before" reads the tag ahead of any refresh.
                System.Threading.Thread.Sleep(300);
                Fact("before", node.DataAccess.GetValue(tag, "QualityN").AsString);
                ViewController.GetViewController((ObjectTreeNode)node).DoVerb(ViewController.RefreshVerbId);
                // Polls every 50 ms for up to 15 seconds until QualityN reads 192. On timeout the
                // fact records whatever value was reached.
                DateTime end = DateTime.UtcNow.AddSeconds(15);
                while (node.DataAccess.GetValue(tag, "QualityN").AsInt32 != 192 && DateTime.UtcNow < end)
                    System.Threading.Thread.Sleep(50);
                var condition = node.ConditionsAccess.GetCondition(tag, "FlameAlarm");
                // ?. gives an empty name when no sub-condition is active.
                Fact("refreshed", node.DataAccess.GetValue(tag, "QualityN").AsString + "/" + condition.Active + "/" + condition.ActiveSubCondition?.Name);
            }
            finally
            {
                // In finally so imitation is left off even if a read throws.
                Project.Instance.IsImitation = false;
            }
        }
        // The connector made with the attributes of the wizard's subscription dialog (one entry for each category of the server, none checked):
        // in runtime a change of the source's sub-condition raises the tag's condition, is stored once, and the acknowledgement
        // reaches the server.
        // A connector made by the wizard with a source picked, then Save all: no project item stays changed.
        private void SaveAll(string file)
        {
            ObjectTreeNode root = NewProject(file);
            var wizard = (NewTaggedObjectWizard)WizardBase.GetWizards("NewTaggedObjectWizard").First(w => w.GetType().Name == "OPCAEConnectorWizard");
            // AddItem takes the server directly, so only the subscription dialog appears, and it
            // is OKed.
            WithDialogs(() => wizard.AddItem("Conn1", root, OPCAEClient.OPCAEClientTests.ServerId, "Plant.AE.1", "Plant AE server", "", false), ModalDriver.OnTop("AddSubscriptionDialog", Ok));
            var connector = (TaggedObject)((ITaggedObjectTreeNode)root.Nodes["Conn1"]).PeekObject();
            // The source is added after the wizard, as a user would pick it before saving.
            connector.GetType().GetMethod("SetOPCItems").Invoke(connector, new object[] { new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>(Path.Combine("Plant.Boiler", "Plant.Boiler.Level"), "") } });
            Project.Instance.Save();
            // Items with no persistence service give null, and == true skips them.
            Fact("changed", string.Join(",", Project.Instance.ProjectItems.Cast<IProjectItem>()
                .Where(item => ((Ralvatix.Tools.IPersistenceService)item.GetService(typeof(Ralvatix.Tools.IPersistenceService)))?.IsDirty == true).Select(item => item.Name)));
        }

        /// <summary>
        /// Builds the connector with the wizard, switches to runtime, drives the source to HIHI on
        /// the server, then checks the raised condition, the history count and the acknowledgement
        /// on the server.
        /// </summary>
        private void Alarm(string file)
        {
            ObjectTreeNode root = NewProject(file);
            var item = (LocalProjectItem)((ObjectTreeNode)root).ProjectItem;
            ((Ralvatix.ObjectModel.AlarmService.AlarmManager)item.GetService(typeof(Ralvatix.ObjectModel.AlarmServiceInterfaces.IAlarmManager))).EventsHistorySettings.FilePath = Path.Combine(Path.GetDirectoryName(file), "events");
            // The wizard is located by type name, as in the other wizard scenarios.
            var wizard = (NewTaggedObjectWizard)WizardBase.GetWizards("NewTaggedObjectWizard").First(w => w.GetType().Name == "OPCAEConnectorWizard");
            WithDialogs(() => wizard.AddItem("Conn1", root, OPCAEClient.OPCAEClientTests.ServerId, "Plant.AE.1", "Plant AE server", "", false), ModalDriver.OnTop("AddSubscriptionDialog", Ok));
            var node = (ITaggedObjectTreeNode)root.Nodes["Conn1"];
            var connector = (TaggedObject)node.PeekObject();
            connector.GetType().GetMethod("SetOPCItems").Invoke(connector, new object[] { new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>(Path.Combine("Plant.Boiler", "Plant.Boiler.Level"), "") } });
            const string tag = "Plant_Boiler_Level";
            // Polls done every 50 ms for up to 15 seconds and then checks it once more. The result
            // is ignored here, and the facts show any timeout.
            Func<Func<bool>, bool> wait = done =>
            {
                for (DateTime end = DateTime.UtcNow.AddSeconds(15); !done() && DateTime.UtcNow < end; System.Threading.Thread.Sleep(50)) { }
                return done();
            };
            // Runtime, so the connector subscribes and raises conditions; restored in finally.
            Project.Instance.IsDesignMode = false;
            try
            {
                // SetLevel changes the fixture's source file so the server moves the level
                // condition to HIHI.
                OPCAEClient.OPCAEClientTests.SetLevel(m_sources, "HIHI");
                wait(() => node.DataAccess.GetValue(tag, "QualityN").AsInt32 == 192);
                var condition = node.ConditionsAccess.GetCondition(tag, "LevelAlarm");
                Fact("raised", condition.Active + "/" + condition.ActiveSubCondition?.Name + "/" + node.DataAccess.GetValue(tag, "QualityN").AsString);
                // The count is taken a second after the raise, so an event stored more than once
                // in that time would show as more than 1.
                System.Threading.Thread.Sleep(1000);
                // Reads the whole history, from MinValue to a day ahead, and counts only this
                // source's events.
                Fact("events", Ralvatix.ObjectModel.AlarmServiceInterfaces.AlarmServiceHelper.ReadEvents(item, DateTime.MinValue, DateTime.UtcNow.AddDays(1)).Count(e => e.SourceID == "Plant.Boiler.Level"));
                condition.AckCondition("operator", "seen");
                // The acknowledged condition is written back through SetCondition, which is what
                // carries it to the server.
                node.ConditionsAccess.SetCondition(tag, condition);
                // Opens a new server connection for each call and disposes it, so every read shows
                // the server's current state.
                Func<Ralvatix.Clients.OPCAEClient.AEAPI.Condition> onServer = () =>
                {
                    using (var server = Ralvatix.Clients.OPCAEClient.OPCAEServer.Create(OPCAEClient.OPCAEClientTests.ServerId, ""))
                        return server.GetConditionState("Plant.Boiler.Level", "LevelAlarm", null);
                };
                wait(() => onServer().Acked);
                Fact("acked", onServer().Acked + "/" + onServer().AcknowledgerID);
            }
            finally
            {
                // Back in design mode so the host stays as the other scenarios expect it.
                Project.Instance.IsDesignMode = true;
            }
        }
    }
}

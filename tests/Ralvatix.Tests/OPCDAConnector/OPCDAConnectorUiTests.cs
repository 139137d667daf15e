/*
 * Drives the connector's designer dialogs in the host's domain and records what they did as facts.
 * Each test runs one named scenario of OPCDAUiRunner while the server that OPCDAClientTests
 * supplies is running. The runner starts the host with the UI enabled, builds a project with a
 * connector, and triggers the wizard, a verb or a property change. ModalDriver steps answer each
 * modal form, and WithDialogs records the form type names in the order they were answered. Tag
 * lists and settings are recorded before and after an undo under an editor-specific undo policy.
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

namespace Ralvatix.Tests.OPCDAConnector
{
    /// <summary>
    /// The OPC DA connector's windows as the designer runs them, against the DA stand-in (stubs/OPCServer):
    /// the wizard, the Edit verb's three sheets and the tag check after a server change.
    /// Modal dialogs are answered by <see cref="ModalDriver"/>.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class OPCDAConnectorUiTests : IDisposable
    {
        /// <summary>
        /// The "N" format makes the folder unique to this test instance.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "opcdaui-" + Guid.NewGuid().ToString("N"));

        public OPCDAConnectorUiTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        private IDictionary<string, string> Run(string scenario)
        {
            IDictionary<string, string> facts = null;
            // facts stays null until WithServer runs the callback that starts the runner.
            OPCDAClient.OPCDAClientTests.WithServer(items => facts = HostRunner.InDomain<OPCDAUiRunner>(runner => runner.Run(folder, scenario)));
            return facts;
        }

        [Fact]
        public void WizardCreatesTheConnectorOfTheServerChosenAndChecked_ThenOpensTheTagEditor()
        {
            IDictionary<string, string> facts = Run("Create");

            // Check opens the status dialog; after Cancel, the server dialog is back and is closed
            // with OK. Then the new connector's tag editor is cancelled. The template run shows
            // the server dialog once for both of its connectors.
            Assert.Equal("SelectOPCServerDialog,GetOPCServerStatusDialog,SelectOPCServerDialog,AddOPCTagsDialog,SelectOPCServerDialog", facts["dialogs"]);
            // Template "T{1}" with a count of 2 gives T0 and T1.
            Assert.Equal("Conn1,T0,T1", facts["nodes"]);
            Assert.Equal(OPCDAClient.OPCDAClientTests.ServerId + "/Plant.DA.1", facts["connector"]);
        }

        [Fact]
        public void CreateGroupVerbNamesTheGroup_ThenItsTagEditorAddsThePickedItem()
        {
            IDictionary<string, string> facts = Run("CreateGroup");

            Assert.Equal("AddOPCGroupDialog,AddOPCTagsDialog", facts["dialogs"]);
            Assert.Equal("G1:Plant_Pump", facts["groups"]);
        }

        [Fact]
        public void TagsPastTheRegisteredCountAreAddedOnlyWhenTheQuestionIsAnsweredYes()
        {
            IDictionary<string, string> facts = Run("UnlicensedTags");

            // Each OK in the tag editor raises the question once.
            Assert.Equal("AddOPCTagsDialog,MessageBoxForm,AddOPCTagsDialog,MessageBoxForm", facts["dialogs"]);
            Assert.Equal("", facts["afterNo"]);
            Assert.Equal("Plant_Pump", facts["tags"]);
        }

        [Fact]
        public void EditSheetsApplyServerGroupAndReinitializationSettingsAsOneUndoStep()
        {
            IDictionary<string, string> facts = Run("Settings");

            Assert.Equal("PropertySheetsDialog,MessageBoxForm", facts["dialogs"]);
            // The format is CheckServerPeriod/AttemptsToReinitializeServer/ReadInterval/pairs,
            // after OK and Yes.
            Assert.Equal("5000/7/2500/P9|.", facts["applied"]);
            // A single undo returns all four settings to their earlier values, with no pairs left.
            Assert.Equal("1000/3/1000/", facts["undone"]);
        }

        [Fact]
        public void ServerChangeChecksTheTags_InvalidOnesAreCopiedAndRemovedInOneUndoStep()
        {
            IDictionary<string, string> facts = Run("CheckTags");

            Assert.Equal("QuestionToDeleteInvalidTagsDialog", facts["dialogs"]);
            // The format is the list count, then the first row's item id and its second column.
            Assert.Equal("1:Plant.Boiler.State/0xC0040007", facts["listed"]);
            // The copied text is tab-separated and starts with the item id and its code.
            Assert.StartsWith("Plant.Boiler.State\t0xC0040007\t", facts["clipboard"]);
            Assert.Equal("Plant_Pump", facts["tags"]);
            // Undo brings back the removed tag.
            Assert.Equal("Plant_Pump,Plant_Boiler_State", facts["undone"]);
        }
    }

    public class OPCDAUiRunner : HostRunner
    {
        private const string Namespace = "Ralvatix.ObjectModel.OPCDAConnector.";
        /// <summary>
        /// This fixed id is appended to the server list during CheckTags, so the connector can
        /// switch to it.
        /// </summary>
        private static readonly Guid SecondServerId = new Guid("7A3C1E52-40B1-4D8E-9F26-3E5B7C9D1A03");
        /// <summary>
        /// Shared by every WithDialogs call of this runner; each scenario calls WithDialogs once.
        /// </summary>
        private readonly List<string> m_dialogs = new List<string>();

        /// <summary>
        /// Installed as UndoPolicy.Provider, so changes are recorded under the editor id that
        /// UndoManager.Instance.Undo later reverses.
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
            // The registration of the licence question allows no tag (Tags.Count=0); the other scenarios run in trial.
            string registration = scenario == "UnlicensedTags" ? "Name=Plant,OPCDA.Client=1,Tags.Count=0" : "";
            // An empty registration gives true for the trial flag, so every scenario except
            // UnlicensedTags runs in trial.
            StartHost(folder, "OPCDAUi", registration, registration == "", "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel", "Ralvatix.ObjectModel.AlarmService", "Ralvatix.ObjectModel.OPCDAConnector");
            // Set after StartHost, so the connector's code shows its dialogs.
            HostConfiguration.Instance.IsUIEnabled = true;
            return RunScenario(folder, scenario);
        }

        /// <summary>
        /// The loaded assemblies are searched on every access; First throws if the host has not
        /// loaded the connector assembly.
        /// </summary>
        private static Assembly Connector => AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name == "Ralvatix.ObjectModel.OPCDAConnector");

        private static ObjectTreeNode NewProject(string file)
        {
            Project.Create(file);
            Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Lib", ProjectItemType.Library));
            LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            return item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;
        }

        private static ObjectTreeNode AddConnector(ObjectTreeNode root)
        {
            // The connector points at the server id from OPCDAClientTests with prog id Plant.DA.1.
            var connector = (TaggedObject)Connector.GetType(Namespace + "OPCDAConnectorObject").GetMethod("Create")
                .Invoke(null, new object[] { OPCDAClient.OPCDAClientTests.ServerId, "Plant.DA.1", "Plant DA server", "" });
            ObjectTreeNode node = ((TaggedObjectTree)root.Tree).CreateNode("Conn1", connector);
            root.Nodes.Add(node);
            return node;
        }

        private static object Get(object target, string property) => target.GetType().GetProperty(property).GetValue(target);

        /// <summary>
        /// The tag named "System" is left out, so a connector without picked items gives an empty
        /// string.
        /// </summary>
        private static string Tags(TaggedObject connector) => string.Join(",", connector.TagDescriptors.Cast<TagDescriptor>().Where(t => t.Name != "System").Select(t => t.Name));

        /// <summary>Runs the UI work on a UI thread whose modal dialogs the steps answer; the type names of the forms they met are the fact "dialogs".</summary>
        private void WithDialogs(Action work, params ModalDriver.Step[] steps)
        {
            // Each step's Act is replaced in place. The original is captured first so that the new
            // lambda calls it and not itself.
            foreach (ModalDriver.Step step in steps)
            {
                Action<Form> act = step.Act;
                step.Act = form =>
                {
                    m_dialogs.Add(form.GetType().Name);
                    act(form);
                };
            }
            UiThread.Run(() => ModalDriver.Run(work, steps));
            // Recorded after all the UI work has finished.
            Fact("dialogs", string.Join(",", m_dialogs));
        }

        private static void Ok(Form form) => ModalDriver.Click(ModalDriver.Field<Button>(form, "m_OKButton"));

        /// <summary>The server dialog, once its list is loaded: the stand-in chosen, then <paramref name="button"/> clicked.</summary>
        private static ModalDriver.Step Choose(string button) => ModalDriver.OnTop("SelectOPCServerDialog", form =>
        {
            // The predicate below holds the step until the list has loaded. First throws if
            // Plant.DA.1 is not listed.
            ModalDriver.Field<ListView>(form, "m_serversList").Items.Cast<ListViewItem>().First(i => i.Text == "Plant.DA.1").Selected = true;
            ModalDriver.Click(ModalDriver.Field<Button>(form, button));
        }, form => ModalDriver.Field<ListView>(form, "m_serversList").Items.Count != 0);

        // The wizard's server dialog and its Check button, then the tag editor of the new connector; the
        // template path makes two connectors without editors.
        private void Create(string file)
        {
            ObjectTreeNode root = NewProject(file);
            var wizard = (NewTaggedObjectWizard)WizardBase.GetWizards("NewTaggedObjectWizard").First(w => w.GetType().Name == "NewOPCDAConnectorWizard");
            WithDialogs(() =>
            {
                // The plain activation runs the server dialog with Check and then the tag editor.
                // The templated one creates two connectors from a single server choice.
                wizard.Activate("Conn1", root);
                wizard.Activate("T", root, 2, new Ralvatix.Tools.NameTemplates.Template { TemplateString = "T{1}" });
            }, Choose("m_checkButton"), ModalDriver.OnTop("GetOPCServerStatusDialog", form => form.DialogResult = DialogResult.Cancel),
                ModalDriver.OnTop("SelectOPCServerDialog", Ok), ModalDriver.OnTop("AddOPCTagsDialog", form => form.DialogResult = DialogResult.Cancel),
                Choose("m_OKButton"));
            Fact("nodes", string.Join(",", root.Nodes.Cast<ObjectTreeNode>().Select(n => n.Name)));
            object connector = ((ITaggedObjectTreeNode)root.Nodes["Conn1"]).PeekObject();
            // The format is ServerId/ServerName, read by reflection from the new Conn1.
            Fact("connector", Get(connector, "ServerId") + "/" + Get(connector, "ServerName"));
        }

        // The connector's "Create group" verb: the group dialog names it, then its tag editor (007's picker) adds Plant.Pump.
        private void CreateGroup(string file)
        {
            ObjectTreeNode node = AddConnector(NewProject(file));
            // The verb is run through the node's view controller, as the designer would.
            WithDialogs(() => ViewController.GetViewController(node).DoVerb(new Guid("{38D35F62-862C-4e93-9689-BCF07BB2528C}")),
                ModalDriver.On("AddOPCGroupDialog", form =>
                {
                    ModalDriver.Field<TextBox>(form, "m_nameTextBox").Text = "G1";
                    Ok(form);
                }),
                PickPump());
            // Each child group is listed as Name:tags.
            Fact("groups", string.Join(",", node.Nodes.Cast<ObjectTreeNode>().Select(n => n.Name + ":" + Tags((TaggedObject)((ITaggedObjectTreeNode)n).PeekObject()))));
        }

        /// <summary>The tag editor (007's picker): Plant.Pump checked, then OK.</summary>
        private static ModalDriver.Step PickPump() => ModalDriver.OnTop("AddOPCTagsDialog", form =>
        {
            Control picker = ModalDriver.Field<Control>(form, "m_selectOPCTagsControl");
            TreeView tree = ModalDriver.Field<TreeView>(picker, "m_branchesTreeView");
            // Waits until the branch tree has one root with children loaded.
            ModalDriver.PumpUntil(() => tree.Nodes.Count == 1 && tree.Nodes[0].Nodes.Count > 0);
            tree.SelectedNode = tree.Nodes[0].Nodes.Cast<TreeNode>().First(n => n.Text == "Plant");
            ListView tags = ModalDriver.Field<ListView>(picker, "m_tagsListView");
            // The list is virtual, so its count is VirtualListSize.
            ModalDriver.PumpUntil(() => tags.VirtualListSize == 1);
            tags.SelectedIndices.Add(0);
            // OnItemClicked is protected, so it is invoked by reflection; this raises the tool
            // strip's item-click handling for the check-selected button.
            typeof(ToolStrip).GetMethod("OnItemClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ModalDriver.Field<ToolStrip>(picker, "m_listCommandsToolBar"),
                new object[] { new ToolStripItemClickedEventArgs(ModalDriver.Field<ToolStripButton>(picker, "m_checkSelectedButton")) });
            Ok(form);
        });

        // The licence question: the registration allows no tag, so OK asks; No keeps the editor open and adds
        // nothing, OK again and Yes adds the item past the licence.
        private void UnlicensedTags(string file)
        {
            ObjectTreeNode node = AddConnector(NewProject(file));
            var connector = (TaggedObject)((ITaggedObjectTreeNode)node).PeekObject();
            // This verb opens the tag editor. Its OK asks the licence question; No reopens the
            // editor, and the second OK is answered Yes.
            WithDialogs(() => ViewController.GetViewController(node).DoVerb(new Guid("{05C21406-DA3D-4d1f-880C-AB0772442A91}")),
                PickPump(), ModalDriver.Answer(DialogResult.No),
                ModalDriver.OnTop("AddOPCTagsDialog", form =>
                {
                    // Recorded while the editor is open again after No, so it shows that No added
                    // nothing.
                    Fact("afterNo", Tags(connector));
                    Ok(form);
                }), ModalDriver.Answer(DialogResult.Yes));
            Fact("tags", Tags(connector));
        }

        // The connector's Edit verb; one change on each of its three sheets, OK, Yes to save.
        private void Settings(string file)
        {
            ObjectTreeNode node = AddConnector(NewProject(file));
            object connector = ((ITaggedObjectTreeNode)node).PeekObject();
            Guid editor = Guid.NewGuid();
            // Every change made in the dialog is recorded under this editor's undo policy.
            UndoPolicy.Provider = new EditorUndo(editor);
            ViewController controller = ViewController.GetViewController(node);
            Guid edit = new Guid("CCB9C4F5-502F-41c3-A171-91FEF272B49D");
            // Reads the four settings in the "applied" and "undone" format.
            Func<string> settings = () => Get(connector, "CheckServerPeriod") + "/" + Get(connector, "AttemptsToReinitializeServer") + "/" + Get(connector, "ReadInterval") + "/"
                + string.Join(",", ((KeyValuePair<string, string>[])Get(connector, "TagNamesChangeSettings")).Select(p => p.Key + "|" + p.Value));
            WithDialogs(() => controller.DoVerb(edit), ModalDriver.On("PropertySheetsDialog", form =>
            {
                // Find locates each sheet control by type name within the dialog.
                Control reinitialization = ModalDriver.Find(form, "OPCDAServerReinitializationSettingsControl");
                ModalDriver.Field<NumericUpDown>(reinitialization, "m_checkServerPeriodUpDown").Value = 5000;
                ModalDriver.Field<NumericUpDown>(reinitialization, "m_attemptsBeforeReinitUpDown").Value = 7;
                ModalDriver.Field<NumericUpDown>(ModalDriver.Find(form, "OPCDAGroupSettingsControl"), "m_refreshIntervalUpDown").Value = 2500;
                // Adds one pair whose key is P9 and whose value is ".".
                ModalDriver.Field<DataGridView>(ModalDriver.Find(form, "OPCDAServerConnectionSettingsControl"), "m_changeTagNameSettingsGrid").Rows.Add("P9", ".");
                Ok(form);
            }), ModalDriver.Answer(DialogResult.Yes));
            Fact("applied", settings());
            // One undo for the editor must revert all four changes.
            UndoManager.Instance.Undo(editor);
            Fact("undone", settings());
            // The provider is cleared so that later changes are not recorded under this editor.
            UndoPolicy.Provider = null;
        }

        // The server id changes (outside undo/redo); the item the new server lacks is listed, copied and removed.
        private void CheckTags(string file)
        {
            ObjectTreeNode node = AddConnector(NewProject(file));
            var connector = (TaggedObject)((ITaggedObjectTreeNode)node).PeekObject();
            connector.GetType().GetMethod("UpdateTagDescriptorsFromOPCDATags").Invoke(connector, new object[]
            {
                new[] { new Clients.OPCDAClient.OPCItem { ItemId = "Plant.Pump", AccessPath = "" }, new Clients.OPCDAClient.OPCItem { ItemId = "Plant.Boiler.State", AccessPath = "" } }
            });
            // Appends a tab-separated line to the enumeration file named by OPCENUM_SERVERS: the
            // class id, prog id, description and category.
            File.AppendAllLines(Environment.GetEnvironmentVariable("OPCENUM_SERVERS"), new[] { "{" + SecondServerId + "}\tPlant.DA.2\tSecond DA server\t{" + Clients.OPCDAClient.OPCServer.CATID_OPCDAServer20 + "}" });
            // Another item file restarts the stand-in with its items: the second server lacks Plant.Boiler.State.
            string items = Path.Combine(Path.GetDirectoryName(file), "items2");
            // Every line starting with Plant.Boiler.State is dropped.
            File.WriteAllLines(items, OPCDAClient.OPCDAClientTests.Items.Where(i => !i.StartsWith("Plant.Boiler.State")));
            Environment.SetEnvironmentVariable("OPCDA_ITEMS", items);
            Guid editor = Guid.NewGuid();
            UndoPolicy.Provider = new EditorUndo(editor);
            // Setting ServerId by reflection starts the tag check, which shows the question
            // dialog.
            WithDialogs(() => connector.GetType().GetProperty("ServerId").SetValue(connector, SecondServerId), ModalDriver.On("QuestionToDeleteInvalidTagsDialog", form =>
            {
                ListView list = ModalDriver.Field<ListView>(form, "m_listView");
                // The list is virtual, so its count comes from VirtualListSize.
                Fact("listed", list.VirtualListSize + ":" + list.Items[0].Text + "/" + list.Items[0].SubItems[1].Text);
                ToolBar toolBar = ModalDriver.Field<ToolBar>(form, "m_commandsToolBar");
                // OnButtonClick is protected, so it is invoked by reflection to run the copy
                // button's handling.
                typeof(ToolBar).GetMethod("OnButtonClick", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(toolBar, new object[] { new ToolBarButtonClickEventArgs(ModalDriver.Field<ToolBarButton>(form, "m_copyToolBarButton")) });
                // Read on the UI thread right after the copy.
                Fact("clipboard", Clipboard.GetText());
                ModalDriver.Click(ModalDriver.Field<Button>(form, "m_OKButton"));
            }));
            Fact("tags", Tags(connector));
            UndoManager.Instance.Undo(editor);
            // One undo under this editor restores the removed tag.
            Fact("undone", Tags(connector));
            UndoPolicy.Provider = null;
        }
    }
}

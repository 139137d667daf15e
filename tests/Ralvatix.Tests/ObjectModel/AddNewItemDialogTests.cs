/*
 * Opens the project tree's add-object dialog in a host loaded with the designer's plug-ins, and
 * drives the dialog through its private controls. The test runs AddNewItemDialogHostRunner in its
 * own AppDomain and reads back named facts. These are how many modal dialogs were handled, the
 * dialog's group names, the wizards listed under Connectors, and the names of the root's nodes
 * afterwards. Run builds the plug-in list from the designer host's config file and then runs the
 * AddObject scenario. That scenario creates a one-item project, performs the verb on the UI thread
 * and answers the dialog.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.Tests.Programs;
using Ralvatix.Tools.ViewControllers;
using Xunit;

namespace Ralvatix.Tests.ObjectModel
{
    /// <summary>
    /// The project tree's "Add object" verb with the designer's plug-ins loaded: its dialog lists every plug-in's
    /// wizard under its group, and the plain object wizard with a typed name adds the object under the node.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class AddNewItemDialogTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "om-dlg-" + Guid.NewGuid().ToString("N"));

        public AddNewItemDialogTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void AddObjectVerbListsConnectorsByGroupAndAddsTheNamedObject()
        {
            // The scenario name is the name of the runner's private method that does the work.
            IDictionary<string, string> facts = HostRunner.InDomain<AddNewItemDialogHostRunner>(runner => runner.Run(folder, "AddObject"));

            // Exactly one modal dialog was met and answered.
            Assert.Equal("1", facts["steps"]);
            Assert.Contains("Objects", facts["groups"].Split(','));
            // Each loaded connector plug-in's wizard, by its item name (a third-party one found beside them may add its own).
            Assert.Subset(new HashSet<string>(facts["connectors"].Split(',')), new HashSet<string> { "OPC AE connector", "OPC DA connector", "OPC HDA connector",
                "SQL connector", "Web service connector", "WideTrack connector", "WideTrack web service history source", "WideTrack web service source" });
            // The new object is expected to be the root's only child.
            Assert.Equal("Pump", facts["children"]);
        }
    }

    public class AddNewItemDialogHostRunner : HostRunner
    {
        public string[] Run(string folder, string scenario)
        {
            // The designer's plug-ins, as its host config names them, but for its own start-up assembly.
            string[] plugins = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Ralvatix.SCADA.DevEnvHost.exe.config"))
                .Descendants("assemblies").Elements("add").Select(add => (string)add.Attribute("name")).Where(name => name != "Ralvatix.SCADA.DevEnv").ToArray();
            // The host starts with the plug-in assemblies taken from the config, so the dialog
            // lists the wizards those plug-ins bring.
            StartHost(folder, "AddNewItem", plugins);
            return RunScenario(folder, scenario);
        }

        private void AddObject(string file)
        {
            Project.Create(file);
            LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            ObjectTreeNode root = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;
            int steps = 0;
            // ModalDriver.Run performs the verb and, while it blocks in the dialog, hands the
            // AddNewItemDialog to the handler below. Its return value, the count of dialogs
            // handled, is kept as steps.
            UiThread.Run(() => steps = ModalDriver.Run(() => ViewController.GetViewController(root).DoVerb(TaggedObjectHolderTreeNodeViewController.CreateTaggedObjectVerbId),
                ModalDriver.On<AddNewItemDialog>(dialog =>
                {
                    // Controls are reached by their private field names, so renaming any of these
                    // fields breaks the scenario.
                    Control control = ModalDriver.Field<Control>(dialog, "m_newObjectControl");
                    TreeView groups = ModalDriver.Field<TreeView>(control, "treeView");
                    Fact("groups", string.Join(",", groups.Nodes.Cast<TreeNode>().Select(node => node.Text)));
                    TreeNode connectors = groups.Nodes.Cast<TreeNode>().First(node => node.Text == "Connectors");
                    // The list shows the selected group's wizards, so Connectors is selected
                    // before the list is read.
                    groups.SelectedNode = connectors;
                    ListView list = ModalDriver.Field<ListView>(control, "_smartSelectionListView");
                    Fact("connectors", string.Join(",", list.Items.Cast<ListViewItem>().Select(entry => entry.Text)));
                    // Switching to Objects refills the list, after which the plain Object wizard
                    // can be chosen from it.
                    groups.SelectedNode = groups.Nodes.Cast<TreeNode>().First(node => node.Text == "Objects");
                    list.Items.Cast<ListViewItem>().First(entry => entry.Text == "Object").Selected = true;
                    ModalDriver.Field<TextBox>(control, "nameTextBox").Text = "Pump";
                    // OK runs the chosen wizard with the typed name, which is expected to add Pump
                    // under the root.
                    ModalDriver.Click(ModalDriver.Field<Button>(dialog, "m_OKButton"));
                })));
            Fact("steps", steps);
            Fact("children", string.Join(",", root.Nodes.Cast<ObjectTreeNode>().Select(node => node.Name)));
        }
    }
}

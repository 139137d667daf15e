/*
 * These tests drive DevEnv's property window inside a separate host domain and check what it shows
 * for an item picked in the project window. Each test calls a runner method through
 * HostRunner.InDomain on the UI thread and gets back a dictionary of named facts. Each runner
 * scenario builds and saves a project, then drives the window while NotingBoxes closes and records
 * any modal box. It then stores the collected box texts under "boxes" and the property grid's rows
 * under "rows". The assertions expect no noted box and check individual "label:value;" rows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Ralvatix.InterfaceProvider;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.SCADA.Devenv;
using Ralvatix.Tools.HostFramework;
using Xunit;

namespace Ralvatix.Tests.Programs
{
    /// <summary>The property window (View / Properties) of the DevEnv's main frame, showing what the project window selects.</summary>
    [Collection("Ralvatix.Tools.Host")]
    public class DevEnvPropertiesTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each fact, so each fact gets its own temporary folder for
        /// its project file.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "devenvprops-" + Guid.NewGuid().ToString("N"));

        public DevEnvPropertiesTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // The delete is recursive, so it also removes the project files the runner saved in
            // the folder.
            Directory.Delete(folder, true);
        }

        [Fact]
        public void PropertiesOfAnOPCDAConnectorSelectedInTheProjectTreeShowTheNodesAndTheConnectorsRowsWithoutAnErrorBox()
        {
            IDictionary<string, string> facts = null;
            // The runner works inside WithServer's scope, so the OPC DA server the connector names
            // is available while the property window reads it.
            OPCDAClient.OPCDAClientTests.WithServer(items => UiThread.Run(() => facts = HostRunner.InDomain<DevEnvPropertiesRunner>(runner => runner.ConnectorProperties(folder))));

            Assert.Equal("boxes= error=?", DevEnvTests.Describe(facts, "boxes", "error"));
            // Rows ends every entry with ";", so "Name:Conn1;" matches a whole row, not a prefix
            // of a longer value.
            Assert.Contains("Name:Conn1;", facts["rows"]);
            Assert.Contains("Server name:Plant.DA.1;", facts["rows"]);
        }

        [Fact]
        public void PlayThenStopWithATagInThePropertyWindowShowsItsRowsAgain()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvPropertiesRunner>(runner => runner.TagInPlayAndStop(folder)));

            Assert.Equal("boxes= error=?", DevEnvTests.Describe(facts, "boxes", "error"));
            Assert.Contains("Name:T;Tag binding:;", facts["rows"]);
        }
    }

    public class DevEnvPropertiesRunner : DevEnvHostRunner
    {
        /// <summary>
        /// This holds the texts of the modal boxes closed during NotingBoxes. Each scenario writes
        /// them as one comma-joined "boxes" fact once its work is done.
        /// </summary>
        private readonly List<string> m_boxes = new List<string>();

        /// <summary>Runs <paramref name="work"/> while every modal box met is noted (its texts) and closed.</summary>
        private void NotingBoxes(Action work)
        {
            // A Windows Forms timer ticks on the UI thread only while messages are pumped. It
            // therefore catches boxes during the Pump calls or modal loops inside work, and
            // disposing it stops the checks.
            using (var timer = new Timer { Interval = 150 })
            {
                timer.Tick += delegate
                {
                    // ToList takes a snapshot because closing a box changes Application.OpenForms
                    // while the loop runs.
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(form => form.Modal).ToList())
                    {
                        m_boxes.Add(string.Join("|", AllControls(box).Select(c => c.Text).Where(t => t.Length > 0)));
                        // Setting DialogResult on a modal form ends its ShowDialog with OK, so
                        // work can continue.
                        box.DialogResult = DialogResult.OK;
                    }
                };
                timer.Start();
                work();
            }
        }

        /// <summary>The label and value of each row of the property grid under its categories.</summary>
        private static string Rows()
        {
            // The grid only exposes its selected item. Climbing to the root reaches the
            // categories, and their children are the rows. With no selection the result is "".
            GridItem root = Shell.Instance.PropertyWindow.PropertyGrid.SelectedGridItem;
            while (root != null && root.Parent != null)
                root = root.Parent;
            // For example, the connector scenario yields "Name:Conn1;Server name:Plant.DA.1;…",
            // with each row as Label:Value followed by ";".
            return root == null ? "" : string.Join(";", root.GridItems.Cast<GridItem>().SelectMany(category => category.GridItems.Cast<GridItem>()).Select(row => row.Label + ":" + row.Value)) + ";";
        }

        /// <summary>The project window with its tree expanded, activated (the shell's active editor) and focused.</summary>
        private static TreeView ProjectTree()
        {
            var window = ProjectWindow();
            var tree = AllControls(window.Control).OfType<TreeView>().First();
            // Expansion is repeated while pumping until a node named Tank exists, so the later
            // First lookups for Conn1 or Tank do not fail on an unfilled tree.
            ModalDriver.PumpUntil(() => { tree.ExpandAll(); return AllNodes(tree.Nodes).Any(n => n.Text == "Tank"); });
            window.Activate();
            tree.Focus();
            return tree;
        }

        /// <summary>
        /// The object Tank holds the OPC DA connector Conn1 of the DA stand-in; Conn1 is selected in the project window, then
        /// View / Properties, and the main frame is enlarged so that the grid shows its rows.
        /// </summary>
        public string[] ConnectorProperties(string folder)
        {
            return RunInMainFrame(folder, file =>
            {
                // The connector plug-in is registered before the command line opens the project
                // file.
                PlugIn("Ralvatix.ObjectModel.ConnectorBase", "Ralvatix.ObjectModel.OPCDAConnector");
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                var item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
                Project.Instance.ProjectItems.Add(item);
                ObjectTreeNode tank = ObjectModelBuilder.AddTaggedObject(item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode, "Tank", TaggedObject.Create());
                // The connector is created by reflection from its loaded assembly, with the test
                // server's id, the name shown in its Server name row, a description and an empty
                // last argument.
                var connector = (TaggedObject)AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name == "Ralvatix.ObjectModel.OPCDAConnector")
                    .GetType("Ralvatix.ObjectModel.OPCDAConnector.OPCDAConnectorObject").GetMethod("Create")
                    .Invoke(null, new object[] { OPCDAClient.OPCDAClientTests.ServerId, "Plant.DA.1", "Plant DA server", "" });
                tank.Nodes.Add(((TaggedObjectTree)tank.Tree).CreateNode("Conn1", connector));
                // The project is saved before any window work, so the UI acts on a stored project.
                Project.Instance.Save();
                NotingBoxes(() =>
                {
                    TreeView tree = ProjectTree();
                    tree.SelectedNode = AllNodes(tree.Nodes).First(n => n.Text == "Conn1");
                    Shell.Instance.InvokeCommand(UICommandsRegistrator.ViewPROPERTYCommandId);
                    Pump(500);
                    Shell.Instance.MainFrame.Size = new System.Drawing.Size(1270, 1000);
                    Pump(3000);
                });
                // The facts are read after NotingBoxes has returned and its timer is disposed.
                Fact("boxes", string.Join(",", m_boxes));
                Fact("rows", Rows());
            });
        }

        /// <summary>
        /// View / Properties; the object Tank selected in the project window and, in its list's Tags tab, its tag T; then
        /// Debug / Play and Debug / Stop.
        /// </summary>
        public string[] TagInPlayAndStop(string folder)
        {
            return RunInMainFrame(folder, file =>
            {
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                var library = LocalProjectItem.Create("Lib", ProjectItemType.Library);
                Project.Instance.ProjectItems.Add(library);
                // Tag T needs a tag type, so the library item gets the type Analog first.
                var typeNode = new TagDescriptorTypeTreeNode("Analog", new TagDescriptorType());
                library.GetTreeByTreeId(TagDescriptorTypeTree.TreeId).RootNode.Nodes.Add(typeNode);
                var item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
                Project.Instance.ProjectItems.Add(item);
                var tank = TaggedObject.Create();
                tank.TagDescriptors.Add(new TagDescriptor("T", typeNode.StoredObject));
                ObjectModelBuilder.AddTaggedObject(item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode, "Tank", tank);
                Project.Instance.Save();
                NotingBoxes(() =>
                {
                    // Unlike the connector scenario, Properties is opened before anything is
                    // selected, so the window must follow the later selection.
                    Shell.Instance.InvokeCommand(UICommandsRegistrator.ViewPROPERTYCommandId);
                    TreeView tree = ProjectTree();
                    tree.SelectedNode = AllNodes(tree.Nodes).First(n => n.Text == "Tank");
                    Pump(1000);
                    // The object list and its tab control are private fields, read through
                    // ModalDriver.Field.
                    var list = ModalDriver.Field<Control>(ProjectWindow().Editor, "m_collectionEditor");
                    var tabs = ModalDriver.Field<TD.SandDock.TabControl>(list, "m_tabControl");
                    tabs.SelectedPage = tabs.TabPages.Cast<TD.SandDock.TabPage>().First(page => page.Text == "Tags");
                    var grid = AllControls(list).OfType<DataGridView>().First();
                    // The Tags grid fills only after messages are pumped. Cell [1, 0] is in the
                    // first row, which is tag T, so the property window switches to the tag.
                    ModalDriver.PumpUntil(() => grid.RowCount > 0);
                    grid.Focus();
                    grid.CurrentCell = grid[1, 0];
                    Pump(1000);
                    Shell.Instance.InvokeCommand(UICommandsRegistrator.DebugPlayCommandId);
                    Pump(2000);
                    // After Play and Stop, the rows read below must still be the tag's rows.
                    Shell.Instance.InvokeCommand(UICommandsRegistrator.DebugStopCommandId);
                    Pump(2000);
                });
                Fact("boxes", string.Join(",", m_boxes));
                Fact("rows", Rows());
            });
        }
    }
}

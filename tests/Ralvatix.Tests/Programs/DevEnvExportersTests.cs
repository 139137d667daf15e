/*
 * Drives the development environment's main frame through a CSV exporter placed under an object in
 * the project tree. Each xUnit fact runs a DevEnvExportersRunner method through UiThread.Run and
 * HostRunner.InDomain, then compares the returned facts, taken in a fixed key order, with one
 * expected string. The runner opens a project file in the per-test temp folder and builds items
 * and objects in code. It then acts on the project through shell commands, the property grid and
 * modal forms, recording named facts as it goes. ObjectNodes and ExpandAll read and open the
 * project window's tree, and Edit opens a property's editor so that ModalDriver handlers can
 * answer the forms it shows.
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
    /// <summary>Exporters and the project tree as the DevEnv's main frame shows and runs them.</summary>
    [Collection("Ralvatix.Tools.Host")]
    public class DevEnvExportersTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own folder under the temp path, with a GUID in the name to
        /// keep runs apart. xUnit builds one instance per fact, so the constructor creates the
        /// folder and Dispose removes it.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "devenvexporters-" + Guid.NewGuid().ToString("N"));

        public DevEnvExportersTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // The recursive delete also removes the saved project and any exported files. It
            // throws if something still holds one of them open.
            Directory.Delete(folder, true);
        }

        [Fact]
        public void FirstExporterAddedToAnObjectShowsInTheProjectTree_AfterReopeningItsPlusOpensItsChildren()
        {
            IDictionary<string, string> facts = null;
            // The runner's string facts come back into the captured local, which the assertion
            // below reads.
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvExportersRunner>(runner => runner.ObjectChildrenInTree(folder)));

            // ObjectNodes gives "Obj1:Csv1" only when there is a single Obj1 node whose one child
            // is Csv1. A missing child would give "Obj1:", and a second Obj1 node would add a
            // comma-joined entry. So the freshly added tree and the reopened tree must both show
            // exactly this one exporter.
            Assert.Equal("added=Obj1:Csv1 reopened=Obj1:Csv1", DevEnvTests.Describe(facts, "added", "reopened"));
        }

        [Fact]
        public void CsvExporterOfAnObjectWritesItsFileWhenItsMakeValueIsSetInPlay()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvExportersRunner>(runner => runner.MakeInPlay(folder)));

            // The expected trace is: the pen leaves the exporter dirty, and the SourceSetup window
            // opens. Exactly one .csv file then appears, whose data rows carry 6, 5 and 4 (the
            // appended values, newest first), and afterwards Make reads False again.
            Assert.Equal("dirty=True editor=True files=1:.csv values=6;5;4 makeAfter=False", DevEnvTests.Describe(facts, "dirty", "editor", "files", "values", "makeAfter"));
        }
    }

    public class DevEnvExportersRunner : DevEnvHostRunner
    {
        /// <summary>The object's nodes of the project window's tree, each with its children's names.</summary>
        private static string ObjectNodes()
        {
            // First picks the window's first TreeView and throws if the project window holds none.
            var tree = AllControls(ProjectWindow().Control).OfType<TreeView>().First();
            // Each node named Obj1 becomes its text, then ":", then its direct children's texts
            // joined by "|". Several such nodes are joined by ",", and only one level of children
            // is read.
            return string.Join(",", AllNodes(tree.Nodes).Where(node => node.Text == "Obj1").Select(node => node.Text + ":" + string.Join("|", node.Nodes.Cast<TreeNode>().Select(child => child.Text))));
        }

        /// <summary>A CSV exporter added under an object by its wizard, its pen added in the property window (Pens "...", Add) and
        /// bound to T.Value/G in the pen's binding wizard (Source "..."; interval technique, 1-minute step, 3 rows, the newest first);
        /// in Play, 4, 5, 6 appended half a minute apart, then the exporter's SourceSetup tag opened from its Tags list
        /// (the tag's default verb) and True typed into the value of Make.</summary>
        public string[] MakeInPlay(string folder)
        {
            return RunInMainFrame(folder, file =>
            {
                // The history plug-ins are loaded before the project opens, because the historical
                // manager, the history source and the exporter used below come from them.
                PlugIn("Ralvatix.ObjectModel.AlarmServiceInterfaces", "Ralvatix.ObjectModel.HistoricalServiceInterfaces", "Ralvatix.ObjectModel.HistoricalService");
                // Opens the project file as a command-line start would, with the executable's name
                // as the first argument.
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                var library = LocalProjectItem.Create("Lib", ProjectItemType.Library);
                Project.Instance.ProjectItems.Add(library);
                // A tag type with one double attribute, Value (default 0.0), is built in code and
                // stored in the library's tag-type tree so that the object's tag T can refer to
                // it.
                var type = new TagDescriptorType();
                type.AttributeDescriptors.Add(new Ralvatix.ObjectModel.AttributeManaging.AttributeDescriptor("Value", "Value", Ralvatix.Tools.AttributeValue.TypeCode.Double, 0.0));
                var typeNode = new TagDescriptorTypeTreeNode("Analog", type);
                library.GetTreeByTreeId(TagDescriptorTypeTree.TreeId).RootNode.Nodes.Add(typeNode);
                var item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
                Project.Instance.ProjectItems.Add(item);
                var taggedObject = TaggedObject.Create();
                taggedObject.TagDescriptors.Add(new TagDescriptor("T", typeNode.StoredObject));
                // node serves as both the history source's locator and the parent that the
                // exporter wizard adds under.
                ObjectTreeNode node = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode.AddTaggedObject("Obj1", taggedObject);
                var manager = (Ralvatix.ObjectModel.HistoricalService.HistoricalManager)item.GetService(typeof(Ralvatix.ObjectModel.HistoricalServiceInterfaces.IHistoricalManager));
                // Group G gets a 200 ms flush period; the pen binding below refers to it by name.
                var builder = new Ralvatix.ObjectModel.HistoricalService.HistorySettingsGroupBuilder("G") { FlushPeriod = TimeSpan.FromMilliseconds(200) };
                var group = builder.CreateSettingsGroup();
                manager.HistorySettingsGroups.Add(group);
                // Registers T.Value of Obj1 in group G.
                manager.HistorySources.Add(new Ralvatix.ObjectModel.HistoricalService.HistorySource(Ralvatix.ObjectModel.Binding.ObjectTreeNodeLocator.Create(node), "T", "Value", group.Id));
                // The CSV exporter's wizard is found among the new-object wizards by its class
                // name and adds exporter Csv1 under node. First throws if no wizard has that name.
                Ralvatix.ObjectModel.Wizards.WizardBase.GetWizards("NewTaggedObjectWizard").OfType<Ralvatix.ObjectModel.Wizards.NewTaggedObjectWizard>()
                    .First(wizard => wizard.GetType().Name == "CsvExporterWizard").AddItem("Csv1", node);
                // The wizard leaves the exporter as a child node named Csv1; its stored object is
                // the exporter configured next.
                ObjectTreeNode exporterNode = node.Nodes["Csv1"];
                var exporter = (Ralvatix.ObjectModel.HistoricalService.Export.ExporterBase)((ITreeNode)exporterNode).StoredObject;
                string output = Path.Combine(folder, "export");
                Directory.CreateDirectory(output);
                // The export folder is created first, and PathToSaveData is then set through
                // reflection on the exporter's runtime type.
                exporter.GetType().GetProperty("PathToSaveData").SetValue(exporter, output, null);
                exporter.IsVisibleProgress = false;
                // Interval fetching with a one-minute step and at most three rows; the three
                // values appended later fill those three rows.
                exporter.FetchingTechnique = Ralvatix.ObjectModel.HistoricalService.Export.ExporterFetchingTechnique.Interval;
                exporter.FetchStepUnit = Ralvatix.Tools.DateTimeTools.DateTimeUnit.Minute;
                exporter.MaxFetchRowCount = 3;
                // The binding points to attribute Value of tag T (absolute path from the
                // exporter's node) and to group G. The binding form's handler below hands it to
                // the form's first editor, in place of a user's choice.
                var binding = new Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding.BindingToAttribute(
                    Ralvatix.ObjectModel.Binding.AttributeDescriptorLocator.Load(taggedObject.TagDescriptors[taggedObject.TagDescriptors.IndexByName("T")], "Value", exporterNode, Ralvatix.Tools.Binding.PathType.Absolute), "G");
                // Csv1 has to be visible in the tree before it can be selected there.
                ExpandAll();
                var tree = AllControls(ProjectWindow().Control).OfType<TreeView>().First();
                ProjectWindow().Activate();
                tree.Focus();
                // Selecting Csv1 and running View / Properties fills the property window with the
                // exporter; the pump gives it time to load before Pens is edited.
                tree.SelectedNode = AllNodes(tree.Nodes).First(treeNode => treeNode.Text == "Csv1");
                Shell.Instance.InvokeCommand(UICommandsRegistrator.ViewPROPERTYCommandId);
                Pump(1000);
                // The handlers answer the forms in turn. The pens collection form adds a pen and
                // opens its Source editor. The binding form takes the prepared binding and closes
                // with OK. Finally, the collection form still on top is closed.
                ModalDriver.Run(() => Edit(Shell.Instance.PropertyWindow.PropertyGrid, "Pens"),
                    ModalDriver.On("ConcreteCollectionForm", form =>
                    {
                        ModalDriver.Field<Button>(form, "doAdd").PerformClick();
                        // BeginInvoke posts the Source edit to the form's message queue, so this
                        // handler returns first and the modal binding form opens afterwards under
                        // its own handler.
                        form.BeginInvoke(new Action(() => Edit(AllControls(form).OfType<PropertyGrid>().First(), "Source")));
                    }),
                    ModalDriver.On("TrendSourceBindingForm", form =>
                    {
                        // The first of the form's private editors is the attribute editor; its
                        // Binding property is set by reflection.
                        object attributeEditor = ModalDriver.Field<object[]>(form, "m_editors")[0];
                        attributeEditor.GetType().GetProperty("Binding").SetValue(attributeEditor, binding, null);
                        // Setting DialogResult on a modal form closes it with that result.
                        form.DialogResult = DialogResult.OK;
                    }),
                    ModalDriver.OnTop("ConcreteCollectionForm", form => ModalDriver.Click(ModalDriver.Field<Button>(form, "doClose"))));
                // The added pen must leave the exporter marked as changed.
                Fact("dirty", exporter.IsDirty);
                Shell.Instance.InvokeCommand(UICommandsRegistrator.FileSaveAllCommandId);
                Shell.Instance.InvokeCommand(UICommandsRegistrator.DebugPlayCommandId);
                // All timestamps come from one UTC now. Index 0, 1 and 2 give 4.0 at now−2.5 min,
                // 5.0 at now−1.5 min and 6.0 at now−0.5 min, appended to T.Value in group G.
                DateTime now = DateTime.UtcNow;
                Ralvatix.ObjectModel.HistoricalServiceInterfaces.HistoricalServiceHelper.AppendRange(node, "T", "Value", "G", new[] { -2.5, -1.5, -0.5 }.Select((minutes, index) =>
                {
                    var point = new Ralvatix.Tools.AttributeValue(4.0 + index) { LastChangingTime = now.AddMinutes(minutes).Ticks, Quality = 0xC0 };
                    return point;
                }).ToArray());
                // Single throws unless the exporter has exactly one tag named SourceSetup.
                var setup = exporter.TagDescriptors.Cast<TagDescriptor>().Single(tag => tag.Name == "SourceSetup");
                var controller = Ralvatix.Tools.ViewControllers.ViewController.GetViewController(setup);
                // The tag's default verb opens its window, which is then looked up by the tag
                // itself; "editor" records whether it opened.
                controller.DoVerb(controller.DefaultVerb);
                var window = Shell.Instance.GetWnd(setup);
                Fact("editor", window != null);
                // In the window's first grid, the row holding a "Make" cell and the column headed
                // "Value" locate the cell to type into. Both lookups throw unless exactly one
                // match exists.
                var grid = AllControls(window.Control).OfType<DataGridView>().First();
                var make = grid.Rows.Cast<DataGridViewRow>().Single(row => row.Cells.Cast<DataGridViewCell>().Any(cell => "Make".Equals(cell.Value)));
                var value = grid.Columns.Cast<DataGridViewColumn>().Single(column => column.HeaderText == "Value");
                grid.CurrentCell = make.Cells[value.Index];
                // BeginEdit, setting the text and EndEdit commit True into Make the way a user's
                // typing would.
                grid.BeginEdit(true);
                grid.EditingControl.Text = "True";
                grid.EndEdit();
                var access = ((ITaggedObjectTreeNode)exporterNode).DataAccess;
                // Polls for up to 20 seconds, running DoEvents between sleeps, until at least one
                // file exists and Make reads false again. On timeout the facts below record
                // whatever the folder and Make hold at that moment.
                var watch = System.Diagnostics.Stopwatch.StartNew();
                string[] files;
                while (((files = Directory.GetFiles(output)).Length == 0 || access.GetValue("SourceSetup", "Make").AsBoolean) && watch.Elapsed < TimeSpan.FromSeconds(20))
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(100);
                }
                Fact("files", files.Length + ":" + string.Join(",", files.Select(Path.GetExtension)));
                // Only the first file is read. Lines with an empty first cell are dropped, and
                // each remaining line keeps its second cell, so three data rows give "6;5;4".
                Fact("values", string.Join(";", files.Take(1).SelectMany(File.ReadAllLines).Select(line => line.Split(',')).Where(cells => cells[0].Length > 0).Select(cells => cells[1])));
                Fact("makeAfter", access.GetValue("SourceSetup", "Make").AsBoolean);
                // Stop and a final save leave the project stored as the run ends.
                Shell.Instance.InvokeCommand(UICommandsRegistrator.DebugStopCommandId);
                Project.Instance.Save();
            });
        }

        /// <summary>Runs the editor of a property grid's row, as its "..." button does.</summary>
        private static void Edit(PropertyGrid grid, string property)
        {
            // The selected grid item is climbed to its root so the search covers every category
            // and row, not only the selected branch.
            GridItem root = grid.SelectedGridItem;
            while (root.Parent != null)
                root = root.Parent;
            // The recursive lambda is declared as null first so it can call itself. It yields a
            // row followed by all of its descendants, depth first.
            Func<GridItem, IEnumerable<GridItem>> rows = null;
            rows = item => new[] { item }.Concat(item.GridItems.Cast<GridItem>().SelectMany(rows));
            // First throws if no row carries a property of that name.
            GridItem row = rows(root).First(item => item.PropertyDescriptor != null && item.PropertyDescriptor.Name == property);
            // The grid's internal view control, found by type name, is passed to EditValue as the
            // owner of the editor it opens.
            Control view = AllControls(grid).First(control => control.GetType().Name == "PropertyGridView");
            // EditValue is called by reflection on the row's runtime type and brings up the same
            // modal editor as the "..." button. It returns only once that editor closes.
            row.GetType().GetMethod("EditValue").Invoke(row, new object[] { view });
        }

        /// <summary>Expands the project window's tree down to the objects' nodes, as their "+" does.</summary>
        private static void ExpandAll()
        {
            var tree = AllControls(ProjectWindow().Control).OfType<TreeView>().First();
            // Four passes each expand every node present at the start of the pass; ToList takes
            // that snapshot because expanding changes the node collections. Nodes that appear
            // through one pass are expanded in the next, so anything deeper than four levels stays
            // closed.
            for (int level = 0; level < 4; level++)
                AllNodes(tree.Nodes).ToList().ForEach(node => node.Expand());
        }

        /// <summary>An object, then a CSV exporter added under it by its wizard (as the object's Create / New object dialog does);
        /// the project saved and opened again, the object's node expanded as its "+" does.</summary>
        public string[] ObjectChildrenInTree(string folder)
        {
            return RunInMainFrame(folder, file =>
            {
                // The same history plug-ins as in the pen scenario.
                PlugIn("Ralvatix.ObjectModel.AlarmServiceInterfaces", "Ralvatix.ObjectModel.HistoricalServiceInterfaces", "Ralvatix.ObjectModel.HistoricalService");
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Lib", ProjectItemType.Library));
                var item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
                Project.Instance.ProjectItems.Add(item);
                // The builder returns the object's node, which the wizard then takes as the
                // exporter's parent.
                var obj = ObjectModelBuilder.AddTaggedObject(item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode, "Obj1", TaggedObject.Create());
                // Expanding before the wizard runs means the object's node is already open when
                // Csv1 is added, so "added" reflects the tree as it is shown at once.
                ExpandAll();
                Ralvatix.ObjectModel.Wizards.WizardBase.GetWizards("NewTaggedObjectWizard").OfType<Ralvatix.ObjectModel.Wizards.NewTaggedObjectWizard>()
                    .First(wizard => wizard.GetType().Name == "CsvExporterWizard").AddItem("Csv1", obj);
                Fact("added", ObjectNodes());
                // Save all, close, then open again from the same file, so "reopened" shows only
                // what was saved.
                Shell.Instance.InvokeCommand(UICommandsRegistrator.FileSaveAllCommandId);
                Shell.Instance.InvokeCommand(UICommandsRegistrator.FileCloseCommandId);
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                // The reopened tree is built anew and must be expanded again before its nodes are
                // read.
                ExpandAll();
                Fact("reopened", ObjectNodes());
            });
        }
    }
}

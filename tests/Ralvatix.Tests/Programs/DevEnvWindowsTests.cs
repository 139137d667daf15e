using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.InterfaceProvider;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.SCADA.Devenv;
using Ralvatix.Tools.HostFramework;
using Xunit;

namespace Ralvatix.Tests.Programs
{
    /// <summary>
    /// The DevEnv's tool windows, each opened by its View command in the real main frame, showing the
    /// content of a small project.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class DevEnvWindowsTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "devenvwnd-" + Guid.NewGuid().ToString("N"));

        public DevEnvWindowsTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ViewCommandsOpenTheToolWindowsWithTheProjectsContent()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvWindowsRunner>(runner => runner.OpenWindows(folder)));

            Assert.Equal("macros=Item1/M1 images=pump.png schemeTree=S1:R1,R2 selected=S1,R2 arguments=Level",
                DevEnvTests.Describe(facts, "macros", "images", "schemeTree", "selected", "arguments"));
        }

        [Fact]
        public void CollectionListsPasteCheckTakesMonosEmptyClipboard()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvWindowsRunner>(runner => runner.PasteCheckOfTheCollectionList(folder)));

            Assert.Equal("clipboard=null owner=True canPaste=False", DevEnvTests.Describe(facts, "clipboard", "owner", "canPaste"));
        }

        // A scheme's tab opened (the document has the focus), then a row of an object's Views list clicked and Edit /
        // Copy: the copy takes the row, and the tree's Paste on another object inserts it.
        [Fact]
        public void AViewsRowCopiedAfterADocumentHadTheFocusIsPastedByTheTree()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvWindowsRunner>(runner => runner.CopyAViewsRowAfterADocument(folder)));

            Assert.Equal("copied=S1 pasted=S1", DevEnvTests.Describe(facts, "copied", "pasted"));
        }

        [Fact]
        public void LibraryEditorsTagTypesFolderListsItsTagTypes()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvWindowsRunner>(runner => runner.TagTypesInTheLibraryEditor(folder)));

            Assert.Equal("folder=Tag types rows=Level", DevEnvTests.Describe(facts, "folder", "rows"));
        }

        [Fact]
        public void LibraryEditorCommandShowsTheLibrariesWindowWithItsTree()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvWindowsRunner>(runner => runner.OpenLibraries(folder)));

            Assert.Equal("open=True libraries=P:Lib", DevEnvTests.Describe(facts, "open", "libraries"));
        }

        [Fact]
        public void PropertiesWindowClosedByItsCloseButtonComesBackFromTheViewMenu()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvWindowsRunner>(runner => runner.ReopenProperties(folder)));

            Assert.Equal("shown=True hidden=True again=True", DevEnvTests.Describe(facts, "shown", "hidden", "again"));
        }

        // The floating Debugging window closed by its title bar's x: the docking stand-in disposed its form within that click, which Mono's title bar
        // then repainted (ObjectDisposedException), and disposed the hosted control that DebugView keeps for the next View / Debug window.
        [Fact]
        public void DebugWindowClosedByItsTitleBarsCloseButtonComesBackFromTheViewMenu()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvWindowsRunner>(runner => runner.ReopenDebugWindow(folder)));

            Assert.Equal("hidden=True again=True", DevEnvTests.Describe(facts, "hidden", "again"));
        }

        [Fact]
        public void FindObjectsDoubleClickOnAFoundObjectSelectsItInTheProjectTree()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvWindowsRunner>(runner => runner.SelectFoundObject(folder)));

            Assert.Equal("failure= selected=Pump", DevEnvTests.Describe(facts, "failure", "selected"));
        }

        [Fact]
        public void FindObjectsFindsAnEmulatedTagByItsNameAndADoubleClickSelectsIt()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvWindowsRunner>(runner => runner.SelectFoundTag(folder)));

            Assert.Equal("tags=Tag found=Sawtooth:Sawtooth selected=Sawtooth", DevEnvTests.Describe(facts, "tags", "found", "selected"));
        }

        // The script show helpers of 019 were registered by nothing, so a double-click on a found script did nothing.
        [Fact]
        public void FindObjectsFindsAWebServicesScriptAndADoubleClickOpensItsEditor()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvWindowsRunner>(runner => runner.OpenFoundScript(folder, false)));

            Assert.Equal("found=Svc1:Script editor=WebSvcScriptTextEditorView:True tabs=Local code:int y = 2;,Constructor,Destructor", DevEnvTests.Describe(facts, "found", "editor", "tabs"));
        }

        // A trend pen's script in an analytical chart named no Script row (no algorithm type registered, the trend no INamed), so its helper was never reached;
        // its row's path began with the type name of the trend's script module.
        [Fact]
        public void FindObjectsFindsATrendPensScriptAndADoubleClickOpensItsEditor()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvWindowsRunner>(runner => runner.OpenFoundPenScript(folder)));

            Assert.Equal("found=P1:Script paths=Default.Chart.P1 editor=TrendPenScriptTextEditorView:True tabs=Script:int x = 1;",
                DevEnvTests.Describe(facts, "found", "paths", "editor", "tabs"));
        }

        // An object's script gave no Script row (its module named no script of its own), so it could not be found and opened. In design mode
        // a reaction's script on the object's scheme gave none either (no event sources in its primitive's module); one on a group whose items have scripts
        // broke the search (a primitive was no INamed).
        [Fact]
        public void FindObjectsFindsAnObjectsScriptAndADoubleClickOpensItsEditor()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvWindowsRunner>(runner => runner.OpenFoundObjectScript(folder)));

            Assert.Equal("found=S1:Script,Start:Script,Open:Script paths=Tank.S1,G1.R1.R1.Reaction.Start,G1.G1.Reaction.Open editor=ScriptTextEditorView:True",
                DevEnvTests.Describe(facts, "found", "paths", "editor"));
        }

        // A reaction's script on a scheme whose editor is closed, typed in the editor that Find opened and kept (Yes), was lost at Save all: nothing marked the scheme changed.
        [Fact]
        public void AReactionsScriptTypedInTheEditorThatFindOpenedIsSavedWithItsClosedScheme()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvWindowsRunner>(runner => runner.SaveFoundReactionScript(folder)));

            Assert.Equal("editor=AlgorithmUserScriptViewController:True saved=int z = 3; int w = 7;", DevEnvTests.Describe(facts, "editor", "saved"));
        }

        // A tag type's handler script opens through the tag type's controller, which works on the type's tree node.
        [Fact]
        public void FindObjectsFindsATagTypesHandlerScriptAndADoubleClickOpensItsEditor()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvWindowsRunner>(runner => runner.OpenFoundScript(folder, true)));

            Assert.Equal("found=Handler:Script editor=ScriptTextEditorView:True", DevEnvTests.Describe(facts, "found", "editor"));
        }

        // An alarm condition's script handler, found by Edit > Find, opens in its editor; so does the Verification window's Fix of its compile error.
        [Fact]
        public void FindObjectsFindsAnAlarmConditionsHandlerAndADoubleClickOrTheVerificationFixOpensItsEditor()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvWindowsRunner>(runner => runner.OpenFoundConditionScript(folder)));

            Assert.Equal("found=ConditionScript:Script editor=ConditionScriptTextEditorView:True fixed=ConditionScriptTextEditorView:True",
                DevEnvTests.Describe(facts, "found", "editor", "fixed"));
        }
    }

    public class DevEnvWindowsRunner : DevEnvHostRunner
    {
        /// <summary>An analytical chart's trend with a pen P1 whose script its editor set: Edit / Find objects, Script ticked and the name *, a double-click on the row.</summary>
        public string[] OpenFoundPenScript(string folder)
        {
            return RunInMainFrame(folder, file =>
            {
                PlugIn("Ralvatix.ObjectModel.AlarmServiceInterfaces", "Ralvatix.ObjectModel.HistoricalServiceInterfaces", "Ralvatix.ObjectModel.HistoricalService", "Ralvatix.ObjectModel.TimeSeriesAnalysis");
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                var item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
                Project.Instance.ProjectItems.Add(item);
                var node = (Ralvatix.ObjectModel.Trees.TaggedObjectHolderTreeNode)Ralvatix.ObjectModel.ObjectModelBuilder.AddTaggedObject(
                    item.GetTreeByTreeId(Ralvatix.ObjectModel.Trees.TaggedObjectPrimaryTree.TreeId).RootNode, "Obj1", Ralvatix.ObjectModel.TaggedObject.Create());
                var chart = (Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.AnaliticalChartPresentation)Ralvatix.ObjectModel.Wizards.WizardBase.GetWizards(Ralvatix.ObjectModel.Wizards.NewPresentationWizard.WizardCategory)
                    .OfType<Ralvatix.ObjectModel.TimeSeriesAnalysis.Wizards.AnaliticalChartWizard>().First().AddItem("C1", node.StoredObject);
                var trend = chart.Chart.ActiveSettingsGroup.Trends[0];
                var pen = new Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.PenTrend(trend, "P1");
                trend.Pens.Add(pen);
                // The pen's script as its editor saves it (the property is internal).
                ((Ralvatix.Tools.Scripting.Algorithms.Algorithm)pen.GetType().GetProperty("UpdateScript", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(pen)).Expression = "int x = 1;";
                OpenFirstFoundScript(Project.Instance, trend.ScriptModule);
                ModalDriver.Run(() => Shell.Instance.InvokeCommand(UICommandsRegistrator.FileCloseCommandId), ModalDriver.Answer(DialogResult.No));
            });
        }

        /// <summary>A field of a DevEnv window class's single instance (the classes are internal).</summary>
        private static object Field(string type, string field)
        {
            Type view = typeof(DevEnvApplication).Assembly.GetType("Ralvatix.SCADA.Devenv.Views." + type);
            object instance = view.GetProperty("Instance") != null ? view.GetProperty("Instance").GetValue(null) : view.GetField("Instance").GetValue(null);
            return ModalDriver.Field<object>(instance, field);
        }

        private static void Invoke(Guid command)
        {
            Shell.Instance.InvokeCommand(command);
            Application.DoEvents();
        }

        /// <summary>An object's tags in the project window's collection list, the list focused: its paste check with Mono's empty clipboard (a null data object).</summary>
        public string[] PasteCheckOfTheCollectionList(string folder)
        {
            return RunInMainFrame(folder, file =>
            {
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                var item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
                Project.Instance.ProjectItems.Add(item);
                var node = (Ralvatix.ObjectModel.Trees.TaggedObjectHolderTreeNode)Ralvatix.ObjectModel.ObjectModelBuilder.AddTaggedObject(
                    item.GetTreeByTreeId(Ralvatix.ObjectModel.Trees.TaggedObjectPrimaryTree.TreeId).RootNode, "Tank", Ralvatix.ObjectModel.TaggedObject.Create());
                Project.Instance.Save();
                Clipboard.Clear();
                Fact("clipboard", Clipboard.GetDataObject() == null ? "null" : "data");
                var browser = (Ralvatix.ObjectModel.Trees.Design.ProjectBrowserControl)ProjectWindow().Editor;
                var tree = AllControls(browser).OfType<TreeView>().First();
                ModalDriver.PumpUntil(() => { tree.ExpandAll(); return AllNodes(tree.Nodes).Any(n => n.Text == "Tank"); });
                tree.SelectedNode = AllNodes(tree.Nodes).First(n => n.Text == "Tank");
                // The list (internal CollectionEditorControl) shows the object's tags; its paste check runs on each click (the shell's UI update of Edit/Paste).
                var list = ModalDriver.Field<Control>(browser, "m_collectionEditor");
                ModalDriver.PumpUntil(() => (bool)list.GetType().GetProperty("SingleOwner", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(list));
                Fact("owner", list.GetType().GetProperty("SingleOwner", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(list));
                Fact("canPaste", list.GetType().GetMethod("CanPasteItems").Invoke(list, null));
            });
        }

        /// <summary>Obj1 with a scheme S1, and Obj2; S1's tab opened; in the project window Obj1, S1's row clicked, Edit / Copy; Obj2 clicked in the tree, Edit / Paste.</summary>
        public string[] CopyAViewsRowAfterADocument(string folder)
        {
            return RunInMainFrame(folder, file =>
            {
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                var item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
                Project.Instance.ProjectItems.Add(item);
                var root = item.GetTreeByTreeId(Ralvatix.ObjectModel.Trees.TaggedObjectPrimaryTree.TreeId).RootNode;
                var obj1 = Ralvatix.ObjectModel.TaggedObject.Create();
                var obj2 = Ralvatix.ObjectModel.TaggedObject.Create();
                Ralvatix.ObjectModel.ObjectModelBuilder.AddTaggedObject(root, "Obj1", obj1);
                Ralvatix.ObjectModel.ObjectModelBuilder.AddTaggedObject(root, "Obj2", obj2);
                object scheme = Ralvatix.ObjectModel.Wizards.WizardBase.GetWizards(Ralvatix.ObjectModel.Wizards.NewPresentationWizard.WizardCategory)
                    .OfType<Ralvatix.ObjectModel.Wizards.NewPresentationWizard>().First(wizard => wizard.GetType().Name == "NewMnemoschemeWizard").AddItem("S1", obj1);
                Project.Instance.Save();
                Clipboard.Clear();
                var controller = Ralvatix.Tools.ViewControllers.ViewController.GetViewController(scheme);
                controller.DoVerb(controller.DefaultVerb);
                Application.DoEvents();
                var browser = (Ralvatix.ObjectModel.Trees.Design.ProjectBrowserControl)ProjectWindow().Editor;
                var tree = AllControls(browser).OfType<TreeView>().First();
                ModalDriver.PumpUntil(() => { tree.ExpandAll(); return AllNodes(tree.Nodes).Any(n => n.Text == "Obj2"); });
                tree.SelectedNode = AllNodes(tree.Nodes).First(n => n.Text == "Obj1");
                var list = ModalDriver.Field<Control>(browser, "m_collectionEditor");
                var grid = (DataGridView)list.GetType().GetProperty("Grid").GetValue(list);
                ModalDriver.PumpUntil(() => grid.RowCount > 0);
                // The row clicked: the list takes the focus from the scheme's tab.
                grid.Focus();
                grid.CurrentCell = grid.Rows[0].Cells[0];
                Invoke(UICommandsRegistrator.EditCopyCommandId);
                // Mono gives no data object for an empty clipboard.
                IDataObject data = Clipboard.GetDataObject();
                var copied = data == null ? null : Ralvatix.Tools.ViewControllers.Trees.ClipboardBoundObjectFactory.Unpack(data);
                Fact("copied", copied == null ? "" : string.Join(",", copied.OfType<Ralvatix.ObjectModel.PresentationManaging.IPresentation>().Select(view => view.Name)));
                tree.Focus();
                tree.SelectedNode = AllNodes(tree.Nodes).First(n => n.Text == "Obj2");
                Invoke(UICommandsRegistrator.EditPasteCommandId);
                Fact("pasted", string.Join(",", obj2.Presentations.Cast<Ralvatix.ObjectModel.PresentationManaging.IPresentation>().Select(view => view.Name)));
                ModalDriver.Run(() => Shell.Instance.InvokeCommand(UICommandsRegistrator.FileCloseCommandId), ModalDriver.Answer(DialogResult.No));
            });
        }

        /// <summary>View / Library editor, a library's tag types folder selected: its collection list shows the tag types.</summary>
        public string[] TagTypesInTheLibraryEditor(string folder)
        {
            return RunInMainFrame(folder, file =>
            {
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                var library = LocalProjectItem.Create("Lib", ProjectItemType.Library);
                Project.Instance.ProjectItems.Add(library);
                library.GetTreeByTreeId(Ralvatix.ObjectModel.Trees.TagDescriptorTypeTree.TreeId).RootNode.Nodes.Add(
                    new Ralvatix.ObjectModel.Trees.TagDescriptorTypeTreeNode("Level", new Ralvatix.ObjectModel.TagManaging.TagDescriptorType()));
                Project.Instance.Save();
                Invoke(UICommandsRegistrator.ViewCreateLibraryEditorCommandId);
                var browser = (Ralvatix.ObjectModel.Trees.Design.ProjectBrowserControl)ProjectWindow("LibrariesTreeView").Editor;
                var tree = AllControls(browser).OfType<TreeView>().First();
                ModalDriver.PumpUntil(() => { tree.ExpandAll(); return AllNodes(tree.Nodes).Any(n => n.Text.Contains("ype")); });
                tree.SelectedNode = AllNodes(tree.Nodes).First(n => n.Text.Contains("ype"));
                Fact("folder", tree.SelectedNode.Text);
                var grid = ((Control)ModalDriver.Field<Control>(browser, "m_collectionEditor")).Controls.OfType<DataGridView>().FirstOrDefault()
                    ?? AllControls(ModalDriver.Field<Control>(browser, "m_collectionEditor")).OfType<DataGridView>().First();
                ModalDriver.PumpUntil(() => grid.RowCount > 0);
                // The grid is virtual: each cell's value comes from OnCellValueNeeded, as when it paints.
                Fact("rows", string.Join(",", Enumerable.Range(0, grid.RowCount).Select(row => grid[1, row].Value)));
            });
        }

        /// <summary>View / Library editor: the libraries window is on screen and its tree lists the project's library items.</summary>
        public string[] OpenLibraries(string folder)
        {
            return RunInMainFrame(folder, file =>
            {
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Lib", ProjectItemType.Library));
                Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Item1", ProjectItemType.Normal));
                Project.Instance.Save();

                Invoke(UICommandsRegistrator.ViewCreateLibraryEditorCommandId);
                var window = ProjectWindow("LibrariesTreeView");
                Fact("open", window.IsOpen);
                var tree = AllControls(window.Control).OfType<TreeView>().First();
                ModalDriver.PumpUntil(() => tree.Nodes.Count > 0);
                // The project and, under it, its library items only.
                Fact("libraries", tree.Nodes[0].Text + ":" + string.Join(",", tree.Nodes[0].Nodes.Cast<TreeNode>().Select(node => node.Text)));
            });
        }

        /// <summary>View / Properties, the window's close button (its dock container's X closes the selected window), View / Properties again.</summary>
        public string[] ReopenProperties(string folder)
        {
            return RunInMainFrame(folder, file =>
            {
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                var properties = Shell.Instance.PropertyWindow;
                Invoke(UICommandsRegistrator.ViewPROPERTYCommandId);
                Fact("shown", properties.Displayed);
                var window = (TD.SandDock.DockControl)ModalDriver.Field<object>(properties, "_wnd");
                window.Close();
                Application.DoEvents();
                Fact("hidden", !properties.Displayed);
                Invoke(UICommandsRegistrator.ViewPROPERTYCommandId);
                Fact("again", properties.Displayed && window.IsOpen);
            });
        }

        /// <summary>View / Debug window floats the Debugging window; a click on its title bar's x as Mono's title bar takes it; View / Debug window again.</summary>
        public string[] ReopenDebugWindow(string folder)
        {
            return RunInMainFrame(folder, file =>
            {
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                var control = ModalDriver.Field<Control>(Ralvatix.SCADA.Core.Views.DebugView.Instance, "m_debugControl");
                Invoke(UICommandsRegistrator.ViewCreateDebugWindowCommandId);
                Form form = control.FindForm();
                // The x stands 13 px left of the form's right edge and 11 px below its top, in screen coordinates.
                var lParam = (IntPtr)(((form.Top + 11) << 16) | (form.Right - 13));
                var wndProc = typeof(Control).GetMethod("WndProc", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                foreach (int msg in new[] { 0xA1, 0xA2 }) // WM_NCLBUTTONDOWN, WM_NCLBUTTONUP
                    wndProc.Invoke(form, new object[] { Message.Create(form.Handle, msg, (IntPtr)20, lParam) });
                Application.DoEvents();
                Fact("hidden", !form.Visible && !control.IsDisposed);
                Invoke(UICommandsRegistrator.ViewCreateDebugWindowCommandId);
                Fact("again", control.FindForm() != null && control.FindForm().Visible);
            });
        }

        /// <summary>Edit / Find objects found the object Pump (in the folder Plant): a double-click on its row selects it in the project window.</summary>
        public string[] SelectFoundObject(string folder)
        {
            return RunInMainFrame(folder, file =>
            {
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                var item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
                Project.Instance.ProjectItems.Add(item);
                var plant = Ralvatix.ObjectModel.ObjectModelBuilder.AddTaggedObject(
                    item.GetTreeByTreeId(Ralvatix.ObjectModel.Trees.TaggedObjectPrimaryTree.TreeId).RootNode, "Plant", Ralvatix.ObjectModel.TaggedObject.Create());
                var pump = Ralvatix.ObjectModel.TaggedObject.Create();
                Ralvatix.ObjectModel.ObjectModelBuilder.AddTaggedObject((Ralvatix.ObjectModel.Trees.ObjectTreeNode)plant, "Pump", pump);
                Project.Instance.Save();
                var tree = AllControls(ProjectWindow().Control).OfType<TreeView>().First();
                ModalDriver.PumpUntil(() => tree.Nodes.Count > 0);
                using (var form = new Ralvatix.ObjectModel.Trees.Design.FindObjectsForm(null, null, true, new Ralvatix.ObjectModel.Trees.CommonFindHelper(Project.Instance, null)))
                {
                    form.Show();
                    // The search's result as the form's worker hands it in.
                    form.GetType().GetMethod("OnFindWork_RunWorkerCompleted", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                        .Invoke(form, new object[] { null, new System.ComponentModel.RunWorkerCompletedEventArgs(new List<object> { pump }, null, false) });
                    var list = ModalDriver.Field<ListView>(form, "_findObjectsList");
                    list.Items[0].Selected = true;
                    try
                    {
                        form.GetType().GetMethod("FindObjectsList_DoubleClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(form, new object[] { list, EventArgs.Empty });
                        Fact("failure", "");
                    }
                    catch (System.Reflection.TargetInvocationException e)
                    {
                        Fact("failure", e.InnerException.GetType().Name);
                    }
                    Application.DoEvents();
                    var browser = (Ralvatix.ObjectModel.Trees.Design.ProjectBrowserControl)ProjectWindow().Editor;
                    var selected = browser.GetSelectedObjects().OfType<Ralvatix.ObjectModel.Trees.ITaggedObjectTreeNode>().Select(node => node.StoredObject == pump ? "Pump" : ((Ralvatix.ObjectModel.Trees.ObjectTreeNode)node).Name);
                    Fact("selected", string.Join(",", selected));
                    form.Close();
                }
            });
        }

        /// <summary>Edit / Find objects, Tags ticked in its Type list and the name Sawtooth: the object Boiler's emulated tag is found, and a double-click on its row selects it in the project window.</summary>
        public string[] SelectFoundTag(string folder)
        {
            return RunInMainFrame(folder, file =>
            {
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                // The emulated tag's type goes into a library.
                Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Lib", ProjectItemType.Library));
                var item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
                Project.Instance.ProjectItems.Add(item);
                var boiler = Ralvatix.ObjectModel.TaggedObject.Create();
                Ralvatix.ObjectModel.ObjectModelBuilder.AddTaggedObject(item.GetTreeByTreeId(Ralvatix.ObjectModel.Trees.TaggedObjectPrimaryTree.TreeId).RootNode, "Boiler", boiler);
                Ralvatix.ObjectModel.Wizards.WizardBase.GetWizards(Ralvatix.ObjectModel.Wizards.NewTagDescriptorWizard.WizardCategory)
                    .OfType<Ralvatix.ObjectModel.Wizards.NewTagDescriptorWizard>().First(w => w.GetType().Name == "NewTagDescriptorSawtoothWizard").AddItem("Sawtooth", boiler);
                Project.Instance.Save();
                var tree = AllControls(ProjectWindow().Control).OfType<TreeView>().First();
                ModalDriver.PumpUntil(() => tree.Nodes.Count > 0);
                DoubleClickFirstFound(Project.Instance, types =>
                {
                    TreeNode tags = types.Nodes.Cast<TreeNode>().Single(node => node.Text == "Tags");
                    Fact("tags", string.Join(",", tags.Nodes.Cast<TreeNode>().Select(node => node.Text)));
                    // Ticking the group ticks its types.
                    return tags;
                }, "Sawtooth", () =>
                {
                    var browser = (Ralvatix.ObjectModel.Trees.Design.ProjectBrowserControl)ProjectWindow().Editor;
                    Fact("selected", string.Join(",", browser.GetSelectedObjects().OfType<Ralvatix.ObjectModel.TagManaging.TagDescriptor>().Select(tag => tag.Name)));
                });
            });
        }

        /// <summary>Edit / Find objects, Script ticked in its Type list and the name *: the script of the item's web service (or of a library tag type's handler) is found, and a double-click on its row opens its editor.</summary>
        public string[] OpenFoundScript(string folder, bool tagTypesHandler)
        {
            return RunInMainFrame(folder, file =>
            {
                if (!tagTypesHandler)
                    PlugIn("Ralvatix.ObjectModel.WebServices");
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                var item = LocalProjectItem.Create("Item1", tagTypesHandler ? ProjectItemType.Library : ProjectItemType.Normal);
                Project.Instance.ProjectItems.Add(item);
                object client;
                if (tagTypesHandler)
                {
                    var type = new Ralvatix.ObjectModel.TagManaging.TagDescriptorType();
                    item.GetTreeByTreeId(Ralvatix.ObjectModel.Trees.TagDescriptorTypeTree.TreeId).RootNode.Nodes.Add(new Ralvatix.ObjectModel.Trees.TagDescriptorTypeTreeNode("Pump", type));
                    var handler = new Ralvatix.ObjectModel.ScriptHandlers.TagScriptHandler("Handler");
                    type.TagScriptHandlers.Add(handler);
                    // What the handler's editor saves (the module class is internal).
                    handler.ScriptModule.GetType().GetProperty("UserCode").SetValue(handler.ScriptModule, "int x = 1;");
                    client = handler;
                }
                else
                {
                    // A web service of the item's Web Services node (039), as Create web service adds it.
                    var services = (Ralvatix.ObjectModel.WebServices.WebSvcManager)item.GetService(typeof(Ralvatix.ObjectModel.WebServicesInterfaces.IWebSvcManager));
                    var service = new Ralvatix.ObjectModel.WebServiceBase.Services.ServiceDescriptor(services, "Svc1");
                    services.ServicesCollection.Add(service);
                    service.ScriptModule.LocalCodeUser = "int y = 2;";
                    client = service;
                }
                Project.Instance.Save();
                OpenFirstFoundScript(Project.Instance, client);
                ModalDriver.Run(() => Shell.Instance.InvokeCommand(UICommandsRegistrator.FileCloseCommandId), ModalDriver.Answer(DialogResult.No));
            });
        }

        /// <summary>Edit / Find objects, Script ticked in its Type list and the name *: the object's script is found, and so are the reaction scripts of its scheme's
        /// group and of the rectangle in it; a double-click on the object script's row opens its editor.</summary>
        public string[] OpenFoundObjectScript(string folder)
        {
            return RunInMainFrame(folder, file =>
            {
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                var item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
                Project.Instance.ProjectItems.Add(item);
                var taggedObject = Ralvatix.ObjectModel.TaggedObject.Create();
                var node = Ralvatix.ObjectModel.ObjectModelBuilder.AddTaggedObject(item.GetTreeByTreeId(Ralvatix.ObjectModel.Trees.TaggedObjectPrimaryTree.TreeId).RootNode, "Tank", taggedObject);
                var script = new Ralvatix.ObjectModel.Wizards.NewScriptDescriptorWizard().AddItem("S1", taggedObject);
                ((Ralvatix.Tools.Scripting.BoundValueBasedScripting.BoundValueBasedScriptModule)((Ralvatix.ObjectModel.ScriptManaging.ScriptDescriptor)script).ScriptModule).UserCode = "x = 1;";
                var scheme = (Ralvatix.SCADA.Core.Mnemoschemes.MnemoSchemePresentation)Ralvatix.ObjectModel.Wizards.WizardBase.GetWizards(Ralvatix.ObjectModel.Wizards.NewPresentationWizard.WizardCategory)
                    .OfType<Ralvatix.ObjectModel.Wizards.NewPresentationWizard>().First(w => w.GetType().Name == "NewMnemoschemeWizard").AddItem("M1", taggedObject);
                var group = new Ralvatix.GraphicEngine.Group { Name = "G1" };
                scheme.Mnemoscheme.Items.Add(group);
                AddScriptedRectangle(group.Items, "R1", "int z = 3;");
                group.Reactions.Add(new Ralvatix.GraphicEngine.Algorithms.Reactions.Reaction { Name = "Open", Algorithm = new Ralvatix.GraphicEngine.Algorithms.AlgorithmUserScript { Expression = "int z = 4;" } });
                scheme.Save();
                Project.Instance.Save();
                OpenFirstFoundScript(node, script);
            });
        }

        /// <summary>Scheme M1 with a rectangle whose reaction Start has a script, the scheme not open: Find and double-click, a line typed in the reaction's editor,
        /// closed with Yes, Save all; the reaction's script in the project opened again.</summary>
        public string[] SaveFoundReactionScript(string folder)
        {
            return RunInMainFrame(folder, file =>
            {
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                var scheme = AddScheme("M1");
                var rectangle = AddScriptedRectangle(scheme.Mnemoscheme.Items, "R1", "int z = 3;");
                scheme.Save();
                Project.Instance.Save();
                OpenFirstFoundScript(Project.Instance, rectangle, editor =>
                {
                    AllControls(editor.Control).OfType<TabPage>().First().Controls[0].Text += " int w = 7;";
                    ModalDriver.Run(() => editor.Close(), ModalDriver.Answer(DialogResult.Yes));
                });
                Shell.Instance.InvokeCommand(UICommandsRegistrator.FileSaveAllCommandId);
            }, file =>
            {
                Project.Open(file);
                var node = (Ralvatix.ObjectModel.Trees.TaggedObjectHolderTreeNode)Project.Instance.ProjectItems.Cast<IProjectItem>().Single().GetTreeByTreeId(Ralvatix.ObjectModel.Trees.TaggedObjectPrimaryTree.TreeId).RootNode.Nodes["Obj1"];
                var rectangle = ((Ralvatix.SCADA.Core.Mnemoschemes.MnemoSchemePresentation)node.StoredObject.Presentations["M1"]).Mnemoscheme.Items[0];
                Fact("saved", ((Ralvatix.GraphicEngine.Primitives.Rectangle)rectangle).Reactions[0].Algorithm.Expression);
                Project.Instance.Dispose();
            });
        }

        /// <summary>A library's tag type with a Level alarm condition (its wizard gives it a script handler): Find and double-click, then its Verify with a compile error and the trouble's Fix.</summary>
        public string[] OpenFoundConditionScript(string folder)
        {
            return RunInMainFrame(folder, file =>
            {
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                var library = LocalProjectItem.Create("Lib", ProjectItemType.Library);
                Project.Instance.ProjectItems.Add(library);
                var type = new Ralvatix.ObjectModel.Trees.TagDescriptorTypeTreeNode("Analog", new Ralvatix.ObjectModel.TagManaging.TagDescriptorType());
                library.GetTreeByTreeId(Ralvatix.ObjectModel.Trees.TagDescriptorTypeTree.TreeId).RootNode.Nodes.Add(type);
                Ralvatix.ObjectModel.Wizards.WizardBase.GetWizards(Ralvatix.ObjectModel.ConditionManaging.NewAlarmConditionTypeWizard.WizardCategory)
                    .OfType<Ralvatix.ObjectModel.ConditionManaging.NewAlarmConditionTypeWizard>().First(w => w.GetType().Name == "NewLevelConditionTypeWizard").AddItem("Level", type.StoredObject);
                var handler = ((Ralvatix.ObjectModel.ConditionManaging.AttributeAlarmConditionType)type.StoredObject.AlarmConditionTypes["Level"]).ScriptHandlers[0];
                Project.Instance.Save();
                OpenFirstFoundScript(Project.Instance, handler);
                // The handler's code as its editor sets it (the module class is internal).
                handler.ScriptModule.GetType().GetProperty("UserCode").SetValue(handler.ScriptModule, "this is not C#");
                VerifyCompilingScripts(type);
                Ralvatix.Tools.VerificationServices.VerificationManager.Instance.TroubleGroups.Cast<Ralvatix.Tools.VerificationServices.TroubleGroup>()
                    .SelectMany(group => group.Troubles.Cast<Ralvatix.Tools.VerificationServices.Trouble>()).Single().Fix();
                var editor = Shell.Instance.GetWnd(handler);
                Fact("fixed", editor == null ? "none" : editor.Editor.GetType().Name + ":" + editor.IsOpen);
                if (editor != null)
                    editor.Close(true);
                Project.Instance.Save();
            });
        }

        /// <summary>Edit / Find objects on <paramref name="start"/>, Script ticked in its Type list and the name *; the first row double-clicked, and the editor of
        /// <paramref name="client"/> that it opened, closed by <paramref name="edit"/> when given.</summary>
        private void OpenFirstFoundScript(object start, object client, Action<Ralvatix.InterfaceProvider.Interfaces.IWnd> edit = null)
        {
            DoubleClickFirstFound(start, types => types.Nodes.Cast<TreeNode>().Single(node => node.Text == "Scripts").Nodes.Cast<TreeNode>().Single(node => node.Text == "Script"), "*", () =>
            {
                var editor = Shell.Instance.GetWnd(client);
                Fact("editor", editor == null ? "none" : editor.Editor.GetType().Name + ":" + editor.IsOpen);
                // The editor's section tabs, each with its text.
                var view = editor == null ? null : editor.Editor as Ralvatix.ObjectModel.Views.ScriptTextEditorViewBase;
                if (view != null && view.EditorControl != null)
                    Fact("tabs", string.Join(",", AllControls(view.EditorControl).OfType<TabPage>().Select(tab => tab.Text + (tab.Controls[0].Text.Length > 0 ? ":" + tab.Controls[0].Text : ""))));
                if (edit != null)
                    edit(editor);
                else if (editor != null)
                    editor.Close(true);
            });
        }

        /// <summary>Edit / Find objects on <paramref name="start"/>, the type node that <paramref name="tick"/> picks ticked in its Type list and <paramref name="name"/>
        /// typed: the rows found, then a double-click on the first; <paramref name="opened"/> looks at what it opened before the form closes.</summary>
        private void DoubleClickFirstFound(object start, Func<TreeView, TreeNode> tick, string name, Action opened)
        {
            using (var form = new Ralvatix.ObjectModel.Trees.Design.FindObjectsForm(null, null, true, new Ralvatix.ObjectModel.Trees.CommonFindHelper(start, null)))
            {
                form.Show();
                tick(ModalDriver.Field<TreeView>(ModalDriver.Field<Control>(ModalDriver.Field<Control>(form, "_findTypeCombo"), "typeTree"), "_treeView")).Checked = true;
                ModalDriver.Field<TextBox>(form, "_nameTextBox").Text = name;
                var list = ModalDriver.Field<ListView>(form, "_findObjectsList");
                // Nothing found shows a message box, which the driver closes.
                ModalDriver.Run(() => { ModalDriver.Field<Button>(form, "_findBtn").PerformClick(); ModalDriver.PumpUntil(() => list.Items.Count > 0); });
                Fact("found", string.Join(",", list.Items.Cast<ListViewItem>().Select(row => row.Text + ":" + row.SubItems[1].Text)));
                Fact("paths", string.Join(",", list.Items.Cast<ListViewItem>().Select(row => row.SubItems[2].Text)));
                list.Items[0].Selected = true;
                form.GetType().GetMethod("FindObjectsList_DoubleClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(form, new object[] { list, EventArgs.Empty });
                Application.DoEvents();
                opened();
                form.Close();
            }
        }

        public string[] OpenWindows(string folder)
        {
            return RunInMainFrame(folder, file =>
            {
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                var scheme = AddScheme("S1");
                scheme.Mnemoscheme.Items.Add(new Ralvatix.GraphicEngine.Primitives.Rectangle { Name = "R1" });
                scheme.Mnemoscheme.Items.Add(new Ralvatix.GraphicEngine.Primitives.Rectangle { Name = "R2" });
                scheme.Save();
                var manager = (Ralvatix.SCADA.Core.Macros.MacroManager)scheme.ProjectItem.GetService(typeof(Ralvatix.SCADA.Core.Macros.MacroManager));
                var macro = new Ralvatix.SCADA.Core.Macros.Macro("M1");
                manager.Macros.Add(macro);
                macro.ScriptModule.ArgumentEngine.Arguments.Add(new Ralvatix.Tools.Scripting.Arguments.Argument("Level", Ralvatix.Tools.AttributeValue.TypeCode.Single));
                Project.Instance.Save();
                // The image library browses the per-language folder of the global settings.
                string images = Path.Combine(HostConfiguration.Instance.GlobalSettingsPath, "ImageLibrary", HostConfiguration.Instance.Language, "Pumps");
                Directory.CreateDirectory(images);
                using (var bitmap = new Bitmap(4, 4))
                    bitmap.Save(Path.Combine(images, "pump.png"), System.Drawing.Imaging.ImageFormat.Png);

                Invoke(UICommandsRegistrator.ViewCreateMacroExplorerWindowCommandId);
                var macros = (TreeView)Field("MacroExplorerView", "m_macroExplorerControl");
                Fact("macros", string.Join(",", macros.Nodes.Cast<TreeNode>().SelectMany(item => item.Nodes.Cast<TreeNode>().Select(node => item.Text + "/" + node.Text))));

                Invoke(UICommandsRegistrator.ViewImageLibraryViewerCommandId);
                var viewer = (Control)Field("ImageLibraryView", "_control");
                Fact("images", string.Join(",", AllControls(viewer).OfType<ListView>().SelectMany(list => list.Items.Cast<ListViewItem>()).Select(item => item.Text)));

                // The scheme in its editor: the scheme tree lists its primitives, the selection window the selected one.
                var controller = Ralvatix.Tools.ViewControllers.ViewController.GetViewController(scheme);
                controller.DoVerb(controller.DefaultVerb);
                Invoke(UICommandsRegistrator.ViewShowMnemoschemeTreeViewCommandId);
                var tree = (Ralvatix.GraphicEngine.Design.PrimitivesTree)Field("MnemoschemeTreeView", "m_primitivesTree");
                // Its nodes are filled when expanded.
                tree.TreeView.Nodes[0].Expand();
                Fact("schemeTree", tree.TreeView.Nodes[0].Text + ":" + string.Join(",", tree.TreeView.Nodes[0].Nodes.Cast<TreeNode>().Select(node => node.Text)));
                var editor = (Ralvatix.SCADA.Core.Mnemoschemes.MnemoschemePresentationControl)Shell.Instance.GetWnd(scheme).Editor;
                var host = (Ralvatix.GraphicEngine.HostOnControlDesign)editor.Mnemoscheme.Host;
                host.Select(editor.Mnemoscheme.Items.Cast<Ralvatix.GraphicEngine.Primitive>().Single(p => p.Name == "R2"), Ralvatix.GraphicEngine.SelectModes.New);
                Invoke(UICommandsRegistrator.ViewShowMnemoschemeSelectedGraphicalElementsTreeViewCommandId);
                var selected = (Ralvatix.GraphicEngine.Design.PrimitivesTreeSelected)Field("MnemoschemeSelectedGraphicElementsView", "_primitivesTreeSelected");
                // The scheme and, under it, the selected primitive only.
                Fact("selected", string.Join(",", AllNodes(selected.TreeView.Nodes).Select(node => node.Text)));

                // The macro's script in its editor: the arguments window lists the macro's arguments.
                Invoke(UICommandsRegistrator.ViewCreateArgumentWindowCommandId);
                Ralvatix.Tools.ViewControllers.ViewController.GetViewController(macro).DoVerb(Ralvatix.SCADA.Core.ViewControllers.MacroViewController.EditVerbId);
                var grid = ModalDriver.Field<DataGridView>(ModalDriver.Field<Control>(Ralvatix.ObjectModel.Views.ArgumentsView.Instance, "m_argumentsControl"), "m_dataGridView");
                ModalDriver.PumpUntil(() => grid.RowCount > 0);
                Fact("arguments", string.Join(",", Enumerable.Range(0, grid.RowCount).Select(row => grid[1, row].Value)));
            });
        }
    }
}

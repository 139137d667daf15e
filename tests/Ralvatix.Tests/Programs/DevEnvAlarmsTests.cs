/*
 * Tests that drive the development environment's main frame inside a host domain: each test runs
 * on the UI thread, hands one DevEnvAlarmsRunner method to HostRunner.InDomain, and compares the
 * facts that method records, formatted by DevEnvTests.Describe for the listed keys, with a single
 * expected string. Each runner method opens a project file in the test's temporary folder through
 * RunInMainFrame, then works the tag dialogs, scheme editors, Debug Play and Stop, and Save all,
 * and records what it sees with Fact. SineTag also passes a second callback that reopens the saved
 * project. The test class owns the folder, creating it per instance and deleting it on Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ralvatix.GraphicEngine.Primitives.PrimitiveTable;
using Ralvatix.InterfaceProvider;
using Ralvatix.ObjectModel.AlarmService.GraphicalElement;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.SCADA.Devenv;
using Ralvatix.ObjectModel;
using Ralvatix.Tools.HostFramework;
using Xunit;

namespace Ralvatix.Tests.Programs
{
    /// <summary>Tag types, alarms and trends as the DevEnv's main frame makes and shows them.</summary>
    [Collection("Ralvatix.Tools.Host")]
    public class DevEnvAlarmsTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own GUID-named folder
        /// ("N" gives 32 hex digits and no hyphens), and project files from different tests never
        /// share a folder.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "devenvalarms-" + Guid.NewGuid().ToString("N"));

        public DevEnvAlarmsTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // The delete is recursive; if a file under the folder is still open, it throws and the
            // test fails here.
            Directory.Delete(folder, true);
        }

        [Fact]
        public void NewSimpleTagTypeInALibraryIsAddedAndOpensInItsEditor()
        {
            IDictionary<string, string> facts = null;
            // facts is assigned inside the delegate and read only after UiThread.Run returns;
            // Describe then writes each named key as key=value, in the order the keys are listed.
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvAlarmsRunner>(runner => runner.NewTagType(folder)));

            // The layout value holds the SplitContainer's Dock, its first panel's first control's
            // Dock and the splitter distance, so "Fill Fill 150" pins all three.
            Assert.Equal("types=Level editor=True layout=Fill Fill 150", DevEnvTests.Describe(facts, "types", "editor", "layout"));
        }

        [Fact]
        public void TagDialogsLibraryTabListsTheLibrarysTagTypes_OkAddsATagOfTheChosenType()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvAlarmsRunner>(runner => runner.TagFromLibraryType(folder)));

            // listed=1 means the library's type grid showed one row; Level:Level is the tag's
            // name, then the name of the node that owns its type.
            Assert.Equal("listed=1 tags=Level:Level", DevEnvTests.Describe(facts, "listed", "tags"));
        }

        [Fact]
        public void EventViewerOnASchemeListsTheProjectsEventsInPlay()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvAlarmsRunner>(runner => runner.EventViewerInPlay(folder)));

            // design is empty because no message cell has text before Play; play holds the
            // messages the viewer shows once the scheme runs.
            Assert.Equal("columns=6 design= play=Open project: P", DevEnvTests.Describe(facts, "columns", "design", "play"));
        }

        [Fact]
        public void RightClickOnATrendInTheSchemeEditorOffersEditPens_InPlayItsTimeAxisFollowsTheClock()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvAlarmsRunner>(runner => runner.TrendContextMenu(folder)));

            Assert.Equal("editPens=True pensEditor=1 axisMoves=True", DevEnvTests.Describe(facts, "editPens", "pensEditor", "axisMoves"));
        }

        // The sine and increment emulator tags had no wizard (and the sine no loader), and their runtime started on a
        // state the item never passes.
        [Fact]
        public void TagDialogOffersSineAndIncrement_ASineTagChangesInPlayAndIsReadBackAfterSaveAll()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvAlarmsRunner>(runner => runner.SineTag(folder)));

            // offered keeps the dialog's list order, so Sine must come before Increment; reopened
            // is the tag's name and type name after the project is read back from disk.
            Assert.Equal("offered=Sine+Increment tag=TagDescriptorSinus changes=True reopened=Sine:TagDescriptorSinus", DevEnvTests.Describe(facts, "offered", "tag", "changes", "reopened"));
        }

        [Fact]
        public void SaveAllLeavesTheUnchangedSharedSystemLibraryAsItIs()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvAlarmsRunner>(runner => runner.SaveWithSharedLibrary(folder)));

            // rewritten compares the library file's last-write time from before and after Save
            // all.
            Assert.Equal("library=System library41 rewritten=False", DevEnvTests.Describe(facts, "library", "rewritten"));
        }
    }

    public class DevEnvAlarmsRunner : DevEnvHostRunner
    {
        /// <summary>
        /// Pumps the message loop every 20 ms until done returns true or five seconds pass, with
        /// the deadline taken from UtcNow. A timeout does not throw, so each caller checks its
        /// condition again and records the result as a fact. If done is already true, nothing is
        /// pumped.
        /// </summary>
        private static void Pump(Func<bool> done)
        {
            for (DateTime end = DateTime.UtcNow.AddSeconds(5); !done() && DateTime.UtcNow < end; System.Threading.Thread.Sleep(20))
                System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>An Event viewer on a scheme open in its editor, Debug / Play: the editor's host runs the scheme, whose blink phases refresh the viewer with the event store's events.</summary>
        public string[] EventViewerInPlay(string folder)
        {
            return RunInMainFrame(folder, file =>
            {
                // The program name, then the project file: the application handles this as a
                // command line, so the main frame works on this project.
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                var scheme = AddScheme("S1");
                scheme.Mnemoscheme.Items.Add(new EventViewer());
                scheme.Save();
                Project.Instance.Save();
                var controller = Ralvatix.Tools.ViewControllers.ViewController.GetViewController(scheme);
                // The scheme's default verb opens it in its editor, which is what lets GetWnd find
                // the window on the next line.
                controller.DoVerb(controller.DefaultVerb);
                var viewer = ((Ralvatix.SCADA.Core.Mnemoschemes.MnemoschemePresentationControl)Shell.Instance.GetWnd(scheme).Editor).Mnemoscheme.Items.OfType<EventViewer>().Single();
                // The message column is found by its type, not by its position, so a change in
                // column order does not move the check.
                int message = Enumerable.Range(0, viewer.Columns.Count).First(i => viewer.Columns[i] is EventPrimitiveColumnMessage);
                // Empty message cells are dropped, so "" means no row carries a message yet.
                Func<string> rows = () => string.Join(",", viewer.Rows.Cast<TableRow>().Select(row => row.Cells[message].Text).Where(text => text != ""));
                Fact("columns", viewer.Columns.Count);
                Fact("design", rows());
                Shell.Instance.InvokeCommand(UICommandsRegistrator.DebugPlayCommandId);
                Pump(() => rows() != "");
                Fact("play", rows());
                // Play is stopped before saving, so the saved project is written in design mode.
                Shell.Instance.InvokeCommand(UICommandsRegistrator.DebugStopCommandId);
                Project.Instance.Save();
            });
        }

        /// <summary>A Trend on a scheme open in its editor, right-clicked: the window's context menu lists the trend's verbs; Edit pens opens the pens editor.</summary>
        public string[] TrendContextMenu(string folder)
        {
            return RunInMainFrame(folder, file =>
            {
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                var scheme = AddScheme("S1");
                // The trend spans 10..310 by 10..210, so the click point (100, 100) used below
                // falls inside it.
                scheme.Mnemoscheme.Items.Add(new Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.Trend { X = 10, Y = 10, Width = 300, Height = 200 });
                scheme.Save();
                Project.Instance.Save();
                var controller = Ralvatix.Tools.ViewControllers.ViewController.GetViewController(scheme);
                controller.DoVerb(controller.DefaultVerb);
                var window = Shell.Instance.GetWnd(scheme);
                var surface = ((Ralvatix.GraphicEngine.HostOnControl)((Ralvatix.SCADA.Core.Mnemoschemes.MnemoschemePresentationControl)window.Editor).Mnemoscheme.Host).Control;
                // The surface must be visible before PointToScreen and the mouse event, or the
                // position it gives is not the one the user would see.
                Pump(() => surface.Visible);
                // The right button released over the trend, in the scheme's drawing surface (the editor inside the window).
                var point = new System.Drawing.Point(100, 100);
                // The cursor is put on the same spot as the event's coordinates, so code reading
                // Cursor.Position agrees with the event arguments.
                System.Windows.Forms.Cursor.Position = surface.PointToScreen(point);
                // Calling the protected OnMouseUp by reflection makes the surface handle a
                // right-button release just as it would handle a real one.
                typeof(System.Windows.Forms.Control).GetMethod("OnMouseUp", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(surface, new object[] { new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Right, 1, point.X, point.Y, 0) });
                // The bar manager keeps its context menus in a private dictionary; every menu is
                // searched for an item whose text is "Edit pens".
                var menus = (System.Collections.IDictionary)ModalDriver.Field<object>(Shell.Instance.BarManager, "_contextMenus");
                var editPens = menus.Values.Cast<TD.SandBar.MenuBarItem>().SelectMany(menu => menu.Items.Cast<TD.SandBar.ToolbarItemBase>()).FirstOrDefault(item => item.Text == "Edit pens");
                Fact("editPens", editPens != null);
                // OnActivate is what a click on the menu item runs; the handler cancels the pens
                // editor form so the modal call returns.
                Fact("pensEditor", ModalDriver.Run(() => typeof(TD.SandBar.ToolbarItemBase).GetMethod("OnActivate", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(editPens, new object[] { EventArgs.Empty }),
                    ModalDriver.On("TrendPensEditorForm", form => form.DialogResult = System.Windows.Forms.DialogResult.Cancel)));
                // In Play the editor's host runs the scheme: the trend's time axis follows the clock.
                var trend = ((Ralvatix.SCADA.Core.Mnemoschemes.MnemoschemePresentationControl)window.Editor).Mnemoscheme.Items.OfType<Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.Trend>().Single();
                // The drawing time is taken before Play; axisMoves needs it to move on by more
                // than one second within Pump's five seconds.
                DateTime drawn = trend.DrawingTime;
                Shell.Instance.InvokeCommand(UICommandsRegistrator.DebugPlayCommandId);
                Pump(() => trend.DrawingTime > drawn.AddSeconds(1));
                Fact("axisMoves", trend.DrawingTime > drawn.AddSeconds(1));
                Shell.Instance.InvokeCommand(UICommandsRegistrator.DebugStopCommandId);
                Project.Instance.Save();
            });
        }

        /// <summary>An object's tag dialog (its tags list's create verb), New tab: Sine picked, Ok; Debug / Play, Stop, Save all, exit; the project opened again.</summary>
        public string[] SineTag(string folder)
        {
            // The ids are set in the first callback and read in the second, which works on the
            // project reopened from disk and must find the same item and object there.
            Guid itemId = Guid.Empty, nodeId = Guid.Empty;
            return RunInMainFrame(folder, file =>
            {
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                // The library the emulator's tag types go to (a blank project's system library).
                Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Lib", ProjectItemType.Library));
                var item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
                Project.Instance.ProjectItems.Add(item);
                var tank = (ITaggedObjectTreeNode)item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode.AddTaggedObject("Tank", TaggedObject.Create());
                itemId = item.Id;
                nodeId = ((ObjectTreeNode)tank).Id;
                // The helper opens the tag dialog modally; ModalDriver handles the
                // AddNewItemDialog when it shows and reaches its controls through their private
                // fields.
                ModalDriver.Run(() => AddNewTagDescriptorHelper.Create(tank), ModalDriver.On<AddNewItemDialog>(dialog =>
                {
                    var templates = ModalDriver.Field<System.Windows.Forms.ListView>(ModalDriver.Field<System.Windows.Forms.Control>(dialog, "m_newObjectControl"), "_smartSelectionListView").Items
                        .Cast<System.Windows.Forms.ListViewItem>().ToList();
                    // Only Sine and Increment are kept from the template list, so other templates
                    // do not change the fact.
                    Fact("offered", string.Join("+", templates.Select(entry => entry.Text).Where(text => text == "Sine" || text == "Increment")));
                    templates.First(entry => entry.Text == "Sine").Selected = true;
                    ModalDriver.Click(ModalDriver.Field<System.Windows.Forms.Button>(dialog, "m_OKButton"));
                }));
                // Single throws unless the dialog added exactly one tag.
                TagDescriptor tag = tank.StoredObject.TagDescriptors.Cast<TagDescriptor>().Single();
                Fact("tag", tag.GetType().Name);
                Shell.Instance.InvokeCommand(UICommandsRegistrator.DebugPlayCommandId);
                // The first value is read after Play has started, so the check counts only changes
                // made while the item runs.
                double first = tank.DataAccess.GetValue(tag.Name, "Value").AsDouble;
                Pump(() => tank.DataAccess.GetValue(tag.Name, "Value").AsDouble != first);
                Fact("changes", tank.DataAccess.GetValue(tag.Name, "Value").AsDouble != first);
                Shell.Instance.InvokeCommand(UICommandsRegistrator.DebugStopCommandId);
                // Save all writes the project before the frame closes, so the second callback has
                // something to read back.
                Shell.Instance.InvokeCommand(UICommandsRegistrator.FileSaveAllCommandId);
            }, file =>
            {
                Project.Open(file);
                // The object is looked up by the ids saved before, through the tree's NodeMap.
                var tank = (ITaggedObjectTreeNode)Project.Instance.ProjectItems[itemId].GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).NodeMap[nodeId];
                Fact("reopened", string.Join(",", tank.StoredObject.TagDescriptors.Cast<TagDescriptor>().Select(tag => tag.Name + ":" + tag.GetType().Name)));
                Project.Instance.Dispose();
            });
        }

        /// <summary>An object's tag dialog (its tags list's create verb), Library tab, the library's Tag types: the list shows the library's type; picked, Ok adds a tag of that type.</summary>
        public string[] TagFromLibraryType(string folder)
        {
            return RunInMainFrame(folder, file =>
            {
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                var library = LocalProjectItem.Create("Lib", ProjectItemType.Library);
                Project.Instance.ProjectItems.Add(library);
                var types = library.GetTreeByTreeId(TagDescriptorTypeTree.TreeId).RootNode;
                new NewSimpleTagDescriptorTypeWizard().Activate("Level", types);
                var item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
                Project.Instance.ProjectItems.Add(item);
                var tank = (ITaggedObjectTreeNode)item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode.AddTaggedObject("Tank", TaggedObject.Create());
                ModalDriver.Run(() => AddNewTagDescriptorHelper.Create(tank), ModalDriver.On<AddNewItemDialog>(dialog =>
                {
                    // Switches the dialog to its library tab before its browser is used.
                    ModalDriver.Field<System.Windows.Forms.TabControl>(dialog, "m_tabControl").SelectedTab = ModalDriver.Field<System.Windows.Forms.TabPage>(dialog, "m_libraryItemTabPage");
                    var browser = ModalDriver.Field<Ralvatix.ObjectModel.Trees.Design.ProjectBrowserControl>(ModalDriver.Field<object>(dialog, "m_newLibraryControl"), "m_librariesViewerControl");
                    // Lets the tab and browser finish their pending UI work before the node is
                    // selected and before the grid is read.
                    System.Windows.Forms.Application.DoEvents();
                    browser.SelectNode(types);
                    System.Windows.Forms.Application.DoEvents();
                    // The first DataGridView found inside the collection editor lists the selected
                    // library node's tag types.
                    var grid = AllControls(ModalDriver.Field<System.Windows.Forms.Control>(browser, "m_collectionEditor")).OfType<System.Windows.Forms.DataGridView>().First();
                    Fact("listed", grid.RowCount);
                    // With no rows there is nothing to click; OK is still pressed, and the tags
                    // fact then shows what the dialog adds without a choice.
                    if (grid.RowCount > 0)
                    {
                        // The user's click on the type's row.
                        var cell = grid.GetCellDisplayRectangle(grid.ColumnCount - 1, 0, false);
                        var click = new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, cell.X + 5, cell.Y + cell.Height / 2, 0);
                        // Down then up, by reflection, so the grid sees a whole left click on that
                        // row.
                        foreach (string handler in new[] { "OnMouseDown", "OnMouseUp" })
                            typeof(System.Windows.Forms.DataGridView).GetMethod(handler, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(grid, new object[] { click });
                    }
                    ModalDriver.Click(ModalDriver.Field<System.Windows.Forms.Button>(dialog, "m_OKButton"));
                }));
                // Each tag is written as its name, then the name of the node that owns its tag
                // type.
                Fact("tags", string.Join(",", tank.StoredObject.TagDescriptors.Cast<TagDescriptor>().Select(tag => tag.Name + ":" + ((ObjectTreeNode)tag.TagDescriptorType.Owner).Name)));
                Project.Instance.Save();
            });
        }

        /// <summary>Tag types / Create / New tag / Simple tag in a library: the wizard adds the type and opens its editor (its default verb).</summary>
        public string[] NewTagType(string folder)
        {
            return RunInMainFrame(folder, file =>
            {
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                var library = LocalProjectItem.Create("Lib", ProjectItemType.Library);
                Project.Instance.ProjectItems.Add(library);
                var root = library.GetTreeByTreeId(TagDescriptorTypeTree.TreeId).RootNode;
                // Activating the wizard both adds the type under root and opens the type's editor.
                new NewSimpleTagDescriptorTypeWizard().Activate("Level", root);
                Fact("types", string.Join(",", root.Nodes.Cast<ObjectTreeNode>().Select(node => node.Name)));
                // FirstOrDefault lets a missing type record editor=False instead of throwing.
                var type = root.Nodes.Cast<TagDescriptorTypeTreeNode>().Select(node => node.StoredObject).FirstOrDefault();
                Fact("editor", type != null && Shell.Instance.GetWnd(type) != null);
                // Its editor fills the window: the page selector on the left, the page beside it.
                var split = AllControls((System.Windows.Forms.Control)Shell.Instance.GetWnd(type).Editor).OfType<System.Windows.Forms.SplitContainer>().First();
                Fact("layout", split.Dock + " " + split.Panel1.Controls[0].Dock + " " + split.SplitterDistance);
                Project.Instance.Save();
            });
        }

        /// <summary>A project with the shared system library (as a blank project takes it), an item and an object added, Save all: as in the first commit only changed items are saved, so the library file is not written.</summary>
        public string[] SaveWithSharedLibrary(string folder)
        {
            return RunInMainFrame(folder, file =>
            {
                // The shared library goes into the global settings' SharedProjectItems folder,
                // copied from the folder next to the object-model assembly; File.Copy without
                // overwrite throws if the file is already there.
                string shared = Path.Combine(HostConfiguration.Instance.GlobalSettingsPath, "SharedProjectItems");
                Directory.CreateDirectory(shared);
                string library = Path.Combine(shared, "System library41.kritem");
                File.Copy(Path.Combine(Path.GetDirectoryName(typeof(Project).Assembly.Location), "SharedProjectItems", "System library41.kritem"), library);
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                // As the blank project's wizard adds it.
                Project.Instance.ProjectItems.Add("%SharedProjectItems%System library41.kritem");
                // An item with an object: the project and the item change, the library does not.
                var normal = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
                Project.Instance.ProjectItems.Add(normal);
                normal.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode.AddTaggedObject("Tank", TaggedObject.Create());
                // Single checks that the project holds exactly one library item and records its
                // name.
                Fact("library", Project.Instance.ProjectItems.Single(item => item.ProjectItemType == ProjectItemType.Library).Name);
                DateTime written = File.GetLastWriteTimeUtc(library);
                // The wait of just over a second means a rewrite during Save all gets a different
                // timestamp even where the file system keeps write times with coarse resolution.
                System.Threading.Thread.Sleep(1100);
                Shell.Instance.InvokeCommand(UICommandsRegistrator.FileSaveAllCommandId);
                Fact("rewritten", File.GetLastWriteTimeUtc(library) != written);
            });
        }
    }
}

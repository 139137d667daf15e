/*
 * Checks the Library tab of the add dialogs for objects, scripts and tag types inside the
 * development environment's main frame. The runner builds a library holding one object, one script
 * type and one tag type, then opens the matching add dialog for each kind through its helper. The
 * shared FromLibrary helper switches the dialog to the Library tab, selects the library folder,
 * counts the listed items, clicks the first row and presses Ok. Each count, and whether a new item
 * now refers to its library source, is recorded as a fact and compared in one string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ralvatix.InterfaceProvider;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.ScriptManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.SCADA.Devenv;
using Ralvatix.Tools.HostFramework;
using Xunit;

namespace Ralvatix.Tests.Programs
{
    /// <summary>The add dialogs' Library tab as the DevEnv's main frame shows it: a library's items listed, Ok makes an item from the chosen one.</summary>
    [Collection("Ralvatix.Tools.Host")]
    public class DevEnvLibraryDialogsTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets a uniquely named temp folder; the constructor creates it and
        /// Dispose removes it with its contents.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "devenvlibdialogs-" + Guid.NewGuid().ToString("N"));

        public DevEnvLibraryDialogsTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ObjectScriptAndTagTypeDialogsLibraryTabListTheLibrarysItems_OkMakesOneFromTheChosen()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvLibraryDialogsRunner>(runner => runner.FromLibrary(folder)));

            // Each kind expects exactly one listed library item and a made item that points back
            // to its library source.
            Assert.Equal("objects=1 objectMade=True scripts=1 scriptMade=True types=1 typeMade=True",
                DevEnvTests.Describe(facts, "objects", "objectMade", "scripts", "scriptMade", "types", "typeMade"));
        }
    }

    public class DevEnvLibraryDialogsRunner : DevEnvHostRunner
    {
        /// <summary>A library with an object, a script type and a tag type; each add dialog's Library tab, the library's folder: the list's count, the first row clicked, Ok.</summary>
        public string[] FromLibrary(string folder)
        {
            return RunInMainFrame(folder, file =>
            {
                // The project opens from the file before any item is added to it.
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                var library = LocalProjectItem.Create("Lib", ProjectItemType.Library);
                Project.Instance.ProjectItems.Add(library);
                // Pump goes into the library's object tree, Calc into its script-type tree through
                // the script-type wizard, and Level into its tag-type tree through the simple
                // tag-type wizard. Each tree's root is kept as the folder the matching dialog is
                // pointed at later.
                var parts = library.GetTreeByTreeId(TaggedObjectLibraryTree.TreeId).RootNode;
                parts.AddTaggedObject("Pump", TaggedObject.Create());
                var scripts = library.GetTreeByTreeId(ScriptDescriptorTypeTree.TreeId).RootNode;
                new NewScriptDescriptorTypeWizard().Activate("Calc", scripts);
                // The cast keeps the tag-type root typed, because the tag-type helper takes it and
                // typeMade counts its children.
                var types = (TagDescriptorTypeTreeNode)library.GetTreeByTreeId(TagDescriptorTypeTree.TreeId).RootNode;
                new NewSimpleTagDescriptorTypeWizard().Activate("Level", types);
                var item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
                Project.Instance.ProjectItems.Add(item);
                var root = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;
                // Tank is the object that receives the script made from the library.
                var tank = (ITaggedObjectTreeNode)root.AddTaggedObject("Tank", TaggedObject.Create());

                // The object dialog opens for the item's root and browses the library's object
                // tree. A made object shows up as a root node whose object carries a library part
                // locator.
                Fact("objects", FromLibrary(() => AddNewTaggedObjectHelper.Create(root), parts));
                Fact("objectMade", root.Nodes.Cast<ObjectTreeNode>().Any(node => ((TaggedObject)((ITaggedObjectTreeNode)node).StoredObject).LibraryPartLocator != null));
                // The script dialog opens for Tank's stored object; a script made from the library
                // carries a script type locator.
                Fact("scripts", FromLibrary(() => AddNewScriptDescriptorHelper.Create(tank.StoredObject), scripts));
                Fact("scriptMade", tank.StoredObject.ScriptDescriptors.Cast<ScriptDescriptor>().Any(script => script.ScriptDescriptorTypeLocator != null));
                // The new script opens in its editor: closed before the save.
                foreach (ScriptDescriptor script in tank.StoredObject.ScriptDescriptors)
                    Shell.Instance.GetWnd(script)?.Close();
                // The tag-type dialog adds to the same root that already holds Level, so a
                // successful Ok leaves two child nodes there.
                Fact("types", FromLibrary(() => AddNewTagDescriptorTypeHelper.Create(types), types));
                Fact("typeMade", types.Nodes.Count == 2);
                // The tag types open in their editors: closed before the save.
                foreach (TagDescriptorTypeTreeNode type in types.Nodes)
                    Shell.Instance.GetWnd(type.StoredObject)?.Close();
                Shell.Instance.InvokeCommand(UICommandsRegistrator.FileSaveAllCommandId);
                // Item1 stays dirty after the save (left for its owner): the exit's save question is answered No.
                var answer = ModalDriver.Answer(System.Windows.Forms.DialogResult.No);
                // Every 150 ms the timer looks for the question, and it keeps doing so after this
                // delegate returns. It stops at the first form Find reports, so No is given only
                // once.
                var timer = new System.Windows.Forms.Timer { Interval = 150 };
                timer.Tick += delegate { var form = answer.Find(); if (form != null) { timer.Stop(); answer.Act(form); } };
                timer.Start();
            });
        }

        /// <summary>
        /// Returns the number of rows in the Library tab's grid: 0 when no grid is found, and −1 if
        /// the dialog's handler never ran.
        /// </summary>
        private static int FromLibrary(Action show, ObjectTreeNode folder)
        {
            int listed = -1;
            ModalDriver.Run(show, ModalDriver.On<AddNewItemDialog>(dialog =>
            {
                // The dialog's private fields, reached by name, select the Library tab page and
                // reach the project browser inside the library control.
                ModalDriver.Field<System.Windows.Forms.TabControl>(dialog, "m_tabControl").SelectedTab = ModalDriver.Field<System.Windows.Forms.TabPage>(dialog, "m_libraryItemTabPage");
                var browser = ModalDriver.Field<Ralvatix.ObjectModel.Trees.Design.ProjectBrowserControl>(ModalDriver.Field<object>(dialog, "m_newLibraryControl"), "m_librariesViewerControl");
                // Events are processed after the tab switch and again after the node selection, so
                // the browser and its collection grid catch up before they are read.
                System.Windows.Forms.Application.DoEvents();
                // The user's click on the folder in the tree.
                browser.TreeBuilder.SelectNode(folder);
                System.Windows.Forms.Application.DoEvents();
                // With FirstOrDefault, a collection editor without a grid counts as nothing
                // listed.
                var grid = AllControls(ModalDriver.Field<System.Windows.Forms.Control>(browser, "m_collectionEditor")).OfType<System.Windows.Forms.DataGridView>().FirstOrDefault();
                listed = grid == null ? 0 : grid.RowCount;
                if (listed > 0)
                {
                    // The user's click on the first row.
                    var cell = grid.GetCellDisplayRectangle(grid.ColumnCount - 1, 0, false);
                    var click = new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, cell.X + 5, cell.Y + cell.Height / 2, 0);
                    // The grid's non-public mouse handlers are invoked by reflection, down then
                    // up, so the grid receives the pair as one click on that row.
                    foreach (string handler in new[] { "OnMouseDown", "OnMouseUp" })
                        typeof(System.Windows.Forms.DataGridView).GetMethod(handler, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(grid, new object[] { click });
                }
                // With nothing listed Ok stays disabled: Cancel.
                ModalDriver.Click(ModalDriver.Field<System.Windows.Forms.Button>(dialog, listed > 0 ? "m_OKButton" : "m_cancelButton"));
            }));
            return listed;
        }
    }
}

/*
 * Drives the aggregate table's AddTagsDialog in DevEnv's main frame; the dialog is created through
 * reflection from its full type name. Both tests go through the private PickObjectInTree. It opens
 * a project, adds scheme S1, gives Obj1 a tag T whose type Analog lives in a library item and has
 * a Single attribute Value, and shows the dialog with S1 as its Context. It then opens the object
 * chooser through the toolbar handler, picks Obj1, presses Ok, hands the dialog back to a
 * test-specific callback and cancels the dialog. One callback records the tabs with their row
 * texts; the other ticks cells, presses the check buttons and records whether Ok is enabled after
 * each step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.SCADA.Devenv;
using Xunit;

namespace Ralvatix.Tests.Programs
{
    /// <summary>The aggregate table's Add tags dialog (023) as its column editor opens it in DevEnv's main frame.</summary>
    [Collection("Ralvatix.Tools.Host")]
    public class DevEnvAddTagsTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives a folder name without hyphens, unique to this test instance;
        /// Dispose deletes it recursively.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "devenvaddtags-" + Guid.NewGuid().ToString("N"));

        public DevEnvAddTagsTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// The object picked in the chooser's tree, Ok pressed, gives the object's tab with its tags (the chooser's
        /// picks are read after it closed, when under Mono its tree has no window and its SelectedNode reads null).
        /// </summary>
        [Fact]
        public void ObjectPickedInTheTreeIsAddedWithItsTags()
        {
            IDictionary<string, string> facts = null;
            // The facts are assigned inside the UI-thread action and read only after UiThread.Run
            // returns.
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvAddTagsRunner>(runner => runner.PickObjectInTree(folder)));

            // Ok is enabled in the chooser once Obj1 is selected, and the dialog then shows one
            // tab, Obj1, whose single row reads T.
            Assert.Equal("okEnabled=True tabs=Obj1:T", DevEnvTests.Describe(facts, "okEnabled", "tabs"));
        }

        /// <summary>An attribute ticked first, then the object's tag, enables Ok; Uncheck all disables it, Check all
        /// enables it again.</summary>
        [Fact]
        public void TagTickedAfterAnAttributeEnablesOk()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvAddTagsRunner>(runner => runner.TickAttributeThenTag(folder)));

            // Ok stays disabled with only an attribute ticked, becomes enabled once the tag is
            // ticked, goes off after Uncheck all and on again after Check all.
            Assert.Equal("afterAttribute=False afterTag=True afterUncheckAll=False afterCheckAll=True",
                DevEnvTests.Describe(facts, "afterAttribute", "afterTag", "afterUncheckAll", "afterCheckAll"));
        }
    }

    public class DevEnvAddTagsRunner : DevEnvHostRunner
    {
        public string[] PickObjectInTree(string folder)
        {
            return PickObjectInTree(folder, form =>
            {
                // Each tab gives its text, a colon, and then, for every row of every grid on the
                // tab, the first non-empty string cell, joined with "+"; tabs are separated by
                // commas, e.g. "Obj1:T".
                Fact("tabs", string.Join(",", ModalDriver.Field<TabControl>(form, "m_tabControl").TabPages.Cast<TabPage>()
                    .Select(page => page.Text + ":" + string.Join("+", AllControls(page).OfType<DataGridView>().SelectMany(grid => grid.Rows.Cast<DataGridViewRow>())
                        .Select(row => row.Cells.Cast<DataGridViewCell>().Select(cell => cell.Value as string).FirstOrDefault(text => !string.IsNullOrEmpty(text)))))));
            });
        }

        public string[] TickAttributeThenTag(string folder)
        {
            return PickObjectInTree(folder, form =>
            {
                // Sets the row-0 cell of the grid's first checkbox column to true.
                Action<DataGridView> tick = grid => grid.Rows[0].Cells[grid.Columns.OfType<DataGridViewCheckBoxColumn>().First().Index].Value = true;
                var ok = ModalDriver.Field<Button>(form, "m_OKButton");
                // The attribute grid is ticked before the tag in the first tab's only grid, so the
                // first reading shows Ok's state with the attribute alone.
                tick(ModalDriver.Field<DataGridView>(form, "m_attributesGrid"));
                Fact("afterAttribute", ok.Enabled);
                tick(AllControls(ModalDriver.Field<TabControl>(form, "m_tabControl").TabPages[0]).OfType<DataGridView>().Single());
                Fact("afterTag", ok.Enabled);
                // Invokes the dialog's non-public OnListCommandsToolBar directly, passing the
                // named button as the clicked item.
                Action<string> command = button => form.GetType().GetMethod("OnListCommandsToolBar", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(form, new object[] { null, new ToolStripItemClickedEventArgs(ModalDriver.Field<ToolStripButton>(form, button)) });
                command("m_uncheckAllButton");
                Fact("afterUncheckAll", ok.Enabled);
                command("m_checkAllButton");
                Fact("afterCheckAll", ok.Enabled);
            });
        }

        private string[] PickObjectInTree(string folder, Action<Form> onPicked)
        {
            return RunInMainFrame(folder, file =>
            {
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                var scheme = AddScheme("S1");
                IProjectItem item = Project.Instance.ProjectItems.Cast<IProjectItem>().Single(i => i.Name == "Item1");
                // Obj1 is looked up by name in Item1's tagged object tree after AddScheme, and its
                // stored object is taken as the TaggedObject that will own T.
                var owner = (TaggedObject)((ITreeNode)item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode.Nodes["Obj1"]).StoredObject;
                // The library item Lib holds the tag type Analog with the attribute Value of type
                // Single; T on Obj1 is made from that type.
                var library = LocalProjectItem.Create("Lib", ProjectItemType.Library);
                Project.Instance.ProjectItems.Add(library);
                var typeNode = new TagDescriptorTypeTreeNode("Analog", new TagDescriptorType());
                library.GetTreeByTreeId(TagDescriptorTypeTree.TreeId).RootNode.Nodes.Add(typeNode);
                typeNode.StoredObject.AttributeDescriptors.Add(new Ralvatix.ObjectModel.AttributeManaging.AttributeDescriptor("Value", Ralvatix.Tools.AttributeValue.TypeCode.Single));
                owner.TagDescriptors.Add(new TagDescriptor("T", typeNode.StoredObject));
                // Passing true makes GetType throw if the type is missing, and CreateInstance with
                // true also accepts a non-public constructor.
                Type dialogType = typeof(Ralvatix.ObjectModel.DataSources.AggregateType).Assembly.GetType("Ralvatix.ObjectModel.DataSources.Design.AddTagsDialog", true);
                using (var dialog = (Form)Activator.CreateInstance(dialogType, true))
                {
                    // Context is set to S1 before the dialog is shown.
                    dialogType.GetProperty("Context").SetValue(dialog, scheme);
                    // The handlers are matched in order: the dialog first, then the chooser, then
                    // the dialog again once it is back on top.
                    ModalDriver.Run(() => dialog.ShowDialog(),
                        // Its toolbar's "Select objects" button opens the chooser (Mono's PerformClick raises no ItemClicked: the toolbar's handler is called).
                        ModalDriver.On(dialogType.Name, form => form.BeginInvoke(new Action(() => dialogType.GetMethod("OnListCommandsToolBar", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                            .Invoke(form, new object[] { null, new ToolStripItemClickedEventArgs(ModalDriver.Field<ToolStripButton>(form, "m_selectObjBtn")) })))),
                        ModalDriver.On<PeekProjectElementForm>(form =>
                        {
                            var browser = ModalDriver.Field<ProjectBrowserControl>(form, "m_projectViewerControl");
                            TreeView tree = AllControls(browser).OfType<TreeView>().Single();
                            tree.ExpandAll();
                            tree.Focus();
                            tree.SelectedNode = AllNodes(tree.Nodes).First(node => node.Text == "Obj1");
                            var ok = ModalDriver.Field<Button>(form, "m_OKButton");
                            // Ok's state is recorded while the chooser is still open, right after
                            // Obj1 has been selected and before the click.
                            Fact("okEnabled", ok.Enabled);
                            // A click on Ok takes the focus from the tree first.
                            ok.Focus();
                            ok.PerformClick();
                        }),
                        ModalDriver.OnTop(dialogType.Name, form =>
                        {
                            onPicked(form);
                            // Setting DialogResult on a modal form closes it, which ends
                            // ShowDialog and so ModalDriver.Run.
                            form.DialogResult = DialogResult.Cancel;
                        }));
                }
                // The project is saved only after the dialog has closed.
                Project.Instance.Save();
            });
        }
    }
}

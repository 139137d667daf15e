using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.Tests.Programs;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.ViewControllers.Trees;
using Xunit;

namespace Ralvatix.Tests.Tools
{
    // The project explorer's tree (058 TreeBuilderBase, as 019's ProjectTreeBuilder fills it from the
    // project): a model object is found and selected in the tree, copied through the clipboard and pasted into a
    // folder.
    [Collection("Ralvatix.Tools.Host")]
    public class ProjectTreeTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "tree-" + Guid.NewGuid().ToString("N"));

        public ProjectTreeTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ObjectIsSelectedCopiedAndPastedIntoAFolder()
        {
            IDictionary<string, string> facts = HostRunner.InDomain<ProjectTreeRunner>(runner => runner.Run(folder, "Tree"));

            Assert.Equal("True", facts["init"]);
            Assert.Equal("True", facts["selected"]);
            Assert.Equal("Pump1", facts["selectedNode"]);
            Assert.Equal("Pump1", facts["pasted"]);
        }

        // Pasted onto its own parent, the item's name is taken, so CustomActionBase.DoAction asks for a new
        // one in CollisionNamesDialog: its row shows the name and a proposed one, and the name typed there names the copy.
        [Fact]
        public void PasteOntoItsOwnParentTakesTheNameTypedInTheCollisionDialog()
        {
            IDictionary<string, string> facts = HostRunner.InDomain<ProjectTreeRunner>(runner => runner.Run(folder, "PasteOnOwnParent"));

            Assert.Equal("Pump1 | Pump2", facts["row"]);
            Assert.Equal("Pump1Copy", facts["result"]);
            Assert.Equal("Pump1,Pump1Copy", facts["pasted"]);
        }

        // A copy made in an object's Views list (019 CollectionEditorControl.CopyItems, with the focus there) after a paste
        // in the tree: the tree's next paste inserts the item now on the clipboard, not the one it pasted before.
        [Fact]
        public void PasteAfterACopyInTheListInsertsTheNewItem()
        {
            IDictionary<string, string> facts = HostRunner.InDomain<ProjectTreeRunner>(runner => runner.Run(folder, "PasteAfterCopyInList"));

            Assert.Equal("Pump1/Valve1", facts["pasted"]);
        }
    }

    public class ProjectTreeRunner : HostRunner
    {
        private class EditorUndo : IUndoPolicyProvider
        {
            public UndoPolicy UndoPolicy { get; } = new UndoPolicyNormal(Guid.NewGuid());
        }

        public string[] Run(string folder, string scenario)
        {
            Fact("init", StartHost(folder, "ProjectTree", "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel"));
            UndoPolicy.Provider = new EditorUndo();
            return RunScenario(folder, scenario);
        }

        private static ObjectTreeNode CreateRoot(string file)
        {
            Project.Create(file);
            LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            return item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;
        }

        /// <summary>Runs the act on the project explorer's tree, loaded from the project in a shown form.</summary>
        private static void InTree(Action<TreeView, ProjectTreeBuilder> act)
        {
            UiThread.Run(delegate
            {
                using (var form = new Form())
                {
                    var tree = new TreeView { Dock = DockStyle.Fill };
                    form.Controls.Add(tree);
                    form.Show();
                    using (var builder = new ProjectTreeBuilder(tree, TreeBuilderBase.TreeBuilderMode.All))
                    {
                        builder.LoadProject();
                        act(tree, builder);
                        builder.UnLoadProject();
                    }
                }
            });
        }

        private void Tree(string file)
        {
            ObjectTreeNode root = CreateRoot(file);
            ObjectTreeNode area = root.AddFolderToObjectTreeNode("Area");
            ObjectTreeNode pump = root.AddTaggedObject("Pump1", TaggedObject.Create());

            InTree((tree, builder) =>
            {
                Fact("selected", builder.SelectNode(pump));
                Fact("selectedNode", tree.SelectedNode == null ? "" : tree.SelectedNode.Text);
                builder.CopyItems();
                builder.SelectNode(area);
                builder.PasteItems();
                Fact("pasted", string.Join(",", area.Nodes.Cast<ObjectTreeNode>().Select(node => node.Name)));
            });
        }

        private void PasteOnOwnParent(string file)
        {
            ObjectTreeNode root = CreateRoot(file);
            ObjectTreeNode pump = root.AddTaggedObject("Pump1", TaggedObject.Create());

            InTree((tree, builder) =>
            {
                builder.SelectNode(pump);
                builder.CopyItems();
                builder.SelectNode(root);
                ModalDriver.Run(builder.PasteItems, ModalDriver.On<CollisionNamesDialog>(dialog =>
                {
                    var grid = ModalDriver.Field<DataGridView>(dialog, "m_dataGridView");
                    Fact("row", string.Join(", ", grid.Rows.Cast<DataGridViewRow>().Select(row => row.Cells[0].Value + " | " + row.Cells[1].Value)));
                    // The user types a name of his own into the New name cell and confirms it.
                    grid.CurrentCell = grid[1, 0];
                    grid.BeginEdit(true);
                    grid.EditingControl.Text = "Pump1Copy";
                    grid.NotifyCurrentCellDirty(true);
                    grid.EndEdit();
                    dialog.FormClosed += delegate { Fact("result", string.Join(",", dialog.QueryResult().Values)); };
                    ModalDriver.Click(ModalDriver.Field<Button>(dialog, "m_OKButton"));
                }));
                Fact("pasted", string.Join(",", root.Nodes.Cast<ObjectTreeNode>().Select(node => node.Name)));
            });
        }

        private void PasteAfterCopyInList(string file)
        {
            ObjectTreeNode root = CreateRoot(file);
            ObjectTreeNode first = root.AddFolderToObjectTreeNode("First");
            ObjectTreeNode second = root.AddFolderToObjectTreeNode("Second");
            ObjectTreeNode pump = root.AddTaggedObject("Pump1", TaggedObject.Create());
            ObjectTreeNode valve = root.AddTaggedObject("Valve1", TaggedObject.Create());

            InTree((tree, builder) =>
            {
                builder.SelectNode(pump);
                builder.CopyItems();
                builder.SelectNode(first);
                builder.PasteItems();
                // The user goes to the list beside the tree, copies there and comes back to the tree.
                var list = new ListView();
                tree.Parent.Controls.Add(list);
                list.Focus();
                Clipboard.SetDataObject(ClipboardBoundObjectFactory.Pack(new ClipboardBoundObjectCollection { valve }));
                tree.Focus();
                builder.SelectNode(second);
                builder.PasteItems();
                Fact("pasted", string.Join(",", first.Nodes.Cast<ObjectTreeNode>().Select(node => node.Name)) + "/"
                    + string.Join(",", second.Nodes.Cast<ObjectTreeNode>().Select(node => node.Name)));
            });
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.ViewControllers.Trees;
using Xunit;

namespace Ralvatix.Tests.Tools
{
    // Job 22: the project explorer's tree (058 TreeBuilderBase, as 019's ProjectTreeBuilder fills it from the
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
            IDictionary<string, string> facts = HostRunner.InDomain<ProjectTreeRunner>(runner => runner.Run(folder));

            Assert.Equal("True", facts["init"]);
            Assert.Equal("True", facts["selected"]);
            Assert.Equal("Pump1", facts["selectedNode"]);
            Assert.Equal("Pump1", facts["pasted"]);
        }
    }

    public class ProjectTreeRunner : HostRunner
    {
        private class EditorUndo : IUndoPolicyProvider
        {
            public UndoPolicy UndoPolicy { get; } = new UndoPolicyNormal(Guid.NewGuid());
        }

        public string[] Run(string folder)
        {
            Fact("init", StartHost(folder, "ProjectTree", "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel"));
            UndoPolicy.Provider = new EditorUndo();
            return RunScenario(folder, "Tree");
        }

        private void Tree(string file)
        {
            Project.Create(file);
            LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            ObjectTreeNode root = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;
            ObjectTreeNode area = root.AddFolderToObjectTreeNode("Area");
            ObjectTreeNode pump = root.AddTaggedObject("Pump1", TaggedObject.Create());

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
                        Fact("selected", builder.SelectNode(pump));
                        Fact("selectedNode", tree.SelectedNode == null ? "" : tree.SelectedNode.Text);
                        builder.CopyItems();
                        builder.SelectNode(area);
                        builder.PasteItems();
                        Fact("pasted", string.Join(",", area.Nodes.Cast<ObjectTreeNode>().Select(node => node.Name)));
                        builder.UnLoadProject();
                    }
                }
            });
        }
    }
}

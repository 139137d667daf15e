/*
 * Expands two nested branches of a filled TreeView and saves that state under a string key. The
 * tree is then cleared, refilled with the same texts and another branch expanded. Update under the
 * same key must bring back the saved branches and collapse the one expanded after the save.
 */
using System.Windows.Forms;
using Ralvatix.Tools.UIBlocks;
using Xunit;

namespace Ralvatix.Tests.Tools
{
    // Tree state: a tree's expanded branches saved under a key come back after the tree was refilled
    // and opened otherwise (as 006's tag browser and 014's binder editor keep theirs).
    public class TreeViewStateTests
    {
        [Fact]
        public void ExpandedBranchesSavedUnderAKeyAreRestored()
        {
            UiThread.Run(delegate
            {
                using (var form = new Form())
                {
                    var tree = new TreeView { Dock = DockStyle.Fill };
                    form.Controls.Add(tree);
                    form.Show();
                    Fill(tree);
                    tree.Nodes[0].Expand();
                    tree.Nodes[0].Nodes[0].Expand();
                    TreeViewState.GetState("TreeViewStateTests").Save(tree);

                    tree.Nodes.Clear();
                    Fill(tree);
                    // Expanded only after the save; Update is expected to collapse it.
                    tree.Nodes[1].Expand();
                    TreeViewState.GetState("TreeViewStateTests").Update(tree);

                    Assert.True(tree.Nodes[0].IsExpanded);
                    Assert.True(tree.Nodes[0].Nodes[0].IsExpanded);
                    Assert.False(tree.Nodes[0].Nodes[1].IsExpanded);
                    Assert.False(tree.Nodes[1].IsExpanded);
                }
            });
        }

        /// <summary>
        /// Nodes[0] is Plant with Pumps and Valves as Nodes[0].Nodes[0] and [1]; Nodes[1] is
        /// Alarms; each branch gets one child.
        /// </summary>
        private static void Fill(TreeView tree)
        {
            TreeNode plant = tree.Nodes.Add("Plant");
            plant.Nodes.Add("Pumps").Nodes.Add("P1");
            plant.Nodes.Add("Valves").Nodes.Add("V1");
            tree.Nodes.Add("Alarms").Nodes.Add("Active");
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tests.Programs;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.ViewControllers;
using Xunit;

namespace Ralvatix.Tests.OPCDAConnector
{
    /// <summary>
    /// 007's tag picker in the connector's "Add tags" dialog, picked with the mouse as a user does: mouse messages
    /// sent to Mono's list view (its item control), on the DA stand-in (stubs/OPCServer).
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class OPCDATagPickerTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "opcdapick-" + Guid.NewGuid().ToString("N"));

        public OPCDATagPickerTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ClickOnTheCheckImageAndDoubleClickPickItems_TheLicenceQuestionCountsThePickedOnly()
        {
            IDictionary<string, string> facts = null;
            OPCDAClient.OPCDAClientTests.WithServer(items => facts = HostRunner.InDomain<OPCDATagPickerRunner>(runner => runner.Run(folder)));

            Assert.Equal("0/1/2", facts["before"] + "/" + facts["afterClick"] + "/" + facts["afterDoubleClick"]);
            Assert.Contains("; 2 requested.", facts["question"]);
        }
    }

    public class OPCDATagPickerRunner : HostRunner
    {
        public string[] Run(string folder)
        {
            // The registration allows no tag, so OK asks the licence question with the count requested.
            StartHost(folder, "OPCDAPick", "Name=Plant,OPCDA.Client=1,Tags.Count=0", false, "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel",
                "Ralvatix.ObjectModel.AlarmService", "Ralvatix.ObjectModel.OPCDAConnector");
            HostConfiguration.Instance.IsUIEnabled = true;
            return RunScenario(folder, "Pick");
        }

        /// <summary>A left button click (or, with <paramref name="twice"/>, a double click) at (x, y) of Mono's list view item area.</summary>
        private static void Click(ListView list, int x, int y, bool twice)
        {
            var items = (Control)typeof(ListView).GetField("item_control", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(list);
            // The pointer stands where the click is, as for a user's click: the picker's Click handler hit-tests the mouse position.
            var pointer = Cursor.Position;
            Cursor.Position = items.PointToScreen(new System.Drawing.Point(x, y));
            // WM_LBUTTONDOWN, WM_LBUTTONUP, then WM_LBUTTONDBLCLK, WM_LBUTTONUP for the second press of a double click.
            foreach (int message in twice ? new[] { 0x201, 0x202, 0x203, 0x202 } : new[] { 0x201, 0x202 })
            {
                Message m = Message.Create(items.Handle, message, (IntPtr)(message == 0x202 ? 0 : 1), (IntPtr)((y << 16) | x));
                items.WindowTarget.OnMessage(ref m);
            }
            Cursor.Position = pointer;
        }

        // Picking with the mouse: in the Plant.Boiler branch the first item's check image is clicked and the second item
        // double-clicked; OK asks the licence question for the two (Mono's grid, created on its new-entry row, had
        // counted an empty entry too).
        private void Pick(string file)
        {
            Project.Create(file);
            LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            ObjectTreeNode root = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;
            var connector = (TaggedObject)AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name == "Ralvatix.ObjectModel.OPCDAConnector")
                .GetType("Ralvatix.ObjectModel.OPCDAConnector.OPCDAConnectorObject").GetMethod("Create")
                .Invoke(null, new object[] { OPCDAClient.OPCDAClientTests.ServerId, "Plant.DA.1", "Plant DA server", "" });
            ObjectTreeNode node = ((TaggedObjectTree)root.Tree).CreateNode("Conn1", connector);
            root.Nodes.Add(node);
            UiThread.Run(() => ModalDriver.Run(() => ViewController.GetViewController(node).DoVerb(new Guid("{05C21406-DA3D-4d1f-880C-AB0772442A91}")),
                ModalDriver.OnTop("AddOPCTagsDialog", form =>
                {
                    Control picker = ModalDriver.Field<Control>(form, "m_selectOPCTagsControl");
                    TreeView tree = ModalDriver.Field<TreeView>(picker, "m_branchesTreeView");
                    ModalDriver.PumpUntil(() => tree.Nodes.Count == 1 && tree.Nodes[0].Nodes.Count > 0);
                    tree.SelectedNode = tree.Nodes[0].Nodes.Cast<TreeNode>().First(n => n.Text == "Plant").Nodes.Cast<TreeNode>().First(n => n.Text == "Boiler");
                    ListView tags = ModalDriver.Field<ListView>(picker, "m_tagsListView");
                    ModalDriver.PumpUntil(() => tags.VirtualListSize == 2);
                    PropertyInfo count = picker.GetType().GetProperty("SelectedTagsCount");
                    System.Drawing.Rectangle first = tags.Items[0].Bounds, second = tags.Items[1].Bounds;
                    Fact("before", count.GetValue(picker));
                    Click(tags, first.X + 4, first.Y + first.Height / 2, false);
                    Fact("afterClick", count.GetValue(picker));
                    Click(tags, second.X + 40, second.Y + second.Height / 2, true);
                    Fact("afterDoubleClick", count.GetValue(picker));
                    ModalDriver.Click(ModalDriver.Field<Button>(form, "m_OKButton"));
                }),
                ModalDriver.On("MessageBoxForm", form =>
                {
                    Fact("question", ModalDriver.Field<string>(form, "msgbox_text"));
                    form.DialogResult = DialogResult.No;
                }), ModalDriver.OnTop("AddOPCTagsDialog", form => form.DialogResult = DialogResult.Cancel)));
        }
    }
}

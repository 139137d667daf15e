using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using Ralvatix.Tools;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.UITypeEditors;
using Ralvatix.Tests.Programs;
using Xunit;

namespace Ralvatix.Tests.Tools
{
    // Controls: the hot-key box (018's shell settings, 014's key reactions), the interval and
    // date/time pickers, the IP box, the strings list and LocalIpAddress give back what was entered; the trace viewer's Find
    // dialog selects the text searched for.
    public class ReusableControlsTests
    {
        private static void Raise(Control control, string method, EventArgs args)
        {
            control.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { args.GetType() }, null)
                .Invoke(control, new object[] { args });
        }

        [Fact]
        public void ControlsGiveBackWhatWasEntered()
        {
            UiThread.Run(delegate
            {
                using (var form = new Form())
                {
                    var hotKeys = new HotKeysBox();
                    var slice = new TimeSliceEx();
                    var dateTime = new DateTimeControl();
                    var ip = new IPAddressControl { IPAddress = "10.0.0.1" };
                    var strings = new StringsCollectionControl { StringsCollection = new List<string> { "a", "", "b", "a" } };
                    form.Controls.AddRange(new Control[] { hotKeys, slice, dateTime, ip, strings });
                    form.Show();

                    hotKeys.Reset();
                    TextBox keyText = hotKeys.Controls.OfType<TextBox>().Single();
                    Raise(keyText, "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.Shift | Keys.F5));
                    Assert.Equal("Ctrl + Shift + F5", keyText.Text);
                    var copy = (HotKeys)hotKeys.HotKeys.Clone();
                    Assert.Equal(copy.ToString(), new HotKeys(keyText.Text).ToString());
                    Assert.True(copy.Control && copy.Shift && !copy.Alt && copy.KeyCode == Keys.F5);

                    slice.Controls.OfType<TextBox>().Single().Text = 1.5.ToString(CultureInfo.CurrentCulture);
                    slice.Controls.OfType<ComboBox>().Single().SelectedIndex = (int)TimeSliceEx.Units.Minute;
                    Assert.Equal(TimeSpan.FromSeconds(90), slice.Time);
                    slice.Controls.OfType<TextBox>().Single().Text = "x";
                    Assert.Equal(TimeSpan.FromSeconds(90), slice.Time);

                    // 019's parameter default takes each change: a value set on another day is told once, whole.
                    var moment = new DateTime(2024, 3, 5, 14, 30, 15);
                    var told = new List<DateTime>();
                    dateTime.DateTimeValueChanged += (sender, e) => told.Add(e.Value);
                    dateTime.DateTime = moment;
                    Assert.Equal(moment, dateTime.DateTime);
                    Assert.Equal(new[] { moment }, told);

                    ComboBox ipBox = ip.Controls.OfType<ComboBox>().Single();
                    Assert.Equal("10.0.0.1", ipBox.Text);
                    ipBox.Text = "192.168.1.20";
                    Raise(ipBox, "OnLeave", EventArgs.Empty);
                    Assert.Equal("192.168.1.20", ip.IPAddress);

                    // 019's mask filter: the strings set are shown one a row and read back. ("Remove invalid"
                    // refills the bound list, which Mono's DataGridView answers with ArgumentOutOfRange: not run.)
                    var grid = strings.Controls.Find("_dataGridView", true).OfType<DataGridView>().Single();
                    Assert.Equal(new[] { "a", "", "b", "a" }, grid.Rows.Cast<DataGridViewRow>().Where(row => !row.IsNewRow)
                        .Select(row => (string)row.Cells[0].Value ?? "").ToArray());
                    Assert.Equal(new[] { "a", "", "b", "a" }, strings.StringsCollection);
                    form.Close();
                }
            });

            string local = LocalIpAddress.Get();
            IPAddress address;
            Assert.True(local.Length == 0 || IPAddress.TryParse(local, out address) && address.AddressFamily == AddressFamily.InterNetwork);
            Assert.True(local.Length == 0 || Dns.GetHostEntry(Dns.GetHostName()).AddressList.Any(a => a.ToString() == local));
        }

        // 030's tag-names dialog groups its rows: a row added to an earlier group joins that group's rows, so
        // collapsing the group hides its rows and no other; the hidden group column leaves the stretched column room.
        [Fact]
        public void GroupingGridKeepsEachRowInItsGroup()
        {
            UiThread.Run(delegate
            {
                using (var form = new Form())
                {
                    var grid = new GroupingGrid { Dock = DockStyle.Fill };
                    grid.Columns.Add("Name", "Name");
                    grid.Columns.Add("Value", "Value");
                    form.Controls.Add(grid);
                    form.Show();

                    GroupingGrid.GridRow a1 = grid.AddRowBasedOnValues("A", null, "a1");
                    GroupingGrid.GridRow b1 = grid.AddRowBasedOnValues("B", null, "b1");
                    GroupingGrid.GridRow a2 = grid.AddRowBasedOnValues("A", null, "a2");
                    grid.Groups["a"].Collapse();
                    Assert.False(a1.Visible || a2.Visible);
                    Assert.True(grid.Groups["b"].Visible && b1.Visible);

                    grid.StretchColumnsToFitWidth(2);
                    Assert.Equal(grid.Width - grid.Columns[1].Width - 4, grid.Columns[2].Width);
                    form.Close();
                }
            });
        }

        // Runs the viewer's Find button with the dialog answered "Find" for the word; true when the
        // "text not found" box came up (answered OK). Mono's RichTextBox.Find gives the position but does
        // not select it, so the found text is seen by the absence of that box.
        private static bool FindShowsNotFound(TraceControl trace, string word)
        {
            bool notFound = false;
            var timer = new Timer { Interval = 100 };
            timer.Tick += delegate
            {
                Form top = Application.OpenForms.Cast<Form>().LastOrDefault(form => form.Visible);
                var find = top as FindDialog;
                if (find != null)
                {
                    find.FindText = word;
                    find.BeginInvoke((Action)((Button)find.Controls.Find("m_findButton", true)[0]).PerformClick);
                }
                else if (top != null && top.GetType().Name == "MessageBoxForm")
                {
                    notFound = true;
                    top.BeginInvoke((Action)top.Controls.OfType<Button>().First().PerformClick);
                }
            };
            timer.Start();
            typeof(TraceControl).GetMethod("OnFindButton", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(trace, new object[] { null, EventArgs.Empty });
            timer.Dispose();
            return notFound;
        }

        [Fact]
        public void FindInTheTraceViewerTellsWhenTheTextIsMissing()
        {
            UiThread.Run(delegate
            {
                using (var form = new Form())
                using (var trace = new TraceControl())
                {
                    form.Controls.Add(trace);
                    form.Show();
                    Trace.WriteLine("alpha beta gamma");
                    Application.DoEvents();
                    Assert.Contains("alpha beta gamma", ((RichTextBox)trace.Controls.Find("m_textBox", true)[0]).Text);
                    Assert.False(FindShowsNotFound(trace, "beta"));
                    Assert.True(FindShowsNotFound(trace, "zeta"));
                    form.Close();
                }
            });
        }

        // 036's pen bindings tree: with triple state on, a partly checked branch shows mixed on every ancestor.
        [Fact]
        public void TripleStateTreeShowsMixedOnEveryAncestor()
        {
            UiThread.Run(delegate
            {
                using (var tree = new TripleStateTreeView { CheckBoxes = true })
                {
                    TreeNode plant = tree.Nodes.Add("Plant");
                    TreeNode pumps = plant.Nodes.Add("Pumps");
                    TreeNode p1 = pumps.Nodes.Add("P1");
                    pumps.Nodes.Add("P2");
                    tree.CheckNode(p1, true);
                    tree.TripleState = true;
                    Assert.Equal("MixedNormal", pumps.StateImageKey);
                    Assert.Equal("MixedNormal", plant.StateImageKey);
                }
            });
        }

        private sealed class PlainCollectionEditor : CollectionUITypeEditor
        {
            protected override bool Init(ITypeDescriptorContext context, IServiceProvider provider, object value)
            {
                base.Init(context, provider, value);
                ReadOnly = false;
                return true;
            }
        }

        [Fact]
        public void CollectionEditorDeletesTheSelectedItemsAmongEqualNames()
        {
            object edited = null;
            UiThread.Run(delegate
            {
                // No item type registered: every row shows the same name.
                ModalDriver.Run(() => edited = new PlainCollectionEditor().EditValue(null, null, new ArrayList { "a", "b", "c", "d" }),
                    ModalDriver.On("FormUITypeEditorForm", form =>
                    {
                        Control control = ModalDriver.Find(form, "CollectionUITypeEditorControl");
                        var items = ModalDriver.Field<ListBox>(control, "m_itemsList");
                        items.ClearSelected();
                        items.SetSelected(1, true);
                        items.SetSelected(3, true);
                        var click = new ToolBarButtonClickEventArgs(ModalDriver.Field<ToolBarButton>(control, "m_deleteButton"));
                        control.GetType().GetMethod("ToolBarButtonClick", BindingFlags.NonPublic | BindingFlags.Instance)
                            .Invoke(control, new object[] { null, click });
                        form.DialogResult = DialogResult.OK;
                    }));
            });
            Assert.Equal(new[] { "a", "c" }, ((IList)edited).Cast<string>());
        }

        // A collection that cannot be cloned is edited in place: the dialog lists its items and OK gives it back.
        [Fact]
        public void CollectionEditorEditsAnUncloneableCollectionInPlace()
        {
            var pumps = new List<string> { "P1", "P2" };
            object edited = null;
            int listed = -1;
            UiThread.Run(delegate
            {
                ModalDriver.Run(() => edited = new PlainCollectionEditor().EditValue(null, null, pumps),
                    ModalDriver.On("FormUITypeEditorForm", form =>
                    {
                        listed = ModalDriver.Field<ListBox>(ModalDriver.Find(form, "CollectionUITypeEditorControl"), "m_itemsList").Items.Count;
                        form.DialogResult = DialogResult.OK;
                    }));
            });
            Assert.Equal(2, listed);
            Assert.Same(pumps, edited);
        }
    }
}

/*
 * Hosts a DebugControl in a shown form on a UI thread, selects the tree node named after a trace
 * source and reads the control's grid. A warning is traced and messages are pumped until a row
 * appears. An error is then traced with UI while a WinForms timer, still ticking inside the
 * dialog's message loop, finds the MessageDialog, gathers every text in it and closes it.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.Tools.Logging;
using Xunit;

namespace Ralvatix.Tests.Tools
{
    // The debug view lists a source's traces live once the source is picked, and an error traced with UI
    // opens the message dialog with the exception's text.
    [Collection("Ralvatix.Tools.Log")]
    public class TraceViewerTests
    {
        [Fact]
        public void PickedSourceShowsItsTracesLive_ErrorWithUiOpensTheMessageDialog()
        {
            Log.Create();
            TraceSource source = Log.CreateTrace("TraceViewerTest", SourceLevels.All);
            UiThread.Run(delegate
            {
                using (var form = new Form())
                using (var debug = new DebugControl { Dock = DockStyle.Fill })
                {
                    form.Controls.Add(debug);
                    form.Show();
                    // Find with searchAllChildren true reaches nested children by name; [0] throws
                    // if the name changes.
                    var tree = (TreeView)debug.Controls.Find("m_selectorTreeView", true)[0];
                    // Single throws unless exactly one top-level node has the source's name.
                    tree.SelectedNode = tree.Nodes.Find("TraceViewerTest", false).Single();
                    var grid = (DataGridView)debug.Controls.Find("m_dataGridView", true)[0];
                    Assert.Equal(0, grid.RowCount);

                    source.TraceEvent(TraceEventType.Warning, 0, "pump 3 pressure low");
                    // The row may not appear at once, so messages are pumped for at most 50 × 20
                    // ms, about one second, stopping as soon as a row exists.
                    for (int i = 0; i < 50 && grid.RowCount == 0; i++)
                    {
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(20);
                    }
                    Assert.Equal(1, grid.RowCount);
                    // The last column holds the traced message.
                    Assert.Contains("pump 3 pressure low", grid[grid.ColumnCount - 1, 0].Value.ToString());

                    string shown = null;
                    // TraceError does not return while the dialog is open, so the check has to run
                    // from a timer, retrying every 100 ms until the dialog exists.
                    var timer = new Timer { Interval = 100 };
                    timer.Tick += delegate
                    {
                        Form dialog = Application.OpenForms.OfType<MessageDialog>().FirstOrDefault();
                        if (dialog == null)
                            return;
                        // Stopped first so no later tick handles the dialog again while it closes.
                        timer.Stop();
                        shown = string.Join("|", Texts(dialog));
                        dialog.Close();
                    };
                    timer.Start();
                    source.TraceError(new InvalidOperationException("valve 7 stuck"), form, true);
                    Assert.Contains("valve 7 stuck", shown);
                }
            });
        }

        /// <summary>
        /// Yields the control's own text, then its children's texts depth-first, so a message
        /// inside any nested label is included.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<string> Texts(Control control)
        {
            return new[] { control.Text }.Concat(control.Controls.Cast<Control>().SelectMany(Texts));
        }
    }
}

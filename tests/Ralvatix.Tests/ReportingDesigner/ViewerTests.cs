/*
 * Checks the report viewer through a derived class that exposes its protected LoadReport. A
 * snapshot of data tables and parameter values is loaded with a minimal RDL. The inner
 * ReportViewer, toolbar and snapshot list are then found in the control tree and driven directly.
 * Each fact runs isolated on a shown form.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Reporting.WinForms;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Reporting.Designer.Viewer;
using Ralvatix.Tools.Parameters;
using Xunit;

namespace Ralvatix.Tests.ReportingDesigner
{
    // The report viewer as 032's ReportPresentationViewerControl uses it.
    [Collection("Ralvatix.Tools.Log")]
    public class ViewerTests
    {
        // 032's ReportPresentationViewerControl derives the viewer and calls the protected LoadReport.
        private sealed class PresentationViewer : ReportViewerControl
        {
            public void Load(string rdl, ReportDataSnapshot snapshot)
            {
                LoadReport(rdl, snapshot);
            }
        }

        /// <summary>
        /// Depth-first search of the control tree: each child is tested for T before its own
        /// children are searched. The first match in control order is returned, or null when there
        /// is none.
        /// </summary>
        private static T Find<T>(Control parent) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                T found = child as T ?? Find<T>(child);
                if (found != null)
                    return found;
            }
            return null;
        }

        [Fact]
        public void SnapshotIsShownAndPickedSnapshotDateIsRaised()
        {
            DesignerServices.RunIsolated(SnapshotIsShownAndPickedSnapshotDateIsRaisedTest);
        }

        private static void SnapshotIsShownAndPickedSnapshotDateIsRaisedTest()
        {
            var table = new DataTable("Production");
            table.Columns.Add("Line");
            table.Columns.Add("Tons", typeof(int));
            table.Rows.Add("North", 42);
            // One table with one row, and one parameter value whose name contains a space.
            var snapshot = new ReportDataSnapshot(new[] { table }, new[] { new ParameterValue(Guid.NewGuid(), "Shift area", "East") });

            using (var form = new Form())
            using (var viewer = new PresentationViewer { Dock = DockStyle.Fill })
            {
                form.Controls.Add(viewer);
                form.Show();
                viewer.Load("<Report><Body /></Report>", snapshot);

                ReportViewer reportViewer = Find<ReportViewer>(viewer);
                // The single data source takes its name from the DataTable's name.
                Assert.Equal("Production", reportViewer.LocalReport.DataSources.Single().Name);
                Assert.True(reportViewer.GetTotalPages() > 0);
                // The parameter is handed on under its RDL name and the table rows are rendered.
                Assert.Equal(1, reportViewer.Find("Shift_area = East", 1));
                Assert.Equal(1, reportViewer.Find("North | 42", 1));

                var date = new DateTime(2026, 12, 1, 8, 0, 0, DateTimeKind.Utc);
                // Two snapshot dates a day apart fill the list in that order; the handler below
                // records the date raised when one is picked.
                viewer.RefreshSnapshotList(new[] { date.AddDays(-1), date });
                DateTime? picked = null;
                viewer.SelectSnapshotRepEvent += (s, e) => picked = e.snapshotDateTime;
                ReportViewParamsControl list = Find<ReportViewParamsControl>(viewer);
                DataGridView grid = Find<DataGridView>(list);
                Assert.Equal(2, grid.RowCount);
                grid.Rows[1].Cells[0].Value.ToString();
                // The grid's CellClick handler is private, so it is called by reflection with a
                // click on column 0 of row 1. Row 1 holds the later of the two dates, which the
                // event must carry.
                typeof(ReportViewParamsControl).GetMethod("snapShotsDataGridView_CellClick", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(list, new object[] { grid, new DataGridViewCellEventArgs(0, 1) });
                Assert.Equal(date, picked);
            }
        }

        [Fact]
        public void ToolbarZoomAndDocumentMapReachTheViewer()
        {
            DesignerServices.RunIsolated(ToolbarZoomAndDocumentMapReachTheViewerTest);
        }

        private static void ToolbarZoomAndDocumentMapReachTheViewerTest()
        {
            var table = new DataTable("Production");
            table.Columns.Add("Line");
            using (var form = new Form())
            using (var viewer = new PresentationViewer { Dock = DockStyle.Fill })
            {
                form.Controls.Add(viewer);
                form.Show();
                viewer.Load("<Report><Body /></Report>", new ReportDataSnapshot(new[] { table }, new ParameterValue[0]));
                ReportViewer reportViewer = Find<ReportViewer>(viewer);
                ReportViewerToolBar toolBar = Find<ReportViewerToolBar>(viewer);

                // Toolbar items are private fields read by name; the zoom item is a SandBar combo
                // whose inner ComboBox takes the selection.
                var zoom = (TD.SandBar.ComboBoxItem)ToolBarItem(toolBar, "cboZoom");
                zoom.ComboBox.SelectedIndex = zoom.ComboBox.Items.IndexOf("200%");
                Assert.Equal(ZoomMode.Percent, reportViewer.ZoomMode);
                Assert.Equal(200, reportViewer.ZoomPercent);
                // The index is counted from the end of the list: the entry second from last must
                // switch ZoomMode to FullPage rather than to a percentage.
                zoom.ComboBox.SelectedIndex = zoom.ComboBox.Items.Count - 2;
                Assert.Equal(ZoomMode.FullPage, reportViewer.ZoomMode);

                // The document map button shows the map, a second click hides it again.
                object documentMap = ToolBarItem(toolBar, "documentMapBtn");
                // The button item exposes its ToolStrip item only through the non-public HostItem
                // property, and PerformClick raises Click on that item.
                var button = (ToolStripItem)documentMap.GetType().GetProperty("HostItem", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(documentMap);
                button.PerformClick();
                Assert.False(reportViewer.DocumentMapCollapsed);
                button.PerformClick();
                Assert.True(reportViewer.DocumentMapCollapsed);
            }
        }

        /// <summary>
        /// Reads a non-public instance field of the toolbar by name. A wrong name makes GetField
        /// return null, and the GetValue call then throws.
        /// </summary>
        private static object ToolBarItem(ReportViewerToolBar toolBar, string field)
        {
            return typeof(ReportViewerToolBar).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(toolBar);
        }
    }
}

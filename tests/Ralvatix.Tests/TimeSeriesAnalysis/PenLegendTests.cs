/*
 * A hover test of the legend pager that sits in a chart's trend area. A form with the chart
 * control is shown, and the pager is taken from the first trend area by reflection. Its non-public
 * OnMouseMove is then called directly at y = 10. After each call the single PenLegendControl in
 * the pager is read, to check that a second move over the same item keeps the same editor and a
 * move one legend item to the right gives the editor of P2.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Interfaces;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.Design;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Xunit;

namespace Ralvatix.Tests.TimeSeriesAnalysis
{
    public partial class TimeSeriesAnalysisTests
    {
        [Fact]
        public void MovesOverALegendItemKeepItsEditorAndAMoveOverAnotherItemGivesThatItemsEditor()
        {
            IDictionary<string, string> facts = Run("LegendHover");

            // Under X11 a new editor under the pointer brings the pager another move at the same point.
            Assert.Equal("True:P1", facts["kept"]);
            // The third move is one PenLegendLength further right, so it falls on the second
            // legend item, whose pen is P2.
            Assert.Equal("P2", facts["other"]);
        }
    }

    public partial class TimeSeriesAnalysisHostRunner
    {
        /// <summary>A shown chart's legend pager with two loadable pens: two mouse moves at one point over the first item,
        /// then one over the second item; the hover editor after each.</summary>
        private void LegendHover(string file)
        {
            LocalProjectItem item;
            ObjectTreeNode node = CreateProject(file, out item);
            IChartPresentation chart = AddChart(node);
            // AddPen creates the bound pen P1, and its Owner is the trend whose pens the pager
            // lists.
            Trend trend = AddPen(chart, node).Owner;
            // P2 has no source binding, and it is there only to be a second legend item.
            trend.Pens.Add(new PenTrend(trend, "P2"));
            UiThread.Run(delegate
            {
                using (var form = new Form { Size = new System.Drawing.Size(800, 600) })
                {
                    var control = (AnaliticalChartPresentationControl)chart.CreateControl(null);
                    control.Dock = DockStyle.Fill;
                    form.Controls.Add(control);
                    control.OpenPresentation(chart);
                    form.Show();
                    // The pager lives in a private field of AnaliticalTrendUnitControl, so it is
                    // read from the first area that FindArea finds.
                    var pager = (PenLegendPagerControl)typeof(AnaliticalTrendUnitControl)
                        .GetField("_penLegendPagerControl", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(FindArea(control));
                    MethodInfo onMouseMove = typeof(PenLegendPagerControl).GetMethod("OnMouseMove", BindingFlags.Instance | BindingFlags.NonPublic);
                    Func<int, PenLegendControl> move = x =>
                    {
                        // The handler is invoked directly instead of through real mouse input,
                        // with no button pressed and the pointer at x and y = 10.
                        onMouseMove.Invoke(pager, new object[] { new MouseEventArgs(MouseButtons.None, 0, x, 10, 0) });
                        // Single throws unless the pager holds exactly one editor after the move,
                        // so two editors side by side fail the scenario.
                        return pager.Controls.OfType<PenLegendControl>().Single();
                    };
                    PenLegendControl editor = move(10);
                    // Getting the same reference from a second move at x = 10 shows the editor was
                    // kept, and the pen name shows it belongs to P1.
                    Fact("kept", ReferenceEquals(editor, move(10)) + ":" + editor.Pen.Name);
                    Fact("other", move(trend.PenLegendLength + 10).Pen.Name);
                }
            });
        }
    }
}

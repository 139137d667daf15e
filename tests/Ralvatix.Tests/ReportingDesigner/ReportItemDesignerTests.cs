using System.ComponentModel.Design;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.Reporting.Core.DesignerModel.Chart;
using Xunit;

namespace Ralvatix.Tests.ReportingDesigner
{
    // Job 2: a report item's designer changes the item on the surface, and the change lands in the model.
    [Collection("Ralvatix.Tools.Log")]
    public class ReportItemDesignerTests
    {
        [Fact]
        public void ChartTypeChosenFromTheChartDesignerLandsInTheModel()
        {
            DesignerServices.Run(ChartTypeChosenFromTheChartDesignerLandsInTheModelTest);
        }

        private static void ChartTypeChosenFromTheChartDesignerLandsInTheModelTest(DesignerServices designer)
        {
            IDesignerHost host = designer.Host.DesignerHost;
            var chart = (Control)host.CreateComponent(DesignSurfaceTests.ViewType("ReportChart"));
            designer.Section("Body").Controls.Add(chart);

            DesignerVerb verb = host.GetDesigner(chart).Verbs.Cast<DesignerVerb>().Single(v => v.Text == "Chart type");
            var menu = (ToolStripMenuItem)verb.GetType().GetProperty("ExtendedMenuItem").GetValue(verb);
            var bar = (ToolStripMenuItem)menu.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Bar");
            bar.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Stacked").PerformClick();

            ChartReportItem item = designer.Template.Body.ReportItems.OfType<ChartReportItem>().Single();
            Assert.Equal(ChartType.Bar, item.ChartType);
            Assert.Equal(ChartSubType.Stacked, item.ChartSubtype);
        }
    }
}

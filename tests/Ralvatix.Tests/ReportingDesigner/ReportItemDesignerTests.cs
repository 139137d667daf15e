/*
 * Drives each report item's designer the way the editor's UI would and checks that the change
 * reaches the report template's model. Each fact runs its body through DesignerServices.Run, which
 * supplies the designer host and the template. A component is created from the view type named for
 * it and added to the Body section, where a matching report item appears in Template.Body. It is
 * then changed through a designer verb, a menu item, a property descriptor or a designer helper
 * reached by reflection where the members are not public or live in the designer assembly.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Ralvatix.Reporting.Core.DesignerModel.Table;
using Ralvatix.Reporting.Core.DesignerModel;
using Ralvatix.Reporting.Core.DesignerModel.Chart;
using Xunit;

namespace Ralvatix.Tests.ReportingDesigner
{
    // A report item's designer changes the item on the surface, and the change lands in the model.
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
            // CreateComponent registers the view with the host, so GetDesigner can find its
            // designer below, and adding it to Body gives the model its chart item.
            var chart = (Control)host.CreateComponent(DesignSurfaceTests.ViewType("ReportChart"));
            designer.Section("Body").Controls.Add(chart);

            DesignerVerb verb = host.GetDesigner(chart).Verbs.Cast<DesignerVerb>().Single(v => v.Text == "Chart type");
            // The verb's submenu is reachable only through the ExtendedMenuItem property, read by
            // reflection on the verb's runtime type. Its drop-down holds chart types, each with
            // its own subtypes.
            var menu = (ToolStripMenuItem)verb.GetType().GetProperty("ExtendedMenuItem").GetValue(verb);
            var bar = (ToolStripMenuItem)menu.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Bar");
            // Clicking Stacked under Bar sets both the type and the subtype, which the two asserts
            // after the lookup check.
            bar.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Stacked").PerformClick();

            ChartReportItem item = designer.Template.Body.ReportItems.OfType<ChartReportItem>().Single();
            Assert.Equal(ChartType.Bar, item.ChartType);
            Assert.Equal(ChartSubType.Stacked, item.ChartSubtype);

            // The width is kept on the series as the fraction "0.29" and read back as a whole percentage.
            TypeDescriptor.GetProperties(chart)["PointWidth"].SetValue(chart, 29);
            Assert.Equal(29, item.PointWidth);
        }

        [Fact]
        public void ImageSizingChosenInThePropertyGridLandsInTheModel()
        {
            DesignerServices.Run(ImageSizingChosenInThePropertyGridLandsInTheModelTest);
        }

        private static void ImageSizingChosenInThePropertyGridLandsInTheModelTest(DesignerServices designer)
        {
            var image = (Control)designer.Host.DesignerHost.CreateComponent(DesignSurfaceTests.ViewType("ReportImageControl"));
            designer.Section("Body").Controls.Add(image);
            // The model item is taken before the change, so the assert reads the same object that
            // the property setter must update.
            ImageReportItem item = designer.Template.Body.ReportItems.OfType<ImageReportItem>().Single();

            // The placeholder is still shown; the chosen sizing waits for the image but reaches the model at once.
            TypeDescriptor.GetProperties(image)["Sizing"].SetValue(image, ImageSizingMode.FitProportional);
            Assert.Equal(ImageSizingMode.FitProportional, item.Sizing);
        }

        [Fact]
        public void SeriesGroupingFieldRemovedFromTheChartDesignerLeavesTheSeries()
        {
            DesignerServices.Run(SeriesGroupingFieldRemovedFromTheChartDesignerLeavesTheSeriesTest);
        }

        private static void SeriesGroupingFieldRemovedFromTheChartDesignerLeavesTheSeriesTest(DesignerServices designer)
        {
            IDesignerHost host = designer.Host.DesignerHost;
            var chart = (Control)host.CreateComponent(DesignSurfaceTests.ViewType("ReportChart"));
            designer.Section("Body").Controls.Add(chart);
            ChartReportItem item = designer.Template.Body.ReportItems.OfType<ChartReportItem>().Single();

            // The chart designer's drop zones: a value field adds a series (and the static series grouping),
            // a field dropped on the series zone adds a dynamic grouping after it.
            Assembly designerAssembly = chart.GetType().Assembly;
            // The designer's helper types are internal to the chart's assembly, so they are
            // created by name. The field gets the names "Production" and "Tons" and the type
            // double, and both zones are built on this chart view.
            object field = Activator.CreateInstance(designerAssembly.GetType("Ralvatix.Reporting.Designer.DataSource.DropingDataSource"), "Production", "Tons", typeof(double));
            object values = Activator.CreateInstance(designerAssembly.GetType("Ralvatix.Reporting.Designer.ControlDesigners.ChartDesigner.ChartSeriesDataWrapper"), chart);
            object groupings = Activator.CreateInstance(designerAssembly.GetType("Ralvatix.Reporting.Designer.ControlDesigners.ChartDesigner.ChartSeriesGroupingWrapper"), chart);
            // AddValue is overloaded, so the one-parameter form is chosen by its parameter count.
            // The same field goes first to the values zone, then to the groupings zone.
            values.GetType().GetMethods().Single(m => m.Name == "AddValue" && m.GetParameters().Length == 1).Invoke(values, new[] { field });
            groupings.GetType().GetMethods().Single(m => m.Name == "AddValue" && m.GetParameters().Length == 1).Invoke(groupings, new[] { field });
            Assert.Equal(2, item.SeriesGroupings.Count);

            // The zone's first (and only) field is the dynamic grouping; the static one stays.
            groupings.GetType().GetMethod("RemoveValue").Invoke(groupings, new object[] { 0 });
            // Single shows the dynamic grouping was removed, and non-empty StaticMembers shows the
            // one left is the static grouping.
            Assert.NotEmpty(item.SeriesGroupings.Single().StaticMembers);
        }

        [Fact]
        public void LineRotatedFromItsDesignerLandsInTheModel()
        {
            DesignerServices.Run(LineRotatedFromItsDesignerLandsInTheModelTest);
        }

        private static void LineRotatedFromItsDesignerLandsInTheModelTest(DesignerServices designer)
        {
            IDesignerHost host = designer.Host.DesignerHost;
            var line = (Control)host.CreateComponent(DesignSurfaceTests.ViewType("ReportLine"));
            designer.Section("Body").Controls.Add(line);
            LineReportItem item = designer.Template.Body.ReportItems.OfType<LineReportItem>().Single();
            // The orientation is captured first because the test asserts only that Rotate changed
            // it, not which value it took.
            LineOrientation before = item.Orientation;

            host.GetDesigner(line).Verbs.Cast<DesignerVerb>().Single(v => v.Text == "Rotate").Invoke();
            Assert.NotEqual(before, item.Orientation);
        }

        [Fact]
        public void TableRowsAndColumnsChangedFromTheTableDesignerLandInTheModel()
        {
            DesignerServices.Run(TableRowsAndColumnsChangedFromTheTableDesignerLandInTheModelTest);
        }

        private static void TableRowsAndColumnsChangedFromTheTableDesignerLandInTheModelTest(DesignerServices designer)
        {
            IDesignerHost host = designer.Host.DesignerHost;
            Control body = designer.Section("Body");
            body.Controls.Add((Control)host.CreateComponent(DesignSurfaceTests.ViewType("ReportTable")));
            TableReportItem item = designer.Template.Body.ReportItems.OfType<TableReportItem>().Single();
            // Counts are read from the model before any change, so each step is checked against
            // them. A header and a footer must exist for the footer toggle below to remove one.
            int columns = item.ColumnsCount, details = item.DetailsRowsCount;
            Assert.True(item.HeaderRowsCount > 0 && item.FooterRowsCount > 0);

            // Each change goes to the model, which then has the table's view rebuilt from it.
            host.GetDesigner(Table(body)).Verbs.Cast<DesignerVerb>().Single(v => v.Text == "Add column").Invoke();
            Assert.Equal(columns + 1, item.ColumnsCount);
            Assert.Equal(columns + 1, Table(body).ColumnCount);
            // A cell control at the new column's index in row 0 shows the view's cells were
            // rebuilt, not only its column count. With 3 columns at the start, the new one sits at
            // index 3.
            Assert.NotNull(Table(body).GetControlFromPosition(columns, 0));

            // The row and column header glyphs open these menus; Mono's surface has no BehaviorService to show the glyphs.
            ContextMenuTests.Click(HeaderMenu(host, body, "ShowContextMenuForColumn", 0), "Delete column");
            Assert.Equal(columns, item.ColumnsCount);
            Assert.Equal(columns, Table(body).ColumnCount);

            // Rows are indexed header rows first, so the first details row's index equals
            // HeaderRowsCount; with one header row it is row 1.
            int detailsRow = item.HeaderRowsCount;
            ContextMenuTests.Click(HeaderMenu(host, body, "ShowContextMenuForRow", detailsRow), "Insert row below");
            Assert.Equal(details + 1, item.DetailsRowsCount);
            // The inserted row sits at detailsRow + 1, directly below the row whose menu was
            // opened.
            Assert.NotNull(Table(body).GetControlFromPosition(0, detailsRow + 1));
            ContextMenuTests.Click(HeaderMenu(host, body, "ShowContextMenuForRow", detailsRow), "Delete row");
            Assert.Equal(details, item.DetailsRowsCount);
            ContextMenuTests.Click(HeaderMenu(host, body, "ShowContextMenuForRow", detailsRow), "Table footer");
            Assert.Equal(0, item.FooterRowsCount);
            // After the delete, details is back to its starting count, so without the footer the
            // panel's rows are just header plus details.
            Assert.Equal(item.HeaderRowsCount + details, Table(body).RowCount);
        }

        /// <summary>
        /// Single fails if Body holds no layout panel or more than one, so every lookup is tied to
        /// the one table under test.
        /// </summary>
        private static TableLayoutPanel Table(Control body)
        {
            return body.Controls.OfType<TableLayoutPanel>().Single();
        }

        /// <summary>
        /// Opens a row or column header menu by calling the table designer's public method of the
        /// given name, then returns the menu ContextMenuTests reports as shown. A two-parameter
        /// method gets the index and an empty point. Any other first gets the row's type from the
        /// table view's GetRowType for that index.
        /// </summary>
        private static ToolStripDropDown HeaderMenu(IDesignerHost host, Control body, string method, int index)
        {
            IDesigner tableDesigner = host.GetDesigner(Table(body));
            MethodInfo show = tableDesigner.GetType().GetMethod(method);
            object[] arguments = show.GetParameters().Length == 2
                ? new object[] { index, Point.Empty }
                : new[] { tableDesigner.Component.GetType().GetMethod("GetRowType").Invoke(tableDesigner.Component, new object[] { index }), index, Point.Empty };
            show.Invoke(tableDesigner, arguments);
            return ContextMenuTests.ShownMenu();
        }
    }
}

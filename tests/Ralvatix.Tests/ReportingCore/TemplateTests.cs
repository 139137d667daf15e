/*
 * Works with the report-template object model that the designer edits. Items are named and sized,
 * written as RDL, then read into a second template whose items must match by name. Other tests
 * cover owner tracking in chart groupings and cloned image lists, renaming an item to its own
 * name, and undo through the shared UndoManager. A template acts as the name-creation service for
 * its items. A ServiceContainer refuses to register the same service type twice, so every copy
 * template gets its own child container, which falls back to the test's services for everything
 * else.
 */
using System;
using System.ComponentModel.Design;
using System.IO;
using System.Drawing;
using System.Linq;
using System.Xml;
using Ralvatix.Reporting.Core.DesignerModel;
using Ralvatix.Reporting.Core.DesignerModel.Chart;
using Ralvatix.Reporting.Core.DesignerModel.Services;
using Ralvatix.Reporting.Core.DesignerModel.Styles;
using Ralvatix.Reporting.Core.DesignerModel.Table;
using Ralvatix.Reporting.Core.Serialization;
using Ralvatix.Tools.UndoServices;
using Xunit;

namespace Ralvatix.Tests.ReportingCore
{
    // The report-template object model the designer edits, written as RDL 2005 and read back; changes undo.
    [Collection("Ralvatix.Tools.Log")]
    public class TemplateTests : IDisposable
    {
        private readonly ReportingServices services = new ReportingServices();

        public void Dispose()
        {
            services.Dispose();
        }

        /// <summary>
        /// IInitializableReportItem is looked up by name and invoked by reflection. Initialize is
        /// called with the sizes 5 cm and 3 cm and the services. If that type is not found, GetType
        /// returns null and the call throws.
        /// </summary>
        private static void Initialize(ReportItem item, IServiceProvider services)
        {
            Type initializable = typeof(ReportItem).Assembly.GetType("Ralvatix.Reporting.Core.DesignerModel.IInitializableReportItem");
            initializable.GetMethod("Initialize").Invoke(item, new object[] { new Dimension(5, DimensionUnit.Cm), new Dimension(3, DimensionUnit.Cm), services });
        }

        [Fact]
        public void TemplateWithTableAndChartIsWrittenAsRdlAndReadBack()
        {
            var template = new ReportTemplate(services);
            services.AddService(typeof(IReportItemNameCreationService), template);
            var table = new TableReportItem();
            var chart = new ChartReportItem();
            // As ReportTemplatePresenter does for an item drawn in the designer: a name, then the drawn size.
            table.AcquireNewName(services);
            chart.AcquireNewName(services);
            Initialize(table, services);
            Initialize(chart, services);
            template.Body.ReportItems.Add(table);
            template.Body.ReportItems.Add(chart);

            var writer = new StringWriter();
            // RdlSerializer writes the template through the given writer; the check needs only the
            // two element names.
            RdlSerializer.Serialize(writer, template);
            string rdl = writer.ToString();
            Assert.Contains("<Table", rdl);
            Assert.Contains("<Chart", rdl);

            // Reading creates the items by their RDL names through the factories the initializer registered.
            var copyServices = new ServiceContainer(services);
            var copy = new ReportTemplate(copyServices);
            copyServices.AddService(typeof(IReportItemNameCreationService), copy);
            using (XmlReader reader = XmlReader.Create(new StringReader(template.GetRdlPresentation()), new XmlReaderSettings { IgnoreWhitespace = true }))
            {
                // Reading builds new items, so matching the table by name shows the RDL name
                // survived the round trip.
                copy.ReadXml(reader);
            }
            Assert.Single(copy.Body.ReportItems.OfType<TableReportItem>());
            Assert.Single(copy.Body.ReportItems.OfType<ChartReportItem>());
            Assert.Equal(table.Name, copy.Body.ReportItems.OfType<TableReportItem>().Single().Name);
        }

        [Fact]
        public void ItemTakesItsOwnNameAgain()
        {
            var template = new ReportTemplate(services);
            services.AddService(typeof(IReportItemNameCreationService), template);
            var item = new TextReportItem();
            item.AcquireNewName(services);
            template.Body.ReportItems.Add(item);
            string name = item.Name;
            // As the view hands back the name the model gave it.
            item.Name = name;
            Assert.Equal(name, item.Name);
        }

        [Fact]
        public void ReplacedChartGroupingIsFreeForAnotherChart()
        {
            var chart = new ChartReportItem();
            var replaced = new CategoryGrouping();
            chart.CategoryGroupings.Add(replaced);
            var grouping = new CategoryGrouping();
            // Replacing index 0 gives the new grouping this chart as owner. The grouping it
            // replaced must be released, because it is then added to another chart and takes that
            // chart as owner.
            chart.CategoryGroupings[0] = grouping;
            Assert.Same(chart, grouping.Owner);
            var other = new ChartReportItem();
            other.CategoryGroupings.Add(replaced);
            Assert.Same(other, replaced.Owner);
        }

        [Fact]
        public void StylesOfItemsAreWrittenAsRdlAndReadBack()
        {
            var template = new ReportTemplate(services);
            services.AddService(typeof(IReportItemNameCreationService), template);
            var coloured = new RectangleReportItem();
            var bordered = new RectangleReportItem();
            foreach (RectangleReportItem item in new[] { coloured, bordered })
            {
                item.AcquireNewName(services);
                template.Body.ReportItems.Add(item);
            }
            // Only the text colour differs from the defaults; the left side keeps the stock width beside a wider default.
            coloured.ReportStyle.TextColor = new ReportColor(Color.Red);
            // The default border width is 3 pt and the left side is set to 1 pt, so after reading
            // back, the left side must still hold its own 1 pt value and not the 3 pt default.
            bordered.ReportStyle.BorderWidth.Default = new Dimension(3, DimensionUnit.Point);
            bordered.ReportStyle.BorderWidth.Left = new Dimension(1, DimensionUnit.Point);

            var copyServices = new ServiceContainer(services);
            var copy = new ReportTemplate(copyServices);
            copyServices.AddService(typeof(IReportItemNameCreationService), copy);
            using (XmlReader reader = XmlReader.Create(new StringReader(template.GetRdlPresentation()), new XmlReaderSettings { IgnoreWhitespace = true }))
            {
                copy.ReadXml(reader);
            }
            RectangleReportItem[] items = copy.Body.ReportItems.OfType<RectangleReportItem>().ToArray();
            // The items are matched by the names they had before writing, since reading creates
            // new objects.
            Assert.Equal(new ReportColor(Color.Red), items.Single(i => i.Name == coloured.Name).ReportStyle.TextColor);
            Assert.Equal(new Dimension(1, DimensionUnit.Point), items.Single(i => i.Name == bordered.Name).ReportStyle.BorderWidth.Left.Value);
        }

        /// <summary>The designer edits a clone of the report's template: each keeps its own embedded images.</summary>
        [Fact]
        public void ClonedTemplateKeepsItsOwnEmbeddedImages()
        {
            var template = new ReportTemplate(services);
            template.EmbeddedImages.Add(new Ralvatix.Reporting.Core.DesignerModel.Utils.EmbeddedImageDescriptor { Name = "Logo" });
            // Clone must give the copy its own image list. An image added to the copy must not
            // show in the original, whose list keeps the original as owner.
            var copy = (ReportTemplate)template.Clone();
            copy.EmbeddedImages.Add(new Ralvatix.Reporting.Core.DesignerModel.Utils.EmbeddedImageDescriptor { Name = "Seal" });

            Assert.Equal(new[] { "Logo" }, template.EmbeddedImages.Select(image => image.Name));
            Assert.Equal(new[] { "Logo", "Seal" }, copy.EmbeddedImages.Select(image => image.Name));
            Assert.Same(template, template.EmbeddedImages.Owner);
        }

        [Fact]
        public void ChangeOfTheTemplateIsUndone()
        {
            var template = new ReportTemplate(services);
            Dimension width = template.PageWidth;
            // Setting PageWidth records an undo step in the policy registered under
            // services.EditorId.
            template.PageWidth = new Dimension(30, DimensionUnit.Cm);
            Assert.Equal(new Dimension(30, DimensionUnit.Cm), template.PageWidth);

            // UndoManager.Instance is shared by the whole process; undo is chosen by the editor
            // id, so only this test's step is undone.
            UndoManager.Instance.Undo(services.EditorId);
            Assert.Equal(width, template.PageWidth);
        }
    }
}

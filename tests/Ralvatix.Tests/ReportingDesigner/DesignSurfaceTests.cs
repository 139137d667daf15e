/*
 * Opens a report on a design surface through DesignerServices and checks that the template follows
 * the controls. A text box created by the designer host and added to Body becomes a TextReportItem
 * of the same name and raises ReportTemplateChanged. The Delete command removes selected items but
 * leaves a selected section. Toggling the header moves Body, and an item placed below Body's
 * bottom edge makes Body taller in both view and model. ViewType is shared with the other designer
 * test classes.
 */
using System;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.Reporting.Core.DesignerModel;
using Xunit;

namespace Ralvatix.Tests.ReportingDesigner
{
    // A report template on the design surface; an item added there lands in the template.
    [Collection("Ralvatix.Tools.Log")]
    public class DesignSurfaceTests
    {
        [Fact]
        public void ItemAddedOnTheSurfaceLandsInTheTemplate()
        {
            DesignerServices.Run(ItemAddedOnTheSurfaceLandsInTheTemplateTest);
        }

        private static void ItemAddedOnTheSurfaceLandsInTheTemplateTest(DesignerServices designer)
        {
            int changes = 0;
            // Only a nonzero count is asserted; how many events one add raises is not fixed here.
            designer.Manager.ReportTemplateChanged += (s, e) => changes++;
            // The root holds the three section controls in this order.
            Assert.Equal(new[] { "Header", "Body", "Footer" }, designer.Root.Controls.Cast<Control>().Select(c => c.Name));

            IDesignerHost host = designer.Host.DesignerHost;
            var textBox = (Control)host.CreateComponent(ViewType("ReportTextBoxControl"));
            designer.Section("Body").Controls.Add(textBox);

            TextReportItem item = designer.Template.Body.ReportItems.OfType<TextReportItem>().Single();
            Assert.Equal(textBox.Name, item.Name);
            Assert.True(changes > 0);
        }

        // The report item types by their view names, as the toolbox items name them.
        internal static Type ViewType(string name)
        {
            // Assembly.GetType returns null for an unknown name, so a misspelled view name shows
            // up as a failure where the type is used.
            return typeof(Ralvatix.Reporting.Designer.AssemblyInitializer).Assembly.GetType("Ralvatix.Reporting.Designer.Controls." + name);
        }

        [Fact]
        public void DeleteRemovesTheSelectedItemButNeverASection()
        {
            DesignerServices.Run(DeleteRemovesTheSelectedItemButNeverASectionTest);
        }

        private static void DeleteRemovesTheSelectedItemButNeverASectionTest(DesignerServices designer)
        {
            IDesignerHost host = designer.Host.DesignerHost;
            var textBox = (Control)host.CreateComponent(ViewType("ReportTextBoxControl"));
            designer.Section("Body").Controls.Add(textBox);
            var selection = (ISelectionService)host.GetService(typeof(ISelectionService));
            var commands = (IMenuCommandService)host.GetService(typeof(IMenuCommandService));

            selection.SetSelectedComponents(new object[] { designer.Section("Body") });
            // With only the section selected, Delete must leave the section on the root.
            commands.GlobalInvoke(StandardCommands.Delete);
            Assert.Contains(designer.Section("Body"), designer.Root.Controls.Cast<Control>());

            // A chart selected as a whole (no data field inside it selected) is deleted with the item.
            var chart = (Control)host.CreateComponent(ViewType("ReportChart"));
            designer.Section("Body").Controls.Add(chart);
            // A text box and a chart are selected together; both must leave the section's controls
            // and the template's body.
            selection.SetSelectedComponents(new object[] { textBox, chart });
            commands.GlobalInvoke(StandardCommands.Delete);
            Assert.Empty(designer.Section("Body").Controls);
            Assert.Empty(designer.Template.Body.ReportItems);
        }

        [Fact]
        public void SectionsFollowTheTemplateAndTheBodyGrowsToItsItems()
        {
            DesignerServices.Run(SectionsFollowTheTemplateAndTheBodyGrowsToItsItemsTest);
        }

        private static void SectionsFollowTheTemplateAndTheBodyGrowsToItsItemsTest(DesignerServices designer)
        {
            // Showing the header pushes Body down (Top > 0); hiding it brings Body back to 0.
            designer.Template.HeaderIsPresent = true;
            Assert.True(designer.Section("Body").Top > 0);
            designer.Template.HeaderIsPresent = false;
            Assert.Equal(0, designer.Section("Body").Top);

            // An item placed below the body's bottom edge makes the body, and the body in the model, taller.
            Control body = designer.Section("Body");
            var textBox = (Control)designer.Host.DesignerHost.CreateComponent(ViewType("ReportTextBoxControl"));
            // Placed 40 px below the body's bottom edge: for a body 200 px high, Top is 240, and
            // after the add the body must reach at least the text box's Bottom.
            textBox.Top = body.Height + 40;
            body.Controls.Add(textBox);
            Assert.True(body.Height >= textBox.Bottom);
            // The model's body height in pixels must match the control's height exactly.
            Assert.Equal(body.Height, designer.Template.Body.Height.Pixels);
        }
    }
}

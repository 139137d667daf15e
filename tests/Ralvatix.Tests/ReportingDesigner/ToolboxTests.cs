using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.Reporting.Core.DesignerModel;
using Ralvatix.Reporting.Designer.Toolbox;
using Xunit;

namespace Ralvatix.Tests.ReportingDesigner
{
    // Job 3: the toolbox shows the report items tab; a picked item is created on the surface.
    [Collection("Ralvatix.Tools.Log")]
    public class ToolboxTests
    {
        [Fact]
        public void PickedToolboxItemIsCreatedOnTheSurface()
        {
            using (var designer = new DesignerServices())
            {
                designer.Open();
                var toolbox = new Toolbox { DesignerHost = designer.Host.DesignerHost };
                designer.Form.Controls.Add(toolbox);
                toolbox.InitializeToolbox();
                var list = toolbox.Controls.OfType<ListBox>().Single();
                // The pointer, then the six report items.
                Assert.Equal(new[] { "Text box", "Rectangle", "Line", "Image", "Table", "Chart" },
                             list.Items.Cast<ToolboxItem>().Skip(1).Select(i => i.DisplayName));

                // Picking the tool hands it to the root designer, which creates it in the selected section.
                var user = (IToolboxUser)designer.Host.DesignerHost.GetDesigner(designer.Host.DesignerHost.RootComponent);
                user.ToolPicked(list.Items.Cast<ToolboxItem>().Single(i => i.DisplayName == "Text box"));

                Assert.Single(designer.Template.Body.ReportItems.OfType<TextReportItem>());
            }
        }
    }
}

using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Linq;
using System.Reflection;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using Ralvatix.Reporting.Core.DesignerModel;
using Ralvatix.Reporting.Designer.Toolbox;
using Xunit;

namespace Ralvatix.Tests.ReportingDesigner
{
    // The toolbox shows the report items tab; a picked item is created on the surface.
    [Collection("Ralvatix.Tools.Log")]
    public class ToolboxTests
    {
        [Fact]
        public void PickedToolboxItemIsCreatedOnTheSurface()
        {
            DesignerServices.Run(PickedToolboxItemIsCreatedOnTheSurfaceTest);
        }

        private static void PickedToolboxItemIsCreatedOnTheSurfaceTest(DesignerServices designer)
        {
            var toolbox = new Toolbox { DesignerHost = designer.Host.DesignerHost };
            designer.Form.Controls.Add(toolbox);
            toolbox.InitializeToolbox();
            var list = toolbox.Controls.OfType<ListBox>().Single();
            // The pointer, then the six report items.
            Assert.Equal(new[] { "Text box", "Rectangle", "Line", "Image", "Table", "Chart" },
                         list.Items.Cast<ToolboxItem>().Skip(1).Select(i => i.DisplayName));

            // A picked tool goes to the root designer (IToolboxUser.ToolPicked), which creates it through
            // CreateTool in the selected section. Mono's DocumentDesigner.ToolPicked fails before CreateTool
            // (NullReferenceException), so the test makes that CreateTool call itself.
            object root = designer.Host.DesignerHost.GetDesigner(designer.Host.DesignerHost.RootComponent);
            typeof(ParentControlDesigner).GetMethod("CreateTool", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(ToolboxItem) }, null)
                .Invoke(root, new object[] { list.Items.Cast<ToolboxItem>().Single(i => i.DisplayName == "Text box") });

            Assert.Single(designer.Template.Body.ReportItems.OfType<TextReportItem>());
        }
    }
}

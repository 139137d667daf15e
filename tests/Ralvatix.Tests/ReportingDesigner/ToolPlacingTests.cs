using System;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.Reporting.Core.DesignerModel;
using Ralvatix.Reporting.Designer.Toolbox;
using Xunit;

namespace Ralvatix.Tests.ReportingDesigner
{
    // A report item chosen in the "Report items" window (the editor's IToolboxService, as 032 registers it) is
    // placed by a click on the report body: Mono's designer asks the toolbox for the chosen tool twice per drop.
    [Collection("Ralvatix.Tools.Log")]
    public class ToolPlacingTests
    {
        [Fact]
        public void TextBoxChosenInTheReportItemsWindowIsPlacedByAClickOnTheBody()
        {
            DesignerServices.Run(TextBoxChosenInTheReportItemsWindowIsPlacedByAClickOnTheBodyTest);
        }

        private static void TextBoxChosenInTheReportItemsWindowIsPlacedByAClickOnTheBodyTest(DesignerServices designer)
        {
            var toolbox = new Toolbox { DesignerHost = designer.Host.DesignerHost };
            designer.Manager.AddService(typeof(IToolboxService), toolbox);
            toolbox.Controls.OfType<ListBox>().Single().SelectedIndex = 1; // Text box
            Control body = designer.Section("Body");
            foreach (int message in new[] { 0x201, 0x202 }) // WM_LBUTTONDOWN, WM_LBUTTONUP at (20, 20)
            {
                Message m = Message.Create(body.Handle, message, IntPtr.Zero, (IntPtr)((20 << 16) | 20));
                body.WindowTarget.OnMessage(ref m);
            }

            Assert.Single(designer.Template.Body.ReportItems.OfType<TextReportItem>());
            Assert.Null(toolbox.GetSelectedToolboxItem());
        }
    }
}

using System;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.Reporting.Core.DesignerModel;
using Xunit;

namespace Ralvatix.Tests.ReportingDesigner
{
    // Job 1: a report template on the design surface; an item added there lands in the template.
    [Collection("Ralvatix.Tools.Log")]
    public class DesignSurfaceTests : IDisposable
    {
        private readonly DesignerServices designer = new DesignerServices();

        public void Dispose()
        {
            designer.Dispose();
        }

        [Fact]
        public void ItemAddedOnTheSurfaceLandsInTheTemplate()
        {
            designer.Open();
            int changes = 0;
            designer.Manager.ReportTemplateChanged += (s, e) => changes++;
            Assert.Equal(new[] { "Header", "Body", "Footer" }, designer.Root.Controls.Cast<Control>().Select(c => c.Name));

            IDesignerHost host = designer.Host.DesignerHost;
            Type textBoxType = typeof(Ralvatix.Reporting.Designer.AssemblyInitializer).Assembly.GetType("Ralvatix.Reporting.Designer.Controls.ReportTextBoxControl");
            var textBox = (Control)host.CreateComponent(textBoxType);
            var map = (Ralvatix.Reporting.Core.DesignerModel.Services.IViewPresenterMapService)host.GetService(typeof(Ralvatix.Reporting.Core.DesignerModel.Services.IViewPresenterMapService));
            foreach (object err in designer.Host.HostSurface.LoadErrors) Console.WriteLine("DBG err " + err);
            Console.WriteLine("DBG mapped " + map.ViewPresenterMap.ContainsKey((IModelItemView)textBox) + " count " + map.ViewPresenterMap.Count);
            designer.Section("Body").Controls.Add(textBox);
            Console.WriteLine("DBG body items " + designer.Template.Body.ReportItems.Count + " parent " + textBox.Parent);

            TextReportItem item = designer.Template.Body.ReportItems.OfType<TextReportItem>().Single();
            Assert.Equal(textBox.Name, item.Name);
            Assert.True(changes > 0);
        }
    }
}

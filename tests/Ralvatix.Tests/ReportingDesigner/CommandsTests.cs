/*
 * Checks that a designer command runs its handler only after one is registered and that a second
 * registration for the same command is refused. It also checks that the initializer, run by the
 * first DesignerServices, maps report models to their views, builds the toolbox's report-items tab
 * and adds a chart entry to the deserialization action map. The checks reach internal members by
 * reflection.
 */
using System;
using System.Linq;
using System.Reflection;
using Ralvatix.Reporting.Core.DesignerModel;
using Ralvatix.Reporting.Core.DesignerModel.Chart;
using Ralvatix.Reporting.Designer.Designer;
using Ralvatix.Reporting.Designer.Toolbox;
using Xunit;

namespace Ralvatix.Tests.ReportingDesigner
{
    // Designer commands run their registered handler; the initializer registers what the loader and toolbox use.
    [Collection("Ralvatix.Tools.Log")]
    public class CommandsTests
    {
        /// <summary>
        /// The entry is non-public and static, so it is looked up by name; if it is renamed or its
        /// signature changes, GetMethod returns null and this call throws.
        /// </summary>
        private static void Invoke(DesignerCommand command)
        {
            // The context menus of the surface call this internal entry.
            typeof(DesignerCommandHandlersRegistrator).GetMethod("Invoke", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { command });
        }

        [Fact]
        public void CommandRunsItsHandlerOnceRegisteredAndOnlyOnce()
        {
            int shown = 0;
            // Invoked before any handler exists: the later count of 1 requires this call neither
            // to throw nor to run anything.
            Invoke(DesignerCommand.OpenParametersWindow);
            DesignerCommandHandlersRegistrator.Register(DesignerCommand.OpenParametersWindow, () => shown++);
            Invoke(DesignerCommand.OpenParametersWindow);
            Assert.Equal(1, shown);
            // A command takes one handler only: registering again for the same command must throw
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => DesignerCommandHandlersRegistrator.Register(DesignerCommand.OpenParametersWindow, () => { }));
        }

        [Fact]
        public void InitializerRegistersViewsToolboxTabAndChartFixUp()
        {
            // Building DesignerServices runs the designer's initializer once for the domain, which
            // sets up everything asserted below.
            using (var designer = new DesignerServices())
            {
                Assert.Equal("ReportControl", MVPRegistrator.GetView(new ReportTemplate(designer.Services)).Name);
                Assert.Equal("ReportChart", MVPRegistrator.GetView(new ChartReportItem()).Name);
                // ToolboxManager is not referenced directly, so its static GetToolbox is fetched
                // by name from the assembly that defines ToolboxTab.
                var toolbox = (System.Collections.IEnumerable)typeof(ToolboxTab).Assembly.GetType("Ralvatix.Reporting.Designer.Toolbox.ToolboxManager").GetMethod("GetToolbox").Invoke(null, null);
                ToolboxTab tab = toolbox.Cast<ToolboxTab>().Single(t => t.Name == "ReportItems");
                // The pointer, then the six report items.
                Assert.Equal(7, tab.TabToolItems.Count);
                Type service = typeof(DesignerCommand).Assembly.GetType("Ralvatix.Reporting.Designer.Designer.DeserializationActionService");
                // The map is a private static dictionary keyed by report item type.
                var actions = (System.Collections.IDictionary)service.GetField("m_reportItemActionMap", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                Assert.True(actions.Contains(typeof(ChartReportItem)));
            }
        }
    }
}

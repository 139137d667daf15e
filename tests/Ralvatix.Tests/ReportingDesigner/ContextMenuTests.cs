using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Ralvatix.Reporting.Core.DesignerModel;
using Ralvatix.Reporting.Designer.Designer;
using Xunit;

namespace Ralvatix.Tests.ReportingDesigner
{
    // The surface's context menu (ReportMenuCommandService), as a right click on the selection shows it.
    [Collection("Ralvatix.Tools.Log")]
    public class ContextMenuTests
    {
        [Fact]
        public void ItemAndSectionMenusRunTheirCommands()
        {
            DesignerServices.Run(ItemAndSectionMenusRunTheirCommandsTest);
        }

        private static void ItemAndSectionMenusRunTheirCommandsTest(DesignerServices designer)
        {
            var invoked = new List<DesignerCommand>();
            foreach (DesignerCommand command in new[] { DesignerCommand.ShowPropertiesWindow, DesignerCommand.OpenDataSourcesWindow })
            {
                DesignerCommand c = command;
                DesignerCommandHandlersRegistrator.Register(c, () => invoked.Add(c));
            }
            IDesignerHost host = designer.Host.DesignerHost;
            Control body = designer.Section("Body");
            var first = (Control)host.CreateComponent(DesignSurfaceTests.ViewType("ReportTextBoxControl"));
            var second = (Control)host.CreateComponent(DesignSurfaceTests.ViewType("ReportTextBoxControl"));
            body.Controls.Add(first);
            body.Controls.Add(second);
            var selection = (ISelectionService)host.GetService(typeof(ISelectionService));

            selection.SetSelectedComponents(new object[] { first });
            ToolStripDropDown menu = ShowMenu(host);
            Assert.Subset(new HashSet<string>(Texts(menu)), new HashSet<string> { "Bring to front", "Send to back", "Select Body", "Select report", "Cut", "Copy", "Paste", "Delete", "Properties" });
            // Bring to front and send to back are offered, but Mono's designer registers no command for them
            // (only cut, copy, paste, delete and select all), so they do nothing here.
            Click(menu, "Select Body");
            Assert.Same(body, selection.PrimarySelection);
            selection.SetSelectedComponents(new object[] { first });
            Click(ShowMenu(host), "Properties");
            Click(ShowMenu(host), "Delete");
            Assert.Equal(new[] { second.Name }, designer.Template.Body.ReportItems.Select(i => i.Name));

            // Copy and paste go through the report's serialization service: the copy is a new item with a name of its own.
            selection.SetSelectedComponents(new object[] { second });
            Click(ShowMenu(host), "Copy");
            // A line dragged as a copy in between is serialized into a store of its own; the paste still brings the text box.
            var line = (Control)host.CreateComponent(DesignSurfaceTests.ViewType("ReportLine"));
            body.Controls.Add(line);
            var serializer = (ComponentSerializationService)host.GetService(typeof(ComponentSerializationService));
            serializer.Serialize(serializer.CreateStore(), line);
            Click(ShowMenu(host), "Paste");
            Assert.Equal(2, designer.Template.Body.ReportItems.OfType<TextReportItem>().Select(i => i.Name).Distinct().Count());
            Assert.Single(designer.Template.Body.ReportItems.OfType<LineReportItem>());

            selection.SetSelectedComponents(new object[] { body });
            menu = ShowMenu(host);
            Assert.Equal(new[] { "Select report", "Paste", "Data sources", "Properties" }, Texts(menu));
            Click(menu, "Data sources");
            Click(ShowMenu(host), "Select report");
            Assert.Same(host.RootComponent, selection.PrimarySelection);
            Assert.Equal(new[] { "ShowPropertiesWindow", "OpenDataSourcesWindow" }, invoked.Select(c => c.ToString()));
        }

        // Right click on the selection: the designer service asks the menu service for the selection menu.
        private static ToolStripDropDown ShowMenu(IDesignerHost host)
        {
            var commands = (IMenuCommandService)host.GetService(typeof(IMenuCommandService));
            commands.ShowContextMenu(MenuCommands.SelectionMenu, 0, 0);
            return ShownMenu();
        }

        internal static ToolStripDropDown ShownMenu()
        {
            // The menu service builds and shows a new ContextMenuStrip; Mono's ToolStripManager lists every tool strip made.
            var strips = (List<WeakReference>)typeof(ToolStripManager).GetField("toolstrips", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            return strips.Select(r => r.Target).OfType<ContextMenuStrip>().Last(s => s.Visible);
        }

        [Fact]
        public void SelectedTableCellsAreMergedAndSplitFromTheMenu()
        {
            DesignerServices.Run(SelectedTableCellsAreMergedAndSplitFromTheMenuTest);
        }

        private static void SelectedTableCellsAreMergedAndSplitFromTheMenuTest(DesignerServices designer)
        {
            IDesignerHost host = designer.Host.DesignerHost;
            var table = (TableLayoutPanel)host.CreateComponent(DesignSurfaceTests.ViewType("ReportTable"));
            designer.Section("Body").Controls.Add(table);
            Control left = table.GetControlFromPosition(0, 0), right = table.GetControlFromPosition(1, 0);
            var selection = (ISelectionService)host.GetService(typeof(ISelectionService));
            selection.SetSelectedComponents(new object[] { left, right });

            // A right click on a cell: its designer offers merge or split, then the selection menu opens.
            ToolStripDropDown menu = RightClick(host, left);
            Assert.Equal("Merge cells", Texts(menu)[0]);
            Click(menu, "Merge cells");
            Control merged = table.GetControlFromPosition(0, 0);
            Assert.Equal(2, table.GetColumnSpan(merged));

            selection.SetSelectedComponents(new object[] { merged });
            menu = RightClick(host, merged);
            Click(menu, "Split cells");
            Assert.Equal(1, table.GetColumnSpan(table.GetControlFromPosition(0, 0)));
            Assert.NotNull(table.GetControlFromPosition(1, 0));
        }

        private static ToolStripDropDown RightClick(IDesignerHost host, Control control)
        {
            object cellDesigner = host.GetDesigner(control);
            cellDesigner.GetType().GetMethod("OnContextMenu", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(cellDesigner, new object[] { 0, 0 });
            return ShownMenu();
        }

        internal static string[] Texts(ToolStripDropDown menu)
        {
            return menu.Items.Cast<ToolStripItem>().Where(i => !(i is ToolStripSeparator)).Select(i => i.Text).ToArray();
        }

        internal static void Click(ToolStripDropDown menu, string text)
        {
            menu.Items.Cast<ToolStripItem>().Single(i => i.Text == text).PerformClick();
            menu.Close();
        }
    }
}

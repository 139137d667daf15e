using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Ralvatix.Tests.ReportingDesigner
{
    // The report editor's input: a mouse press and release on the report body, as the designer's window target takes
    // them (Mono's ControlDesigner does not implement InheritanceAttribute, which the report's hit test reads), a drag
    // over a section, and the report items window's toolbox once an editor hands it its designer host.
    [Collection("Ralvatix.Tools.Log")]
    public class DesignerInputTests
    {
        [Fact]
        public void MouseClickOnTheReportBodyReachesTheDesigner()
        {
            DesignerServices.Run(MouseClickOnTheReportBodyReachesTheDesignerTest);
        }

        private static void MouseClickOnTheReportBodyReachesTheDesignerTest(DesignerServices designer)
        {
            foreach (Control control in new[] { designer.Root, designer.Section("Body") })
                foreach (int message in new[] { 0x201, 0x202 }) // WM_LBUTTONDOWN, WM_LBUTTONUP at (10, 10)
                {
                    Message m = Message.Create(control.Handle, message, IntPtr.Zero, (IntPtr)((10 << 16) | 10));
                    control.WindowTarget.OnMessage(ref m);
                }
        }

        [Fact]
        public void ItemDraggedOverTheReportBodyMayBeDroppedThere()
        {
            DesignerServices.Run(ItemDraggedOverTheReportBodyMayBeDroppedThereTest);
        }

        private static void ItemDraggedOverTheReportBodyMayBeDroppedThereTest(DesignerServices designer)
        {
            // Mono's designer moves a selected item by a drag; the section's designer answers its drag-over.
            var over = new DragEventArgs(new DataObject(), 0, 10, 10, DragDropEffects.Move, DragDropEffects.None);
            typeof(Control).GetMethod("OnDragOver", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(designer.Section("Body"), new object[] { over });
            Assert.Equal(DragDropEffects.Move, over.Effect);
        }

        [Fact]
        public void ReportItemsWindowListsTheItemsOnceAnEditorHandsItsHost()
        {
            DesignerServices.Run(ReportItemsWindowListsTheItemsOnceAnEditorHandsItsHostTest);
        }

        private static void ReportItemsWindowListsTheItemsOnceAnEditorHandsItsHostTest(DesignerServices designer)
        {
            // As 032's report editor sets the shared toolbox of its "Report items" window.
            var toolbox = new Ralvatix.Reporting.Designer.Toolbox.Toolbox { DesignerHost = designer.Host.DesignerHost };
            Assert.Equal(new[] { "Text box", "Rectangle", "Line", "Image", "Table", "Chart" },
                         toolbox.Controls.OfType<ListBox>().Single().Items.Cast<System.Drawing.Design.ToolboxItem>().Skip(1).Select(i => i.DisplayName));
        }
    }
}

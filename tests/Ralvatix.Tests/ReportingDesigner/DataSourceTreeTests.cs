/*
 * Drives the designer's data-source editor with a fake provider whose descriptors each expose a
 * one-table schema. The tree must list each source with its columns and rebuild when the provider
 * raises its change event. A second test fakes a field dropped from that tree onto a table's
 * detail cell. It builds the drag payload, calls the cell designer's protected OnDragDrop, and
 * then checks the data set name and the header, detail and footer texts written to the view and
 * the model.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TextReportItem = Ralvatix.Reporting.Core.DesignerModel.TextReportItem;
using Ralvatix.Reporting.Core.DesignerModel.Table;
using Ralvatix.Reporting.Designer.DataSource;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Parameters;
using Xunit;

namespace Ralvatix.Tests.ReportingDesigner
{
    // The data-source tree lists the provider's sources with their fields and follows its changes.
    [Collection("Ralvatix.Tools.Log")]
    public class DataSourceTreeTests
    {
        // A data source of the project as a connector describes it: its schema is one table.
        private sealed class TableSource : DataSourceDescriptor
        {
            /// <summary>
            /// Holds columns only, never rows; QuerySchema returns a clone, so a caller cannot
            /// alter it.
            /// </summary>
            private readonly DataTable m_schema;

            /// <summary>
            /// Each column becomes a double column in the order given: ("Boiler", "Pressure",
            /// "Temperature") gives a table named Boiler with two columns, which the tree shows as
            /// two field nodes.
            /// </summary>
            public TableSource(string name, params string[] columns)
                : base(name, false)
            {
                m_schema = new DataTable(name);
                foreach (string column in columns)
                    m_schema.Columns.Add(column, typeof(double));
            }

            public override object Owner { get; set; }

            protected override DataTable QuerySchema(ParameterValuesCollection parameters, bool fullRefresh)
            {
                return m_schema.Clone();
            }

            public override DataSource CreateDataSource(IDataSourcesAndParametersRuntimeProvider dataRuntimeProvider)
            {
                // Only descriptors and schemas are needed here; code asking for live data would
                // fail the test with NotSupportedException.
                throw new NotSupportedException();
            }

            public override void AcceptVisitor(Ralvatix.Tools.TreeWalking.Visitor visitor)
            {
            }
        }

        /// <summary>
        /// A minimal provider with a mutable list of sources, no parameters, and a data-source
        /// change event that the test raises by hand.
        /// </summary>
        private sealed class Provider : IDataSourcesAndParametersDescriptorsProvider
        {
            public readonly List<DataSourceDescriptor> Sources = new List<DataSourceDescriptor>();

            public IDataSourceDescriptorsCollection DataSourceDescriptors
            {
                // A new collection wraps Sources on each read, so an added source appears on the
                // next read, but only the change event makes the editor read again.
                get { return new DataSourceDescriptorsCollection(Sources); }
            }

            public IParameterDescriptorsCollection ParameterDescriptors
            {
                get { return new ParameterDescriptorsCollection(new List<IParameterDescriptor>()); }
            }

            public event EventHandler DataSourceDescriptorsChanged;

            /// <summary>
            /// Empty accessors discard handlers, since parameters never change in these tests.
            /// </summary>
            public event EventHandler ParametersDescriptorsChanged { add { } remove { } }

            public void Changed()
            {
                // Raised without a null check, so it must only be called after the editor has
                // subscribed by taking this provider; before that it throws
                // NullReferenceException.
                DataSourceDescriptorsChanged(this, EventArgs.Empty);
            }

            public DataSource CreateDataSource(DataSourceDescriptor dataSourceDescriptor, IDataSourcesAndParametersRuntimeProvider dataRuntimeProvider)
            {
                throw new NotSupportedException();
            }

            public IDataSourcesAndParametersRuntimeProvider GetRuntimeProvider()
            {
                return null;
            }

            public void AdviceToDataProvider()
            {
            }
        }

        [Fact]
        public void TreeListsSourcesWithTheirFieldsAndRefreshesOnChange()
        {
            // RunIsolated is used because the test builds its own form and needs no design
            // surface.
            DesignerServices.RunIsolated(TreeListsSourcesWithTheirFieldsAndRefreshesOnChangeTest);
        }

        private static void TreeListsSourcesWithTheirFieldsAndRefreshesOnChangeTest()
        {
            var provider = new Provider();
            provider.Sources.Add(new TableSource("Boiler", "Pressure", "Temperature"));
            using (var form = new Form())
            {
                var editor = new ReportDataSourceEditor { Dock = DockStyle.Fill };
                form.Controls.Add(editor);
                form.Show();
                editor.Provider = provider;
                TreeView tree = editor.Controls.OfType<TreeView>().Single();
                TreeNode source = tree.Nodes.Cast<TreeNode>().Single();
                Assert.Equal("Boiler", source.Text);
                // The fields sit one level below the source: under its first child node, not
                // directly under the source node.
                Assert.Equal(new[] { "Pressure", "Temperature" }, source.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));

                provider.Sources.Add(new TableSource("Pump", "Flow"));
                // After the change event the tree holds both sources, in list order.
                provider.Changed();
                Assert.Equal(new[] { "Boiler", "Pump" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
            }
        }

        [Fact]
        public void FieldDroppedOnATableCellFillsTheColumn()
        {
            DesignerServices.Run(FieldDroppedOnATableCellFillsTheColumnTest);
        }

        private static void FieldDroppedOnATableCellFillsTheColumnTest(DesignerServices designer)
        {
            var host = designer.Host.DesignerHost;
            Control body = designer.Section("Body");
            body.Controls.Add((Control)host.CreateComponent(DesignSurfaceTests.ViewType("ReportTable")));
            var table = body.Controls.OfType<TableLayoutPanel>().Single();
            // HeaderRowsCount is the index of the first detail row: with one header row, details
            // is 1, so the cell below is column 1 of the first detail row.
            int details = (int)table.GetType().GetProperty("HeaderRowsCount").GetValue(table);
            Control cell = table.GetControlFromPosition(1, details);

            // The tree's drag data: a column of a source's table, wrapped as DoDragDrop wraps it.
            Assembly designerAssembly = typeof(ReportDataSourceEditor).Assembly;
            // As the assertions below bear out, the first argument becomes the table's data set
            // and the second the field name.
            object field = Activator.CreateInstance(designerAssembly.GetType("Ralvatix.Reporting.Designer.DataSource.DropingDataSource"), "Production", "Tons", typeof(double));
            // The designer's own DataObject is wrapped in a Windows Forms DataObject.
            var data = new System.Windows.Forms.DataObject(new Ralvatix.Reporting.Designer.DataSource.DataObject(field));
            object cellDesigner = host.GetDesigner(cell);
            cellDesigner.GetType().GetMethod("OnDragDrop", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(cellDesigner, new object[] { new DragEventArgs(data, 0, 0, 0, DragDropEffects.Move, DragDropEffects.Move) });

            // The table takes the field's table as its data set; the header above gets the field name,
            // the footer below its sum, the cell the field.
            TableReportItem item = designer.Template.Body.ReportItems.OfType<TableReportItem>().Single();
            Assert.Equal("Production", item.DataSetName);
            Assert.Equal("=Fields!Tons.Value", Text(table.GetControlFromPosition(1, details)));
            Assert.Equal("Tons", Text(table.GetControlFromPosition(1, 0)));
            // The footer is the table's last row, RowCount - 1; its sum names the data set
            // explicitly.
            Assert.Equal("=Sum(Fields!Tons.Value, \"Production\")", Text(table.GetControlFromPosition(1, table.RowCount - 1)));
            // The drop must also reach the model: the table item gains a text item holding the
            // field expression.
            Assert.Contains(item.ReportItems.OfType<TextReportItem>(), t => t.Value == "=Fields!Tons.Value");
        }

        private static string Text(Control cell)
        {
            // The cell's control type is not referenced here, so its Value property is read by
            // reflection.
            return (string)cell.GetType().GetProperty("Value").GetValue(cell);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.Reporting.Designer.DataSource;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Parameters;
using Xunit;

namespace Ralvatix.Tests.ReportingDesigner
{
    // Job 4: the data-source tree lists the provider's sources with their fields and follows its changes.
    [Collection("Ralvatix.Tools.Log")]
    public class DataSourceTreeTests
    {
        // A data source of the project as a connector describes it: its schema is one table.
        private sealed class TableSource : DataSourceDescriptor
        {
            private readonly DataTable m_schema;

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
                throw new NotSupportedException();
            }

            public override void AcceptVisitor(Ralvatix.Tools.TreeWalking.Visitor visitor)
            {
            }
        }

        private sealed class Provider : IDataSourcesAndParametersDescriptorsProvider
        {
            public readonly List<DataSourceDescriptor> Sources = new List<DataSourceDescriptor>();

            public IDataSourceDescriptorsCollection DataSourceDescriptors
            {
                get { return new DataSourceDescriptorsCollection(Sources); }
            }

            public IParameterDescriptorsCollection ParameterDescriptors
            {
                get { return new ParameterDescriptorsCollection(new List<IParameterDescriptor>()); }
            }

            public event EventHandler DataSourceDescriptorsChanged;

            public event EventHandler ParametersDescriptorsChanged { add { } remove { } }

            public void Changed()
            {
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
                Assert.Equal(new[] { "Pressure", "Temperature" }, source.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));

                provider.Sources.Add(new TableSource("Pump", "Flow"));
                provider.Changed();
                Assert.Equal(new[] { "Boiler", "Pump" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
            }
        }
    }
}

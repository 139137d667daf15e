/*
 * Runs an aggregate table against a live host and checks what it yields. Each test hands a
 * scenario name ("Verify" or "Query") to AggregateTableHostRunner through HostRunner.InDomain, and
 * reads back the string facts the runner recorded. CreateTable builds one project for both
 * scenarios: tagged objects Obj1 and Obj2, a history group "G" recording Obj1's T.Value, a report
 * on Obj1, and a ComplexDataSource2Descriptor whose columns come from the scenario's specs. It
 * leaves the node, tag, report and descriptor in fields for the scenario that follows. Verify
 * counts verification troubles before and after Obj2 is removed, while Query leaves design mode,
 * writes history and a live value, and reads the table once and then 32 times in parallel.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.DataSources;
using Ralvatix.ObjectModel.HistoricalService;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Reports;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.DateTimeTools;
using Xunit;

namespace Ralvatix.Tests.DataSources
{
    /// <summary>
    /// The aggregate table at run time: a report presentation on Obj1 holds the table; the host runs the initializers
    /// of the report, history and data-source plug-ins, and the history comes from the item's real HistoricalManager.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class AggregateTableRuntimeTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own temp folder, named with a GUID; Dispose deletes it with
        /// everything in it.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "aggregate-" + Guid.NewGuid().ToString("N"));

        public AggregateTableRuntimeTests() { Directory.CreateDirectory(folder); }
        public void Dispose() { Directory.Delete(folder, true); }

        [Fact]
        public void VerifyReportsEachLocatorThatNoLongerResolves()
        {
            // The dictionary holds every Fact the runner recorded, keyed by the name given to
            // Fact.
            IDictionary<string, string> facts = HostRunner.InDomain<AggregateTableHostRunner>(runner => runner.Run(folder, "Verify"));

            // An empty string means the verifier found no trouble while Obj2 still exists.
            Assert.Equal("", facts["resolved"]);
            // Both columns hold a locator on Obj2, so its removal gives exactly two troubles, each
            // naming Obj2 in its details.
            Assert.Equal("DataSourceDescriptorTrouble:True,DataSourceDescriptorTrouble:True", facts["deleted"]);
        }

        [Fact]
        public void TableHoldsTheLiveValueAndTheAggregatesOfTheLastHourPerAttribute()
        {
            IDictionary<string, string> facts = HostRunner.InDomain<AggregateTableHostRunner>(runner => runner.Run(folder, "Query"));

            Assert.Equal("True", facts["init"]);
            // Names and order follow the specs in Query, and every column was built with
            // TypeCode.Double.
            Assert.Equal("Live:Double,Max:Double,Middle:Double,First:Double", facts["columns"]);
            // One row per locator index: T.Other's live value, then the maximum, mean and first point of T.Value's pen
            // over the last hour; T.Other has no pen (null), and the shorter columns give null in the second row.
            Assert.Equal("8|7|5|3;|||", facts["rows"]);
            // Each of the 32 parallel queries returned exactly two rows.
            Assert.Equal("32", facts["parallel"]);
        }
    }

    public class AggregateTableHostRunner : HostRunner
    {
        public string[] Run(string folder, string scenario)
        {
            // The host is started on the test folder with the listed assemblies; the "init" fact
            // must read "True".
            Fact("init", StartHost(folder, "AggregateTable", "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel",
                "Ralvatix.ObjectModel.AlarmService", "Ralvatix.ObjectModel.ScheduleServiceInterfaces", "Ralvatix.ObjectModel.ScheduleService",
                "Ralvatix.Tools.Scripting", "Ralvatix.Reporting.Core", "Ralvatix.ObjectModel.Reports", "Ralvatix.ObjectModel.HistoricalService",
                "Ralvatix.ObjectModel.DataSources"));
            // Hands the scenario name on to RunScenario, which returns the runner's result.
            return RunScenario(folder, scenario);
        }

        private static AttributeValue Point(double value, DateTime time)
        {
            // Each history point carries the same quality and stores its time as ticks.
            return new AttributeValue(value) { LastChangingTime = time.Ticks, Quality = 0xC0 };
        }

        /// <summary>
        /// Set by CreateTable and read by Verify and Query, so CreateTable has to run first.
        /// </summary>
        private ObjectTreeNode m_node;
        private ObjectTreeNode m_second;
        private TagDescriptor m_tag;
        private ReportPresentation m_report;
        private DataSourceDescriptor m_descriptor;

        /// <summary>Obj1 (tag T: Value with a pen in G, Other), a report on it holding the table "Table" with the given columns
        /// (name, locators, from history, aggregate).</summary>
        private void CreateTable(string file, Func<AttributeDescriptorLocator, AttributeDescriptorLocator, AttributeDescriptorLocator, object[][]> columnsOf)
        {
            Project.Create(file);
            LocalProjectItem library = LocalProjectItem.Create("Lib", ProjectItemType.Library);
            Project.Instance.ProjectItems.Add(library);
            var type = new TagDescriptorType();
            type.AttributeDescriptors.Add(new AttributeDescriptor("Value", "Value", AttributeValue.TypeCode.Double, 0.0));
            type.AttributeDescriptors.Add(new AttributeDescriptor("Other", "Other", AttributeValue.TypeCode.Double, 0.0));
            var typeNode = new TagDescriptorTypeTreeNode("Analog", type);
            library.GetTreeByTreeId(TagDescriptorTypeTree.TreeId).RootNode.Nodes.Add(typeNode);
            LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            TaggedObject taggedObject = TaggedObject.Create();
            var tag = new TagDescriptor("T", typeNode.StoredObject);
            taggedObject.TagDescriptors.Add(tag);
            // Obj1 is the node that gets the history source and the report.
            ObjectTreeNode node = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode.AddTaggedObject("Obj1", taggedObject);
            TaggedObject second = TaggedObject.Create();
            second.TagDescriptors.Add(new TagDescriptor("T", typeNode.StoredObject));
            var secondTag = second.TagDescriptors[0];
            // Obj2 has its own tag T, so a locator can point at a second node that Verify later
            // removes.
            m_second = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode.AddTaggedObject("Obj2", second);

            var manager = (HistoricalManager)item.GetService(typeof(IHistoricalManager));
            IHistorySettingsGroup group = new HistorySettingsGroupBuilder("G") { FlushPeriod = TimeSpan.FromMilliseconds(200) }.CreateSettingsGroup();
            manager.HistorySettingsGroups.Add(group);
            // Only Obj1's T.Value is recorded in group G; neither Other nor Obj2 has a history
            // source.
            manager.HistorySources.Add(new HistorySource(ObjectTreeNodeLocator.Create(node), "T", "Value", group.Id));

            // First throws if the report wizard is not registered, so this also checks the reports
            // plug-in initialized.
            NewPresentationWizard wizard = WizardBase.GetWizards(NewPresentationWizard.WizardCategory).OfType<NewPresentationWizard>()
                .First(w => w.GetType().Name == "NewReportPresentationWizard");
            var report = (ReportPresentation)wizard.AddItem("Rep1", taggedObject);

            // The descriptor and column types are found by full name, and passing true makes
            // GetType throw at once if either name is wrong.
            Assembly dataSources = typeof(AggregateType).Assembly;
            Type descriptorType = dataSources.GetType("Ralvatix.ObjectModel.DataSources.ComplexDataSource2Descriptor", true);
            Type columnType = dataSources.GetType("Ralvatix.ObjectModel.DataSources.ColumnSettings", true);
            var descriptor = (DataSourceDescriptor)Activator.CreateInstance(descriptorType, "Table", report);
            AttributeDescriptorLocator value = AttributeDescriptorLocator.Load(tag, "Value", node, PathType.Absolute);
            AttributeDescriptorLocator other = AttributeDescriptorLocator.Load(tag, "Other", node, PathType.Absolute);
            // The time window covers one hour, with no rounding.
            var lastHour = new DateTimeInterval(1, DateTimeUnit.Hour, DateTimeRounding.None, 1, DateTimeUnit.Hour);
            // Constructor arguments in order: name, value type, locators, read from history,
            // aggregate, window, settings group "G", and three nulls.
            Func<string, AttributeDescriptorLocator[], bool, AggregateType, object> column = (name, locators, trend, aggregate) =>
                Activator.CreateInstance(columnType, name, AttributeValue.TypeCode.Double, locators, trend, aggregate, lastHour, "G", null, null, null);
            // Each spec row is { name, locators, from history, aggregate }; the callback gets
            // Obj1's Value and Other locators and Obj2's Value locator.
            object[][] specs = columnsOf(value, other, AttributeDescriptorLocator.Load(secondTag, "Value", m_second, PathType.Absolute));
            // The array's element type is ColumnSettings rather than object, to match the Columns
            // property it is assigned to.
            Array columns = Array.CreateInstance(columnType, specs.Length);
            for (int i = 0; i < specs.Length; i++)
                columns.SetValue(column((string)specs[i][0], (AttributeDescriptorLocator[])specs[i][1], (bool)specs[i][2], (AggregateType)specs[i][3]), i);
            descriptorType.GetProperty("Columns").SetValue(descriptor, columns, null);
            m_node = node;
            m_tag = tag;
            m_report = report;
            m_descriptor = descriptor;
        }

        private void Verify(string file)
        {
            CreateTable(file, (value, other, second) => new[]
            {
                new object[] { "A", new[] { value, second }, false, AggregateType.First },
                new object[] { "B", new[] { other, second }, true, AggregateType.Sum }
            });
            Ralvatix.Tools.VerificationServices.VerificationManager manager = Ralvatix.Tools.VerificationServices.VerificationManager.Instance;
            Func<string> troubles = () =>
            {
                // Cleared before each run so the second fact holds only the troubles found after
                // the removal.
                manager.TroubleGroups.Clear();
                manager.Verify(m_descriptor);
                // Each trouble becomes "TypeName:True" or "TypeName:False", depending on whether
                // its details mention Obj2.
                return string.Join(",", manager.TroubleGroups.Cast<Ralvatix.Tools.VerificationServices.TroubleGroup>()
                    .SelectMany(group => group.Troubles.Cast<Ralvatix.Tools.VerificationServices.Trouble>())
                    .Select(trouble => trouble.GetType().Name + ":" + trouble.Details.Contains("Obj2")));
            };
            Fact("resolved", troubles());
            // Obj2 deleted: each of its two locators no longer resolves.
            m_second.Parent.Nodes.Remove(m_second);
            Fact("deleted", troubles());
        }

        private void Query(string file)
        {
            CreateTable(file, (value, other, second) => new[]
            {
                new object[] { "Live", new[] { other }, false, AggregateType.First },
                new object[] { "Max", new[] { value }, true, AggregateType.Maximum },
                new object[] { "Middle", new[] { value, other }, true, AggregateType.Middle },
                new object[] { "First", new[] { value, other }, true, AggregateType.First }
            });
            ObjectTreeNode node = m_node;
            ReportPresentation report = m_report;
            DataSourceDescriptor descriptor = m_descriptor;
            Project.Instance.Save();
            // Queries are made with design mode off; the finally block turns it back on even if a
            // step throws.
            Project.Instance.IsDesignMode = false;
            try
            {
                // Taking the time once keeps all three points at -30, -20 and -10 minutes, inside
                // the one-hour window, so Max is 7, Middle is (3 + 7 + 5) / 3 = 5 and First is 3.
                DateTime now = DateTime.UtcNow;
                HistoricalServiceHelper.AppendRange(node, "T", "Value", "G", new[]
                {
                    Point(3.0, now.AddMinutes(-30)), Point(7.0, now.AddMinutes(-20)), Point(5.0, now.AddMinutes(-10))
                });
                ((ITaggedObjectTreeNode)node).DataAccess.SetValue("T", "Other", new AttributeValue(8.0));

                // The data source is created for the report's Report and queried once for its
                // table.
                DataSource dataSource = descriptor.CreateDataSource(report.Report);
                DataTable table = dataSource.QueryTable();
                Fact("columns", string.Join(",", table.Columns.Cast<DataColumn>().Select(c => c.ColumnName + ":" + c.DataType.Name)));
                // Rows are joined with ";" and cells with "|". The invariant culture prints 8.0 as
                // "8", and null or DBNull cells become empty strings.
                Fact("rows", string.Join(";", table.Rows.Cast<DataRow>().Select(row =>
                    string.Join("|", row.ItemArray.Select(cell => Convert.ToString(cell, System.Globalization.CultureInfo.InvariantCulture))))));
                dataSource.Dispose();
                // The scheme's reads and the update timer query one descriptor at once: each gets its rows.
                Fact("parallel", Enumerable.Range(0, 32).AsParallel().WithDegreeOfParallelism(8)
                    .Count(i => descriptor.CreateDataSource(report.Report).QueryTable()?.Rows.Count == 2));
            }
            finally
            {
                Project.Instance.IsDesignMode = true;
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Data;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.TreeWalking;
using Xunit;

namespace Ralvatix.Tests.Tools
{
    // A plug-in's data source as the presentations use it: descriptor -> CreateDataSource -> QueryTable / timer.
    public class DataSourceTests
    {
        private sealed class EchoDescriptor : DataSourceDescriptor
        {
            /// <summary>
            /// The name "Echo" given here is the key under which the runtime provider later lists
            /// the created source, as GetDataSources()["Echo"] checks.
            /// </summary>
            public EchoDescriptor() : base("Echo", false) { }
            public override object Owner { get; set; }
            public override DataSource CreateDataSource(IDataSourcesAndParametersRuntimeProvider provider) => new EchoSource(this, provider);
            public override void AcceptVisitor(Visitor visitor) => visitor.Visit(this, null);

            /// <summary>
            /// Returns only the schema: an empty table with a Name column and an object-typed Value
            /// column, so echoed values keep their own types (5 comes back as an int).
            /// </summary>
            protected override DataTable QuerySchema(ParameterValuesCollection parameters, bool fullRefresh)
            {
                var table = new DataTable(TableName);
                table.Columns.Add("Name", typeof(string));
                table.Columns.Add("Value", typeof(object));
                return table;
            }
        }

        private sealed class EchoSource : DataSource
        {
            /// <summary>
            /// Counts QueryData calls, so the timer test can tell a real query from a table the
            /// source hands back without querying.
            /// </summary>
            public int Queries;
            public EchoSource(DataSourceDescriptor descriptor, IDataSourcesAndParametersRuntimeProvider provider) : base(descriptor, provider) { }

            protected override DataTable QueryData(ParameterValuesCollection parameters)
            {
                Queries++;
                // Clone copies the schema's columns without rows, so each query starts empty; a
                // collection holding only "From" = 5 yields exactly one row ("From", 5).
                DataTable table = QuerySchema(false).Clone();
                foreach (ParameterValue value in parameters)
                    table.Rows.Add(value.Name, value.Value);
                return table;
            }
        }

        private sealed class ManualTimer : IDataSourcesUpdateTimer
        {
            public event EventHandler TimerTick;
            /// <summary>
            /// Raises TimerTick synchronously on the calling thread, so any refresh a tick causes
            /// has finished when Tick returns.
            /// </summary>
            public void Tick() => TimerTick?.Invoke(this, EventArgs.Empty);
        }

        [Fact]
        public void QueryTableHandsParametersToTheSource_TimerRefreshRaisesDataChanged()
        {
            var descriptor = new EchoDescriptor();
            // No runtime provider is passed; this test drives the source directly.
            var source = (EchoSource)descriptor.CreateDataSource(null);
            Assert.Equal(2, source.QuerySchema(false).Columns.Count);

            DataTable table = source.QueryTable(new ParameterValuesCollection(new List<ParameterValue> { new ParameterValue(Guid.NewGuid(), "From", 5) }));
            Assert.Equal("From", table.Rows[0]["Name"]);
            Assert.Equal(5, table.Rows[0]["Value"]);

            // Without a refresh period the source is not advised and queries on every call.
            var timer = new ManualTimer();
            source.AdviseToTimer(timer);
            timer.Tick();
            // Only the explicit QueryTable call above counted; the tick added no query.
            Assert.Equal(1, source.Queries);

            descriptor.RefreshPeriod = 60;
            int changes = 0;
            source.DataChanged += (sender, e) => changes++;
            // With RefreshPeriod 60 the second AdviseToTimer takes effect, and the two
            // back-to-back ticks produce a single query and a single DataChanged, so changes
            // becomes 1.
            source.AdviseToTimer(timer);
            timer.Tick();
            timer.Tick();
            Assert.Equal(1, changes);
            // Advised, QueryTable returns the table the timer keeps current.
            Assert.Same(source.QueryTable(), source.QueryTable());
            // Queries went from 1 to 2 over the ticks and stays 2 after both parameterless
            // QueryTable calls, which returned the kept table without running QueryData again.
            Assert.Equal(2, source.Queries);
            // Detaches the source, so later ticks no longer reach it.
            source.UnadviseFromTimer(timer);
        }

        [Fact]
        public void DescriptorSurvivesCustomSerialization_AndCyclesBetweenSourcesAreFound()
        {
            // RefreshPeriodParameter names the parameter "P"; after the round trip,
            // GetExplotableParameters reports exactly that one name.
            var descriptor = new EchoDescriptor { Description = "d", RefreshPeriod = 3, RefreshPeriodParameter = "P" };
            var stream = new System.IO.MemoryStream();
            var serializer = new CustomSerializer();
            serializer.Serialize(stream, new Wrapper(descriptor));
            // Rewinds the stream, otherwise the deserializer would start at the end of what was
            // just written.
            stream.Position = 0;
            // A second CustomSerializer instance reads the stream, so the copy is built from the
            // written bytes alone.
            var copy = new CustomSerializer().Deserialize<Wrapper>(stream).Descriptor;
            Assert.Equal(descriptor.Id, copy.Id);
            Assert.Equal(new[] { "d", "P" }, new[] { copy.Description, copy.RefreshPeriodParameter });
            Assert.Equal(3, copy.RefreshPeriod);
            Assert.Equal(new[] { "P" }, copy.GetExplotableParameters());

            // Each pair is an edge from key to value: A→B→C→A closes a loop, while D→E leads
            // nowhere.
            var graph = new OrientedGraph<string>(new[]
            {
                new KeyValuePair<string, string>("A", "B"),
                new KeyValuePair<string, string>("B", "C"),
                new KeyValuePair<string, string>("C", "A"),
                new KeyValuePair<string, string>("D", "E"),
            });
            // Sorting fixes the order, so the comparison does not depend on the order in which
            // GetCycles lists the nodes of the loop.
            var cycle = graph.GetCycles();
            cycle.Sort();
            Assert.Equal(new[] { "A", "B", "C" }, cycle);
            // A graph with no path back to a start node yields an empty result.
            Assert.Empty(new OrientedGraph<string>(new[] { new KeyValuePair<string, string>("D", "E") }).GetCycles());
        }

        [Fact]
        public void RuntimeParameterTakesItsDescriptorsValues_AndReportsASetValue()
        {
            // The runtime parameter starts from the descriptor's default value 5.
            var single = RuntimeParameterStrategyFactory.CreateRuntimeParameter(new ViewParameter("Count", typeof(int), 5), null, null);
            Assert.Equal(5, single.Value.ResultValue.Value);
            int changes = 0;
            single.DataChanged += (sender, e) => changes++;
            // SetValue raises DataChanged once and replaces the value, while the name stays the
            // descriptor's "Count".
            single.SetValue(7);
            Assert.Equal(1, changes);
            Assert.Equal(7, single.Value.ResultValue.Value);
            Assert.Equal("Count", single.Value.ResultValue.Name);

            var choices = new DataTable();
            choices.Columns.Add("Value", typeof(object));
            choices.Columns.Add("Label", typeof(string));
            choices.Rows.Add("a", "First");
            choices.Rows.Add("b", "Second");
            // AvailableValue lists the allowed values in its Value column, with labels; the
            // default "b" is one of them.
            var listedDescriptor = new ViewParameter("Choice", typeof(string), "b") { AvailableValue = choices };
            var listed = RuntimeParameterStrategyFactory.CreateRuntimeParameter(listedDescriptor, null, null);
            Assert.Equal("b", listed.Value.ResultValue.Value);
            // The runtime parameter hands out the same DataTable instance, not a copy.
            Assert.Same(choices, listed.Value.AvailableValue);
        }

        // A presentation as the runtime provider sees it: descriptors, CreateDataSource and the update timer.
        private sealed class Presentation : IDataSourcesAndParametersDescriptorsProvider, IServiceProvider
        {
            public readonly ManualTimer Timer = new ManualTimer();
            public IDataSourceDescriptorsCollection DataSourceDescriptors { get; } = new DataSourceDescriptorsCollection(new List<DataSourceDescriptor>());
            public IParameterDescriptorsCollection ParameterDescriptors { get; } = new ParameterDescriptorsCollection(new List<IParameterDescriptor>());
            /// <summary>
            /// Subscriptions are accepted and dropped, since the descriptor lists never change
            /// after a test fills them.
            /// </summary>
            public event EventHandler DataSourceDescriptorsChanged { add { } remove { } }
            public event EventHandler ParametersDescriptorsChanged { add { } remove { } }
            /// <summary>
            /// Delegates to the descriptor, so the runtime gets an EchoSource built with the
            /// runtime's own provider.
            /// </summary>
            public DataSource CreateDataSource(DataSourceDescriptor descriptor, IDataSourcesAndParametersRuntimeProvider provider) => descriptor.CreateDataSource(provider);
            public IDataSourcesAndParametersRuntimeProvider GetRuntimeProvider() => null;
            public void AdviceToDataProvider() { }
            /// <summary>
            /// Hands out the manual timer for IDataSourcesUpdateTimer and null for every other
            /// service type; this is how the runtime finds the timer its sources are advised to.
            /// </summary>
            public object GetService(Type serviceType) => serviceType == typeof(IDataSourcesUpdateTimer) ? Timer : null;
        }

        [Fact]
        public void RuntimeProviderCreatesSourcesAndParameters_AndPassesParameterValuesToTheSources()
        {
            var presentation = new Presentation();
            // RefreshPeriod 60, so the created source gets advised to the presentation's timer and
            // keeps its table current.
            presentation.DataSourceDescriptors.Add(new EchoDescriptor { RefreshPeriod = 60 });
            presentation.ParameterDescriptors.Add(new ViewParameter("Count", typeof(int), 5));
            // Nothing is created yet: sources and runtime parameters appear only with
            // StartRuntime.
            var runtime = new DataSourcesAndParametersRuntimeProvider(presentation, null);
            Assert.Empty(runtime.GetDataSources());

            runtime.StartRuntime();
            Assert.True(runtime.IsRun);
            DataSource source = Assert.Single(runtime.GetDataSources());
            Assert.Same(source, runtime.GetDataSources()["Echo"]);
            Assert.Equal("Count", Assert.Single(runtime.GetRuntimeParameters()).Name);

            // Advised to the presentation's timer: a tick queries with the runtime parameter values.
            presentation.Timer.Tick();
            // The parameterless QueryTable returns the table the tick produced; its one row shows
            // that the runtime parameter Count with its default 5 was passed to the query.
            DataTable table = source.QueryTable();
            Assert.Equal("Count", table.Rows[0]["Name"]);
            Assert.Equal(5, table.Rows[0]["Value"]);

            var changes = new List<ParamChangeEventArgs>();
            runtime.ParameterDataChanged += (sender, e) => changes.Add(e);
            // The value carries an empty Guid and the name "Count". The test expects it to reach
            // the Count parameter, raise ParameterDataChanged once with 9, and make a fresh
            // QuerySource echo 9.
            runtime.SetRuntimeParameterValue(new ParameterValue(Guid.Empty, "Count", 9));
            Assert.Equal(9, Assert.Single(changes).RuntimeParameterValue.Value);
            Assert.Equal(9, source.QuerySource().Rows[0]["Value"]);

            // Stopping resets IsRun and empties both collections that StartRuntime filled.
            runtime.StopRuntime();
            Assert.False(runtime.IsRun);
            Assert.Empty(runtime.GetDataSources());
            Assert.Empty(runtime.GetRuntimeParameters());
            // With the single Echo descriptor, GetCycles finds no cycle among the presentation's
            // sources.
            Assert.Empty(DataSourcesAndParametersRuntimeProvider.GetCycles(presentation));
        }

        // Carries a descriptor through the custom serializer the way a presentation stores its sources.
        private sealed class Wrapper : ICustomSerializable
        {
            public EchoDescriptor Descriptor;
            public Wrapper() { }
            public Wrapper(EchoDescriptor descriptor) { Descriptor = descriptor; }
            /// <summary>
            /// Writes only the descriptor's own data; Wrapper adds nothing of its own to the
            /// stream.
            /// </summary>
            public void Serialize(ICustomSerializer serializer) => Descriptor.Serialize(serializer);

            public void Deserialize(ICustomDeserializer deserializer)
            {
                // The parameterless constructor leaves Descriptor null, so a new descriptor is
                // created first and then filled from the stream.
                Descriptor = new EchoDescriptor();
                Descriptor.Deserialize(deserializer);
            }
        }
    }
}

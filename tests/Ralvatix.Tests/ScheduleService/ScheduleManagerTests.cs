/*
 * Runs schedule scenarios inside a separate host domain and asserts on the named string facts each
 * one records. Each test calls Run with a scenario name that matches one of ScheduleHostRunner's
 * private methods, and gets the facts back as name-value pairs such as "True", a count or an
 * exception type name. Every scenario starts from CreateProjectWithSchedule, which builds a fresh
 * project whose single item holds a daily schedule that fires every second. Schedules fire only
 * once Project.Instance.IsDesignMode is false, so scenarios switch it off to run them and switch
 * it back on before they end. The Remote scenario starts a second runner as a client station that
 * connects back to this project over TCP.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.ScheduleService;
using Ralvatix.ObjectModel.ScheduleService.Trees;
using Ralvatix.ObjectModel.ScheduleServiceInterfaces;
using Ralvatix.ObjectModel.ScheduleServiceInterfaces.Binding;
using Ralvatix.Tests.ObjectModel;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.ScheduleManaging;
using Xunit;

namespace Ralvatix.Tests.ScheduleService
{
    /// <summary>
    /// The schedule manager (033) and the schedule locator (034) through the real ApplicationHost, which runs
    /// both plug-ins' initializers, on a project made through Project.Create().
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class ScheduleManagerTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own folder: "sch-" plus
        /// a 32-digit GUID with no dashes, which keeps the project files of different tests apart.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "sch-" + Guid.NewGuid().ToString("N"));

        public ScheduleManagerTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // Deletes recursively, taking with it the project files the scenarios saved there.
            Directory.Delete(folder, true);
        }

        private IDictionary<string, string> Run(string scenario)
        {
            // Only the folder and scenario strings are passed in; the lambda runs inside the
            // runner's domain, and its facts come back as a dictionary keyed by fact name.
            return HostRunner.InDomain<ScheduleHostRunner>(runner => runner.Run(folder, scenario));
        }

        /// <summary>
        /// Advise must refuse before runtime and for an unknown id, and the one-second schedule
        /// must tick within 2.5 s of runtime but not after design mode returns.
        /// </summary>
        [Fact]
        public void AdvisedHandlerFiresAtRuntimeAndStopsInDesign_LocatorFindsTheNodeAfterARoundTrip()
        {
            IDictionary<string, string> facts = Run("Runtime");

            Assert.Equal("True", facts["init"]);
            Assert.Equal("True", facts["manager"]);
            Assert.Equal("False", facts["adviseBeforeRuntime"]);
            Assert.Equal("True", facts["adviseAtRuntime"]);
            Assert.Equal("False", facts["adviseUnknown"]);
            Assert.NotEqual("0", facts["ticksAtRuntime"]);
            Assert.Equal("0", facts["ticksInDesign"]);
            Assert.Equal("True", facts["locatorFinds"]);
            // The hint path takes the form item name, a dot, the node name, then the node name
            // again in brackets.
            Assert.Equal("Item1.Daily[Daily]", facts["hintPath"]);
            Assert.Equal("System.DateTime", facts["locatorType"]);
        }

        /// <summary>
        /// The bound value must change at least once in 2.5 s of runtime and must stop changing
        /// once the binder is disconnected.
        /// </summary>
        [Fact]
        public void ScheduleBoundValueChangesOnEachTickUntilDisconnected()
        {
            IDictionary<string, string> facts = Run("Binder");

            Assert.Equal("True", facts["wrapped"]);
            Assert.Equal("True", facts["connected"]);
            Assert.NotEqual("0", facts["changes"]);
            Assert.Equal("DateTime", facts["valueType"]);
            // A schedule dropped on a script's arguments gives an argument of the type its value has.
            Assert.Equal("DateTime/DateTime", facts["factoryType"]);
            Assert.Equal("0", facts["changesAfterDisconnect"]);
        }

        /// <summary>
        /// The three nodes are the root, Daily and Folder, and the root's info comes first.
        /// </summary>
        [Fact]
        public void ScheduleServerGivesNodesParentFirstAndSchedules_UnknownIdFolderAndItemFail()
        {
            IDictionary<string, string> facts = Run("Server");

            Assert.Equal("True", facts["server"]);
            Assert.Equal("3", facts["nodes"]);
            Assert.Equal("True", facts["rootFirst"]);
            Assert.Equal("True", facts["schedule"]);
            // The last three facts are the inner exception type unwrapped by Failure.
            Assert.Equal("ObjectModelServerException", facts["unknownId"]);
            Assert.Equal("ObjectModelServerException", facts["folder"]);
            Assert.Equal("ObjectModelServerException", facts["unknownItem"]);
        }

        /// <summary>
        /// The client's mirrored node refuses a rename with NotImplementedException, yet its
        /// schedule can still be advised and ticks in the client's domain.
        /// </summary>
        [Fact]
        public void RemoteClientMirrorsTheTreeReadOnlyAndRunsTheScheduleItself()
        {
            IDictionary<string, string> facts = Run("Remote");

            Assert.Equal("RemoteScheduleManager", facts["manager"]);
            Assert.Equal("Daily", facts["node"]);
            Assert.Equal("True", facts["schedule"]);
            Assert.Equal("NotImplementedException", facts["rename"]);
            Assert.Equal("True", facts["advise"]);
            Assert.NotEqual("0", facts["ticks"]);
        }

        [Fact]
        public void SchedulesSurviveProjectSaveAndReopen()
        {
            IDictionary<string, string> facts = Run("SaveAndReopen");

            Assert.Equal("True", facts["reopenedManager"]);
            Assert.Equal("Daily", facts["reopenedName"]);
            Assert.Equal("True", facts["reopenedSchedule"]);
            Assert.Equal("True", facts["reopenedLibrary"]);
            Assert.Equal("Type1", facts["typeName"]);
            Assert.Equal("True", facts["reopenedAdvise"]);
        }
    }

    /// <summary>
    /// Base runner for the schedule scenarios, also derived from by the UI runner; Fact records a
    /// named value and Facts is what goes back to the test.
    /// </summary>
    public class ScheduleHostRunner : HostRunner
    {
        public string[] Run(string folder, string scenario)
        {
            // The "init" fact holds StartHost's result, and the scenario runs even when that
            // result is False, so it is the test's init assert that reports a failed start.
            Fact("init", StartHost(folder, "Schedule", "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel", "Ralvatix.ObjectModel.AlarmService", "Ralvatix.ObjectModel.ScheduleServiceInterfaces", "Ralvatix.ObjectModel.ScheduleService"));
            return RunScenario(folder, scenario);
        }

        /// <summary>
        /// Shared fixture. The item has to be added to the project before GetService, so that the
        /// manager is attached to an item that belongs to the project. The builder makes a
        /// recurring daily schedule repeated every 1 second, which is why the scenarios sleep 2.5 s
        /// and expect at least one tick. A non-ScheduleManager service makes the cast give null,
        /// and the node add then throws.
        /// </summary>
        protected static ScheduleTreeNode CreateProjectWithSchedule(string file, out ScheduleManager manager)
        {
            Project.Create(file);
            LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            manager = item.GetService(typeof(IScheduleManager)) as ScheduleManager;

            var builder = new ScheduleBuilder();
            builder.ScheduleType = ScheduleType.Recurring;
            builder.RecurringJobType = RecurringJobType.Daily;
            builder.DailyFrequency = DailyFrequencyType.Repeatedly;
            builder.UnitTypeForRepeatedJob = TimeUnits.Second;
            builder.UnitsCountRepeatedDailyJob = 1;
            var node = new ScheduleTreeNode("Daily", new ScheduleDescriptor(builder.GetSchedule()));
            manager.ProjectTree.RootNodeAsScheduleTreeNode.Nodes.Add(node);
            return node;
        }

        /// <summary>
        /// The ids and the schedule are read before Dispose, because the reopened project is loaded
        /// from the file and supplies new objects.
        /// </summary>
        private void SaveAndReopen(string file)
        {
            ScheduleManager manager;
            ScheduleTreeNode node = CreateProjectWithSchedule(file, out manager);
            Guid itemId = manager.ProjectItem.Id, nodeId = node.Id;
            Schedule schedule = node.StoredScheduleDescriptor.Schedule;
            // The library type is round-tripped through BinaryFormatter on its own, to prove it
            // keeps its Name, and is also added to the library tree so that the saved file carries
            // it.
            var type = new ScheduleDescriptorType { Name = "Type1" };
            manager.LibraryTree.RootNode.Nodes.Add(new ScheduleTypeTreeNode("Type1", type));
            var typeStream = new MemoryStream();
            new BinaryFormatter().Serialize(typeStream, type);
            typeStream.Position = 0;
            Fact("typeName", ((ScheduleDescriptorType)new BinaryFormatter().Deserialize(typeStream)).Name);
            // The project is saved, then disposed before Open, so the reopened manager has to come
            // from the file rather than from memory.
            Project.Instance.Save();
            Project.Instance.Dispose();

            Project.Open(file);
            var reopened = Project.Instance.ProjectItems[itemId].GetService(typeof(IScheduleManager)) as ScheduleManager;
            Fact("reopenedManager", reopened != null);
            var reopenedNode = (ScheduleTreeNode)reopened.GetScheduleTreeNode(nodeId);
            Fact("reopenedName", reopenedNode.Name);
            Fact("reopenedSchedule", schedule.Equals(reopenedNode.StoredScheduleDescriptor.Schedule));
            Fact("reopenedLibrary", reopened.LibraryTree.RootNode.Nodes["Type1"] is ScheduleTypeTreeNode);
            // Advising only succeeds at runtime, so design mode is switched off around the call
            // and restored afterwards.
            Project.Instance.IsDesignMode = false;
            Fact("reopenedAdvise", reopened.Advise(nodeId, delegate { }));
            Project.Instance.IsDesignMode = true;
        }

        /// <summary>
        /// Counts the bound value's change callbacks, using Interlocked so that the count stays
        /// exact when callbacks arrive on a thread other than the test's.
        /// </summary>
        private class ChangeCounter : IValueChangedCallback
        {
            public int Changes;

            public void OnAttributeChanged(BoundValue sender)
            {
                Interlocked.Increment(ref Changes);
            }
        }

        /// <summary>
        /// Methods are called through MethodInfo.Invoke, which wraps a thrown exception in
        /// TargetInvocationException, so the inner type name is returned. "none" means no throw,
        /// and any other exception propagates.
        /// </summary>
        private string Failure(Action action)
        {
            try
            {
                action();
                return "none";
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                return e.InnerException.GetType().Name;
            }
        }

        /// <summary>
        /// A node made with a name only is the folder case, which has no schedule to give. The
        /// expected node count of 3 is the root, Daily and this folder.
        /// </summary>
        private void Server(string file)
        {
            ScheduleManager manager;
            ScheduleTreeNode node = CreateProjectWithSchedule(file, out manager);
            var folderNode = new ScheduleTreeNode("Folder");
            manager.ProjectTree.RootNodeAsScheduleTreeNode.Nodes.Add(folderNode);
            Guid itemId = manager.ProjectItem.Id;
            // ScheduleServer is internal: clients reach it by its type through ProjectServer, as here.
            Type serverType = typeof(ScheduleManager).Assembly.GetType("Ralvatix.ObjectModel.ScheduleService.Server.ScheduleServer");
            object server = new Ralvatix.ObjectModel.Server.ProjectServer().GetService(serverType);
            // Each call looks up the public method by name on the internal type and invokes it on
            // the instance ProjectServer returned.
            Func<string, object[], object> call = (name, args) => serverType.GetMethod(name).Invoke(server, args);
            Fact("server", server != null);
            var nodes = (Ralvatix.ObjectModel.Server.ObjectTreeNodeInfo[])call("GetScheduleTreeNodesInfo", new object[] { itemId });
            Fact("nodes", nodes.Length);
            Fact("rootFirst", nodes[0].Id == manager.ProjectTree.RootNode.Id);
            Fact("schedule", node.StoredScheduleDescriptor.Schedule.Equals(call("GetSchedule", new object[] { itemId, node.Id })));
            Fact("unknownId", Failure(() => call("GetSchedule", new object[] { itemId, Guid.NewGuid() })));
            Fact("folder", Failure(() => call("GetSchedule", new object[] { itemId, folderNode.Id })));
            // An unknown item is tried on GetScheduleTreeInfo, not GetScheduleTreeNodesInfo.
            Fact("unknownItem", Failure(() => call("GetScheduleTreeInfo", new object[] { Guid.NewGuid() })));
        }

        private void Binder(string file)
        {
            ScheduleManager manager;
            ScheduleTreeNode node = CreateProjectWithSchedule(file, out manager);
            // Runtime has to be on before connecting, otherwise the schedule would not fire and
            // "changes" would stay 0.
            Project.Instance.IsDesignMode = false;
            var binder = new ScheduleBinder(new ScheduleLocator(node), new ExchangeStrategy());
            // As a project saves a bound attribute: through the custom serialization and its registered factories.
            var saved = new MemoryStream();
            new BinaryFormatter().Serialize(saved, new Ralvatix.Tools.CustomSerialize.SerializationWrapper(binder));
            saved.Position = 0;
            var loaded = ((Ralvatix.Tools.CustomSerialize.SerializationWrapper)new BinaryFormatter().Deserialize(saved)).GetObject<ScheduleBinder>();
            // The reloaded locator must equal the original and also resolve, through Find(null),
            // to the very same live node instance.
            Fact("wrapped", loaded.Locator.Equals(binder.Locator) && ReferenceEquals(((ScheduleLocator)loaded.Locator).Find(null), node));
            // The value the binder produces is a DateTime, per the "valueType" fact.
            BoundValue value = binder.ConnectToBindManager(null);
            Fact("connected", value != null);
            var counter = new ChangeCounter();
            value.Advise(counter);
            Thread.Sleep(2500);
            Fact("changes", counter.Changes);
            Fact("valueType", value.GetValue().AsObject.GetType().Name);
            // Simulates dropping the node on a script's arguments. The factory is picked by its
            // type name, and Single requires exactly one binder from it.
            var dragged = new Ralvatix.Tools.ViewControllers.Trees.ClipboardBoundObjectCollection { node };
            ObjectBinderExtendedProperties made = ObjectBinderFactory.GetFactories(dragged, null).Single(f => f.GetType().Name == "ScheduleBinderFactory").CreateBinders(dragged, null).Single();
            Fact("factoryType", made.TypeCode + "/" + made.DefaultValue.ValueType);
            // After disconnecting, 200 ms let an in-flight tick finish before the counter is
            // reset. The 1.5 s window that follows is longer than the 1 s period, so a binder
            // still connected would register a change.
            binder.DisconnectFromBindManager(null);
            Thread.Sleep(200);
            Interlocked.Exchange(ref counter.Changes, 0);
            Thread.Sleep(1500);
            Fact("changesAfterDisconnect", counter.Changes);
            Project.Instance.IsDesignMode = true;
        }

        private void Remote(string folder, string file)
        {
            ScheduleManager manager;
            ScheduleTreeNode node = CreateProjectWithSchedule(file, out manager);
            // Binding to port 0 lets the OS choose a free loopback port, which is read and then
            // released so that the project's remote access can listen on it.
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Project.Instance.Port = port;
            Project.Instance.IsRemoteAccessEnabled = true;
            Project.Instance.IsDesignMode = false;
            Guid nodeId = node.Id;
            Schedule schedule = node.StoredScheduleDescriptor.Schedule;
            // The client runs in its own domain and receives the node id and the schedule for
            // comparison. Its facts are copied into this runner under the same names, so the test
            // reads them as this scenario's facts.
            foreach (KeyValuePair<string, string> fact in InDomain<ScheduleClientRunner>(client => client.Client(folder, port, nodeId, schedule)))
                Fact(fact.Key, fact.Value);
            Project.Instance.IsDesignMode = true;
        }

        private void Runtime(string file)
        {
            ScheduleManager manager;
            ScheduleTreeNode node = CreateProjectWithSchedule(file, out manager);
            Fact("manager", manager != null);

            int ticks = 0;
            EventHandler handler = (s, e) => Interlocked.Increment(ref ticks);
            // In design mode Advise is expected to return false, and the handler then gets no
            // ticks.
            Fact("adviseBeforeRuntime", manager.Advise(node.Id, handler));

            Project.Instance.IsDesignMode = false;
            Fact("adviseAtRuntime", manager.Advise(node.Id, handler));
            // A random Guid matches no node, so Advise has to refuse it even at runtime.
            Fact("adviseUnknown", manager.Advise(Guid.NewGuid(), handler));
            Thread.Sleep(2500);
            Fact("ticksAtRuntime", ticks);
            // Returning to design mode must stop the advised handler. The reset after 200 ms drops
            // any tick already under way, and 1.5 s covers more than one period.
            Project.Instance.IsDesignMode = true;
            Thread.Sleep(200);
            Interlocked.Exchange(ref ticks, 0);
            Thread.Sleep(1500);
            Fact("ticksInDesign", ticks);

            var stream = new MemoryStream();
            // The locator is round-tripped on its own, and Find(null) must still give back the
            // same node instance afterwards.
            new BinaryFormatter().Serialize(stream, new ScheduleLocator(node));
            stream.Position = 0;
            var locator = (ScheduleLocator)new BinaryFormatter().Deserialize(stream);
            Fact("locatorFinds", ReferenceEquals(locator.Find(null), node));
            Fact("hintPath", locator.GetHintPathFromItem(node, null));
            // Records the object type the locator reports for its target, expected to be
            // System.DateTime.
            Fact("locatorType", locator.GetObjectType(null));
        }
    }

    /// <summary>A client station (as 050 connects one) whose remote project item serves the schedules of the server's item.</summary>
    public class ScheduleClientRunner : HostRunner
    {
        /// <summary>
        /// Starts a second host under the name "ScheduleClient" with the same modules, then reaches
        /// the server's ProjectServer through .NET Remoting over TCP.
        /// </summary>
        public string[] Client(string folder, int port, Guid nodeId, Schedule schedule)
        {
            StartHost(folder, "ScheduleClient", "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel", "Ralvatix.ObjectModel.AlarmService", "Ralvatix.ObjectModel.ScheduleServiceInterfaces", "Ralvatix.ObjectModel.ScheduleService");
            // The binary client formatter is chained ahead of the compression sink, so messages
            // are serialized before they reach it.
            var formatter = new System.Runtime.Remoting.Channels.BinaryClientFormatterSinkProvider
            {
                Next = new Ralvatix.Tools.RemotingCompression.CompressionClientChannelSinkProvider(new System.Collections.Hashtable { { "compressionThreshold", 1 } }, null)
            };
            System.Runtime.Remoting.Channels.ChannelServices.RegisterChannel(
                new System.Runtime.Remoting.Channels.Tcp.TcpClientChannel(new System.Collections.Hashtable { { "timeout", 10000 } }, formatter), false);
            var server = (Ralvatix.ObjectModel.Server.ProjectServer)System.Runtime.Remoting.RemotingServices.Connect(typeof(Ralvatix.ObjectModel.Server.ProjectServer),
                "tcp://127.0.0.1:" + port + "/" + Ralvatix.ObjectModel.Server.ProjectServer.RemotingId);
            // A fresh client id is set on the proxy before any service is requested.
            server.ClientId = Guid.NewGuid();
            var structure = (Ralvatix.ObjectModel.Server.ProjectStructure)server.GetService(typeof(Ralvatix.ObjectModel.Server.ProjectStructure));
            // The server's project has exactly one item that is not a library, so Single picks the
            // item CreateProjectWithSchedule made.
            Ralvatix.ObjectModel.Server.ProjectItemInfo info = structure.ListProjectItems().Single(i => i.ProjectItemType != ProjectItemType.Library);
            var item = new RemoteProjectItem(server, info.Id, "127.0.0.1", 1);
            // The remote project is created after the proxy and the item, and the item is added
            // only once runtime is on.
            Project.CreateRemote(server, false);
            try
            {
                Project.Instance.ServerIPAddress = "127.0.0.1";
                Project.Instance.IsDesignMode = false;
                Project.Instance.ProjectItems.Add(item);
                var manager = (IScheduleManager)item.GetService(typeof(IScheduleManager));
                Fact("manager", manager.GetType().Name);
                Ralvatix.ObjectModel.Trees.ObjectTreeNode node = manager.GetScheduleTreeNode(nodeId);
                Fact("node", node.Name);
                // The node comes back typed as ObjectTreeNode, so its ScheduleDescriptor property
                // is read by reflection.
                var descriptor = (ScheduleDescriptor)node.GetType().GetProperty("ScheduleDescriptor").GetValue(node);
                Fact("schedule", schedule.Equals(descriptor.Schedule));
                try
                {
                    node.Name = "Renamed";
                    Fact("rename", "none");
                }
                catch (Exception e)
                {
                    Fact("rename", e.GetType().Name);
                }
                int ticks = 0;
                // The ticks are counted here, in the client's domain, so the client itself has to
                // be running the schedule.
                Fact("advise", manager.Advise(nodeId, delegate { Interlocked.Increment(ref ticks); }));
                Thread.Sleep(2500);
                Fact("ticks", ticks);
                Project.Instance.IsDesignMode = true;
            }
            finally
            {
                // Disposes the remote project even when a step throws, so that the client's host
                // is not left holding the connection.
                Project.Instance.Dispose();
            }
            return Facts;
        }
    }
}

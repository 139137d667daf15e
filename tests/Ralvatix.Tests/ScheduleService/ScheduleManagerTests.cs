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
        private readonly string folder = Path.Combine(Path.GetTempPath(), "sch-" + Guid.NewGuid().ToString("N"));

        public ScheduleManagerTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        private IDictionary<string, string> Run(string scenario)
        {
            return HostRunner.InDomain<ScheduleHostRunner>(runner => runner.Run(folder, scenario));
        }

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
            Assert.Equal("Item1.Daily[Daily]", facts["hintPath"]);
            Assert.Equal("System.DateTime", facts["locatorType"]);
        }

        [Fact]
        public void ScheduleBoundValueChangesOnEachTickUntilDisconnected()
        {
            IDictionary<string, string> facts = Run("Binder");

            Assert.Equal("True", facts["connected"]);
            Assert.NotEqual("0", facts["changes"]);
            Assert.Equal("DateTime", facts["valueType"]);
            Assert.Equal("0", facts["changesAfterDisconnect"]);
        }

        [Fact]
        public void ScheduleServerGivesNodesParentFirstAndSchedules_UnknownIdFolderAndItemFail()
        {
            IDictionary<string, string> facts = Run("Server");

            Assert.Equal("True", facts["server"]);
            Assert.Equal("3", facts["nodes"]);
            Assert.Equal("True", facts["rootFirst"]);
            Assert.Equal("True", facts["schedule"]);
            Assert.Equal("ObjectModelServerException", facts["unknownId"]);
            Assert.Equal("ObjectModelServerException", facts["folder"]);
            Assert.Equal("ObjectModelServerException", facts["unknownItem"]);
        }

        [Fact]
        public void SchedulesSurviveProjectSaveAndReopen()
        {
            IDictionary<string, string> facts = Run("SaveAndReopen");

            Assert.Equal("True", facts["reopenedManager"]);
            Assert.Equal("Daily", facts["reopenedName"]);
            Assert.Equal("True", facts["reopenedSchedule"]);
            Assert.Equal("True", facts["reopenedAdvise"]);
        }
    }

    public class ScheduleHostRunner : HostRunner
    {
        public string[] Run(string folder, string scenario)
        {
            Fact("init", StartHost(folder, "Schedule", "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel", "Ralvatix.ObjectModel.AlarmService", "Ralvatix.ObjectModel.ScheduleServiceInterfaces", "Ralvatix.ObjectModel.ScheduleService"));
            return RunScenario(folder, scenario);
        }

        private static ScheduleTreeNode CreateProjectWithSchedule(string file, out ScheduleManager manager)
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

        private void SaveAndReopen(string file)
        {
            ScheduleManager manager;
            ScheduleTreeNode node = CreateProjectWithSchedule(file, out manager);
            Guid itemId = manager.ProjectItem.Id, nodeId = node.Id;
            Schedule schedule = node.StoredScheduleDescriptor.Schedule;
            Project.Instance.Save();
            Project.Instance.Dispose();

            Project.Open(file);
            var reopened = Project.Instance.ProjectItems[itemId].GetService(typeof(IScheduleManager)) as ScheduleManager;
            Fact("reopenedManager", reopened != null);
            var reopenedNode = (ScheduleTreeNode)reopened.GetScheduleTreeNode(nodeId);
            Fact("reopenedName", reopenedNode.Name);
            Fact("reopenedSchedule", schedule.Equals(reopenedNode.StoredScheduleDescriptor.Schedule));
            Project.Instance.IsDesignMode = false;
            Fact("reopenedAdvise", reopened.Advise(nodeId, delegate { }));
            Project.Instance.IsDesignMode = true;
        }

        private class ChangeCounter : IValueChangedCallback
        {
            public int Changes;

            public void OnAttributeChanged(BoundValue sender)
            {
                Interlocked.Increment(ref Changes);
            }
        }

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
            Func<string, object[], object> call = (name, args) => serverType.GetMethod(name).Invoke(server, args);
            Fact("server", server != null);
            var nodes = (Ralvatix.ObjectModel.Server.ObjectTreeNodeInfo[])call("GetScheduleTreeNodesInfo", new object[] { itemId });
            Fact("nodes", nodes.Length);
            Fact("rootFirst", nodes[0].Id == manager.ProjectTree.RootNode.Id);
            Fact("schedule", node.StoredScheduleDescriptor.Schedule.Equals(call("GetSchedule", new object[] { itemId, node.Id })));
            Fact("unknownId", Failure(() => call("GetSchedule", new object[] { itemId, Guid.NewGuid() })));
            Fact("folder", Failure(() => call("GetSchedule", new object[] { itemId, folderNode.Id })));
            Fact("unknownItem", Failure(() => call("GetScheduleTreeInfo", new object[] { Guid.NewGuid() })));
        }

        private void Binder(string file)
        {
            ScheduleManager manager;
            ScheduleTreeNode node = CreateProjectWithSchedule(file, out manager);
            Project.Instance.IsDesignMode = false;
            var binder = new ScheduleBinder(new ScheduleLocator(node), new ExchangeStrategy());
            BoundValue value = binder.ConnectToBindManager(null);
            Fact("connected", value != null);
            var counter = new ChangeCounter();
            value.Advise(counter);
            Thread.Sleep(2500);
            Fact("changes", counter.Changes);
            Fact("valueType", value.GetValue().AsObject.GetType().Name);
            binder.DisconnectFromBindManager(null);
            Thread.Sleep(200);
            Interlocked.Exchange(ref counter.Changes, 0);
            Thread.Sleep(1500);
            Fact("changesAfterDisconnect", counter.Changes);
            Project.Instance.IsDesignMode = true;
        }

        private void Runtime(string file)
        {
            ScheduleManager manager;
            ScheduleTreeNode node = CreateProjectWithSchedule(file, out manager);
            Fact("manager", manager != null);

            int ticks = 0;
            EventHandler handler = (s, e) => Interlocked.Increment(ref ticks);
            Fact("adviseBeforeRuntime", manager.Advise(node.Id, handler));

            Project.Instance.IsDesignMode = false;
            Fact("adviseAtRuntime", manager.Advise(node.Id, handler));
            Fact("adviseUnknown", manager.Advise(Guid.NewGuid(), handler));
            Thread.Sleep(2500);
            Fact("ticksAtRuntime", ticks);
            Project.Instance.IsDesignMode = true;
            Thread.Sleep(200);
            Interlocked.Exchange(ref ticks, 0);
            Thread.Sleep(1500);
            Fact("ticksInDesign", ticks);

            var stream = new MemoryStream();
            new BinaryFormatter().Serialize(stream, new ScheduleLocator(node));
            stream.Position = 0;
            var locator = (ScheduleLocator)new BinaryFormatter().Deserialize(stream);
            Fact("locatorFinds", ReferenceEquals(locator.Find(null), node));
            Fact("hintPath", locator.GetHintPathFromItem(node, null));
            Fact("locatorType", locator.GetObjectType(null));
        }
    }
}

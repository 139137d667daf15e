using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.HistoricalService;
using Ralvatix.ObjectModel.HistoricalService.HistorySettingsGroupStorage;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Xunit;

namespace Ralvatix.Tests.HistoricalService
{
    /// <summary>
    /// The history service as the host loads it: each test runs the real ApplicationHost in an AppDomain of its own
    /// with the initializers of Ralvatix.Tools, Ralvatix.DataBase, Ralvatix.ObjectModel, the alarm service and
    /// Ralvatix.ObjectModel.HistoricalService, creates a project with one item holding a tagged object, and works
    /// through the item's historical manager.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class HistoricalServiceTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "history-" + Guid.NewGuid().ToString("N"));

        public HistoricalServiceTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        private IDictionary<string, string> Run(string scenario)
        {
            return HostRunner.InDomain<HistoricalServiceHostRunner>(runner => runner.Run(folder, scenario));
        }

        [Fact]
        public void RuntimeRecordsAttributeChangesInACompoundStorageAndReadsThemBack()
        {
            IDictionary<string, string> facts = Run("RecordCompound");

            Assert.Equal("True", facts["init"]);
            Assert.Equal("HistoricalManager", facts["itemService"]);
            Assert.Equal("1.5;2.5;3.5", facts["read"]);
            Assert.Equal("3.5", facts["latest"]);
            Assert.Equal("True", facts["storageFile"]);
        }

        [Fact]
        public void FileStorageKeepsTheHistoryInAFolderOfStreams()
        {
            IDictionary<string, string> facts = Run("RecordFile");

            Assert.Equal("1.5;2.5;3.5", facts["read"]);
            Assert.Equal("True", facts["storageFolder"]);
        }

        [Fact]
        public void ScriptHelperAndWriterAppendPointsThatReadBack_DeleteAndClearRemoveThem()
        {
            IDictionary<string, string> facts = Run("Api");

            Assert.Equal("10;11", facts["helperRead"]);
            Assert.Equal("11", facts["helperLatest"]);
            Assert.Equal("10;11;20;21", facts["writerRead"]);
            Assert.Equal("10;11;20;21", facts["designRead"]);
            Assert.Equal("10;11;21", facts["afterDelete"]);
            Assert.Equal("0", facts["afterClear"]);
        }

        [Fact]
        public void HistoricalServerServesPackedHistoryOverLoopbackTcp()
        {
            IDictionary<string, string> facts = Run("Remoting");

            Assert.Equal("1.5;2.5;3.5", facts["remoteRead"]);
            Assert.Equal("G", facts["remoteGroup"]);
            Assert.Equal("False", facts["remoteLoading"]);
        }

        [Theory]
        [InlineData("", true, "ok")]
        [InlineData("Name=Plant", false, "LicenseException")]
        [InlineData("Name=Plant,Exporter.Enabled=1", false, "ok")]
        public void ExporterLicenceRefusesAnExporterInAnItemUnlessTheRegistrationEnablesIt(string registration, bool isTrial, string expected)
        {
            IDictionary<string, string> facts = HostRunner.InDomain<HistoricalServiceHostRunner>(
                runner => runner.RunLicensed(folder, registration, isTrial, "ExporterLicence"));

            Assert.Equal("ok", facts["withoutExporter"]);
            Assert.Equal(expected, facts["withExporter"]);
        }

        [Theory]
        [InlineData("", true, "ok")]
        [InlineData("Name=Plant", false, "LicenseException")]
        [InlineData("Name=Plant,DBHistoryStorage.Enabled=1", false, "ok")]
        public void DataBaseStorageLicenceRefusesAPostgreSqlGroupUnlessTheRegistrationEnablesIt(string registration, bool isTrial, string expected)
        {
            IDictionary<string, string> facts = HostRunner.InDomain<HistoricalServiceHostRunner>(
                runner => runner.RunLicensed(folder, registration, isTrial, "DataBaseLicence"));

            Assert.Equal("ok", facts["withoutDataBaseGroup"]);
            Assert.Equal(expected, facts["withDataBaseGroup"]);
        }
    }

    public class HistoricalServiceHostRunner : HostRunner
    {
        /// <summary>The type id of the folder-of-streams storage (HistorySettingsGroupFileStorage.StorageTypeId).</summary>
        private static readonly Guid FileStorageTypeId = new Guid("{74FD420F-F423-4d90-A998-222AB55112EC}");

        /// <summary>The type id of the PostgreSQL storage (HistorySettingsGroupPostgreSQLStorage.StorageTypeId).</summary>
        private static readonly string PostgreSql = Environment.GetEnvironmentVariable("RALVATIX_PG_SUPERUSER")
            ?? "Host=localhost;Username=postgres;Password=postgres";

        private static readonly Guid PostgreSqlStorageTypeId = new Guid("{20A0D381-C597-491B-A649-0BF75602C89F}");

        public string[] Run(string folder, string scenario)
        {
            Fact("init", StartHost(folder, "HistoricalService", "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel",
                "Ralvatix.ObjectModel.AlarmService", "Ralvatix.ObjectModel.HistoricalService"));

            return RunScenario(folder, scenario);
        }

        public string[] RunLicensed(string folder, string registration, bool isTrial, string scenario)
        {
            Fact("init", StartHost(folder, "HistoricalService", registration, isTrial, "Ralvatix.Tools", "Ralvatix.DataBase",
                "Ralvatix.ObjectModel", "Ralvatix.ObjectModel.AlarmService", "Ralvatix.ObjectModel.HistoricalService"));

            return RunScenario(folder, scenario);
        }

        /// <summary>Runs the licence's own check (as LicenseManager.CheckLicense does for each registered licence).</summary>
        private static string CheckLicence(string typeName)
        {
            Type type = typeof(HistoricalManager).Assembly.GetType(typeName, true);
            object licence = Activator.CreateInstance(type, true);
            try
            {
                type.GetMethod("CheckLicense", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public)
                    .Invoke(licence, null);
                return "ok";
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                return e.InnerException.GetType().Name;
            }
        }

        private void ExporterLicence(string folder, string file)
        {
            ObjectTreeNode node;
            LocalProjectItem item = CreateProject(file, out node);
            Fact("withoutExporter", CheckLicence("Ralvatix.ObjectModel.HistoricalService.ExporterTagsLicense"));
            object exporter = typeof(HistoricalManager).Assembly.GetType("Ralvatix.ObjectModel.HistoricalService.Export.CsvExport.CsvExporter", true)
                .GetMethod("Create", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).Invoke(null, null);
            item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode.AddTaggedObject("Csv1", (TaggedObject)exporter);
            Fact("withExporter", CheckLicence("Ralvatix.ObjectModel.HistoricalService.ExporterTagsLicense"));
        }

        private void DataBaseLicence(string folder, string file)
        {
            ObjectTreeNode node;
            LocalProjectItem item = CreateProject(file, out node);
            var manager = (HistoricalManager)item.GetService(typeof(IHistoricalManager));
            AddGroup(manager, "G", Guid.Empty);
            Fact("withoutDataBaseGroup", CheckLicence("Ralvatix.ObjectModel.HistoricalService.HistorySettingsGroupStorage.DataBaseStorageLicense"));
            var connections = (Ralvatix.ObjectModel.ConnectionManaging.StorageConnectionCollection)((Ralvatix.ObjectModel.ConnectionManaging.IConnectionManager)
                item.GetService(typeof(Ralvatix.ObjectModel.ConnectionManaging.IConnectionManager))).Connections;
            connections.Add(new Ralvatix.ObjectModel.ConnectionManaging.StorageConnection("Pg", PostgreSql, "", Ralvatix.ObjectModel.ConnectionManaging.ProviderType.PostgreSql));
            AddGroup(manager, "Db", PostgreSqlStorageTypeId);
            Fact("withDataBaseGroup", CheckLicence("Ralvatix.ObjectModel.HistoricalService.HistorySettingsGroupStorage.DataBaseStorageLicense"));
        }

        private void Api(string folder, string file)
        {
            ObjectTreeNode node;
            LocalProjectItem item = CreateProject(file, out node);
            var manager = (HistoricalManager)item.GetService(typeof(IHistoricalManager));
            IHistorySettingsGroup group = AddGroup(manager, "G", Guid.Empty);
            var source = new HistorySource(ObjectTreeNodeLocator.Create(node), "T", "Value", group.Id);
            manager.HistorySources.Add(source);
            Project.Instance.Save();
            Project.Instance.IsDesignMode = false;
            DateTime start = DateTime.UtcNow.AddMinutes(-10);
            try
            {
                HistoricalServiceHelper.AppendRange(node, "T", "Value", "G", new[]
                {
                    Point(10.0, start.AddMinutes(1)), Point(11.0, start.AddMinutes(2))
                });
                Fact("helperRead", Values(HistoricalServiceHelper.ReadRaw(node, "T", "Value", "G", start, start.AddMinutes(3), false)));
                AttributeValue latest;
                HistoricalServiceHelper.GetLatestPointValue(node, "T", "Value", "G", out latest);
                Fact("helperLatest", latest.AsString);

                var locator = ObjectTreeNodeLocator.Create(node, node, PathType.Absolute);
                IHistorySyncWriter writer = manager.QueryHistorySyncWriter(locator, node, "T", "Value", "G");
                writer.AppendRange(new[] { Point(20.0, start.AddMinutes(3)), Point(21.0, start.AddMinutes(4)) });
                Fact("writerRead", Values(HistoricalServiceHelper.ReadRaw(node, "T", "Value", "G", start, start.AddMinutes(5), false)));
            }
            finally
            {
                Project.Instance.IsDesignMode = true;
            }

            // Design time, as "Manually load history" does it: read the pen, delete one point, then clear the pen.
            AttributeValue[] stored;
            manager.GetDataFromHistorySources(source, start, start.AddMinutes(5), 0, false, out stored);
            Fact("designRead", Values(stored));
            manager.DeletePointFormTrendStorage(source, Point(20.0, start.AddMinutes(3)));
            manager.GetDataFromHistorySources(source, start, start.AddMinutes(5), 0, false, out stored);
            Fact("afterDelete", Values(stored));
            manager.ClearDataHistorySources(new List<IHistorySource> { source });
            manager.GetDataFromHistorySources(source, start, start.AddMinutes(5), 0, false, out stored);
            Fact("afterClear", stored == null ? 0 : stored.Length);
        }

        private void Remoting(string folder, string file)
        {
            ObjectTreeNode node;
            LocalProjectItem item = CreateProject(file, out node);
            var manager = (HistoricalManager)item.GetService(typeof(IHistoricalManager));
            IHistorySettingsGroup group = AddGroup(manager, "G", Guid.Empty);
            manager.HistorySources.Add(new HistorySource(ObjectTreeNodeLocator.Create(node), "T", "Value", group.Id));
            Project.Instance.Save();
            Project.Instance.IsDesignMode = false;
            var channel = new System.Runtime.Remoting.Channels.Tcp.TcpChannel(0);
            System.Runtime.Remoting.Channels.ChannelServices.RegisterChannel(channel, false);
            Type serverType = typeof(HistoricalManager).Assembly.GetType("Ralvatix.ObjectModel.HistoricalService.Server.HistoricalServer", true);
            var server = (MarshalByRefObject)Activator.CreateInstance(serverType, true);
            System.Runtime.Remoting.RemotingServices.Marshal(server, "HistoricalServer.rem");
            try
            {
                var access = ((ITaggedObjectTreeNode)node).DataAccess;
                DateTime start = DateTime.UtcNow.AddSeconds(-1);
                foreach (double value in new[] { 1.5, 2.5, 3.5 })
                {
                    access.SetValue("T", "Value", new AttributeValue(value));
                    Thread.Sleep(20);
                }
                Thread.Sleep(1000);
                int port = new Uri(((System.Runtime.Remoting.Channels.ChannelDataStore)channel.ChannelData).ChannelUris[0]).Port;
                object proxy = Activator.GetObject(serverType, "tcp://localhost:" + port + "/HistoricalServer.rem");
                var packed = (byte[])serverType.GetMethod("ReadRaw").Invoke(proxy, new object[]
                {
                    item.Id, ObjectTreeNodeLocator.Create(node), "T", "Value", "G", start, DateTime.UtcNow.AddSeconds(1), 0, false
                });
                var values = (AttributeValue[])typeof(HistoricalManager).Assembly.GetType("Ralvatix.ObjectModel.HistoricalService.Server.RemoteSyncReaderHelper", true)
                    .GetMethod("UnPack").Invoke(null, new object[] { packed });
                Fact("remoteRead", Values(values));
                Fact("remoteGroup", ((IHistorySettingsGroup)serverType.GetMethod("CheckSetingsGroupExists").Invoke(proxy, new object[] { "G", item.Id })).Name);
                Fact("remoteLoading", serverType.GetMethod("IsLoadingDataFromExternalResources").Invoke(proxy, new object[] { item.Id, "G" }));
            }
            finally
            {
                System.Runtime.Remoting.RemotingServices.Disconnect(server);
                System.Runtime.Remoting.Channels.ChannelServices.UnregisterChannel(channel);
                Project.Instance.IsDesignMode = true;
            }
        }

        private static LocalProjectItem CreateProject(string file, out ObjectTreeNode objectNode)
        {
            Project.Create(file);
            LocalProjectItem library = LocalProjectItem.Create("Lib", ProjectItemType.Library);
            Project.Instance.ProjectItems.Add(library);
            var type = new TagDescriptorType();
            type.AttributeDescriptors.Add(new AttributeDescriptor("Value", "Value", AttributeValue.TypeCode.Double, 0.0));
            var typeNode = new TagDescriptorTypeTreeNode("Analog", type);
            library.GetTreeByTreeId(TagDescriptorTypeTree.TreeId).RootNode.Nodes.Add(typeNode);

            LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            ObjectTree tree = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId);
            TaggedObject taggedObject = TaggedObject.Create();
            taggedObject.TagDescriptors.Add(new TagDescriptor("T", typeNode.StoredObject));
            objectNode = tree.RootNode.AddTaggedObject("Obj1", taggedObject);
            return item;
        }

        private static IHistorySettingsGroup AddGroup(HistoricalManager manager, string name, Guid storageType)
        {
            var builder = new HistorySettingsGroupBuilder(name);
            if (storageType != Guid.Empty)
                builder.SettingsGroupStorage = HistorySettingsGroupStorageManager.CreateStorage(storageType, builder.CreateSettingsGroup());
            builder.FlushPeriod = TimeSpan.FromMilliseconds(200);
            IHistorySettingsGroup group = builder.CreateSettingsGroup();
            manager.HistorySettingsGroups.Add(group);
            return group;
        }

        private static AttributeValue Point(double value, DateTime time)
        {
            var point = new AttributeValue(value);
            point.LastChangingTime = time.Ticks;
            point.Quality = 0xC0;
            return point;
        }

        private static string Values(AttributeValue[] values)
        {
            return string.Join(";", values.Select(v => v.AsString));
        }

        private string Record(ObjectTreeNode node, HistoricalManager manager, string groupName)
        {
            Project.Instance.IsDesignMode = false;
            try
            {
                var access = ((ITaggedObjectTreeNode)node).DataAccess;
                DateTime start = DateTime.UtcNow.AddSeconds(-1);
                foreach (double value in new[] { 1.5, 2.5, 3.5 })
                {
                    access.SetValue("T", "Value", new AttributeValue(value));
                    Thread.Sleep(20);
                }
                Thread.Sleep(1000);
                var locator = ObjectTreeNodeLocator.Create(node, node, PathType.Absolute);
                AttributeValue[] values;
                using (var reader = manager.QueryHistorySyncReader(locator, node, "T", "Value", groupName))
                    reader.ReadRaw(start, DateTime.UtcNow.AddSeconds(1), 0, false, out values);
                AttributeValue latest;
                manager.GetLatestPointValue(locator, node, "T", "Value", groupName, out latest);
                Fact("latest", latest.AsString);
                return Values(values);
            }
            finally
            {
                Project.Instance.IsDesignMode = true;
            }
        }

        private void RecordCompound(string folder, string file)
        {
            ObjectTreeNode node;
            LocalProjectItem item = CreateProject(file, out node);
            var manager = (HistoricalManager)item.GetService(typeof(IHistoricalManager));
            Fact("itemService", manager.GetType().Name);
            IHistorySettingsGroup group = AddGroup(manager, "G", Guid.Empty);
            manager.HistorySources.Add(new HistorySource(ObjectTreeNodeLocator.Create(node), "T", "Value", group.Id));
            Project.Instance.Save();
            Fact("read", Record(node, manager, "G"));
            Fact("storageFile", Directory.GetFiles(Path.GetDirectoryName(file), "*.history", SearchOption.AllDirectories).Any());
        }

        private void RecordFile(string folder, string file)
        {
            ObjectTreeNode node;
            LocalProjectItem item = CreateProject(file, out node);
            var manager = (HistoricalManager)item.GetService(typeof(IHistoricalManager));
            IHistorySettingsGroup group = AddGroup(manager, "F", FileStorageTypeId);
            manager.HistorySources.Add(new HistorySource(ObjectTreeNodeLocator.Create(node), "T", "Value", group.Id));
            Project.Instance.Save();
            Fact("read", Record(node, manager, "F"));
            Fact("storageFolder", Directory.GetDirectories(Path.GetDirectoryName(file), "*", SearchOption.AllDirectories).Length > 0);
        }
    }
}

/*
 * Tests the OPC DA connector inside a separate application domain where a host is started. Each
 * runner builds a project, drives the connector through reflection and reports what it saw as
 * "name=value" facts. HostRunner.InDomain hands those facts back to the test in the default domain
 * as a dictionary, where they are asserted. The licence test builds its own domain and a
 * MarshalByRefObject probe instead. That probe writes a host configuration, initializes an
 * application host with a given registration and calls the licence's Check once for each count.
 * Each test instance owns a temporary folder, created in the constructor and deleted in Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.Tests.ObjectModel;
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Xunit;

namespace Ralvatix.Tests.OPCDAConnector
{
    /// <summary>
    /// The OPC DA connector (030) as the host loads it: its initializer registers the wizard, a connector with a
    /// child group keeps its settings through the project's save and reopen, and the tag-name part rename gives
    /// what its callers expect.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class OPCDAConnectorTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits with no dashes, so each test instance gets its own
        /// folder under the temp path and no project files are shared between runs.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "opcda-" + Guid.NewGuid().ToString("N"));

        public OPCDAConnectorTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // The delete is recursive, so it also removes the project and settings files the
            // runners wrote under this folder.
            Directory.Delete(folder, true);
        }

        [Fact]
        public void HostRegistersWizard_ConnectorAndGroupSettingsSurviveSaveAndReopen()
        {
            // The runner executes in the host's domain, and only its string facts come back here
            // to be asserted.
            IDictionary<string, string> facts = HostRunner.InDomain<OPCDAConnectorHostRunner>(runner => runner.Run(folder));

            // Exactly one wizard of type NewOPCDAConnectorWizard is expected among the
            // "NewTaggedObjectWizard" wizards, so zero or two registrations both fail.
            Assert.Equal("1", facts["wizards"]);
            Assert.Equal("Ralvatix.Opc.Sim", facts["serverName"]);
            Assert.Equal("5000", facts["checkPeriod"]);
            // The single pair set before the save is formatted as Key|Value; a second pair would
            // be joined with a comma.
            Assert.Equal("P9|.", facts["pairs"]);
            Assert.Equal("2500", facts["readInterval"]);
            Assert.Equal("1.5", facts["deadBand"]);
            // The group's IsAsyncRead was set to false before the save; bool.ToString gives
            // "False".
            Assert.Equal("False", facts["isAsyncRead"]);
        }

        [Fact]
        public void ItemsPickedBecomeTypedTagsThatTheRuntimeFeedsAndWritesThrough()
        {
            IDictionary<string, string> facts = null;
            // facts is assigned inside the callback, so it stays null until WithServer runs that
            // callback.
            OPCDAClient.OPCDAClientTests.WithServer(items => facts = HostRunner.InDomain<OPCDARuntimeRunner>(runner => runner.Run(folder)));

            // Item ids Plant.Pump and Plant.Boiler.State become these tag names, with the dots
            // replaced by underscores. Each tag's Value attribute is typed from what the server
            // reports for that item.
            Assert.Equal("Plant_Pump:Int32,Plant_Boiler_State:String", facts["tags"]);
            Assert.Equal("Plant.Pump", facts["name"]);
            Assert.Contains(",Item Canonical DataType,", facts["properties"]);
            // The format is Value/QualityN/Quality/Error for Plant_Pump after the runtime has read
            // it.
            Assert.Equal("7/192/GOOD/0", facts["runtime"]);
            // The format is the tag's WriteError, then the value read back from the device through
            // a separate connection, which shows that the write of 9 reached the server.
            Assert.Equal("0/9", facts["written"]);
            // The hex constant is above int.MaxValue, so unchecked lets it wrap to the negative
            // int that the tag's WriteError holds as text.
            Assert.Equal(unchecked((int)0xC0040006).ToString(), facts["readOnlyWriteError"]);
            // CheckOwner is true for the connector's full name and false for the same name with
            // "X" appended.
            Assert.Equal("True/False", facts["owner"]);
            Assert.Equal("Plant_Pump=7", facts["partnerData"]);
            Assert.Equal("2", facts["hashes"]);
            Assert.Equal("Operability", facts["status"]);
            Assert.Equal("0", facts["statusHandlers"]);
            Assert.Equal("Plant_Pump:OPCDATagDescriptor,Plant_Boiler_State:OPCDATagDescriptor", facts["reopenedTags"]);
        }

        [Theory]
        [InlineData("Plant1.Unit2.Tag", "P9.U7.Tag")]
        [InlineData("Plant1_Unit2", "Plant1_Unit2")]
        public void TagNamePartsReplaceTheTextBeforeEachSeparator(string itemId, string expected)
        {
            // Both pairs use "." as the separator.
            var pairs = new[] { new KeyValuePair<string, string>("P9", "."), new KeyValuePair<string, string>("U7", ".") };
            // The true argument makes GetType throw instead of returning null when the type is
            // absent.
            Type utilities = Assembly.Load("Ralvatix.ObjectModel.OPCDAConnector").GetType("Ralvatix.ObjectModel.OPCDAConnector.Utilities", true);
            // Static method, so the target is null. Worked example: in "Plant1.Unit2.Tag" the text
            // before the first "." becomes P9 and the text before the second becomes U7, giving
            // "P9.U7.Tag". "Plant1_Unit2" has no "." and stays as it is.
            Assert.Equal(expected, utilities.GetMethod("ChangeTagNameIfRequed").Invoke(null, new object[] { itemId, pairs }));
        }

        /// <summary>
        /// Each row gives the licence type, the registration, the trial flag and the expected
        /// "count=result" list. In trial with no registration, 10000 tags pass and 10001 do not. An
        /// HDA registration without OPCHDA.Client refuses even 1 tag.
        /// </summary>
        [Theory]
        [InlineData("Ralvatix.ObjectModel.OPCDAConnector.OPCDAConnectorLicense", "Name=Plant,OPCDA.Client=1,Tags.Count=5", false, "5=ok,6=LicenseException")]
        [InlineData("Ralvatix.ObjectModel.OPCDAConnector.OPCDAConnectorLicense", "", true, "10000=ok,10001=LicenseException")]
        [InlineData("Ralvatix.ObjectModel.OPCHDAConnector.OPCHDAConnectorLicense", "Name=Plant,Tags.Count=5", false, "1=LicenseDisabledException")]
        [InlineData("Ralvatix.ObjectModel.OPCHDAConnector.OPCHDAConnectorLicense", "Name=Plant,OPCHDA.Client=1,Tags.Count=5", false, "5=ok,6=LicenseException")]
        public void ConnectorLicenceRefusesTagsPastTheRegistration(string licence, string registration, bool isTrial, string expected)
        {
            // The new domain reuses the current setup information, so it probes the same base
            // directory. Unloading it discards the host statics that the probe's initialization
            // sets.
            AppDomain domain = AppDomain.CreateDomain("licence", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                // The probe derives from MarshalByRefObject, so this is a proxy and Run executes
                // in the new domain.
                var probe = (ConnectorLicenceProbe)domain.CreateInstanceAndUnwrap(
                    typeof(ConnectorLicenceProbe).Assembly.FullName, typeof(ConnectorLicenceProbe).FullName);
                // The expected string doubles as input: "5=ok,6=LicenseException" gives the counts
                // [5, 6].
                var counts = expected.Split(',').Select(e => int.Parse(e.Split('=')[0])).ToArray();
                Assert.Equal(expected, probe.Run(folder, licence, registration, isTrial, counts));
            }
            finally
            {
                // Unload also aborts the probe's background thread, which otherwise sleeps
                // forever.
                AppDomain.Unload(domain);
            }
        }
    }

    /// <summary>
    /// Runs in the host's domain. The connector types are reached by reflection from the assembly
    /// the host loaded.
    /// </summary>
    public class OPCDAConnectorHostRunner : HostRunner
    {
        private const string Namespace = "Ralvatix.ObjectModel.OPCDAConnector.";

        /// <summary>
        /// Throws NullReferenceException when the property does not exist, which ends the run.
        /// </summary>
        private static object Get(object target, string property) => target.GetType().GetProperty(property).GetValue(target);

        private static void Set(object target, string property, object value) => target.GetType().GetProperty(property).SetValue(target, value);

        public string[] Run(string folder)
        {
            var facts = new List<string>();
            // The connector assembly is in the host's assembly list; the test expects its
            // initializer to register the wizard.
            StartHost(folder, "OPCDA", "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel", "Ralvatix.ObjectModel.AlarmService", "Ralvatix.ObjectModel.OPCDAConnector");
            try
            {
                // Counts by type name, so the expected "1" means a single registration.
                facts.Add("wizards=" + WizardBase.GetWizards("NewTaggedObjectWizard").Count(w => w.GetType().Name == "NewOPCDAConnectorWizard"));

                // First throws if the host did not load the connector assembly.
                Assembly assembly = AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name == "Ralvatix.ObjectModel.OPCDAConnector");
                Directory.CreateDirectory(Path.Combine(folder, "project"));
                Project.Create(Path.Combine(folder, "project", "P.krproj"));
                Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Lib", ProjectItemType.Library));
                LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
                Project.Instance.ProjectItems.Add(item);
                // The connector goes under the root of the item's primary tagged-object tree.
                ObjectTreeNode root = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;
                var tree = (TaggedObjectTree)root.Tree;

                // The arguments are an empty server id and three strings; the first string is what
                // ServerName must read back after the reopen.
                object connector = assembly.GetType(Namespace + "OPCDAConnectorObject").GetMethod("Create")
                    .Invoke(null, new object[] { Guid.Empty, "Ralvatix.Opc.Sim", "Simulation", "localhost" });
                ObjectTreeNode connectorNode = tree.CreateNode("Conn1", (ProjectItemBoundObject)connector);
                root.Nodes.Add(connectorNode);
                // The settings are set after the node joins the tree, so they are stored through
                // the tree's object.
                Set(connector, "CheckServerPeriod", 5000);
                Set(connector, "TagNamesChangeSettings", new[] { new KeyValuePair<string, string>("P9", ".") });

                object group = assembly.GetType(Namespace + "OPCDAGroup").GetMethod("Create").Invoke(null, null);
                ObjectTreeNode groupNode = tree.CreateNode("G1", (ProjectItemBoundObject)group);
                // The group becomes a child of the connector's node, so it is saved and reopened
                // with it.
                connectorNode.Nodes.Add(groupNode);
                Set(group, "ReadInterval", 2500);
                Set(group, "DeadBand", 1.5f);
                Set(group, "IsAsyncRead", false);

                // The ids are kept because the node objects belong to the disposed project; the
                // reopened tree is looked up through NodeMap by these ids.
                Guid connectorId = connectorNode.Id, groupId = groupNode.Id;
                // Save, Dispose and Open, in this order, are the round trip that every fact below
                // must survive.
                Project.Instance.Save();
                Project.Instance.Dispose();
                Project.Open(Path.Combine(folder, "project", "P.krproj"));
                ObjectTree reopenedTree = Project.Instance.ProjectItems[item.Id].GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId);
                object reopened = ((ITaggedObjectTreeNode)reopenedTree.NodeMap[connectorId]).PeekObject();
                object reopenedGroup = ((ITaggedObjectTreeNode)reopenedTree.NodeMap[groupId]).PeekObject();
                facts.Add("serverName=" + Get(reopened, "ServerName"));
                facts.Add("checkPeriod=" + Get(reopened, "CheckServerPeriod"));
                facts.Add("pairs=" + string.Join(",", ((KeyValuePair<string, string>[])Get(reopened, "TagNamesChangeSettings")).Select(p => p.Key + "|" + p.Value)));
                facts.Add("readInterval=" + Get(reopenedGroup, "ReadInterval"));
                facts.Add("deadBand=" + Get(reopenedGroup, "DeadBand"));
                facts.Add("isAsyncRead=" + Get(reopenedGroup, "IsAsyncRead"));
            }
            finally
            {
                // Instance is null if Create failed, and is disposed even when a step above threw.
                if (Project.Instance != null)
                    Project.Instance.Dispose();
            }
            return facts.ToArray();
        }
    }

    public class OPCDARuntimeRunner : HostRunner
    {
        private const string Namespace = "Ralvatix.ObjectModel.OPCDAConnector.";

        public string[] Run(string folder)
        {
            StartHost(folder, "OPCDARuntime", "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel", "Ralvatix.ObjectModel.AlarmService", "Ralvatix.ObjectModel.OPCDAConnector");
            // The scenario name matches the private Runtime method below.
            return RunScenario(folder, "Runtime");
        }

        /// <summary>
        /// Polls every 50 ms for up to 15 s. On timeout it returns without error, so the next Fact
        /// records whatever value is present and the assertion fails there.
        /// </summary>
        private static void WaitFor(Func<bool> done)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(15);
            while (!done() && DateTime.UtcNow < end)
                System.Threading.Thread.Sleep(50);
        }

        // Picked items become tags typed from the server; the runtime feeds them and writes
        // through; then what the partner asks.
        private void Runtime(string file)
        {
            Assembly assembly = AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name == "Ralvatix.ObjectModel.OPCDAConnector");
            Project.Create(file);
            Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Lib", ProjectItemType.Library));
            LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            ObjectTreeNode root = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;
            var connector = (TaggedObject)assembly.GetType(Namespace + "OPCDAConnectorObject").GetMethod("Create")
                .Invoke(null, new object[] { OPCDAClient.OPCDAClientTests.ServerId, "Plant.DA.1", "Plant DA server", "" });
            var node = (ITaggedObjectTreeNode)((TaggedObjectTree)root.Tree).CreateNode("Conn1", connector);
            root.Nodes.Add((ObjectTreeNode)node);
            // The read interval is set on the connector while still in design mode, before the
            // runtime starts.
            connector.GetType().GetProperty("ReadInterval").SetValue(connector, 100);
            // The two items become the connector's tag descriptors; the "tags" fact checks their
            // names and types.
            connector.GetType().GetMethod("UpdateTagDescriptorsFromOPCDATags").Invoke(connector, new object[]
            {
                new[] { new Clients.OPCDAClient.OPCItem { ItemId = "Plant.Pump", AccessPath = "" }, new Clients.OPCDAClient.OPCItem { ItemId = "Plant.Boiler.State", AccessPath = "" } }
            });
            Fact("tags", string.Join(",", connector.TagDescriptors.Cast<TagDescriptor>().Select(t => t.Name + ":" + t.TagDescriptorType.AttributeDescriptors["Value"].ValueType)));
            Fact("name", node.DataAccess.GetValue("Plant_Pump", "Name").AsString);
            // The assertion looks for ",Item Canonical DataType,", so that user name must be
            // neither first nor last in this list.
            Fact("properties", string.Join(",", connector.TagDescriptors.Cast<TagDescriptor>().First().TagDescriptorType.AttributeDescriptors.Cast<Ralvatix.ObjectModel.AttributeManaging.AttributeDescriptor>().Select(a => a.UserName)));

            // Leaving design mode starts the runtime. The finally block restores design mode even
            // when a step fails, which stops it.
            Project.Instance.IsDesignMode = false;
            try
            {
                ITaggedObjectDataAccess data = node.DataAccess;
                // Waits for the first value, 7, that the runtime reads from the server.
                WaitFor(() => data.GetValue("Plant_Pump", "Value").AsString == "7");
                Fact("runtime", data.GetValue("Plant_Pump", "Value").AsString + "/" + data.GetValue("Plant_Pump", "QualityN").AsString + "/"
                    + data.GetValue("Plant_Pump", "Quality").AsString + "/" + data.GetValue("Plant_Pump", "Error").AsString);

                // Each SetValue writes through to the server. The boiler item is expected to
                // refuse the write, which is recorded in its WriteError.
                data.SetValue("Plant_Pump", "Value", new AttributeValue(9));
                data.SetValue("Plant_Boiler_State", "Value", new AttributeValue("Stopped"));
                // A separate server connection and group check the write independently of the
                // connector; both are disposed by the using blocks.
                using (var server = new Clients.OPCDAClient.OPCServer(OPCDAClient.OPCDAClientTests.ServerId))
                using (var group = server.AddOPCGroup("Check", true, 1000, 0))
                {
                    // The ServerId from AddItems is the handle that SyncReadItems takes.
                    int id = group.AddItems(new[] { new Clients.OPCDAClient.OPCItem { ItemId = "Plant.Pump", AccessPath = "" } })[0].ServerId;
                    // The Device data source reads from the device rather than from a cache.
                    Fact("written", data.GetValue("Plant_Pump", "WriteError").AsString + "/" + group.SyncReadItems(Clients.OPCDAClient.OPCDataSource.Device, new[] { id })[0].Value);
                }
                Fact("readOnlyWriteError", data.GetValue("Plant_Boiler_State", "WriteError").AsString);

                // The data access is cast to the runtime type only while design mode is off.
                var runtime = (TaggedObjectRuntime)data;
                string fullName = connector.FullName;
                Fact("owner", runtime.CheckOwner(fullName) + "/" + runtime.CheckOwner(fullName + "X"));
                // Waits until the polled value shows the written 9 before 7 is set locally.
                WaitFor(() => data.GetValue("Plant_Pump", "Value").AsString == "9");
                runtime.SetValue("Plant_Pump", "Value", new AttributeValue(7));
                // Asks for Plant_Pump's data on behalf of the partner named by the connector's
                // full name.
                runtime.GetNewData(fullName, new List<string> { "Plant_Pump" }, out List<Ralvatix.ObjectModel.ReservationManaging.TagAttributeValues> values);
                Fact("partnerData", string.Join(",", values.Select(v => v.TagName + "=" + v.Value.AsString)));
                runtime.GetItemsHashCodes(out List<Ralvatix.ObjectModel.ReservationManaging.ObjectItemsHashCodes> hashes);
                // Sums the entries across every object's hash dictionary.
                Fact("hashes", hashes.Sum(h => h.ItemsHashCodesDictionary.Count));
                Fact("status", runtime.GetCurrentStatus().Value);
            }
            finally
            {
                Project.Instance.IsDesignMode = true;
            }
            // The stopped connector no longer answers the reservation status changes.
            Fact("statusHandlers", Project.Instance.ChangeServerStatus?.GetInvocationList().Count(h => h.Target?.GetType().Name == "OPCDAConnectorRuntime") ?? 0);

            // The picked tags are written by the project's save and read back by a new open.
            Guid nodeId = ((ObjectTreeNode)node).Id;
            Project.Instance.Save();
            Project.Instance.Dispose();
            Project.Open(file);
            var reopened = (TaggedObject)((ITaggedObjectTreeNode)Project.Instance.ProjectItems[item.Id].GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).NodeMap[nodeId]).PeekObject();
            // The type name shows that the reopened tags are connector-specific descriptors.
            Fact("reopenedTags", string.Join(",", reopened.TagDescriptors.Cast<TagDescriptor>().Select(t => t.Name + ":" + t.GetType().Name)));
        }
    }

    /// <summary>
    /// Created in the test's own domain, so the host it initializes dies with that domain.
    /// </summary>
    public class ConnectorLicenceProbe : MarshalByRefObject
    {
        public string Run(string folder, string licence, string registration, bool isTrial, int[] counts)
        {
            string config = Path.Combine(folder, "licence.config");
            // The assembly name is the licence type name cut at its last ".": for example,
            // Ralvatix.ObjectModel.OPCDAConnector.OPCDAConnectorLicense gives
            // Ralvatix.ObjectModel.OPCDAConnector.
            File.WriteAllText(config, @"<?xml version=""1.0"" encoding=""utf-8""?>
<configuration>
  <configSections>
    <section name=""hostConfiguration"" type=""Ralvatix.Tools.HostFramework.HostConfigurationSection, Ralvatix.Tools"" />
  </configSections>
  <hostConfiguration groupName=""LicenceTest"" groupNameFull=""Licence test"" settingsPath=""" + Path.Combine(folder, "settings") + @"""
      isUIEnable=""false"" CLRVersion=""v4.0"" CLRType=""wks"" initialLanguage=""en-US""
      startupType=""Ralvatix.Tests.ObjectModel.ObjectModelHostControl, Ralvatix.Tests"">
    <assemblies>
      <add name=""Ralvatix.Tools"" />
      <add name=""Ralvatix.ObjectModel"" />
      <add name=""" + licence.Substring(0, licence.LastIndexOf('.')) + @""" />
    </assemblies>
  </hostConfiguration>
</configuration>");
            var results = new List<string>();
            var done = new System.Threading.ManualResetEvent(false);
            // The host is initialized on a dedicated background thread. After signalling, the
            // thread sleeps instead of ending; IsBackground keeps it from holding the process
            // open.
            var thread = new System.Threading.Thread(() =>
            {
                // A new instance name for each run keeps it apart from earlier hosts.
                ObjectModelHostControl.InstanceName = "Ralvatix.Tests.Licence." + Guid.NewGuid().ToString("N");
                HostConfiguration.Create(config);
                new ApplicationHost(registration, "", isTrial, 30, 30, "", false).Init();
                // The true argument lets Activator use a non-public constructor.
                var instance = (Ralvatix.Tools.Security.LicenseBase)Activator.CreateInstance(
                    Assembly.Load(licence.Substring(0, licence.LastIndexOf('.'))).GetType(licence, true), true);
                foreach (int count in counts)
                {
                    try
                    {
                        // Check throws for a refused count. The exception's type name is recorded,
                        // and the results keep the order of the counts.
                        instance.Check(count);
                        results.Add(count + "=ok");
                    }
                    catch (Exception e)
                    {
                        results.Add(count + "=" + e.GetType().Name);
                    }
                }
                done.Set();
                System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            }) { IsBackground = true };
            thread.Start();
            // Blocks until every count has been checked.
            done.WaitOne();
            return string.Join(",", results);
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.Tests.ObjectModel;
using Ralvatix.Tools.HostFramework;
using Xunit;

namespace Ralvatix.Tests.OPCAEConnector
{
    /// <summary>
    /// The OPC AE connector (029) as the host loads it: its initializer registers the wizard, and a connector keeps
    /// its server settings and its subscription's attribute map through the project's save and reopen.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class OPCAEConnectorTests : IDisposable
    {
        /// <summary>
        /// A unique folder per test instance keeps project files of separate tests apart. Dispose
        /// removes it with everything inside.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "opcaeconnector-" + Guid.NewGuid().ToString("N"));

        public OPCAEConnectorTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void HostRegistersWizard_ConnectorSettingsSurviveSaveAndReopen()
        {
            // The runner executes in its own domain, and its facts come back as a dictionary keyed
            // by fact name.
            IDictionary<string, string> facts = HostRunner.InDomain<OPCAEConnectorHostRunner>(runner => runner.Run(folder));

            Assert.Equal("1", facts["wizards"]);
            Assert.Equal("Ralvatix.Opc.AeSim", facts["serverName"]);
            Assert.Equal("5000", facts["checkPeriod"]);
            Assert.Equal("7", facts["attempts"]);
            // Category 7 with one attribute whose ID and name are joined without a separator,
            // giving "7:3Area".
            Assert.Equal("7:3Area", facts["attributes"]);
        }

        // The trial's demo value 1 enables the connector; a registration that does not name it refuses, through
        // the host's licence check, a project that holds one.
        [Theory]
        [InlineData("", true, "yes/Used/ok")]
        [InlineData("Name=Plant", false, "No/Used/LicenseException: OPCAE connector not licensed")]
        public void LicenceRefusesAProjectWithAConnectorUnlessTheRegistrationEnablesIt(string registration, bool isTrial, string expected)
        {
            // The licence check is taken before and after a connector is added, and only the
            // second result depends on the registration.
            IDictionary<string, string> facts = HostRunner.InDomain<OPCAEConnectorHostRunner>(runner => runner.Licence(folder, registration, isTrial));

            Assert.Equal("ok", facts["withoutConnector"]);
            Assert.Equal(expected, facts["withConnector"]);
        }

        // A picked source with a dotted name (as the picker hands it: area, then the qualified source name)
        // becomes a tag; the server's events set its condition, time and quality; the project's acknowledgement and
        // disable reach the server.
        [Fact]
        public void SourceBecomesATagWhoseConditionFollowsTheServerEvents()
        {
            IDictionary<string, string> facts = null;
            OPCAEClient.OPCAEClientTests.WithServer(sources => facts = HostRunner.InDomain<OPCAERuntimeRunner>(runner => runner.Run(folder, sources)));

            // The source's dots become underscores in the tag name, and the connector also has a
            // System tag.
            Assert.Equal("Plant_Boiler_Level,System", facts["tags"]);
            Assert.Equal("HI,HIHI", facts["subConditions"]);
            Assert.Equal("False", facts["errorAtStart"]);
            // Active, not yet acknowledged, with HIHI as the active sub-condition after the plant
            // file was rewritten.
            Assert.Equal("True/False/HIHI", facts["raised"]);
            // Quality reads GOOD with numeric quality 192, and the tag's time is later than
            // DateTime.MinValue.
            Assert.Equal("GOOD/192/True", facts["quality"]);
            Assert.Equal("True/operator/seen", facts["ackedOnServer"]);
            Assert.Equal("False", facts["enabledOnServer"]);
            Assert.Equal("False", facts["cleared"]);
        }
    }

    public class OPCAEConnectorHostRunner : HostRunner
    {
        private const string Namespace = "Ralvatix.ObjectModel.OPCAEConnector.";

        /// <summary>
        /// Reads and writes public properties by reflection, because the connector's type lives in
        /// an assembly loaded by the host.
        /// </summary>
        private static object Get(object target, string property) => target.GetType().GetProperty(property).GetValue(target);

        private static void Set(object target, string property, object value) => target.GetType().GetProperty(property).SetValue(target, value);

        public string[] Licence(string folder, string registration, bool isTrial)
        {
            // Starts the host with this registration and trial flag and with three assemblies, the
            // connector's among them.
            StartHost(folder, "OPCAELicence", registration, isTrial, "Ralvatix.Tools", "Ralvatix.ObjectModel", "Ralvatix.ObjectModel.OPCAEConnector");
            // Reports "ok" or the exception's type name with its inner message, which is how the
            // refusal text appears in the expected fact.
            Func<string> check = () =>
            {
                try
                {
                    Ralvatix.Tools.Security.LicenseManager.CheckLicense();
                    return "ok";
                }
                catch (Exception e)
                {
                    return e.GetType().Name + ": " + e.InnerException?.Message;
                }
            };
            Directory.CreateDirectory(Path.Combine(folder, "project"));
            Project.Create(Path.Combine(folder, "project", "P.krproj"));
            try
            {
                Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Lib", ProjectItemType.Library));
                LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
                Project.Instance.ProjectItems.Add(item);
                // Recorded before any connector exists, so it is expected to pass in both cases.
                Fact("withoutConnector", check());
                ObjectTreeNode root = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;
                // The arguments are name, server GUID, server name, description and computer name.
                // Guid.Empty is enough here because no server is contacted.
                object connector = AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name == "Ralvatix.ObjectModel.OPCAEConnector").GetType(Namespace + "OPCAEConnectorObject")
                    .GetMethod("Create").Invoke(null, new object[] { "Conn1", Guid.Empty, "Plant.AE.1", "Plant AE server", "" });
                // The Attributes setter is not public, so GetSetMethod(true) is needed to reach
                // it. An empty map stands in for the category attributes.
                connector.GetType().GetProperty("Attributes").GetSetMethod(true).Invoke(connector, new object[] { new Dictionary<int, IList<Ralvatix.Tools.Alarms.EventAttribute>>() });
                root.Nodes.Add(((TaggedObjectTree)root.Tree).CreateNode("Conn1", (ProjectItemBoundObject)connector));
                // The licence entry for the connector's enable flag supplies the first two parts
                // of the fact.
                Ralvatix.Tools.Security.LicenseBase licence = Ralvatix.Tools.Security.LicenseManager.Licenses.Single(l => l.ComponentName == "OPCAEConnector.Enabled");
                Fact("withConnector", licence.LicenseInformation + "/" + licence.GetLicensedParamsInfo() + "/" + check());
            }
            finally
            {
                // Always disposed, so the next host run can create a project.
                Project.Instance.Dispose();
            }
            return Facts;
        }

        public string[] Run(string folder)
        {
            var facts = new List<string>();
            StartHost(folder, "OPCAE", "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel", "Ralvatix.ObjectModel.AlarmService", "Ralvatix.ObjectModel.OPCAEConnector");
            try
            {
                // Counts only the connector's wizard among those registered for new tagged
                // objects. Exactly 1 shows the initializer registered it once.
                facts.Add("wizards=" + WizardBase.GetWizards("NewTaggedObjectWizard").Count(w => w.GetType().Name == "OPCAEConnectorWizard"));

                Assembly assembly = AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name == "Ralvatix.ObjectModel.OPCAEConnector");
                Directory.CreateDirectory(Path.Combine(folder, "project"));
                Project.Create(Path.Combine(folder, "project", "P.krproj"));
                Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Lib", ProjectItemType.Library));
                LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
                Project.Instance.ProjectItems.Add(item);
                ObjectTreeNode root = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;

                object connector = assembly.GetType(Namespace + "OPCAEConnectorObject").GetMethod("Create")
                    .Invoke(null, new object[] { "Conn1", Guid.Empty, "Ralvatix.Opc.AeSim", "Simulation", "localhost" });
                // Maps category 7 to a single string attribute, ID 3, named Area, which the
                // reopened project must reproduce.
                connector.GetType().GetProperty("Attributes").GetSetMethod(true).Invoke(connector, new object[] {
                    new Dictionary<int, IList<Ralvatix.Tools.Alarms.EventAttribute>> { { 7, new List<Ralvatix.Tools.Alarms.EventAttribute> {
                        new Ralvatix.Tools.Alarms.EventAttribute { ID = 3, Name = "Area", DataType = typeof(string) } } } } });
                ObjectTreeNode connectorNode = ((TaggedObjectTree)root.Tree).CreateNode("Conn1", (ProjectItemBoundObject)connector);
                root.Nodes.Add(connectorNode);
                Set(connector, "CheckServerPeriod", 5000);
                Set(connector, "AttemptsToReinitializeServer", 7);

                // The node's id is kept so the same node can be found in the reopened project's
                // tree by id.
                Guid connectorId = connectorNode.Id;
                Project.Instance.Save();
                Project.Instance.Dispose();
                // Reopening reads the saved file, so the facts below reflect what was persisted,
                // not the objects in memory.
                Project.Open(Path.Combine(folder, "project", "P.krproj"));
                object reopened = ((ITaggedObjectTreeNode)Project.Instance.ProjectItems[item.Id]
                    .GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).NodeMap[connectorId]).PeekObject();
                facts.Add("serverName=" + Get(reopened, "ServerName"));
                facts.Add("checkPeriod=" + Get(reopened, "CheckServerPeriod"));
                facts.Add("attempts=" + Get(reopened, "AttemptsToReinitializeServer"));
                var attributes = (IDictionary<int, IList<Ralvatix.Tools.Alarms.EventAttribute>>)Get(reopened, "Attributes");
                // Each category's attributes are joined as ID followed by name, and categories are
                // separated by commas.
                facts.Add("attributes=" + string.Join(",", attributes.Select(p => p.Key + ":" + string.Join("|", p.Value.Select(a => a.ID + a.Name)))));
            }
            finally
            {
                // Guarded because a failure can leave no project open.
                if (Project.Instance != null)
                    Project.Instance.Dispose();
            }
            return facts.ToArray();
        }
    }

    public class OPCAERuntimeRunner : HostRunner
    {
        private const string Namespace = "Ralvatix.ObjectModel.OPCAEConnector.";
        /// <summary>
        /// Holds the plant file's path, because the scenario method receives only the project file.
        /// </summary>
        private string m_sources;

        public string[] Run(string folder, string sources)
        {
            m_sources = sources;
            StartHost(folder, "OPCAERuntime", "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel", "Ralvatix.ObjectModel.AlarmService", "Ralvatix.ObjectModel.OPCAEConnector");
            // Runtime is named here as a string and receives only the project file, which is why
            // the plant path travels in m_sources.
            return RunScenario(folder, "Runtime");
        }

        /// <summary>
        /// Polls every 50 ms for up to fifteen seconds and never fails. The fact read afterwards
        /// shows whether the condition was met.
        /// </summary>
        private static void WaitFor(Func<bool> done)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(15);
            while (!done() && DateTime.UtcNow < end)
                System.Threading.Thread.Sleep(50);
        }

        /// <summary>
        /// Opens its own client connection on each call, so the server's view is read independently
        /// of the connector.
        /// </summary>
        private static Ralvatix.Clients.OPCAEClient.AEAPI.Condition ServerCondition()
        {
            using (var server = Ralvatix.Clients.OPCAEClient.OPCAEServer.Create(OPCAEClient.OPCAEClientTests.ServerId, ""))
                return server.GetConditionState("Plant.Boiler.Level", "LevelAlarm", null);
        }

        private void Runtime(string file)
        {
            Assembly assembly = AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name == "Ralvatix.ObjectModel.OPCAEConnector");
            Project.Create(file);
            Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Lib", ProjectItemType.Library));
            LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            ObjectTreeNode root = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;
            var connector = (TaggedObject)assembly.GetType(Namespace + "OPCAEConnectorObject").GetMethod("Create")
                .Invoke(null, new object[] { "Conn1", OPCAEClient.OPCAEClientTests.ServerId, "Plant.AE.1", "Plant AE server", "" });
            // Categories 1 and 2 each map to an empty attribute list.
            connector.GetType().GetProperty("Attributes").GetSetMethod(true).Invoke(connector, new object[] {
                new Dictionary<int, IList<Ralvatix.Tools.Alarms.EventAttribute>> { { 1, new List<Ralvatix.Tools.Alarms.EventAttribute>() }, { 2, new List<Ralvatix.Tools.Alarms.EventAttribute>() } } });
            var node = (ITaggedObjectTreeNode)((TaggedObjectTree)root.Tree).CreateNode("Conn1", connector);
            root.Nodes.Add((ObjectTreeNode)node);
            connector.GetType().GetProperty("CheckServerPeriod").SetValue(connector, 1000);
            // The key is given as the picker hands it, the area path combined with the qualified
            // source name, and the value is empty.
            connector.GetType().GetMethod("SetOPCItems").Invoke(connector, new object[] { new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>(Path.Combine("Plant.Boiler", "Plant.Boiler.Level"), "") } });
            // Sorted so the fact does not depend on descriptor order.
            Fact("tags", string.Join(",", connector.TagDescriptors.Cast<Ralvatix.ObjectModel.TagManaging.TagDescriptor>().Select(t => t.Name).OrderBy(n => n)));
            const string tag = "Plant_Boiler_Level";
            Fact("subConditions", string.Join(",", connector.TagDescriptors[tag].AlarmConditionTypes.Cast<Ralvatix.ObjectModel.ConditionManaging.AlarmConditionType>().Single().SubConditions.Cast<Ralvatix.ObjectModel.ConditionManaging.AlarmSubConditionType>().Select(c => c.Name)));

            // Leaving design mode starts the connector at runtime. The finally block restores
            // design mode even when a step throws.
            Project.Instance.IsDesignMode = false;
            try
            {
                Fact("errorAtStart", node.DataAccess.GetValue("System", "IsError").AsString);
                OPCAEClient.OPCAEClientTests.SetLevel(m_sources, "HIHI");
                // Numeric quality 192 is used as the sign that the server's event has reached the
                // tag.
                WaitFor(() => node.DataAccess.GetValue(tag, "QualityN").AsInt32 == 192);
                var condition = node.ConditionsAccess.GetCondition(tag, "LevelAlarm");
                Fact("raised", condition.Active + "/" + condition.Acked + "/" + condition.ActiveSubCondition.Name);
                Fact("quality", node.DataAccess.GetValue(tag, "Quality").AsString + "/" + node.DataAccess.GetValue(tag, "QualityN").AsString
                    + "/" + (node.DataAccess.GetValue(tag, "Time").AsDateTime > DateTime.MinValue));

                // The acknowledgement is made on a copy of the condition and only reaches the
                // connector, and then the server, through SetCondition.
                condition.AckCondition("operator", "seen");
                node.ConditionsAccess.SetCondition(tag, condition);
                WaitFor(() => ServerCondition().Acked);
                var onServer = ServerCondition();
                Fact("ackedOnServer", onServer.Acked + "/" + onServer.AcknowledgerID + "/" + onServer.Comment);

                // An empty sub-condition makes the level line inactive, so the tag's condition
                // should clear.
                OPCAEClient.OPCAEClientTests.SetLevel(m_sources, "");
                WaitFor(() => !node.ConditionsAccess.GetCondition(tag, "LevelAlarm").Active);
                Fact("cleared", node.ConditionsAccess.GetCondition(tag, "LevelAlarm").Active);
                // Disabling goes through the same SetCondition path. The connector then disables
                // the condition on the server, which ServerCondition confirms.
                condition = node.ConditionsAccess.GetCondition(tag, "LevelAlarm");
                ((Ralvatix.ObjectModel.ConditionManaging.AlarmCondition)condition).Enabled = false;
                node.ConditionsAccess.SetCondition(tag, condition);
                WaitFor(() => !ServerCondition().Enabled);
                Fact("enabledOnServer", ServerCondition().Enabled);
            }
            finally
            {
                Project.Instance.IsDesignMode = true;
            }
        }
    }
}

/*
 * Runs the OPC HDA connector end to end inside a separate host domain. The test class gives each
 * run its own temporary folder, and `HostRunner.InDomain` runs `OPCHDAConnectorHostRunner.Run`
 * there. The runner returns key=value strings, which the test reads back by key. `Run` writes a
 * server list and a history file, and points the HDA server at them through two environment
 * variables. It then starts the host with the connector's assemblies and checks the wizard and
 * Find registration. Next it reads a tag's history both synchronously and asynchronously through
 * the node's runtime data access. Finally it saves, disposes and reopens the project to read the
 * connector's settings back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ralvatix.Clients.OPCHDAClient;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.Tests.ObjectModel;
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Xunit;

namespace Ralvatix.Tests.OPCHDAConnector
{
    /// <summary>
    /// The OPC HDA connector (031) as the host loads it through the added initializer: the wizard is registered,
    /// the connector's runtime serves a tag's history from the HDA stand-in (stubs/OPCServer, bin/ on
    /// LD_LIBRARY_PATH) as the historical service asks for it, and the connector keeps its settings through the
    /// project's save and reopen.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class OPCHDAConnectorTests : IDisposable
    {
        /// <summary>
        /// The GUID in N format (32 hex digits, no dashes) makes the folder unique per test
        /// instance, so runs do not share the servers, history or project files written into it.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "opchdaconnector-" + Guid.NewGuid().ToString("N"));

        public OPCHDAConnectorTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // The recursive delete also removes the saved project; Run's finally block has already
            // disposed the project instance by then.
            Directory.Delete(folder, true);
        }

        [Fact]
        public void HostRegistersWizardAndFindType_ConnectorSettingsSurviveSaveAndReopen()
        {
            // Run executes in the host's domain with this test's folder, and only its facts come
            // back; each fact added as key=value is looked up here by its key.
            IDictionary<string, string> facts = HostRunner.InDomain<OPCHDAConnectorHostRunner>(runner => runner.Run(folder));

            // Server qualities as read: OPC DA quality with the HDA Raw flag (0x40000).
            Assert.Equal("00:00=20.5/262336 01:00=21.5/262336 02:00=22.5/262208", facts["history"]);
            // The asynchronous window starts at 00:30, so the 00:00 row is left out; the cookie
            // "first" given to ReadRaw comes back through the callback as the prefix.
            Assert.Equal("first: 01:00=21.5 02:00=22.5", facts["asyncHistory"]);
            // Exactly one wizard of type NewOPCHDAConnectorWizard must be found among the
            // NewTaggedObjectWizard group.
            Assert.Equal("1", facts["wizards"]);
            // Edit / Find offers the types its registrator lists.
            Assert.Equal("Objects", facts["findType"]);
            // This is the name passed to Create, not the one in the servers file, so it is the
            // saved property that is read back after reopening.
            Assert.Equal("Ralvatix.Opc.HdaSim", facts["serverName"]);
            // These three values were set just before Save; they differ from 10000/3, the values
            // the UI tests' undo returns to, so a match shows they came from the saved file.
            Assert.Equal("5000", facts["checkPeriod"]);
            Assert.Equal("7", facts["attempts"]);
            Assert.Equal("True", facts["renameDialog"]);
        }

    }

    public class OPCHDAConnectorHostRunner : HostRunner
    {
        /// <summary>
        /// Hands the asynchronous reader's completion to the test thread: OnReadComplete stores the
        /// cookie and values before setting Done, so a thread woken by Done sees them; the error
        /// argument is ignored, and a cancel sets Done with Values left null.
        /// </summary>
        private class AsyncCallback : IHistoryAsyncReaderCallback
        {
            public readonly System.Threading.ManualResetEvent Done = new System.Threading.ManualResetEvent(false);
            public object Cookie;
            public AttributeValue[] Values;

            public void OnReadComplete(object cookie, int error, AttributeValue[] values)
            {
                Cookie = cookie;
                Values = values;
                Done.Set();
            }

            public void OnCancelComplete(object cookie)
            {
                Done.Set();
            }
        }

        /// <summary>
        /// The same id is written into the servers file and given to OPCHDAConnectorObject.Create,
        /// so the connector resolves to the listed server.
        /// </summary>
        private static readonly Guid HistorianId = new Guid("5C0F3A10-7D2B-4E61-9A8C-2B7E4D1F0A02");
        /// <summary>
        /// Start of every requested window; the history rows lie at T0, T0+1h and T0+2h.
        /// </summary>
        private static readonly DateTime T0 = new DateTime(2026, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public string[] Run(string folder)
        {
            var facts = new List<string>();
            // One server line, tab separated: braced id, program id, description and braced HDA
            // category id; the file is exposed through OPCENUM_SERVERS below.
            File.WriteAllLines(Path.Combine(folder, "servers"), new[] { "{" + HistorianId + "}\tPlant.Historian.2\tPlant historian\t{" + OPCHDAServer.CATID_OPCHDAServer10 + "}" });
            // Each row holds item id, UTC time, value and quality, tab separated; with the 0x40000
            // flag added, 192 becomes 262336 and the third row's 64 becomes 262208, as asserted.
            File.WriteAllLines(Path.Combine(folder, "history"), new[]
            {
                "Plant.Boiler.Temperature\t2026-01-01T00:00:00Z\t20.5\t192",
                "Plant.Boiler.Temperature\t2026-01-01T01:00:00Z\t21.5\t192",
                "Plant.Boiler.Temperature\t2026-01-01T02:00:00Z\t22.5\t64",
            });
            // Set before StartHost and cleared in the finally block, because environment variables
            // are process-wide and would outlive this run.
            Environment.SetEnvironmentVariable("OPCENUM_SERVERS", Path.Combine(folder, "servers"));
            Environment.SetEnvironmentVariable("OPCHDA_HISTORY", Path.Combine(folder, "history"));
            StartHost(folder, "OPCHDA", "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel", "Ralvatix.ObjectModel.AlarmService", "Ralvatix.ObjectModel.OPCHDAConnector");
            try
            {
                facts.Add("wizards=" + WizardBase.GetWizards("NewTaggedObjectWizard").Count(w => w.GetType().Name == "NewOPCHDAConnectorWizard"));
                Ralvatix.Tools.FindServices.FindTypeGroup group;
                // TryGetValue turns a missing registration into the fact "none", so the assert
                // fails with a readable value instead of throwing.
                facts.Add("findType=" + (Ralvatix.Tools.FindServices.FindObjectRegistrator.GetTypesList().TryGetValue(typeof(Ralvatix.ObjectModel.OPCHDAConnector.OPCHDAConnectorObject), out group) ? group.ToString() : "none"));

                Directory.CreateDirectory(Path.Combine(folder, "project"));
                // The project file sits in a subfolder of the temporary folder and is reopened
                // later by the same path.
                Project.Create(Path.Combine(folder, "project", "P.krproj"));
                Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Lib", ProjectItemType.Library));
                LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
                Project.Instance.ProjectItems.Add(item);
                ObjectTreeNode root = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;

                // Created with HistorianId but a name and description different from the servers
                // file, which is why serverName asserts this name.
                var connector = Ralvatix.ObjectModel.OPCHDAConnector.OPCHDAConnectorObject.Create(HistorianId, "Ralvatix.Opc.HdaSim", "Simulation", string.Empty);
                ObjectTreeNode connectorNode = ((TaggedObjectTree)root.Tree).CreateNode("Conn1", connector);
                root.Nodes.Add(connectorNode);
                // Id and FullId are both the whole item path, the key the history file's rows use.
                var tag = Ralvatix.ObjectModel.OPCHDAConnector.TagManaging.OPCHDATagDescriptor.Create(connector,
                    new OPCHDATagItem { Id = "Plant.Boiler.Temperature", FullId = "Plant.Boiler.Temperature", RequestedDataType = 5 }, OPCItemType.Double);
                connector.TagDescriptors.Add(tag);

                // As the historical service (025) reads a custom history source: the node's runtime DataAccess.
                Project.Instance.IsDesignMode = false;
                var source = (ICustomHistorySource2)((ITaggedObjectTreeNode)connectorNode).DataAccess;
                using (IHistorySyncReader reader = source.QueryHistorySyncReader(tag.Name, "Value"))
                {
                    // The range T0 to T0+3h takes in all three rows, so the fact lists 00:00,
                    // 01:00 and 02:00, each with value and quality.
                    reader.ReadRaw(T0, T0.AddHours(3), false, out AttributeValue[] values);
                    facts.Add("history=" + string.Join(" ", values.Select(v => v.TimeStamp.ToString("HH:mm") + "=" + v.AsDouble + "/" + v.Quality)));
                }
                using (IHistoryAsyncReader reader = source.QueryHistoryAsyncReader(tag.Name, "Value"))
                {
                    var callback = new AsyncCallback();
                    // "first" is the cookie echoed to OnReadComplete; starting at T0+30min keeps
                    // only the 01:00 and 02:00 points.
                    reader.ReadRaw("first", T0.AddMinutes(30), T0.AddHours(3), 0, false, callback, out int cancelId);
                    // Waits at most ten seconds; on timeout Cookie and Values stay null, the null
                    // guard below turns that into ": " with no points, and the assert then fails
                    // instead of the test hanging.
                    callback.Done.WaitOne(10000);
                    facts.Add("asyncHistory=" + callback.Cookie + ": " + string.Join(" ", (callback.Values ?? new AttributeValue[0]).Select(v => v.TimeStamp.ToString("HH:mm") + "=" + v.AsDouble)));
                }
                // Back in design mode, so the setting changes below are edits to the project that
                // gets saved.
                Project.Instance.IsDesignMode = true;
                connector.CheckServerPeriod = 5000;
                connector.AttemptsToReinitializeServer = 7;
                connector.IsOpenTagNamesChangeDialog = true;

                // The node id is the key used to find the same node in the reopened project's
                // NodeMap.
                Guid connectorId = connectorNode.Id;
                Project.Instance.Save();
                // Disposed before Open, so the reopened connector is read from the file rather
                // than taken from the objects in memory.
                Project.Instance.Dispose();
                Project.Open(Path.Combine(folder, "project", "P.krproj"));
                var node = (ITaggedObjectTreeNode)Project.Instance.ProjectItems[item.Id].GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).NodeMap[connectorId];
                var reopened = (Ralvatix.ObjectModel.OPCHDAConnector.OPCHDAConnectorObject)node.PeekObject();
                facts.Add("serverName=" + reopened.ServerName);
                facts.Add("checkPeriod=" + reopened.CheckServerPeriod);
                facts.Add("attempts=" + reopened.AttemptsToReinitializeServer);
                facts.Add("renameDialog=" + reopened.IsOpenTagNamesChangeDialog);
            }
            finally
            {
                // Runs whatever the outcome; Project.Instance may be null if creation or reopening
                // did not leave an open project, hence the check.
                Environment.SetEnvironmentVariable("OPCENUM_SERVERS", null);
                Environment.SetEnvironmentVariable("OPCHDA_HISTORY", null);
                if (Project.Instance != null)
                    Project.Instance.Dispose();
            }
            return facts.ToArray();
        }
    }
}

/*
 * Runs a master/standby pair of hosts against an OPC HDA server fed from files, and reads one
 * tag's history on the slave. The constructor writes a server list and a history file into a fresh
 * temp folder and points two process-wide environment variables at them. Dispose clears those
 * variables and deletes the folder. ReserveHistoryRunner gives each host the historical service
 * and connector assemblies, plus a connector whose class id and program id match the listed
 * server. ReadHistory, called on the second host, formats what its sync and async readers return,
 * so the test can compare one string.
 */
using System;
using System.IO;
using System.Linq;
using Ralvatix.Clients.OPCHDAClient;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.OPCHDAConnector;
using Ralvatix.ObjectModel.OPCHDAConnector.TagManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tests.ObjectModel;
using Ralvatix.Tools;
using Xunit;

namespace Ralvatix.Tests.OPCHDAConnector
{
    /// <summary>
    /// History from the partner: on the slave of a master/standby pair the connector's history source hands
    /// out the reserve readers, which ask the master through 019's reservation services; the master reads its OPC
    /// HDA server (the stand-in of stubs/OPCServer, one per process as one server both computers reach).
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class OPCHDAReserveHistoryTests : IDisposable
    {
        /// <summary>
        /// A new GUID per test instance keeps this folder apart from any other run's folder.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "opchdareserve-" + Guid.NewGuid().ToString("N"));

        public OPCHDAReserveHistoryTests()
        {
            Directory.CreateDirectory(folder);
            // One tab-separated entry: the server's class id in braces, its program id, a
            // description and the HDA server category in braces. The class id and program id are
            // the ones Populate gives the connector.
            File.WriteAllLines(Path.Combine(folder, "servers"), new[] { "{" + ReserveHistoryRunner.HistorianId + "}\tPlant.Historian.2\tPlant historian\t{" + OPCHDAServer.CATID_OPCHDAServer10 + "}" });
            // Two samples of one item an hour apart, each tab-separated as item id, UTC timestamp,
            // value and a fourth column. The async read below starts between them.
            File.WriteAllLines(Path.Combine(folder, "history"), new[]
            {
                "Plant.Boiler.Temperature\t2026-01-01T00:00:00Z\t20.5\t192",
                "Plant.Boiler.Temperature\t2026-01-01T01:00:00Z\t21.5\t192",
            });
            // Environment variables are process-wide, so they are set before the pair starts and
            // cleared in Dispose. The collection attribute keeps xUnit from running other host
            // tests at the same time.
            Environment.SetEnvironmentVariable("OPCENUM_SERVERS", Path.Combine(folder, "servers"));
            Environment.SetEnvironmentVariable("OPCHDA_HISTORY", Path.Combine(folder, "history"));
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("OPCENUM_SERVERS", null);
            Environment.SetEnvironmentVariable("OPCHDA_HISTORY", null);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void SlaveReadsTheTagsHistoryThroughTheMaster()
        {
            using (var pair = new ReservationPair<ReserveHistoryRunner>(folder))
            {
                // The read must go through the partner, so the first host has to be the master and
                // the second the slave.
                Assert.Equal("Master/Slave", pair.FirstStatus + "/" + pair.SecondStatus);
                // The sync read over three hours returns both samples. The async read from half
                // past returns only the later one, labelled with the cookie "first".
                Assert.Equal("ReserveHistorySyncReader: 00:00=20.5 01:00=21.5|ReserveHistoryAsyncReader first: 01:00=21.5", pair.Second.ReadHistory());
            }
        }
    }

    public class ReserveHistoryRunner : ReservationRunner
    {
        /// <summary>
        /// The same class id is written into the servers file and given to the connector.
        /// </summary>
        public static readonly Guid HistorianId = new Guid("5C0F3A10-7D2B-4E61-9A8C-2B7E4D1F0A02");
        private static readonly DateTime T0 = new DateTime(2026, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        protected override string[] Assemblies
        {
            // Adds the historical service and connector assemblies to those the base runner loads,
            // so both hosts have the connector type and the history interfaces.
            get { return base.Assemblies.Concat(new[] { "Ralvatix.ObjectModel.HistoricalService", "Ralvatix.ObjectModel.OPCHDAConnector" }).ToArray(); }
        }

        protected override void Populate(LocalProjectItem item)
        {
            Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Lib", ProjectItemType.Library));
            ObjectTreeNode root = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;
            // The connector gets the class id and program id of the servers file entry; its last
            // argument is left empty.
            var connector = OPCHDAConnectorObject.Create(HistorianId, "Plant.Historian.2", "Plant historian", string.Empty);
            root.Nodes.Add(((TaggedObjectTree)root.Tree).CreateNode("Conn1", connector));
            // One double tag for the server item whose samples the history file holds.
            connector.TagDescriptors.Add(OPCHDATagDescriptor.Create(connector,
                new OPCHDATagItem { Id = "Plant.Boiler.Temperature", FullId = "Plant.Boiler.Temperature", RequestedDataType = 5 }, OPCItemType.Double));
        }

        private class AsyncCallback : IHistoryAsyncReaderCallback
        {
            /// <summary>
            /// Either completion sets this event, so the wait below ends after a read or a cancel.
            /// </summary>
            public readonly System.Threading.ManualResetEvent Done = new System.Threading.ManualResetEvent(false);
            public object Cookie;
            /// <summary>
            /// Starts empty, so Format yields an empty string if the wait times out before
            /// OnReadComplete runs.
            /// </summary>
            public AttributeValue[] Values = new AttributeValue[0];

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

        private static string Format(AttributeValue[] values)
        {
            // Each sample becomes its timestamp's hour and minute, '=', then its value, joined by
            // spaces. An empty array gives an empty string.
            return string.Join(" ", values.Select(v => v.TimeStamp.ToString("HH:mm") + "=" + v.AsDouble));
        }

        /// <summary>Reads the tag's history, sync and async, as the historical service (025) reads a custom history source.</summary>
        public string ReadHistory()
        {
            // Item1's root is expected to hold the connector node as its first node.
            IProjectItem item = Project.Instance.ProjectItems.Cast<IProjectItem>().First(i => i.Name == "Item1");
            var node = (ITaggedObjectTreeNode)item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode.Nodes.Cast<ObjectTreeNode>().First();
            // The connector node's data access serves as the history source the readers come from.
            var source = (ICustomHistorySource2)node.DataAccess;
            string result;
            using (IHistorySyncReader reader = source.QueryHistorySyncReader("Plant_Boiler_Temperature", "Value"))
            {
                // Three hours from T0 covers both samples, at T0 and at T0 plus one hour.
                reader.ReadRaw(T0, T0.AddHours(3), false, out AttributeValue[] values);
                result = reader.GetType().Name + ": " + Format(values);
            }
            using (IHistoryAsyncReader reader = source.QueryHistoryAsyncReader("Plant_Boiler_Temperature", "Value"))
            {
                var callback = new AsyncCallback();
                // The range starts thirty minutes after T0, so only the second sample falls
                // inside. "first" is the cookie handed back to OnReadComplete.
                reader.ReadRaw("first", T0.AddMinutes(30), T0.AddHours(3), 0, false, callback, out int cancelId);
                // Waits up to ten seconds and ignores the result. On a timeout the cookie prints
                // as nothing and no values are formatted.
                callback.Done.WaitOne(10000);
                return result + "|" + reader.GetType().Name + " " + callback.Cookie + ": " + Format(callback.Values);
            }
        }
    }
}

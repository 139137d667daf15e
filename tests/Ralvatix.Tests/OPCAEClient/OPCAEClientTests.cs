using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Ralvatix.Clients.OPCAEClient;
using Ralvatix.Clients.OPCAEClient.AEAPI;
using Ralvatix.Clients.OPCAEClient.Design;
using Ralvatix.Clients.OPCClient;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.CustomSerialize;
using Xunit;

namespace Ralvatix.Tests.OPCAEClient
{
    // The server jobs run against the OPC AE server stand-in (stubs/OPCServer: bin/libole32.so on LD_LIBRARY_PATH),
    // created for a CLSID that the OPCENUM_SERVERS list names under the AE category, with the plant of the file
    // named by OPCAE_SOURCES.
    [Collection("OPCDAClient")]
    public class OPCAEClientTests
    {
        /// <summary>
        /// The CLSID written into the server list. A random GUID is absent from that list, which is
        /// what the last test depends on.
        /// </summary>
        internal static readonly Guid ServerId = new Guid("2B6E8F14-5C3A-4A7D-8E91-6D4C2B1A9F03");

        /// <summary>
        /// Each line is tab-separated: a dotted source name, a condition, sub-conditions with
        /// severities, and the active sub-condition (empty when inactive). Dotted names form the
        /// areas, so Plant and Plant.Boiler are areas, Plant.Pump has no condition, and Tank sits
        /// at the root.
        /// </summary>
        internal static readonly string[] Plant =
        {
            "Plant.Boiler.Level\tLevelAlarm\tHI:600,HIHI:900\t",
            "Plant.Boiler.Flame\tFlameAlarm\tOFF:800\tOFF",
            "Plant.Pump",
            "Tank\tLevelAlarm\tHI:600,HIHI:900\t",
        };

        // Names the stand-in in the server list and writes its plant; removing the file stops the server.
        internal static void WithServer(Action<string> action)
        {
            // Both paths are fresh temporary files. The server line gives the CLSID, the name, the
            // description that QueryStatus reports as VendorInfo, and a category GUID.
            string servers = Path.GetTempFileName(), sources = Path.GetTempFileName();
            File.WriteAllLines(servers, new[] { "{" + ServerId + "}\tPlant.AE.1\tPlant AE server\t{58E13251-AC87-11d1-84D5-00608CB8A7E9}" });
            File.WriteAllLines(sources, Plant);
            Environment.SetEnvironmentVariable("OPCENUM_SERVERS", servers);
            Environment.SetEnvironmentVariable("OPCAE_SOURCES", sources);
            try
            {
                action(sources);
            }
            finally
            {
                // The variables are cleared before the files are deleted, and even when the action
                // throws, so later tests never see stale paths.
                Environment.SetEnvironmentVariable("OPCENUM_SERVERS", null);
                Environment.SetEnvironmentVariable("OPCAE_SOURCES", null);
                File.Delete(servers);
                File.Delete(sources);
            }
        }

        // Rewrites the plant file with the level alarm's active sub-condition; the server notices the change.
        internal static void SetLevel(string sources, string subCondition, string source = "Plant.Boiler.Level")
        {
            // The pause and the explicit write time keep successive rewrites from sharing a
            // timestamp. Only the line starting with the source and a tab gets the sub-condition,
            // so "" clears it and "HIHI" raises it.
            Thread.Sleep(20);
            File.WriteAllLines(sources, Plant.Select(line => line.StartsWith(source + "\t") ? line + subCondition : line));
            File.SetLastWriteTimeUtc(sources, DateTime.UtcNow);
        }

        /// <summary>
        /// Accumulates every notification delivered to it. OnEvent runs on the delivering thread,
        /// so the list is locked on both sides.
        /// </summary>
        private sealed class Events : OPCAECallbackImpl
        {
            public readonly List<EventNotification> Received = new List<EventNotification>();

            public Events() : base(Guid.Empty)
            {
            }

            protected override void OnEvent(EventNotification[] notifications, bool bRefresh, bool bLastRefresh)
            {
                lock (Received)
                    Received.AddRange(notifications);
            }

            /// <summary>
            /// Polls every 20 ms for up to ten seconds. A match is removed from the list, so the
            /// next call with the same predicate finds a later event, not the same one again.
            /// </summary>
            public EventNotification WaitFor(Func<EventNotification, bool> match)
            {
                DateTime end = DateTime.UtcNow.AddSeconds(10);
                while (DateTime.UtcNow < end)
                {
                    lock (Received)
                    {
                        EventNotification found = Received.FirstOrDefault(match);
                        if (found != null)
                        {
                            Received.Remove(found);
                            return found;
                        }
                    }
                    Thread.Sleep(20);
                }
                // Assert.Fail throws and lists what did arrive, so the return after it is never
                // reached.
                lock (Received)
                    Assert.Fail("no such event in: " + string.Join(" | ", Received.Select(e => e.SourceID + " " + e.ConditionName + " " + e.SubConditionName + " " + e.NewState)));
                return null;
            }
        }

        [Fact]
        public void AreasAndSourcesAreBrowsedAndConditionsKnown()
        {
            WithServer(delegate
            {
                using (OPCAEServer server = OPCAEServer.Create(ServerId, null))
                {
                    ServerStatus status = server.QueryStatus();
                    Assert.Equal(ServerState.Running, status.ServerState);
                    Assert.Equal("Plant AE server", status.VendorInfo);
                    // Browsing at the root lists only the Plant area, because Tank is a source
                    // there. Browsing Plant for sources gives only Pump, because Boiler is an
                    // area.
                    Assert.Equal(new[] { "Plant" }, server.Browse(null, OPCAEBrowseType.Area, null).Select(e => e.Name));
                    Assert.Equal(new[] { "Pump" }, server.Browse("Plant", OPCAEBrowseType.Source, null).Select(e => e.Name));
                    // The "L*" filter keeps Level and drops Flame, both under Plant.Boiler.
                    BrowseElement[] sources = server.Browse("Plant.Boiler", OPCAEBrowseType.Source, "L*");
                    Assert.Equal("Plant.Boiler.Level", sources.Single().QualifiedName);
                    // LevelAlarm appears once even though Tank also uses it, and categories follow
                    // the plant file's order.
                    Assert.Equal(new[] { "LevelAlarm", "FlameAlarm" }, server.QueryEventCategories(EventType.Condition).Select(c => c.Name));
                    Assert.Empty(server.QueryEventCategories(EventType.Simple));
                    Assert.Equal(new[] { "LevelAlarm" }, server.QueryConditionNames("Plant.Boiler.Level"));
                    Assert.Equal(new[] { "HI", "HIHI" }, server.QuerySubConditionNames("LevelAlarm"));
                    // An unknown source is refused with an ArgumentException, not an empty list.
                    Assert.Throws<ArgumentException>(() => server.QueryConditionNames("Plant.Turbine"));

                    // The flame line already names OFF as active, so the condition starts active
                    // and unacknowledged with severity 800.
                    Condition flame = server.GetConditionState("Plant.Boiler.Flame", "FlameAlarm", null);
                    Assert.Equal("OFF", flame.ActiveSubCondition.Name);
                    Assert.Equal(800, flame.ActiveSubCondition.Severity);
                    Assert.True(flame.Active);
                    Assert.False(flame.Acked);
                }
            });
        }

        [Fact]
        public void SubscriptionDeliversFilteredEventsAndAcknowledgementReachesTheServer()
        {
            WithServer(sources =>
            {
                // The client handle is checked later on each delivered event. The 50 ms buffer
                // time keeps delivery quick.
                var state = new SubscriptionState { Active = true, BufferTime = 50, ClientHandle = Guid.NewGuid() };
                using (OPCAEServer server = OPCAEServer.Create(ServerId, ""))
                using (Subscription subscription = server.CreateSubscription(state))
                {
                    // The severity band 500 to 1000 admits the level's HIHI (900) and the flame's
                    // OFF (800). The area filter keeps only Plant.Boiler sources.
                    var filter = new SubscriptionFilter { EventTypes = (int)EventType.Condition, LowSeverity = 500, HighSeverity = 1000 };
                    filter.Areas.Add("Plant.Boiler");
                    subscription.SetFilters(filter);
                    SubscriptionFilter back = subscription.GetFilters();
                    // EventType.Condition reads back as 4, and the other filter settings come back
                    // unchanged.
                    Assert.Equal(new object[] { 4, 500, 1000, "Plant.Boiler" }, new object[] { back.EventTypes, back.LowSeverity, back.HighSeverity, back.Areas.Single() });
                    Events events = new Events();
                    subscription.Advise(events);

                    SetLevel(sources, "HIHI");
                    EventNotification raised = events.WaitFor(e => e.SourceID == "Plant.Boiler.Level");
                    Assert.Equal(new object[] { "LevelAlarm", "HIHI", 900, true, EventType.Condition }, new object[] { raised.ConditionName, raised.SubConditionName, raised.Severity, raised.AckRequired, raised.EventType });
                    Assert.Equal(state.ClientHandle, raised.ClientHandle);

                    var acknowledgement = new EventAcknowledgement { SourceName = raised.SourceID, ConditionName = raised.ConditionName, ActiveTime = raised.ActiveTime, Cookie = raised.Cookie };
                    // One result per acknowledgement, and 0 means accepted. The resulting
                    // ack-state event is consumed next.
                    Assert.Equal(new[] { 0 }, server.AcknowledgeCondition("operator", "seen", new[] { acknowledgement }));
                    Assert.True(events.WaitFor(e => e.ChangeMask.HasFlag(ChangeMask.OPC_CHANGE_ACK_STATE)).NewState.HasFlag(NewState.OPC_CONDITION_ACKED));
                    Assert.Equal("operator", server.GetConditionState("Plant.Boiler.Level", "LevelAlarm", null).AcknowledgerID);
                    // A repeat acknowledgement with the same cookie is answered with this exact
                    // nonzero code.
                    Assert.Equal(new[] { 0x00040200 }, server.AcknowledgeCondition("operator", "again", new[] { acknowledgement }));
                    // Changing the cookie makes the acknowledgement no longer match the event, so
                    // it is refused with a nonzero code.
                    acknowledgement.Cookie++;
                    Assert.NotEqual(0, server.AcknowledgeCondition("operator", "wrong", new[] { acknowledgement })[0]);

                    // Each enable-state change is waited for in turn, and WaitFor's removal keeps
                    // the enable event apart from the disable event.
                    server.DisableConditionBySource(new[] { "Plant.Boiler.Level" });
                    Assert.False(events.WaitFor(e => e.ChangeMask.HasFlag(ChangeMask.OPC_CHANGE_ENABLE_STATE)).NewState.HasFlag(NewState.OPC_CONDITION_ENABLED));
                    server.EnableConditionBySource(new[] { "Plant.Boiler.Level" });
                    events.WaitFor(e => e.ChangeMask.HasFlag(ChangeMask.OPC_CHANGE_ENABLE_STATE));

                    // The refresh resends current states, which brings the flame's standing OFF
                    // condition into the filtered stream.
                    subscription.Refresh();
                    Assert.Equal("OFF", events.WaitFor(e => e.SourceID == "Plant.Boiler.Flame").SubConditionName);
                    subscription.Unadvise(events);
                }
            });
        }

        [Fact]
        public void FiltersEditorKeepsEventTypesAndSeverities()
        {
            using (var editor = new SubscriptionFiltersEditor())
            {
                // Bits 1 and 4 must survive as 5 through the editor.
                var filter = new SubscriptionFilter { EventTypes = 1 | 4, LowSeverity = 100, HighSeverity = 700 };
                editor.SetFilter(filter);
                var copy = editor.GetFilter();
                Assert.Equal(5, copy.EventTypes);
                Assert.Equal(100, copy.LowSeverity);
                Assert.Equal(700, copy.HighSeverity);
            }
        }

        [Fact]
        public void SerializedFilterAndStateReadBackEqual()
        {
            // Registration is skipped when the type already has an id, so the test can run after
            // another test that registered it.
            if (ObjectFactory.GetIdFromType(typeof(SubscriptionFilter)) == null)
                ObjectFactory.Register(typeof(SubscriptionFilter), d => new SubscriptionFilter(d));
            if (ObjectFactory.GetIdFromType(typeof(SubscriptionState)) == null)
                ObjectFactory.Register(typeof(SubscriptionState), d => new SubscriptionState(d));
            var filter = new SubscriptionFilter { EventTypes = 2, LowSeverity = 10, HighSeverity = 20 };
            filter.Categories.Add(7);
            filter.Areas.Add("Plant.Area1");
            filter.Sources.Add("Plant.Area1.Pump");
            var state = new SubscriptionState { Name = "S", Active = false, BufferTime = 500, MaxSize = 9, KeepAlive = 3 };

            var stream = new MemoryStream();
            new CustomSerializer().Serialize(stream, filter);
            stream.Position = 0;
            var filterCopy = new CustomSerializer().Deserialize<SubscriptionFilter>(stream);
            stream = new MemoryStream();
            new CustomSerializer().Serialize(stream, state);
            stream.Position = 0;
            var stateCopy = new CustomSerializer().Deserialize<SubscriptionState>(stream);

            Assert.Equal(new[] { 2, 10, 20 }, new[] { filterCopy.EventTypes, filterCopy.LowSeverity, filterCopy.HighSeverity });
            Assert.Equal(new[] { 7 }, filterCopy.Categories);
            Assert.Equal(new[] { "Plant.Area1" }, filterCopy.Areas);
            Assert.Equal(new[] { "Plant.Area1.Pump" }, filterCopy.Sources);
            // The client handle is compared as generated, so it round-trips whatever value the
            // state started with.
            Assert.Equal(state.ClientHandle, stateCopy.ClientHandle);
            Assert.Equal(new object[] { "S", false, 500, 9, 3 },
                new object[] { stateCopy.Name, stateCopy.Active, stateCopy.BufferTime, stateCopy.MaxSize, stateCopy.KeepAlive });
        }

        // The picker, on a form under Xvfb, browses the areas on load (behind its wait dialog); a source of an
        // area is checked and comes back with its area path, an area preselected comes back as an area.
        [Fact]
        public void PickerBrowsesAreasAndHandsBackTheCheckedSource()
        {
            // These results are filled on the UI thread and asserted only after the form, the UI
            // thread and the server are gone.
            string[] areas = null;
            IList<KeyValuePair<string, string>> picked = null, left = null;
            WithServer(delegate
            {
                UiThread.Run(delegate
                {
                    using (var form = new System.Windows.Forms.Form())
                    using (var picker = new SelectOPCTagsControl { ServerInfo = new OPCServerInfo(ServerId, "Plant.AE.1", "Plant AE server"), ComputerName = "" })
                    {
                        form.Controls.Add(picker);
                        form.Show();
                        // Reads the picker's private controls by field name, so renaming those
                        // fields breaks the test.
                        Func<string, object> field = name => typeof(SelectOPCTagsControl).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(picker);
                        var tree = (System.Windows.Forms.TreeView)field("m_areasTreeView");
                        var list = (System.Windows.Forms.ListView)field("m_tagsListView");
                        areas = Flatten(tree.Nodes).ToArray();
                        // Preselects the Plant area with no sources, which later comes back as an
                        // area entry.
                        picker.SetSelectedOPCItems(new string[0], new[] { "Plant" });
                        // Root, then Plant, then Boiler. Selecting it starts loading that area's
                        // sources into the virtual list.
                        tree.SelectedNode = tree.Nodes[0].Nodes[0].Nodes[0];
                        DateTime end = DateTime.UtcNow.AddSeconds(10);
                        // Pumps messages for up to ten seconds until the list has rows. If it
                        // never fills, First below throws.
                        while (list.VirtualListSize == 0 && DateTime.UtcNow < end)
                        {
                            System.Windows.Forms.Application.DoEvents();
                            Thread.Sleep(20);
                        }
                        int level = Enumerable.Range(0, list.VirtualListSize).First(i => list.Items[i].Text == "Level");
                        list.SelectedIndices.Add(level);
                        // Invokes the toolbar's protected click handler with the check button, as
                        // a user click would.
                        typeof(System.Windows.Forms.ToolBar).GetMethod("OnButtonClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                            .Invoke(field("m_listCommandsToolBar"), new object[] { new System.Windows.Forms.ToolBarButtonClickEventArgs((System.Windows.Forms.ToolBarButton)field("m_checkSelectedButton")) });
                        picked = picker.GetSelectedSources();

                        // Deleting the last row of the selected list (Level) leaves the area above it.
                        var grid = (System.Windows.Forms.DataGridView)field("m_selectedTagsDataGridView");
                        // Runs the grid's protected delete-row handler on row 1, the Level row,
                        // which follows the Plant row.
                        typeof(System.Windows.Forms.DataGridView).GetMethod("OnUserDeletingRow", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                            .Invoke(grid, new object[] { new System.Windows.Forms.DataGridViewRowCancelEventArgs(grid.Rows[1]) });
                        left = picker.GetSelectedSources();
                    }
                });
            });

            // The tree shows Root above the areas, and Boiler was loaded under Plant.
            Assert.Equal(new[] { "Root", "Plant", "Boiler" }, areas);
            // Area entries have an empty key with the area as their value. Source entries key on
            // the area path combined with the qualified source name and have an empty value.
            Assert.Equal(new[] { "|Plant", Path.Combine("Plant.Boiler", "Plant.Boiler.Level") + "|" }, picked.Select(p => p.Key + "|" + p.Value));
            Assert.Equal(new[] { "|Plant" }, left.Select(p => p.Key + "|" + p.Value));
        }

        /// <summary>
        /// Lists node texts depth-first, each parent before its children.
        /// </summary>
        private static IEnumerable<string> Flatten(System.Windows.Forms.TreeNodeCollection nodes)
        {
            foreach (System.Windows.Forms.TreeNode node in nodes)
            {
                yield return node.Text;
                foreach (string child in Flatten(node.Nodes))
                    yield return child;
            }
        }

        [Fact]
        public void ServerThatCannotBeCreatedGivesOPCException()
        {
            // A CLSID missing from the server list cannot be created and surfaces as an
            // OPCException.
            Assert.Throws<OPCException>(() => OPCAEServer.Create(Guid.NewGuid(), null));
        }
    }
}

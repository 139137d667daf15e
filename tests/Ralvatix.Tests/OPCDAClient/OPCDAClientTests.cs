/*
 * Tests the OPC DA client: type mappings, direct use of a server, its browser, item properties and
 * groups, the shared client with reconnect, and two design controls. WithServer lists ServerId
 * under the DA 2.0 category and writes the item file, so the server created for that CLSID starts
 * with those items and values. Direct group tests attach a Callback, which queues the asynchronous
 * reports one by one. Shared client tests use SharedCallback, and WaitFor polls it until a given
 * report arrives. UI tests run on UiThread and use PumpUntil to let the controls fill in while the
 * test waits.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Ralvatix.Clients.OPCClient;
using Ralvatix.Clients.OPCDAClient;
using Ralvatix.Clients.OPCDAClient.Design;
using Ralvatix.Clients.OPCDAClient.SharedClient;
using Ralvatix.Tools;
using Ralvatix.Tools.Logging;
using Xunit;
using SharedDAClient = Ralvatix.Clients.OPCDAClient.SharedClient.OPCDAClient;

namespace Ralvatix.Tests.OPCDAClient
{
    // Runs against the OPC DA server stand-in (stubs/OPCServer: bin/libole32.so and bin/liboleaut32.so on
    // LD_LIBRARY_PATH), created for a CLSID that the OPCENUM_SERVERS list names under a DA category and
    // starting with the items of the file named by OPCDA_ITEMS; windows under Xvfb.
    [CollectionDefinition("OPCDAClient", DisableParallelization = true)]
    public class OPCDAClientCollection
    {
    }

    [Collection("OPCDAClient")]
    public class OPCDAClientTests
    {
        /// <summary>
        /// This CLSID is written into the server list; creating an OPCServer for it starts the
        /// server with the items file.
        /// </summary>
        internal static readonly Guid ServerId = new Guid("7A3C1E52-40B1-4D8E-9F26-3E5B7C9D1A02");
        /// <summary>
        /// unchecked gives the negative values. The server returns the first code for an item it
        /// does not have, and the second when a write goes to a read-only item.
        /// </summary>
        private const int UnknownItemId = unchecked((int)0xC0040007);
        private const int BadRights = unchecked((int)0xC0040006);

        static OPCDAClientTests()
        {
            if (Log.LogFileFolder == null)
            {
                Log.Create();
            }
        }

        /// <summary>
        /// Each line holds item ID, VARIANT type number, starting value and access, separated by
        /// tabs. Type 5 comes back as Double and 8 as a string; "R" gives access rights 1, "RW"
        /// allows writes.
        /// </summary>
        internal static readonly string[] Items =
        {
            "Plant.Boiler.Temperature\t5\t20.5\tRW",
            "Plant.Boiler.State\t8\tRunning\tR",
            "Plant.Pump\t3\t7\tRW",
        };

        // Names the stand-in in the server list and writes its item file; the file is removed after, which
        // stops the server.
        internal static void WithServer(Action<string> action)
        {
            // Two temp files: the server list and the item list.
            string servers = Path.GetTempFileName(), items = Path.GetTempFileName();
            File.WriteAllLines(servers, new[] { "{" + ServerId + "}\tPlant.DA.1\tPlant DA server\t{" + OPCServer.CATID_OPCDAServer20 + "}" });
            File.WriteAllLines(items, Items);
            Environment.SetEnvironmentVariable("OPCENUM_SERVERS", servers);
            Environment.SetEnvironmentVariable("OPCDA_ITEMS", items);
            try
            {
                // The action gets the item file's path, so a test can move the file away to stop
                // the server.
                action(items);
            }
            finally
            {
                Environment.SetEnvironmentVariable("OPCENUM_SERVERS", null);
                Environment.SetEnvironmentVariable("OPCDA_ITEMS", null);
                File.Delete(servers);
                File.Delete(items);
            }
        }

        private class Callback : OPCDADataCallback
        {
            /// <summary>
            /// Events is shared between the server's callback threads and the test, so every access
            /// takes a lock on it.
            /// </summary>
            public readonly List<string> Events = new List<string>();
            public readonly AutoResetEvent Arrived = new AutoResetEvent(false);

            private void Add(string text)
            {
                lock (Events)
                {
                    Events.Add(text);
                }
                // Signalled after the lock is released, so a waiting Next can take the lock right
                // away.
                Arrived.Set();
            }

            public override void OnDataChange(OPCGroup group, int transactionId, int masterQuality, int masterError, OPCItemState[] itemValues)
            {
                Add("change " + transactionId + ": " + string.Join(" ", itemValues.Select(v => v.ClientId + "=" + v.Value + "/" + v.Quality)));
            }

            public override void OnReadComplete(OPCGroup group, int transactionId, int masterQuality, int masterError, OPCItemState[] itemValues)
            {
                Add("read " + transactionId + ": " + string.Join(" ", itemValues.Select(v => v.ClientId + "=" + v.Value)));
            }

            public override void OnWriteComplete(OPCGroup group, int transactionId, int masterError, int[] clientIds, int[] errors)
            {
                // Errors are written in hex, so success shows as "0".
                Add("write " + transactionId + ": " + string.Join(" ", clientIds.Select((c, i) => c + "=" + errors[i].ToString("X"))));
            }

            public string Next()
            {
                // Waits up to 5 seconds for the next report.
                Assert.True(Arrived.WaitOne(5000));
                lock (Events)
                {
                    string text = Events[0];
                    Events.RemoveAt(0);
                    // An AutoResetEvent folds several Sets into one signal; setting it again while
                    // reports are still queued keeps the next call from waiting for a new one.
                    if (Events.Count > 0)
                    {
                        Arrived.Set();
                    }
                    return text;
                }
            }
        }

        [Fact]
        public void ItemTypesMapToAttributeValueCodesAndBack()
        {
            // UInt16 widens to Int32, Empty maps to Undefined, and Decimal has no item type, so it
            // maps back to Empty.
            Assert.Equal(AttributeValue.TypeCode.Single, OPCItemTypeHelper.GetAttributeValueTypeId(OPCItemType.Single));
            Assert.Equal(AttributeValue.TypeCode.Byte, OPCItemTypeHelper.GetAttributeValueTypeId(OPCItemType.Byte));
            Assert.Equal(AttributeValue.TypeCode.Int32, OPCItemTypeHelper.GetAttributeValueTypeId(OPCItemType.UInt16));
            Assert.Equal(AttributeValue.TypeCode.Undefined, OPCItemTypeHelper.GetAttributeValueTypeId(OPCItemType.Empty));
            Assert.Equal(OPCItemType.Single, OPCItemTypeHelper.GetTypeIdFromAttributeValueTypeId(AttributeValue.TypeCode.Single));
            Assert.Equal(OPCItemType.Byte, OPCItemTypeHelper.GetTypeIdFromAttributeValueTypeId(AttributeValue.TypeCode.Byte));
            Assert.Equal(OPCItemType.Empty, OPCItemTypeHelper.GetTypeIdFromAttributeValueTypeId(AttributeValue.TypeCode.Decimal));
            Assert.Equal("Float", OPCItemTypeHelper.GetDisplayName(OPCItemType.Single));
        }

        [Fact]
        public void ServerThatCannotBeCreatedGivesOPCException()
        {
            // A random CLSID is in no list, so creation fails with OPCException.
            Assert.Throws<OPCException>(() => new OPCServer(Guid.NewGuid()));
        }

        [Fact]
        public void StatusNamesTheVendorAndErrorTextsComeFromTheServer()
        {
            WithServer(delegate
            {
                using (OPCServer server = new OPCServer(ServerId))
                {
                    // The vendor is the user type from the list, and a new server has no groups.
                    // StartTime falls within the last minute and not after CurrentTime.
                    OPCServerStatus status = server.QueryStatus();
                    Assert.Equal(OPCServerState.Running, status.ServerState);
                    Assert.Equal("Plant DA server", status.VendorInfo);
                    Assert.Equal(0, status.GroupCount);
                    Assert.InRange(status.StartTime, DateTime.UtcNow.AddMinutes(-1), status.CurrentTime);
                    Assert.Equal("The item is no longer available in the server address space.", server.GetErrorString(UnknownItemId));
                    // An unknown code throws here, unlike OPCErrors, which returns null.
                    Assert.Throws<OPCException>(() => server.GetErrorString(12345));
                }
            });
        }

        [Fact]
        public void AddressSpaceIsBrowsedAndItemPropertiesRead()
        {
            WithServer(delegate
            {
                using (OPCServer server = new OPCServer(ServerId, "plant7"))
                {
                    OPCServerBrowser browser = server.CreateOPCBrowseServerAddressSpace();
                    Assert.Equal(OPCNamespaceType.Hierarchial, browser.OPCNamespaceType);
                    // The namespace is built from the dotted IDs. The root has the branch Plant;
                    // under Plant, Boiler is a branch (it has children) and Pump is a leaf.
                    Assert.Equal(new[] { "Plant" }, browser.GetItemIds(OPCBrowseType.Branch, "", 0, 0));
                    browser.ChangeBrowsePosition(OPCBrowseDirection.Down, "Plant");
                    Assert.Equal(new[] { "Boiler" }, browser.GetItemIds(OPCBrowseType.Branch, "", 0, 0));
                    Assert.Equal(new[] { "Pump" }, browser.GetItemIds(OPCBrowseType.Leaf, "", 0, 0));
                    // The ID is the current position joined to the leaf name.
                    Assert.Equal("Plant.Pump", browser.GetItemId("Pump"));
                    Assert.Throws<OPCException>(() => browser.ChangeBrowsePosition(OPCBrowseDirection.Down, "Turbine"));
                    // Up returns to the root, so Flat lists every ID in file order.
                    browser.ChangeBrowsePosition(OPCBrowseDirection.Up, "");
                    Assert.Equal(new[] { "Plant.Boiler.Temperature", "Plant.Boiler.State", "Plant.Pump" }, browser.GetItemIds(OPCBrowseType.Flat, "", 0, 0));
                    // The last argument filters on access rights: 2 keeps the writable (RW) items
                    // and drops the read-only State. Both kept IDs contain a lowercase p.
                    Assert.Equal(new[] { "Plant.Boiler.Temperature", "Plant.Pump" }, browser.GetItemIds(OPCBrowseType.Flat, "*p*", 0, 2));
                    Assert.Empty(browser.GetAccessPaths("Plant.Pump"));

                    OPCItemProperties properties = server.CreateOPCItemProperties();
                    OPCProperty[] available = properties.QueryAvailableProperties("Plant.Boiler.State");
                    // Five properties. Property 2 has type 8, because its value is the string
                    // "Running".
                    Assert.Equal(new[] { 1, 2, 3, 4, 5 }, available.Select(p => p.Id));
                    Assert.Equal(8, available[1].TypeId);
                    // Values come back in the order asked: property 1 holds the item's type number
                    // 8, property 2 its value, property 5 its access rights 1. The unknown ID 99
                    // gets an error code in its own slot instead of throwing.
                    OPCPropertyState[] values = properties.GetItemProperties("Plant.Boiler.State", new[] { 1, 2, 5, 99 });
                    Assert.Equal(new object[] { (short)8, "Running", 1 }, values.Take(3).Select(v => v.Value));
                    Assert.NotEqual(0, values[3].ErrorCode);
                    // An item that does not exist throws instead of returning an empty list.
                    Assert.Throws<OPCException>(() => properties.QueryAvailableProperties("Plant.Turbine"));
                }
            });
        }

        [Fact]
        public void GroupWritesReadsBackAndReportsChanges()
        {
            WithServer(delegate
            {
                // Created inactive, so the group sends no data changes until SetProperties
                // activates it.
                using (OPCServer server = new OPCServer(ServerId))
                using (OPCGroup group = server.AddOPCGroup("Boiler", false, 50, 0))
                {
                    OPCItemResult[] added = group.AddItems(new[]
                    {
                        new OPCItem { ItemId = "Plant.Boiler.Temperature", AccessPath = "", ClientId = 11, isActive = true },
                        new OPCItem { ItemId = "Plant.Boiler.State", AccessPath = "", ClientId = 12, isActive = true },
                        new OPCItem { ItemId = "Plant.Turbine", AccessPath = "", ClientId = 13, isActive = true },
                    });
                    // AddItems reports an error for each item and does not throw; Turbine is
                    // missing.
                    Assert.Equal(new[] { 0, 0, UnknownItemId }, added.Select(r => r.ErrorCode));
                    Assert.Equal((int)OPCItemType.Double, added[0].CanonicalDataType);
                    Assert.Equal(1, added[1].AccessRights);
                    int[] ids = { added[0].ServerId, added[1].ServerId };

                    // The int 21 is taken by the double item. The read-only State refuses
                    // "Stopped".
                    Assert.Equal(new[] { 0, BadRights }, group.SyncWriteItems(ids, new object[] { 21, "Stopped" }));
                    OPCItemState[] read = group.SyncReadItems(OPCDataSource.Device, ids);
                    // The device read returns 21 as the item's canonical double. State keeps its
                    // starting value.
                    Assert.Equal(new object[] { 21.0, "Running" }, read.Select(s => s.Value));
                    Assert.Equal(11, read[0].ClientId);
                    // 192 is 0xC0, good quality.
                    Assert.Equal("GOOD", OPCQualityHelper.GetDisplayName((OPCQuality)read[0].Quality));
                    // from the cache of an inactive group: out of service
                    Assert.Equal(0x1C, group.SyncReadItems(OPCDataSource.Cache, ids)[0].Quality);

                    Callback callback = new Callback();
                    // The callback is attached before SetProperties activates the group; the
                    // activation's first change report, with transaction 0, goes to it.
                    group.InitializeAsyncMode();
                    group.Advise(callback);
                    // The current properties are read so SetProperties can send them back
                    // unchanged except active=true.
                    group.GetProperties(out int rate, out bool active, out string name, out int bias, out float deadband, out int langId, out int clientId, out int serverId);
                    Assert.Equal("Boiler", name);
                    Assert.Equal(System.Globalization.CultureInfo.CurrentUICulture.LCID, langId);
                    group.SetProperties(rate, true, name, bias, deadband, langId, clientId);
                    // Activation reports every item with transaction 0 and quality 192.
                    Assert.Equal("change 0: 11=21/192 12=Running/192", callback.Next());

                    group.SyncWriteItems(new[] { ids[0] }, new object[] { 22.5 });
                    // Only the item that changed is reported.
                    Assert.Equal("change 0: 11=22.5/192", callback.Next());

                    // The string "23" is converted for the double item. The write completion
                    // (transaction 5) arrives before the change report.
                    group.AsyncWriteItems(new[] { ids[0], ids[1] }, new object[] { "23", "x" }, 5, out int cancelId);
                    Assert.Equal("write 5: 11=0 12=" + BadRights.ToString("X"), callback.Next());
                    Assert.Equal("change 0: 11=23/192", callback.Next());
                    group.AsyncReadItems(ids, 6, out cancelId);
                    Assert.Equal("read 6: 11=23 12=Running", callback.Next());
                    group.AsyncRefresh(OPCDataSource.Cache, 7, out cancelId);
                    // A refresh reports every item and carries its own transaction 7, not 0.
                    Assert.Equal("change 7: 11=23/192 12=Running/192", callback.Next());

                    Assert.Equal(new[] { 0 }, group.RemoveItems(new[] { ids[0] }));
                    // Once removed, the server handle no longer reads; the group itself remains,
                    // so GroupCount is 1.
                    Assert.NotEqual(0, group.SyncReadItems(OPCDataSource.Device, new[] { ids[0] })[0].ErrorCode);
                    Assert.Equal(1, server.QueryStatus().GroupCount);
                }
            });
        }
    
        // Collects what the shared client reports, as 030's group runtime takes it.
        internal class SharedCallback : IOPCDAClientCallback
        {
            public readonly List<string> Events = new List<string>();

            private void Add(string text)
            {
                lock (Events)
                {
                    Events.Add(text);
                }
            }

            public void OnItemsAdded(IEnumerable<ItemAddResult> results)
            {
                Add("added " + string.Join(" ", results.Select(r => r.ItemId + "=" + r.ErrorCode.ToString("X"))));
            }

            public void OnItemsChanged(IEnumerable<ItemData> data, int quality, int errorCode, Exception exception)
            {
                // Any exception is recorded only as "error", so WaitFor can match it.
                Add(exception != null ? "error" : "changed " + string.Join(" ", data.Select(d => d.ItemId + "=" + d.Value + "/" + d.Quality)));
            }

            public void OnAttributesChanged(IEnumerable<AttributesData> data, Exception exception)
            {
                Add("attributes " + (exception != null ? "error" : string.Join(" ", data.Select(d => d.ItemId + "=" + (d.Attributes == null ? "none" : d.Attributes.Length.ToString())))));
            }

            public void OnError(Exception exception)
            {
                Add("error");
            }

            // Waits for an event with this text (the data of an activated group may come before its items are
            // reported added) and takes it, with all before it when clearing.
            public void WaitFor(string text, bool clear = false)
            {
                DateTime end = DateTime.UtcNow.AddSeconds(10);
                while (DateTime.UtcNow < end)
                {
                    lock (Events)
                    {
                        int index = Events.IndexOf(text);
                        if (index >= 0)
                        {
                            // With clear, everything up to the match goes: for [a, b, error, c]
                            // the index is 2, RemoveRange(0, 3) leaves [c]. Without clear, only
                            // the match is removed.
                            Events.RemoveRange(clear ? 0 : index, clear ? index + 1 : 1);
                            return;
                        }
                    }
                    // Polls every 20 ms; after 10 seconds the test fails and lists what did
                    // arrive.
                    Thread.Sleep(20);
                }
                lock (Events)
                {
                    Assert.Fail("no '" + text + "' in: " + string.Join(" | ", Events));
                }
            }
        }

        [Fact]
        public void SharedClientFeedsItemsWritesAndReconnectsAfterServerRestart()
        {
            WithServer(items =>
            {
                SharedCallback callback = new SharedCallback();
                // Turbine is not in the item file, so each time the items are added, its add
                // fails.
                OPCDAClientGroupData data = new OPCDAClientGroupData
                {
                    ServerId = ServerId, ComputerName = "", ServerCheckPeriod = 200, Name = "Runtime", UpdateRate = 50,
                    DataSource = OPCDataSource.Cache, IsTryAsync = true, Callback = callback,
                    Items = new[] { new ItemToAdd { ItemId = "Plant.Pump", AccessPath = "" }, new ItemToAdd { ItemId = "Plant.Turbine", AccessPath = "" } },
                };
                using (OPCDAClientGroup group = SharedDAClient.AddGroup(data))
                {
                    // The add report shows each item's code in hex; Turbine gets the unknown-item
                    // code.
                    callback.WaitFor("added Plant.Pump=0 Plant.Turbine=" + UnknownItemId.ToString("X"));
                    callback.WaitFor("changed Plant.Pump=7/192");
                    // WriteItems returns one code per item written.
                    Assert.Equal(new[] { 0 }, group.WriteItems(new[] { new ItemData { ItemId = "Plant.Pump", Value = 9 } }));
                    callback.WaitFor("changed Plant.Pump=9/192");

                    // With the item file gone the server stops, and the client's periodic check
                    // reports an error. Clearing drops the earlier "added" and "changed" reports,
                    // so the waits below can only match reports made after the reconnect.
                    File.Move(items, items + ".off");
                    try
                    {
                        callback.WaitFor("error", true);
                    }
                    finally
                    {
                        // Put back in finally, so WithServer can still delete the file even if the
                        // wait failed.
                        File.Move(items + ".off", items);
                    }
                    callback.WaitFor("added Plant.Pump=0 Plant.Turbine=" + UnknownItemId.ToString("X"));
                    // The restarted server reads the file again, so Pump is back at its starting
                    // 7, not the 9 written before.
                    callback.WaitFor("changed Plant.Pump=7/192");
                }
            });
        }
    
        // Removing one group of a server leaves the attribute reads of the groups that come after it on that server.
        [Fact]
        public void GroupAddedAfterAnotherWasRemovedGetsItsAttributes()
        {
            WithServer(delegate
            {
                // Builds group data for a name and callback; IsLoadAttributesOnStart asks for the
                // item attributes once the group starts.
                Func<string, SharedCallback, OPCDAClientGroupData> data = (name, callback) => new OPCDAClientGroupData
                {
                    ServerId = ServerId, ComputerName = "", ServerCheckPeriod = 200, Name = name, UpdateRate = 50,
                    DataSource = OPCDataSource.Cache, IsLoadAttributesOnStart = true, Callback = callback,
                    Items = new[] { new ItemToAdd { ItemId = "Plant.Pump", AccessPath = "" } },
                };
                using (SharedDAClient.AddGroup(data("Kept", new SharedCallback())))
                {
                    // A group is added and disposed right away, between the kept group and the one
                    // added next.
                    SharedDAClient.AddGroup(data("Removed", new SharedCallback())).Dispose();
                    SharedCallback added = new SharedCallback();
                    using (SharedDAClient.AddGroup(data("Added", added)))
                    {
                        // Five attributes, matching the five properties the server lists for each
                        // item.
                        added.WaitFor("attributes Plant.Pump=5");
                    }
                }
            });
        }

        private static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        [Fact]
        public void StatusDialogListsTheServerState()
        {
            WithServer(delegate
            {
                UiThread.Run(delegate
                {
                    using (GetOPCServerStatusDialog dialog = new GetOPCServerStatusDialog(new OPCServerInfo(ServerId, "Plant.DA.1", "Plant DA server"), string.Empty))
                    {
                        dialog.Show();
                        // Rows are keyed by the text in their first column, with the second
                        // column's text as the value.
                        Dictionary<string, string> rows = Field<ListView>(dialog, "m_listView").Items.Cast<ListViewItem>().ToDictionary(i => i.Text, i => i.SubItems[1].Text);
                        Assert.Equal("OK", Field<Label>(dialog, "m_stateLabel").Text);
                        Assert.Equal("Running", rows["State"]);
                        Assert.Equal("Plant DA server", rows["Vendor"]);
                        Assert.Equal("2.5.0", rows["Version"]);
                        // The "B" format writes the GUID in braces.
                        Assert.Equal(ServerId.ToString("B"), rows["ID"]);
                    }
                });
            });
        }

        /// <summary>
        /// Pumps this thread's messages, so updates sent to the controls on this thread can run.
        /// done is checked once more after the time limit, so a timeout fails the test.
        /// </summary>
        private static void PumpUntil(Func<bool> done)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(10);
            while (!done() && DateTime.UtcNow < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Assert.True(done());
        }

        [Fact]
        public void ItemPickedInThePickerIsReturned()
        {
            WithServer(delegate
            {
                UiThread.Run(delegate
                {
                    using (Form form = new Form())
                    using (SelectOPCTagsControl picker = new SelectOPCTagsControl { Dock = DockStyle.Fill })
                    {
                        picker.ServerInfo = new OPCServerInfo(ServerId, "Plant.DA.1", "Plant DA server");
                        picker.ComputerName = string.Empty;
                        // As 030's AddOPCTagsDialog, with the group's items so far.
                        picker.SetSelectedOPCItems(new[] { new OPCItem { ItemId = "Plant.Boiler.State", AccessPath = "", RequestedDataType = (int)OPCItemType.String } });
                        form.Controls.Add(picker);
                        form.Show();

                        TreeView tree = Field<TreeView>(picker, "m_branchesTreeView");
                        // Waits until the single root node has its one child branch, Plant.
                        PumpUntil(() => tree.Nodes.Count == 1 && tree.Nodes[0].Nodes.Count == 1);
                        Assert.Equal("Plant", tree.Nodes[0].Nodes[0].Text);
                        tree.SelectedNode = tree.Nodes[0].Nodes[0];
                        ListView tags = Field<ListView>(picker, "m_tagsListView");
                        // The list is virtual: after Plant is selected, its only leaf, Pump, gives
                        // one row, with the item ID in column 1.
                        PumpUntil(() => tags.VirtualListSize == 1);
                        Assert.Equal("Plant.Pump", tags.Items[0].SubItems[1].Text);

                        tags.SelectedIndices.Add(0);
                        // OnItemClicked is protected; invoking it raises ItemClicked as a real
                        // click would.
                        typeof(ToolStrip).GetMethod("OnItemClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Field<ToolStrip>(picker, "m_listCommandsToolBar"),
                            new object[] { new ToolStripItemClickedEventArgs(Field<ToolStripButton>(picker, "m_checkSelectedButton")) });
                        // The earlier item stays first with its String type, and Pump follows with
                        // no requested type (Empty).
                        Assert.Equal(new[] { "Plant.Boiler.State/String", "Plant.Pump/Empty" },
                            picker.GetSelectedOPCItems().Select(i => i.ItemId + "/" + (OPCItemType)i.RequestedDataType));
                    }
                });
            });
        }
}
}

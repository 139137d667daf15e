/*
 * Runs the OPC HDA client library against a history server whose server list and stored history
 * are written to temp files named by two environment variables. WithHistorian sets up and tears
 * down that state around every test. The tests connect an OPCHDAServer, browse and validate items,
 * read raw history and attributes both synchronously and asynchronously, cancel a pending read,
 * drive the shared reader, and open two dialogs on the UI thread. The callback classes record each
 * completion as a string and signal ManualResetEvents, so the test thread can wait for a result
 * that arrives on another thread and then compare the recorded order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Ralvatix.Clients.OPCClient;
using Ralvatix.Clients.OPCHDAClient;
using Ralvatix.Clients.OPCHDAClient.Design;
using Ralvatix.Clients.OPCHDAClient.SharedClient;
using Ralvatix.Tools.Logging;
using Xunit;

namespace Ralvatix.Tests.OPCHDAClient
{
    // Runs against the OPC HDA server stand-in (stubs/OPCServer: bin/libole32.so and bin/liboleaut32.so on
    // LD_LIBRARY_PATH), created for a CLSID that the OPCENUM_SERVERS list names under the HDA category and
    // reading its history from the file named by OPCHDA_HISTORY; windows under Xvfb.
    [CollectionDefinition("OPCHDAClient", DisableParallelization = true)]
    public class OPCHDAClientCollection
    {
    }

    /// <summary>
    /// Joins the collection defined above, which has parallelization off, so no other test in it
    /// runs while the process-wide environment variables point at this test's files.
    /// </summary>
    [Collection("OPCHDAClient")]
    public class OPCHDAClientTests
    {
        /// <summary>
        /// The CLSID written to the server list; connecting with it reaches the history file, while
        /// a Guid missing from the list fails to connect (see the test that expects an
        /// OPCException).
        /// </summary>
        private static readonly Guid HistorianId = new Guid("5C0F3A10-7D2B-4E61-9A8C-2B7E4D1F0A01");
        /// <summary>
        /// Start of the stored history, in UTC; every read window is an offset from it, so T0 to
        /// T0+3h covers all three temperature rows.
        /// </summary>
        private static readonly DateTime T0 = new DateTime(2026, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        /// <summary>
        /// The error the tests expect for an item id that is not in the history, such as
        /// Plant.Turbine; unchecked is needed because the hex literal is above int.MaxValue and
        /// wraps to a negative int.
        /// </summary>
        private const int UnknownItemId = unchecked((int)0xC0040007);

        static OPCHDAClientTests()
        {
            // The log is created only when no log folder is set yet, so a log another test class
            // already made is kept.
            if (Log.LogFileFolder == null)
            {
                Log.Create();
            }
        }

        /// <summary>
        /// Writes the server list and history to fresh temp files, points the variables at them,
        /// runs the test body, and in finally clears the variables and deletes the files, even when
        /// an assertion throws.
        /// </summary>
        private static void WithHistorian(Action action)
        {
            string servers = Path.GetTempFileName(), history = Path.GetTempFileName();
            // One tab-separated line: CLSID in braces, prog id, description, then the HDA category
            // id; QueryStatus returns the description as the vendor.
            File.WriteAllLines(servers, new[] { "{" + HistorianId + "}\tPlant.Historian.1\tPlant historian\t{" + OPCHDAServer.CATID_OPCHDAServer10 + "}" });
            // Each row is item id, UTC time, value and quality. There are five rows but three
            // distinct items, so the status text reads "3 items"; rows with 192 read back as GOOD
            // and the one with 64 as UNCERTAIN.
            File.WriteAllLines(history, new[]
            {
                "Plant.Boiler.Temperature\t2026-01-01T00:00:00Z\t20.5\t192",
                "Plant.Boiler.Temperature\t2026-01-01T01:00:00Z\t21.5\t192",
                "Plant.Boiler.Temperature\t2026-01-01T02:00:00Z\t22.5\t64",
                "Plant.Boiler.State\t2026-01-01T00:30:00Z\tRunning\t192",
                "Plant.Pump\t2026-01-01T00:00:00Z\t1\t192",
            });
            // Both variables are set before any server is created, because the server reads them
            // when it starts.
            Environment.SetEnvironmentVariable("OPCENUM_SERVERS", servers);
            Environment.SetEnvironmentVariable("OPCHDA_HISTORY", history);
            try
            {
                action();
            }
            finally
            {
                // Setting to null removes the variable, so a later test never sees a path to a
                // deleted file.
                Environment.SetEnvironmentVariable("OPCENUM_SERVERS", null);
                Environment.SetEnvironmentVariable("OPCHDA_HISTORY", null);
                File.Delete(servers);
                File.Delete(history);
            }
        }

        private static string Show(OPCHDAItem item)
        {
            // Times, DataValues and Qualities are parallel arrays indexed by i; each value becomes
            // "HH:mm=value/quality", for example "00:30=Running/GOOD (Raw)", and values are joined
            // by spaces.
            return string.Join(" ", item.Times.Select((t, i) => t.ToString("HH:mm") + "=" + item.DataValues[i] + "/" + OPCHDAQualityUtilities.GetHDAQualityVisibleName(item.Qualities[i])));
        }

        /// <summary>
        /// Records completions under a lock, since they arrive on the server's callback thread.
        /// Arrived tells the test that a completion has come. Release starts set, so reads complete
        /// at once; a test resets it to hold the callback thread inside OnReadComplete.
        /// </summary>
        private class Callback : OPCHDADataCallback
        {
            public readonly List<string> Events = new List<string>();
            public readonly ManualResetEvent Arrived = new ManualResetEvent(false);
            public readonly ManualResetEvent Release = new ManualResetEvent(true);

            public override bool FindTransactionOnId(int transactionId)
            {
                // Claims transaction ids below 100, which covers every id these tests pass (1, 2,
                // 7 and 8).
                return transactionId < 100;
            }

            /// <summary>
            /// Records the read, signals Arrived, then blocks until Release is set; while it
            /// blocks, later deliveries wait behind it, which the cancellation test relies on.
            /// </summary>
            public override int OnReadComplete(int transactionId, int status, OPCHDAItem[] itemValues)
            {
                lock (Events)
                {
                    Events.Add("read " + transactionId + ": " + string.Join(" | ", itemValues.Select(Show)));
                }
                Arrived.Set();
                // The 5 s timeout ends the wait even if a test never sets Release again.
                Release.WaitOne(5000);
                return 0;
            }

            public override int OnReadAttributeComplete(int transactionId, int status, int clientId, OPCHDATagAttribute[] attributeValues, int[] errors)
            {
                lock (Events)
                {
                    // Keeps the first value of the first attribute and the hex error of the second
                    // requested attribute, so callers must request at least two attribute ids.
                    Events.Add("attributes " + transactionId + ": " + attributeValues[0].DataValues[0] + " " + errors[1].ToString("X"));
                }
                Arrived.Set();
                return 0;
            }

            public override int OnCancelComplete(int cancelId)
            {
                lock (Events)
                {
                    Events.Add("cancelled " + cancelId);
                }
                Arrived.Set();
                return 0;
            }
        }

        [Fact]
        public void HistorianStatusAndVendorComeBack()
        {
            WithHistorian(delegate
            {
                using (OPCHDAServer server = new OPCHDAServer(HistorianId))
                {
                    // The full overload returns status, server times, version, maximum values,
                    // status text and vendor in one call.
                    server.QueryStatus(out OPCHDAServerStatus status, out DateTime currentTime, out DateTime startTime, out int major, out int minor,
                        out int build, out long maxValues, out string statusText, out string vendor);
                    Assert.Equal(OPCHDAServerStatus.Up, status);
                    Assert.Equal("Plant historian", vendor);
                    Assert.Equal("3 items", statusText);
                    Assert.Equal("1.20.0", major + "." + minor + "." + build);
                    // The start time must fall within the last minute and not after the server's
                    // current time.
                    Assert.InRange(startTime, DateTime.UtcNow.AddMinutes(-1), currentTime);

                    // The short overload and GetServerStatus must agree with the full query.
                    server.QueryStatus(out status);
                    Assert.Equal(OPCHDAServerStatus.Up, status);
                    Assert.Equal(OPCHDAServerStatus.Up, server.GetServerStatus(out statusText));
                    Assert.Equal("3 items", statusText);
                    Assert.True(server.IsAsyncSupported);
                }
            });
        }

        [Fact]
        public void ServerThatCannotBeCreatedGivesOPCExceptionNamingServerAndHost()
        {
            WithHistorian(delegate
            {
                Guid unknown = Guid.NewGuid();
                // A Guid absent from the server list cannot be created; with no host given, the
                // message names localhost and keeps the underlying failure as the inner exception.
                OPCException local = Assert.Throws<OPCException>(() => new OPCHDAServer(unknown));
                Assert.Equal("Unable to connect to the OPC HDA server " + unknown + " on localhost.", local.Message);
                Assert.NotNull(local.InnerException);
                // When a host is given, the message ends with that host's name.
                Assert.EndsWith(" on plant7.", Assert.Throws<OPCException>(() => new OPCHDAServer(unknown, "plant7")).Message);
            });
        }

        [Fact]
        public void ItemTreeIsBrowsedAndItemIdsValidated()
        {
            WithHistorian(delegate
            {
                using (OPCHDAServer server = new OPCHDAServer(HistorianId))
                using (OPCHDAServerBrowser browser = server.CreateServerBrowser(new FilterInfo[0]))
                {
                    // The root holds one branch; moving Down into it makes it the browse position,
                    // where Boiler is a branch and Pump a leaf.
                    Assert.Equal(new[] { "Plant" }, browser.GetItemIds(OPCHDABrowseType.Branch));
                    browser.ChangeBrowsePosition(OPCHDABrowseDirection.Down, "Plant");
                    Assert.Equal("Plant", browser.QueryBranchPosition());
                    Assert.Equal(new[] { "Boiler" }, browser.GetItemIds(OPCHDABrowseType.Branch));
                    Assert.Equal(new[] { "Pump" }, browser.GetItemIds(OPCHDABrowseType.Leaf));
                    // GetItemId turns a leaf name at the current position into its full dotted id.
                    Assert.Equal("Plant.Pump", browser.GetItemId("Pump"));
                    Assert.Throws<OPCException>(() => browser.ChangeBrowsePosition(OPCHDABrowseDirection.Down, "Turbine"));
                    // Moving Up from Plant returns to the root, whose position is the empty
                    // string.
                    browser.ChangeBrowsePosition(OPCHDABrowseDirection.Up, string.Empty);
                    Assert.Equal(string.Empty, browser.QueryBranchPosition());

                    // Errors come back per item in input order: 0 for a known id and UnknownItemId
                    // for an unknown one.
                    server.ValidateItems(new[] { new OPCHDATagItem { FullId = "Plant.Pump" }, new OPCHDATagItem { FullId = "Plant.Turbine" } }, out int[] errors);
                    Assert.Equal(new[] { 0, UnknownItemId }, errors);
                    server.ValidateItem(new OPCHDATagItem { FullId = "Plant.Boiler.State" }, out errors);
                    Assert.Equal(new[] { 0 }, errors);
                }
            });
        }

        [Fact]
        public void RawHistoryAndAttributesAreReadSyncAndAsync()
        {
            WithHistorian(delegate
            {
                using (OPCHDAServer server = new OPCHDAServer(HistorianId))
                {
                    string[] ids = { "Plant.Boiler.Temperature", "Plant.Turbine", "Plant.Boiler.State" };
                    // Every id is added, and errors report each one; the unknown id gets no entry
                    // in the read results, so items[1] is Plant.Boiler.State rather than
                    // Plant.Turbine.
                    using (OPCHDASyncRead read = server.CreateSyncRead(ids, out int[] errors))
                    {
                        Assert.Equal(new[] { 0, UnknownItemId, 0 }, errors);
                        // A window from T0 to T0+3h with 0 as the maximum count and no bounds
                        // returns all three temperature rows.
                        read.ReadRaw(T0, T0.AddHours(3), 0, false, out OPCHDAItem[] items);
                        Assert.Equal("00:00=20.5/GOOD (Raw) 01:00=21.5/GOOD (Raw) 02:00=22.5/UNCERTAIN (Raw)", Show(items[0]));
                        Assert.Equal("00:30=Running/GOOD (Raw)", Show(items[1]));
                        Assert.True(items[0].Qualities[2].IsSpecificQuality(OPCHDAQualityDetailed.Raw));
                        // The Raw check still holds after the Extradata flag is ORed into the
                        // quality.
                        Assert.True((items[0].Qualities[2] | (int)OPCHDAQualityDetailed.Extradata).IsSpecificQuality(OPCHDAQualityDetailed.Raw));
                        // The ClientId carried by a result maps back to the item id it was added
                        // under.
                        Assert.True(read.TryGetItemIdFromClientId(items[1].ClientId, out string itemId));
                        Assert.Equal("Plant.Boiler.State", itemId);

                        // Attribute ids are read per item; DataType returns a value stamped at the
                        // window start, and the unknown id 99 returns a nonzero error in its own
                        // slot.
                        read.ReadAttribute("Plant.Boiler.State", T0, T0.AddHours(1), new[] { (int)OPCHDAAttribute.DataType, 99 }, out OPCHDATagAttribute[] attributes, out errors);
                        Assert.Equal((short)8, attributes[0].DataValues[0]);
                        Assert.Equal(T0, attributes[0].Times[0]);
                        Assert.NotEqual(0, errors[1]);
                        // The string overload accepts relative times such as NOW-1H and returns
                        // false for a time text it cannot parse.
                        Assert.True(read.ReadAttribute("Plant.Boiler.Temperature", "NOW-1H", "NOW", new[] { 1 }, out attributes, out errors));
                        Assert.Equal((short)5, attributes[0].DataValues[0]);
                        Assert.False(read.ReadAttribute("Plant.Boiler.Temperature", "yesterday", "NOW", new[] { 1 }, out attributes, out errors));
                    }

                    Callback callback = new Callback();
                    // The callback is registered before the async read is created, so completions
                    // have a receiver; it is removed after the read is disposed.
                    server.Advise(callback);
                    using (OPCHDAAsyncRead read = server.CreateAsyncRead(ids, out int[] errors))
                    {
                        // Transaction 7 is delivered as one result holding both good items, joined
                        // by " | " in the recorded event.
                        read.ReadRaw(7, T0, T0.AddHours(3), 0, false, out int cancelId, out errors);
                        Assert.True(callback.Arrived.WaitOne(5000));
                        // Reset before the second request, so the next wait ends on the attribute
                        // result and not on the signal the read already left set.
                        callback.Arrived.Reset();
                        read.ReadAttribute(8, "Plant.Boiler.Temperature", T0, T0.AddHours(1), new[] { 1, 99 }, out cancelId, out errors);
                        Assert.True(callback.Arrived.WaitOne(5000));
                        Assert.Equal(new[]
                        {
                            "read 7: 00:00=20.5/GOOD (Raw) 01:00=21.5/GOOD (Raw) 02:00=22.5/UNCERTAIN (Raw) | 00:30=Running/GOOD (Raw)",
                            "attributes 8: 5 C0041008",
                        }, callback.Events);
                    }
                    server.Unadvise(callback);
                }
            });
        }

        [Fact]
        public void PendingAsyncReadIsCancelledAndAFinishedOneCannotBe()
        {
            WithHistorian(delegate
            {
                using (OPCHDAServer server = new OPCHDAServer(HistorianId))
                {
                    Callback callback = new Callback();
                    server.Advise(callback);
                    using (OPCHDAAsyncRead read = server.CreateAsyncRead(new[] { "Plant.Pump" }, out int[] errors))
                    {
                        // The server delivers in order: while the first result is held in the callback,
                        // the second read is still pending.
                        callback.Release.Reset();
                        // Release was reset first, so the callback for read 1 blocks after
                        // signalling Arrived, and read 2, issued meanwhile, is still pending when
                        // it is cancelled.
                        read.ReadRaw(1, T0, T0.AddHours(1), 0, false, out int first, out errors);
                        Assert.True(callback.Arrived.WaitOne(5000));
                        read.ReadRaw(2, T0, T0.AddHours(1), 0, false, out int second, out errors);
                        read.Cancel(second);
                        // Arrived is reset before Release is set, so the next signal comes from
                        // the cancel completion rather than from read 1.
                        callback.Arrived.Reset();
                        callback.Release.Set();
                        Assert.True(callback.Arrived.WaitOne(5000));
                        Assert.Equal(new[] { "read 1: 00:00=1/GOOD (Raw)", "cancelled " + second }, callback.Events);
                        // Read 1 has already finished, so cancelling its id throws.
                        Assert.Throws<OPCException>(() => read.Cancel(first));
                    }
                    server.Unadvise(callback);
                }
            });
        }

        /// <summary>
        /// Callback for the shared client; FindTransaction claims only the id stored in
        /// Transaction, which is -1 until a test sets it. Events is not locked, so each test reads
        /// it only after Received or a synchronous call.
        /// </summary>
        private class ReaderCallback : IOPCHDAClientCallback
        {
            public readonly List<string> Events = new List<string>();
            public readonly ManualResetEvent Received = new ManualResetEvent(false);
            public int Transaction = -1;

            public void OnItemsAdded(IEnumerable<ItemAddResult> results)
            {
                Events.AddRange(results.Select(r => "added " + r.ItemId + " " + r.ErrorCode.ToString("X")));
            }

            public void OnDataReceived(int transactionId, int status, ItemData[] data)
            {
                Events.Add("data " + transactionId + " " + data[0].ItemId + " " + string.Join(",", data[0].DataValues));
                Received.Set();
            }

            public void OnCancelComplete(int cancelId)
            {
            }

            public void OnError(Exception exception)
            {
                Events.Add("error " + exception.Message);
            }

            public bool FindTransaction(int transactionId)
            {
                return transactionId == Transaction;
            }

            public void CancelTransactions()
            {
            }
        }

        [Fact]
        public void SharedReaderReadsAnItemRangeAsTheHistoryReadersDo()
        {
            WithHistorian(delegate
            {
                // As 031's OPCHDAHistorySyncReader: one item, synchronous reads.
                ReaderCallback syncCallback = new ReaderCallback();
                // Synchronous reader with one item.
                OPCHDAClientReader syncReader = Clients.OPCHDAClient.SharedClient.OPCHDAClient.AddReader(new OPCHDAClientReaderData
                {
                    ServerId = HistorianId,
                    ComputerName = string.Empty,
                    ServerCheckPeriod = 10000,
                    AttemptsToReinitialize = 1,
                    IsTryAsync = false,
                    Items = new[] { new ItemToAdd { ItemId = "Plant.Boiler.Temperature" } },
                    Callback = syncCallback,
                });
                // As its asynchronous twin, on the same shared connection.
                ReaderCallback asyncCallback = new ReaderCallback();
                // Asynchronous reader on the same server and computer name, with one unknown item
                // and one known item.
                OPCHDAClientReader asyncReader = Clients.OPCHDAClient.SharedClient.OPCHDAClient.AddReader(new OPCHDAClientReaderData
                {
                    ServerId = HistorianId,
                    ComputerName = string.Empty,
                    ServerCheckPeriod = 10000,
                    AttemptsToReinitialize = 1,
                    IsTryAsync = true,
                    Items = new[] { new ItemToAdd { ItemId = "Plant.Turbine" }, new ItemToAdd { ItemId = "Plant.Pump" } },
                    Callback = asyncCallback,
                });
                // Set after AddReader and before AsyncReadRaw, so the delivery of transaction 42
                // is claimed by this callback.
                asyncCallback.Transaction = 42;
                try
                {
                    // The window ends at 01:30, so it takes the 00:00 and 01:00 rows and leaves
                    // out the 02:00 row.
                    ItemData[] values = syncReader.SyncReadRaw(T0, T0.AddHours(1).AddMinutes(30), 0, false);
                    Assert.Equal("Plant.Boiler.Temperature", values[0].ItemId);
                    Assert.Equal(new object[] { 20.5, 21.5 }, values[0].DataValues);
                    Assert.Equal(new[] { T0, T0.AddHours(1) }, values[0].Times);

                    Assert.True(Clients.OPCHDAClient.SharedClient.OPCHDAClient.IsAsyncSupported(HistorianId, string.Empty));
                    Assert.True(asyncReader.AsyncReadRaw(42, T0, T0.AddHours(1), 0, false, out int cancelId, out int[] errors));
                    Assert.True(asyncCallback.Received.WaitOne(5000));
                    Assert.Equal(new[] { "added Plant.Boiler.Temperature 0" }, syncCallback.Events);
                    // Each reader reports its own additions; Plant.Turbine is still reported as
                    // added, with its error, and the data for 42 carries Plant.Pump first, with
                    // value 1.
                    Assert.Equal(new[] { "added Plant.Turbine C0040007", "added Plant.Pump 0", "data 42 Plant.Pump 1" }, asyncCallback.Events);
                }
                finally
                {
                    // Disposed in finally, so both readers are removed even when an assertion
                    // fails.
                    syncReader.Dispose();
                    asyncReader.Dispose();
                }
            });
        }

        private static void RunOnUiThread(Action action)
        {
            // The dialogs and controls in these tests are created, shown and disposed inside the
            // action passed here.
            UiThread.Run(action);
        }

        private static T Field<T>(object owner, string name)
        {
            // Finds only private instance fields declared on the owner's runtime type; private
            // fields of a base class are not returned by this lookup.
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>
        /// Processes window messages every 20 ms until the condition holds or 10 s pass, then
        /// asserts it, so a timeout fails the test instead of hanging.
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

        private static void ClickToolBarButton(ToolBar toolBar, ToolBarButton button)
        {
            // Calls ToolBar's non-public OnButtonClick with the button, so its ButtonClick
            // handlers run without a mouse event.
            typeof(ToolBar).GetMethod("OnButtonClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(toolBar, new object[] { new ToolBarButtonClickEventArgs(button) });
        }

        [Fact]
        public void StatusDialogShowsTheHistorianStatus()
        {
            WithHistorian(delegate
            {
                RunOnUiThread(delegate
                {
                    using (GetOPCHDAServerStatusDialog dialog = new GetOPCHDAServerStatusDialog(new OPCServerInfo(HistorianId, "Plant.Historian.1", "Plant historian"), string.Empty))
                    {
                        // The rows shown while the first status query runs.
                        Assert.Equal(new[] { "Id " + HistorianId.ToString("B"), "Name Plant historian" },
                            Field<ListView>(dialog, "m_listView").Items.Cast<ListViewItem>().Take(2).Select(i => i.Text + " " + i.SubItems[1].Text));
                        dialog.Show();
                        // After Show, every row is keyed by its first column so the status rows
                        // can be looked up by name.
                        Dictionary<string, string> rows = Field<ListView>(dialog, "m_listView").Items.Cast<ListViewItem>().ToDictionary(i => i.Text, i => i.SubItems[1].Text);
                        Assert.Equal("OK", Field<Label>(dialog, "m_stateLabel").Text);
                        Assert.Equal("History data is fully present in Archive.", rows["State"]);
                        Assert.Equal("Plant historian", rows["Vendor Info"]);
                        Assert.Equal("1.20.0", rows["Version"]);
                        Assert.Equal(HistorianId.ToString("B"), rows["Id"]);
                    }
                });
            });
        }

        [Fact]
        public void TagPickedInThePickerIsReturnedWithItsType()
        {
            WithHistorian(delegate
            {
                RunOnUiThread(delegate
                {
                    using (Form form = new Form())
                    using (SelectOPCTagsControl picker = new SelectOPCTagsControl { Dock = DockStyle.Fill })
                    {
                        picker.ServerInfo = new OPCServerInfo(HistorianId, "Plant.Historian.1", "Plant historian");
                        picker.ComputerName = string.Empty;
                        // As 031's AddOPCTagsDialog, with the connector's tags so far.
                        picker.SetSelectedOPCItems(new[] { new OPCHDATagItem { FullId = "Plant.Boiler.State", RequestedDataType = (int)OPCItemType.String } });
                        form.Controls.Add(picker);
                        form.Show();

                        TreeView tree = Field<TreeView>(picker, "m_branchesTreeView");
                        Assert.Equal(new[] { "Plant" }, tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
                        Assert.Equal(new[] { "Boiler" }, tree.Nodes[0].Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
                        // Selecting the Plant node lists its one leaf, Plant.Pump, in the virtual
                        // tag list.
                        tree.SelectedNode = tree.Nodes[0].Nodes[0];
                        ListView tags = Field<ListView>(picker, "m_tagsListView");
                        PumpUntil(() => tags.VirtualListSize == 1);
                        Assert.Equal("Plant.Pump", tags.Items[0].SubItems[1].Text);

                        tags.SelectedIndices.Add(0);
                        // Raises the toolstrip's ItemClicked for the check-selected button, which
                        // adds the selected row to the picked tags.
                        typeof(ToolStrip).GetMethod("OnItemClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Field<ToolStrip>(picker, "m_listCommandsToolBar"),
                            new object[] { new ToolStripItemClickedEventArgs(Field<ToolStripButton>(picker, "m_checkSelectedButton")) });
                        Assert.Equal(2, picker.SelectedTagsCount);

                        // The type of the selected row is chosen in the type dialog.
                        DataGridView selected = Field<DataGridView>(picker, "m_selectedTagsDataGridView");
                        selected.ClearSelection();
                        selected.Rows[1].Selected = true;
                        // The type dialog is modal, so the toolbar click does not return until it
                        // closes; this timer ticks inside the dialog's message loop, finds the
                        // visible dialog, picks Double and presses OK.
                        System.Windows.Forms.Timer chooser = new System.Windows.Forms.Timer { Interval = 50 };
                        chooser.Tick += delegate
                        {
                            Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "SelectOPCItemTypeDialog" && f.Visible);
                            if (dialog != null)
                            {
                                chooser.Stop();
                                Field<ComboBox>(dialog, "m_typesComboBox").SelectedItem = "Double";
                                Field<Button>(dialog, "m_OKButton").PerformClick();
                            }
                        };
                        chooser.Start();
                        ClickToolBarButton(Field<ToolBar>(picker, "m_selectedTagsToolBar"), Field<ToolBarButton>(picker, "m_selectTypeButton"));
                        chooser.Dispose();

                        // The preset item keeps its full id as Id and its String type, while the
                        // picked item's Id is its leaf name and its type is the Double chosen in
                        // the dialog.
                        Assert.Equal(new[] { "Plant.Boiler.State/Plant.Boiler.State/String", "Plant.Pump/Pump/Double" },
                            picker.GetSelectedOPCItems().Select(i => i.FullId + "/" + i.Id + "/" + (OPCItemType)i.RequestedDataType));
                    }
                });
            });
        }
    }
}

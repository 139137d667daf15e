/*
 * Tests the OPC client layer: listing servers by category, the server selection dialog, the item
 * error dialog, quality names, error texts and restoring a tag tree's selection. WithServerList
 * writes a tab-separated server list to a temp file and sets OPCENUM_SERVERS to it for the length
 * of one action, so every listing inside that action reads the same three servers. Window tests
 * run their body through RunOnUiThread. They read private controls through Field and use
 * CloseWhenShown to close modal boxes and record what appeared. Environment variables are
 * process-wide, so each test sets or clears OPCENUM_SERVERS itself before it lists servers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Ralvatix.Clients.OPCClient;
using Ralvatix.Clients.OPCClient.Design;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Xunit;

namespace Ralvatix.Tests.OPCClient
{
    // OPC server listing runs against the OPCEnum stand-in (stubs/OPCServer, bin/libole32.so on
    // LD_LIBRARY_PATH), which answers from the list file named by OPCENUM_SERVERS; windows under Xvfb.
    // Under Mono, messages posted to a window may be run by any thread that pumps messages (such as
    // Application.DoEvents in other window tests), so these tests run alone.
    [CollectionDefinition("OPCClient windows", DisableParallelization = true)]
    public class OPCClientWindowsCollection
    {
    }

    [Collection("OPCClient windows")]
    public class OPCClientTests
    {
        /// <summary>
        /// Log.Create runs only while LogFileFolder is null, so the log is created once even when
        /// several test classes run this same check.
        /// </summary>
        static OPCClientTests()
        {
            if (Log.LogFileFolder == null)
            {
                Log.Create();
            }
        }

        /// <summary>
        /// Category IDs: they fill the fourth column of the list file and are passed as the filter
        /// to each query; Boiler carries both, so it shows up for either one.
        /// </summary>
        private static readonly Guid DA20 = new Guid("63D5F432-CFE4-11D1-B2C8-0060083BA1FB");
        private static readonly Guid HDA = new Guid("7DE5B060-E089-11D2-A5E6-000086339399");
        /// <summary>
        /// Server CLSIDs written into the list file; the tests only compare them for equality.
        /// </summary>
        private static readonly Guid PumpsId = new Guid("A1B2C3D4-0000-4000-8000-000000000001");
        private static readonly Guid BoilerId = new Guid("A1B2C3D4-0000-4000-8000-000000000002");
        private static readonly Guid HistorianId = new Guid("A1B2C3D4-0000-4000-8000-000000000003");

        private static void WithServerList(Action action)
        {
            // A fresh name on each call, so no two runs share or delete each other's list.
            string file = Path.Combine(Path.GetTempPath(), "opcenum-" + Guid.NewGuid().ToString("N") + ".txt");
            // One header line starting with '#', then one server per line: braced CLSID, ProgID,
            // user type and comma-separated categories, separated by tabs.
            File.WriteAllLines(file, new[]
            {
                "# CLSID\tProgID\tuser type\tcategories",
                "{" + PumpsId + "}\tPlant.Pumps.1\tPump station\t{" + DA20 + "}",
                "{" + HistorianId + "}\tPlant.Historian.1\tHistorian\t{" + HDA + "}",
                "{" + BoilerId + "}\tPlant.Boiler.1\tBoiler house\t{" + HDA + "},{" + DA20 + "}",
            });
            Environment.SetEnvironmentVariable("OPCENUM_SERVERS", file);
            try
            {
                action();
            }
            finally
            {
                // Cleared in finally, so a test that throws still leaves no list behind for the
                // tests that follow.
                Environment.SetEnvironmentVariable("OPCENUM_SERVERS", null);
                File.Delete(file);
            }
        }

        private static void RunOnUiThread(Action action)
        {
            UiThread.Run(action);
        }

        // Closes each message box, error report or send dialog that this UI thread shows (so a
        // broken job fails instead of hanging), telling its type name to the caller first.
        private static System.Windows.Forms.Timer CloseWhenShown(Action<Form> seen)
        {
            // Forms are matched by simple type name, so any form class with one of these names
            // counts.
            string[] modalForms = { "MessageBoxForm", "MessageDialog", "ErrorSendFilesDialog" };
            // A Windows Forms timer ticks on the thread that created it, and only while that
            // thread pumps messages, for example inside the message loop of a modal box.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += delegate
            {
                // ToArray takes a copy first, because closing a form removes it from OpenForms
                // while the loop is still running.
                foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                {
                    // InvokeRequired is false only for forms created on this thread, so forms of
                    // other threads are left alone.
                    if (modalForms.Contains(form.GetType().Name) && form.Visible && !form.InvokeRequired)
                    {
                        // The caller is told before Close, so its callback can still act while the
                        // form is open, as the send test does when it reads the file.
                        seen(form);
                        form.Close();
                    }
                }
            };
            timer.Start();
            // The caller disposes the timer in a using block, which stops the ticks.
            return timer;
        }

        private static T Field<T>(object owner, string name)
        {
            // A misspelled field name makes GetField return null, so the test fails with a
            // NullReferenceException instead of reading the wrong control.
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        [Fact]
        public void ServersOfACategoryAreListedThroughOPCEnum()
        {
            WithServerList(delegate
            {
                // An empty machine name and the first category give Pumps, then Boiler, in file
                // order; Historian has only the other category and is left out.
                List<OPCServerInfo> servers = new SelectOPCServerCallback().GetServerNames("", DA20);
                Assert.Equal(new[]
                {
                    new OPCServerInfo(PumpsId, "Plant.Pumps.1", "Pump station"),
                    new OPCServerInfo(BoilerId, "Plant.Boiler.1", "Boiler house"),
                }, servers);

                // A named machine is answered from the same list: the second category gives
                // Historian, then Boiler.
                using (OPCServerList list = new OPCServerList("plant7"))
                {
                    Assert.Equal(new[] { HistorianId, BoilerId }, list.QueryServerNames(HDA).Select(s => s.Id));
                }
            });
        }

        [Fact]
        public void MissingOPCEnumGivesOPCExceptionNamingTheMachine()
        {
            // With no list set, the listing cannot be reached. The message names "localhost" when
            // the machine name is empty, names the given machine otherwise, and keeps the cause as
            // InnerException.
            Environment.SetEnvironmentVariable("OPCENUM_SERVERS", null);
            OPCException local = Assert.Throws<OPCException>(() => new OPCServerList(""));
            Assert.Contains("localhost", local.Message);
            Assert.NotNull(local.InnerException);
            Assert.Contains("plant7", Assert.Throws<OPCException>(() => new OPCServerList("plant7")).Message);
        }

        [Fact]
        public void SelectServerDialogListsChoosesAndRefusesAnEmptyChoice()
        {
            WithServerList(delegate
            {
                RunOnUiThread(delegate
                {
                    List<string> warnings = new List<string>();
                    // Built with only a category, so no server is chosen at the start and no
                    // machine is named.
                    using (SelectOPCServerDialog dialog = new SelectOPCServerDialog(DA20))
                    using (CloseWhenShown(f => warnings.Add(f.GetType().Name)))
                    {
                        bool checkedServer = false;
                        // The check button calls this action, so the flag proves the click reached
                        // it.
                        dialog.OPCServerStatusDialogAction = delegate { checkedServer = true; };
                        dialog.Show();

                        ListView list = Field<ListView>(dialog, "m_serversList");
                        // The rows come out Boiler then Pumps, while the file lists Pumps first.
                        Assert.Equal(new[] { "Plant.Boiler.1", "Plant.Pumps.1" }, list.Items.Cast<ListViewItem>().Select(i => i.Text));

                        // OK with no choice leaves DialogResult at None and shows one
                        // MessageBoxForm, which the timer closes.
                        Field<Button>(dialog, "m_OKButton").PerformClick();
                        Assert.Equal(DialogResult.None, dialog.DialogResult);
                        Assert.Equal(new[] { "MessageBoxForm" }, warnings);

                        // Selecting a row copies its ProgID into the name box; the OK that follows
                        // then accepts it without another warning.
                        list.Items[1].Selected = true;
                        Assert.Equal("Plant.Pumps.1", Field<TextBox>(dialog, "m_nameEdit").Text);
                        Field<Button>(dialog, "m_OKButton").PerformClick();
                        Assert.Equal(DialogResult.OK, dialog.DialogResult);
                        Assert.Equal(new OPCServerInfo(PumpsId, "Plant.Pumps.1", "Pump station"), dialog.ServerInfo);
                        // ComputerName stays empty because the dialog was built without a machine.
                        Assert.Equal("", dialog.ComputerName);
                        Assert.Equal(new[] { "MessageBoxForm" }, warnings);

                        Field<Button>(dialog, "m_checkButton").PerformClick();
                        Assert.True(checkedServer);
                    }
                });
            });
        }

        [Fact]
        public void SelectServerDialogKeepsGivenServerAndLeavesListEmptyWhenListingFails()
        {
            // With no list set, listing fails when the dialog is shown.
            Environment.SetEnvironmentVariable("OPCENUM_SERVERS", null);
            RunOnUiThread(delegate
            {
                OPCServerInfo given = new OPCServerInfo(BoilerId, "Plant.Boiler.1", "Boiler house");
                List<string> reports = new List<string>();
                using (SelectOPCServerDialog dialog = new SelectOPCServerDialog(given, "plant7", DA20))
                using (CloseWhenShown(f => reports.Add(f.GetType().Name)))
                {
                    dialog.Show();
                    // The listing failure shows exactly one MessageDialog, yet the server and
                    // machine given to the constructor are kept.
                    Assert.Equal(new[] { "MessageDialog" }, reports);
                    Assert.Empty(Field<ListView>(dialog, "m_serversList").Items);
                    Assert.Equal(given, dialog.ServerInfo);
                    Assert.Equal("plant7", dialog.ComputerName);
                }
            });
        }

        [Fact]
        public void ItemErrorsAreListedCopiedAndSent()
        {
            // unchecked is needed because the hex literal is larger than int.MaxValue; the stored
            // value is negative.
            int unknownItem = unchecked((int)0xC0040007);
            // 0x1234 has no description (its lookup returns null, as ErrorTextsAndResultExceptions
            // shows), so its description field stays empty.
            List<KeyValuePair<string, int>> errors = new List<KeyValuePair<string, int>>
            {
                new KeyValuePair<string, int>("Plant.Pump1.Speed", unknownItem),
                new KeyValuePair<string, int>("Plant.Pump2.Flow", 0x1234),
            };
            // The expected text comes from OPCErrors, so the test does not hard-code the message.
            string description = new OPCErrors().GetOPCErrorDescriprion(unknownItem);
            // The send step writes its XML file into this folder, so the folder must exist first.
            Directory.CreateDirectory(HostConfiguration.Instance.LocalSettingsPath);

            RunOnUiThread(delegate
            {
                using (ValidateOPCItemErrorsDialog dialog = new ValidateOPCItemErrorsDialog(errors))
                {
                    dialog.Show();
                    ListViewItem row = Field<ListView>(dialog, "m_listView").Items[0];
                    // Columns are item ID, code, and description; the code is written as "0x" and
                    // upper-case hex.
                    Assert.Equal(new[] { "Plant.Pump1.Speed", "0xC0040007", description }, row.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));

                    ToolBar toolBar = Field<ToolBar>(dialog, "m_commandsToolBar");
                    // ToolBar has no public click method; calling its protected OnButtonClick
                    // raises ButtonClick the way a real click does.
                    MethodInfo click = typeof(ToolBar).GetMethod("OnButtonClick", BindingFlags.NonPublic | BindingFlags.Instance);
                    click.Invoke(toolBar, new object[] { new ToolBarButtonClickEventArgs(Field<ToolBarButton>(dialog, "m_copyToolBarButton")) });
                    // Each row is copied as tab-separated fields ending in a newline. The code has
                    // no zero padding: 0x1234 becomes "0x1234". A missing description leaves
                    // nothing after the last tab.
                    Assert.Equal("Plant.Pump1.Speed\t0xC0040007\t" + description + Environment.NewLine + "Plant.Pump2.Flow\t0x1234\t" + Environment.NewLine,
                        Clipboard.GetText());

                    XmlDocument sent = null;
                    // The callback runs when the send flow shows its modal form, while the XML
                    // file still exists, so the file is loaded before it is removed.
                    using (CloseWhenShown(delegate(Form f)
                    {
                        sent = new XmlDocument();
                        sent.Load(Path.Combine(HostConfiguration.Instance.LocalSettingsPath, "ValidateOPCItemErrors.xml"));
                    }))
                    {
                        click.Invoke(toolBar, new object[] { new ToolBarButtonClickEventArgs(Field<ToolBarButton>(dialog, "m_sendToolBarButton")) });
                    }
                    // A non-null document proves that a modal form appeared and the file could be
                    // read at that moment.
                    Assert.NotNull(sent);
                    XmlNodeList sentErrors = sent.SelectNodes("/ValidateOPCItemErrors/Error");
                    Assert.Equal(2, sentErrors.Count);
                    Assert.Equal("0xC0040007", sentErrors[0]["Code"].InnerText);
                    Assert.Equal(description, sentErrors[0]["Description"].InnerText);
                    Assert.Equal("Plant.Pump2.Flow", sentErrors[1]["ItemId"].InnerText);
                    // Once the send flow ends, the XML file is gone.
                    Assert.False(File.Exists(Path.Combine(HostConfiguration.Instance.LocalSettingsPath, "ValidateOPCItemErrors.xml")));
                }
            });
        }

        [Fact]
        public void QualityIsReadFromTheMainStatusBits()
        {
            // Only the low byte of the quality counts: 0x100D8 is read as 0xD8, whose top two
            // bits, 11, mean good.
            Assert.True(OPCQualityUtilities.IsGoodQuality(0xC0));
            Assert.True(OPCQualityUtilities.IsGoodQuality(0x100D8));
            Assert.True(OPCQualityUtilities.IsUncertainQuality(0x44));
            Assert.True(OPCQualityUtilities.IsBadQuality(0x18));
            Assert.False(OPCQualityUtilities.IsBadQuality(0x40));

            Assert.Equal("GOOD", OPCQualityUtilities.GetQualityVisibleName(0xC0));
            // 0x40 is 01 000000 in binary: uncertain, substatus 0, limit 0. It takes the first
            // format and gives "[UNCERTAIN]".
            Assert.Equal("[UNCERTAIN]", OPCQualityUtilities.GetQualityVisibleName(0x40, "[{0}]", "{0}/{1}/{2}", "{0}|{1}|{2}"));
            // 0xD8 is 11 0110 00 in binary: good, substatus 6, limit 0. The second format fills in
            // all three parts.
            Assert.Equal("GOOD/LocalOverride/Ok", OPCQualityUtilities.GetQualityVisibleName(0xD8, "[{0}]", "{0}/{1}/{2}", "{0}|{1}|{2}"));
            // 0x19 is 00 0110 01 in binary: bad, substatus 6, limit 1. This case takes the third
            // format.
            Assert.Equal("Bad|CommFailure|Low", OPCQualityUtilities.GetQualityVisibleName(0x19, "[{0}]", "{0}/{1}/{2}", "{0}|{1}|{2}"));
        }

        [Fact]
        public void ErrorTextsAndResultExceptions()
        {
            OPCErrors errors = new OPCErrors();
            Assert.False(string.IsNullOrEmpty(errors.GetOPCErrorDescriprion(unchecked((int)0xC0040007))));
            Assert.False(string.IsNullOrEmpty(errors.GetOPCErrorDescriprion(0x40041002)));
            // An unknown code gives null, not an empty string.
            Assert.Null(errors.GetOPCErrorDescriprion(0x1234));

            ResultIDException failure = new ResultIDException(ResultID.E_FAIL, "Read failed", new TimeoutException());
            // The message is the result name and the text joined by "\r\n", whatever the
            // platform's newline is.
            Assert.Equal("E_FAIL\r\nRead failed", failure.Message);
            Assert.Equal(ResultID.E_FAIL, failure.Result);
            Assert.IsType<TimeoutException>(failure.InnerException);

            ServerStatus status = new ServerStatus { VendorInfo = "Plant", StartTime = new DateTime(2026, 1, 2) };
            // Clone gives its own object: changing the copy's VendorInfo leaves the original's
            // value as it was.
            ServerStatus copy = (ServerStatus)status.Clone();
            copy.VendorInfo = "Other";
            Assert.Equal("Plant", status.VendorInfo);
            Assert.Equal(status.StartTime, copy.StartTime);

            // Equality compares the fields: two null ProgIDs are equal, and ProgIDs that differ
            // only in case are not.
            Assert.Equal(new OPCServerInfo(PumpsId, null, "A"), new OPCServerInfo(PumpsId, null, "A"));
            Assert.NotEqual(new OPCServerInfo(PumpsId, "p", "A"), new OPCServerInfo(PumpsId, "P", "A"));
        }

        [Fact]
        public void RebuiltTagTreeGetsItsSelectedNodeBack()
        {
            RunOnUiThread(delegate
            {
                // With "." as the separator, FullPath reads like a dotted tag path.
                using (TreeView tree = new TreeView { PathSeparator = "." })
                {
                    // Each build clears the tree and makes new nodes, so the old TreeNode objects
                    // are gone and the selection can only come back by path.
                    Func<TreeNode> build = delegate
                    {
                        tree.Nodes.Clear();
                        TreeNode plant = tree.Nodes.Add("Plant");
                        plant.Nodes.Add("Boiler");
                        return plant.Nodes.Add("Pumps").Nodes.Add("Pump1");
                    };
                    // The tree gets its handle before any node is selected.
                    tree.CreateControl();
                    tree.SelectedNode = build();

                    // The path is remembered before the rebuild and applied after it.
                    UpdateTagsTreeUtils.RememberCurrentSelectNode(tree);
                    build();
                    tree.SelectedNode = null;
                    UpdateTagsTreeUtils.SelectOldCurrentNode(tree);
                    Assert.Equal("Plant.Pumps.Pump1", tree.SelectedNode.FullPath);

                    // The remembered path is used once.
                    tree.SelectedNode = tree.Nodes[0];
                    // Without a new remember, this call leaves the current selection as it is.
                    UpdateTagsTreeUtils.SelectOldCurrentNode(tree);
                    Assert.Equal("Plant", tree.SelectedNode.FullPath);
                }
            });
        }
    }
}

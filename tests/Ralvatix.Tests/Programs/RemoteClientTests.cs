/*
 * Connects the runtime client to a project served on loopback and checks, inside an isolated host
 * domain, what the client ends up with. It checks the served items, the remoting traffic counted
 * on its channel, the scheme fetched and cached by time stamp, and the history settings confirmed
 * in the select dialog. Each test instance creates a fresh temp folder in its constructor and
 * deletes it in Dispose. The tests hand that folder, and the served port, to RemoteClientRunner
 * through HostRunner.InDomain, then assert on the string facts the runner records.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Channels;
using System.Windows.Forms;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.SCADA.Core.Server;
using Ralvatix.SCADA.RuntimeClient;
using Ralvatix.SCADA.RuntimeClient.Design;
using Ralvatix.Tests.WebControl;
using Xunit;

namespace Ralvatix.Tests.Programs
{
    /// <summary>
    /// The remote client (050) connecting to a project served on loopback as a runtime serves it, over the channel
    /// its start registers.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class RemoteClientTests : IDisposable
    {
        /// <summary>
        /// A new GUID per instance keeps each run's project and cache files apart; format "N" gives
        /// 32 hex digits without dashes.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "remoteclient-" + Guid.NewGuid().ToString("N"));

        public RemoteClientTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // Recursive, so the cache subfolder that Connect creates beside the project file goes
            // too.
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ClientConnectsToTheServedProject_CountsTheTrafficBothWays_CachesTheSchemeByItsTimeStamp()
        {
            using (var served = new ServedProject(folder))
            {
                // The served project is disposed only after the runner returns, so the server
                // stays up for the whole client scenario.
                IDictionary<string, string> facts = HostRunner.InDomain<RemoteClientRunner>(runner => runner.Run(folder, served.Port));

                Assert.Equal("none", facts["error"]);
                // One item named Item1, and design mode off on the client.
                Assert.Equal("Item1|False", facts["project"]);
                // The traffic sink's output and input dictionaries each hold a ProjectServer
                // GetService entry with a count above zero.
                Assert.Equal("True|True", facts["getServiceCounted"]);
                Assert.Equal("Obj1|640x480", facts["scheme"]);
                // Found under the server's stamp, but not under the same stamp moved one day
                // later.
                Assert.Equal("True|False", facts["cached"]);
            }
        }

        [Fact]
        public void HistorySettingsConfirmedInTheSelectDialogReachTheCacheAlsoWhenTheFolderIsKept()
        {
            IDictionary<string, string> facts = null;
            // Run on the UI thread because the scenario opens WinForms dialogs.
            UiThread.Run(() => facts = HostRunner.InDomain<RemoteClientRunner>(runner => runner.RunHistory(folder)));

            // Read from the same private ProjectCachingHelper fields: compression on and 100
            // before the dialog, compression off and 200 after OK.
            Assert.Equal("True|100", facts["before"]);
            Assert.Equal("False|200", facts["after"]);
        }
    }

    public class RemoteClientRunner : HostRunner
    {
        /// <summary>
        /// Kept by Run for the Connect scenario, which receives only the file.
        /// </summary>
        private int m_port;

        public string[] Run(string folder, int port)
        {
            m_port = port;
            // The scenario name matches the private method Connect below; RunHistory starts its
            // host without Ralvatix.SCADA.Core.
            StartHost(folder, "RuntimeClientConnect", "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel", "Ralvatix.SCADA.Core");
            return RunScenario(folder, "Connect");
        }

        public string[] RunHistory(string folder)
        {
            StartHost(folder, "RuntimeClientHistory", "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel");
            return RunScenario(folder, "History");
        }

        private static string Cache()
        {
            // Joins the singleton cache helper's private compression flag and disk space size,
            // e.g. "True|100".
            return ModalDriver.Field<bool>(ProjectCachingHelper.Instance, "m_dataCompress") + "|" + ModalDriver.Field<int>(ProjectCachingHelper.Instance, "m_diskSpaceSize");
        }

        /// <summary>The select dialog's History button: compression off and 200 MB of disk space, the folder kept, OK.</summary>
        private void History(string file)
        {
            // The dialog type is not public, so it is found by name and created with a non-public
            // constructor allowed (the true argument).
            Type type = typeof(RuntimeClientApplication).Assembly.GetType("Ralvatix.SCADA.RuntimeClient.SelectRemoteMachineDialog");
            using (var dialog = (Form)Activator.CreateInstance(type, true))
            {
                Fact("before", Cache());
                // Invokes the private History button handler; the modal ConnectionHistoryDialog it
                // opens gets compression unchecked, the size set to 200, and OK clicked.
                ModalDriver.Run(() => type.GetMethod("OnHistoryButton", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dialog, new object[] { null, EventArgs.Empty }),
                    ModalDriver.On<ConnectionHistoryDialog>(history =>
                    {
                        ModalDriver.Field<CheckBox>(history, "m_useCompressCheckBox").Checked = false;
                        ModalDriver.Field<NumericUpDown>(history, "m_diskSpaceSizeNumericUpDown").Value = 200;
                        ModalDriver.Click(ModalDriver.Field<Button>(history, "m_OKButton"));
                    }));
                // Read after the dialog has closed, so only a save made by the OK path can change
                // it.
                Fact("after", Cache());
            }
        }

        private void Connect(string file)
        {
            // The reference is discarded; only the construction takes effect here.
            new RuntimeClientApplication();
            // The same value as the timeout passed in the ConnectionSettings below.
            IChannelSender channel = Utilities.RegisterChannel(15);
            // The start's connection (without reservation, to the main server), which then posts the reservation state to
            // the status bar through the WPF dispatcher.
            var manager = new ServerManager(new ConnectionSettings("Plant", "localhost", m_port, 15, 1));
            manager.Start();
            // Records "none" when the start left no LastError, otherwise the error text.
            Fact("error", manager.LastError == null ? "none" : manager.LastError.ToString());
            Fact("project", string.Join(",", Project.Instance.ProjectItems.Cast<IProjectItem>().Select(item => item.Name)) + "|" + Project.Instance.IsDesignMode);

            // The traffic counter is the last sink provider of the channel's chain.
            object provider = channel.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
                .Select(field => field.GetValue(channel)).OfType<IClientChannelSinkProvider>().First();
            // Follows Next down the chain to the traffic provider; if the chain ends without it,
            // the cast of null throws and the test fails.
            while (!(provider is RuntimeClientApplication.CalculateTrafficChannelSinkProvider))
                provider = ((IClientChannelSinkProvider)provider).Next;
            // Reads the named private dictionary from the provider; keys match by prefix, so
            // anything after the ProjectServer type name is ignored.
            Func<string, bool> counted = name => ((IDictionary<string, long>)provider.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(provider))
                .Any(pair => pair.Key.StartsWith("Method: GetService, Type: Ralvatix.ObjectModel.Server.ProjectServer") && pair.Value > 0);
            Fact("getServiceCounted", counted("m_outputMessages") + "|" + counted("m_inputMessages"));

            // The object's scheme comes through the server's scheme provider (047) and is kept in the client's cache under its time stamp.
            string cache = Directory.CreateDirectory(Path.Combine(Path.GetDirectoryName(file), "cache")).FullName;
            // Compression on, 100 of disk space, and the cache folder beside the project file; set
            // before the scheme is first read.
            ProjectCachingHelper.Instance.Initialize(true, 100, cache);
            // Single throws unless the client sees exactly one item.
            var item = (RemoteProjectItem)Project.Instance.ProjectItems.Cast<IProjectItem>().Single();
            var node = (RemoteProjectItem.RemoteTaggedObjectTreeNode)item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode.Nodes[0];
            var proxy = (MnemoschemePresentationProxy)node.StoredObject.Presentations["S1"];
            Fact("scheme", node.Name + "|" + proxy.Mnemoscheme.Width + "x" + proxy.Mnemoscheme.Height);
            // Asks the server's MnemoschemeProvider for the stamp of the same item, tree, node and
            // presentation S1.
            DateTime stamp = ((MnemoschemeProvider)item.Server.GetService(typeof(MnemoschemeProvider))).GetMnemoschemePresentationTimeStamp(item.Id, TaggedObjectPrimaryTree.TreeId, node.Id, "S1");
            // The same time of day on another day is another stamp, with nothing cached under it.
            Fact("cached", ProjectCachingHelper.Instance.IsExistMnemoschemeInfo(item.Id, TaggedObjectPrimaryTree.TreeId, node.Id, "S1", stamp) + "|"
                + ProjectCachingHelper.Instance.IsExistMnemoschemeInfo(item.Id, TaggedObjectPrimaryTree.TreeId, node.Id, "S1", stamp.AddDays(1)));
        }
    }
}

/*
 * Exercises Play, Stop, Save all and File / Exit in the development environment's main frame, with
 * editors open and runtime parts that start threads. Each xUnit fact runs one
 * DevEnvPlayAndExitRunner method through UiThread.Run and HostRunner.InDomain and compares the
 * recorded facts with an expected string. A runner method gives RunInMainFrame a first delegate
 * that builds and drives the project. Some also pass a second delegate that records what remains
 * afterwards, such as whether a thread captured by the first is still alive, or the texts of
 * answered boxes. AnswerBoxes starts a timer that answers modal forms with OK and keeps their
 * texts in m_boxes. Private fields read by reflection lead to the worker threads under check, and
 * the PostgreSQL scenarios create, and finally drop, their own database and role.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.InterfaceProvider;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.AttributeManaging.Design;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.SCADA.Devenv;
using Xunit;

namespace Ralvatix.Tests.Programs
{
    /// <summary>DevEnv's Play, Stop, Save all and File / Exit with editors open and runtime parts that run threads.</summary>
    [Collection("Ralvatix.Tools.Host")]
    public class DevEnvPlayAndExitTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets a uniquely named temp folder; the constructor creates it and
        /// Dispose removes it with everything written into it.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "devenvplay-" + Guid.NewGuid().ToString("N"));

        public DevEnvPlayAndExitTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void PlayWithTheTypesAttributeGridInEditStarts_StopAndPlayAgainWork_OneExitEnds()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvPlayAndExitRunner>(runner => runner.PlayWithTypeEditor(folder)));

            // "boxes=" with nothing after it means no box was answered at all.
            Assert.Equal("inEdit=True play=True again=True newRow=True boxes= exited=True closed=True", DevEnvTests.Describe(facts, "inEdit", "play", "again", "newRow", "boxes", "exited", "closed"));
        }

        [Fact]
        public void ExitAfterPlayAndStopEndsTheOpcAeConnectorsTimerThread()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvPlayAndExitRunner>(runner => runner.ExitAfterPlayWithConnector(folder)));

            Assert.Equal("timer=True exited=True timerAlive=False", DevEnvTests.Describe(facts, "timer", "exited", "timerAlive"));
        }

        [Fact]
        public void ExitAfterPlayAndStopEndsThePostgreSqlHistoryStoragesCheckThreads()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvPlayAndExitRunner>(runner => runner.ExitAfterPlayWithPostgreSqlHistory(folder)));

            // checksAlive counts live check threads, so 0 means every recorded container's check
            // thread has ended.
            Assert.Equal("checks=True exited=True checksAlive=0", DevEnvTests.Describe(facts, "checks", "exited", "checksAlive"));
        }

        [Fact]
        public void ExitAfterPlayAndStopEndsTheTaskQueueOfAHistoryGroupWhoseStorageDidNotOpen()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvPlayAndExitRunner>(runner => runner.ExitAfterPlayWithAnUnopenedPostgreSqlHistory(folder)));

            // Exactly one box is expected: the one raised when the storage fails to open.
            Assert.Equal("queue=True boxes=1 exited=True queueAlive=False", DevEnvTests.Describe(facts, "queue", "boxes", "exited", "queueAlive"));
        }

        [Fact]
        public void ExitInPlayWithADataSourcesEditorOpenEnds()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvPlayAndExitRunner>(runner => runner.ExitWithDataSourcesEditor(folder)));

            Assert.Equal("greyed=True readOnlyBox=False exited=True closed=True", DevEnvTests.Describe(facts, "greyed", "readOnlyBox", "exited", "closed"));
        }

        [Fact]
        public void ExitAnsweredNoAfterPlayAndStopWithASchemeOpenLeavesTheProjectsFilesAsLastSaved()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvPlayAndExitRunner>(runner => runner.ExitAnsweredNoWithSchemeOpen(folder)));

            // asked=1 means the exit question came exactly once; an empty "changed=" means no
            // saved file differs.
            Assert.Equal("asked=1 changed= exited=True closed=True", DevEnvTests.Describe(facts, "asked", "changed", "exited", "closed"));
        }

        [Fact]
        public void ASavedColumnWidthBelowTheMinimumOpensTheViewsTabAtTheMinimum()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvPlayAndExitRunner>(runner => runner.NarrowSavedColumn(folder)));

            Assert.Equal("boxes= width=True", DevEnvTests.Describe(facts, "boxes", "width"));
        }

        [Fact]
        public void SaveAllLeavesNothingChanged_ANewLibraryAndAfterPlay()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvPlayAndExitRunner>(runner => runner.SaveAllThenExit(folder)));

            Assert.Equal("afterLibrary=False afterPlay=False boxes= exited=True", DevEnvTests.Describe(facts, "afterLibrary", "afterPlay", "boxes", "exited"));
        }

        [Fact]
        public void SaveAllLeavesNothingChanged_ANewBlankProjectWithAnObjectScriptInItsEditor()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvPlayAndExitRunner>(runner => runner.SaveAllBlankProjectThenExit(folder)));

            Assert.Equal("afterSave=False boxes= exited=True", DevEnvTests.Describe(facts, "afterSave", "boxes", "exited"));
        }

        [Fact]
        public void ExitAfterSaveAllPlayATagsValueAndStopAsksNothing()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvPlayAndExitRunner>(runner => runner.ExitAfterPlayWithATagsValue(folder)));

            Assert.Equal("asked=0 exited=True closed=True", DevEnvTests.Describe(facts, "asked", "exited", "closed"));
        }

        [Fact]
        public void ExitAfterSaveAllPlayWithAnAnalyticalTrendsLightPenAndStopAsksNothing()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvPlayAndExitRunner>(runner => runner.ExitAfterPlayWithTheLightPen(folder)));

            Assert.Equal("asked=0 exited=True closed=True", DevEnvTests.Describe(facts, "asked", "exited", "closed"));
        }
    }

    public class DevEnvPlayAndExitRunner : DevEnvHostRunner
    {
        /// <summary>
        /// Holds the texts of the boxes AnswerBoxes has closed, in order. ExitWithDataSourcesEditor
        /// clears it so that only boxes from Play onwards count.
        /// </summary>
        private readonly List<string> m_boxes = new List<string>();

        /// <summary>Answers each modal box (an error box or a save question) with OK and notes its texts.</summary>
        private Timer AnswerBoxes()
        {
            // Every 150 ms, each modal form open at that moment is noted and answered.
            var timer = new Timer { Interval = 150 };
            timer.Tick += delegate
            {
                // ToList takes a snapshot, because setting DialogResult closes the form and
                // changes Application.OpenForms during the loop.
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(form => form.Modal).ToList())
                {
                    // A box's text is the non-empty Text of each of its controls joined with "|".
                    // Any "=" becomes ":", so the noted value holds no "=" like the one between a
                    // fact's name and its value.
                    m_boxes.Add(string.Join("|", AllControls(box).Select(c => c.Text).Where(t => t.Length > 0)).Replace("=", ":"));
                    // Setting DialogResult closes the modal box with OK.
                    box.DialogResult = DialogResult.OK;
                }
            };
            timer.Start();
            // The caller stops the returned timer before reading m_boxes.
            return timer;
        }

        private static void Invoke(Guid command)
        {
            Shell.Instance.InvokeCommand(command);
            // Pumping for 300 ms after each command lets the frame handle what the command set
            // going before the next step.
            Pump(300);
        }

        /// <summary>A library tag type made by its wizard opens in its editor; a new attribute typed into its grid stays in edit; Debug / Play, Stop, Play, Stop; File / Exit with the editor open.</summary>
        public string[] PlayWithTypeEditor(string folder)
        {
            Timer timer = null;
            return RunInMainFrame(folder, file =>
            {
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                var library = LocalProjectItem.Create("Lib", ProjectItemType.Library);
                Project.Instance.ProjectItems.Add(library);
                // The wizard adds Level to the library's tag-type tree and opens its editor, which
                // the steps below type into.
                new NewSimpleTagDescriptorTypeWizard().Activate("Level", library.GetTreeByTreeId(TagDescriptorTypeTree.TreeId).RootNode);
                Project.Instance.Save();
                // From here on every modal box is answered and noted; the closing delegate stops
                // the timer and records the texts.
                timer = AnswerBoxes();
                Pump(500);
                // Single holds because the tag-type tree contains only Level.
                var type = library.GetTreeByTreeId(TagDescriptorTypeTree.TreeId).RootNode.Nodes.Cast<TagDescriptorTypeTreeNode>().Single().StoredObject;
                // The editor of Level contains an attribute collection control, and that control's
                // first grid is the attribute grid.
                var grid = AllControls(AllControls((Control)Shell.Instance.GetWnd(type).Editor).OfType<AttributeDescriptorCollectionEditorControl>().First())
                    .OfType<DataGridView>().First();
                // Column 1 of the last row, which is the grid's new row while the grid allows
                // adding rows, so the typing starts a new attribute.
                grid.CurrentCell = grid[1, grid.RowCount - 1];
                grid.BeginEdit(true);
                grid.EditingControl.Text = "Level2";
                // NotifyCurrentCellDirty marks the cell as changed without committing it, so the
                // cell is still in edit when Play starts.
                grid.NotifyCurrentCellDirty(true);
                Pump(300);
                Fact("inEdit", grid.IsCurrentCellInEditMode);
                // Play, Stop, Play, Stop: each Play must leave design mode even with the edit
                // pending.
                Invoke(UICommandsRegistrator.DebugPlayCommandId);
                Fact("play", !Project.Instance.IsDesignMode);
                Invoke(UICommandsRegistrator.DebugStopCommandId);
                Invoke(UICommandsRegistrator.DebugPlayCommandId);
                Fact("again", !Project.Instance.IsDesignMode);
                Invoke(UICommandsRegistrator.DebugStopCommandId);
                // After the second Stop the grid must allow adding rows again.
                Fact("newRow", grid.AllowUserToAddRows);
                Project.Instance.Save();
            }, file =>
            {
                // timer is assigned by the first delegate; this delegate relies on that delegate
                // having reached AnswerBoxes.
                timer.Stop();
                Fact("boxes", string.Join(",", m_boxes));
            });
        }

        /// <summary>An OPC AE connector whose server cannot be had: Play starts its server-check timer thread; Stop, then File / Exit.</summary>
        public string[] ExitAfterPlayWithConnector(string folder)
        {
            // worker is set by the first delegate and checked again by the closing one.
            System.Threading.Thread worker = null;
            return RunInMainFrame(folder, file =>
            {
                // The connector's assembly is loaded as a plug-in, and the connector object is
                // then made by reflection from that assembly.
                PlugIn("Ralvatix.ObjectModel.OPCAEConnector");
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Lib", ProjectItemType.Library));
                var item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
                Project.Instance.ProjectItems.Add(item);
                ObjectTreeNode root = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;
                // Create gets the name Conn1, Guid.Empty, a server program name, a description and
                // an empty string. First throws if the assembly is not among those loaded.
                var connector = (TaggedObject)AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name == "Ralvatix.ObjectModel.OPCAEConnector")
                    .GetType("Ralvatix.ObjectModel.OPCAEConnector.OPCAEConnectorObject").GetMethod("Create").Invoke(null, new object[] { "Conn1", Guid.Empty, "Plant.AE.1", "Plant AE server", "" });
                // The Attributes setter is non-public, so it is fetched with GetSetMethod(true)
                // and handed an empty dictionary.
                connector.GetType().GetProperty("Attributes").GetSetMethod(true).Invoke(connector, new object[] { new Dictionary<int, IList<Ralvatix.Tools.Alarms.EventAttribute>>() });
                // The tree's CreateNode makes the node that holds the connector, and the node is
                // then added under the root.
                var node = (ITaggedObjectTreeNode)((TaggedObjectTree)root.Tree).CreateNode("Conn1", connector);
                root.Nodes.Add((ObjectTreeNode)node);
                Project.Instance.Save();
                Invoke(UICommandsRegistrator.DebugPlayCommandId);
                var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
                // Reflection reads the data access's private server-status timer and then that
                // timer's worker thread. A null timer leaves worker null, which makes both the
                // timer fact and timerAlive False.
                var timerThread = node.DataAccess.GetType().GetField("m_checkOPCServerStatusTimer", flags).GetValue(node.DataAccess);
                worker = timerThread == null ? null : (System.Threading.Thread)timerThread.GetType().GetField("m_workerThread", flags).GetValue(timerThread);
                Fact("timer", worker != null && worker.IsAlive);
                Invoke(UICommandsRegistrator.DebugStopCommandId);
                Project.Instance.Save();
            }, file => Fact("timerAlive", worker != null && worker.IsAlive));
        }

        /// <summary>
        /// A PostgreSQL history storage (the item's database connection, its database made as the storage dialog makes it), a settings group
        /// storing to it, an object's tag registered in it: Play, values set, Stop, Save all, File / Exit; afterwards no container of the
        /// storage (each checks its connection on a timer thread) has its check thread alive.
        /// </summary>
        public string[] ExitAfterPlayWithPostgreSqlHistory(string folder)
        {
            // A ten-character random suffix gives each run its own database; the role takes the
            // database's name plus "_User".
            string dataBase = "playexit_" + Guid.NewGuid().ToString("N").Substring(0, 10);
            // The superuser connection string comes from an environment variable, with a local
            // default when the variable is unset.
            var super = new Npgsql.NpgsqlConnectionStringBuilder(Environment.GetEnvironmentVariable("RALVATIX_PG_SUPERUSER") ?? "Host=localhost;Username=postgres;Password=postgres");
            // The storage connection uses the superuser's host and port, but the new database and
            // role.
            string storage = new Npgsql.NpgsqlConnectionStringBuilder { Host = super.Host, Port = super.Port, Database = dataBase, Username = dataBase + "_User", Password = "history" }.ConnectionString;
            var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            // containers is filled under lock by the watcher thread; watching ends that thread,
            // and the finally block clears it too.
            var containers = new HashSet<object>();
            bool watching = true;
            try
            {
                return RunInMainFrame(folder, file =>
                {
                    // The storage database and its user are created with the superuser's
                    // credentials before the project is built.
                    Ralvatix.Tools.HistoryDataStorage.TrendStorage.DataBaseStorage.PostgreSQLStorageUtilities.CreateStorageDataBaseWithUser(storage, new KeyValuePair<string, string>(super.Username, super.Password));
                    // The prepare action makes the trend storage for the item, using the item's
                    // Id, once AddPostgreSqlHistory has created the item.
                    var group = AddPostgreSqlHistory(file, storage, item => Ralvatix.Tools.HistoryDataStorage.TrendStorage.DataBaseStorage.PostgreSQLStorageUtilities.CreateTrendStorage(storage,
                        new KeyValuePair<string, string>(super.Username, super.Password), item.Id), out ObjectTreeNode node);
                    // Each container the group's storage opens (the one its trends keep writing through too).
                    var watcher = new System.Threading.Thread(() =>
                    {
                        for (; watching; System.Threading.Thread.Sleep(5))
                        {
                            // m_storage is read by reflection from the group's storage object;
                            // null means no container is there at that moment.
                            object container = typeof(Ralvatix.ObjectModel.HistoricalService.HistorySettingsGroupStorage.HistorySettingsGroupDataBaseStorage).GetField("m_storage", flags).GetValue(group.HistorySettingsGroupStorage);
                            if (container != null)
                                lock (containers)
                                    containers.Add(container);
                        }
                    });
                    watcher.Start();
                    Invoke(UICommandsRegistrator.DebugPlayCommandId);
                    // The values 1.5 and 2.5 are set on T.Value with a 300 ms pump after each,
                    // then one more second passes before Stop.
                    foreach (double value in new[] { 1.5, 2.5 })
                    {
                        ((ITaggedObjectTreeNode)node).DataAccess.SetValue("T", "Value", new Ralvatix.Tools.AttributeValue(value));
                        Pump(300);
                    }
                    Pump(1000);
                    Invoke(UICommandsRegistrator.DebugStopCommandId);
                    // The watcher is stopped after Stop and joined before the set is read, so no
                    // additions race the count.
                    watching = false;
                    watcher.Join();
                    // "checks" is False if no container was ever seen; in that case the 0 in
                    // checksAlive would prove nothing.
                    Fact("checks", containers.Count > 0);
                    Invoke(UICommandsRegistrator.FileSaveAllCommandId);
                }, file => Fact("checksAlive", CheckThreads(containers, flags).Count(thread => thread.IsAlive)));
            }
            finally
            {
                watching = false;
                // Pooled connections are released first. The drop then runs from the postgres
                // database, because a database cannot be dropped over a connection to itself, and
                // WITH (FORCE) ends any other sessions still attached.
                Npgsql.NpgsqlConnection.ClearAllPools();
                using (var connection = new Npgsql.NpgsqlConnection(new Npgsql.NpgsqlConnectionStringBuilder(super.ConnectionString) { Database = "postgres" }.ConnectionString))
                {
                    connection.Open();
                    // The database is dropped before the role, and IF EXISTS lets the cleanup pass
                    // even when a run failed before creating either.
                    foreach (string sql in new[] { "DROP DATABASE IF EXISTS \"" + dataBase + "\" WITH (FORCE)", "DROP ROLE IF EXISTS \"" + dataBase + "_User\"" })
                        using (var command = new Npgsql.NpgsqlCommand(sql, connection))
                            command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Opens the project with the history service, an item whose object's tag is registered in a settings group "Db" that stores to the
        /// PostgreSQL storage of the item's database connection (made by <paramref name="prepare"/> for the item), and saves all.
        /// </summary>
        private static Ralvatix.ObjectModel.HistoricalServiceInterfaces.IHistorySettingsGroup AddPostgreSqlHistory(string file, string storage, Action<LocalProjectItem> prepare, out ObjectTreeNode node)
        {
            // The history plug-ins are loaded before the project opens, because the manager, the
            // builder and the group storage below come from them.
            PlugIn("Ralvatix.ObjectModel.AlarmServiceInterfaces", "Ralvatix.ObjectModel.HistoricalServiceInterfaces", "Ralvatix.ObjectModel.HistoricalService");
            DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
            var library = LocalProjectItem.Create("Lib", ProjectItemType.Library);
            Project.Instance.ProjectItems.Add(library);
            // A tag type with a double attribute Value (default 0.0) goes into the library, and
            // the object's tag T uses it.
            var type = new Ralvatix.ObjectModel.TagManaging.TagDescriptorType();
            type.AttributeDescriptors.Add(new Ralvatix.ObjectModel.AttributeManaging.AttributeDescriptor("Value", "Value", Ralvatix.Tools.AttributeValue.TypeCode.Double, 0.0));
            var typeNode = new TagDescriptorTypeTreeNode("Analog", type);
            library.GetTreeByTreeId(TagDescriptorTypeTree.TreeId).RootNode.Nodes.Add(typeNode);
            var item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            var taggedObject = TaggedObject.Create();
            taggedObject.TagDescriptors.Add(new Ralvatix.ObjectModel.TagManaging.TagDescriptor("T", typeNode.StoredObject));
            // node goes back through the out parameter so callers can set values on it.
            node = ObjectModelBuilder.AddTaggedObject(item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode, "Obj1", taggedObject);
            // prepare runs once the item exists and before the connection is added, so it can use
            // the item's Id.
            prepare(item);
            ((Ralvatix.ObjectModel.ConnectionManaging.StorageConnectionCollection)((Ralvatix.ObjectModel.ConnectionManaging.IConnectionManager)item.GetService(typeof(Ralvatix.ObjectModel.ConnectionManaging.IConnectionManager))).Connections)
                .Add(new Ralvatix.ObjectModel.ConnectionManaging.StorageConnection("Pg", storage, "", Ralvatix.ObjectModel.ConnectionManaging.ProviderType.PostgreSql));
            var manager = (Ralvatix.ObjectModel.HistoricalService.HistoricalManager)item.GetService(typeof(Ralvatix.ObjectModel.HistoricalServiceInterfaces.IHistoricalManager));
            // Group Db flushes every 200 ms.
            var builder = new Ralvatix.ObjectModel.HistoricalService.HistorySettingsGroupBuilder("Db") { FlushPeriod = TimeSpan.FromMilliseconds(200) };
            // The storage manager builds the group storage from the given GUID and a first group
            // made by the builder. The group created next from the same builder is the one
            // registered.
            builder.SettingsGroupStorage = Ralvatix.ObjectModel.HistoricalService.HistorySettingsGroupStorage.HistorySettingsGroupStorageManager.CreateStorage(new Guid("{20A0D381-C597-491B-A649-0BF75602C89F}"), builder.CreateSettingsGroup());
            var group = builder.CreateSettingsGroup();
            manager.HistorySettingsGroups.Add(group);
            // T.Value of Obj1 is registered in group Db.
            manager.HistorySources.Add(new Ralvatix.ObjectModel.HistoricalService.HistorySource(Ralvatix.ObjectModel.Binding.ObjectTreeNodeLocator.Create(node), "T", "Value", group.Id));
            // Save all runs before returning, so Play starts from a saved project.
            Invoke(UICommandsRegistrator.FileSaveAllCommandId);
            return group;
        }

        /// <summary>
        /// The same storage whose database the server refuses (a wrong password): Play (the group's storage does not open, its box is
        /// answered), Stop, File / Exit; afterwards the task queue thread that opening the group's storage started is not alive.
        /// </summary>
        public string[] ExitAfterPlayWithAnUnopenedPostgreSqlHistory(string folder)
        {
            var super = new Npgsql.NpgsqlConnectionStringBuilder(Environment.GetEnvironmentVariable("RALVATIX_PG_SUPERUSER") ?? "Host=localhost;Username=postgres;Password=postgres");
            // Connects to the postgres database as the superuser, but with "_wrong" appended to
            // the password, so the server refuses the connection and the storage cannot open.
            string storage = new Npgsql.NpgsqlConnectionStringBuilder { Host = super.Host, Port = super.Port, Database = "postgres", Username = super.Username, Password = super.Password + "_wrong" }.ConnectionString;
            var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            System.Threading.Thread queue = null;
            Timer timer = null;
            return RunInMainFrame(folder, file =>
            {
                // The prepare action does nothing here, so no trend storage is created.
                var group = AddPostgreSqlHistory(file, storage, item => { }, out ObjectTreeNode node);
                // Boxes are answered from before Play, which raises the box for the failed
                // opening.
                timer = AnswerBoxes();
                Invoke(UICommandsRegistrator.DebugPlayCommandId);
                Invoke(UICommandsRegistrator.DebugStopCommandId);
                // After Stop, the group storage's private task queue and its worker thread are
                // read by reflection; queue stays null if the task queue is missing.
                object tasks = typeof(Ralvatix.ObjectModel.HistoricalService.HistorySettingsGroupStorage.HistorySettingsGroupDataBaseStorage).GetField("m_taskQueue", flags).GetValue(group.HistorySettingsGroupStorage);
                queue = tasks == null ? null : (System.Threading.Thread)tasks.GetType().GetField("m_workerThread", flags).GetValue(tasks);
                Fact("queue", queue != null);
            }, file =>
            {
                timer.Stop();
                // "boxes" is the count of answered boxes, expected to be 1.
                Fact("boxes", m_boxes.Count);
                Fact("queueAlive", queue != null && queue.IsAlive);
            });
        }

        /// <summary>The connection-check threads the containers run now.</summary>
        private static IEnumerable<System.Threading.Thread> CheckThreads(IEnumerable<object> containers, System.Reflection.BindingFlags flags)
        {
            // The lock matches the watcher's, and ToList runs the lazy query inside it. Containers
            // without a connection timer, or whose timer has no worker thread, are left out.
            lock (containers)
                return containers.Select(container => container.GetType().GetField("m_connectionTimerThread", flags).GetValue(container))
                    .Where(timer => timer != null).Select(timer => (System.Threading.Thread)timer.GetType().GetField("m_workerThread", flags).GetValue(timer)).Where(thread => thread != null).ToList();
        }

        /// <summary>
        /// A scheme's "Data sources and parameters..." with an aggregate table added, saved, its description box focused; Play with the
        /// editor open (its fields greyed), File / Exit (its save question answered): no error box, the program ends.
        /// </summary>
        public string[] ExitWithDataSourcesEditor(string folder)
        {
            Timer timer = null;
            return RunInMainFrame(folder, file =>
            {
                PlugIn("Ralvatix.ObjectModel.AlarmServiceInterfaces", "Ralvatix.ObjectModel.HistoricalServiceInterfaces", "Ralvatix.ObjectModel.HistoricalService", "Ralvatix.ObjectModel.DataSources");
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                // AddScheme adds scheme S1; the scheme and the project are both saved before its
                // editor opens.
                var scheme = AddScheme("S1");
                scheme.Save();
                Project.Instance.Save();
                // The scheme's data-sources verb opens the editor, whose window is found by the
                // scheme's full name plus a fixed suffix.
                Ralvatix.Tools.ViewControllers.ViewController.GetViewController(scheme).DoVerb(Ralvatix.ObjectModel.ViewControllers.PresentationViewController.EditDataSourcesAndParametersVerbId);
                Application.DoEvents();
                var editor = (Control)Shell.Instance.GetWnd(scheme.FullName + "DataSourcesAndParametersCollectionsEditor").Editor;
                // Selecting the tree's first node lets the toolbar's first button add into it.
                AllControls(editor).OfType<TreeView>().First().SelectedNode = AllControls(editor).OfType<TreeView>().First().Nodes[0];
                // Clicking the toolbar's first item opens the add dialog, whose handler picks
                // "Aggregate table" in the new-object list and presses Ok.
                ModalDriver.Run(() => AllControls(editor).OfType<ToolStrip>().First(bar => bar.Name == "m_toolBar").Items[0].PerformClick(),
                    ModalDriver.On<AddNewItemDialog>(dialog =>
                    {
                        ModalDriver.Field<ListView>(ModalDriver.Field<Control>(dialog, "m_newObjectControl"), "_smartSelectionListView").Items.Cast<ListViewItem>().First(entry => entry.Text == "Aggregate table").Selected = true;
                        ModalDriver.Click(ModalDriver.Field<Button>(dialog, "m_OKButton"));
                    }));
                Application.DoEvents();
                // Boxes are answered from here on, including the save question at exit.
                timer = AnswerBoxes();
                Invoke(UICommandsRegistrator.FileSaveAllCommandId);
                // The description box is a private field of the data source editor found among the
                // editor's controls. It is focused so that Play meets the editor with that box
                // active.
                var description = ModalDriver.Field<TextBox>(AllControls(editor).First(control => control is Ralvatix.Tools.DataSources.Design.DataSourceDescriptorEditor), "_tbDescription");
                description.Focus();
                // Boxes noted before Play are dropped, so readOnlyBox looks only at boxes from
                // Play and from Exit.
                m_boxes.Clear();
                Invoke(UICommandsRegistrator.DebugPlayCommandId);
                // During Play the description box must be disabled.
                Fact("greyed", !description.Enabled);
            }, file =>
            {
                timer.Stop();
                // readOnlyBox is True if any noted text contains "read-only"; False is expected.
                Fact("readOnlyBox", m_boxes.Any(box => box.Contains("read-only")));
            });
        }

        /// <summary>
        /// A scheme with a text, saved, open in its tab: Play, a value shown on the text (as its animation puts one there), Stop, File / Exit
        /// answered No; afterwards the project's files are those Save all wrote (the item's event journal, which Play writes, aside).
        /// </summary>
        public string[] ExitAnsweredNoWithSchemeOpen(string folder)
        {
            // Maps each file under the project's folder, recursively, to its content as Base64 so
            // that contents compare as strings, and leaves out .events files. A file deleted after
            // the snapshot is not reported; only new or altered files are.
            Func<string, Dictionary<string, string>> files = file => Directory.GetFiles(Path.GetDirectoryName(file), "*", SearchOption.AllDirectories).Where(path => !path.EndsWith(".events"))
                .ToDictionary(path => path, path => Convert.ToBase64String(File.ReadAllBytes(path)));
            Dictionary<string, string> saved = null;
            return RunInMainFrame(folder, file =>
            {
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                var scheme = AddScheme("S1");
                var text = new Ralvatix.GraphicEngine.Primitives.RtfText { Text = "Design" };
                scheme.Mnemoscheme.Items.Add(text);
                var controller = Ralvatix.Tools.ViewControllers.ViewController.GetViewController(scheme);
                controller.DoVerb(controller.DefaultVerb);
                Invoke(UICommandsRegistrator.FileSaveAllCommandId);
                // The snapshot is taken right after Save all, before Play.
                saved = files(file);
                Invoke(UICommandsRegistrator.DebugPlayCommandId);
                // The text changes while the project is in Play.
                text.Text = "77.25";
                Invoke(UICommandsRegistrator.DebugStopCommandId);
                // Run returns how many times the No answer was given; the exit question is
                // expected once.
                Fact("asked", ModalDriver.Run(() => Shell.Instance.InvokeCommand(UICommandsRegistrator.FileExitCommandId), ModalDriver.Answer(DialogResult.No)));
            }, file => Fact("changed", string.Join(",", files(file).Where(pair => !saved.ContainsKey(pair.Key) || saved[pair.Key] != pair.Value).Select(pair => Path.GetFileName(pair.Key)))));
        }

        /// <summary>An object's Views tab after its list's per-user column settings hold a width below a column's minimum.</summary>
        public string[] NarrowSavedColumn(string folder)
        {
            Timer timer = null;
            return RunInMainFrame(folder, file =>
            {
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                var item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
                Project.Instance.ProjectItems.Add(item);
                ObjectModelBuilder.AddTaggedObject(item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode, "Tank", TaggedObject.Create());
                Project.Instance.Save();
                timer = AnswerBoxes();
                var window = ProjectWindow();
                var tree = AllControls(window.Control).OfType<TreeView>().First();
                // Expands the tree while pumping, until a node named Tank appears.
                ModalDriver.PumpUntil(() => { tree.ExpandAll(); return AllNodes(tree.Nodes).Any(n => n.Text == "Tank"); });
                tree.SelectedNode = AllNodes(tree.Nodes).First(n => n.Text == "Tank");
                Pump(1000);
                // The collection editor is found by its type name among the project window's
                // controls.
                var editor = AllControls(window.Control).First(control => control.GetType().Name == "CollectionEditorControl");
                var list = AllControls(editor).OfType<Ralvatix.ObjectModel.Trees.Design.CollectionEditorDataGridView>().First();
                var tabs = ModalDriver.Field<TD.SandDock.TabControl>(editor, "m_tabControl");
                // A tab is picked by the type of its Tag; First throws if no tab's Tag is of that
                // type.
                Func<Type, TD.SandDock.TabPage> page = filter => tabs.TabPages.OfType<TD.SandDock.TabPage>().First(p => filter.IsInstanceOfType(p.Tag));
                tabs.SelectedPage = page(typeof(Ralvatix.ObjectModel.ViewControllers.PresentationFilter));
                Pump(500);
                // The Views list's columns (the number column aside) narrowed below their minimum; the Tags tab saves their settings, the Views tab loads them.
                foreach (DataGridViewColumn column in list.Columns.Cast<DataGridViewColumn>().Skip(1))
                {
                    // MinimumWidth is lowered before Width so that a width of 2 is accepted.
                    // Skip(1) leaves the number column alone.
                    column.MinimumWidth = 2;
                    column.Width = 2;
                }
                tabs.SelectedPage = page(typeof(Ralvatix.ObjectModel.ViewControllers.TagDescriptorFilter));
                Pump(500);
                tabs.SelectedPage = page(typeof(Ralvatix.ObjectModel.ViewControllers.PresentationFilter));
                Pump(500);
                // "width" holds only if columns exist and each column past the number column has a
                // minimum above 2 again and a width at least that minimum. In other words, the
                // saved width of 2 was raised to the restored minimum.
                Fact("width", list.Columns.Count > 0 && list.Columns.Cast<DataGridViewColumn>().Skip(1).All(column => column.Width >= column.MinimumWidth && column.MinimumWidth > 2));
            }, file =>
            {
                timer.Stop();
                Fact("boxes", string.Join(",", m_boxes));
            });
        }

        /// <summary>A new library item, Save all; Play, Stop, Save all; File / Exit at once asks nothing.</summary>
        public string[] SaveAllThenExit(string folder)
        {
            Timer timer = null;
            return RunInMainFrame(folder, file =>
            {
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Lib", ProjectItemType.Library));
                var item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
                Project.Instance.ProjectItems.Add(item);
                ObjectModelBuilder.AddTaggedObject(item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode, "Tank", TaggedObject.Create());
                Invoke(UICommandsRegistrator.FileSaveAllCommandId);
                // IsDirty followed by Dirt(): "False" when nothing is left dirty, and "False
                // Item1" if only Item1 still is.
                Fact("afterLibrary", Project.Instance.IsDirty + Dirt());
                Invoke(UICommandsRegistrator.DebugPlayCommandId);
                Invoke(UICommandsRegistrator.DebugStopCommandId);
                Invoke(UICommandsRegistrator.FileSaveAllCommandId);
                Fact("afterPlay", Project.Instance.IsDirty + Dirt());
                // The timer starts only now, so only boxes from the exit are noted.
                timer = AnswerBoxes();
            }, file =>
            {
                timer.Stop();
                Fact("boxes", string.Join(",", m_boxes));
            });
        }

        /// <summary>File / New blank project (with the shared system library), a new item with an object, Create / New script (its editor opens; the save first compiles the item's script assembly), Save all; File / Exit at once asks nothing.</summary>
        public string[] SaveAllBlankProjectThenExit(string folder)
        {
            Timer timer = null;
            return RunInMainFrame(folder, file =>
            {
                // Copies the shared items kept beside the object model's assembly into the global
                // settings path, for the blank project's system library. File.Copy without
                // overwrite throws if a file of that name is already there.
                string shared = Path.Combine(Ralvatix.Tools.HostFramework.HostConfiguration.Instance.GlobalSettingsPath, "SharedProjectItems");
                Directory.CreateDirectory(shared);
                foreach (string sharedItem in Directory.GetFiles(Path.Combine(Path.GetDirectoryName(typeof(Project).Assembly.Location), "SharedProjectItems")))
                    File.Copy(sharedItem, Path.Combine(shared, Path.GetFileName(sharedItem)));
                // The new blank project dialog is pointed at the folder and confirmed with Ok.
                NewBlankProjectDialog(folder, dialog => ModalDriver.Click(ModalDriver.Field<Button>(dialog, "m_OKButton")));
                var item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
                Project.Instance.ProjectItems.Add(item);
                var taggedObject = TaggedObject.Create();
                ObjectModelBuilder.AddTaggedObject(item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode, "Obj1", taggedObject);
                // The script wizard adds S1 to the object and its editor opens; the pump lets the
                // editor settle before Save all.
                new NewScriptDescriptorWizard().Activate("S1", taggedObject);
                Pump(300);
                Invoke(UICommandsRegistrator.FileSaveAllCommandId);
                Fact("afterSave", Project.Instance.IsDirty + Dirt());
                timer = AnswerBoxes();
            }, file =>
            {
                timer.Stop();
                Fact("boxes", string.Join(",", m_boxes));
            });
        }

        /// <summary>An object with a tag, Save all; Play, a value given to the tag (its runtime writes it into the item's tag table), Stop; File / Exit.</summary>
        public string[] ExitAfterPlayWithATagsValue(string folder)
        {
            return RunInMainFrame(folder, file =>
            {
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                var library = LocalProjectItem.Create("Lib", ProjectItemType.Library);
                Project.Instance.ProjectItems.Add(library);
                // The attribute is added after the type node is in the library tree, and the tag
                // after the object is in the item's tree.
                var typeNode = new TagDescriptorTypeTreeNode("Analog", new Ralvatix.ObjectModel.TagManaging.TagDescriptorType());
                library.GetTreeByTreeId(TagDescriptorTypeTree.TreeId).RootNode.Nodes.Add(typeNode);
                typeNode.StoredObject.AttributeDescriptors.Add(new Ralvatix.ObjectModel.AttributeManaging.AttributeDescriptor("Value", Ralvatix.Tools.AttributeValue.TypeCode.Double));
                var item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
                Project.Instance.ProjectItems.Add(item);
                var taggedObject = TaggedObject.Create();
                var node = ObjectModelBuilder.AddTaggedObject(item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode, "Tank", taggedObject);
                taggedObject.TagDescriptors.Add(new Ralvatix.ObjectModel.TagManaging.TagDescriptor("T", typeNode.StoredObject));
                Invoke(UICommandsRegistrator.FileSaveAllCommandId);
                Invoke(UICommandsRegistrator.DebugPlayCommandId);
                ((ITaggedObjectTreeNode)node).DataAccess.SetValue("T", "Value", new Ralvatix.Tools.AttributeValue(2.5));
                Invoke(UICommandsRegistrator.DebugStopCommandId);
                // asked counts the No answers given at exit; 0 is expected.
                Fact("asked", ModalDriver.Run(() => Shell.Instance.InvokeCommand(UICommandsRegistrator.FileExitCommandId), ModalDriver.Answer(DialogResult.No)));
            });
        }

        /// <summary>An object's analytical chart open in its tab, Save all; Play, the chart toolbar's Light pen pushed, Stop; File / Exit.</summary>
        public string[] ExitAfterPlayWithTheLightPen(string folder)
        {
            return RunInMainFrame(folder, file =>
            {
                PlugIn("Ralvatix.ObjectModel.AlarmServiceInterfaces", "Ralvatix.ObjectModel.HistoricalServiceInterfaces", "Ralvatix.ObjectModel.HistoricalService", "Ralvatix.ObjectModel.TimeSeriesAnalysis");
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                var item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
                Project.Instance.ProjectItems.Add(item);
                var taggedObject = TaggedObject.Create();
                ObjectModelBuilder.AddTaggedObject(item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode, "Obj1", taggedObject);
                // The first analytical chart wizard among the presentation wizards adds chart C1
                // to the object.
                WizardBase.GetWizards(NewPresentationWizard.WizardCategory).OfType<Ralvatix.ObjectModel.TimeSeriesAnalysis.Wizards.AnaliticalChartWizard>().First().AddItem("C1", taggedObject);
                Invoke(UICommandsRegistrator.FileSaveAllCommandId);
                // The project opened again from its files, as a new start does (its close asks: the saved chart keeps a flag).
                ModalDriver.Run(() => DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file }), ModalDriver.Answer(DialogResult.No));
                // The chart is looked up again in the reopened project, by item, object node and
                // presentation name, and opened with its default verb.
                var controller = Ralvatix.Tools.ViewControllers.ViewController.GetViewController(((TaggedObjectHolderTreeNode)Project.Instance.ProjectItems.Cast<IProjectItem>()
                    .First(i => i.Name == "Item1").GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode.Nodes["Obj1"]).StoredObject.Presentations["C1"]);
                controller.DoVerb(controller.DefaultVerb);
                Invoke(UICommandsRegistrator.DebugPlayCommandId);
                // Single requires exactly one analytical trend control in the main frame; its
                // light pen is switched on.
                AllControls(Shell.Instance.MainFrame).OfType<Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.Design.AnaliticalTrendUnitControl>().Single().SetLightPen(true);
                Invoke(UICommandsRegistrator.DebugStopCommandId);
                Fact("asked", ModalDriver.Run(() => Shell.Instance.InvokeCommand(UICommandsRegistrator.FileExitCommandId), ModalDriver.Answer(DialogResult.No)));
            });
        }

        private static string Dirt()
        {
            // Joins the names of items whose persistence service reports IsDirty, each preceded by
            // a space, so appended to a bool the result reads "False Item1". An item without the
            // service gives null, which is not == true, so it is skipped.
            return string.Join("", Project.Instance.ProjectItems.Cast<IProjectItem>()
                .Where(item => ((Ralvatix.Tools.IPersistenceService)item.GetService(typeof(Ralvatix.Tools.IPersistenceService)))?.IsDirty == true)
                .Select(item => " " + item.Name));
        }
    }
}

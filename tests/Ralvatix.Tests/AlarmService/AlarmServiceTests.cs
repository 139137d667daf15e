/*
 * Runs the alarm service inside the host and checks what it does. Most tests pass a scenario name
 * to an AlarmServiceHostRunner created in a separate AppDomain. The runner starts the host over a
 * temporary folder made for that test, runs the private method whose name matches the scenario,
 * and records string facts that the test then asserts on. The scenarios create a one-item project
 * and leave design mode so the item's store accepts events. They flush, then read the events back
 * through the helper, the TCP remoting server, CSV and XML exports and a report data source. Three
 * tests use filter conditions and export name templates directly, without a host.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using Ralvatix.GraphicEngine.Algorithms;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.AlarmService;
using Ralvatix.ObjectModel.AlarmService.EventStorage;
using Ralvatix.ObjectModel.AlarmService.FileExport;
using Ralvatix.ObjectModel.AlarmService.Filtration;
using Ralvatix.ObjectModel.AlarmService.GraphicalElement;
using Ralvatix.ObjectModel.AlarmService.RemotingWork;
using Ralvatix.ObjectModel.AlarmService.Verification;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Server;
using Ralvatix.Tools;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.Tools.ViewControllers;
using Xunit;
using EventType = Ralvatix.Tools.Alarms.EventType;

namespace Ralvatix.Tests.AlarmService
{
    /// <summary>
    /// The alarm service as the host loads it: each test runs the real ApplicationHost in an AppDomain of its own
    /// with the initializers of Ralvatix.Tools, Ralvatix.DataBase, Ralvatix.ObjectModel and
    /// Ralvatix.ObjectModel.AlarmService, creates a project with one item and works through the item's alarm manager.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class AlarmServiceTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own folder. The "N"
        /// format writes the Guid as 32 hex digits with no dashes, which keeps the folder name
        /// plain.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "alarms-" + Guid.NewGuid().ToString("N"));

        public AlarmServiceTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // The recursive delete also removes the events store and the export files the
            // scenarios write under this folder.
            Directory.Delete(folder, true);
        }

        private IDictionary<string, string> Run(string scenario)
        {
            // The lambda runs inside the runner's domain with the folder and scenario name. Only
            // the recorded facts come back, which is why every assertion compares strings, for
            // example "True" for a recorded bool.
            return HostRunner.InDomain<AlarmServiceHostRunner>(runner => runner.Run(folder, scenario));
        }

        [Fact]
        public void InitializerRegistersManagerControllersAlgorithmsServerAndWizards()
        {
            IDictionary<string, string> facts = Run("Registration");

            // "init" holds what StartHost returned. Every scenario records it before it runs.
            Assert.Equal("True", facts["init"]);
            Assert.Equal("AlarmManager", facts["itemService"]);
            Assert.Equal("AlarmManagerViewController", facts["controller"]);
            Assert.Equal("EventViewer", facts["eventViewerId"]);
            Assert.Equal("True", facts["algorithms"]);
            Assert.Equal("True", facts["alarmServer"]);
            // The count covers only the DataSourceDescriptorWizard wizards defined in the alarm
            // manager's own assembly, not wizards from other assemblies.
            Assert.Equal("3", facts["dataSourceWizards"]);
            Assert.Equal("True", facts["soundLibrary"]);
        }

        [Fact]
        public void ScriptCallTheAlarmServiceRefusesIsTracedUnderAlarmServiceAndRethrown()
        {
            // The helper is handed a plain object instead of a project item. The same exception
            // type must both come out of the call and reach the alarm service's trace as the only
            // traced payload.
            IDictionary<string, string> facts = Run("HelperError");

            Assert.Equal("ArgumentException", facts["thrown"]);
            Assert.Equal("ArgumentException", facts["traced"]);
        }

        [Fact]
        public void RuntimeStoresSentEventsAndReadsThemBackFilteredExportedInAReportAndAfterARestart()
        {
            IDictionary<string, string> facts = Run("EventsStore");

            Assert.Equal("True", facts["readerInDesignMode"]);
            // Messages are sorted before they are joined, so storage order does not matter. The
            // project-open event is stored next to the two sent events.
            Assert.Equal("Hello 1;Hello 2;Open project: P", facts["read"]);
            // With a start after the end and a limit of 1, only the newest event comes back. That
            // is "Hello 2", whose time was set 5 ms ahead of the sending time.
            Assert.Equal("Hello 2", facts["last"]);
            Assert.Equal("Hello 2", facts["filtered"]);
            Assert.Equal("0", facts["filteredNone"]);
            Assert.Equal("True", facts["latestTimeStamp"]);
            Assert.Equal("True", facts["csv"]);
            Assert.Equal("True", facts["xml"]);
            // Switching design mode on and then off again adds a close event and a second open
            // event. The events stored before the switch are still readable.
            Assert.Equal("Close project: P;Hello 1;Hello 2;Open project: P;Open project: P", facts["reopened"]);
            Assert.Equal("2", facts["reportColumns"]);
            // Each report row is "message/severity" for the two columns added in that order. The
            // severities 500 and 700 are the ones sent with the events.
            Assert.Equal("Hello 1/500;Hello 2/700;Open project: P/500", facts["report"]);
        }

        /// <summary>The free-space rule: on a root drive of 500 MB free or less the store's flush is refused, and an event says so.</summary>
        [Fact]
        public void AStoreOnADriveWithoutFreeSpaceRefusesItsFlush_AWarningEventNamesTheDrive()
        {
            // When RerunOnASmallRoot returns true, this run asserts nothing and returns at once.
            // It is handed the full name of this test method.
            if (HostRunner.RerunOnASmallRoot(GetType().FullName + "." + nameof(AStoreOnADriveWithoutFreeSpaceRefusesItsFlush_AWarningEventNamesTheDrive)))
                return;
            IDictionary<string, string> facts = Run("NoFreeSpace");

            // The refused flush does not lose "Hello". The warning event names the root drive "/".
            Assert.Equal("Hello;Not free space on drive: /;Open project: P", facts["read"]);
        }

        [Fact]
        public void AlarmServerServesEventsOverLoopbackTcp_ReleasesItsIdlePooledRegistrator()
        {
            IDictionary<string, string> facts = Run("Remoting");

            Assert.Equal("True", facts["bytes"]);
            // The event registered through the proxy lands in the same store that
            // AlarmServiceHelper reads.
            Assert.Equal("Open project: P;Remote hello", facts["stored"]);
            Assert.Equal("True", facts["timeStamps"]);
            Assert.Equal("Types", facts["typesDictionary"]);
            // A leasing tick right after use keeps the item's registrator in the pool.
            Assert.Equal("1", facts["pooledAfterUse"]);
            // Once the last use is 31 s old, the tick removes the entry (count 0) and the entry
            // reports itself inactive.
            Assert.Equal("0:False", facts["pooledWhenIdle"]);
            // Registering again after the release still stores the event, so a fresh registrator
            // must have been set up for the item.
            Assert.Equal("Again;Open project: P;Remote hello", facts["registeredAfterRelease"]);
            Assert.Equal("0:False", facts["readerAfterRead"]);
            Assert.Equal("0:False", facts["readerWhenIdle"]);
        }

        [Fact]
        public void DictionariesSurviveSaveAndReopen_GroupsRuleReportsEventsOfUnknownGroups()
        {
            IDictionary<string, string> facts = Run("Dictionaries");

            Assert.Equal("Alarm group", facts["group"]);
            Assert.Equal("Level", facts["type"]);
            Assert.Equal("Pump {0} failed", facts["event"]);
            Assert.Equal("0", facts["troublesValid"]);
            // Event 11 has a group key that is not in the groups dictionary, so the rule reports
            // exactly one trouble.
            Assert.Equal("1", facts["troublesInvalid"]);
            Assert.Equal("Alarm group", facts["reopenedGroup"]);
            Assert.Equal("Open project: P;Pump 7 failed", facts["dictionaryEvent"]);
        }

        [Fact]
        public void ComplexConditionJoinsItsConditionsByUnification_MaskMatchesWildcards()
        {
            // The masks use wildcards: "*" matches any run of characters and "?" matches exactly
            // one, so "Tank?" matches "Tank1" but not "Valve".
            var first = new MessageFilterCondition { Mask = "Pump*" };
            var second = new SourceIDFilterCondition { Mask = "Tank?" };
            var pumpOnTank = new EventNotificationStub { Message = "Pump failed", SourceID = "Tank1" };
            var pumpOnValve = new EventNotificationStub { Message = "Pump failed", SourceID = "Valve" };

            // With false as the second argument, every condition must pass. Both masks match
            // pumpOnTank.
            Assert.True(new ComplexFilterCondition(new IFilterCondition[] { first, second }, false).Filter(pumpOnTank));
            // pumpOnValve passes the message mask but fails the source mask, so the condition set
            // as false rejects it.
            Assert.False(new ComplexFilterCondition(new IFilterCondition[] { first, second }, false).Filter(pumpOnValve));
            // With true, one passing condition is enough, so the message mask alone lets
            // pumpOnValve through.
            Assert.True(new ComplexFilterCondition(new IFilterCondition[] { first, second }, true).Filter(pumpOnValve));
            // An empty condition list rejects nothing.
            Assert.True(new ComplexFilterCondition(new IFilterCondition[0], false).Filter(pumpOnValve));
            // A message condition with no mask set also rejects nothing.
            Assert.True(new MessageFilterCondition().Filter(pumpOnValve));
            Assert.False(new MessageFilterCondition { Mask = "Valve*" }.Filter(pumpOnValve));
        }

        /// <summary>A group condition whose group has since left the groups dictionary still opens its editor.</summary>
        [Fact]
        public void GroupConditionOfAGroupGoneFromTheDictionaryStillGivesItsEditor()
        {
            // The dictionary holds only group 1. The condition below refers to group 2, which the
            // dictionary lacks.
            var manager = new AlarmManager();
            manager.GroupsDictionary.Add(1, "A", 1);
            var condition = new EventGroupFilterCondition();
            condition.EventGroups.Add(2, new DictionaryEventGroup("Gone", 1));

            // The editor is a WinForms control, so it is built on the UI thread and disposed
            // there.
            UiThread.Run(delegate
            {
                using (System.Windows.Forms.Control editor = condition.GetFilterConditionControl(manager, 300, null))
                    Assert.NotNull(editor);
            });
        }

        [Fact]
        public void ExportNameTemplateFillsItsPartsAndCleansTimeSeparators()
        {
            // Each template part is turned into its description. The parts are picked by substring
            // ("Name", "Year") or by the exact text "[Time]".
            string[] parts = FileExportUtilities.FileExportNameTemplateParts.Select(FileExportUtilities.GetNameTemplatePartFormDescription).ToArray();
            string name = parts.First(part => part.Contains("Name"));
            string year = parts.First(part => part.Contains("Year"));
            string time = parts.First(part => part == "[Time]");
            // For "Report" at 14:05:09 on 2024-05-06, the name begins "Report_2024_". The time
            // part must not contain ':', which is not allowed in a file name.
            string result = FileExportUtilities.GenerateNameFromTemplate(name + "_" + year + "_" + time, "Report", new DateTime(2024, 5, 6, 14, 5, 9));
            Assert.StartsWith("Report_2024_", result);
            Assert.DoesNotContain(":", result);
        }
    }

    /// <summary>
    /// A plain event for the filter conditions.
    /// </summary>
    [Serializable]
    public class EventNotificationStub : IEventNotification
    {
        public DateTime TimeStamp { get; set; }
        public object ClientHandle { get { return null; } }
        public string SourceID { get; set; }
        public DateTime Time { get; set; }
        public string Message { get; set; }
        public EventType EventType { get; set; }
        public int EventCategory { get; set; }
        public string EventCategoryName { get; set; }
        public int Severity { get; set; }
        public string ConditionName { get; set; }
        public string SubConditionName { get; set; }
        public List<EventAttribute> Attributes { get { return null; } }
        public ChangeMask ChangeMask { get; set; }
        public NewState NewState { get; set; }
        public int Quality { get; set; }
        public bool AckRequired { get; set; }
        public DateTime ActiveTime { get; set; }
        public int Cookie { get; set; }
        public string ActorID { get; set; }
        public int EventGroup { get; set; }

        /// <summary>
        /// MemberwiseClone makes a shallow copy. Every member here is a string, a value type or a
        /// getter that returns null, so nothing is shared between the copy and the original.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }

    /// <summary>
    /// Runs inside the host's domain. Run starts the host and then runs one scenario. Each scenario
    /// builds its own project and records facts under the keys the tests assert on.
    /// </summary>
    public class AlarmServiceHostRunner : HostRunner
    {
        /// <summary>
        /// Collects the troubles that Rule.Check reports. Each instance gets a fresh Guid.
        /// </summary>
        protected sealed class Troubles : TroubleGroup
        {
            public Troubles() : base(Guid.NewGuid())
            {
            }

            public override string Name
            {
                get { return "Alarm manager"; }
            }
        }

        public string[] Run(string folder, string scenario)
        {
            // The host is started over the test folder with the alarm service assemblies and the
            // assemblies it depends on. Success or failure is recorded as "init" before the
            // scenario runs.
            Fact("init", StartHost(folder, "AlarmService", "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel", "Ralvatix.ObjectModel.AlarmService"));

            return RunScenario(folder, scenario);
        }

        /// <summary>
        /// Creates the project at the given file and adds one normal item, "Item1". That name shows
        /// up later in window and tab titles.
        /// </summary>
        protected static LocalProjectItem CreateProject(string file)
        {
            Project.Create(file);
            LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            return item;
        }

        private static string Messages(IEnumerable<IEventNotification> events)
        {
            // Messages are sorted with the default string comparer and joined with ";". An empty
            // sequence gives an empty string.
            return string.Join(";", events.Select(e => e.Message).OrderBy(m => m));
        }

        private void Registration(string folder, string file)
        {
            LocalProjectItem item = CreateProject(file);
            // The item itself hands out its alarm manager. The test expects the concrete
            // AlarmManager type.
            var manager = item.GetService(typeof(IAlarmManager));
            Fact("itemService", manager.GetType().Name);
            Fact("controller", ViewController.GetViewController(manager).GetType().Name);
            Fact("eventViewerId", ObjectFactory.GetIdFromType(typeof(EventViewer)));
            // Both the events protocol algorithm and the alarm log algorithm must be registered.
            Fact("algorithms", AlgorithmsRegistry.Algorithms.Any(a => a.GetType().Name == "AlgorithmEventsProtocol")
                && AlgorithmsRegistry.Algorithms.Any(a => a.GetType().Name == "AlgorithmAlarmLog"));
            Fact("alarmServer", new ProjectServer().GetService(typeof(AlarmServer)) is AlarmServer);
            Fact("dataSourceWizards", Ralvatix.ObjectModel.Wizards.WizardBase.GetWizards("DataSourceDescriptorWizard")
                .Count(w => w.GetType().Assembly == typeof(AlarmManager).Assembly));
            Fact("soundLibrary", PathMacroses.Macroses["%SoundLibrary%"].EndsWith("SoundLibrary"));
        }

        /// <summary>
        /// Keeps only the payloads passed to TraceData. Write and WriteLine are abstract in
        /// TraceListener, so they must be overridden, and they do nothing here.
        /// </summary>
        private sealed class Listener : System.Diagnostics.TraceListener
        {
            public readonly List<object> Data = new List<object>();

            public override void TraceData(System.Diagnostics.TraceEventCache eventCache, string source, System.Diagnostics.TraceEventType eventType, int id, object data)
            {
                Data.Add(data);
            }

            public override void Write(string message)
            {
            }

            public override void WriteLine(string message)
            {
            }
        }

        private void HelperError(string file)
        {
            // 020's helper behind the facade finds no alarm manager for a client that is no project item.
            var listener = new Listener();
            // The listener is attached before the call so it catches whatever the alarm service
            // traces while the call fails.
            AlarmServiceLog.Trace.Listeners.Add(listener);
            try
            {
                AlarmServiceHelper.SendSimpleEvent(new object(), "Source1", 1, 500, "Hello");
                Fact("thrown", "none");
            }
            catch (Exception e)
            {
                Fact("thrown", e.GetType().Name);
            }
            // Lists the type name of each traced payload, joined with commas. The test expects
            // exactly one.
            Fact("traced", string.Join(",", listener.Data.Select(d => d.GetType().Name)));
        }

        private void EventsStore(string folder, string file)
        {
            LocalProjectItem item = CreateProject(file);
            var manager = (AlarmManager)item.GetService(typeof(IAlarmManager));
            manager.EventsHistorySettings.FilePath = Path.Combine(folder, "events");
            try
            {
                // In design mode the manager refuses a sync reader with InvalidOperationException.
                // The fact records whether that refusal happened.
                manager.GetEventSyncReader();
                Fact("readerInDesignMode", false);
            }
            catch (InvalidOperationException)
            {
                Fact("readerInDesignMode", true);
            }

            // Leaving design mode opens the item's event store. That is where the "Open project"
            // event comes from.
            Project.Instance.IsDesignMode = false;
            // The read window starts one second back, so events stamped at the current time fall
            // inside it.
            DateTime start = DateTime.UtcNow.AddSeconds(-1);
            AlarmServiceHelper.SendSimpleEvent(item, "Source1", 1, 500, "Hello 1");
            AlarmServiceHelper.SendSimpleEventEx(item, "Source2", 1, 700, DateTime.UtcNow.AddMilliseconds(5), "Hello 2");
            // Events become readable only after a flush.
            manager.Flush();

            Fact("read", Messages(AlarmServiceHelper.ReadEvents(item, start, DateTime.UtcNow.AddSeconds(1))));
            Fact("last", Messages(AlarmServiceHelper.ReadEvents(item, DateTime.UtcNow.AddSeconds(1), DateTime.MinValue, 1, null)));
            // The mask "*2" on the source ID keeps only events from "Source2".
            Fact("filtered", Messages(AlarmServiceHelper.ReadEvents(item, start, DateTime.UtcNow.AddSeconds(1), 0,
                new IEventNotificationFilter[] { new SourceIDFilterCondition { Mask = "*2" } })));
            Fact("filteredNone", AlarmServiceHelper.ReadEvents(item, start, DateTime.UtcNow.AddSeconds(1), 0,
                new IEventNotificationFilter[] { new MessageFilterCondition { Mask = "Bye*" } }).Length);
            // The reader is disposed after the timestamp check. Its latest time must not be
            // earlier than the window start.
            using (IEventSyncReader reader = manager.GetEventSyncReader())
                Fact("latestTimeStamp", reader.GetLatestEventTimeStamp() >= start);

            string csv = Path.Combine(folder, "events.csv");
            AlarmServiceHelper.ExportEvents(item, csv, ExportFileFormats.Csv, null);
            Fact("csv", File.ReadAllText(csv).Contains("Hello 2"));
            string xml = Path.Combine(folder, "events.xml");
            AlarmServiceHelper.ExportEvents(item, start, DateTime.UtcNow.AddSeconds(1), xml, ExportFileFormats.Xml, null);
            // The XML export holds three Event elements: the two sent events and the open event.
            Fact("xml", System.Xml.Linq.XDocument.Load(xml).Root.Elements("Event").Count() == 3);

            // Columns are named by their display names. Message is added first and Severity
            // second, so r[0] and r[1] below are message and severity.
            var report = new Ralvatix.ObjectModel.AlarmService.DataSources.EventsReport.EventsReportDataSourceDescriptor("Events", item);
            report.NameOfColumns.Add(ColumnType.Message.GetDisplayName());
            report.NameOfColumns.Add(ColumnType.Severity.GetDisplayName());
            report.StartDateTime = start;
            report.EndDateTime = DateTime.UtcNow.AddSeconds(1);
            System.Data.DataTable table = report.CreateDataSource(null).QueryTable(
                new Ralvatix.Tools.Parameters.ParameterValuesCollection(new List<Ralvatix.Tools.Parameters.ParameterValue>()));
            Fact("reportColumns", table.Columns.Count);
            Fact("report", string.Join(";", table.Rows.Cast<System.Data.DataRow>().Select(r => r[0] + "/" + r[1]).OrderBy(m => m)));

            // The round trip through design mode closes the store and opens it again.
            Project.Instance.IsDesignMode = true;
            Project.Instance.IsDesignMode = false;
            Fact("reopened", Messages(AlarmServiceHelper.ReadEvents(item, start, DateTime.UtcNow.AddSeconds(1))));
            // The project is put back in design mode, as every scenario that leaves it does at its
            // end.
            Project.Instance.IsDesignMode = true;
        }

        private void NoFreeSpace(string folder, string file)
        {
            LocalProjectItem item = CreateProject(file);
            var manager = (AlarmManager)item.GetService(typeof(IAlarmManager));
            manager.EventsHistorySettings.FilePath = Path.Combine(folder, "events");
            Project.Instance.IsDesignMode = false;
            DateTime start = DateTime.UtcNow.AddSeconds(-1);
            AlarmServiceHelper.SendSimpleEvent(item, "Source1", 1, 500, "Hello");
            manager.Flush();
            Fact("read", Messages(AlarmServiceHelper.ReadEvents(item, start, DateTime.UtcNow.AddSeconds(1))));
            Project.Instance.IsDesignMode = true;
        }

        private void Remoting(string folder, string file)
        {
            LocalProjectItem item = CreateProject(file);
            var manager = (AlarmManager)item.GetService(typeof(IAlarmManager));
            manager.EventsHistorySettings.FilePath = Path.Combine(folder, "events");
            manager.TypesDictionary.Add(1, "Types", System.Drawing.Color.Black, System.Drawing.Color.White);
            Project.Instance.IsDesignMode = false;

            // Port 0 lets the system choose a free port. That port is read back from the channel
            // URIs below.
            var channel = new TcpChannel(0);
            ChannelServices.RegisterChannel(channel, false);
            var server = new AlarmServer();
            // Publishes this server instance under "AlarmServer.rem". Calls through the proxy
            // reach this instance, whose private pools are inspected below.
            RemotingServices.Marshal(server, "AlarmServer.rem");
            try
            {
                int port = new Uri(((ChannelDataStore)channel.ChannelData).ChannelUris[0]).Port;
                var proxy = (AlarmServer)Activator.GetObject(typeof(AlarmServer), "tcp://localhost:" + port + "/AlarmServer.rem");
                DateTime start = DateTime.UtcNow.AddSeconds(-1);
                // The event is sent for the item by its Id. The stub travels by value because it
                // is serializable.
                proxy.RegisterEvent(item.Id, new EventNotificationStub
                {
                    TimeStamp = DateTime.UtcNow, Time = DateTime.UtcNow, Message = "Remote hello", SourceID = "Client",
                    EventType = EventType.Simple, Severity = 500, EventCategory = 1
                });
                manager.Flush();
                // The later time comes first and the limit is 10. The fact only checks that some
                // bytes came back.
                byte[] bytes = proxy.ReadEvents(item.Id, DateTime.UtcNow.AddSeconds(1), start, 10, true, null);
                Fact("bytes", bytes != null && bytes.Length > 0);
                Fact("stored", Messages(AlarmServiceHelper.ReadEvents(item, start, DateTime.UtcNow.AddSeconds(1))));
                // Two timestamps are expected: the open event and "Remote hello".
                Fact("timeStamps", proxy.ReadEventTimeStamps(item.Id, start, DateTime.UtcNow.AddSeconds(1), 0, true, null).Length == 2);
                Fact("typesDictionary", proxy.GetTypesDictionary(item.Id).GetType(1).Name);

                // The pooled registrator of the item, released by the server's leasing tick once idle over 30 s: the tick's handler
                // is run at once (its timer's period is 30 s) after a fresh use, and again after the entry's last use is set 31 s back.
                const System.Reflection.BindingFlags Private = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
                // The private pools are read by their field names, so a rename of these fields
                // breaks the test.
                var pool = (System.Collections.IDictionary)typeof(AlarmServer).GetField("_eventRegistratorEntries", Private).GetValue(server);
                System.Reflection.MethodInfo tick = typeof(AlarmServer).GetMethod("OnLeasingTimer", Private);
                // The entry is taken before the ticks so its IsActive can still be read after the
                // pool drops it.
                object entry = pool[item.Id];
                tick.Invoke(server, new object[] { null, EventArgs.Empty });
                Fact("pooledAfterUse", pool.Count);
                // The last access time is set 31 s back, past the 30 s idle limit. The next tick
                // then treats the entry as idle.
                entry.GetType().BaseType.GetField("m_lastAccessTime", Private).SetValue(entry, DateTime.UtcNow.AddSeconds(-31));
                tick.Invoke(server, new object[] { null, EventArgs.Empty });
                Fact("pooledWhenIdle", pool.Count + ":" + entry.GetType().GetProperty("IsActive").GetValue(entry));
                proxy.RegisterEvent(item.Id, new EventNotificationStub { TimeStamp = DateTime.UtcNow, Time = DateTime.UtcNow, Message = "Again", SourceID = "Client" });
                manager.Flush();
                Fact("registeredAfterRelease", Messages(AlarmServiceHelper.ReadEvents(item, start, DateTime.UtcNow.AddSeconds(1))));

                // The pooled event reader that a latest-time poll leaves (polls within 3 s reuse its time): released by a read
                // that takes it, and by an idle tick.
                var readers = (System.Collections.IDictionary)typeof(AlarmServer).GetField("_syncReaderEntries", Private).GetValue(server);
                // The latest-time poll leaves a pooled reader for the item.
                proxy.GetLatestEventTimeStampAsync(item.Id);
                object reader = readers[item.Id];
                // A read for the item takes the pooled reader and releases it.
                proxy.ReadEvents(item.Id, start, DateTime.UtcNow.AddSeconds(1), 10, true, null);
                Fact("readerAfterRead", readers.Count + ":" + reader.GetType().GetProperty("IsActive").GetValue(reader));
                ((System.Collections.IDictionary)typeof(AlarmServer).GetField("m_lastEventTimeStampFoProjItem", Private).GetValue(server)).Clear();
                // The server's per-item cache of the last timestamp was cleared above, so this
                // poll cannot reuse a recent time. It opens a new reader, which the idle tick must
                // then release.
                proxy.GetLatestEventTimeStampAsync(item.Id);
                reader = readers[item.Id];
                reader.GetType().BaseType.GetField("m_lastAccessTime", Private).SetValue(reader, DateTime.UtcNow.AddSeconds(-31));
                tick.Invoke(server, new object[] { null, EventArgs.Empty });
                Fact("readerWhenIdle", readers.Count + ":" + reader.GetType().GetProperty("IsActive").GetValue(reader));
            }
            finally
            {
                // Disconnecting the server and unregistering the channel stop remoting access
                // after the scenario. Design mode is restored even if a step threw.
                RemotingServices.Disconnect(server);
                ChannelServices.UnregisterChannel(channel);
                Project.Instance.IsDesignMode = true;
            }
        }

        private void Dictionaries(string folder, string file)
        {
            LocalProjectItem item = CreateProject(file);
            var manager = (AlarmManager)item.GetService(typeof(IAlarmManager));
            // Type 3 and group 2 are the keys that event 10 refers to.
            manager.TypesDictionary.Add(3, "Level", System.Drawing.Color.Red, System.Drawing.Color.White);
            manager.GroupsDictionary.Add(2, "Alarm group", 1);
            manager.EventsDictionary.Add(10, "Pump {0} failed", 3, 800, 2);
            Fact("group", manager.GroupsDictionary.GetEventGroup(2).Name);
            Fact("type", manager.TypesDictionary.GetType(3).Name);
            Fact("event", manager.EventsDictionary.GetEvent(10).Message);

            var rule = new EventsDictionaryGroupsValidRule();
            // Check is not public, so it is found on Rule and invoked through reflection.
            System.Reflection.MethodInfo check = typeof(Rule).GetMethod("Check", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            var valid = new Troubles();
            check.Invoke(rule, new object[] { manager, valid });
            Fact("troublesValid", valid.Troubles.Count);
            // Event 11 differs from event 10 only in its last argument: 0 instead of the group key
            // 2.
            manager.EventsDictionary.Add(11, "Orphan", 3, 800, 0);
            var invalid = new Troubles();
            check.Invoke(rule, new object[] { manager, invalid });
            Fact("troublesInvalid", invalid.Troubles.Count);
            // The event is removed so the project saved below holds only valid dictionary entries.
            manager.EventsDictionary.Remove(11);

            // The Id is kept so the item can be found again after the project is disposed and
            // reopened.
            Guid itemId = item.Id;
            Project.Instance.Save();
            Project.Instance.Dispose();
            Project.Open(file);
            IProjectItem reopened = Project.Instance.ProjectItems[itemId];
            var reopenedManager = (AlarmManager)reopened.GetService(typeof(IAlarmManager));
            Fact("reopenedGroup", reopenedManager.GroupsDictionary.GetEventGroup(2).Name);

            reopenedManager.EventsHistorySettings.FilePath = Path.Combine(folder, "events");
            Project.Instance.IsDesignMode = false;
            DateTime start = DateTime.UtcNow.AddSeconds(-1);
            // Event 10 is sent with 7 as its argument, so "Pump {0} failed" is stored as "Pump 7
            // failed".
            AlarmServiceHelper.SendSimpleEvent(reopened, "Pumps", 10, 7);
            reopenedManager.Flush();
            Fact("dictionaryEvent", Messages(AlarmServiceHelper.ReadEvents(reopened, start, DateTime.UtcNow.AddSeconds(1))));
            Project.Instance.IsDesignMode = true;
        }
    }
}

/*
 * Serves a project with a raised level alarm from a separate AppDomain and drives the web worker
 * against it. Each test creates the served domain with the current setup, creates
 * AlarmServedRunner there through a proxy and calls ServeWithAlarm, which returns the item's id
 * once the alarm is active or Guid.Empty if it never becomes active.
 * WebControlProcessTests.WithWorker then runs a WebWorkerAlarmClient method against the tcp URI
 * built from the port and ProjectServer.RemotingId, and its facts come back as a dictionary. The
 * served domain is unloaded in finally. The same runner and client feed both the active-alarms
 * test and the events-journal test.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Ralvatix.ObjectModel;
using Ralvatix.Tools;
using Ralvatix.ObjectModel.ConditionManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Lib.Events;
using Ralvatix.Tests.WebControl;
using Xunit;

namespace Ralvatix.Tests.Programs
{
    /// <summary>
    /// The web worker (056) against a served project with a raised level alarm: its active-alarms handler lists the alarm
    /// and acknowledges it on the project.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class WebWorkerAlarmTests : IDisposable
    {
        /// <summary>
        /// Unique per test instance and deleted recursively on dispose, with the served project and
        /// its events history inside.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "webalarm-" + Guid.NewGuid().ToString("N"));

        public WebWorkerAlarmTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ActiveAlarmIsListedThenAcknowledgedWithItsComment()
        {
            // The port is chosen here and passed to the served project, so the worker URI below
            // points at it.
            int port = ServedProject.FreePort();
            // A separate domain keeps the served project's static host state apart from the test
            // domain and disappears with the unload below.
            AppDomain served = AppDomain.CreateDomain("ServedAlarm", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                var server = (AlarmServedRunner)served.CreateInstanceAndUnwrap(typeof(AlarmServedRunner).Assembly.FullName, typeof(AlarmServedRunner).FullName);
                // Guid.Empty here means the level alarm never became active within the wait, so
                // nothing after it would be meaningful.
                Assert.NotEqual(Guid.Empty, server.ServeWithAlarm(folder, port));
                IDictionary<string, string> facts = WebControlProcessTests.WithWorker<WebWorkerAlarmClient>(folder, "tcp://localhost:" + port + "/" + Ralvatix.ObjectModel.Server.ProjectServer.RemotingId,
                    (client, uri, sessionId) => client.ListAndAck(uri, sessionId));

                // One active alarm, and IsExistActiveAlarms agrees.
                Assert.Equal("1|True", facts["count"] + "|" + facts["exists"]);
                Assert.Equal("1", facts["rows"]);
                // Acked polls the served project for up to about 5 seconds, as the acknowledgement
                // from the worker may arrive after the worker call returns.
                Assert.Equal("True", server.Acked());
            }
            finally
            {
                AppDomain.Unload(served);
            }
        }
    }

    [Collection("Ralvatix.Tools.Host")]
    public class WebWorkerEventsTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "webevents-" + Guid.NewGuid().ToString("N"));

        public WebWorkerEventsTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>The event journal of the worker (056): the events the raised alarm registered, counted and read page by page.</summary>
        [Fact]
        public void EventsOfTheProjectComeBackPageByPage()
        {
            int port = ServedProject.FreePort();
            AppDomain served = AppDomain.CreateDomain("ServedEvents", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                var server = (AlarmServedRunner)served.CreateInstanceAndUnwrap(typeof(AlarmServedRunner).Assembly.FullName, typeof(AlarmServedRunner).FullName);
                // The item id is needed by the events handler to pick the item whose journal is
                // read.
                Guid itemId = server.ServeWithAlarm(folder, port);
                Assert.NotEqual(Guid.Empty, itemId);
                IDictionary<string, string> facts = WebControlProcessTests.WithWorker<WebWorkerAlarmClient>(folder, "tcp://localhost:" + port + "/" + Ralvatix.ObjectModel.Server.ProjectServer.RemotingId,
                    (client, uri, sessionId) => client.Events(uri, sessionId, itemId));

                // At least two events were counted within the client's polling window.
                Assert.Equal("True", facts["counted"]);
                // Two pages, one row each, with different contents: "rows|rows|differ".
                Assert.Equal("1|1|True", facts["pages"]);
            }
            finally
            {
                AppDomain.Unload(served);
            }
        }
    }

    /// <summary>A project served as ServedProject serves it, with a level alarm type in a library and a tag T1 of it on Tank, raised in runtime.</summary>
    internal class AlarmServedRunner : HostRunner
    {
        /// <summary>
        /// Set by ServeWithAlarm and read by Tank, RaiseLevel and Acked; null until ServeWithAlarm
        /// has run.
        /// </summary>
        private TaggedObjectHolderTreeNode m_node;

        public Guid ServeWithAlarm(string folder, int port)
        {
            // Started with the runtime's plug-ins (ServedProject), the alarm made before the project first runs: its condition
            // script is compiled then, against the vital assemblies, which a script finds beside the program or in the local
            // settings folder (the program here is the test runner; as in LevelAlarmTests).
            XElement[] plugins = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Ralvatix.SCADA.RuntimeHost.exe.config"))
                .Descendants("assemblies").Elements("add").Where(add => (string)add.Attribute("name") != "Ralvatix.SCADA.Runtime").ToArray();
            // For a plug-in marked vital, the name string gets the text that closes it and adds
            // vital="true", so the host entry keeps that flag.
            StartHost(folder, "ServedAlarm", plugins.Select(add => (string)add.Attribute("name") + ((bool?)add.Attribute("vital") == true ? "\" vital=\"true" : "")).ToArray());
            string settings = Ralvatix.Tools.HostFramework.HostConfiguration.Instance.LocalSettingsPath;
            Directory.CreateDirectory(settings);
            // Copies each plug-in DLL and the OPC client DLL that exist beside the test into the
            // local settings folder, overwriting older copies.
            foreach (string name in plugins.Select(add => (string)add.Attribute("name") + ".dll").Concat(new[] { "Ralvatix.Clients.OPCClient.dll" }))
                if (File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name)))
                    File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name), Path.Combine(settings, name), true);
            Directory.CreateDirectory(Path.Combine(folder, "served"));
            Project.Create(Path.Combine(folder, "served", "Plant.krproj"));
            LocalProjectItem library = LocalProjectItem.Create("Lib", ProjectItemType.Library);
            Project.Instance.ProjectItems.Add(library);
            LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            // Builds the level alarm type in the library and the tagged Tank object in Item1; the
            // returned node is kept for the runtime checks.
            m_node = AddLevelTank(library, item);
            ((Ralvatix.ObjectModel.AlarmService.AlarmManager)item.GetService(typeof(Ralvatix.ObjectModel.AlarmServiceInterfaces.IAlarmManager))).EventsHistorySettings.FilePath = Path.Combine(folder, "events");
            // The operator with password "secret" is the account WebWorkerAlarmClient signs in
            // with.
            Project.Instance.SecuritySettings.Users.Add(new Ralvatix.Tools.Security.ProjectUser(Guid.NewGuid(), "operator", Ralvatix.Tools.Security.SecurityHelper.HashPassword("secret".ToCharArray())));
            Project.Instance.IsRemoteAccessEnabled = true;
            Project.Instance.Port = port;
            // Leaving design mode starts runtime, so the values set below take effect and the
            // condition is evaluated.
            Project.Instance.IsDesignMode = false;
            // High limit 80 for tag T1.
            m_node.DataAccess.SetValue("T1", "H", new AttributeValue(80f));
            // Returns the item id only if the alarm became active; the tests treat Guid.Empty as
            // failure.
            return RaiseLevel() ? item.Id : Guid.Empty;
        }

        /// <summary>Tank, the object of the level alarm.</summary>
        protected TaggedObjectHolderTreeNode Tank
        {
            get { return m_node; }
        }

        /// <summary>Tank's value over the high limit (80); true once the level alarm is active.</summary>
        protected bool RaiseLevel()
        {
            // 85 is above the high limit of 80, so the Level condition of T1 should become active;
            // it is polled up to 50 times at 100 ms.
            m_node.DataAccess.SetValue("T1", "Value", new AttributeValue(85f));
            for (int i = 0; i < 50 && !m_node.ConditionsAccess.GetCondition("T1", "Level").Active; i++)
                Thread.Sleep(100);
            return m_node.ConditionsAccess.GetCondition("T1", "Level").Active;
        }

        public string Acked()
        {
            // Waits up to about 5 seconds for the worker's acknowledgement to reach the condition,
            // then reports its final Acked state.
            for (int i = 0; i < 50 && !m_node.ConditionsAccess.GetCondition("T1", "Level").Acked; i++)
                Thread.Sleep(100);
            return m_node.ConditionsAccess.GetCondition("T1", "Level").Acked.ToString();
        }
    }

    /// <summary>
    /// Worker client used in the worker process: each public method signs in, calls one service
    /// handler and returns the recorded facts.
    /// </summary>
    public class WebWorkerAlarmClient : WorkerClient
    {
        /// <summary>The worker, once signed in as the served project's operator.</summary>
        protected IApplicationServerProcess Worker { get; private set; }

        public void SignIn(string uri)
        {
            Worker = Connect(uri);
            // Signs in with a fresh GUID, the operator's name, a loopback address and the password
            // hash matching the served project's user.
            Worker.Login(Guid.NewGuid(), "operator", "127.0.0.1", Ralvatix.Tools.Security.SecurityHelper.HashPassword("secret".ToCharArray()));
        }

        public string[] ListAndAck(string uri, string sessionId)
        {
            SignIn(uri);
            // The handler is fetched from the worker by its id and cast to the active-alarms
            // interface.
            var alarms = (IServerAlarmsHandler)Worker.GetServiceHandler(new Guid("1C7A039B-C7D0-409c-96D6-7BC958C8233F"));
            Fact("count", alarms.GetActiveAlarmsCount("operator", sessionId, "Plant"));
            Fact("exists", alarms.IsExistActiveAlarms("operator", sessionId, "Plant"));
            // The table is built with the handler's default alarm properties and holds one row per
            // listed alarm.
            DataTable table = alarms.GetAlarmsDataSource("operator", sessionId, "Plant", alarms.GetDefaultAlarmProperties("operator", sessionId, "Plant"));
            Fact("rows", table.Rows.Count);
            // Acknowledges the conditions in the rows of that table with the comment "seen"; the
            // served runner's Acked sees the result.
            alarms.AckConditions("operator", sessionId, "Plant", table, "seen");
            return Facts;
        }

        public string[] Events(string uri, string sessionId, Guid itemId)
        {
            SignIn(uri);
            var events = (IServerEventsProtocolHandler)Worker.GetServiceHandler(new Guid("33465C70-DBD6-4db3-83A6-20E8B8529A43"));
            // No filter and no time bounds, as the journal opens: from now back, following new events.
            var filters = new EventFilterDescriptor[0];
            var timeFilter = new EventFilterConditionDescriptorFromTimeCount();
            int count = 0;
            // Polls up to 50 times, sleeping 100 ms after each read, until at least two events are
            // counted; there is no wait before the first read.
            for (int i = 0; i < 50 && count < 2; i++, Thread.Sleep(100))
                count = events.GetEventsCount("operator", sessionId, "Plant", itemId, filters, timeFilter);
            Fact("counted", count >= 2);
            IEnumerable<string> columns = events.GetDefaultEventsColumns("operator", sessionId, "Plant");
            // The last two arguments select the page; with 0,1 and 1,1 the test expects one row
            // each and different rows.
            DataTable first = events.GetEventsTable("operator", sessionId, "Plant", itemId, columns, filters, timeFilter, 0, 1);
            DataTable second = events.GetEventsTable("operator", sessionId, "Plant", itemId, columns, filters, timeFilter, 1, 1);
            // The rows are compared by their joined ItemArray values; a page with no rows would
            // make Rows[0] throw here.
            Fact("pages", first.Rows.Count + "|" + second.Rows.Count + "|" + (string.Join(",", first.Rows[0].ItemArray) != string.Join(",", second.Rows[0].ItemArray)));
            return Facts;
        }
    }
}

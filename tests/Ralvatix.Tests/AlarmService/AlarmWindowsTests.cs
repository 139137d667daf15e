using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.ObjectModel.AlarmService;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.ObjectModel.ProjectManaging;
using Xunit;

namespace Ralvatix.Tests.AlarmService
{
    /// <summary>
    /// The events protocol and alarm log windows as a screen reaction or a script opens them through 021's
    /// AlgorithmHelper, with 020's helper installed by the host (Xvfb).
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class AlarmWindowsTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "alarmwin-" + Guid.NewGuid().ToString("N"));

        public AlarmWindowsTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void EventsProtocolWindowShowsTheItemsEventsAndIsReused_AlarmLogWindowOpens()
        {
            IDictionary<string, string> facts = HostRunner.InDomain<AlarmWindowsRunner>(runner => runner.Run(folder, "Windows"));

            Assert.Equal("True", facts["init"]);
            Assert.Equal("EventsWindow:EventsViewForm:Item1.Events protocol", facts["eventsWindow"]);
            Assert.Equal("Hello 1;Hello 2;Open project: P", facts["shown"]);
            Assert.Equal("True", facts["reused"]);
            Assert.Equal("AlarmLogWindow:AlarmLogFormEx:0", facts["alarmLog"]);
        }
    }

    [Collection("Ralvatix.Tools.Host")]
    public class AlarmTabsTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "alarmtabs-" + Guid.NewGuid().ToString("N"));

        public AlarmTabsTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>The reactions' tab forms: events protocol and alarm log open as shell documents, and a second open reuses and renames the tab.</summary>
        [Fact]
        public void EventsProtocolAndAlarmLogTabsOpenInTheShellAndAreReusedUnderTheItemsName()
        {
            IDictionary<string, string> facts = HostRunner.InDomain<AlarmWindowsRunner>(runner => runner.Run(folder, "Tabs"));

            Assert.Equal("EventsWindow:True:Item1.Events protocol", facts["eventsTab"]);
            Assert.Equal("AlarmLogWindow:True:Item1.Alarm log", facts["alarmLogTab"]);
        }
    }

    public class AlarmWindowsRunner : AlarmServiceHostRunner
    {
        /// <summary>Opens a tab twice through <paramref name="open"/>: the second call finds the tab by its id and renames it.</summary>
        private string OpenTabTwice(Func<Control> open, Guid tabId)
        {
            Control first = open();
            Ralvatix.InterfaceProvider.Interfaces.IWnd tab = Ralvatix.InterfaceProvider.Shell.Instance.GetWnd(tabId);
            bool reused = ReferenceEquals(open(), first);
            string text = tab == null ? "none" : first.GetType().Name + ":" + reused + ":" + tab.Text;
            tab?.Close();
            return text;
        }

        private void Tabs(string folder, string file)
        {
            LocalProjectItem item = CreateProject(file);
            var manager = (AlarmManager)item.GetService(typeof(IAlarmManager));
            manager.EventsHistorySettings.FilePath = Path.Combine(folder, "events");
            Project.Instance.IsDesignMode = false;
            UiThread.Run(delegate
            {
                using (Form frame = Ralvatix.InterfaceProvider.Shell.Instance.CreateMainFrame("Alarm test"))
                {
                    frame.Show();
                    Application.DoEvents();
                    Fact("eventsTab", OpenTabTwice(() => AlgorithmHelper.OpenTab(manager), Ralvatix.ObjectModel.AlarmService.Algorithms.AlgorithmEventsProtocol.AlgorithmEventsProtocol.TabId));
                    Fact("alarmLogTab", OpenTabTwice(() => AlgorithmHelper.OpenAlarmLogTab(manager), Ralvatix.ObjectModel.AlarmService.Algorithms.AlgorithmAlarmLog.AlgorithmAlarmLog.TabId));
                }
            });
            Project.Instance.IsDesignMode = true;
        }

        private void Windows(string folder, string file)
        {
            LocalProjectItem item = CreateProject(file);
            var manager = (AlarmManager)item.GetService(typeof(IAlarmManager));
            manager.EventsHistorySettings.FilePath = Path.Combine(folder, "events");
            Project.Instance.IsDesignMode = false;
            AlarmServiceHelper.SendSimpleEvent(item, "Source1", 1, 500, "Hello 1");
            AlarmServiceHelper.SendSimpleEvent(item, "Source2", 1, 700, "Hello 2");
            manager.Flush();
            UiThread.Run(delegate
            {
                Control events = AlgorithmHelper.OpenWindow(manager);
                Form form = events.FindForm();
                Fact("eventsWindow", events.GetType().Name + ":" + form.GetType().Name + ":" + form.Text);
                var shown = (IEnumerable)events.GetType().GetMethod("GetEvents").Invoke(events, null);
                Fact("shown", string.Join(";", shown.Cast<Ralvatix.Tools.Alarms.IEventNotification>().Select(e => e.Message).OrderBy(m => m)));
                Fact("reused", ReferenceEquals(AlgorithmHelper.OpenWindow(manager), events));

                Control alarms = AlgorithmHelper.OpenAlarmLogWindow(manager);
                Form alarmForm = alarms.FindForm();
                var read = (Array)alarms.GetType().GetProperty("Alarms").GetValue(alarms);
                Fact("alarmLog", alarms.GetType().Name + ":" + (alarmForm == null ? "none" : alarmForm.GetType().Name) + ":" + (read == null ? "null" : read.Length.ToString()));
                form.Close();
                alarmForm?.Close();
            });
            Project.Instance.IsDesignMode = true;
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ralvatix.GraphicEngine;
using Ralvatix.GraphicEngine.Primitives.PrimitiveTable;
using Ralvatix.ObjectModel.AlarmService;
using Ralvatix.ObjectModel.AlarmService.Filtration;
using Ralvatix.ObjectModel.AlarmService.GraphicalElement;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.ObjectModel.ProjectManaging;
using Xunit;

namespace Ralvatix.Tests.AlarmService
{
    /// <summary>
    /// The EventViewer screen primitive from the toolbox, on a running mimic owned by a project item.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class EventViewerTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "eventviewer-" + Guid.NewGuid().ToString("N"));

        public EventViewerTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void EventViewerOnARunningMimicShowsTheEventsItsFilterLetsThrough()
        {
            IDictionary<string, string> facts = HostRunner.InDomain<EventViewerRunner>(runner => runner.Run(folder, "Viewer"));

            Assert.Equal("EventViewer", facts["toolbox"]);
            Assert.Equal("Pump 2 failed;Pump 1 failed;", facts["rows"]);
        }
    }

    public class EventViewerRunner : AlarmServiceHostRunner
    {
        private void Viewer(string folder, string file)
        {
            LocalProjectItem item = CreateProject(file);
            var manager = (AlarmManager)item.GetService(typeof(IAlarmManager));
            manager.EventsHistorySettings.FilePath = Path.Combine(folder, "events");
            var pumps = new EventsProtocolFilterOptions { Name = "Pumps" };
            pumps.Conditions.Add(new MessageFilterCondition { Mask = "Pump*" });
            // The filter settings as the alarm manager's filter editor stores them (the dictionary class is internal).
            manager.FilterSettings = (IFilterSettingsDictionary)Activator.CreateInstance(
                typeof(AlarmManager).Assembly.GetType("Ralvatix.ObjectModel.AlarmService.FilterSettingsDictionary"),
                new Dictionary<string, IEventsProtocolFilterOptions> { { "Pumps", pumps } });

            PrimitiveDescriptor descriptor = ManagerRegistrator.GetPrimitiveDescriptor(new Guid("C180D8E6-74FE-4d0a-A99B-70E22E1E5ADB"));
            Fact("toolbox", descriptor.name);
            var viewer = (EventViewer)Activator.CreateInstance(descriptor.type);
            viewer.RowsCount = 3;
            var mimic = new Mnemoscheme { Name = "Screen", OwnerObject = item };
            mimic.Items.Add(viewer);
            viewer.Filters.First(filter => filter.Name == "Pumps").Enabled = true;

            Project.Instance.IsDesignMode = false;
            AlarmServiceHelper.SendSimpleEvent(item, "P1", 1, 500, "Pump 1 failed");
            AlarmServiceHelper.SendSimpleEvent(item, "V1", 1, 500, "Valve stuck");
            AlarmServiceHelper.SendSimpleEventEx(item, "P2", 1, 500, DateTime.UtcNow.AddMilliseconds(5), "Pump 2 failed");
            manager.Flush();
            // What the runtime host does: the mimic leaves design mode, then its blink phase advances.
            mimic.DesignMode = false;
            mimic.Phase = 1;
            int message = Enumerable.Range(0, viewer.Columns.Count).First(i => viewer.Columns[i] is EventPrimitiveColumnMessage);
            Fact("rows", string.Join(";", viewer.Rows.Cast<TableRow>().Select(row => row.Cells[message].Text)));
            mimic.DesignMode = true;
            Project.Instance.IsDesignMode = true;
        }
    }
}

/*
 * Drives the EventViewer screen primitive, the event protocol cache and mimic verification through
 * scenarios run by HostRunner.InDomain, each reporting named string facts that the tests then
 * assert. EventViewerTests gives every test its own temporary folder, created in the constructor
 * and deleted with its contents in Dispose. EventViewerRunner's scenarios mostly build a project
 * item, set the AlarmManager's filter settings and history file, send and flush events, and then
 * record what the viewer, the cache, serialization or verification produced. The Collection
 * attribute keeps these tests from running in parallel with the other tests of that xUnit
 * collection.
 */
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
using Ralvatix.ObjectModel;
using Xunit;

namespace Ralvatix.Tests.AlarmService
{
    /// <summary>
    /// The EventViewer screen primitive from the toolbox, on a running mimic owned by a project item.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class EventViewerTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for every test, so the fresh GUID gives each test a folder
        /// of its own.
        /// </summary>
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
            // The lambda runs the Viewer scenario in an EventViewerRunner; the returned dictionary
            // holds the facts that the scenario recorded by name.
            IDictionary<string, string> facts = HostRunner.InDomain<EventViewerRunner>(runner => runner.Run(folder, "Viewer"));

            Assert.Equal("EventViewer", facts["toolbox"]);
            // Pump 2 is stamped 5 ms after Pump 1 and shows first, Valve stuck fails the Pump*
            // mask, and the third of the three rows is empty, hence the trailing separator.
            Assert.Equal("Pump 2 failed;Pump 1 failed;", facts["rows"]);
        }

        /// <summary>A matching event that follows a refresh in which nothing passed the filter is still read and shown.</summary>
        [Fact]
        public void EventViewerShowsAMatchingEventThatFollowsARefreshWithNone()
        {
            IDictionary<string, string> facts = HostRunner.InDomain<EventViewerRunner>(runner => runner.Run(folder, "NoneThenOne"));

            // One matching row followed by two empty rows out of three.
            Assert.Equal("Pump 1 failed;;", facts["rows"]);
        }

        /// <summary>The web protocol's page cache: once loading has ended, a page that starts past the last row is empty.</summary>
        [Fact]
        public void ProtocolCachePageAfterTheLastRowIsEmpty()
        {
            IDictionary<string, string> facts = HostRunner.InDomain<EventViewerRunner>(runner => runner.Run(folder, "ProtocolPage"));

            Assert.Equal("2", facts["count"]);
            // A page that starts at index Count, one past the last row, must hold no events.
            Assert.Equal("0", facts["pastEnd"]);
        }

        /// <summary>A viewer copied and pasted in the mimic editor keeps its filters' parameter bindings.</summary>
        [Fact]
        public void PastedViewerKeepsItsFilterParameters()
        {
            IDictionary<string, string> facts = HostRunner.InDomain<EventViewerRunner>(runner => runner.Run(folder, "CopyPaste"));

            Assert.Equal("1", facts["parameters"]);
        }

        /// <summary>The IDE's verification of a mimic (the rule the service registers for Mnemoscheme) reports an EventViewer whose
        /// filter condition is bound to a presentation parameter that is gone.</summary>
        [Fact]
        public void VerificationReportsAViewerFilterBoundToARemovedParameter()
        {
            IDictionary<string, string> facts = HostRunner.InDomain<EventViewerRunner>(runner => runner.RunOnScheme(folder, "FilterRule"));

            // An empty string means verification found no trouble of any type, both before and
            // after the binding; only the removed parameter yields one.
            Assert.Equal("", facts["unbound"]);
            Assert.Equal("", facts["bound"]);
            Assert.Equal("EventLogPrimitiveFiltresTrouble", facts["removed"]);
        }
    }

    public class EventViewerRunner : AlarmServiceHostRunner
    {
        /// <summary>With the IDE's plug-ins that a mimic's verification needs: 047's mimic wizard, and 025's verification support of
        /// primitives (mimics included), without which no Mnemoscheme rule runs.</summary>
        public string[] RunOnScheme(string folder, string scenario)
        {
            // StartHost's result is recorded as the init fact before the named scenario runs.
            Fact("init", StartHost(folder, "AlarmService", "Ralvatix.Tools", "Ralvatix.Tools.Scripting", "Ralvatix.DataBase", "Ralvatix.ObjectModel", "Ralvatix.ObjectModel.AlarmService",
                "Ralvatix.GraphicEngine", "Ralvatix.GraphicEngine.Primitives", "Ralvatix.ObjectModel.HistoricalServiceInterfaces", "Ralvatix.ObjectModel.HistoricalService", "Ralvatix.SCADA.Core"));
            return RunScenario(folder, scenario);
        }

        private static string Troubles(Mnemoscheme mimic)
        {
            // Clearing the shared TroubleGroups first makes each call report only what this Verify
            // found and nothing from an earlier check.
            Ralvatix.Tools.VerificationServices.VerificationManager.Instance.TroubleGroups.Clear();
            Ralvatix.Tools.VerificationServices.VerificationManager.Instance.Verify(mimic);
            // Every trouble of every group is reduced to its type name and joined with commas, so
            // no troubles give an empty string.
            return string.Join(",", Ralvatix.Tools.VerificationServices.VerificationManager.Instance.TroubleGroups.Cast<Ralvatix.Tools.VerificationServices.TroubleGroup>()
                .SelectMany(group => group.Troubles.Cast<Ralvatix.Tools.VerificationServices.Trouble>()).Select(trouble => trouble.GetType().Name));
        }

        private void FilterRule(string folder, string file)
        {
            LocalProjectItem item = CreateProject(file);
            // A tagged object under the primary tree's root gives the new mimic presentation an
            // owner to be stored on.
            var node = (Ralvatix.ObjectModel.Trees.TaggedObjectHolderTreeNode)item.GetTreeByTreeId(Ralvatix.ObjectModel.Trees.TaggedObjectPrimaryTree.TreeId)
                .RootNode.AddTaggedObject("Obj1", Ralvatix.ObjectModel.TaggedObject.Create());
            var manager = (AlarmManager)item.GetService(typeof(IAlarmManager));
            var pumps = new EventsProtocolFilterOptions { Name = "Pumps" };
            var condition = new MessageFilterCondition { Mask = "Pump*" };
            pumps.Conditions.Add(condition);
            manager.FilterSettings = (IFilterSettingsDictionary)Activator.CreateInstance(
                typeof(AlarmManager).Assembly.GetType("Ralvatix.ObjectModel.AlarmService.FilterSettingsDictionary"),
                new Dictionary<string, IEventsProtocolFilterOptions> { { "Pumps", pumps } });
            // The presentation wizard is picked by its type name, NewMnemoschemeWizard; First
            // throws if no such wizard is loaded.
            var scheme = (Ralvatix.SCADA.Core.Mnemoschemes.MnemoSchemePresentation)Ralvatix.ObjectModel.Wizards.WizardBase.GetWizards(Ralvatix.ObjectModel.Wizards.NewPresentationWizard.WizardCategory)
                .OfType<Ralvatix.ObjectModel.Wizards.NewPresentationWizard>().First(w => w.GetType().Name == "NewMnemoschemeWizard").AddItem("S1", node.StoredObject);
            // A string parameter named Mask with default value Pump* joins the presentation's
            // parameters, so that a condition can be bound to its ParameterID.
            var parameter = new Ralvatix.Tools.Parameters.ViewParameter("Mask", typeof(string), "Pump*");
            scheme.ParameterDescriptors.Add(parameter);
            var viewer = new EventViewer();
            scheme.Mnemoscheme.Items.Add(viewer);
            // As the viewer's filter editor (FilterSettingsEditor) keeps the filters' parameters on OK.
            viewer.SaveParameters(viewer.GetFilters());
            Fact("unbound", Troubles(scheme.Mnemoscheme));
            // The binding of the condition to the parameter, as a saved project holds it (FilterParametersInfo's own deserializer).
            List<IEventsProtocolFilterOptions> filters = viewer.GetFilters();
            IEventsProtocolFilterOptions bound = filters.First(filter => filter.Name == "Pumps");
            // The binding names the filter by its Id, and the condition and the parameter by
            // theirs; SaveParameters then stores the edited list back on the viewer.
            bound.Parameters.FilterId = bound.Id;
            bound.Parameters.ConditionParameters.Add(new ConditionParameter { ParаmeterId = parameter.ParameterID, СonditionId = condition.Id });
            viewer.SaveParameters(filters);
            Fact("bound", Troubles(scheme.Mnemoscheme));
            // With the descriptor removed, the condition still refers to its ParameterID, and
            // verification must now report that.
            scheme.ParameterDescriptors.Remove(parameter);
            Fact("removed", Troubles(scheme.Mnemoscheme));
        }

        private void NoneThenOne(string folder, string file)
        {
            LocalProjectItem item = CreateProject(file);
            var manager = (AlarmManager)item.GetService(typeof(IAlarmManager));
            manager.EventsHistorySettings.FilePath = Path.Combine(folder, "events");
            var pumps = new EventsProtocolFilterOptions { Name = "Pumps" };
            pumps.Conditions.Add(new MessageFilterCondition { Mask = "Pump*" });
            manager.FilterSettings = (IFilterSettingsDictionary)Activator.CreateInstance(
                typeof(AlarmManager).Assembly.GetType("Ralvatix.ObjectModel.AlarmService.FilterSettingsDictionary"),
                new Dictionary<string, IEventsProtocolFilterOptions> { { "Pumps", pumps } });
            // RefreshRate is 0; the rows are read only after the mimic's phase has been advanced
            // three times.
            var viewer = new EventViewer { RowsCount = 3, RefreshRate = 0 };
            var mimic = new Mnemoscheme { Name = "Screen", OwnerObject = item };
            mimic.Items.Add(viewer);
            viewer.Filters.First(filter => filter.Name == "Pumps").Enabled = true;

            // Project and mimic leave design mode so the viewer works as at runtime; both are set
            // back to design mode at the end.
            Project.Instance.IsDesignMode = false;
            mimic.DesignMode = false;
            // This first event fails the Pump* mask, so the refresh at phase 1 finds nothing to
            // show.
            AlarmServiceHelper.SendSimpleEvent(item, "V1", 1, 500, "Valve stuck");
            manager.Flush();
            mimic.Phase = 1;
            // The matching event arrives after that empty refresh; phases 2 and 3 must still bring
            // it into the rows.
            AlarmServiceHelper.SendSimpleEvent(item, "P1", 1, 500, "Pump 1 failed");
            manager.Flush();
            mimic.Phase = 2;
            mimic.Phase = 3;
            // Index of the message column among the viewer's columns; First throws if there is
            // none.
            int message = Enumerable.Range(0, viewer.Columns.Count).First(i => viewer.Columns[i] is EventPrimitiveColumnMessage);
            Fact("rows", string.Join(";", viewer.Rows.Cast<TableRow>().Select(row => row.Cells[message].Text)));
            mimic.DesignMode = true;
            Project.Instance.IsDesignMode = true;
        }

        private void CopyPaste(string folder, string file)
        {
            var viewer = new EventViewer();
            // A single parameter-binding entry with an empty condition list is what the pasted
            // copy must keep, giving the expected count of 1.
            viewer.GetFilterParameters().Add(new FilterParametersInfo { FilterId = Guid.NewGuid(), ConditionParameters = new List<ConditionParameter>() });
            // As the mimic editor's Copy and Paste carry primitives (Hosts.Selection_Copy, Selection_Paste).
            using (var stream = new MemoryStream())
            {
                // The clone is serialized as an array of Primitive, the shape a Copy puts on the
                // stream.
                new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(stream, new[] { (Primitive)viewer.Clone() });
                stream.Position = 0;
                var pasted = (EventViewer)((Primitive[])new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Deserialize(stream))[0];
                // OnDeserialization is called by hand, as the paste does; the fact is none if the
                // parameter list came back null.
                pasted.OnDeserialization(null);
                Fact("parameters", pasted.GetFilterParameters() == null ? "none" : pasted.GetFilterParameters().Count.ToString());
            }
        }

        private void ProtocolPage(string folder, string file)
        {
            LocalProjectItem item = CreateProject(file);
            var manager = (AlarmManager)item.GetService(typeof(IAlarmManager));
            manager.EventsHistorySettings.FilePath = Path.Combine(folder, "events");
            Project.Instance.IsDesignMode = false;
            AlarmServiceHelper.SendSimpleEvent(item, "P1", 1, 500, "Pump 1 failed");
            manager.Flush();
            using (IEventSyncReader reader = manager.GetEventSyncReader())
            {
                // As the web control's EventProtocolCache makes it: no time limits, capacity 0.
                var cache = new Ralvatix.ObjectModel.AlarmService.GraphicalElement.EventCache.TimeStampEventSourceCache(
                    reader, 200, DateTime.MaxValue, DateTime.MinValue, new IEventNotificationFilter[0], 0);
                // The cache loads asynchronously after StartUpdate; UpdateComplete releases the
                // wait, which gives up after 20 seconds so that a stalled load fails the asserts
                // instead of hanging.
                var loaded = new System.Threading.ManualResetEvent(false);
                cache.UpdateComplete += (sender, e) => loaded.Set();
                cache.StartUpdate();
                loaded.WaitOne(20000);
                Fact("count", cache.Count.ToString());
                // GetInterval asks for up to 10 rows starting at index Count.
                Fact("pastEnd", cache.GetInterval(cache.Count, 10).Count.ToString());
            }
            Project.Instance.IsDesignMode = true;
        }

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

            // The primitive is looked up by its registered GUID and created from the descriptor's
            // type; the descriptor's name is recorded so the test can check it is EventViewer.
            PrimitiveDescriptor descriptor = ManagerRegistrator.GetPrimitiveDescriptor(new Guid("C180D8E6-74FE-4d0a-A99B-70E22E1E5ADB"));
            Fact("toolbox", descriptor.name);
            var viewer = (EventViewer)Activator.CreateInstance(descriptor.type);
            viewer.RowsCount = 3;
            var mimic = new Mnemoscheme { Name = "Screen", OwnerObject = item };
            mimic.Items.Add(viewer);
            // Pumps, from the manager's filter settings, is found among the viewer's filters and
            // enabled; First throws if it is missing.
            viewer.Filters.First(filter => filter.Name == "Pumps").Enabled = true;

            Project.Instance.IsDesignMode = false;
            AlarmServiceHelper.SendSimpleEvent(item, "P1", 1, 500, "Pump 1 failed");
            AlarmServiceHelper.SendSimpleEvent(item, "V1", 1, 500, "Valve stuck");
            // Pump 2 is stamped 5 ms ahead of the others, which gives the two matching rows a
            // fixed order.
            AlarmServiceHelper.SendSimpleEventEx(item, "P2", 1, 500, DateTime.UtcNow.AddMilliseconds(5), "Pump 2 failed");
            // The events are flushed before the mimic leaves design mode, so that the viewer's
            // first read can find them.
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

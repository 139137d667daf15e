/*
 * Integration tests of the analytical chart in a host that is started with the chart plug-in and
 * its services. Each test names a scenario, the runner executes it in a domain of its own against
 * a project file in a per-test temp folder, and the test checks the string facts the scenario
 * recorded by key. The scenario strings match the names of the runner's private methods. The
 * shared helpers build a project with a Library item and Item1, whose root object Obj1 has a tag T
 * with a Double attribute Value. They add chart C1 through the presentation wizard and a pen bound
 * to T.Value in history group G, which scenarios then save, reopen, render, undo, serve remotely
 * or print.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Binding;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Limits;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Server;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.Design;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.DundasChartManagement;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Interfaces;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Server;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Wizards;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.ViewControllers.Trees;
using Xunit;

namespace Ralvatix.Tests.TimeSeriesAnalysis
{
    /// <summary>
    /// The analytical chart plug-in (036) loaded by the real ApplicationHost, which runs its initializer, with the
    /// history service (025) beside it, on a project made through Project.Create(); each test in an AppDomain of its own.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public partial class TimeSeriesAnalysisTests : IDisposable
    {
        /// <summary>
        /// A Guid in the name gives each test instance a folder of its own, so runs do not share
        /// project or event files, and Dispose deletes the folder with all its contents.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "tsa-" + Guid.NewGuid().ToString("N"));

        public TimeSeriesAnalysisTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// This starts the runner's Run for the scenario inside a separate domain, and the returned
        /// dictionary maps each recorded fact key to its text.
        /// </summary>
        private IDictionary<string, string> Run(string scenario)
        {
            return HostRunner.InDomain<TimeSeriesAnalysisHostRunner>(runner => runner.Run(folder, scenario));
        }

        [Fact]
        public void WizardAddsAChartWhoseControlShowsOneAreaPerTrend()
        {
            IDictionary<string, string> facts = Run("Open");

            // The "init" fact is the result of starting the host, and a False here means the later
            // facts come from a host that did not start properly.
            Assert.Equal("True", facts["init"]);
            Assert.Equal("C1", facts["added"]);
            Assert.Equal("1", facts["areas"]);
            // Splitting the first trend through the trend provider adds a second trend, so the
            // open control must show two AnaliticalTrendUnitControl areas.
            Assert.Equal("2", facts["areasAfterSplit"]);
        }

        [Fact]
        public void AtRuntimeAHistoryPenSeriesHoldsThePointsOfItsPen()
        {
            // The "series" fact is "name:y;y;..." for each series, joined by commas, and
            // Split(':')[1] takes what follows the first series' name.
            IDictionary<string, string> facts = Run("HistoryPen");

            // The pen's series: the three points, then the last one carried to the window's end.
            Assert.Equal("4;5;6;6", facts["series"].Split(':')[1]);
            // Drawn with its time labels and grid, not the pen's line alone.
            Assert.Equal("True/True", facts["labels"] + "/" + facts["grid"]);
        }

        [Fact]
        public void InDesignAPenAddedBeforeTheChartHasATimeWindowDrawsNoLine()
        {
            // No time window is set before the pen is added; changing the label count afterwards
            // is what makes the chart read its pens.
            IDictionary<string, string> facts = Run("NewPenInDesign");

            // No random demo point stands for the whole trend.
            Assert.Equal("0", facts["points"]);
        }

        [Fact]
        public void TimeGridLinesAreSpacedByTheLineCountAndLabelsByTheLabelCount()
        {
            // With 2 lines and 4 labels over one window W, the line step is W/2 and the label step
            // is W/4, so their ratio is 2.
            IDictionary<string, string> facts = Run("TimeGrid");

            // Two grid lines and four labels over one window: a line step is two label steps.
            Assert.Equal("2", facts["labelStepsPerLineStep"]);
        }

        [Fact]
        public void AtRuntimeAnAlarmPenMarksTheEventsOfItsConditionOnTheAlarmStrip()
        {
            // The run goes through RunWithConditions, which lists the scripting assemblies as
            // vital and copies them locally for the level alarm's condition.
            IDictionary<string, string> facts = HostRunner.InDomain<TimeSeriesAnalysisHostRunner>(runner => runner.RunWithConditions(folder, "AlarmPen"));

            Assert.Equal("True", facts["active"]);
            // The level alarm's one event, from the tag's condition, is one point of the pen's series in the alarm area.
            Assert.Equal("AlarmArea:1", facts["alarmSeries"]);
        }

        [Fact]
        public void AddingAndDeletingAChartAreaIsOneUndoStepEach()
        {
            IDictionary<string, string> facts = Run("AreaUndo");

            // The wizard creates the chart with one trend, and the split adds a second one.
            Assert.Equal("2", facts["afterCreate"]);
            Assert.Equal("True", facts["split"]);
            // One Undo removes the trend the split created, and the next fact checks that the
            // region tree is a single leaf again.
            Assert.Equal("1", facts["afterUndo"]);
            Assert.Equal("True", facts["leafAgain"]);
            Assert.Equal("2", facts["afterRedo"]);
            Assert.Equal("1", facts["afterRemove"]);
            // RemoveTrend is also one step, so a single Undo brings the count back to two.
            Assert.Equal("2", facts["afterRemoveUndo"]);
        }

        [Fact]
        public void ALimitBinderSetOnAPenIsUndone()
        {
            IDictionary<string, string> facts = Run("BinderUndo");

            // True means the limit binder was set, and True below means one Undo cleared it to
            // null.
            Assert.Equal("True", facts["bound"]);
            Assert.Equal("True", facts["undone"]);
        }


        [Fact]
        public void ChartSettingsGroupsTrendsAndPensRoundTripThroughTheSavedProject()
        {
            IDictionary<string, string> facts = Run("SaveLoad");

            // After Save the project must no longer be dirty, and this is checked before it is
            // disposed.
            Assert.Equal("False", facts["dirtyAfterSave"]);
            Assert.Equal("2", facts["trends"]);
            Assert.Equal("P1", facts["pen"]);
            Assert.Equal("True", facts["region"]);
            // These two facts are the full names that the serialization binder resolves for the
            // chart assembly's LineStyle and TrendPenDataSource names.
            Assert.Equal("Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.LineStyle", facts["lineStyleBinding"]);
            Assert.Equal("Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.TrendPenDataSource", facts["dataSourceBinding"]);
        }

        [Fact]
        public void ChartWithAPenClonesAsThePropertiesDialogDoesAndTheCloneKeepsThePensLimits()
        {
            // The limit helper clones the whole chart, as the dialog's backup does, and reads the
            // first pen's high alarm limit from the clone.
            IDictionary<string, string> facts = Run("Clone");

            // The pen's high alarm limit: its constant and its line colour, in the clone of the new chart and after a reload.
            Assert.Equal("Constant:90:Green", facts["made"]);
            Assert.Equal("Constant:90:Green", facts["loaded"]);
        }

        [Fact]
        public void ChartProviderServesTheChartOverLoopbackTcpAndRefusesAMissingOne()
        {
            IDictionary<string, string> facts = Run("Remote");

            // The chart fetched over remoting must have the same one trend and pen P1 that it has
            // locally.
            Assert.Equal("1", facts["remoteTrends"]);
            Assert.Equal("P1", facts["remotePen"]);
            // Asking for a presentation name that does not exist must raise
            // ObjectModelServerException, which the client catches by its type.
            Assert.StartsWith("ObjectModelServerException", facts["missing"]);
        }

        [Fact]
        public void LegendMenuShowsOnlyOnePenInvertsVisibilityAndAddsAnAlarmPen()
        {
            IDictionary<string, string> facts = Run("Legend");

            // The pens are P1, P2 and P3 in that order; the menu is used on P1 to show only this
            // pen, then to invert, then to show all.
            Assert.Equal("True,False,False", facts["onlyThis"]);
            Assert.Equal("False,True,True", facts["inverted"]);
            Assert.Equal("True,True,True", facts["all"]);
            // Adding an alarm pen appends a PenAlarm after the three trend pens.
            Assert.Equal("PenTrend,PenTrend,PenTrend,PenAlarm", facts["afterAlarmPen"]);
        }

        [Fact]
        public void PensAddedInPropertiesAndFromTheLegendGetNamesOfTheirOwn()
        {
            IDictionary<string, string> facts = Run("NewPenNames");

            // GetNewPenName gives Pen and then Pen1, and the alarm pen added from the legend gets
            // Pen2, so the names do not repeat across pen kinds.
            Assert.Equal("Pen,Pen1,Pen2", facts["names"]);
        }

        [Fact]
        public void PensAddedFromBindingInPropertiesAskOnCloseAndAreKept()
        {
            IDictionary<string, string> facts = Run("PensFromBinding");

            // True means a message box appeared while the properties form was closing, and the
            // runner answered it with Yes.
            Assert.Equal("True", facts["asked"]);
            // The expected pen name spells the template's binding path: item, object, tag,
            // attribute, and the history group in brackets.
            Assert.Equal("Item1.Obj1.T.Value[G]", facts["pens"]);
        }

        [Theory]
        [InlineData("SaveAllBindingGroup")]
        [InlineData("SaveAllNewChartBindingGroup")]
        [InlineData("SaveAllWithTheBindingWindowOnly")]
        public void SaveAllLeavesTheChartsNewBindingGroupSavedAndClean(string scenario)
        {
            IDictionary<string, string> facts = Run(scenario);

            // The project is dirty before Save all and clean after it, and the chart's binding
            // groups are no longer dirty either.
            Assert.Equal("True,False,False", facts["dirty"]);
            // After the project is reopened, the chart still holds B1 with its template Good.
            Assert.Equal("B1:Good", facts["reopened"]);
        }

        [Fact]
        public void ATrendCopiedToItsObjectKeepsItsBindingGroupsToItselfThroughASave()
        {
            IDictionary<string, string> facts = Run("CopyBindingGroups");

            // The groups before the slash are C1's and those after it are C2's, so the copy's
            // template X and group B2 must not reach C1.
            Assert.Equal("B1:Good / B1:Good+X,B2:", facts["groups"]);
        }

        [Fact]
        public void ATrendPastedOnAnotherObjectBringsItsBindingGroupsAsItsOwn()
        {
            IDictionary<string, string> facts = Run("PasteBindingGroups");

            // An empty "errors" fact means the paste traced nothing at Error level.
            Assert.Equal("", facts["errors"]);
            Assert.Equal("B1:Good / B1:Good+X", facts["groups"]);
        }

        [Fact]
        public void PenBindingTemplatesAreValidatedAgainstTheProject()
        {
            IDictionary<string, string> facts = Run("Bindings");

            // The template bound to T.Value is valid, while the one with an empty PenSourceInfo is
            // not.
            Assert.Equal("True,False", facts["valid"]);
            Assert.Equal("Good,Unbound", facts["names"]);
        }

        [Fact]
        public void PenUpdateScriptIsHandledByTheTrendsScriptModuleAndKeptThroughSaves()
        {
            IDictionary<string, string> facts = Run("UpdateScript");

            // The pen's update script has to appear in the trend's script module both as an event
            // source and with a handler.
            Assert.Equal("True", facts["source"]);
            Assert.Equal("True", facts["handler"]);
            Assert.Equal("P1", facts["instance"]);
            Assert.Equal("int x = 1;", facts["kept"]);
            // The second save of a Stopwatch under the same id throws, and the value loaded
            // afterwards is still the earlier "stored".
            Assert.Equal("SerializationException:stored", facts["failedSave"]);
        }

        [Fact]
        public void PrintPreviewFitsAllChartAreasOnOnePage()
        {
            IDictionary<string, string> facts = Run("Print");

            // Both trend areas of the split chart are printed, and they must fit on one preview
            // page.
            Assert.Equal("1", facts["pages"]);
            Assert.Equal("True", facts["landscape"]);
        }
    }

    public partial class TimeSeriesAnalysisHostRunner : HostRunner
    {
        /// <summary>
        /// This provider supplies an UndoPolicyNormal keyed by an editor Guid. Scenarios install it
        /// as UndoPolicy.Provider and pass the same Guid to UndoManager.Undo and Redo, so the steps
        /// recorded for that editor are the ones reversed.
        /// </summary>
        private class EditorUndo : IUndoPolicyProvider
        {
            public EditorUndo(Guid editor)
            {
                UndoPolicy = new UndoPolicyNormal(editor);
            }

            public UndoPolicy UndoPolicy { get; private set; }
        }

        /// <summary>
        /// The result of starting the host with the chart plug-in and what it depends on is
        /// recorded as "init", then the named scenario runs and its facts are returned.
        /// </summary>
        public string[] Run(string folder, string scenario)
        {
            Fact("init", StartHost(folder, "TimeSeriesAnalysis", "Ralvatix.Tools", "Ralvatix.Tools.Scripting", "Ralvatix.DataBase", "Ralvatix.ObjectModel",
                "Ralvatix.ObjectModel.AlarmService", "Ralvatix.ObjectModel.HistoricalService", "Ralvatix.ObjectModel.TimeSeriesAnalysis"));
            return RunScenario(folder, scenario);
        }

        /// <summary>As the runtime's config has them, the assemblies that condition scripts compile against are vital, and
        /// (the program being the test runner) copied to the local settings folder, as RuntimeRunner does.</summary>
        public string[] RunWithConditions(string folder, string scenario)
        {
            string[] scripts = { "Ralvatix.Tools", "Ralvatix.Tools.Scripting", "Ralvatix.DataBase", "Ralvatix.ObjectModel", "Ralvatix.ObjectModel.AlarmServiceInterfaces",
                "Ralvatix.ObjectModel.HistoricalServiceInterfaces", "Ralvatix.ObjectModel.WebServicesInterfaces", "Ralvatix.ObjectModel.NotificationServiceInterfaces" };
            // Each script assembly name gets a suffix that closes its quote and adds vital="true",
            // so those entries are listed as vital while the three services that follow are not.
            Fact("init", StartHost(folder, "TimeSeriesAnalysis", scripts.Select(name => name + "\" vital=\"true").Concat(new[] { "Ralvatix.ObjectModel.AlarmService",
                "Ralvatix.ObjectModel.HistoricalService", "Ralvatix.ObjectModel.TimeSeriesAnalysis" }).ToArray()));
            // The local settings path comes from the host configuration, so it is only known once
            // StartHost has run.
            string settings = Ralvatix.Tools.HostFramework.HostConfiguration.Instance.LocalSettingsPath;
            Directory.CreateDirectory(settings);
            // The OPC client assembly is copied as well, even though it is not in the host list,
            // and any file already there is overwritten.
            foreach (string name in scripts.Concat(new[] { "Ralvatix.Clients.OPCClient" }))
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name + ".dll"), Path.Combine(settings, name + ".dll"), true);
            return RunScenario(folder, scenario);
        }

        private static ObjectTreeNode CreateProject(string file, out LocalProjectItem item)
        {
            // Each scenario starts from a new project at the given path, which lies in the test's
            // own folder.
            Project.Create(file);
            // Tag types live in the library item.
            Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Library", ProjectItemType.Library));
            item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            // Obj1 lives at the root of Item1's primary tree, and scenarios look it up again by
            // the name "Obj1" after reopening.
            ObjectTree tree = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId);
            TaggedObject taggedObject = TaggedObject.Create();
            var type = new TagDescriptorType();
            type.AttributeDescriptors.Add(new AttributeDescriptor("Value", "Value", AttributeValue.TypeCode.Double, 0.0));
            // The tag type has a Double attribute Value with a default of 0.0, and the helper
            // makes sure that type exists in the library item before T refers to it.
            taggedObject.TagDescriptors.Add(new TagDescriptor("T", Ralvatix.ObjectModel.Utilities.EnsureTagDescriptorTypeExistsInLib(item, type)));
            // The new node is returned, and callers cast it to TaggedObjectHolderTreeNode or
            // ITaggedObjectTreeNode to reach Obj1's tagged object.
            return tree.RootNode.AddTaggedObject("Obj1", taggedObject);
        }

        private static IChartPresentation AddChart(ObjectTreeNode node)
        {
            var owner = (ITaggedObject)((TaggedObjectHolderTreeNode)node).StoredObject;
            // The first AnaliticalChartWizard among the new-presentation wizards is used, so one
            // exists only when the chart plug-in has been loaded, and First throws otherwise.
            AnaliticalChartWizard wizard = WizardBase.GetWizards(NewPresentationWizard.WizardCategory).OfType<AnaliticalChartWizard>().First();
            // The wizard names the presentation C1 and puts it among Obj1's presentations, where
            // later lookups find it by that name.
            return (IChartPresentation)wizard.AddItem("C1", owner);
        }

        private static PenTrend AddPen(IChartPresentation chart, ObjectTreeNode node, string name = "P1")
        {
            // The pen always goes on the first trend of the active settings group and is bound to
            // T.Value in history group G.
            Trend trend = chart.Chart.ActiveSettingsGroup.Trends[0];
            ITaggedObject taggedObject = ((ITaggedObjectTreeNode)node).StoredObject;
            var locator = AttributeDescriptorLocator.Load(taggedObject.TagDescriptors[taggedObject.TagDescriptors.IndexByName("T")], "Value", node, PathType.Absolute);
            var pen = new PenTrend(trend, name, new PenSourceInfo(new BindingToAttribute(locator, "G")));
            trend.Pens.Add(pen);
            return pen;
        }

        private static int CountAreas(Control control)
        {
            // Trend areas are counted in the whole control tree, this control included, so a chart
            // split into two areas gives 2.
            return (control is AnaliticalTrendUnitControl ? 1 : 0) + control.Controls.Cast<Control>().Sum(child => CountAreas(child));
        }

        private void Open(string file)
        {
            LocalProjectItem item;
            IChartPresentation chart = AddChart(CreateProject(file, out item));
            Fact("added", chart.Name);
            UiThread.Run(delegate
            {
                using (var control = (AnaliticalChartPresentationControl)chart.CreateControl(null))
                {
                    control.Size = new System.Drawing.Size(800, 600);
                    control.OpenPresentation(chart);
                    Fact("areas", CountAreas(control));
                    // The split goes through the chart's ITrendProvider service instead of the
                    // settings group, so the open control has to rebuild its areas from it.
                    var provider = (ITrendProvider)((IServiceProvider)chart).GetService(typeof(ITrendProvider));
                    provider.CreateTrend(chart.Chart.ActiveSettingsGroup.Trends[0].Id, true, 0.5f);
                    Fact("areasAfterSplit", CountAreas(control));
                }
            });
        }

        /// <summary>A pen of T.Value in the group G, three points appended to it at runtime; the chart opened at runtime
        /// reads them through the item's HistoricalManager (TrendManager, TrendDataProvider, 025's TrendPenDataSource)
        /// and the ChartManager draws them in the pen's series.</summary>
        private void HistoryPen(string file)
        {
            LocalProjectItem item;
            ObjectTreeNode node = CreateProject(file, out item);
            var manager = (Ralvatix.ObjectModel.HistoricalService.HistoricalManager)item.GetService(typeof(Ralvatix.ObjectModel.HistoricalServiceInterfaces.IHistoricalManager));
            // History group G is built with a 200 ms flush period, and T.Value of Obj1 is added as
            // a history source in that group.
            var group = new Ralvatix.ObjectModel.HistoricalService.HistorySettingsGroupBuilder("G") { FlushPeriod = TimeSpan.FromMilliseconds(200) }.CreateSettingsGroup();
            manager.HistorySettingsGroups.Add(group);
            manager.HistorySources.Add(new Ralvatix.ObjectModel.HistoricalService.HistorySource(ObjectTreeNodeLocator.Create(node), "T", "Value", group.Id));
            IChartPresentation chart = AddChart(node);
            PenTrend pen = AddPen(chart, node);
            // The project is saved with the history settings and the pen, then design mode is
            // turned off, and the finally block turns it back on even if the scenario throws.
            Project.Instance.Save();
            Project.Instance.IsDesignMode = false;
            try
            {
                // Three points in the time window the chart shows now (its axis interval, aligned).
                DateTime start, end;
                // The time window is taken from the pen's trend as of now, using the FromEnd
                // rounding, so the points can be placed inside what the chart will show.
                TrendDataProvider.GetTimeWindow(pen.Owner, DateTime.UtcNow, Ralvatix.Tools.DateTimeTools.DateTimeRounding.FromEnd, out start, out end);
                // Each value is stamped at start plus i + 2 minutes (4.0 at +2, 5.0 at +3 and 6.0
                // at +4), and all three share the same quality.
                Ralvatix.ObjectModel.HistoricalServiceInterfaces.HistoricalServiceHelper.AppendRange(node, "T", "Value", "G", new[] { 4.0, 5.0, 6.0 }
                    .Select((value, i) => new AttributeValue(value) { LastChangingTime = start.AddMinutes(i + 2).Ticks, Quality = 0xC0 }).ToArray());
                UiThread.Run(delegate
                {
                    using (var control = (AnaliticalChartPresentationControl)chart.CreateControl(null))
                    {
                        control.Size = new System.Drawing.Size(800, 600);
                        control.OpenPresentation(chart);
                        var dundas = DundasChart(control);
                        // The chart refreshes on its timer and draws what its reader brought in.
                        var watch = System.Diagnostics.Stopwatch.StartNew();
                        // The loop waits up to 10 s, pumping messages so the chart's refresh timer
                        // can run, and stops as soon as any series has points.
                        while (watch.Elapsed < TimeSpan.FromSeconds(10) && !dundas.Series.Cast<Dundas.Charting.WinControl.Series>().Any(series => series.Points.Count > 0))
                        {
                            Application.DoEvents();
                            System.Threading.Thread.Sleep(20);
                        }
                        // Every series is recorded as "name:y;y;...", and the series are joined
                        // with commas.
                        Fact("series", string.Join(",", dundas.Series.Cast<Dundas.Charting.WinControl.Series>()
                            .Select(series => series.Name + ":" + string.Join(";", series.Points.Cast<Dundas.Charting.WinControl.DataPoint>().Select(point => point.YValues[0])))));
                        // The same chart is then painted to check that its time labels and grid
                        // are drawn.
                        Axes(dundas);
                    }
                });
            }
            finally
            {
                Project.Instance.IsDesignMode = true;
            }
        }

        /// <summary>In design mode, the chart just opened (its trend not read yet), a pen of T.Value added as the Properties
        /// dialog adds it, then a trend property changed (the chart reads its pens): the points of the pen's series.</summary>
        private void NewPenInDesign(string file)
        {
            LocalProjectItem item;
            ObjectTreeNode node = CreateProject(file, out item);
            IChartPresentation chart = AddChart(node);
            UiThread.Run(delegate
            {
                using (var control = (AnaliticalChartPresentationControl)chart.CreateControl(null))
                {
                    control.Size = new System.Drawing.Size(800, 600);
                    control.OpenPresentation(chart);
                    PenTrend pen = AddPen(chart, node);
                    // Changing a trend property makes the chart read its pens, and the new pen has
                    // no stored data, so its series has to stay empty.
                    pen.Owner.AxisTimeLabelsCount = 4;
                    var dundas = DundasChart(control);
                    // Only the series named by the pen's Id are counted, so points drawn in any
                    // other series do not change this fact.
                    Fact("points", dundas.Series.Cast<Dundas.Charting.WinControl.Series>().Where(series => series.Name == pen.Id.ToString()).Sum(series => series.Points.Count));
                }
            });
        }

        private void TimeGrid(string file)
        {
            LocalProjectItem item;
            Trend trend = AddChart(CreateProject(file, out item)).Chart.ActiveSettingsGroup.Trends[0];
            trend.AxisTimeLinesCount = 2;
            trend.AxisTimeLabelsCount = 4;
            double lineStep, labelStep;
            Dundas.Charting.WinControl.DateTimeIntervalType type;
            // Both calls write to the same interval type, so only the two step sizes are compared.
            Ralvatix.ObjectModel.TimeSeriesAnalysis.ChartUtilities.CalculateGridLinesInterval(trend, out lineStep, out type);
            Ralvatix.ObjectModel.TimeSeriesAnalysis.ChartUtilities.CalculateGridLabelsInterval(trend, out labelStep, out type);
            // The ratio is rounded to three places, so tiny floating-point remainders still give
            // exactly "2".
            Fact("labelStepsPerLineStep", Math.Round(lineStep / labelStep, 3));
        }

        /// <summary>The chart as it paints itself: its time labels below the pen's plot and a time grid line across the plot
        /// (pixels apart from the band's and the plot's own colour).</summary>
        private void Axes(Dundas.Charting.WinControl.Chart dundas)
        {
            using (var bitmap = new System.Drawing.Bitmap(dundas.Width, dundas.Height))
            using (var g = System.Drawing.Graphics.FromImage(bitmap))
            {
                // The whole chart is painted into a bitmap of its own size, and the axes of the
                // first series with points are used to find the plot's edges in pixels.
                dundas.PaintTo(g, dundas.ClientRectangle);
                var area = dundas.ChartAreas[dundas.Series.Cast<Dundas.Charting.WinControl.Series>().First(series => series.Points.Count > 0).ChartArea];
                Dundas.Charting.WinControl.Axis x = area.AxisX, y = area.AxisY;
                int left = (int)x.ValueToPixelPosition(x.View.GetViewMinimum()), right = (int)x.ValueToPixelPosition(x.View.GetViewMaximum());
                int top = (int)y.ValueToPixelPosition(y.View.GetViewMaximum()), bottom = (int)y.ValueToPixelPosition(y.View.GetViewMinimum());
                // The band samples every column across the plot's width, starting 3 px below the
                // plot's bottom and reaching at most 20 px down or to the bitmap's edge.
                var band = Enumerable.Range(left, right - left).SelectMany(px => Enumerable.Range(bottom + 3, Math.Min(20, bitmap.Height - bottom - 3)).Select(py => bitmap.GetPixel(px, py).ToArgb())).ToList();
                // The colour that occurs most often in the band is taken as its background.
                int back = band.GroupBy(c => c).OrderByDescending(c => c.Count()).First().Key;
                // Labels count as drawn when custom labels exist and more than 1/200 of the band's
                // pixels differ from the background; a band 600 px wide and 20 px tall needs over
                // 60 such pixels.
                Fact("labels", x.CustomLabels.Count > 0 && band.Count(c => c != back) > band.Count / 200);
                // gridX is the pixel of the first major grid line, and the plot's colour is
                // sampled 5 px to its right and 5 px below the plot's top.
                int gridX = (int)x.ValueToPixelPosition(x.View.GetViewMinimum() + x.MajorGrid.Interval), plot = bitmap.GetPixel(gridX + 5, top + 5).ToArgb();
                // Of the three pixel columns around gridX, the one with the most non-plot pixels
                // is taken, and it has to cover more than a quarter of the plot's height, for
                // example over 100 px of a 400 px plot.
                Fact("grid", Enumerable.Range(gridX - 1, 3).Max(px => Enumerable.Range(top + 1, bottom - top - 2).Count(py => bitmap.GetPixel(px, py).ToArgb() != plot)) > (bottom - top) / 4);
            }
        }

        /// <summary>A tag T1 of a library type with a level alarm on the object Tank; the chart's alarm pen bound to that
        /// condition (as PenAlarmBinderEditor binds it); at runtime the alarm is raised, and the chart opened then reads the
        /// condition's events through the alarm service (AlarmDataProvider) and marks them in the alarm area.</summary>
        private void AlarmPen(string folder, string file)
        {
            Project.Create(file);
            LocalProjectItem library = LocalProjectItem.Create("Library", ProjectItemType.Library);
            Project.Instance.ProjectItems.Add(library);
            LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            TaggedObjectHolderTreeNode node = AddLevelTank(library, item);
            TagDescriptor tag = node.StoredObject.TagDescriptors["T1"];
            var alarms = (Ralvatix.ObjectModel.AlarmService.AlarmManager)item.GetService(typeof(Ralvatix.ObjectModel.AlarmServiceInterfaces.IAlarmManager));
            // The events history file is placed in the test's folder, so the events written at
            // runtime are deleted along with it.
            alarms.EventsHistorySettings.FilePath = Path.Combine(folder, "events");
            IChartPresentation chart = AddChart(node);
            Trend trend = chart.Chart.ActiveSettingsGroup.Trends[0];
            // The pen has no value source of its own; its alarm source mode is None, and it is
            // bound to the Level condition of T1 on this node.
            var pen = new PenAlarm(trend, "A1", new PenSourceInfo())
            {
                AlarmSourceMode = ConstBindedValueMode.None,
                PenAlarmConditionAlarmBind = new AlarmConditionBinder(AlarmConditionLocator.Load(tag, "Level", node, PathType.Absolute), new ExchangeStrategy())
            };
            trend.Pens.Add(pen);
            Project.Instance.Save();
            Project.Instance.IsDesignMode = false;
            try
            {
                // H is set to 80 first and Value to 85 after it, so the value lies above the limit
                // and the Level condition should turn active.
                node.DataAccess.SetValue("T1", "H", new AttributeValue(80f));
                node.DataAccess.SetValue("T1", "Value", new AttributeValue(85f));
                // The loop waits at most 50 times 100 ms, which is 5 s, for the condition to
                // become active, and the fact records whichever state it reached.
                for (int i = 0; i < 50 && !node.ConditionsAccess.GetCondition("T1", "Level").Active; i++)
                    System.Threading.Thread.Sleep(100);
                Fact("active", node.ConditionsAccess.GetCondition("T1", "Level").Active);
                // The alarm manager is flushed before the chart opens, so the event can be read
                // from the events history.
                alarms.Flush();
                UiThread.Run(delegate
                {
                    using (var control = (AnaliticalChartPresentationControl)chart.CreateControl(null))
                    {
                        control.Size = new System.Drawing.Size(800, 600);
                        control.OpenPresentation(chart);
                        var dundas = DundasChart(control);
                        // The pen's series is looked up again on every call, because the chart may
                        // create it only after reading the events.
                        Func<Dundas.Charting.WinControl.Series> series = () => dundas.Series.Cast<Dundas.Charting.WinControl.Series>().FirstOrDefault(s => s.Name == pen.Id.ToString());
                        var watch = System.Diagnostics.Stopwatch.StartNew();
                        while (watch.Elapsed < TimeSpan.FromSeconds(10) && (series() == null || series().Points.Count == 0))
                        {
                            Application.DoEvents();
                            System.Threading.Thread.Sleep(20);
                        }
                        // The fact is "area:count" of the pen's series, or "none" when no such
                        // series appeared within the 10 s.
                        Fact("alarmSeries", series() == null ? "none" : series().ChartArea + ":" + series().Points.Count);
                    }
                });
            }
            finally
            {
                Project.Instance.IsDesignMode = true;
            }
        }

        /// <summary>The charting control that the trend area of <paramref name="control"/> draws on.</summary>
        private static Dundas.Charting.WinControl.Chart DundasChart(Control control)
        {
            // Chart is a non-public property of AnaliticalTrendUnitControl, so it is read by
            // reflection from the first area that FindArea returns.
            return (Dundas.Charting.WinControl.Chart)typeof(AnaliticalTrendUnitControl)
                .GetProperty("Chart", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(FindArea(control));
        }

        private static AnaliticalTrendUnitControl FindArea(Control control)
        {
            // The search is depth first: it returns the control itself if it is an area, otherwise
            // the first area found among its children in order, or null when there is none.
            return control as AnaliticalTrendUnitControl ?? control.Controls.Cast<Control>().Select(FindArea).FirstOrDefault(area => area != null);
        }

        private void AreaUndo(string file)
        {
            LocalProjectItem item;
            IChartPresentation chart = AddChart(CreateProject(file, out item));
            Guid editor = Guid.NewGuid();
            // The global undo provider is replaced, so the trend operations below are recorded
            // under this editor's Guid.
            UndoPolicy.Provider = new EditorUndo(editor);
            SettingsGroup group = chart.Chart.ActiveSettingsGroup;
            Trend first = group.Trends[0];
            Trend second = group.CreateTrend(first.Id, true, 0.5f);
            Fact("afterCreate", group.Trends.Count);
            // After the split the root region holds no trend (Guid.Empty), and its second region
            // holds the new trend.
            Fact("split", group.Regions.TrendId == Guid.Empty && group.Regions.SecondRegion.TrendId == second.Id);
            UndoManager.Instance.Undo(editor);
            Fact("afterUndo", group.Trends.Count);
            // Undo has to turn the root back into a leaf that holds the first trend.
            Fact("leafAgain", group.Regions.TrendId == first.Id);
            UndoManager.Instance.Redo(editor);
            Fact("afterRedo", group.Trends.Count);
            // RemoveTrend is recorded under the same editor, so the Undo that follows reverses the
            // removal and not the earlier split.
            group.RemoveTrend(second);
            Fact("afterRemove", group.Trends.Count);
            UndoManager.Instance.Undo(editor);
            Fact("afterRemoveUndo", group.Trends.Count);
        }


        /// <summary>The pen's high limit bound to its tag's attribute as the chart's toolbar binds it, then Undo.</summary>
        private void BinderUndo(string file)
        {
            LocalProjectItem item;
            ObjectTreeNode node = CreateProject(file, out item);
            PenTrend pen = AddPen(AddChart(node), node);
            Guid editor = Guid.NewGuid();
            UndoPolicy.Provider = new EditorUndo(editor);
            // The high limit is bound to the same attribute as the pen, through a clone of the
            // pen's own attribute locator.
            var locator = (AttributeDescriptorLocator)((BindingToAttribute)pen.PenBind.Binding).AttributeLocator.Clone();
            // Setting the property is the step that Undo must reverse, and after Undo the property
            // reads null.
            pen.HiLimitBinderToAttribute = new AttributeBinder(locator, new ExchangeStrategy());
            Fact("bound", pen.HiLimitBinderToAttribute != null);
            UndoManager.Instance.Undo(editor);
            Fact("undone", pen.HiLimitBinderToAttribute == null);
        }

        private void SaveLoad(string file)
        {
            LocalProjectItem item;
            ObjectTreeNode node = CreateProject(file, out item);
            IChartPresentation chart = AddChart(node);
            AddPen(chart, node);
            SettingsGroup group = chart.Chart.ActiveSettingsGroup;
            // A second trend is split off the first, so the save has to store two trends and a
            // region tree.
            group.CreateTrend(group.Trends[0].Id, false, 0.3f);
            Trend second = group.Trends[1];
            // The second trend's title mode is set to Attribute, so a trend property is changed
            // before the save.
            second.TrendTitleMode = TrendTitleMode.Attribute;
            Project.Instance.Save();
            Fact("dirtyAfterSave", Project.Instance.IsDirty);
            Project.Instance.Dispose();

            Project.Open(file);
            var reopened = Project.Instance.ProjectItems[item.Id];
            ObjectTreeNode reopenedNode = reopened.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode.Nodes["Obj1"];
            var owner = (ITaggedObject)((TaggedObjectHolderTreeNode)reopenedNode).StoredObject;
            var loaded = (IChartPresentation)owner.Presentations["C1"];
            SettingsGroup loadedGroup = loaded.Chart.ActiveSettingsGroup;
            Fact("trends", loadedGroup.Trends.Count);
            Fact("pen", loadedGroup.Trends[0].Pens[0].Name);
            // After the reload the first region must still refer to the first trend by its Id.
            Fact("region", loadedGroup.Regions.FirstRegion.TrendId == loadedGroup.Trends[0].Id);
            Fact("lineStyleBinding", Binder.Instance.BindToType("Ralvatix.ObjectModel.TimeSeriesAnalysis", "Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.LineStyle").FullName);
            Fact("dataSourceBinding", Binder.Instance.BindToType("Ralvatix.ObjectModel.TimeSeriesAnalysis", "Ralvatix.ObjectModel.TimeSeriesAnalysis.TrendDataSource.TrendPenDataSource").FullName);

        }

        /// <summary>The chart cloned as TrendPropertiesForm.ShowFormDialog takes its backup, made and after a save and a new open.</summary>
        private void Clone(string file)
        {
            LocalProjectItem item;
            ObjectTreeNode node = CreateProject(file, out item);
            IChartPresentation chart = AddChart(node);
            PenTrend pen = AddPen(chart, node);
            // The high alarm limit is bound to the constant 90 and its line is coloured green, and
            // the limit helper reads both back.
            pen.PenLimitBindings[(int)LimitType.HighAlarmLimit].Source.BindingToConstant = new BindingToConstantInfo { Value = new AttributeValue(90.0) };
            pen.HighAlarmLimit.Color = System.Drawing.Color.Green;
            Func<IChartPresentation, string> limit = presentation =>
            {
                // Cloning the whole chart is how the dialog takes its backup, and the first pen of
                // the first trend is the one set above.
                var copy = (PenTrend)((AnalyticChart)presentation.Chart.Clone()).ActiveSettingsGroup.Trends[0].Pens[0];
                PenLimitBindingInfo binding = copy.PenLimitBindings[(int)LimitType.HighAlarmLimit].Source;
                // The text is, for example, "Constant:90:Green", made from the binding type, the
                // constant's AsString and the colour name.
                return binding.BindingType + ":" + binding.BindingToConstant.Value.AsString + ":" + copy.HighAlarmLimit.Color.Name;
            };
            Fact("made", limit(chart));
            Project.Instance.Save();
            Project.Instance.Dispose();

            // After save, dispose and reopen, a clone of the loaded chart must give the same limit
            // text.
            Fact("loaded", limit(OpenChart(file, item.Id, out node)));
        }

        private void Remote(string file)
        {
            LocalProjectItem item;
            ObjectTreeNode node = CreateProject(file, out item);
            IChartPresentation chart = AddChart(node);
            AddPen(chart, node);
            // Port 0 makes the channel pick a free port, which is then read back from the first
            // URI of the channel.
            var channel = new System.Runtime.Remoting.Channels.Tcp.TcpChannel(0);
            System.Runtime.Remoting.Channels.ChannelServices.RegisterChannel(channel, false);
            // The provider is published under ChartProvider.rem, and the finally block disconnects
            // it and unregisters the channel.
            var served = new ChartProvider();
            System.Runtime.Remoting.RemotingServices.Marshal(served, "ChartProvider.rem");
            try
            {
                int port = new Uri(((System.Runtime.Remoting.Channels.ChannelDataStore)channel.ChannelData).ChannelUris[0]).Port;
                // The call goes through a TCP proxy over localhost, so GetChart's result crosses
                // the channel instead of being handed over inside the process.
                var provider = (ChartProvider)Activator.GetObject(typeof(ChartProvider), "tcp://localhost:" + port + "/ChartProvider.rem");
                ChartInfo info = provider.GetChart(item.Id, TaggedObjectPrimaryTree.TreeId, node.Id, "C1");
                Fact("remoteTrends", info.Chart.ActiveSettingsGroup.Trends.Count);
                Fact("remotePen", info.Chart.ActiveSettingsGroup.Trends[0].Pens[0].Name);
                try
                {
                    // No presentation named "Nope" exists on Obj1, so reaching the next line
                    // records "none" instead of the exception.
                    provider.GetChart(item.Id, TaggedObjectPrimaryTree.TreeId, node.Id, "Nope");
                    Fact("missing", "none");
                }
                catch (ObjectModelServerException e)
                {
                    Fact("missing", e.GetType().Name + ":" + e.Message);
                }
            }
            finally
            {
                System.Runtime.Remoting.RemotingServices.Disconnect(served);
                System.Runtime.Remoting.Channels.ChannelServices.UnregisterChannel(channel);
            }
        }

        /// <summary>
        /// A private context-menu item of the legend is clicked by its field name, and PerformClick
        /// runs its handler without the menu being shown.
        /// </summary>
        private static void ClickMenu(PenLegendControl legend, string field)
        {
            ((ToolStripMenuItem)typeof(PenLegendControl).GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .GetValue(legend)).PerformClick();
        }

        private void Legend(string file)
        {
            LocalProjectItem item;
            ObjectTreeNode node = CreateProject(file, out item);
            IChartPresentation chart = AddChart(node);
            PenTrend first = AddPen(chart, node);
            Trend trend = first.Owner;
            trend.Pens.Add(new PenTrend(trend, "P2"));
            trend.Pens.Add(new PenTrend(trend, "P3"));
            // This lists the Visible flags of all pens in order, for example "True,False,False"
            // after choosing Show only this pen on P1.
            Func<string> visibility = () => string.Join(",", trend.Pens.Select(pen => pen.Visible));
            UiThread.Run(delegate
            {
                // The legend is built for the first pen, so each menu action is applied relative
                // to P1.
                using (var legend = new PenLegendControl(first))
                {
                    ClickMenu(legend, "_contextMenu_ShowOnlyThisPen");
                    Fact("onlyThis", visibility());
                    ClickMenu(legend, "_contextMenu_InvertVisiblePens");
                    Fact("inverted", visibility());
                    ClickMenu(legend, "_contextMenu_ShowAllPens");
                    Fact("all", visibility());
                    ClickMenu(legend, "_contextMenu_AddAlarmPen");
                    Fact("afterAlarmPen", string.Join(",", trend.Pens.Select(pen => pen.GetType().Name)));
                }
            });
        }

        /// <summary>Two pens added as Properties > Add trend pen adds them (TrendPropertiesForm.AddTrendPen), then an alarm pen
        /// from the first one's legend menu.</summary>
        private void NewPenNames(string file)
        {
            LocalProjectItem item;
            ObjectTreeNode node = CreateProject(file, out item);
            Trend trend = AddChart(node).Chart.ActiveSettingsGroup.Trends[0];
            // Each name is asked for after the previous pen has been added, so the second call
            // sees Pen and returns Pen1.
            trend.Pens.Add(new PenTrend(trend, trend.GetNewPenName(), new PenSourceInfo()));
            trend.Pens.Add(new PenTrend(trend, trend.GetNewPenName(), new PenSourceInfo()));
            UiThread.Run(delegate
            {
                using (var legend = new PenLegendControl(trend.Pens[0]))
                    ClickMenu(legend, "_contextMenu_AddAlarmPen");
            });
            Fact("names", string.Join(",", trend.Pens.Select(pen => pen.Name)));
        }

        /// <summary>The chart's binding group B1 with the template "Good" of T.Value in the history group G.</summary>
        private static BindingGroup AddBindingGroup(IChartPresentation chart, ObjectTreeNode node)
        {
            ITaggedObject taggedObject = ((ITaggedObjectTreeNode)node).StoredObject;
            // The template is bound to T.Value of this node in history group G, with an absolute
            // path.
            var locator = AttributeDescriptorLocator.Load(taggedObject.TagDescriptors[taggedObject.TagDescriptors.IndexByName("T")], "Value", node, PathType.Absolute);
            var group = new BindingGroup("B1");
            chart.Chart.BindingGroups.Add(group);
            group.BindingForPens.Add(new BindingForPen(group, new PenSourceInfo(new BindingToAttribute(locator, "G"))) { Name = "Good" });
            return group;
        }

        private void Bindings(string file)
        {
            LocalProjectItem item;
            ObjectTreeNode node = CreateProject(file, out item);
            BindingGroup group = AddBindingGroup(AddChart(node), node);
            // This template has an empty PenSourceInfo and is named Unbound, and it sits beside
            // Good in the same group.
            group.BindingForPens.Add(new BindingForPen(group, new PenSourceInfo()) { Name = "Unbound" });
            Fact("valid", string.Join(",", group.BindingForPens.Select(binding => binding.IsValid)));
            Fact("names", string.Join(",", group.BindingForPens.Select(binding => binding.Name)));
        }

        /// <summary>The chart's Properties (TrendPropertiesService, as the chart's menu opens them) at design time with undo on:
        /// Add pens from binding, the template "Good" ticked and OK, then Close, answered Yes if asked.</summary>
        private void PensFromBinding(string file)
        {
            LocalProjectItem item;
            ObjectTreeNode node = CreateProject(file, out item);
            IChartPresentation chart = AddChart(node);
            BindingForPen binding = AddBindingGroup(chart, node).BindingForPens[0];
            // A fresh editor Guid is used, so undo recording is on while the properties dialog
            // runs.
            UndoPolicy.Provider = new EditorUndo(Guid.NewGuid());
            Trend trend = chart.Chart.ActiveSettingsGroup.Trends[0];
            bool asked = false, added = false, closed = false;
            System.Reflection.BindingFlags any = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            UiThread.Run(delegate
            {
                // The timer ticks every 50 ms on the UI thread while the modal dialogs are open
                // and drives them. It answers message boxes with Yes, ticks Good in the
                // add-from-binding form and confirms it, clicks the add-by-binding button once,
                // and closes the properties form once it has pens.
                using (var timer = new Timer { Interval = 50 })
                {
                    timer.Tick += delegate
                    {
                        foreach (Form form in Application.OpenForms.Cast<Form>().Where(form => form.Visible).ToArray())
                        {
                            // The message box is recognised only by its type name.
                            if (form.GetType().Name == "MessageBoxForm")
                            {
                                asked = true;
                                form.DialogResult = DialogResult.Yes;
                            }
                            else if (form is AddPensFromBindingForm)
                            {
                                var tree = (PenBindingsTreeView)typeof(AddPensFromBindingForm).GetField("_penBindingsTreeView", any).GetValue(form);
                                // While the tree is still loading, no node is searched for, and
                                // the form is left alone until a later tick.
                                TreeNode bindingNode = tree.IsInProgress ? null : tree.GetNode(binding);
                                if (bindingNode == null)
                                    continue;
                                tree.CheckNode(bindingNode, true);
                                form.DialogResult = DialogResult.OK;
                            }
                            else if (form is TrendPropertiesForm && !added)
                            {
                                added = true;
                                var button = (ToolStripButton)typeof(TrendPropertiesForm).GetField("_toolStripButton_addPenTrendBind", any).GetValue(form);
                                // BeginInvoke queues the click to run after this tick returns, so
                                // the form that the click opens does not run inside the timer
                                // handler.
                                form.BeginInvoke((Action)button.PerformClick);
                            }
                            else if (form is TrendPropertiesForm && trend.Pens.Count > 0 && !closed)
                            {
                                closed = true;
                                form.BeginInvoke((Action)form.Close);
                            }
                        }
                    };
                    timer.Start();
                    // The timer is started before this call, because the call shows the dialogs
                    // that the ticks answer.
                    new TrendPropertiesService().ShowSettings(trend);
                }
            });
            Fact("asked", asked);
            Fact("pens", string.Join(",", trend.Pens.Select(pen => pen.Name)));
        }

        private static IChartPresentation OpenChart(string file, Guid item, out ObjectTreeNode node)
        {
            // The saved file becomes the new Project.Instance, node is set to Obj1 of the given
            // item in that project, and C1 is returned.
            Project.Open(file);
            node = Project.Instance.ProjectItems[item].GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode.Nodes["Obj1"];
            return Chart(node, "C1");
        }

        private static IChartPresentation Chart(ObjectTreeNode node, string name)
        {
            // The presentation is looked up by name on the tagged object that the node holds.
            return (IChartPresentation)((ITaggedObject)((TaggedObjectHolderTreeNode)node).StoredObject).Presentations[name];
        }

        /// <summary>The chart's binding groups and their templates, as "group:template+template,group:".</summary>
        private static string BindingNames(IChartPresentation chart)
        {
            // A chart with B1 holding Good and a group B2 with no templates gives "B1:Good,B2:".
            return string.Join(",", chart.Chart.BindingGroups.Select(group => group.Name + ":" + string.Join("+", group.BindingForPens.Select(binding => binding.Name))));
        }

        /// <summary>C1 with its binding group copied to its object as C2 (the presentation dropped on the object); the copy
        /// gets the template X in its B1 and a group B2; saved and opened again.</summary>
        private void CopyBindingGroups(string file)
        {
            LocalProjectItem item;
            ObjectTreeNode node = CreateProject(file, out item);
            IChartPresentation chart = AddChart(node);
            AddBindingGroup(chart, node);
            // C1 is copied onto the same object under the name C2, as dropping the presentation on
            // its object does.
            new Ralvatix.ObjectModel.PresentationManaging.Design.CopyPresentationToObjectHelper().DoAction(node, chart, "C2");
            var copy = Chart(node, "C2");
            copy.Chart.BindingGroups[0].BindingForPens.Add(new BindingForPen(copy.Chart.BindingGroups[0], new PenSourceInfo()) { Name = "X" });
            copy.Chart.BindingGroups.Add(new BindingGroup("B2"));
            Project.Instance.Save();
            Project.Instance.Dispose();
            chart = OpenChart(file, item.Id, out node);
            // The expected text is "B1:Good / B1:Good+X,B2:", meaning C1 is unchanged and C2 kept
            // what was added to it.
            Fact("groups", BindingNames(chart) + " / " + BindingNames(Chart(node, "C2")));
        }

        /// <summary>C1 with its binding group put on the clipboard as Edit > Copy puts it (058's ClipboardBoundObjectCollection,
        /// which travels serialized) and pasted on Obj2 (019's copy helper, as Paste runs it); the copy's B1 gets the template X;
        /// saved and opened again.</summary>
        private void PasteBindingGroups(string file)
        {
            LocalProjectItem item;
            ObjectTreeNode node = CreateProject(file, out item);
            // Obj2 is a sibling of Obj1 under the same root node.
            ObjectTreeNode other = node.Parent.AddTaggedObject("Obj2", TaggedObject.Create());
            AddBindingGroup(AddChart(node), node);
            var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            var stream = new MemoryStream();
            // C1 goes through a BinaryFormatter round trip, so what gets pasted is a deserialized
            // copy rather than the chart object itself.
            formatter.Serialize(stream, new ClipboardBoundObjectCollection { (IClipboardBoundObject)Chart(node, "C1") });
            stream.Position = 0;
            var log = new StringWriter();
            // Error-level traces are written to the log writer, and the "errors" fact is its text,
            // which is empty if the paste traced nothing.
            ObjectModelLog.Trace.Listeners.Add(new System.Diagnostics.TextWriterTraceListener(log));
            ObjectModelLog.Trace.Switch.Level = System.Diagnostics.SourceLevels.Error;
            new Ralvatix.ObjectModel.PresentationManaging.Design.CopyPresentationToObjectHelper().DoAction(other, ((ClipboardBoundObjectCollection)formatter.Deserialize(stream))[0], "C1");
            Fact("errors", log);
            var copy = Chart(other, "C1");
            copy.Chart.BindingGroups[0].BindingForPens.Add(new BindingForPen(copy.Chart.BindingGroups[0], new PenSourceInfo()) { Name = "X" });
            Project.Instance.Save();
            Project.Instance.Dispose();
            IChartPresentation chart = OpenChart(file, item.Id, out node);
            // Both charts are read from the reopened project, with Obj2 found as a sibling of the
            // reopened Obj1.
            Fact("groups", BindingNames(chart) + " / " + BindingNames(Chart(node.Parent.Nodes["Obj2"], "C1")));
        }

        private void SaveAllBindingGroup(string file)
        {
            // The chart is reopened first and then saved through the chart editor.
            SaveAllWithABindingGroup(file, true, true);
        }

        private void SaveAllNewChartBindingGroup(string file)
        {
            // The chart comes fresh from the wizard and is saved through the chart editor.
            SaveAllWithABindingGroup(file, false, true);
        }

        private void SaveAllWithTheBindingWindowOnly(string file)
        {
            // The chart comes fresh from the wizard and is saved through the Binding window alone.
            SaveAllWithABindingGroup(file, false, false);
        }

        /// <summary>A saved chart opened again (or one just made by the wizard), a binding group added, then Save all: the
        /// open editor saved (as EditorManager.SaveEditors does), the chart's or only the Binding window, and the project
        /// saved; the Binding window asks on close while the groups are dirty.</summary>
        private void SaveAllWithABindingGroup(string file, bool reopenFirst, bool chartEditor)
        {
            LocalProjectItem item;
            ObjectTreeNode node = CreateProject(file, out item);
            IChartPresentation chart = AddChart(node);
            // Saving and reopening first means the binding group is added to a chart that was
            // loaded from the file.
            if (reopenFirst)
            {
                Project.Instance.Save();
                Project.Instance.Dispose();
                chart = OpenChart(file, item.Id, out node);
            }
            AddBindingGroup(chart, node);
            // Adding the group must leave the project dirty, which is the first of the three
            // values in the fact.
            bool before = Project.Instance.IsDirty;
            UiThread.Run(delegate
            {
                if (chartEditor)
                    using (var control = (AnaliticalChartPresentationControl)chart.CreateControl(null))
                    {
                        control.OpenPresentation(chart);
                        // The editor is saved before the project, in the same order Save all uses.
                        control.Save();
                    }
                else
                    using (var window = new PenBindingsPresentationControl())
                    {
                        window.SetPresentation((AnaliticalChartPresentation)chart);
                        window.Save();
                    }
            });
            Project.Instance.Save();
            // The fact holds the project's dirty flag before and after the save, and the binding
            // groups' own dirty flag, with True,False,False expected.
            Fact("dirty", before + "," + Project.Instance.IsDirty + "," + chart.Chart.BindingGroups.IsDirty);
            Project.Instance.Dispose();
            // The reopened chart must still list B1 with its template Good.
            Fact("reopened", BindingNames(OpenChart(file, item.Id, out node)));
        }

        private void UpdateScript(string file)
        {
            LocalProjectItem item;
            ObjectTreeNode node = CreateProject(file, out item);
            IChartPresentation chart = AddChart(node);
            PenTrend pen = AddPen(chart, node);
            // The pen's script is made on first use (the script editor asks for it the same way).
            Func<PenTrend, Ralvatix.Tools.Scripting.Algorithms.Algorithm> updateScript = owner =>
                (Ralvatix.Tools.Scripting.Algorithms.Algorithm)typeof(PenTrend).GetProperty("UpdateScript", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(owner);
            var script = updateScript(pen);
            var module = (Ralvatix.Tools.Scripting.EventsBasedScripting.EventsBasedScriptModule)pen.Owner.ScriptModule;
            // The script's PropertyName has to be registered in the trend's module as an event
            // source, with the handler On plus that name for DataReceived.
            Fact("source", module.ContainsEventSource(script.PropertyName));
            Fact("handler", module.ContainsEventHandler(script.PropertyName, "DataReceived", "On" + script.PropertyName));
            // The module gives the pen instance back for that event source name, and its name is
            // P1.
            Fact("instance", ((PenTrend)pen.Owner.GetEventSourceInstance(script.PropertyName)).Name);
            // Saved with its script, whose handler's parameters the formatter refused, and opened again; then
            // typed as the script's editor writes it (a change of the trend's script module alone), saved and read back.
            Func<PenTrend> reopen = () =>
            {
                Project.Instance.Save();
                Project.Instance.Dispose();
                ObjectTreeNode reopened;
                return (PenTrend)OpenChart(file, item.Id, out reopened).Chart.ActiveSettingsGroup.Trends[0].Pens[0];
            };
            // The first reopen stores the pen with its script, and the text is then set on the pen
            // that was loaded.
            PenTrend loaded = reopen();
            updateScript(loaded).Expression = "int x = 1;";
            // UpdateScriptModule is called by reflection after the Expression is set, and the
            // reopen that follows must read "int x = 1;" back.
            typeof(PenTrend).GetMethod("UpdateScriptModule", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(loaded, null);
            Fact("kept", updateScript(reopen()).Expression);
            // A save that fails leaves what was stored before.
            var persistence = (IProjectItemPersistenceService)Project.Instance.ProjectItems[item.Id].GetService(typeof(IProjectItemPersistenceService));
            // A string is stored under a new id, and then a Stopwatch, which is not serializable,
            // is saved under the same id.
            Guid id = Guid.NewGuid();
            persistence.SaveCustomObject(id, "stored");
            Fact("failedSave", Record.Exception(() => persistence.SaveCustomObject(id, new System.Diagnostics.Stopwatch())).GetType().Name + ":" + persistence.LoadCustomObject(id));
        }

        private void Print(string file)
        {
            LocalProjectItem item;
            ObjectTreeNode node = CreateProject(file, out item);
            IChartPresentation chart = AddChart(node);
            SettingsGroup group = chart.Chart.ActiveSettingsGroup;
            // The split gives two trends, so two areas have to fit on the single page.
            group.CreateTrend(group.Trends[0].Id, true, 0.5f);
            // Two pens shown in the legend under one name.
            foreach (string name in new[] { "P1", "P2" })
            {
                PenTrend pen = AddPen(chart, node, name);
                pen.UseVisibleName = true;
                pen.VisibleNameConst = "Flow";
            }
            UiThread.Run(delegate
            {
                using (var control = (AnaliticalChartPresentationControl)chart.CreateControl(null))
                {
                    control.Size = new System.Drawing.Size(800, 600);
                    control.OpenPresentation(chart);
                    var charts = new List<KeyValuePair<AnaliticalTrendUnitControl, System.Drawing.Rectangle>>();
                    // Each area's rectangle is taken relative to the chart control, which is the
                    // control passed in as the root.
                    CollectAreas(control, control, charts);
                    using (var form = new Ralvatix.ObjectModel.TimeSeriesAnalysis.Printing.AnaliticalChartPrintSettingsForm(charts, chart.FullName, control.Size))
                    {
                        // The form's print document is private, so it is read by reflection, and
                        // its ChartControls is set to the collected areas.
                        var document = (System.Drawing.Printing.PrintDocument)typeof(Ralvatix.ObjectModel.TimeSeriesAnalysis.Printing.AnaliticalChartPrintSettingsForm)
                            .GetField("m_printDocument", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(form);
                        document.GetType().GetProperty("ChartControls").SetValue(document, charts);
                        // A preview controller renders the pages as images instead of sending them
                        // to a printer, so the page count can be read once Print returns.
                        var controller = new System.Drawing.Printing.PreviewPrintController();
                        document.PrintController = controller;
                        document.Print();
                        Fact("pages", controller.GetPreviewPageInfo().Length);
                        // The page settings the document prints with (Mono's preview image keeps the paper's portrait size).
                        Fact("landscape", document.DefaultPageSettings.Landscape);
                    }
                }
            });
        }

        /// <summary>
        /// The search is depth first. An area is added with its client rectangle mapped through
        /// screen coordinates into the root's client coordinates, and the area's own children are
        /// not searched.
        /// </summary>
        private static void CollectAreas(Control root, Control control, List<KeyValuePair<AnaliticalTrendUnitControl, System.Drawing.Rectangle>> charts)
        {
            var area = control as AnaliticalTrendUnitControl;
            if (area != null)
            {
                charts.Add(new KeyValuePair<AnaliticalTrendUnitControl, System.Drawing.Rectangle>(area, root.RectangleToClient(area.RectangleToScreen(area.ClientRectangle))));
                return;
            }
            foreach (Control child in control.Controls)
                CollectAreas(root, child, charts);
        }
    }
}

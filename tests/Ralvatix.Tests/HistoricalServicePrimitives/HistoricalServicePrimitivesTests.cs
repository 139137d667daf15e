/*
 * Exercises the history service's Trend and TabularTrend primitives and two report data sources
 * inside a freshly started host. Each xunit test passes a scenario name to Run.
 * HostRunner.InDomain creates HistoricalServicePrimitivesHostRunner in an AppDomain of its own,
 * and that runner starts the host, recording the result as "init". RunScenario then invokes the
 * private method of that name with the temp folder and a project file path. The scenario records
 * "name=value" facts, which travel back as strings and are parsed into the dictionary each test
 * asserts on. Most scenarios share CreateProject, which builds Obj1 with tag T and a Double
 * attribute Value, and Record, which adds settings group "G" and writes 10, 11 and 12.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using Ralvatix.GraphicEngine;
using Ralvatix.GraphicEngine.Primitives.PrimitiveTable;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.HistoricalService;
using Ralvatix.ObjectModel.HistoricalService.HistorySettingsGroupStorage;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Binding;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Limits;
using Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTabularTrend;
using Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend;
using Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.StyleParams;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Reports;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.DateTimeTools;
using Ralvatix.Tools.Parameters;
using Xunit;

namespace Ralvatix.Tests.HistoricalServicePrimitives
{
    /// <summary>
    /// The Trend and Tabular trend primitives and the history report data source of the history service as the host loads them: each test
    /// runs the real ApplicationHost in an AppDomain of its own with the history service and the report plug-ins,
    /// creates a project whose tagged object has a pen in a settings group, and works through the primitive's pens, a scheme in Play or
    /// a report's data source.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class HistoricalServicePrimitivesTests : IDisposable
    {
        /// <summary>
        /// xunit makes a new instance for every test, so each test gets its own folder for the host
        /// configuration, settings and project.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "histprim-" + Guid.NewGuid().ToString("N"));

        public HistoricalServicePrimitivesTests()
        {
            // Must exist before Run, since StartHost writes the configuration file straight into
            // it.
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // Runs after InDomain has unloaded the domain that wrote the files; the recursive
            // delete removes the settings and project subfolders too.
            Directory.Delete(folder, true);
        }

        private IDictionary<string, string> Run(string scenario)
        {
            // InDomain splits each fact at its first '=' only, so values may contain '='; a fact
            // name recorded twice would make ToDictionary throw.
            return HostRunner.InDomain<HistoricalServicePrimitivesHostRunner>(runner => runner.Run(folder, scenario));
        }

        [Fact]
        public void TrendReloadsItsPensLimitBindingsAndStylesThroughTheRegisteredLoader()
        {
            IDictionary<string, string> facts = Run("TrendSerialization");

            Assert.Equal("True", facts["init"]);
            Assert.Equal("Trend", facts["type"]);
            // Pen names are joined with ";", so "P1" alone means exactly one pen came back.
            Assert.Equal("P1", facts["pens"]);
            Assert.Equal("3.5", facts["lineWidth"]);
            // Colors are compared by ARGB, so the fact is "True" whenever the reloaded color has
            // the same channels, whatever its name.
            Assert.Equal("True", facts["lineColor"]);
            Assert.Equal("Constant:90", facts["highAlarm"]);
            // A limit never given a constant prints its binding type name instead of
            // "Constant:value".
            Assert.Equal("None", facts["lowAlarm"]);
            Assert.Equal("2.5", facts["highAlarmStyleWidth"]);
        }

        [Fact]
        public void PenReadsTheRecordedHistoryOfItsAttributeAlsoWhatIsStoredAfterItsFirstReadAndShowsItsConstantLimit()
        {
            IDictionary<string, string> facts = Run("PenReading");

            Assert.Equal("True", facts["open"]);
            // Y values of every point read over start..now: the three points Record wrote at one,
            // two and three minutes after start.
            Assert.Equal("10;11;12", facts["points"]);
            // Points stored after the first read, inside the part of the window already read, appear at the next update of
            // the moved window (the cache is on, as a new pen has it).
            Assert.Equal("10;11;12;13;14", facts["moved"]);
            // A window after the last stored point, read as the analytical trend reads (an interval request, ten points a
            // pixel), holds none of its own: the point stored before it (the bound) is its value.
            Assert.Equal("14", facts["afterLast"]);
            Assert.Equal("True", facts["good"]);
            // Visibility and value of the limit, joined with ":"; 90 is the constant bound in
            // PenReading.
            Assert.Equal("True:90", facts["highAlarm"]);
            Assert.Equal("False", facts["lowAlarm"]);
            // Closing the source and then clearing the cache leaves the pen with no points.
            Assert.Equal("0", facts["afterClose"]);
        }

        [Fact]
        public void TrendDataSourceOfAReportListsTheAttributeHistoryOfTheLastHour()
        {
            IDictionary<string, string> facts = Run("ReportTrendDataSource");

            Assert.Equal("True", facts["init"]);
            // Column 1 holds the value and column 3 the quality, as the scenario reads them.
            Assert.Equal("4", facts["columns"]);
            Assert.Equal("10;11;12", facts["values"]);
            // 192 is 0xC0, the quality Point gives every recorded value.
            Assert.Equal("192", facts["quality"]);
        }

        /// <summary>A report's step parameter applies to its own query only: the group data source keeps the step it was given.</summary>
        [Fact]
        public void HistoryGroupDataSourceQueriedWithAStepParameterKeepsItsOwnStep()
        {
            IDictionary<string, string> facts = Run("ReportHistoryGroupDataSource");

            // Twelve rows is one hour at the parameter's 5-minute step (60 / 5); the descriptor's
            // own 10 minutes would give 6.
            Assert.Equal("12", facts["rows"]);
            // Read back from the descriptor's Interval after the query, so the query must not have
            // written the parameter's 5 into it.
            Assert.Equal("10", facts["step"]);
        }

        /// <summary>The week a history group data source reads (GetIntervalBounds) starts on the culture's first weekday before its end.</summary>
        [Fact]
        public void WeekIntervalEndingOnASundayStartsOnTheMondayBeforeWhereWeeksStartOnMonday()
        {
            // The culture is per thread and is restored in the finally, so later tests on this
            // thread keep theirs.
            System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // ru-RU starts its weeks on Monday, which fixes the expected bounds below.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("ru-RU");
            try
            {
                // A Sunday afternoon: the week holding it began on the Monday six days earlier.
                var sunday = new DateTime(2024, 5, 5, 15, 0, 0, DateTimeKind.Local);
                DateTime start, end;
                new DateTimeInterval(1, DateTimeUnit.Week, DateTimeRounding.FromBegin, 1, DateTimeUnit.Day)
                    .GetIntervalBounds(sunday, -1, out start, out end, TimeZone.CurrentTimeZone);
                // Rounded from the beginning, the one-week interval starts on that Monday at
                // midnight.
                Assert.Equal(new DateTime(2024, 4, 29), start);
                new DateTimeInterval(1, DateTimeUnit.Week, DateTimeRounding.FromEnd, 1, DateTimeUnit.Day)
                    .GetIntervalBounds(sunday, -1, out start, out end, TimeZone.CurrentTimeZone);
                // Rounded from the end, the interval is the whole week before: from the Monday a
                // week earlier up to that same Monday.
                Assert.Equal(new[] { new DateTime(2024, 4, 22), new DateTime(2024, 4, 29) }, new[] { start, end });
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void TabularTrendOnASchemeShowsInPlayTheRecordedValuesWithItsColumnsDecimalCountAndItsNullValueBeforeThemAndNothingAfterStop()
        {
            IDictionary<string, string> facts = Run("TabularTrendPlay");

            // The oldest row (the window's start, the last row bottom up) lies a minute before the first recorded point.
            Assert.Equal("12.00;11.00;10.00;Null", facts["values"]);
            // The last row is the oldest; it lies before any recorded point, so it shows the null
            // text.
            Assert.Equal("Null", facts["oldest"]);
            // Every cell of every row is collected and deduplicated, so a lone "" means all of
            // them were emptied on stop.
            Assert.Equal("", facts["afterStop"]);
        }

        [Fact]
        public void PenBindingDialogOfAPenColumnOpensWhollyOnTheScreen()
        {
            IDictionary<string, string> facts = Run("PenBindingDialog");

            // "True" only if the dialog's bounds lie inside its screen's working area.
            Assert.Equal("True", facts["onScreen"]);
        }
    }

    /// <summary>
    /// Lives in the test domain and runs there; HostRunner is a MarshalByRefObject, so the test
    /// domain holds only a proxy, and the string[] facts are returned across the boundary.
    /// </summary>
    public class HistoricalServicePrimitivesHostRunner : HostRunner
    {
        /// <summary>
        /// Instance members, public or not, so the Trend properties read below are found whatever
        /// their access.
        /// </summary>
        private const BindingFlags Internal = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        public string[] Run(string folder, string scenario)
        {
            // The init result is recorded rather than asserted here, so the scenario still runs;
            // the test checks "init" where it needs it.
            Fact("init", StartHost(folder, "HistoricalServicePrimitives", "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel",
                "Ralvatix.ObjectModel.AlarmService", "Ralvatix.ObjectModel.ScheduleServiceInterfaces", "Ralvatix.ObjectModel.ScheduleService",
                "Ralvatix.Tools.Scripting", "Ralvatix.Reporting.Core", "Ralvatix.ObjectModel.Reports", "Ralvatix.ObjectModel.HistoricalService"));

            // RunScenario passes (folder, file) because every scenario here takes two parameters,
            // and it disposes Project.Instance afterwards even if the scenario throws.
            return RunScenario(folder, scenario);
        }

        private static IList<TrendPenInfo> Pens(Trend trend)
        {
            // Read by reflection and cast to IList<TrendPenInfo>; the same list serves adding pens
            // and naming them after a reload.
            return (IList<TrendPenInfo>)typeof(Trend).GetProperty("PenCollection", Internal).GetValue(trend, null);
        }

        /// <summary>A pen added to a new trend the way the pen editor adds it (to the trend's pen collection).</summary>
        private static TrendPenInfo AddPen(Trend trend, string name)
        {
            IList<TrendPenInfo> pens = Pens(trend);
            // The new pen is given the trend's common pen style, as the editor does, before it
            // joins the collection.
            var commonStyle = (IPenCommonStyle)typeof(Trend).GetProperty("PenCommonStyle", Internal).GetValue(trend, null);
            var pen = new TrendPenInfo(name, commonStyle);
            pens.Add(pen);
            return pen;
        }

        private static string Limit(PenLimitBindingInfo binding)
        {
            // A constant binding prints its value's string, e.g. 90.0 gives "Constant:90"; any
            // other binding prints only its type.
            return binding.BindingType == PenLimitBindingType.Constant
                ? "Constant:" + binding.BindingToConstant.Value.AsString
                : binding.BindingType.ToString();
        }

        private void TrendSerialization(string folder, string file)
        {
            var trend = new Trend();
            TrendPenInfo pen = AddPen(trend, "P1");
            // Set through the public Pens view; the reload is checked through the same view.
            trend.Pens[0].LineWidth = 3.5f;
            trend.Pens[0].LineColor = Color.Red;
            pen.LimitBindings.HighAlarmLimit.BindingToConstant = new BindingToConstantInfo { Value = new AttributeValue(90.0) };
            trend.LimitStyles.HighAlarmLimit.LineWidth = 2.5f;

            var stream = new MemoryStream();
            new CustomSerializer().Serialize(stream, trend);
            // The stream must be rewound; otherwise deserializing would start at its end.
            stream.Position = 0;
            // Deserialized as the base Primitive, so the concrete type has to come from the
            // stream; the "type" fact checks that it is Trend.
            var copy = (Trend)new CustomSerializer().Deserialize<Primitive>(stream);

            Fact("type", copy.GetType().Name);
            Fact("pens", string.Join(";", Pens(copy).Select(p => p.Name)));
            Fact("lineWidth", copy.Pens[0].LineWidth);
            Fact("lineColor", copy.Pens[0].LineColor.ToArgb() == Color.Red.ToArgb());
            Fact("highAlarm", Limit(Pens(copy)[0].LimitBindings.HighAlarmLimit));
            Fact("lowAlarm", Limit(Pens(copy)[0].LimitBindings.LowAlarmLimit));
            Fact("highAlarmStyleWidth", copy.LimitStyles.HighAlarmLimit.LineWidth);
        }

        private void PenReading(string folder, string file)
        {
            ObjectTreeNode node;
            LocalProjectItem item = CreateProject(file, out node);
            var manager = (HistoricalManager)item.GetService(typeof(IHistoricalManager));
            // start is ten minutes ago, and the three points sit one, two and three minutes after
            // it.
            DateTime start = Record(node, manager);

            var trend = new Trend { IsAsync = false };
            TrendPenInfo pen = AddPen(trend, "P1");
            // Binds to T.Value in "G", the group Record has just filled.
            pen.Source.Binding = new BindingToAttribute(ValueLocator(node), "G");
            pen.LimitBindings.HighAlarmLimit.BindingToConstant = new BindingToConstantInfo { Value = new AttributeValue(90.0) };

            // Reading needs runtime mode; the finally puts design mode back so the project is
            // disposed as it was created.
            Project.Instance.IsDesignMode = false;
            try
            {
                // The source must be open before Read, and Close must follow the reads.
                pen.OpenDataSource(trend, manager);
                Fact("open", pen.IsDataSourceOpen);
                // end is taken once, so the moved window below shifts both bounds by exactly 30
                // seconds.
                DateTime end = DateTime.UtcNow;
                pen.Read(start, end, 0);
                // Re-evaluated at each use, so each fact shows the points after the latest Read.
                Func<string> points = () => string.Join(";", Enumerable.Range(0, pen.PointCount).Select(i => pen.GetPointAt(i).Y));
                Fact("points", points());
                Fact("good", pen.PointCount > 0 && pen.IsGoodQualityAt(0));
                Fact("highAlarm", pen.IsLimitVisible(LimitType.HighAlarmLimit) + ":" + pen.GetVisibleLimitValue(LimitType.HighAlarmLimit));
                Fact("lowAlarm", pen.IsLimitVisible(LimitType.LowAlarmLimit));
                // 13 and 14 land at four and five minutes after start, inside the window already
                // read, after the last point there.
                HistoricalServiceHelper.AppendRange(node, "T", "Value", "G", new[] { Point(13.0, start.AddMinutes(4)), Point(14.0, start.AddMinutes(5)) });
                pen.Read(start.AddSeconds(30), end.AddSeconds(30), 0);
                Fact("moved", points());
                pen.DrawingMode = PenDrawingMode.BrokenLine;
                // The window opens at six minutes, after the last point at five, and the drawing
                // mode is changed before this read.
                pen.Read(start.AddMinutes(6), end, 8000);
                Fact("afterLast", points());
                pen.CloseDataSource();
                // Only with the cache cleared as well does the point count drop to zero.
                pen.ClearCache();
                Fact("afterClose", pen.PointCount);
            }
            finally
            {
                Project.Instance.IsDesignMode = true;
            }
        }

        private void ReportTrendDataSource(string folder, string file)
        {
            ObjectTreeNode node;
            LocalProjectItem item = CreateProject(file, out node);
            var manager = (HistoricalManager)item.GetService(typeof(IHistoricalManager));
            // Only the recorded points matter here; the returned start is unused.
            Record(node, manager);

            // The report wizard is picked by its runtime type name, so no compile-time reference
            // to its type is needed.
            NewPresentationWizard wizard = WizardBase.GetWizards(NewPresentationWizard.WizardCategory).OfType<NewPresentationWizard>()
                .First(w => w.GetType().Name == "NewReportPresentationWizard");
            var report = (ReportPresentation)wizard.AddItem("Rep1", ((ITaggedObjectTreeNode)node).StoredObject);

            // The descriptor as the data source wizard leaves it: tag, attribute, settings group and the default time settings
            // (the changes of the last hour).
            Assembly service = typeof(HistoricalManager).Assembly;
            // Descriptor types are looked up by name in the history service assembly; passing true
            // makes a renamed type throw instead of returning null.
            Type descriptorType = service.GetType("Ralvatix.ObjectModel.HistoricalService.DataSources.TrendDataSource2Descriptor", true);
            // The constructor takes the data source name and the owning report.
            var descriptor = (DataSourceDescriptor)Activator.CreateInstance(descriptorType, "Trend1", report);
            descriptorType.GetProperty("TagLocator").SetValue(descriptor, TagDescriptorLocator.Load(Tag(node), node, PathType.Absolute), null);
            descriptorType.GetProperty("Attribute").SetValue(descriptor, "Value", null);
            descriptorType.GetProperty("SettingsGroupName").SetValue(descriptor, "G", null);
            descriptorType.GetProperty("TimeSettings").SetValue(descriptor,
                Activator.CreateInstance(service.GetType("Ralvatix.ObjectModel.HistoricalService.DataSources.TrendTimeSettings", true), true), null);

            Project.Instance.IsDesignMode = false;
            try
            {
                DataSource dataSource = descriptor.CreateDataSource(report.Report);
                DataTable table = dataSource.QueryTable();
                Fact("columns", table.Columns.Count);
                // Values are formatted with the invariant culture, so the decimal separator in the
                // fact does not depend on the domain's culture.
                Fact("values", string.Join(";", table.Rows.Cast<DataRow>().Select(row => Convert.ToString(row[1], System.Globalization.CultureInfo.InvariantCulture))));
                // "none" stands in for the quality when the table is empty, so the assertion fails
                // instead of throwing.
                Fact("quality", table.Rows.Count > 0 ? table.Rows[0][3] : "none");
                dataSource.Dispose();
            }
            finally
            {
                Project.Instance.IsDesignMode = true;
            }
        }

        private void ReportHistoryGroupDataSource(string folder, string file)
        {
            ObjectTreeNode node;
            LocalProjectItem item = CreateProject(file, out node);
            NewPresentationWizard wizard = WizardBase.GetWizards(NewPresentationWizard.WizardCategory).OfType<NewPresentationWizard>()
                .First(w => w.GetType().Name == "NewReportPresentationWizard");
            var report = (ReportPresentation)wizard.AddItem("Rep1", ((ITaggedObjectTreeNode)node).StoredObject);

            // The last hour in steps of 10 minutes; the report parameter "Step" may give another step in minutes.
            Type descriptorType = typeof(HistoricalManager).Assembly.GetType("Ralvatix.ObjectModel.HistoricalService.DataSources.HistoryGroupDataSource2Descriptor", true);
            var descriptor = (DataSourceDescriptor)Activator.CreateInstance(descriptorType, "Group1", report);
            PropertyInfo interval = descriptorType.GetProperty("Interval");
            // Spans one hour with no rounding and a 10-minute granulation.
            interval.SetValue(descriptor, new DateTimeInterval(1, DateTimeUnit.Hour, DateTimeRounding.None, 10, DateTimeUnit.Minute), null);
            // Names the report parameter that may override the granulation for a query.
            descriptorType.GetProperty("GranulationParameter").SetValue(descriptor, "Step", null);

            Project.Instance.IsDesignMode = false;
            try
            {
                DataSource dataSource = descriptor.CreateDataSource(report.Report);
                // A value of 5 for "Step"; the Guid only makes the parameter value distinct.
                DataTable table = dataSource.QueryTable(new ParameterValuesCollection(new[] { new ParameterValue(Guid.NewGuid(), "Step", 5) }));
                Fact("rows", table.Rows.Count);
                // Read after the query to show the descriptor's own granulation stayed at 10.
                Fact("step", ((DateTimeInterval)interval.GetValue(descriptor, null)).Granulation);
                dataSource.Dispose();
            }
            finally
            {
                Project.Instance.IsDesignMode = true;
            }
        }

        private void TabularTrendPlay(string folder, string file)
        {
            ObjectTreeNode node;
            LocalProjectItem item = CreateProject(file, out node);
            Record(node, (HistoricalManager)item.GetService(typeof(IHistoricalManager)));

            // A tabular trend of the last ten minutes on a scheme, its pen column bound to T.Value in "G" with two decimals.
            var trend = new TabularTrend { TimeTypeMode = TimeTypeMode.Minutes, TimeWindowWidth = 10 };
            var scheme = new Mnemoscheme { Name = "Screen", OwnerObject = item };
            scheme.Items.Add(trend);
            // Index 1 holds a PenColumn, the column that shows the bound values.
            var column = (PenColumn)trend.Columns[1];
            column.PenSource.Binding = new BindingToAttribute(ValueLocator(node), "G");
            // Two decimals turn 12.0 into "12.00" in the cells.
            column.DecimalNumericCount = 2;

            Project.Instance.IsDesignMode = false;
            try
            {
                // As the runtime host plays a scheme: it leaves design mode, then its blink phase advances.
                scheme.DesignMode = false;
                scheme.Phase = 1;
                // Distinct collapses the repeated rows, leaving the values newest first and then
                // the text shown where no point exists yet.
                Fact("values", string.Join(";", trend.Rows.Cast<TableRow>().Select(row => row.Cells[1].Text).Distinct()));
                Fact("oldest", ((TableRow)trend.Rows[trend.Rows.Count - 1]).Cells[1].Text);
                // Going back to design mode is the stop that the "afterStop" fact checks.
                scheme.DesignMode = true;
                Fact("afterStop", string.Join(";", trend.Rows.Cast<TableRow>().SelectMany(row => row.Cells.Cast<TableItem>()).Select(cell => cell.Text).Distinct()));
            }
            finally
            {
                // Repeated in the finally so a failure between start and stop still stops the
                // scheme.
                scheme.DesignMode = true;
                Project.Instance.IsDesignMode = true;
            }
        }

        /// <summary>A pen column's Pen binding "..." (the tabular trend's pen binding wizard), opened over the table's Columns dialog
        /// where DevEnv shows it on a 1280x1024 screen: at the window system's next stacked place, 242,242 or beyond.</summary>
        private void PenBindingDialog(string folder, string file)
        {
            ObjectTreeNode node;
            LocalProjectItem item = CreateProject(file, out node);
            var trend = new TabularTrend();
            // The trend is placed on a scheme owned by the item, so its columns have a project
            // context.
            new Mnemoscheme { Name = "Screen", OwnerObject = item }.Items.Add(trend);
            // The wizard type is looked up by name; passing true makes a missing type throw.
            Type wizard = typeof(TabularTrend).Assembly.GetType("Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTabularTrend.Design.PenBindingWizard", true);
            // The forms and the modal dialog are built and shown on the UI thread.
            UiThread.Run(delegate
            {
                var opened = new List<System.Windows.Forms.Form>();
                // Opens 560x420 forms until one appears at 242 or further right (at most 20), so
                // the window system places the next form where the summary describes.
                do
                {
                    opened.Add(new System.Windows.Forms.Form { Size = new Size(560, 420) });
                    opened[opened.Count - 1].Show();
                }
                while (opened[opened.Count - 1].Left < 242 && opened.Count < 20);
                // Calls the static method with pen column 1 and handles the dialog named
                // TrendSourceBindingForm once it shows.
                Programs.ModalDriver.Run(() => wizard.GetMethod("ChangeAttributeAndHistorySettingsGroup").Invoke(null, new object[] { trend.Columns[1] }),
                    Programs.ModalDriver.On("TrendSourceBindingForm", form =>
                    {
                        Fact("onScreen", System.Windows.Forms.Screen.FromControl(form).WorkingArea.Contains(form.Bounds));
                        // Cancel closes the dialog without changing the binding, letting the modal
                        // call return.
                        form.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                    }));
                // Disposes the helper forms so none of them outlive this scenario.
                opened.ForEach(form => form.Dispose());
            });
        }

        private static LocalProjectItem CreateProject(string file, out ObjectTreeNode objectNode)
        {
            // Creates Project.Instance for the file, which every later project call here uses.
            Project.Create(file);
            // Tag types live in the library item.
            Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Library", ProjectItemType.Library));
            LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            // Tagged objects go in the item's primary tree.
            ObjectTree tree = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId);
            TaggedObject taggedObject = TaggedObject.Create();
            var type = new TagDescriptorType();
            // One Double attribute "Value" with default 0.0, the attribute that pens, columns and
            // data sources read.
            type.AttributeDescriptors.Add(new AttributeDescriptor("Value", "Value", AttributeValue.TypeCode.Double, 0.0));
            // The tag uses the type returned by the library check, not the local instance, so it
            // refers to the library's copy.
            taggedObject.TagDescriptors.Add(new TagDescriptor("T", Ralvatix.ObjectModel.Utilities.EnsureTagDescriptorTypeExistsInLib(item, type)));
            objectNode = tree.RootNode.AddTaggedObject("Obj1", taggedObject);
            return item;
        }

        private static TagDescriptor Tag(ObjectTreeNode node)
        {
            ITaggedObject taggedObject = ((ITaggedObjectTreeNode)node).StoredObject;
            // Finds tag "T" by name among the object's tags.
            return taggedObject.TagDescriptors[taggedObject.TagDescriptors.IndexByName("T")];
        }

        private static AttributeDescriptorLocator ValueLocator(ObjectTreeNode node)
        {
            // An absolute locator to T.Value of this node, as pens and columns bind to it.
            return AttributeDescriptorLocator.Load(Tag(node), "Value", node, PathType.Absolute);
        }

        /// <summary>A settings group "G" with a pen on T.Value, and three good points 10, 11, 12 in the last minutes (returns the start).</summary>
        private static DateTime Record(ObjectTreeNode node, HistoricalManager manager)
        {
            var builder = new HistorySettingsGroupBuilder("G");
            // A folder of streams (HistorySettingsGroupFileStorage) holds the group's history.
            builder.SettingsGroupStorage = HistorySettingsGroupStorageManager.CreateStorage(new Guid("{74FD420F-F423-4d90-A998-222AB55112EC}"), builder.CreateSettingsGroup());
            // A short flush period lets written points reach storage quickly.
            builder.FlushPeriod = TimeSpan.FromMilliseconds(200);
            IHistorySettingsGroup group = builder.CreateSettingsGroup();
            manager.HistorySettingsGroups.Add(group);
            // Links Obj1's T.Value to the group by its id, so values appended for it are stored
            // there.
            manager.HistorySources.Add(new HistorySource(ObjectTreeNodeLocator.Create(node), "T", "Value", group.Id));
            // Saved before runtime mode, so the groups and sources are in the saved project.
            Project.Instance.Save();

            // UTC, matching the DateTime.UtcNow ends of the read windows.
            DateTime start = DateTime.UtcNow.AddMinutes(-10);
            Project.Instance.IsDesignMode = false;
            try
            {
                // Appending is done in runtime mode and the finally restores design mode, so
                // callers start and end in design mode.
                HistoricalServiceHelper.AppendRange(node, "T", "Value", "G", new[]
                {
                    Point(10.0, start.AddMinutes(1)), Point(11.0, start.AddMinutes(2)), Point(12.0, start.AddMinutes(3))
                });
            }
            finally
            {
                Project.Instance.IsDesignMode = true;
            }
            return start;
        }

        private static AttributeValue Point(double value, DateTime time)
        {
            var point = new AttributeValue(value);
            // The point's time is stored as ticks of the UTC time passed in.
            point.LastChangingTime = time.Ticks;
            // 0xC0 (192) is the quality checked by the report test and that the "good" fact
            // depends on.
            point.Quality = 0xC0;
            return point;
        }
    }
}

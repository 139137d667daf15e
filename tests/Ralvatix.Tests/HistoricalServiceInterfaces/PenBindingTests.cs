/*
 * Drives pen bindings and history lookups against a running history service, with each check
 * recorded as a named string fact that the xUnit class compares with its expected text. Each test
 * calls Run with a scenario name, and HostRunner.InDomain hands a PenBindingHostRunner that test's
 * own temporary folder. The runner starts the host there, then RunScenario(folder, scenario) runs
 * the scenario passed. Every scenario first calls CreateProject, which fills the runner's manager,
 * node and tag fields that the other steps read. The scenarios cover PenSourceInfo's
 * serializations, clone and check, attribute lookups, and the preview and compare forms, which are
 * driven through their private members by reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.HistoricalService;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.CustomSerialize;
using Xunit;

namespace Ralvatix.Tests.HistoricalServiceInterfaces
{
    /// <summary>
    /// Pen bindings and history lookups of the interfaces library against the real history service: the host runs
    /// the initializers of Ralvatix.Tools, Ralvatix.ObjectModel and Ralvatix.ObjectModel.HistoricalService (which
    /// registers the bindings' loaders and installs its manager on each item); a project holds Obj1 with tag T
    /// (attributes Value and Other), and T.Value is a pen of the settings group G.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class PenBindingTests : IDisposable
    {
        /// <summary>
        /// A new GUID per instance: xUnit builds a fresh instance for each test, so every test gets
        /// an empty folder of its own. The constructor creates it and Dispose deletes it with its
        /// contents.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "penbinding-" + Guid.NewGuid().ToString("N"));

        public PenBindingTests() { Directory.CreateDirectory(folder); }
        public void Dispose() { Directory.Delete(folder, true); }

        /// <summary>
        /// Runs one named scenario through HostRunner.InDomain and returns the facts it recorded,
        /// keyed by the names passed to Fact.
        /// </summary>
        private IDictionary<string, string> Run(string scenario)
        {
            return HostRunner.InDomain<PenBindingHostRunner>(runner => runner.Run(folder, scenario));
        }

        [Fact]
        public void PenSourceInfoSurvivesBothSerializationsAndReadsItsPenThroughTheManager()
        {
            IDictionary<string, string> facts = Run("PenSource");

            // The result of StartHost for the host and its listed assemblies.
            Assert.Equal("True", facts["init"]);
            // The custom round trip keeps an equal binding and the group G, and gives a hint path
            // built from item, object, tag and attribute.
            Assert.Equal("True/G/Item1.Obj1.T.Value", facts["custom"]);
            // BinaryFormatter also keeps the binding equal and keeps the group name.
            Assert.Equal("True/G", facts["binary"]);
            // The layout written as version 1 still yields group G through the current
            // deserializing constructor.
            Assert.Equal("G", facts["oldStream"]);
            // The clone's binding still equals the original after its group is renamed, and the
            // original's name stays G. So binding equality leaves the group name out, and the
            // clone does not share the original's binding.
            Assert.Equal("True/False", facts["clone"]);
            // A located binding passes Check on the node; a default BindingToAttribute fails it.
            Assert.Equal("True/False", facts["check"]);
            // The two points appended through the helper come back, in time order, through the
            // binding's own sync reader.
            Assert.Equal("4;5", facts["read"]);
        }

        [Fact]
        public void PreviewFormLoadsThePensPointsAndDeletesOne()
        {
            IDictionary<string, string> facts = Run("Preview");

            // Both points appended to G are loaded into the form's list.
            Assert.Equal("2", facts["loaded"]);
            // Deleting the first point, 7, leaves only 8 after the reload.
            Assert.Equal("1:8", facts["afterDelete"]);
            // The status text after G is loaded against the G2 reserve; the two groups hold points
            // at different times.
            Assert.Equal("Данные основного и резервного хранилищ различны", facts["reserveVerdict"]);
        }

        [Fact]
        public void CompareFormTellsIdenticalPensFromDifferentOnes()
        {
            IDictionary<string, string> facts = Run("Compare");

            // T.Value in G compared with itself.
            Assert.Equal("The history data are identical.", facts["same"]);
            // G holds points at +1 and +2 min, and G2 at +1 and +3 min, so the times differ.
            Assert.Equal("The history data differ.", facts["different"]);
            // With no points in the first grid, Copy on a row of the second stays enabled.
            Assert.Equal("True", facts["copyFromSecond"]);
        }

        [Fact]
        public void ARegisteredAttributeIsFoundAsAPenAndAnUnregisteredOneIsNot()
        {
            IDictionary<string, string> facts = Run("Lookups");

            // Value in G is trending. Other has no history source, and Value has none in a group
            // named NoSuchGroup.
            Assert.Equal("True/False/False", facts["trending"]);
            // The source found for Value in G names its attribute and reports the descriptor's
            // type, Double.
            Assert.Equal("Value/Double", facts["source"]);
            // Value exists on the node; an attribute named Missing does not.
            Assert.Equal("True/False", facts["exists"]);
            // Value's type as read from the node.
            Assert.Equal("Double", facts["type"]);
        }
    }

    public class PenBindingHostRunner : HostRunner
    {
        /// <summary>
        /// Records init from starting the host in the folder with these assemblies, then returns
        /// what RunScenario gives for the named scenario.
        /// </summary>
        public string[] Run(string folder, string scenario)
        {
            Fact("init", StartHost(folder, "PenBinding", "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel",
                "Ralvatix.ObjectModel.AlarmService", "Ralvatix.ObjectModel.HistoricalService"));
            return RunScenario(folder, scenario);
        }

        /// <summary>
        /// Set by CreateProject and read by the scenarios, so every scenario calls CreateProject
        /// before anything else.
        /// </summary>
        private HistoricalManager m_manager;
        private ObjectTreeNode m_node;
        private TagDescriptor m_tag;

        /// <summary>
        /// Builds the project each scenario starts from. A library item holds tag type Analog
        /// (Value: Double, default 0.0; Other: Int32, default 0), and Item1 holds Obj1 with tag T
        /// of that type.
        /// </summary>
        private void CreateProject(string file)
        {
            Project.Create(file);
            LocalProjectItem library = LocalProjectItem.Create("Lib", ProjectItemType.Library);
            Project.Instance.ProjectItems.Add(library);
            var type = new TagDescriptorType();
            type.AttributeDescriptors.Add(new AttributeDescriptor("Value", "Value", AttributeValue.TypeCode.Double, 0.0));
            type.AttributeDescriptors.Add(new AttributeDescriptor("Other", "Other", AttributeValue.TypeCode.Int32, 0));
            var typeNode = new TagDescriptorTypeTreeNode("Analog", type);
            library.GetTreeByTreeId(TagDescriptorTypeTree.TreeId).RootNode.Nodes.Add(typeNode);

            LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            TaggedObject taggedObject = TaggedObject.Create();
            m_tag = new TagDescriptor("T", typeNode.StoredObject);
            taggedObject.TagDescriptors.Add(m_tag);
            m_node = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode.AddTaggedObject("Obj1", taggedObject);

            // The item's history manager, taken as the concrete HistoricalManager; the scenarios
            // use it for groups, sources and sync readers.
            m_manager = (HistoricalManager)item.GetService(typeof(IHistoricalManager));
            // Group G flushes every 200 ms. Only T.Value is registered in it, so T.Other has no
            // history source until a scenario adds one.
            var builder = new HistorySettingsGroupBuilder("G") { FlushPeriod = TimeSpan.FromMilliseconds(200) };
            IHistorySettingsGroup group = builder.CreateSettingsGroup();
            m_manager.HistorySettingsGroups.Add(group);
            // The source locates Obj1's node and names tag T, attribute Value and group G by its
            // id.
            m_manager.HistorySources.Add(new HistorySource(ObjectTreeNodeLocator.Create(m_node), "T", "Value", group.Id));
        }

        /// <summary>
        /// Locator of one of tag T's attributes at Obj1's node, with an absolute path.
        /// </summary>
        private AttributeDescriptorLocator Locator(string attribute)
        {
            return AttributeDescriptorLocator.Load(m_tag, attribute, m_node, PathType.Absolute);
        }

        private void PenSource(string file)
        {
            CreateProject(file);
            // A pen source bound to T.Value in group G; every round trip below starts from this
            // one object.
            var info = new PenSourceInfo(new BindingToAttribute(Locator("Value"), "G"));

            // Round trip through the custom serializer in the current layout.
            PenSourceInfo custom = PenHolder.RoundTrip(info, false);
            var customBinding = (BindingToAttribute)custom.Binding;
            Fact("custom", info.Binding.Equals(custom.Binding) + "/" + customBinding.HistorySettingsGroupName + "/" + customBinding.HintPath);

            // A second round trip through BinaryFormatter, so PenSourceInfo must also serialize
            // that way.
            var formatter = new BinaryFormatter();
            var stream = new MemoryStream();
            formatter.Serialize(stream, info);
            stream.Position = 0;
            var binary = (PenSourceInfo)formatter.Deserialize(stream);
            Fact("binary", info.Binding.Equals(binary.Binding) + "/" + ((BindingToAttribute)binary.Binding).HistorySettingsGroupName);

            // A version 1 stream: the attribute binding inline, then the group name.
            Fact("oldStream", ((BindingToAttribute)PenHolder.RoundTrip(info, true).Binding).HistorySettingsGroupName);

            // Renaming the clone's group below shows whether the clone shares its binding with the
            // original.
            var clone = (PenSourceInfo)info.Clone();
            ((BindingToAttribute)clone.Binding).HistorySettingsGroupName = "Other";
            Fact("clone", clone.Binding.Equals(info.Binding) + "/" + (((BindingToAttribute)info.Binding).HistorySettingsGroupName == "Other"));
            Fact("check", info.Binding.Check(m_node) + "/" + new BindingToAttribute().Check(m_node));

            // The project is saved and leaves design mode before history is written; the finally
            // restores design mode even if the append or the read throws.
            Project.Instance.Save();
            Project.Instance.IsDesignMode = false;
            try
            {
                DateTime start = DateTime.UtcNow.AddMinutes(-10);
                // Points at +1 and +2 min after a start ten minutes ago, so both fall in the read
                // range below.
                HistoricalServiceHelper.AppendRange(m_node, "T", "Value", "G", new[] { Point(4.0, start.AddMinutes(1)), Point(5.0, start.AddMinutes(2)) });
                AttributeValue[] values;
                // The reader comes from the binding and the manager, not from the helper, and is
                // disposed when the read ends. Count 0 and no bounds ask only for the stored
                // points in start..start+3 min.
                using (IHistorySyncReaderEx reader = info.Binding.GetSyncReader(m_manager, m_node))
                    reader.ReadRaw(start, start.AddMinutes(3), 0, false, out values);
                Fact("read", string.Join(";", values.Select(v => v.AsString)));
            }
            finally
            {
                Project.Instance.IsDesignMode = true;
            }
        }

        private void Lookups(string file)
        {
            CreateProject(file);
            AttributeDescriptorLocator value = Locator("Value"), other = Locator("Other");
            // Three lookups: the registered pair, an attribute with no source, and a group name
            // that does not exist.
            Fact("trending", value.IsAttributeTrending(m_manager, m_node, "G") + "/" + other.IsAttributeTrending(m_manager, m_node, "G")
                + "/" + value.IsAttributeTrending(m_manager, m_node, "NoSuchGroup"));
            IHistorySource source = value.GetHistorySource(m_manager, m_node, "G");
            Fact("source", source.Attribute + "/" + source.GetAttributeType());
            // Loading a locator for an attribute absent from T still returns an object; only its
            // existence check then fails.
            var missing = AttributeDescriptorLocator.Load(m_tag, "Missing", m_node, PathType.Absolute);
            Fact("exists", value.CheckExistingAttribute(m_node) + "/" + missing.CheckExistingAttribute(m_node));
            Fact("type", value.DetermineAttributeType(m_node));
        }

        /// <summary>"Manually load history" of a pen at design time, as 025's HistorySourceViewController opens it: the form
        /// loads the points through 025's HistorySourceLoadHistoryHelper and deletes one through its point-delete helper.</summary>
        private void Preview(string file)
        {
            CreateProject(file);
            // The source for T.Value in G that CreateProject registered; it is the form's main
            // pen.
            var source = (HistorySource)m_manager.HistorySources[0];
            IHistorySettingsGroup group2 = new HistorySettingsGroupBuilder("G2") { FlushPeriod = TimeSpan.FromMilliseconds(200) }.CreateSettingsGroup();
            m_manager.HistorySettingsGroups.Add(group2);
            // A second source for the same attribute in G2, which the form reads as the reserve in
            // the last step.
            m_manager.HistorySources.Add(new HistorySource(ObjectTreeNodeLocator.Create(m_node), "T", "Value", group2.Id));
            Project.Instance.Save();
            Project.Instance.IsDesignMode = false;
            DateTime start = DateTime.UtcNow.AddMinutes(-10);
            try
            {
                // G gets 7 at +1 min and 8 at +2 min; G2 gets 9 at +3 min, so main and reserve
                // share no time.
                HistoricalServiceHelper.AppendRange(m_node, "T", "Value", "G", new[] { Point(7.0, start.AddMinutes(1)), Point(8.0, start.AddMinutes(2)) });
                HistoricalServiceHelper.AppendRange(m_node, "T", "Value", "G2", new[] { Point(9.0, start.AddMinutes(3)) });
            }
            finally
            {
                Project.Instance.IsDesignMode = true;
            }
            const System.Reflection.BindingFlags Private = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            UiThread.Run(delegate
            {
                // A watchdog: no window may stay open if a wait dialog were never closed.
                using (var watchdog = new System.Windows.Forms.Timer { Interval = 20000 })
                using (var form = new Ralvatix.ObjectModel.HistoricalServiceInterfaces.Design.PreviewHistoryFormExReserve(
                    new Ralvatix.ObjectModel.HistoricalService.ViewControllers.HistorySourceLoadHistoryHelper(source, m_manager),
                    new Ralvatix.ObjectModel.HistoricalService.ViewControllers.HistorySourcePointDeleteHistoryHelper(source, m_manager), false))
                {
                    // A Forms timer ticks through the UI thread's message loop, so it can close a
                    // modal dialog that would otherwise block the calls below.
                    watchdog.Tick += delegate { foreach (var open in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().Where(f => f.Modal).ToList()) open.Close(); };
                    watchdog.Start();
                    // The list is taken before loading. The counts read later from this same
                    // object show that the form fills it in place.
                    var points = (List<AttributeValue>)typeof(Ralvatix.ObjectModel.HistoricalServiceInterfaces.Design.PreviewHistoryFormExReserve).GetField("m_pointsList", Private).GetValue(form);
                    // Calls the load button's handler directly, with no sender.
                    form.GetType().GetMethod("GetHistoryBtn_Click", Private).Invoke(form, new object[] { null, EventArgs.Empty });
                    Fact("loaded", points.Count);
                    // The user's Yes to the question, then the delete and the reload it makes.
                    form.GetType().GetMethod("DeletePointFromTrendStorage", Private).Invoke(form, new object[] { points[0] });
                    // Count and values after the reload, for example "1:8" once 7 is gone.
                    Fact("afterDelete", points.Count + ":" + string.Join(";", points.Select(v => v.AsString)));
                    // The user shows the pen of G2 as the reserve and loads again: one point in each, at other times.
                    object control = form.GetType().GetField("m_getDataControl", Private).GetValue(form);
                    ((System.Windows.Forms.CheckBox)control.GetType().GetField("m_showReserveCheck", Private).GetValue(control)).Checked = true;
                    ((System.Windows.Forms.ComboBox)control.GetType().GetField("m_reserveTypeCombo", Private).GetValue(control)).SelectedItem =
                        Ralvatix.ObjectModel.HistoricalServiceInterfaces.Design.UseReserveStorage.AnotherGroup;
                    // Loads again with the reserve shown; the verdict lands in the status label
                    // read next.
                    form.GetType().GetMethod("GetHistoryBtn_Click", Private).Invoke(form, new object[] { null, EventArgs.Empty });
                    Fact("reserveVerdict", ((System.Windows.Forms.ToolStripStatusLabel)form.GetType().GetField("m_resultMessageLabel", Private).GetValue(form)).Text);
                }
            });
        }

        /// <summary>"Compare history" of two pens (025's CompareDataHistorySourceViewControllerExtension opens the form with two
        /// HistorySourceLoadHistoryHelpers; it compares the points' times): T.Value in G holds points at +1 and +2 min, in G2 at
        /// +1 and +3 min.</summary>
        private void Compare(string file)
        {
            CreateProject(file);
            var first = (HistorySource)m_manager.HistorySources[0];
            IHistorySettingsGroup group2 = new HistorySettingsGroupBuilder("G2") { FlushPeriod = TimeSpan.FromMilliseconds(200) }.CreateSettingsGroup();
            m_manager.HistorySettingsGroups.Add(group2);
            // The second pen: T.Value in G2.
            var second = new HistorySource(ObjectTreeNodeLocator.Create(m_node), "T", "Value", group2.Id);
            m_manager.HistorySources.Add(second);
            // A third pen, T.Other in G2, gets no points, so it gives an empty first grid.
            var empty = new HistorySource(ObjectTreeNodeLocator.Create(m_node), "T", "Other", group2.Id);
            m_manager.HistorySources.Add(empty);
            Project.Instance.Save();
            Project.Instance.IsDesignMode = false;
            DateTime start = DateTime.UtcNow.AddMinutes(-10);
            try
            {
                HistoricalServiceHelper.AppendRange(m_node, "T", "Value", "G", new[] { Point(7.0, start.AddMinutes(1)), Point(8.0, start.AddMinutes(2)) });
                // Both pens share 7 at +1 min; the second pen's other point is at +3 min, not +2.
                HistoricalServiceHelper.AppendRange(m_node, "T", "Value", "G2", new[] { Point(7.0, start.AddMinutes(1)), Point(9.0, start.AddMinutes(3)) });
            }
            finally
            {
                Project.Instance.IsDesignMode = true;
            }
            const System.Reflection.BindingFlags Private = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            // Overwritten by each compare call, so the fact holds only the last call's result:
            // empty against second.
            bool copyFromSecond = false;
            // Opens a fresh form for the two pens on the UI thread, loads both, and returns the
            // result message; the closures carry the message and the Copy flag out.
            Func<HistorySource, HistorySource, string> compare = (pen1, pen2) =>
            {
                string message = null;
                UiThread.Run(delegate
                {
                    using (var watchdog = new System.Windows.Forms.Timer { Interval = 20000 })
                    using (var form = new Ralvatix.ObjectModel.HistoricalServiceInterfaces.Design.CompareHistoryPensForm(
                        new Ralvatix.ObjectModel.HistoricalService.ViewControllers.HistorySourceLoadHistoryHelper(pen1, m_manager),
                        new Ralvatix.ObjectModel.HistoricalService.ViewControllers.HistorySourceLoadHistoryHelper(pen2, m_manager)))
                    {
                        watchdog.Tick += delegate { foreach (var open in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().Where(f => f.Modal).ToList()) open.Close(); };
                        watchdog.Start();
                        form.GetType().GetMethod("GetHistoryBtn_Click", Private).Invoke(form, new object[] { null, EventArgs.Empty });
                        // Read from a private field after the load handler has run.
                        message = (string)form.GetType().GetField("m_lastResultMessage", Private).GetValue(form);
                        // The user's right click on the second grid's first row opens the grids' shared menu there.
                        object control = form.GetType().GetField("m_getDataControl", Private).GetValue(form);
                        var grid = (System.Windows.Forms.DataGridView)control.GetType().GetField("m_pointsGrid2", Private).GetValue(control);
                        // Selects row 0 first so that the menu acts on that row.
                        grid.CurrentCell = grid[0, 0];
                        var menu = (System.Windows.Forms.ContextMenuStrip)control.GetType().GetField("GridСontextMenuStrip", Private).GetValue(control);
                        // Sends the message to the grid's own WndProc. An lParam of -1 is the
                        // Win32 form of a keyboard-raised context menu, with no mouse position.
                        typeof(System.Windows.Forms.Control).GetMethod("WndProc", Private).Invoke(grid, new object[] {
                            System.Windows.Forms.Message.Create(grid.Handle, 0x7B /* WM_CONTEXTMENU */, grid.Handle, new IntPtr(-1)) });
                        copyFromSecond = ((System.Windows.Forms.ToolStripMenuItem)control.GetType().GetField("CopyToolStripMenuItem", Private).GetValue(control)).Enabled;
                        // Closes the menu so that it does not outlive the form.
                        menu.Close();
                    }
                });
                return message;
            };
            Fact("same", compare(first, first));
            Fact("different", compare(first, second));
            // Its message is unused; the call is made only for the Copy flag it leaves.
            compare(empty, second);
            Fact("copyFromSecond", copyFromSecond);
        }

        /// <summary>
        /// A point of the given value whose LastChangingTime holds the time in ticks; every point
        /// written here has quality 0xC0.
        /// </summary>
        private static AttributeValue Point(double value, DateTime time)
        {
            return new AttributeValue(value) { LastChangingTime = time.Ticks, Quality = 0xC0 };
        }

        /// <summary>Holds a pen source inline, as a trend pen does (TrendPenInfo writes it with its own fields and reads
        /// it through PenSourceInfo's deserializing constructor); Version1 writes it as version 1 did (binding inline, group).</summary>
        private sealed class PenHolder : ICustomSerializable
        {
            public PenSourceInfo Info;
            public bool Version1;

            /// <summary>
            /// The current layout is whatever PenSourceInfo writes. Version1 instead writes by hand
            /// the number 1, the flag true, the attribute locator, then the group name.
            /// </summary>
            public void Serialize(ICustomSerializer serializer)
            {
                if (!Version1)
                {
                    Info.Serialize(serializer);
                    return;
                }
                var binding = (BindingToAttribute)Info.Binding;
                serializer.Write(1);
                serializer.Write(true);
                binding.AttributeLocator.Serialize(serializer);
                serializer.Write(binding.HistorySettingsGroupName);
            }

            /// <summary>
            /// Reads either layout through the same deserializing constructor, so that constructor
            /// must tell the layout apart from the stream.
            /// </summary>
            public void Deserialize(ICustomDeserializer deserializer)
            {
                Info = new PenSourceInfo(deserializer);
            }

            /// <summary>
            /// Serializes a holder into memory, rewinds, reads a new holder back and returns its
            /// pen source; version1 selects the hand-written layout.
            /// </summary>
            public static PenSourceInfo RoundTrip(PenSourceInfo info, bool version1)
            {
                var stream = new MemoryStream();
                new CustomSerializer().Serialize(stream, new PenHolder { Info = info, Version1 = version1 });
                // Rewinds so that the read starts at the first byte written.
                stream.Position = 0;
                return new CustomSerializer().Deserialize<PenHolder>(stream).Info;
            }
        }
    }
}

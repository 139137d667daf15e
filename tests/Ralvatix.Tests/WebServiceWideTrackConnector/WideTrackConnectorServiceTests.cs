/*
 * Drives the WideTrack connectors against the loopback WideTrack service that the base class
 * provides. Each test seeds points through that service, runs a WideTrackConnectorHostRunner
 * scenario in a separate domain, and asserts both the returned facts and the service's recorded
 * state. The connector test passes the point ids through tags.txt in the shared folder, because
 * the scenario runs in the other domain. The runner adds the connector plug-in to the base
 * runner's list, imports the service into the project's manager through Import, and builds
 * connectors, groups and tags by reflection. Connectors runs the connection check on the UI thread
 * and loads history, then leaves design mode to poll, write and read history; PickAndVerify drives
 * the modal dialogs through ModalDriver.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.Windows.Forms;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.WebServices;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.WebServiceWideTrack.Configuration;
using Ralvatix.Tests.Programs;
using Ralvatix.Tests.WebServiceWideTrack;
using Ralvatix.Tools;
using WideTrackWebService;
using Xunit;

namespace Ralvatix.Tests.WebServiceWideTrackConnector
{
    /// <summary>
    /// The WideTrack connectors on a WideTrack service of the project's manager, against the web-service stand-in on
    /// loopback: the connection check passes, a DA group polls the stand-in's value into its tag and writes a
    /// tag's value back (sync and async groups), and the HDA connector's reader and the load-history helper
    /// return the stand-in's points.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class WideTrackConnectorServiceTests : WideTrackStandInTests
    {
        public WideTrackConnectorServiceTests()
            : base("wtconnsvc-")
        {
        }

        [Fact]
        public void ConnectorsReadWriteAndLoadHistoryOfTheWideTrackService()
        {
            // Level gets two values an hour apart, 1.5 then 2.5, and Flow one value, 40; only the
            // first call's id is kept for Level.
            Guid level = service.AddPoint("Area1\\Level", "Value", new DateTime(2026, 1, 1, 10, 0, 0, DateTimeKind.Utc), 1.5);
            service.AddPoint("Area1\\Level", "Value", new DateTime(2026, 1, 1, 11, 0, 0, DateTimeKind.Utc), 2.5);
            Guid flow = service.AddPoint("Area1\\Flow", "Value", new DateTime(2026, 1, 1, 11, 0, 0, DateTimeKind.Utc), 40.0);
            // Level's id goes first, so the runner reads ids[0] as Level and ids[1] as Flow.
            File.WriteAllText(Path.Combine(folder, "tags.txt"), level + "\n" + flow);

            IDictionary<string, string> facts = HostRunner.InDomain<WideTrackConnectorHostRunner>(runner => runner.Run(folder, "Connectors"));

            Assert.Equal("The connection to the web service is established.", facts["check"]);
            // Both Level values fall inside the three-hour load window, and the elapsed time is
            // positive.
            Assert.Equal("1.5,2.5|True", facts["loadHistory"]);
            // The sync group holds Level's latest value and the async group holds Flow's only
            // value.
            Assert.Equal("2.5", facts["syncTag"]);
            Assert.Equal("40", facts["asyncTag"]);
            // "False|" means IsError is false and ErrorMessage is empty.
            Assert.Equal("False|", facts["syncTagError"]);
            // After the write, both the System tag's and the written tag's ErrorMessage are empty.
            Assert.Equal("|", facts["writeError"]);
            // The reader's window ends half an hour after Level's first point, so only 1.5 comes
            // back.
            Assert.Equal("1.5", facts["historyReader"]);
            // 9.75 is the value Connectors wrote through the sync group's SetValue, now the
            // service's latest Level value.
            Assert.Equal("9.75", Convert.ToString(service.ReadSourceData(new[] { level }, false)[level].Values.Last().Value, System.Globalization.CultureInfo.InvariantCulture));
            // The groups' one-minute holder time is 60 × 10,000,000 = 600,000,000 ticks, and that
            // number is what the service recorded.
            Assert.Contains("600000000", service.HoldingTimes);
        }
    }

    /// <summary>
    /// The tag picker of a DA group's "Edit tags" verb browses the stand-in's tree and makes a tag of each picked one
    ///; the connector's "Verify tags" verb lists a tag the stand-in does not know and "Delete" removes it.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class WideTrackTagPickerTests : WideTrackStandInTests
    {
        public WideTrackTagPickerTests()
            : base("wtpick-")
        {
        }

        [Fact]
        public void EditTagsPicksTheServicesTagsAndVerifyTagsDeletesAnUnknownOne()
        {
            Guid level = service.AddPoint("Area1\\Level", "Value", new DateTime(2026, 1, 1, 10, 0, 0, DateTimeKind.Utc), 1.5);
            Guid flow = service.AddPoint("Area1\\Flow", "Value", new DateTime(2026, 1, 1, 10, 0, 0, DateTimeKind.Utc), 40.0);

            IDictionary<string, string> facts = HostRunner.InDomain<WideTrackConnectorHostRunner>(runner => runner.Run(folder, "PickAndVerify"));

            // Tree keeps only nodes whose Tag is set, so the expected string lists only those
            // nodes.
            Assert.Equal("Plant[Area1[Line1]]", facts["tree"]);
            Assert.Equal("Flow,Level", facts["picked"]);
            // Each tag appears as name=id=path, with path parts joined by dots and tags sorted by
            // name.
            Assert.Equal("Flow=" + flow + "=Plant.Area1.Flow,Level=" + level + "=Plant.Area1.Level", facts["tags"]);
            // Only the tag added with a new id is reported wrong; it is mapped to "Gone" because
            // its id changes every run.
            Assert.Equal("Gone", facts["wrong"]);
            Assert.Equal("Flow,Level", facts["left"]);
        }
    }

    public class WideTrackConnectorHostRunner : WideTrackHostRunner
    {
        private const string Namespace = "Ralvatix.ObjectModel.WebServiceWideTrackConnector.";
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        private Assembly assembly;

        /// <summary>
        /// Loads the connector plug-in after all of the base runner's plug-ins.
        /// </summary>
        protected override string[] PlugIns
        {
            get { return base.PlugIns.Concat(new[] { "Ralvatix.ObjectModel.WebServiceWideTrackConnector" }).ToArray(); }
        }

        private static void Set(object target, string property, object value) => target.GetType().GetProperty(property, Any).SetValue(target, value);

        private object Create(string type) => assembly.GetType(Namespace + type).GetMethod("Create", Type.EmptyTypes).Invoke(null, null);

        /// <summary>
        /// Creates a DA or HDA descriptor with the single attribute "Value" through the
        /// three-parameter Create overload, then adds it to the owner, which must be a
        /// TaggedObject.
        /// </summary>
        private TagDescriptor CreateTag(string type, object owner, WtTagItem item)
        {
            var attributes = new[] { new WtTagAttributeItem("Value", 5, false) };
            var tag = (TagDescriptor)assembly.GetType(Namespace + "TagManaging." + type).GetMethods(Any)
                .First(m => m.Name == "Create" && m.GetParameters().Length == 3).Invoke(null, new[] { owner, item, attributes });
            ((TaggedObject)owner).TagDescriptors.Add(tag);
            return tag;
        }

        private static string Value(TaggedObjectRuntime runtime, string tag, string attribute)
        {
            // The invariant culture keeps 2.5 formatted with a dot, whatever the host's culture.
            return Convert.ToString(runtime.GetValue(tag, attribute).AsObject, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Polls up to 100 times at 100 ms, about ten seconds. It returns the last value read
        /// whether or not it matched, so a failing assert shows the actual value.
        /// </summary>
        private static string WaitFor(TaggedObjectRuntime runtime, string tag, string expected)
        {
            for (int i = 0; i < 100 && Value(runtime, tag, "Value") != expected; i++)
                System.Threading.Thread.Sleep(100);
            return Value(runtime, tag, "Value");
        }

        /// <summary>
        /// Recursively renders a node as Text[child,child], with only children that have a Tag, for
        /// example "Plant[Area1[Line1]]".
        /// </summary>
        private static string Tree(TreeNode node)
        {
            var children = node.Nodes.Cast<TreeNode>().Where(n => n.Tag != null).ToList();
            return node.Text + (children.Count > 0 ? "[" + string.Join(",", children.Select(Tree)) + "]" : "");
        }

        private Guid Verb(string controller, string field)
        {
            // Reads a static Guid field, such as EDIT_TAGS_VERB_ID, from a view-controller type;
            // the cast throws if the field is not a Guid.
            return (Guid)assembly.GetType(Namespace + "ViewControllers." + controller).GetField(field, Any).GetValue(null);
        }

        private static string TagNames(object owner)
        {
            // Leaves out the group's "System" descriptor and sorts the rest, so the result does
            // not depend on insertion order.
            return string.Join(",", ((TaggedObject)owner).TagDescriptors.Cast<TagDescriptor>().Where(t => t.Name != "System").Select(t => t.Name).OrderBy(n => n));
        }

        /// <summary>
        /// A DA connector on the imported service with one group: the group's "Edit tags" picker, Area1 selected and
        /// "Check all", then OK; then a tag the service does not know, and the connector's "Verify tags" answered "Delete".
        /// </summary>
        private void PickAndVerify(string folder, string file)
        {
            // This runner sets the assembly here, because its scenarios are entered through the
            // base runner.
            assembly = AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name == "Ralvatix.ObjectModel.WebServiceWideTrackConnector");
            Project.Create(file);
            Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Lib", ProjectItemType.Library));
            LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            // The concrete WebSvcManager is needed by Import, which registers the service and
            // returns it.
            var manager = (WebSvcManager)item.GetService(typeof(IWebSvcManager));
            IWebSvcService webService = Import(folder, manager);
            ObjectTreeNode root = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;
            var tree = (TaggedObjectTree)root.Tree;
            object connector = Create("WebServiceWideTrackDAConnectorObject");
            ObjectTreeNode connectorNode = tree.CreateNode("Conn1", (ProjectItemBoundObject)connector);
            root.Nodes.Add(connectorNode);
            Set(connector, "WebServiceId", webService.Id);
            // Endpoints are told apart by contract native name: browse for metadata, runtime for
            // operations.
            Set(connector, "MetadataEndPointId", webService.Endpoints.First(e => e.Contract.NativeName == "IWTWebServiceBrowse").Id);
            Set(connector, "OperationalEndPointId", webService.Endpoints.First(e => e.Contract.NativeName == "IWTWebServiceRuntime").Id);
            object group = Create("WebServiceWideTrackDAGroup");
            ObjectTreeNode groupNode = tree.CreateNode("G1", (ProjectItemBoundObject)group);
            connectorNode.Nodes.Add(groupNode);

            UiThread.Run(delegate
            {
                // Finds the picker control on the form and reads its private tree-view field.
                Func<Form, TreeView> treeView = form => ModalDriver.Field<TreeView>(ModalDriver.Find(form, "SelectWideTrackTagsControl"), "_treeView_wt");
                // ModalDriver.Run performs the verb while OnTop handles the dialog; the last
                // lambda waits until the tree has a root node with a Tag, so the tree has loaded
                // before the handler reads it.
                ModalDriver.Run(() => Ralvatix.Tools.ViewControllers.ViewController.GetViewController(groupNode).DoVerb(Verb("WebServiceWideTrackDAGroupViewController", "EDIT_TAGS_VERB_ID")),
                    ModalDriver.OnTop("PropertySheetSimpleDialog", dialog =>
                    {
                        TreeView wt = treeView(dialog);
                        Fact("tree", Tree(wt.Nodes[0]));
                        // Area1 must be selected before "Check all", which then checks that area's
                        // tags, Flow and Level.
                        wt.SelectedNode = wt.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "Area1");
                        Control picker = ModalDriver.Find(dialog, "SelectWideTrackTagsControl");
                        ModalDriver.Field<ToolStripButton>(picker, "_toolStripButton_checkAll").PerformClick();
                        Fact("picked", string.Join(",", ((System.Collections.IEnumerable)picker.GetType().GetProperty("CheckedItems").GetValue(picker)).Cast<object>()
                            .Select(i => ((WtTagItem)i.GetType().GetProperty("TagItem").GetValue(i)).TagName).OrderBy(n => n)));
                        // Posted with BeginInvoke, so the dialog closes from its own message loop
                        // after this handler returns.
                        dialog.BeginInvoke((MethodInvoker)(() => dialog.DialogResult = DialogResult.OK));
                    }, dialog => treeView(dialog).Nodes.Count > 0 && treeView(dialog).Nodes[0].Tag != null));
            });
            // Reads each created tag's WideTrackTagId and FullPath to show they match the picked
            // service tags.
            Fact("tags", string.Join(",", ((TaggedObject)group).TagDescriptors.Cast<TagDescriptor>().Where(t => t.Name != "System").OrderBy(t => t.Name)
                .Select(t => t.Name + "=" + t.GetType().GetProperty("WideTrackTagId").GetValue(t) + "=" + string.Join(".", (string[])t.GetType().GetProperty("FullPath").GetValue(t)))));

            // A tag of the group that the service does not know.
            var gone = new WtTagItem(Guid.NewGuid(), new[] { "Plant", "Area1", "Gone" });
            // Added directly to the group, bypassing the picker, so only Verify tags can flag it.
            CreateTag("WebServiceWideTrackDATagDescriptor", group, gone);
            UiThread.Run(delegate
            {
                ModalDriver.Run(() => Ralvatix.Tools.ViewControllers.ViewController.GetViewController(connectorNode).DoVerb(Verb("WebServiceWideTrackDAConnectorViewController", "VERIFY_TAGS_VERB_ID")),
                    ModalDriver.On("ValidateWideTrackTagsDialog", dialog =>
                    {
                        Fact("wrong", string.Join(",", ((IEnumerable<WtTagItemVerificationResult>)dialog.GetType().GetProperty("WrongTags").GetValue(dialog)).Select(r => r.TagId == gone.Id ? "Gone" : r.TagId.ToString())));
                        // Closing with OK leaves "left" showing only Flow and Level, the unknown
                        // tag removed.
                        dialog.DialogResult = DialogResult.OK;
                    }));
            });
            Fact("left", TagNames(group));
        }

        private void Connectors(string folder, string file)
        {
            assembly = AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name == "Ralvatix.ObjectModel.WebServiceWideTrackConnector");
            // Line order follows tags.txt: Level first, then Flow.
            string[] ids = File.ReadAllLines(Path.Combine(folder, "tags.txt"));
            var level = new WtTagItem(new Guid(ids[0]), new[] { "Plant", "Area1", "Level" });
            var flow = new WtTagItem(new Guid(ids[1]), new[] { "Plant", "Area1", "Flow" });
            Project.Create(file);
            Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Lib", ProjectItemType.Library));
            LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            var manager = (WebSvcManager)item.GetService(typeof(IWebSvcManager));
            IWebSvcService webService = Import(folder, manager);
            IWebSvcEndpoint browse = webService.Endpoints.First(e => e.Contract.NativeName == "IWTWebServiceBrowse");
            IWebSvcEndpoint runtimeEndpoint = webService.Endpoints.First(e => e.Contract.NativeName == "IWTWebServiceRuntime");

            // "check connection" of the connection pages; it ends with a message box.
            UiThread.Run(() =>
            {
                string text = null;
                // The check ends in a modal message box, so a 50 ms timer on the UI thread finds
                // each visible MessageBoxForm, reads its private msgbox_text and closes it with
                // OK; this lets the invoke return.
                using (var timer = new Timer { Interval = 50 })
                {
                    timer.Tick += delegate
                    {
                        foreach (Form box in Application.OpenForms.Cast<Form>().Where(form => form.GetType().Name == "MessageBoxForm" && form.Visible).ToArray())
                        {
                            text = (string)box.GetType().GetField("msgbox_text", Any).GetValue(box);
                            box.DialogResult = DialogResult.OK;
                        }
                    };
                    timer.Start();
                    Fact("checkError", Call(() =>
                    {
                        assembly.GetType(Namespace + "WebServiceWideTrackConnectorUtilites").GetMethod("CheckConnectionToWebService").Invoke(null, new object[] { webService, browse, runtimeEndpoint });
                        return "none";
                    }));
                }
                // text stays null if no message box appeared before the check returned.
                Fact("check", text);
            });

            ObjectTreeNode root = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;
            var tree = (TaggedObjectTree)root.Tree;
            object connector = Create("WebServiceWideTrackDAConnectorObject");
            ObjectTreeNode connectorNode = tree.CreateNode("Conn1", (ProjectItemBoundObject)connector);
            root.Nodes.Add(connectorNode);
            Set(connector, "WebServiceId", webService.Id);
            Set(connector, "MetadataEndPointId", browse.Id);
            Set(connector, "OperationalEndPointId", runtimeEndpoint.Id);
            var groups = new List<ObjectTreeNode>();
            // false builds "Sync" with Level and true builds "Async" with Flow; groups[0] is the
            // sync group and groups[1] the async one.
            foreach (bool isAsync in new[] { false, true })
            {
                object group = Create("WebServiceWideTrackDAGroup");
                ObjectTreeNode groupNode = tree.CreateNode(isAsync ? "Async" : "Sync", (ProjectItemBoundObject)group);
                connectorNode.Nodes.Add(groupNode);
                // Polls every 200 ms, so WaitFor's ten seconds cover many polls.
                Set(group, "ReadInterval", 200);
                Set(group, "RunAsynchronously", isAsync);
                Set(group, "WideTrackProjectHolderTime", TimeSpan.FromMinutes(1));
                CreateTag("WebServiceWideTrackDATagDescriptor", group, isAsync ? flow : level);
                groups.Add(groupNode);
            }

            object history = Create("WebServiceWideTrackHDAConnectorObject");
            ObjectTreeNode historyNode = tree.CreateNode("Hist1", (ProjectItemBoundObject)history);
            root.Nodes.Add(historyNode);
            Set(history, "WebServiceId", webService.Id);
            Set(history, "MetadataEndPointId", browse.Id);
            Set(history, "HistoricalEndPointId", runtimeEndpoint.Id);
            TagDescriptor historyTag = CreateTag("WebServiceWideTrackHDATagDescriptor", history, level);

            // "Load history" on the HDA tag, as its view controller hands the helper to the preview form.
            using (var configuration = (IWtWebServiceConfiguration)webService.GetService(typeof(IWtWebServiceConfiguration)))
            {
                object helper = Activator.CreateInstance(assembly.GetType(Namespace + "ViewControllers.WebServiceWideTrackHDATagLoadHistoryHelper"),
                    history, configuration.RuntimeDescriptor, historyTag);
                // Start, end, 0, true, an out slot at index 4, true and the attribute name; Invoke
                // writes the out value back into args, so args[4] holds the loaded values
                // afterwards.
                var args = new object[] { new DateTime(2026, 1, 1, 9, 0, 0, DateTimeKind.Utc), new DateTime(2026, 1, 1, 12, 0, 0, DateTimeKind.Utc), 0, true, null, true, "Value" };
                var elapsed = (TimeSpan)helper.GetType().GetMethod("LoadHistory").Invoke(helper, args);
                Fact("loadHistory", string.Join(",", ((AttributeValue[])args[4]).Select(v => Convert.ToString(v.AsObject, System.Globalization.CultureInfo.InvariantCulture)))
                    + "|" + (elapsed > TimeSpan.Zero));
            }

            // Leaving design mode starts the groups' runtimes; the finally block restores design
            // mode even if a read throws.
            Project.Instance.IsDesignMode = false;
            try
            {
                var sync = (TaggedObjectRuntime)((TaggedObjectPrimaryTreeNode)groups[0]).DataAccess;
                var async = (TaggedObjectRuntime)((TaggedObjectPrimaryTreeNode)groups[1]).DataAccess;
                // Each group has one tag besides "System", so First picks the tag CreateTag added.
                string syncTag = ((TaggedObject)((ITaggedObjectTreeNode)groups[0]).PeekObject()).TagDescriptors.Cast<TagDescriptor>().First(t => t.Name != "System").Name;
                string asyncTag = ((TaggedObject)((ITaggedObjectTreeNode)groups[1]).PeekObject()).TagDescriptors.Cast<TagDescriptor>().First(t => t.Name != "System").Name;
                Fact("syncTag", WaitFor(sync, syncTag, "2.5"));
                Fact("asyncTag", WaitFor(async, asyncTag, "40"));
                Fact("syncTagError", Value(sync, syncTag, "IsError") + "|" + Value(sync, syncTag, "ErrorMessage"));
                // The write goes through the sync group to the service, where the test class later
                // reads 9.75 back.
                sync.SetValue(syncTag, "Value", new AttributeValue(9.75));
                Fact("writeError", Value(sync, "System", "ErrorMessage") + "|" + Value(sync, syncTag, "ErrorMessage"));

                var source = (ICustomHistorySource2)((TaggedObjectPrimaryTreeNode)historyNode).DataAccess;
                using (IHistorySyncReader reader = source.QueryHistorySyncReader(historyTag.Name, "Value"))
                {
                    AttributeValue[] points;
                    // The window starts an hour before Level's first point and ends before its
                    // second.
                    reader.ReadRaw(new DateTime(2026, 1, 1, 9, 0, 0, DateTimeKind.Utc), new DateTime(2026, 1, 1, 10, 30, 0, DateTimeKind.Utc), false, out points);
                    Fact("historyReader", string.Join(",", points.Select(p => Convert.ToString(p.AsObject, System.Globalization.CultureInfo.InvariantCulture))));
                }
            }
            finally
            {
                Project.Instance.IsDesignMode = true;
            }
        }
    }
}

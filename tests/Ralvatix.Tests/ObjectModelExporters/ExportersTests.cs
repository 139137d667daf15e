/*
 * Drives the 80020 exporter plug-in end to end inside a hosted AppDomain. Each xUnit test calls
 * Run with a scenario name, and ExportersHostRunner starts the host with the listed modules; each
 * scenario name matches a private method below. That method builds a fresh project in the test's
 * temp folder and records results through Fact under string keys, which the test reads back as
 * strings. CreateProject, AddExporter and CreateExporterOverAPen build the shared fixture, and
 * RunMake switches the project to runtime and waits for the exporter's Make flag to clear. The
 * Editor and CutChannel scenarios drive the real editor window on the UI thread through reflection
 * on its private fields and handlers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.Exporters.Exporter80020;
using Ralvatix.ObjectModel.HistoricalService;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Xunit;
using LicenseException = Ralvatix.Tools.Security.LicenseException;
using LicenseManager = Ralvatix.Tools.Security.LicenseManager;

namespace Ralvatix.Tests.ObjectModelExporters
{
    /// <summary>
    /// The 80020 exporter plug-in as the host loads it: each scenario runs the real ApplicationHost in an AppDomain of
    /// its own with the initializers of Ralvatix.Tools, Ralvatix.DataBase, Ralvatix.ObjectModel, the alarm and
    /// history services and Ralvatix.ObjectModel.Exporters.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class ExportersTests : IDisposable
    {
        /// <summary>
        /// Unique per test instance, so tests in the shared collection never reuse each other's
        /// project files, and Dispose removes it recursively. Files that the exporter writes under
        /// the system temp path's Exporter80020 folder lie outside it, so the scenarios delete
        /// those themselves.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "exporters-" + Guid.NewGuid().ToString("N"));

        public ExportersTests() { Directory.CreateDirectory(folder); }
        public void Dispose() { Directory.Delete(folder, true); }

        /// <summary>
        /// The defaults describe a trial installation with no registration text. Only the licence
        /// test passes a registration and isTrial false, to see the exporter refused.
        /// </summary>
        private IDictionary<string, string> Run(string scenario, string registration = "", bool isTrial = true)
        {
            return HostRunner.InDomain<ExportersHostRunner>(runner => runner.Run(folder, scenario, registration, isTrial));
        }

        [Fact]
        public void WizardAddsAnExporterWithItsFourSetupTags()
        {
            IDictionary<string, string> facts = Run("Wizard");

            Assert.Equal("True", facts["init"]);
            Assert.Equal("Exporter80020Object", facts["added"]);
            // The scenario sorts the tag names before joining them, so this order does not depend
            // on the order in which the wizard created the tags.
            Assert.Equal("EmailPublicationSetup;ExporterSetup;FileSetup;FolderPublicationSetup", facts["tags"]);
            // The default of ExporterSetup's Interval attribute, then the default of its CodePage
            // attribute, joined with a slash.
            Assert.Equal("60/1251", facts["defaults"]);
        }

        [Fact]
        public void ModelWithConsumerPointAndChannelSurvivesSaveAndReopen_CloneIsDeep()
        {
            IDictionary<string, string> facts = Run("SaveLoad");

            // Fields in the order SaveLoad joins them: consumer name and INN, point name and code,
            // channel code and description, history group, then the locator's tag and attribute.
            Assert.Equal("C1/1234567890/P1/123456789012345/01/Active/G/T.Value", facts["loaded"]);
            Assert.Equal("True", facts["cloneIsDeep"]);
        }

        [Fact]
        public void SavingAnEditedConsumerAndChannelLeavesTheExporterClean()
        {
            IDictionary<string, string> facts = Run("SaveEdits");

            // Dirty right after the edits, clean after the second save.
            Assert.Equal("True/False", facts["dirty"]);
        }

        [Fact]
        public void MakeWritesOneMessageWithTheChannelsPenPerInterval()
        {
            IDictionary<string, string> facts = Run("Make");

            Assert.Equal("True", facts["made"]);
            Assert.Equal("80020/1234567890/C1/123456789012345/01", facts["message"]);
            // A day at 60-minute intervals gives 24 periods. The values at 00:30 and 01:30 land in
            // the first two hours, and the third hour, which has no value, reports 0.
            Assert.Equal("24:0000-0100=5;0100-0200=7;0200-0300=0", facts["periods"]);
        }

        [Fact]
        public void AfterARunTheMessageIsZippedIntoThePublicationFolderAndMailed()
        {
            IDictionary<string, string> facts = Run("Publish");

            Assert.Equal("True", facts["made"]);
            // Exactly one file, archived as .zip because IsArchivePublication is set.
            Assert.Equal("1:.zip", facts["published"]);
            Assert.Equal("True", facts["mailed"]);
        }

        [Fact]
        public void VerifyFindsNoTroubleInAValidExporterAndOneForEachFault()
        {
            IDictionary<string, string> facts = Run("Verify");

            Assert.Equal("0", facts["valid"]);
            // A consumer without INN and without points, a point without channels, a channel without description (each naming
            // the exporter, consumer, point or channel), a publication folder that does not exist, e-mail on without To addresses.
            Assert.Equal("6", facts["faults"]);
            // Troubles are grouped by type name and sorted, and the two counts add up to the 6
            // expected above.
            Assert.Equal("Exporter80020NotValidTrouble:4,Trouble:2", facts["kinds"]);
        }

        [Fact]
        public void EditorBuildsTheModelFromVerbsAndDroppedPens_ClosingSavesItIntoTheExporter()
        {
            IDictionary<string, string> facts = Run("Editor");

            // The editor's type name, then the texts of the first consumer node and of its first
            // point node.
            Assert.Equal("Exporter80020Editor:C1/P1", facts["opened"]);
            // A pen dropped on P1 adds its channel there; dropped on C1 it makes a new point holding it.
            Assert.Equal("01,Item1.Obj2[T.Value]", facts["pointChannels"]);
            Assert.Equal("P1,Measuring point", facts["consumerPoints"]);
            Assert.Equal("C1,Consumer", facts["afterAddConsumer"]);
            Assert.Equal("P1,Measuring point,Measuring point1", facts["afterAddPoint"]);
            Assert.Equal("C1", facts["afterDelete"]);
            Assert.Equal("True", facts["asked"]);
            Assert.Equal("C1:P1=01,Item1.Obj2[T.Value];Measuring point=Item1.Obj2[T.Value];Measuring point1=", facts["saved"]);
        }

        [Fact]
        public void CutOfAChannelSelectedInTheEditorsGridRemovesItFromItsPoint()
        {
            IDictionary<string, string> facts = Run("CutChannel");

            Assert.Equal("P1=0", facts["left"]);
        }

        [Fact]
        public void TrialAdmitsTheExporter_ARegistrationWithoutItRefusesAProjectWithOne()
        {
            IDictionary<string, string> trial = Run("Licence");
            Assert.Equal("ok", trial["check"]);

            // A registered, non-trial licence. The check passes on a project with no exporter and
            // throws once the wizard adds one, so the exporter alone makes the difference.
            IDictionary<string, string> registered = Run("Licence", "Name=Plant", false);
            Assert.Equal("ok", registered["checkWithoutExporter"]);
            Assert.Equal("LicenseException", registered["check"]);
        }
    }

    public class ExportersHostRunner : HostRunner
    {
        /// <summary>
        /// StartHost's result is recorded under init. Besides the modules named in the class
        /// summary, Ralvatix.Tools.Scripting is loaded too.
        /// </summary>
        public string[] Run(string folder, string scenario, string registration, bool isTrial)
        {
            Fact("init", StartHost(folder, "Exporters", registration, isTrial, "Ralvatix.Tools", "Ralvatix.Tools.Scripting", "Ralvatix.DataBase", "Ralvatix.ObjectModel",
                "Ralvatix.ObjectModel.AlarmService", "Ralvatix.ObjectModel.HistoricalService", "Ralvatix.ObjectModel.Exporters"));
            return RunScenario(folder, scenario);
        }

        /// <summary>
        /// Creates the project at file, which becomes Project.Instance, with a library item and a
        /// normal item Item1. Returns the root of Item1's primary tagged-object tree, where the
        /// exporter and the objects are added.
        /// </summary>
        private static ObjectTreeNode CreateProject(string file, out LocalProjectItem item)
        {
            Project.Create(file);
            // Tag types live in the library item: the exporter's setup tags need one.
            Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Library", ProjectItemType.Library));
            item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            return item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;
        }

        /// <summary>
        /// Adds the exporter as the New Tagged Object wizard would. Among the registered
        /// NewTaggedObjectWizard wizards it picks the one whose type is named Exporter80020Wizard;
        /// First throws if there is none. That wizard creates node Exp1 under root, and the node's
        /// stored object is the exporter.
        /// </summary>
        private static Exporter80020Object AddExporter(ObjectTreeNode root)
        {
            var wizard = (Ralvatix.ObjectModel.Wizards.NewTaggedObjectWizard)Ralvatix.ObjectModel.Wizards.WizardBase.GetWizards("NewTaggedObjectWizard")
                .First(w => w.GetType().Name == "Exporter80020Wizard");
            return (Exporter80020Object)((ITreeNode)wizard.AddItem("Exp1", root)).StoredObject;
        }

        /// <summary>An object "Obj1" with tag T (attribute Value), and an exporter with one consumer, point and channel
        /// bound to T.Value in the history group G.</summary>
        private static Exporter80020Object CreateExporterOverAPen(string file, out ObjectTreeNode objectNode)
        {
            LocalProjectItem item;
            ObjectTreeNode root = CreateProject(file, out item);
            TaggedObject taggedObject = TaggedObject.Create();
            var type = new TagDescriptorType();
            // The tag type has one Double attribute, Value, defaulting to 0.0.
            // EnsureTagDescriptorTypeExistsInLib places it in the library item, and tag T is built
            // on the type it returns, which Obj2 in the Editor scenario reuses.
            type.AttributeDescriptors.Add(new AttributeDescriptor("Value", "Value", AttributeValue.TypeCode.Double, 0.0));
            taggedObject.TagDescriptors.Add(new TagDescriptor("T", Ralvatix.ObjectModel.Utilities.EnsureTagDescriptorTypeExistsInLib(item, type)));
            objectNode = root.AddTaggedObject("Obj1", taggedObject);
            Exporter80020Object exporter = AddExporter(root);
            // The sender INN, the consumer's INN and the point's 15-digit code are the values that
            // the Make and SaveLoad facts read back.
            exporter.SenderInn = "1234567890";
            exporter.SenderName = "Plant";
            var consumer = new Consumer { Name = "C1" };
            exporter.ExporterModel.Consumers.Add(consumer);
            consumer.INN = "1234567890";
            var point = new MeasuringPoint { Name = "P1" };
            consumer.MeasuringPoints.Add(point);
            point.Code = "123456789012345";
            point.MeasuringChannels.Add(new MeasuringChannel
            {
                // As a pen dropped on the point binds it: absolute, from the exporter's side.
                Locator = AttributeDescriptorLocator.Load(taggedObject.TagDescriptors["T"], "Value", root, PathType.Absolute),
                HistoryGroupName = "G",
                Code = "01",
                Description = "Active"
            });
            return exporter;
        }

        private void Wizard(string file)
        {
            LocalProjectItem item;
            Exporter80020Object exporter = AddExporter(CreateProject(file, out item));
            Fact("added", exporter.GetType().Name);
            // Names are sorted, so the fact does not depend on the order in which the wizard
            // created the tags.
            Fact("tags", string.Join(";", exporter.TagDescriptors.Cast<TagDescriptor>().Select(tag => tag.Name).OrderBy(name => name)));
            TagDescriptor setup = exporter.TagDescriptors["ExporterSetup"];
            Fact("defaults", setup.AttributeDescriptors["Interval"].DefaultValue.AsInt32 + "/" + setup.AttributeDescriptors["CodePage"].DefaultValue.AsInt32);
        }

        private void SaveLoad(string file)
        {
            ObjectTreeNode objectNode;
            Exporter80020Object exporter = CreateExporterOverAPen(file, out objectNode);
            // Checks that the clone is deep by editing the clone's channel code. The original must
            // still read 01, and the two channel objects must compare unequal; a copy that shared
            // the channel objects would fail both checks.
            var clone = (Exporter80020Object)exporter.Clone();
            clone.ExporterModel.Consumers[0].MeasuringPoints[0].MeasuringChannels[0].Code = "02";
            Fact("cloneIsDeep", exporter.ExporterModel.Consumers[0].MeasuringPoints[0].MeasuringChannels[0].Code == "01"
                && clone.ExporterModel.Consumers[0].MeasuringPoints[0].MeasuringChannels[0] != exporter.ExporterModel.Consumers[0].MeasuringPoints[0].MeasuringChannels[0]);
            // The item id is taken before the project is disposed, because the reopened project
            // has new object instances and the item is found again by this id.
            Guid itemId = exporter.ProjectItem.Id;
            Project.Instance.Save();
            // Disposing the current project before Project.Open makes the loaded exporter come
            // from the saved file, not from memory.
            Project.Instance.Dispose();

            Project.Open(file);
            // The only exporter among all nodes of the reopened item's primary tree; Single throws
            // if the load lost the exporter or duplicated it.
            var loaded = (Exporter80020Object)Project.Instance.ProjectItems[itemId].GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).NodeMap.Values
                .Cast<ObjectTreeNode>().Select(n => ((ITreeNode)n).StoredObject).OfType<Exporter80020Object>().Single();
            Consumer consumer = loaded.ExporterModel.Consumers.Single();
            MeasuringPoint point = consumer.MeasuringPoints.Single();
            MeasuringChannel channel = point.MeasuringChannels.Single();
            Fact("loaded", string.Join("/", consumer.Name, consumer.INN, point.Name, point.Code, channel.Code, channel.Description,
                channel.HistoryGroupName, channel.Locator.TagDescriptorName + "." + channel.Locator.AttributeDescriptorName));
        }

        /// <summary>After a first save, the consumer's name and the channel's code are changed and the project saved again.</summary>
        private void SaveEdits(string file)
        {
            ObjectTreeNode objectNode;
            Exporter80020Object exporter = CreateExporterOverAPen(file, out objectNode);
            Project.Instance.Save();
            Consumer consumer = exporter.ExporterModel.Consumers[0];
            consumer.Name = "C2";
            consumer.MeasuringPoints[0].MeasuringChannels[0].Code = "02";
            // IsDirty is read before the second save, which is expected to clear it, giving
            // True/False.
            bool edited = exporter.IsDirty;
            Project.Instance.Save();
            Fact("dirty", edited + "/" + exporter.IsDirty);
        }

        /// <summary>The exporter over a pen of group G holding 5 at 00:30 and 7 at 01:30 of yesterday, at runtime; sets Make
        /// for yesterday (depth 1, 60-minute intervals) and waits until the run clears it. Returns the message file.</summary>
        private string RunMake(string file, Action<Exporter80020Object> setUp)
        {
            ObjectTreeNode objectNode;
            Exporter80020Object exporter = CreateExporterOverAPen(file, out objectNode);
            setUp(exporter);
            var manager = (HistoricalManager)exporter.ProjectItem.GetService(typeof(IHistoricalManager));
            // Group G gets a 200 ms flush period, and the pen binds Obj1's T.Value to it.
            // Everything is saved before design mode is left.
            var builder = new HistorySettingsGroupBuilder("G") { FlushPeriod = TimeSpan.FromMilliseconds(200) };
            IHistorySettingsGroup group = builder.CreateSettingsGroup();
            manager.HistorySettingsGroups.Add(group);
            manager.HistorySources.Add(new HistorySource(ObjectTreeNodeLocator.Create(objectNode), "T", "Value", group.Id));
            Project.Instance.Save();
            // Leaving design mode starts runtime. The finally block restores design mode even when
            // the wait or the file lookup throws.
            Project.Instance.IsDesignMode = false;
            try
            {
                // Yesterday's local midnight. The points at +30 and +90 minutes fall into the
                // 00-01 and 01-02 hours of the 60-minute periods.
                DateTime day = DateTime.Now.Date.AddDays(-1);
                HistoricalServiceHelper.AppendRange(objectNode, "T", "Value", "G", new[] { Point(5.0, day.AddMinutes(30)), Point(7.0, day.AddMinutes(90)) });
                var exporterNode = (ObjectTreeNode)exporter.ProjectItem.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).NodeMap.Values
                    .Cast<ObjectTreeNode>().Single(n => ((ITreeNode)n).StoredObject == exporter);
                // Runtime access to the exporter node's ExporterSetup attributes:
                // OperationalPeriod, Depth and Make are written here, and Make is then polled.
                var setup = ((ITaggedObjectTreeNode)exporterNode).DataAccess;
                setup.SetValue("ExporterSetup", "OperationalPeriod", new AttributeValue(day));
                setup.SetValue("ExporterSetup", "Depth", new AttributeValue(1));
                setup.SetValue("ExporterSetup", "Make", new AttributeValue(true));
                var watch = System.Diagnostics.Stopwatch.StartNew();
                // Polls every 100 ms for up to 15 s until Make reads false. On a timeout the loop
                // just ends, and the file lookup below decides the made fact.
                while (setup.GetValue("ExporterSetup", "Make").AsBoolean && watch.Elapsed < TimeSpan.FromSeconds(15))
                    System.Threading.Thread.Sleep(100);
                // The message folder is under the system temp path, keyed by the exporter node's
                // id in N format, not under the test folder, so the callers delete it.
                string folder = Path.Combine(Path.GetTempPath(), "Exporter80020", exporterNode.Id.ToString("N"));
                // SingleOrDefault yields null when no xml file was written and throws if there is
                // more than one.
                string message = Directory.GetFiles(folder, "*.xml").SingleOrDefault();
                Fact("made", message != null);
                return message;
            }
            finally
            {
                Project.Instance.IsDesignMode = true;
            }
        }

        private static AttributeValue Point(double value, DateTime time)
        {
            // History points carry their timestamp as UTC ticks in LastChangingTime, so the local
            // time is converted first.
            return new AttributeValue(value) { LastChangingTime = time.ToUniversalTime().Ticks, Quality = 0xC0 };
        }

        private void Make(string file)
        {
            // No extra setup: the fixture's sender, consumer, point and channel go into the
            // message as they are.
            string made = RunMake(file, exporter => { });
            var message = System.Xml.Linq.XDocument.Load(made);
            // The document is already loaded into memory, so the message folder can be deleted
            // before it is read.
            Directory.Delete(Path.GetDirectoryName(made), true);
            // The only measuringchannel element; its parent element carries the point's code.
            var channel = message.Descendants("measuringchannel").Single();
            // Joins the root's class attribute, the sender INN, the area name, the point code and
            // the channel code. An example is 80020/1234567890/C1/123456789012345/01, where the
            // area name is the consumer's name C1.
            Fact("message", string.Join("/", message.Root.Attribute("class").Value, message.Descendants("sender").Single().Element("inn").Value,
                message.Descendants("area").Single().Element("name").Value, channel.Parent.Attribute("code").Value, channel.Attribute("code").Value));
            var periods = channel.Elements("period").ToList();
            // The number of period elements, then the first three written as start-end=value.
            Fact("periods", periods.Count + ":" + string.Join(";", periods.Take(3).Select(p => p.Attribute("start").Value + "-" + p.Attribute("end").Value + "=" + p.Element("value").Value)));
        }

        private void Publish(string folder, string file)
        {
            // The publication folder is under the test folder, so Dispose removes the published
            // archive.
            string publication = Path.Combine(folder, "publication");
            Directory.CreateDirectory(publication);
            using (var sink = new Ralvatix.Tests.ReportingCore.SmtpSink())
            {
                string made = RunMake(file, exporter =>
                {
                    exporter.IsPublicationToFolder = true;
                    exporter.PublicationFolder = publication;
                    exporter.IsArchivePublication = true;
                    exporter.IsSendEmail = true;
                    exporter.FromAddress = "scada@example.com";
                    exporter.ToAddresses = "energy@example.com;ops@example.com";
                    exporter.Subject = "80020";
                    exporter.IsArchiveAttachments = true;
                    var item = (LocalProjectItem)exporter.ProjectItem;
                    item.SmtpServerName = "127.0.0.1";
                    item.SmtpServerPort = sink.Port;
                });
                // Listed as soon as RunMake returns, that is, once Make has cleared or the wait
                // has timed out.
                string[] published = Directory.GetFiles(publication);
                Fact("published", published.Length + ":" + string.Join(",", published.Select(Path.GetExtension)));
                var watch = System.Diagnostics.Stopwatch.StartNew();
                bool mailed = false;
                // Mail may arrive after Make clears, so it is polled separately for up to 15 s. A
                // match needs both To addresses and a .zip name in the same message.
                while (!mailed && watch.Elapsed < TimeSpan.FromSeconds(15))
                {
                    System.Threading.Thread.Sleep(100);
                    // Messages is read under a lock on itself, because the sink may add to it
                    // while this loop runs.
                    lock (sink.Messages)
                        mailed = sink.Messages.Any(m => m.Contains("energy@example.com") && m.Contains("ops@example.com") && m.Contains(".zip"));
                }
                Fact("mailed", mailed);
                // Guarded because without a message file there is no folder to delete:
                // Path.GetDirectoryName(null) returns null, and Directory.Delete rejects null.
                if (made != null)
                    Directory.Delete(Path.GetDirectoryName(made), true);
            }
        }

        /// <summary>The Edit verb of the exporter's node in the shell (under Xvfb): the editor's tree, a pen of Obj2 dropped on
        /// the point P1 and on the consumer C1 (the tree's drop handler, through the registered drop actions), the toolbar's Add
        /// consumer, Add measuring point and Delete (commands routed to the view controller), then the window closed and the
        /// save question answered Yes.</summary>
        private void Editor(string file)
        {
            ObjectTreeNode objectNode;
            Exporter80020Object exporter = CreateExporterOverAPen(file, out objectNode);
            var manager = (HistoricalManager)exporter.ProjectItem.GetService(typeof(IHistoricalManager));
            // This scenario stays in design mode, and the group only gives the pen a group id.
            IHistorySettingsGroup group = new HistorySettingsGroupBuilder("G").CreateSettingsGroup();
            manager.HistorySettingsGroups.Add(group);
            TaggedObject second = TaggedObject.Create();
            // Obj2 reuses Obj1's tag type, so its pen binds T.Value just as the fixture's channel
            // does.
            second.TagDescriptors.Add(new TagDescriptor("T", ((ITaggedObjectTreeNode)objectNode).StoredObject.TagDescriptors[0].TagDescriptorType));
            ObjectTreeNode secondNode = objectNode.Parent.AddTaggedObject("Obj2", second);
            var pen = new HistorySource(ObjectTreeNodeLocator.Create(secondNode), "T", "Value", group.Id);
            manager.HistorySources.Add(pen);
            const System.Reflection.BindingFlags Private = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            // The texts of a tree node's children, joined with commas as the tree shows them.
            Func<System.Windows.Forms.TreeNode, string> names = node => string.Join(",", node.Nodes.Cast<System.Windows.Forms.TreeNode>().Select(n => n.Text));
            UiThread.Run(delegate
            {
                // A main frame is created and shown so that the shell has a window to host the
                // editor; DoEvents lets it finish showing before the verb runs.
                using (System.Windows.Forms.Form frame = Ralvatix.InterfaceProvider.Shell.Instance.CreateMainFrame("Exporters test"))
                {
                    frame.Show();
                    System.Windows.Forms.Application.DoEvents();
                    var controller = Ralvatix.Tools.ViewControllers.ViewController.GetViewController(exporter.Owner);
                    // The verb runs on the view controller of the exporter's owner, and the window
                    // it opened is then looked up by the exporter itself.
                    controller.DoVerb(new Guid("{781638D1-22E0-49d4-9A13-20364A190358}"));
                    Ralvatix.InterfaceProvider.Interfaces.IWnd window = Ralvatix.InterfaceProvider.Shell.Instance.GetWnd(exporter);
                    window.Activate();
                    System.Windows.Forms.Application.DoEvents();
                    var editor = (Ralvatix.ObjectModel.Exporters.Exporter80020.Design.Exporter80020Editor)window.Editor;
                    // The editor's private tree view, needed to convert node bounds to screen
                    // points and to set the selection.
                    var tree = (System.Windows.Forms.TreeView)editor.GetType().GetField("_tree", Private).GetValue(editor);
                    // Nodes[0] is consumer C1 and its own Nodes[0] is point P1, as the fixture
                    // built them.
                    System.Windows.Forms.TreeNode consumerNode = editor.RootNode.Nodes[0], pointNode = consumerNode.Nodes[0];
                    Fact("opened", editor.GetType().Name + ":" + consumerNode.Text + "/" + pointNode.Text);

                    Action<System.Windows.Forms.TreeNode> drop = target =>
                    {
                        // EnsureVisible scrolls the node into view so that its Bounds hold real
                        // client coordinates. The centre is then converted to screen coordinates,
                        // which is what WinForms' DragEventArgs carries.
                        target.EnsureVisible();
                        System.Drawing.Rectangle bounds = target.Bounds;
                        System.Drawing.Point at = tree.PointToScreen(new System.Drawing.Point(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2));
                        // The pen is packed in the tree's clipboard format for bound objects and
                        // passed to the editor's private DragDrop handler, with Copy both allowed
                        // and chosen.
                        var dropped = new Ralvatix.Tools.ViewControllers.Trees.ClipboardBoundObjectCollection();
                        ((System.Collections.IList)dropped).Add(pen);
                        var data = Ralvatix.Tools.ViewControllers.Trees.ClipboardBoundObjectFactory.Pack(dropped);
                        editor.GetType().GetMethod("OnTree_DragDrop", Private).Invoke(editor, new object[] { tree, new System.Windows.Forms.DragEventArgs(
                            data, 0, at.X, at.Y, System.Windows.Forms.DragDropEffects.Copy, System.Windows.Forms.DragDropEffects.Copy) });
                    };
                    // A channel without a code shows its BindingName instead. After the drop on
                    // P1, the fixture's channel 01 and the new channel give
                    // 01,Item1.Obj2[T.Value].
                    Func<MeasuringPoint, string> channels = point => string.Join(",", point.MeasuringChannels.Select(c => string.IsNullOrEmpty(c.Code) ? c.BindingName : c.Code));
                    drop(pointNode);
                    Fact("pointChannels", channels((MeasuringPoint)pointNode.Tag));
                    // Dropped on C1, the pen gets a new point, so C1 lists P1 and Measuring point.
                    drop(consumerNode);
                    Fact("consumerPoints", names(consumerNode));

                    // Clicks one of the editor's private ToolStripButtons, looked up by field
                    // name, so each command goes through its normal click handler.
                    Action<string> click = button => ((System.Windows.Forms.ToolStripButton)editor.GetType().GetField(button, Private).GetValue(editor)).PerformClick();
                    // The selection decides where each command acts. Add consumer with C1 selected
                    // adds Consumer at the root. Add measuring point with C1 selected adds
                    // Measuring point1 next to the existing Measuring point. Remove with the
                    // root's second node selected removes the new Consumer and leaves only C1.
                    tree.SelectedNode = consumerNode;
                    click("_toolStripButtonAddConsumer");
                    Fact("afterAddConsumer", names(editor.RootNode));
                    tree.SelectedNode = consumerNode;
                    click("_toolStripButtonAddMeasuringPoint");
                    Fact("afterAddPoint", names(consumerNode));
                    tree.SelectedNode = editor.RootNode.Nodes[1];
                    click("_toolStripButtonRemove");
                    Fact("afterDelete", names(editor.RootNode));

                    // Closing the edited window raises a modal save question. A 50 ms WinForms
                    // timer, whose ticks that modal loop still dispatches, finds the visible
                    // MessageBoxForm and answers Yes.
                    bool asked = false;
                    using (var timer = new System.Windows.Forms.Timer { Interval = 50 })
                    {
                        timer.Tick += delegate
                        {
                            // ToArray takes a snapshot of OpenForms, because setting DialogResult
                            // closes the box and would change that collection while it is being
                            // enumerated.
                            foreach (System.Windows.Forms.Form box in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>()
                                .Where(form => form.GetType().Name == "MessageBoxForm" && form.Visible).ToArray())
                            {
                                asked = true;
                                box.DialogResult = System.Windows.Forms.DialogResult.Yes;
                            }
                        };
                        timer.Start();
                        window.Close();
                    }
                    Fact("asked", asked);
                    // The controller is disposed only after the window has closed; the using block
                    // disposes the frame.
                    controller.Dispose();
                }
            });
            // Read after UiThread.Run returns, so it shows what closing saved into the exporter.
            // Only C1 remains, since the added consumer was deleted, with
            // P1=01,Item1.Obj2[T.Value];Measuring point=Item1.Obj2[T.Value];Measuring point1= for
            // the empty new point.
            Fact("saved", string.Join("|", exporter.ExporterModel.Consumers.Select(consumer => consumer.Name + ":" + string.Join(";",
                consumer.MeasuringPoints.Select(point => point.Name + "=" + string.Join(",", point.MeasuringChannels.Select(c => string.IsNullOrEmpty(c.Code) ? c.BindingName : c.Code)))))));
        }

        /// <summary>The editor opened by its verb (under Xvfb), the point P1 selected in its tree, P1's channel selected in the
        /// channels grid, then the view controller's Cut.</summary>
        private void CutChannel(string file)
        {
            ObjectTreeNode objectNode;
            Exporter80020Object exporter = CreateExporterOverAPen(file, out objectNode);
            const System.Reflection.BindingFlags Private = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            UiThread.Run(delegate
            {
                using (System.Windows.Forms.Form frame = Ralvatix.InterfaceProvider.Shell.Instance.CreateMainFrame("Exporters test"))
                {
                    frame.Show();
                    System.Windows.Forms.Application.DoEvents();
                    var controller = Ralvatix.Tools.ViewControllers.ViewController.GetViewController(exporter.Owner);
                    controller.DoVerb(new Guid("{781638D1-22E0-49d4-9A13-20364A190358}"));
                    Ralvatix.InterfaceProvider.Interfaces.IWnd window = Ralvatix.InterfaceProvider.Shell.Instance.GetWnd(exporter);
                    window.Activate();
                    System.Windows.Forms.Application.DoEvents();
                    var editor = (Ralvatix.ObjectModel.Exporters.Exporter80020.Design.Exporter80020Editor)window.Editor;
                    var tree = (System.Windows.Forms.TreeView)editor.GetType().GetField("_tree", Private).GetValue(editor);
                    var grid = (System.Windows.Forms.DataGridView)editor.GetType().GetField("_dataGridChannels", Private).GetValue(editor);
                    System.Windows.Forms.TreeNode consumerNode = editor.RootNode.Nodes[0];
                    // Selecting P1 and letting DoEvents process the selection fills the channels
                    // grid with P1's channels. The grid then gets focus and its first row is
                    // selected, so the controller's Cut finds a channel selected in a focused
                    // grid.
                    tree.SelectedNode = consumerNode.Nodes[0];
                    System.Windows.Forms.Application.DoEvents();
                    grid.Focus();
                    grid.Rows[0].Selected = true;
                    System.Windows.Forms.Application.DoEvents();
                    // Cut is private on the controller, so it is invoked by reflection with no
                    // arguments.
                    controller.GetType().GetMethod("Cut", Private).Invoke(controller, null);
                    // C1's point names, then P1's channel count; P1=0 means P1 stays and its only
                    // channel is gone.
                    Fact("left", string.Join(",", consumerNode.Nodes.Cast<System.Windows.Forms.TreeNode>().Select(n => n.Text))
                        + "=" + ((MeasuringPoint)consumerNode.Nodes[0].Tag).MeasuringChannels.Count);
                    window.Close(true);
                    controller.Dispose();
                }
            });
        }

        /// <summary>
        /// TroubleGroups belongs to the shared VerificationManager instance, so it is cleared first
        /// and only this Verify run is counted. Troubles from every group are flattened into one
        /// list.
        /// </summary>
        private static IList<Ralvatix.Tools.VerificationServices.Trouble> Verify(object target)
        {
            Ralvatix.Tools.VerificationServices.VerificationManager manager = Ralvatix.Tools.VerificationServices.VerificationManager.Instance;
            manager.TroubleGroups.Clear();
            manager.Verify(target);
            return manager.TroubleGroups.Cast<Ralvatix.Tools.VerificationServices.TroubleGroup>()
                .SelectMany(group => group.Troubles.Cast<Ralvatix.Tools.VerificationServices.Trouble>()).ToList();
        }

        private void Verify(string file)
        {
            ObjectTreeNode objectNode;
            Exporter80020Object exporter = CreateExporterOverAPen(file, out objectNode);
            // The untouched fixture verifies with no trouble.
            Fact("valid", Verify(exporter).Count);

            Consumer consumer = exporter.ExporterModel.Consumers[0];
            // Invalid settings added next: C2 with no INN and no points, P2 with a code but no
            // channels, the channel's description emptied, a publication folder that is never
            // created, and e-mail switched on with a From address but no To addresses.
            exporter.ExporterModel.Consumers.Add(new Consumer { Name = "C2" });
            consumer.MeasuringPoints.Add(new MeasuringPoint { Name = "P2", Code = "123456789012346" });
            consumer.MeasuringPoints[0].MeasuringChannels[0].Description = "";
            exporter.IsPublicationToFolder = true;
            exporter.PublicationFolder = Path.Combine(Path.GetDirectoryName(file), "no-such-folder");
            exporter.IsSendEmail = true;
            exporter.FromAddress = "scada@example.com";
            IList<Ralvatix.Tools.VerificationServices.Trouble> troubles = Verify(exporter);
            Fact("faults", troubles.Count);
            // Troubles are grouped by type name, sorted, and written as name:count.
            Fact("kinds", string.Join(",", troubles.GroupBy(trouble => trouble.GetType().Name).OrderBy(g => g.Key).Select(g => g.Key + ":" + g.Count())));
        }

        private void Licence(string file)
        {
            LocalProjectItem item;
            ObjectTreeNode root = CreateProject(file, out item);
            // Checked before the exporter exists and again after the wizard adds it; each result
            // is ok or the exception's type name.
            Fact("checkWithoutExporter", Check());
            AddExporter(root);
            Fact("check", Check());
        }

        private static string Check()
        {
            try
            {
                // Only LicenseException is caught, so any other exception fails the scenario.
                LicenseManager.CheckLicense();
                return "ok";
            }
            catch (LicenseException e)
            {
                return e.GetType().Name;
            }
        }
    }
}

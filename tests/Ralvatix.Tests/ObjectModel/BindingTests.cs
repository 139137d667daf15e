/*
 * Exercises tag-to-tag binding, presentation value binders, locator conversion, rebinding and
 * binding templates, each scenario in a fresh host in its own AppDomain. Each test calls Run with
 * a scenario name. BindingRunner starts a host with the object model and alarm service assemblies
 * and runs the private method of that name, and the test checks the facts it recorded. Most
 * scenarios begin with Prepare, which makes a project with a library and one normal item, then add
 * objects whose tags share a library type. They then either save and reopen the project or leave
 * design mode to watch values move. Bindings turns an object's tags into one comparable string,
 * and the template scenarios drive their forms through private members by reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.Binding.Design;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.ReBindingTemplates;
using Ralvatix.ObjectModel.Rebinding;
using Ralvatix.ObjectModel.BindingTemplates;
using Ralvatix.ObjectModel.TagBindingTemplates;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tests.Programs;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.Tools.ViewControllers.Trees;
using Xunit;

namespace Ralvatix.Tests.ObjectModel
{
    /// <summary>
    /// Tag binding, binding of presentation values and rebinding, in the real
    /// host of a test's own AppDomain.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class BindingTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "om-bind-" + Guid.NewGuid().ToString("N"));

        public BindingTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        private IDictionary<string, string> Run(string scenario)
        {
            // Each call gets a new domain and host, so no scenario sees another's project or
            // registrations.
            return HostRunner.InDomain<BindingRunner>(runner => runner.Run(folder, scenario));
        }

        [Fact]
        public void BoundTagTakesTheSourceValueAtRuntime_AfterSaveAndLoad()
        {
            IDictionary<string, string> facts = Run("TagBinding");

            Assert.Equal("True", facts["binderReloaded"]);
            // The target's In reads the 42 written to the source's Out after the project was
            // reloaded.
            Assert.Equal("42", facts["boundValue"]);
        }

        [Fact]
        public void VerificationReportsABindingWhoseAttributeTheSharedTypeNoLongerHas()
        {
            IDictionary<string, string> facts = Run("BindingVerified");

            Assert.Equal("TagBinderTrouble", facts["troubles"]);
        }

        // Mono's PropertyGrid hands back the owner of the first property in place of the wrapper the dialog gave it.
        [Fact]
        public void TagBindingDialogsOkBindsTheTagToTheChosenTarget()
        {
            IDictionary<string, string> facts = null;
            // The scenario opens WinForms forms, so the whole domain call runs on the UI thread.
            UiThread.Run(() => facts = Run("TagBindingDialog"));

            // Tag T, bound to U, reading from it.
            Assert.Equal("T:U:GetFromRemote", facts["binding"]);
        }

        [Fact]
        public void BinderMadeByTheRegisteredFactoryReadsAndFollowsTheValueAtRuntime()
        {
            IDictionary<string, string> facts = Run("ValueBinding");

            Assert.Equal("True", facts["factoryOffered"]);
            Assert.Equal("A_Value", facts["binderName"]);
            // 5 is read right after connecting while the tag holds it; 7 is read after the change
            // notification.
            Assert.Equal("5", facts["value"]);
            Assert.Equal("7", facts["followed"]);
            Assert.Equal("True", facts["notified"]);
        }

        [Fact]
        public void ConditionPropertyBindingConvertedToRelativeOrAbsolutePathStillAddressesTheProperty()
        {
            IDictionary<string, string> facts = Run("ConditionPropertyLocatorConverted");

            // Both conversions keep the property locator type and its Active property, rather than
            // dropping to the condition itself.
            Assert.Equal("AlarmConditionPropertyLocator:Hi.Active", facts["Relative"]);
            Assert.Equal("AlarmConditionPropertyLocator:Hi.Active", facts["Absolute"]);
        }

        [Fact]
        public void PenTemplatesInProjectAndIdeScopeLoadBackWithTheirPairs()
        {
            IDictionary<string, string> facts = Run("PenTemplates");

            Assert.Equal("True", facts["projectFile"]);
            // P keeps project scope and its two pairs. G has no pairs, so its entry ends with an
            // empty pair list.
            Assert.Equal("P:True:Value>Value|H>HiLimit,G:False:", facts["loaded"]);
        }

        [Fact]
        public void RebindingTemplatePastedUnderItsTakenNameTakesTheNameProposedInTheConflictDialog()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = Run("TemplatePastedUnderATakenName"));

            // The pasted copy takes the name the conflict dialog proposes, with 1 appended to the
            // taken name.
            Assert.Equal("Rebinding template,Rebinding template1", facts["templates"]);
        }

        [Fact]
        public void RebindingTemplateEditedInItsFormIsSavedWithTheRebindAttributesTickAndAPairTypedCellByCell()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = Run("TemplateEditedInItsForm"));

            // The emptied cell keeps the focus at column 0, and its row shows the error.
            Assert.Equal("0:The cell cannot be empty.", facts["emptied"]);
            Assert.Equal("True:Value>Hi", facts["saved"]);
        }

        [Fact]
        public void RebindingMapsTagsByMask_UnmatchedTagsStayUnbound_TemplateRoundTripsAndApplies()
        {
            IDictionary<string, string> facts = Run("Rebinding");

            // Level and Speed map to their PumpA_ counterparts, and a writable source gives both
            // directions. Lonely has no PumpA_Lonely, so it stays unbound.
            Assert.Equal("Level:PumpA_Level:GetFromRemoteAndSetToRemote,Lonely:-,Speed:PumpA_Speed:GetFromRemoteAndSetToRemote", facts["bindings"]);
            // Against the read-only source type the same mask yields the read direction alone.
            Assert.Equal("Speed:PumpA_Speed:GetFromRemote", facts["readOnlyBinding"]);
            Assert.Equal("T1:GetFromRemote", facts["template"]);
            // Applying the loaded template binds Lonely to PumpB_Speed with the template's
            // direction.
            Assert.Equal("PumpB_Speed:GetFromRemote", facts["applied"]);
        }
    }

    public class BindingRunner : HostRunner, IValueChangedCallback
    {
        /// <summary>
        /// Counts OnAttributeChanged calls; ValueBinding polls this count to learn that the change
        /// reached the bound value.
        /// </summary>
        private int m_changes;

        public string[] Run(string folder, string scenario)
        {
            StartHost(folder, "ObjectModel", "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel", "Ralvatix.ObjectModel.AlarmService");
            return RunScenario(folder, scenario);
        }

        public void OnAttributeChanged(BoundValue sender)
        {
            m_changes++;
        }

        private static TagDescriptorType Type(IProjectItem library, string name, bool readOnly)
        {
            var type = new TagDescriptorType();
            // Value is a double with default 0.0, read-only when the parameter says so.
            type.AttributeDescriptors.Add(new AttributeDescriptor("Value", "Value", AttributeValue.TypeCode.Double, 0.0, readOnly));
            // A read-only source type has a second read-only attribute (so it is another type than the writable one).
            if (readOnly)
                type.AttributeDescriptors.Add(new AttributeDescriptor("Status", "Status", AttributeValue.TypeCode.Int32, 0, true));
            // The type kept in the library is the one returned here, so that type is renamed and
            // handed back.
            type = Utilities.EnsureTagDescriptorTypeExistsInLib(library, type);
            ((ObjectTreeNode)type.Owner).Name = name;
            return type;
        }

        private static TaggedObjectHolderTreeNode AddObject(ObjectTreeNode root, string name, TagDescriptorType type, params string[] tags)
        {
            // Each object gets one tag per name, all of the given type.
            var node = (TaggedObjectHolderTreeNode)root.AddTaggedObject(name, TaggedObject.Create());
            foreach (string tag in tags)
                node.StoredObject.TagDescriptors.Add(new TagDescriptor(tag, type));
            return node;
        }

        private static ObjectTreeNode Prepare(string file, out LocalProjectItem library, out LocalProjectItem item)
        {
            Project.Create(file);
            library = LocalProjectItem.Create("Lib", ProjectItemType.Library);
            Project.Instance.ProjectItems.Add(library);
            item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            // The scenarios add their objects under Item1's tagged object root.
            return item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;
        }

        /// <summary>A tag bound to another (ObjectModelBuilder.BindTags) takes its value at runtime after a reload.</summary>
        private void TagBinding(string file)
        {
            LocalProjectItem library, item;
            ObjectTreeNode root = Prepare(file, out library, out item);
            TagDescriptorType type = Type(library, "Analog", false);
            ITaggedObjectTreeNode source = AddObject(root, "Source", type, "Out");
            ITaggedObjectTreeNode target = AddObject(root, "Target", type, "In");
            // In takes its value from Out.
            target.StoredObject.TagDescriptors["In"].BindTags(source.StoredObject.TagDescriptors["Out"]);
            // The ids outlive the dispose below and find the reloaded nodes in the new tree's
            // NodeMap.
            Guid itemId = item.Id, sourceId = ((ObjectTreeNode)source).Id, targetId = ((ObjectTreeNode)target).Id;
            Project.Instance.Save();
            Project.Instance.Dispose();

            Project.Open(file);
            ObjectTree tree = Project.Instance.ProjectItems[itemId].GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId);
            source = (ITaggedObjectTreeNode)tree.NodeMap[sourceId];
            target = (ITaggedObjectTreeNode)tree.NodeMap[targetId];
            // The binder must be restored from the saved file.
            Fact("binderReloaded", target.StoredObject.TagDescriptors["In"].TagBinder != null);
            // Leaves design mode so runtime data access carries the bound value; design mode is
            // restored at the end of the scenario.
            Project.Instance.IsDesignMode = false;
            source.DataAccess.SetValue("Out", "Value", new AttributeValue(42.0));
            AttributeValue value = target.DataAccess.GetValue("In", "Value");
            // Polls up to 50 times, 100 ms apart (about five seconds), as the bound value may
            // arrive after the write. The sleep sits in the loop's iterator, so it follows each
            // read that still lacks 42.
            for (int i = 0; i < 50 && value.AsDouble != 42.0; i++, Thread.Sleep(100))
                value = target.DataAccess.GetValue("In", "Value");
            Fact("boundValue", value.AsDouble);
            Project.Instance.IsDesignMode = true;
        }

        /// <summary>A tag binding verified after the attribute it links was removed from the type both tags have.</summary>
        private void BindingVerified(string file)
        {
            LocalProjectItem library, item;
            ObjectTreeNode root = Prepare(file, out library, out item);
            TagDescriptorType type = Type(library, "Analog", false);
            // Hi exists on the type while the binding is made and is removed below.
            type.AttributeDescriptors.Add(new AttributeDescriptor("Hi", AttributeValue.TypeCode.Double));
            ITaggedObjectTreeNode source = AddObject(root, "Source", type, "Out");
            TagDescriptor tag = AddObject(root, "Target", type, "In").StoredObject.TagDescriptors["In"];
            tag.BindTags(source.StoredObject.TagDescriptors["Out"]);
            // Removing Hi after binding leaves the binding referring to an attribute that the
            // shared type no longer has.
            type.AttributeDescriptors.Remove(type.AttributeDescriptors["Hi"]);
            // What the scripting assembly's initializer sets in the IDE.
            VerificationManager.Instance.ScriptsVerificator = Ralvatix.Tools.Scripting.VerificationServices.ScriptVerifyManager.Instance;
            // Verifies just the bound tag.
            VerificationManager.Instance.Verify(new object[] { tag });
            // Each trouble's type name, flattened over all trouble groups and comma-joined; the
            // test expects a single TagBinderTrouble.
            Fact("troubles", string.Join(",", VerificationManager.Instance.TroubleGroups.Cast<TroubleGroup>().SelectMany(group => group.Troubles.Cast<Trouble>()).Select(trouble => trouble.GetType().Name)));
        }

        /// <summary>T's binding cell edited as the tag list does it (TagBindingEditAction): U chosen in the dialog's project tree, OK.</summary>
        private void TagBindingDialog(string file)
        {
            LocalProjectItem library, item;
            ObjectTreeNode root = Prepare(file, out library, out item);
            ITaggedObjectTreeNode node = AddObject(root, "Obj1", Type(library, "Analog", false), "T", "U");
            TagDescriptor tag = node.StoredObject.TagDescriptors["T"];
            // DoAction opens the binder editor modally; the handler runs while the editor is
            // shown.
            ModalDriver.Run(() => new Ralvatix.ObjectModel.SortingFiltering.TagBindingEditAction().DoAction(tag, "TagBinder"),
                ModalDriver.On<TagBinderEditorForm>(form =>
                {
                    // Choosing U in the dialog's project browser makes it the target that OK
                    // binds.
                    ModalDriver.Field<Ralvatix.ObjectModel.Trees.Design.ProjectBrowserControl>(form, "m_projectViewerControl").SelectedNode = node.StoredObject.TagDescriptors["U"];
                    ModalDriver.Field<System.Windows.Forms.Button>(form, "m_OKButton").PerformClick();
                }));
            // Tags sort by name, so the first entry is T's.
            Fact("binding", Bindings(node).Split(',')[0]);
        }

        /// <summary>A tag dropped on a presentation value: the registered factory builds an attribute binder that follows the tag at runtime.</summary>
        private void ValueBinding(string file)
        {
            LocalProjectItem library, item;
            ObjectTreeNode root = Prepare(file, out library, out item);
            TagDescriptorType type = Type(library, "Analog", false);
            ITaggedObjectTreeNode node = AddObject(root, "Obj", type, "A");
            // The dragged tags, as a drop onto the object would carry them.
            var dragged = new ClipboardBoundObjectCollection { node.StoredObject.TagDescriptors["A"] };
            // Only the attribute binder factory is used; factoryOffered reports whether it was
            // among the factories offered for this drop.
            ObjectBinderFactory factory = ObjectBinderFactory.GetFactories(dragged, node).FirstOrDefault(f => f is AttributeBinderFactory);
            Fact("factoryOffered", factory != null);
            // Asks for one AttributeBinder on attribute Value, and Single throws if none or
            // several are made. The test expects the binder's name A_Value, which joins the tag
            // name and the attribute.
            ObjectBinderExtendedProperties made = factory.CreateBindersByAttribute(dragged, node, new[] { typeof(AttributeBinder) }, "Value").Single();
            Fact("binderName", made.Name);

            Project.Instance.IsDesignMode = false;
            // Written before connecting, so the first read should see 5.
            node.DataAccess.SetValue("A", "Value", new AttributeValue(5.0));
            BoundValue value = made.Binder.ConnectToBindManager(node);
            // Registers the runner for change callbacks, each of which increments m_changes.
            value.Advise(this);
            Fact("value", value.GetValue().AsDouble);
            node.DataAccess.SetValue("A", "Value", new AttributeValue(7.0));
            // Waits up to about five seconds for the first change notification after 7 is written.
            for (int i = 0; i < 50 && m_changes == 0; i++)
                Thread.Sleep(100);
            Fact("followed", value.GetValue().AsDouble);
            Fact("notified", m_changes > 0);
            // Disconnects before design mode returns, so the binder stops following the tag.
            made.Binder.DisconnectFromBindManager(node);
            Project.Instance.IsDesignMode = true;
        }

        /// <summary>
        /// A binding to an alarm condition's property, its path made relative or absolute (as a copy made from a library
        /// type's prototype does), still addresses that property and not the condition.
        /// </summary>
        private void ConditionPropertyLocatorConverted(string file)
        {
            LocalProjectItem library, item;
            ObjectTreeNode root = Prepare(file, out library, out item);
            ITaggedObjectTreeNode node = AddObject(root, "Obj", Type(library, "Analog", false), "T");
            TagDescriptor tag = node.StoredObject.TagDescriptors["T"];
            // An absolute locator to property Active of condition Hi on tag T.
            Locator locator = AlarmConditionPropertyLocator.Load(tag, "Hi", "Active", node, PathType.Absolute);
            // Both conversions start from the same original locator.
            foreach (Locator converted in new[] { locator.ConvertToRelative(node), locator.ConvertToAbsolute(node) })
            {
                var property = converted as AlarmConditionPropertyLocator;
                // Keyed by the converted path type. A locator that lost its property would show
                // another type name and no .Active suffix.
                Fact(converted.PathType.ToString(), converted.GetType().Name + ":" + ((AlarmConditionLocator)converted).AlarmConditionName +
                    (property == null ? "" : "." + property.PropertyName));
            }
        }

        private static string Bindings(ITaggedObjectTreeNode node)
        {
            // Each tag as name:target:direction, or name:- when unbound, sorted by name.
            // Locator.Find resolves the binder's target relative to the tag.
            return string.Join(",", node.StoredObject.TagDescriptors.Cast<TagDescriptor>().OrderBy(tag => tag.Name).Select(tag => tag.Name + ":" +
                (tag.TagBinder == null ? "-" : ((TagDescriptor)tag.TagBinder.Locator.Find(tag)).Name + ":" + tag.TagBinder.Direction)));
        }

        /// <summary>The rebinding wizard's group binds each tag to the source tag its mask maps to; a template saves, loads back and applies.</summary>
        private void Rebinding(string folder, string file)
        {
            LocalProjectItem library, item;
            ObjectTreeNode root = Prepare(file, out library, out item);
            TagDescriptorType writable = Type(library, "Writable", false);
            TagDescriptorType readOnly = Type(library, "ReadOnly", true);
            // Speed and Level have PumpA_ counterparts in Source; Lonely has none.
            TaggedObjectHolderTreeNode target = AddObject(root, "Target", writable, "Speed", "Level", "Lonely");
            TaggedObjectHolderTreeNode source = AddObject(root, "Source", writable, "PumpA_Speed", "PumpA_Level", "PumpB_Speed");
            // The second pair sets a writable target against a read-only source, to see which
            // direction the rebinding chooses.
            TaggedObjectHolderTreeNode target2 = AddObject(root, "Target2", writable, "Speed");
            TaggedObjectHolderTreeNode source2 = AddObject(root, "Source2", readOnly, "PumpA_Speed");

            RebindObjects(target, source);
            Fact("bindings", Bindings(target));
            RebindObjects(target2, source2);
            Fact("readOnlyBinding", Bindings(target2));

            // A project-scoped template that reads from the remote tag.
            var template = new TagRebindingTemplate { Name = "T1", VisibleOnlyProject = true };
            template.DataExchangeProperties.Direction = DataExchangeDirection.GetFromRemote;
            string path = Path.Combine(folder, "t." + LoadSaveTagRebindingTemplatesHelper.Extention);
            LoadSaveTagRebindingTemplatesHelper.ExportTemplates(new List<TagRebindingTemplate> { template }, path, true);
            // The template is exported to a file and imported back, so the one applied below is
            // the loaded copy.
            TagRebindingTemplate loaded = LoadSaveTagRebindingTemplatesHelper.ImportTemplates(path).Single();
            Fact("template", loaded.Name + ":" + loaded.DataExchangeProperties.Direction);
            // What a template dropped on tags does (TagRebindingDragDropHelper): the pairs of tags it matches are bound.
            TagDescriptor lonely = target.StoredObject.TagDescriptors["Lonely"];
            // Pairs Lonely with PumpB_Speed, a tag the PumpA_ mask did not map.
            TagRebindingTemplateApplyHelper.ApplyTemplate(new List<RebindingTagPair> { new RebindingTagPair(lonely, source.StoredObject.TagDescriptors["PumpB_Speed"]) }, loaded);
            Fact("applied", ((TagDescriptor)lonely.TagBinder.Locator.Find(lonely)).Name + ":" + lonely.TagBinder.Direction);
        }

        /// <summary>
        /// A rebinding template copied and pasted in its own list (Ctrl+C, Ctrl+V in the form its toolbar button opens): the taken
        /// name brings up the name-conflict dialog, whose OK pastes the copy under the proposed name.
        /// </summary>
        private void TemplatePastedUnderATakenName(string file)
        {
            Project.Create(file);
            using (var form = new RebindingTagsTemplatesForm())
            {
                form.Show();
                // The add button handler is private, so it is invoked by reflection to create a
                // template.
                form.GetType().GetMethod("OnAddButtonClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
                var tree = ModalDriver.Field<System.Windows.Forms.TreeView>(form, "_projectTreeView");
                // Focus goes to the template tree so the key handler acts on its selected
                // template.
                tree.Focus();
                MethodInfo keyDown = form.GetType().GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(object), typeof(System.Windows.Forms.KeyEventArgs) }, null);
                // Ctrl+C copies the template; no dialog is expected here.
                keyDown.Invoke(form, new object[] { form, new System.Windows.Forms.KeyEventArgs(System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C) });
                // Ctrl+V meets the taken name and opens the conflict dialog modally, so the paste
                // runs inside ModalDriver.Run and the handler accepts the proposed name.
                ModalDriver.Run(() => keyDown.Invoke(form, new object[] { form, new System.Windows.Forms.KeyEventArgs(System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V) }),
                    ModalDriver.On<CollisionNamesDialog>(dialog => dialog.DialogResult = System.Windows.Forms.DialogResult.OK));
                // The templates are the children of the tree's first node, in display order.
                Fact("templates", string.Join(",", tree.Nodes[0].Nodes.Cast<System.Windows.Forms.TreeNode>().Select(node => node.Text)));
            }
        }

        /// <summary>
        /// A rebinding template edited in the form its toolbar button opens: Add, the "Rebind attributes" tick, the pair Add button,
        /// a pair typed cell by cell in the grid, OK; the saved template holds the tick and the pair.
        /// </summary>
        private void TemplateEditedInItsForm(string file)
        {
            Project.Create(file);
            using (var form = new RebindingTagsTemplatesForm())
            {
                form.Show();
                form.GetType().GetMethod("OnAddButtonClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
                var editor = ModalDriver.Field<BindingTemplateControl>(form, "_bindingTemplateControl");
                var tick = ModalDriver.Field<System.Windows.Forms.CheckBox>(editor, "_rebindAttributesCheckBox");
                // CheckBox.OnClick is protected; invoking it toggles the tick the way a user's
                // click does.
                typeof(System.Windows.Forms.CheckBox).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tick, new object[] { EventArgs.Empty });
                // Adds a pair row to the grid, which the cell edits below fill in.
                ModalDriver.Field<System.Windows.Forms.ToolStripButton>(editor, "_addButton").PerformClick();
                var grid = ModalDriver.Field<System.Windows.Forms.DataGridView>(editor, "_dgv");
                // Column 0 gets Value, column 1 gets Hi, then column 0 is emptied, all on row 0.
                foreach (var cell in new[] { Tuple.Create(0, "Value"), Tuple.Create(1, "Hi"), Tuple.Create(0, "") })
                {
                    grid.CurrentCell = grid[cell.Item1, 0];
                    grid.BeginEdit(true);
                    grid.EditingControl.Text = cell.Item2;
                }
                // The emptied cell is refused when it is left; its edit is then given up.
                grid.CurrentCell = grid[1, 0];
                // Leaving the empty cell is refused, so the current cell stays at column 0 and the
                // row carries the error text.
                Fact("emptied", grid.CurrentCell.ColumnIndex + ":" + grid.Rows[0].ErrorText);
                grid.CancelEdit();
                // OK saves the templates; the loaded template holds the tick and the Value-to-Hi
                // pair typed before the emptying.
                ModalDriver.Field<System.Windows.Forms.Button>(form, "_OKButton").PerformClick();
            }
            // The form's list held one template, so Single expects exactly one.
            TagRebindingTemplate saved = LoadSaveTagRebindingTemplatesHelper.LoadTemplates().Single();
            Fact("saved", saved.ApplyToAttributes + ":" + string.Join("|", saved.SourceDestinyPairs.Select(pair => pair.First + ">" + pair.Second)));
        }

        /// <summary>Pen binding templates kept in project scope and in IDE scope load back with their attribute-to-pen pairs.</summary>
        private void PenTemplates(string file)
        {
            Project.Create(file);
            // The IDE's local settings folder, there once the IDE has saved its settings.
            Directory.CreateDirectory(Path.GetDirectoryName(Ralvatix.Tools.HostFramework.HostConfiguration.Instance.GetLocalSettingsFileName("x")));
            // Project-scoped, with pairs from Value to the Value pen property and from H to
            // HiLimit.
            var inProject = new TagToTrendBindingTemplate { Name = "P", VisibleOnlyProject = true };
            inProject.SourceDestinyPairs.Add(new StringPairEx { First = "Value", Second = PenPropertyEnum.Value.ToString() });
            inProject.SourceDestinyPairs.Add(new StringPairEx { First = "H", Second = PenPropertyEnum.HiLimit.ToString() });
            // IDE-scoped, with no pairs.
            var global = new TagToTrendBindingTemplate { Name = "G", VisibleOnlyProject = false };
            LoadSaveTagToTrendTemplatesHelper.SaveTemplates(new List<TagToTrendBindingTemplate> { inProject, global });
            // Project-scoped templates are expected in a file beside the project file.
            Fact("projectFile", File.Exists(Path.Combine(Path.GetDirectoryName(file), LoadSaveTagToTrendTemplatesHelper.FileName + "." + LoadSaveTagToTrendTemplatesHelper.Extention)));
            Fact("loaded", string.Join(",", LoadSaveTagToTrendTemplatesHelper.LoadTemplates().Select(template => template.Name + ":" + template.VisibleOnlyProject + ":"
                + string.Join("|", template.SourceDestinyPairs.Select(pair => pair.First + ">" + pair.Second)))));
        }

        private static void RebindObjects(TaggedObjectHolderTreeNode target, TaggedObjectHolderTreeNode source)
        {
            // One rebinder group for the target object; its first rebinder is the one that masks
            // and binds.
            RebinderGroup group = RebinderGroup.Create(new[] { target });
            SourceObject added = group.AddSource(source);
            Rebinder rebinder = group.Rebinders[0];
            // The mask candidate with prefix PumpA_ maps Speed to PumpA_Speed and Level to
            // PumpA_Level; First throws if no such candidate exists.
            RebinderMaskInfo pumpA = rebinder.GetAllMaskSources(added).First(mask => mask.Prefix == "PumpA_");
            rebinder.Masks.Add(new RebinderMask(rebinder, pumpA));
            // Binds each target tag whose masked name is found among the source's tags.
            group.RebindObjects();
        }
    }
}

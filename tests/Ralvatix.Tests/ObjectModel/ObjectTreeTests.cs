/*
 * Integration tests drive the object model through named scenarios. Each xUnit test passes a
 * scenario name and a fresh temporary folder to ObjectTreeRunner through HostRunner.InDomain, then
 * asserts on the text facts the scenario recorded under keys. The runner starts the host over that
 * folder, installs one undo provider, and hands the scenario name to RunScenario. Every scenario
 * creates its own project, builds items, trees, objects and tags, and acts through the entry
 * points the tree, dialogs and grids use. Facts join names with commas and parts with colons, so
 * one string compares a whole outcome. UI scenarios run on UiThread and answer modal windows
 * through ModalDriver or a polling timer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.ObjectModel.AttributeManaging.Design;
using Ralvatix.Tests.Programs;
using Ralvatix.Tools;
using Ralvatix.Tools.NameTemplates;
using Ralvatix.Tools.SortFilterSelect;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.ViewControllers;
using Xunit;

namespace Ralvatix.Tests.ObjectModel
{
    /// <summary>
    /// The object model's cache in connection strings, the object tree, the scripting builder and
    /// browser, libraries, tag types, tags), each in the real host of its own AppDomain as in ProjectLifecycleTests.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class ObjectTreeTests : IDisposable
    {
        /// <summary>
        /// A folder unique to each test instance, since xUnit builds a new instance per test, so
        /// project files of different tests never share a path; the Collection attribute keeps the
        /// tests of that collection from running in parallel with each other.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "om-tree-" + Guid.NewGuid().ToString("N"));

        public ObjectTreeTests()
        {
            Directory.CreateDirectory(folder);
        }

        /// <summary>
        /// Deletes the folder recursively, with everything the scenario saved into it; xUnit calls
        /// this after each test, also when an assertion failed.
        /// </summary>
        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Each scenario string names one of the runner's private methods below; the result is
        /// keyed by the names those methods pass to Fact.
        /// </summary>
        private IDictionary<string, string> Run(string scenario)
        {
            return HostRunner.InDomain<ObjectTreeRunner>(runner => runner.Run(folder, scenario));
        }

        [Fact]
        public void UnsavedChangesBringTheSavePrompt_CancelKeepsTheProjectOpen_YesSavesBehindTheProgressWindow_AnOldItemIsWarned()
        {
            // Each fact here is IsCloseProject's result followed by how many message boxes the
            // polling timer has seen so far, so the count grows across the steps of one run (0, 1,
            // 2, then 3) rather than restarting per step.
            IDictionary<string, string> facts = Run("Prompts");

            Assert.Equal("True:0", facts["cleanCloses"]);
            Assert.Equal("False:1", facts["dirtyAsksAndCancelKeepsOpen"]);
            // Reads as: closing went ahead, a second box was seen, a saving window was visible at
            // some tick, the project is no longer dirty, and no saving window is still open
            // afterwards.
            Assert.Equal("True:2:True:False:False", facts["yesSavesBehindTheProgressWindow"]);
            Assert.Equal("True", facts["oldVersion"]);
            Assert.Equal("3", facts["oldVersionWarned"]);
            Assert.Equal("True:False", facts["oldVersionOkSaves"]);
        }

        [Fact]
        public void GroupCommandsRenameObjectsByATemplateAsOneUndoStep_AndFillAnAttributeOnManyTags()
        {
            IDictionary<string, string> facts = Run("GroupCommands");

            // The template Pump{1} numbers the three selected objects from 0 in their list order,
            // and a single Undo restores all three names, which shows the whole rename is one undo
            // step.
            Assert.Equal("Pump0,Pump1,Pump2", facts["renamed"]);
            Assert.Equal("A,B,C", facts["renameUndone"]);
            Assert.Equal("5,5,5", facts["filled"]);
        }

        [Fact]
        public void NameTemplateSavedInTheDialogIsReadByANewDialogAfterTheProjectReopens()
        {
            IDictionary<string, string> facts = Run("NameTemplates");

            // Only templates marked as kept in the project are listed, each as name and template
            // string joined by a colon.
            Assert.Equal("Pumps:Pump{1}", facts["reread"]);
        }

        [Fact]
        public void ListPaneHeaderButtonsSortAndFilterTheObjects()
        {
            IDictionary<string, string> facts = Run("ListHeaders");

            // The list starts in insertion order C, A, B; the sort button orders it; renaming the
            // selected B to D moves it to the end; the filter D* then leaves only D.
            Assert.Equal("C,A,B", facts["listed"]);
            Assert.Equal("A,B,C", facts["sorted"]);
            Assert.Equal("A,C,D", facts["selectedRenamed"]);
            Assert.Equal("D", facts["filtered"]);
        }

        [Fact]
        public void ConnectionStringTakesCacheKeysAndCredentialsFromTheProjectCache()
        {
            IDictionary<string, string> facts = Run("Cache");

            // The key written with spaces inside the braces still resolves to db1, while a key the
            // cache does not hold stays in the text as written.
            Assert.Equal("Server=db1;Database={cache:unknown}", facts["format"]);
            // User ID and Password are filled from the cache's login and password entries; the
            // empty user id and the given password of the input are both replaced.
            Assert.Equal("Server=db1;User ID=operator;Password=secret", facts["connection"]);
        }

        [Fact]
        public void ObjectsAndFoldersAreCreatedRenamedCopiedMovedAndDeletedWithUndo_BadNamesAreRefused()
        {
            IDictionary<string, string> facts = Run("TreeEditing");

            // A name already used by a sibling and a name holding the dot that separates full-name
            // parts are both refused with ArgumentException, as recorded by Throws.
            Assert.Equal("ArgumentException", facts["duplicateName"]);
            Assert.Equal("ArgumentException", facts["invalidName"]);
            Assert.Equal("Pump2", facts["renamed"]);
            Assert.Equal("Pump1", facts["renameUndone"]);
            Assert.Equal("Area.Pump1", facts["copy"]);
            Assert.Equal("Area.Tank", facts["moved"]);
            Assert.Equal("Tank", facts["moveUndone"]);
            // Deletion is checked on the tank instance itself; its restore is checked by name
            // among the root's children.
            Assert.Equal("False", facts["deleted"]);
            Assert.Equal("True", facts["deleteUndone"]);
        }

        [Fact]
        public void BrowserFindsWhatTheBuilderBuilt_TypeTreeHoldsNoObjects()
        {
            IDictionary<string, string> facts = Run("BuildAndBrowse");

            // found is the full name the browser reached; taggedObject, libraryPart,
            // typeTreeRefuses and consistency are booleans printed as True or False.
            Assert.Equal("Area.Pump", facts["found"]);
            Assert.Equal("Lib,Item1", facts["items"]);
            Assert.Equal("Pump", facts["children"]);
            Assert.Equal("True", facts["taggedObject"]);
            Assert.Equal("True", facts["libraryPart"]);
            Assert.Equal("True", facts["typeTreeRefuses"]);
            Assert.Equal("True", facts["consistency"]);
        }

        [Fact]
        public void LinkedObjectsFollowTheirLibraryPart_CopiesDoNot_AMissingPartIsReported()
        {
            IDictionary<string, string> facts = Run("Library");

            Assert.Equal("True", facts["madeLibrary"]);
            // Level was added to the part after both objects were made, so only the linked object
            // shows it after the save and reopen; the copy keeps just Speed.
            Assert.Equal("Level,Speed", facts["linkedTags"]);
            Assert.Equal("Speed", facts["copiedTags"]);
            Assert.Equal("False", facts["linkFoundAfterPartDeleted"]);
        }

        [Fact]
        public void RefreshFromTheLibraryKeepsTheValueOfAUserTag()
        {
            IDictionary<string, string> facts = Run("Refresh");

            // Tag names sorted, then the Flow tag's Value after the reload: the user tag and its
            // value 7 survive next to the part's Speed.
            Assert.Equal("Flow,Speed:7", facts["userTagValue"]);
        }

        [Fact]
        public void LibraryBrowserTreeLetsGoOfTheTypeTreesOfARemovedLibrary()
        {
            IDictionary<string, string> facts = Run("LibraryTree");

            // Each half says whether the builder still holds a tree node tag for the tag-type tree
            // and for the script-type tree.
            Assert.Equal("True:True", facts["shown"]);
            Assert.Equal("False:False", facts["afterRemove"]);
        }

        [Fact]
        public void TagTypeAttributesAreEditedWithUndo_EnsureInLibraryAddsATypeOnce()
        {
            IDictionary<string, string> facts = Run("TagTypes");

            Assert.Equal("True", facts["sameTypeReused"]);
            // Two different types were ensured, the first one twice, so the library's type tree
            // holds two nodes.
            Assert.Equal("2", facts["libraryTypes"]);
            Assert.Equal("Value,Hi", facts["attributes"]);
            Assert.Equal("ArgumentException", facts["duplicateAttribute"]);
            // One Undo takes back the Hi added before the refused duplicate, leaving only Value.
            Assert.Equal("Value", facts["attributesUndone"]);
            Assert.Equal("Folder.Analog", facts["movedToFolder"]);
        }

        [Fact]
        public void TagKeepsATypeFromOutsideTheLibrary_SortersTieTagsOfOneGroupBothWays()
        {
            IDictionary<string, string> facts = Run("OwnTypeAndTies");

            // ownType: the tag keeps the very instance it was given, with its Value attribute;
            // libraryTies: Compare gives 0 in both argument orders.
            Assert.Equal("True:Value", facts["ownType"]);
            Assert.Equal("0,0", facts["libraryTies"]);
        }

        [Fact]
        public void ScriptTypesMadeByANameTemplateSkipTheNamesTheLibraryFolderHolds()
        {
            IDictionary<string, string> facts = Run("ScriptTypes");

            // made is none because Activate throws nothing; the two new names step around the
            // existing Calc1, giving Calc0 and Calc2.
            Assert.Equal("none", facts["made"]);
            Assert.Equal("Calc0,Calc1,Calc2", facts["names"]);
        }

        [Fact]
        public void FindByNameReturnsTheMatchingObjectsAndTags()
        {
            IDictionary<string, string> facts = Run("Find");

            // Four entries, sorted as TypeName:Name text; Tank and TankSpeed fail the Pump* mask.
            Assert.Equal("TagDescriptor:Pump1Speed,TagDescriptor:Pump2Speed,TaggedObject:Pump1,TaggedObject:Pump2", facts["found"]);
        }

        [Fact]
        public void AttributesEditorShowsATagGivenWhileItShowsAType_AndATypeGivenWhileItShowsATag()
        {
            IDictionary<string, string> facts = Run("AttributesEditor");

            // Each fact reads: the source set last is held, the other one is null, and the grid
            // shows one attribute row.
            Assert.Equal("True:True:1", facts["tagAfterType"]);
            Assert.Equal("True:True:1", facts["typeAfterTag"]);
        }

        [Fact]
        public void TagsAreMadeFromATypeCopiedAndMovedBetweenObjects_ATagDroppedOnATagBindsIt()
        {
            IDictionary<string, string> facts = Run("Tags");

            Assert.Equal("Value", facts["tagAttributes"]);
            // A lost its tag through the move, B holds the copy, C holds the moved tag, each tag
            // named after the type.
            Assert.Equal("A:|B:Analog|C:Analog", facts["copiedAndMoved"]);
            Assert.Equal("True", facts["boundToC"]);
        }
    }

    /// <summary>
    /// Runs the scenarios inside the host; each scenario method takes the file argument it creates
    /// its project at and records its results by key with Fact.
    /// </summary>
    public class ObjectTreeRunner : HostRunner
    {
        /// <summary>
        /// The host is started over the test folder with the listed assemblies before anything
        /// touches Project.Instance; the undo provider is installed before the scenario runs, so
        /// every edit is recorded under one editor id that Undo can take back.
        /// </summary>
        public string[] Run(string folder, string scenario)
        {
            StartHost(folder, "ObjectModel", "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel", "Ralvatix.ObjectModel.AlarmService");
            // The IDE's editor manager (018) is the undo provider of an edit.
            UndoPolicy.Provider = new EditorUndo();
            return RunScenario(folder, scenario);
        }

        /// <summary>
        /// Returns the same UndoPolicyNormal for the whole run, built once with a new Guid, so all
        /// edit steps of a scenario share one editor id.
        /// </summary>
        private class EditorUndo : IUndoPolicyProvider
        {
            public UndoPolicy UndoPolicy { get; } = new UndoPolicyNormal(Guid.NewGuid());
        }

        /// <summary>
        /// Needs a project created first, since it adds to Project.Instance; the returned item is
        /// already part of the project.
        /// </summary>
        private static LocalProjectItem AddItem(string name, ProjectItemType type)
        {
            LocalProjectItem item = LocalProjectItem.Create(name, type);
            Project.Instance.ProjectItems.Add(item);
            return item;
        }

        private static ObjectTreeNode Root(IProjectItem item, Guid treeId)
        {
            // Each project item holds several trees told apart by id; the scenarios use the
            // primary object tree, the library tree, the tag-type tree and the script-type tree.
            return item.GetTreeByTreeId(treeId).RootNode;
        }

        private static TagDescriptorType AnalogType(IProjectItem library)
        {
            var type = new TagDescriptorType();
            type.AttributeDescriptors.Add(new AttributeDescriptor("Value", AttributeValue.TypeCode.Double));
            // The returned type must be used, not the local one: a second call with a new but
            // equal Analog type yields the type already in the library, as TagTypes checks.
            return Utilities.EnsureTagDescriptorTypeExistsInLib(library, type);
        }

        private static string Tags(ObjectTreeNode node)
        {
            // Names are sorted and comma-joined so facts don't depend on storage order; an object
            // without tags gives an empty string, as A shows in the Tags scenario. This overload
            // is told apart from the Tags scenario by its argument type.
            return string.Join(",", ((ITaggedObjectTreeNode)node).StoredObject.TagDescriptors.Cast<TagDescriptor>().Select(tag => tag.Name).OrderBy(name => name));
        }

        private void Throws(string name, Action action)
        {
            // Records none when the action completes and otherwise only the exception's short type
            // name, so tests compare kinds of failure rather than messages; the exception is
            // swallowed and the scenario goes on.
            try
            {
                action();
                Fact(name, "none");
            }
            catch (Exception e)
            {
                Fact(name, e.GetType().Name);
            }
        }

        private static void Undo()
        {
            // Undoes one step of the current policy's editor, the one the runner installed, so
            // each call reverts only the latest recorded edit.
            UndoManager.Instance.Undo(UndoPolicy.Current.EditorId);
        }

        /// <summary>What the tree does on a drop: the registered action of the two types and that effect (names must not collide: that asks in a dialog).</summary>
        private static void Drop(object target, object dragged, DragDropEffects effect)
        {
            // The action is looked up by the runtime types of target and dragged object and by the
            // effect, so the same pair dropped with Copy, Move or Link runs a different action.
            CustomActionBase action = DragDropActions.GetRegisteredDragDropAction(TypeProvider.GetType(target), TypeProvider.GetType(dragged), effect);
            // The dragged object goes in a one-element list, and passing the current undo policy
            // makes the drop an undoable step.
            action.DoAction(target, new ArrayList { dragged }, UndoPolicy.Current);
        }

        /// <summary>What 017's and 035's connectors do with a connection string before they open it.</summary>
        private void Cache(string file)
        {
            Project.Create(file);
            Project.Instance.Cache["server"] = "db1";
            Project.Instance.Cache["login"] = "operator";
            Project.Instance.Cache["password"] = "secret";
            // Format resolves the {cache:...} placeholders from the cache; the second fact shows
            // FormatConnection replacing credentials in an already written connection string.
            Fact("format", ProjectCacheHelper.Format(Project.Instance.Cache, "Server={cache: server };Database={cache:unknown}"));
            Fact("connection", ProjectCacheHelper.FormatConnection(Project.Instance.Cache, "Server=db1;User ID=;Password=x"));
        }

        /// <summary>The edits the tree's verbs and drag and drop make, each undone as one step.</summary>
        private void TreeEditing(string file)
        {
            Project.Create(file);
            LocalProjectItem item = AddItem("Item1", ProjectItemType.Normal);
            ObjectTreeNode root = Root(item, TaggedObjectPrimaryTree.TreeId);
            ObjectTreeNode area = root.AddFolderToObjectTreeNode("Area");
            ObjectTreeNode pump = root.AddTaggedObject("Pump1", TaggedObject.Create());
            ObjectTreeNode tank = root.AddTaggedObject("Tank", TaggedObject.Create());

            // Renaming goes through the node's view controller, which refuses bad names and
            // records the step that Undo reverts; the node shows the result.
            using (ViewController controller = ViewController.GetViewController(pump))
            {
                Throws("duplicateName", () => controller.Name = "Tank");
                Throws("invalidName", () => controller.Name = "Pump.1");
                controller.Name = "Pump2";
                Fact("renamed", pump.Name);
                // The refused names changed nothing, so the last step is the rename and Undo puts
                // Pump1 back.
                Undo();
                Fact("renameUndone", pump.Name);
            }

            // The copy into Area is never undone, so Area keeps its Pump1 while the move and its
            // undo follow.
            Drop(area, pump, DragDropEffects.Copy);
            Fact("copy", string.Join(",", area.Nodes.Cast<ObjectTreeNode>().Select(node => node.FullName)));
            Drop(area, tank, DragDropEffects.Move);
            Fact("moved", tank.FullName);
            // Undo reverts the move only, taking Tank back to the root.
            Undo();
            Fact("moveUndone", tank.FullName);

            // Deletion goes through the controller's delete verb, whose step the next Undo
            // reverts.
            using (ViewController controller = ViewController.GetViewController(tank))
                controller.DoVerb(ViewController.DeleteVerbId);
            Fact("deleted", root.Nodes.Contains(tank));
            Undo();
            // Checked by name among the root's children rather than through the tank reference.
            Fact("deleteUndone", root.Nodes.Cast<ObjectTreeNode>().Any(node => node.Name == "Tank"));
        }

        /// <summary>A script builds objects with ObjectModelBuilder and finds them with ObjectModelBrowser.</summary>
        private void BuildAndBrowse(string file)
        {
            Project.Create(file);
            LocalProjectItem library = AddItem("Lib", ProjectItemType.Library);
            LocalProjectItem item = AddItem("Item1", ProjectItemType.Normal);
            ObjectTreeNode part = Root(library, TaggedObjectLibraryTree.TreeId).AddTaggedObject("PumpPart", TaggedObject.Create());
            ObjectTreeNode area = Root(item, TaggedObjectPrimaryTree.TreeId).AddFolderToObjectTreeNode("Area");
            area.AddFromLibrary("Pump", part);
            // Saves the project the builder worked on before the browser reads it.
            ObjectModelBuilder.SaveProject();

            var browser = new ObjectModelBrowser();
            // The browser keeps a current item, tree and node: GoToProjectItem picks Item1,
            // GoToPrimaryObjectTree its primary tree, and GoToNode finds Area there before its
            // children are listed.
            browser.GoToProjectItem("Item1");
            Fact("items", string.Join(",", browser.EnumerateProjectItems().Select(projectItem => projectItem.Name)));
            browser.GoToPrimaryObjectTree();
            browser.GoToNode("Area");
            Fact("children", string.Join(",", browser.EnumerateChildNodes().Select(node => node.Name)));
            browser.GoToNodeWithFullName("Area.Pump");
            Fact("found", browser.Node.FullName);
            Fact("taggedObject", browser.TaggedObject != null);
            // GoToLibraryPart returns whether a part was found and moves the browser to it, so
            // Node is then the library node itself.
            Fact("libraryPart", browser.GoToLibraryPart() && browser.Node == part);
            // Adding an object to the tag-type tree returns null instead of throwing.
            Fact("typeTreeRefuses", Root(library, TagDescriptorTypeTree.TreeId).AddTaggedObject("X", TaggedObject.Create()) == null);
            // The area is checked together with its first child, the Pump added from the library.
            Fact("consistency", ObjectModelConsistency.Check(area, (ObjectTreeNode)area.Nodes[0]));
        }

        /// <summary>"Make library" copies an object into the library; objects linked to it follow it, copies do not.</summary>
        private void Library(string file)
        {
            Project.Create(file);
            LocalProjectItem library = AddItem("Lib", ProjectItemType.Library);
            LocalProjectItem item = AddItem("Item1", ProjectItemType.Normal);
            TagDescriptorType type = AnalogType(library);
            ObjectTreeNode root = Root(item, TaggedObjectPrimaryTree.TreeId);
            ObjectTreeNode source = root.AddTaggedObject("Pump", TaggedObject.Create());
            ((ITaggedObjectTreeNode)source).StoredObject.TagDescriptors.Add(new TagDescriptor("Speed", type));

            ObjectTreeNode libraryRoot = Root(library, TaggedObjectLibraryTree.TreeId);
            // What the "Make library" verb does once the library folder is picked.
            Drop(libraryRoot, source, DragDropEffects.Copy);
            // The copy keeps the source's name, Pump, and becomes a library node.
            ObjectTreeNode part = libraryRoot.Nodes["Pump"];
            Fact("madeLibrary", part is TaggedObjectLibraryTreeNode);

            // Both come from the same part; only AddFromLibrary keeps the link that later changes
            // to the part reach.
            ObjectTreeNode linked = root.AddFromLibrary("Linked", part);
            ObjectTreeNode copied = root.AddFromLibraryWithoutLink("Copied", part);
            ((ITaggedObjectTreeNode)part).StoredObject.TagDescriptors.Add(new TagDescriptor("Level", type));
            // Ids are taken before Dispose since the node objects belong to the closed project;
            // after Open they locate the new nodes through NodeMap.
            Guid itemId = item.Id, linkedId = linked.Id, copiedId = copied.Id, libraryId = library.Id;
            Project.Instance.Save();
            Project.Instance.Dispose();

            Project.Open(file);
            ObjectTree tree = Project.Instance.ProjectItems[itemId].GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId);
            Fact("linkedTags", Tags((ObjectTreeNode)tree.NodeMap[linkedId]));
            Fact("copiedTags", Tags((ObjectTreeNode)tree.NodeMap[copiedId]));

            ObjectTreeNode reopenedRoot = Root((IProjectItem)Project.Instance.ProjectItems[libraryId], TaggedObjectLibraryTree.TreeId);
            // The part is removed from the reopened library; a browser starting at the linked node
            // then looks for it.
            reopenedRoot.Nodes.Remove(reopenedRoot.Nodes["Pump"]);
            var browser = new ObjectModelBrowser((ObjectTreeNode)tree.NodeMap[linkedId]);
            // GoToLibraryPart returns false once the part is gone.
            Fact("linkFoundAfterPartDeleted", browser.GoToLibraryPart());
        }

        /// <summary>An object linked to a library part, with a tag of its own that holds a value, refreshed from the part (the refresh verb).</summary>
        private void Refresh(string file)
        {
            Project.Create(file);
            LocalProjectItem library = AddItem("Lib", ProjectItemType.Library);
            LocalProjectItem item = AddItem("Item1", ProjectItemType.Normal);
            TagDescriptorType type = AnalogType(library);
            ObjectTreeNode part = Root(library, TaggedObjectLibraryTree.TreeId).AddTaggedObject("PumpPart", TaggedObject.Create());
            ((ITaggedObjectTreeNode)part).StoredObject.TagDescriptors.Add(new TagDescriptor("Speed", type));
            var linked = (TaggedObjectHolderTreeNode)Root(item, TaggedObjectPrimaryTree.TreeId).AddFromLibrary("Pump", part);
            ((ITaggedObjectTreeNode)linked).StoredObject.TagDescriptors.Add(new TagDescriptor("Flow", type));
            ((ITaggedObjectTreeNode)linked).DataAccess.SetValue("Flow", "Value", new AttributeValue(7.0));
            Project.Instance.Save();
            // Reloads the linked object from its part after the save; the node is then looked up
            // again by name rather than through the linked reference.
            linked.ReloadObject(true);
            var reloaded = (ITaggedObjectTreeNode)Root(item, TaggedObjectPrimaryTree.TreeId).Nodes["Pump"];
            Fact("userTagValue", Tags((ObjectTreeNode)reloaded) + ":" + reloaded.DataAccess.GetValue("Flow", "Value").AsDouble);
        }

        /// <summary>The library browser's tree shows a library's tag-type and script-type trees; removing the library takes them out.</summary>
        private void LibraryTree(string file)
        {
            Project.Create(file);
            LocalProjectItem library = AddItem("Lib", ProjectItemType.Library);
            AnalogType(library);
            // Both trees are fetched before the UI runs, so the same instances can be looked for
            // in the builder after the library leaves the project.
            ObjectTree types = library.GetTreeByTreeId(TagDescriptorTypeTree.TreeId), scripts = library.GetTreeByTreeId(ScriptDescriptorTypeTree.TreeId);
            UiThread.Run(delegate
            {
                using (var form = new Form())
                {
                    var view = new TreeView { Dock = DockStyle.Fill };
                    form.Controls.Add(view);
                    form.Show();
                    // The builder is disposed inside the form's using block, before the form
                    // itself.
                    using (var builder = new Ralvatix.ObjectModel.Trees.Design.LibraryTreeBuilder(view, Ralvatix.Tools.ViewControllers.Trees.TreeBuilderBase.TreeBuilderMode.ComparePointers))
                    {
                        builder.LoadProject();
                        // A delegate so each call reads the builder's state at that moment:
                        // whether the tag-type tree and the script-type tree each still have a
                        // tree node tag.
                        Func<string> held = () => (builder.TreeViewHelper.GetTagByObject(types) != null) + ":" + (builder.TreeViewHelper.GetTagByObject(scripts) != null);
                        Fact("shown", held());
                        // Removing the item from the project is all it takes for the builder to
                        // drop both trees; nothing is called on the builder in between.
                        Project.Instance.ProjectItems.Remove(library);
                        Fact("afterRemove", held());
                    }
                }
            });
        }

        /// <summary>A tag type in the library, its attributes edited with undo, moved to a library folder.</summary>
        private void TagTypes(string file)
        {
            Project.Create(file);
            LocalProjectItem library = AddItem("Lib", ProjectItemType.Library);
            TagDescriptorType type = AnalogType(library);
            // A second call with a new but equal Analog type yields the type already in the
            // library.
            Fact("sameTypeReused", AnalogType(library) == type);
            var other = new TagDescriptorType();
            other.AttributeDescriptors.Add(new AttributeDescriptor("State", AttributeValue.TypeCode.Boolean));
            Utilities.EnsureTagDescriptorTypeExistsInLib(library, other);
            ObjectTreeNode typeRoot = Root(library, TagDescriptorTypeTree.TreeId);
            Fact("libraryTypes", typeRoot.Nodes.Count);

            type.AttributeDescriptors.Add(new AttributeDescriptor("Hi", AttributeValue.TypeCode.Double));
            Fact("attributes", string.Join(",", type.AttributeDescriptors.Cast<AttributeDescriptor>().Select(attribute => attribute.Name)));
            Throws("duplicateAttribute", () => type.AttributeDescriptors.Add(new AttributeDescriptor("Hi", AttributeValue.TypeCode.Int32)));
            Undo();
            Fact("attributesUndone", string.Join(",", type.AttributeDescriptors.Cast<AttributeDescriptor>().Select(attribute => attribute.Name)));

            // A library type's Owner is its node in the tag-type tree; renaming that node gives
            // the type the name Analog that the full name later shows.
            ObjectTreeNode typeNode = (ObjectTreeNode)type.Owner;
            typeNode.Name = "Analog";
            var typeFolder = new TagDescriptorTypeTreeNode("Folder");
            typeRoot.Nodes.Add(typeFolder);
            // Moving into the folder changes the full name to Folder.Analog.
            Drop(typeFolder, typeNode, DragDropEffects.Move);
            Fact("movedToFolder", typeNode.FullName);
        }

        /// <summary>Script types made by a name template in a library folder that already holds one of its names.</summary>
        private void ScriptTypes(string file)
        {
            Project.Create(file);
            LocalProjectItem library = AddItem("Lib", ProjectItemType.Library);
            ObjectTreeNode scripts = Root(library, ScriptDescriptorTypeTree.TreeId);
            var wizard = new NewScriptDescriptorTypeWizard();
            // Calc1 is added first, so the wizard has to step around it.
            wizard.AddItem("Calc1", scripts);
            // Asked for 2 types with Calc{1}, the wizard numbers from 0: Calc0 is free, Calc1 is
            // taken and skipped, Calc2 is free, so the folder ends with three names.
            Throws("made", () => wizard.Activate("Calc", scripts, 2, new Template { TemplateString = "Calc{1}" }));
            Fact("names", string.Join(",", scripts.Nodes.Cast<ObjectTreeNode>().Select(node => node.Name).OrderBy(name => name)));
        }

        /// <summary>The find window's search: its helper walks from the start object for the chosen types, then the name mask filters.</summary>
        private void Find(string file)
        {
            Project.Create(file);
            LocalProjectItem library = AddItem("Lib", ProjectItemType.Library);
            LocalProjectItem item = AddItem("Item1", ProjectItemType.Normal);
            TagDescriptorType type = AnalogType(library);
            ObjectTreeNode root = Root(item, TaggedObjectPrimaryTree.TreeId);
            // Each of the three objects gets one tag named after it plus Speed, so the search has
            // objects and tags of both types to find.
            foreach (string name in new[] { "Pump1", "Pump2", "Tank" })
                ((ITaggedObjectTreeNode)root.AddTaggedObject(name, TaggedObject.Create())).StoredObject.TagDescriptors.Add(new TagDescriptor(name + "Speed", type));
            // The search walks the whole primary tree for both types; the Pump* wildcard is
            // applied to the names afterwards, with RegexOptions.None.
            var helper = new CommonFindHelper(item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId), null);
            List<object> found = helper.FindObjects(new[] { typeof(TaggedObject), typeof(TagDescriptor) });
            Fact("found", string.Join(",", found.Cast<INamed>().Where(named => Ralvatix.Tools.Utilities.RegexUtilities.IsMatchWildCard("Pump*", named.Name, System.Text.RegularExpressions.RegexOptions.None))
                .Select(named => named.GetType().Name + ":" + named.Name).OrderBy(name => name)));
        }

        /// <summary>The close and open prompts under Xvfb; each message box shown is counted and closed (= Cancel).</summary>
        private void Prompts(string file)
        {
            UiThread.Run(delegate
            {
                var shown = new List<string>();
                // Answers are queued before the call that shows their box; a box found with an
                // empty queue is just closed, which the prompts take as Cancel.
                var answers = new Queue<DialogResult>();
                // Latched true by the timer once any saving progress window is seen visible, since
                // that window may already be gone when the fact is read.
                bool savingShown = false;
                // Polls every 50 ms on the UI thread; WinForms timer ticks keep arriving while the
                // prompts run their own modal loops.
                using (var timer = new Timer { Interval = 50 })
                {
                    timer.Tick += delegate
                    {
                        savingShown |= Application.OpenForms.OfType<SavingProgressForm>().Any(form => form.Visible);
                        // ToArray copies the forms first because setting DialogResult or closing
                        // changes Application.OpenForms while it is walked; message boxes are
                        // matched by the class name MessageBoxForm.
                        foreach (Form form in Application.OpenForms.Cast<Form>().Where(form => form.GetType().Name == "MessageBoxForm" && form.Visible).ToArray())
                        {
                            shown.Add(form.GetType().Name);
                            if (answers.Count > 0)
                                form.DialogResult = answers.Dequeue();
                            else
                                form.Close();
                        }
                    };
                    // Started before the first call that can show a box, so no box waits unseen.
                    timer.Start();
                    Project.Create(file);
                    LocalProjectItem item = AddItem("Item1", ProjectItemType.Normal);
                    // Saved first so the project is clean and closing needs no prompt, giving
                    // True:0.
                    Project.Instance.Save();
                    Fact("cleanCloses", PromptHelpers.IsCloseProject() + ":" + shown.Count);
                    // An added object makes the project dirty, so the next close asks; with no
                    // answer queued the box is closed, counted as Cancel, and the project stays
                    // open.
                    Root(item, TaggedObjectPrimaryTree.TreeId).AddTaggedObject("Obj", TaggedObject.Create());
                    Fact("dirtyAsksAndCancelKeepsOpen", PromptHelpers.IsCloseProject() + ":" + shown.Count);
                    // "Yes": saved behind the saving progress window (058), which closes when the save is done.
                    answers.Enqueue(DialogResult.Yes);
                    // Application.OpenForms is read after IsCloseProject returns, so False in the
                    // last place means the saving window had closed.
                    Fact("yesSavesBehindTheProgressWindow", PromptHelpers.IsCloseProject() + ":" + shown.Count + ":" + savingShown + ":" + Project.Instance.IsDirty
                        + ":" + Application.OpenForms.OfType<SavingProgressForm>().Any());
                    // An item read from a file of an older version (its internal version is what the file held).
                    typeof(LocalProjectItem).GetField("m_projectItemInternalVersion", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(item, "0.1");
                    Fact("oldVersion", PromptHelpers.IsProjectItemOldVersion(item));
                    // The warning box is the third one seen; no answer is queued, so it is simply
                    // closed.
                    PromptHelpers.LoadProjectItemWarnings(item);
                    Fact("oldVersionWarned", shown.Count);
                    // Closing with changes and that old item: Yes to saving, then OK to the old-version warning, saves.
                    Root(item, TaggedObjectPrimaryTree.TreeId).AddTaggedObject("Obj2", TaggedObject.Create());
                    // Two answers queued in the order the boxes appear: Yes for the save question,
                    // then OK for the old-version warning.
                    answers.Enqueue(DialogResult.Yes);
                    answers.Enqueue(DialogResult.OK);
                    // False for IsDirty shows the save went through after both answers.
                    Fact("oldVersionOkSaves", PromptHelpers.IsCloseProject() + ":" + Project.Instance.IsDirty);
                    timer.Stop();
                }
            });
        }

        /// <summary>The group commands the collection views register for objects and tags, on their selected view controllers.</summary>
        private void GroupCommands(string file)
        {
            Project.Create(file);
            LocalProjectItem library = AddItem("Lib", ProjectItemType.Library);
            LocalProjectItem item = AddItem("Item1", ProjectItemType.Normal);
            TagDescriptorType type = AnalogType(library);
            ObjectTreeNode root = Root(item, TaggedObjectPrimaryTree.TreeId);
            // Three objects A, B and C, each given one tag T of the Analog type, kept in lists so
            // the facts read them in this order.
            List<ObjectTreeNode> nodes = new[] { "A", "B", "C" }.Select(name => root.AddTaggedObject(name, TaggedObject.Create())).ToList();
            List<TagDescriptor> tags = nodes.Select(node =>
            {
                var tag = new TagDescriptor("T", type);
                ((ITaggedObjectTreeNode)node).StoredObject.TagDescriptors.Add(tag);
                return tag;
            }).ToList();
            Func<string> names = () => string.Join(",", nodes.Select(node => node.Name));
            Func<string> values = () => string.Join(",", nodes.Select(node => ((ITaggedObjectTreeNode)node).DataAccess.GetValue("T", "Value").AsDouble));
            // Single requires exactly one group action registered for each filter type, and throws
            // otherwise.
            IGroupAction rename = GroupActionRegistrator.GetGroupActions(new TaggedObjectFilter()).Single();
            IGroupAction fill = GroupActionRegistrator.GetGroupActions(new TagDescriptorFilter()).Single();
            UiThread.Run(delegate
            {
                // The rename works on one view controller per node, as a collection view's
                // selection would pass them.
                ModalDriver.Run(() => rename.DoAction(nodes.Select(node => ViewController.GetViewController(node)).ToList()), ModalDriver.On<NameTemplatesForm>(form =>
                {
                    ModalDriver.Field<TextBox>(ModalDriver.Field<NameTemplateControl>(form, "nameTemplateControl1"), "_tbxTemplate").Text = "Pump{1}";
                    ModalDriver.Click(ModalDriver.Field<Button>(form, "_btnOk"));
                }));
                Fact("renamed", names());
                // One Undo brings back A, B and C, so the three renames form one step.
                Undo();
                Fact("renameUndone", names());

                // Under Mono setting the form's DialogResult closes it at once, before Save's click has applied the
                // edits, so the form asks whether to save them: "Yes" applies them.
                ModalDriver.Run(() => fill.DoAction(tags.Select(tag => ViewController.GetViewController(tag)).ToList()), new ModalDriver.Step
                {
                    Find = () => Application.OpenForms.OfType<AttributesFillForm>().LastOrDefault(form => form.Visible),
                    Act = form =>
                    {
                        // Every row's Value cell gets the text 5; the tags' values read back as
                        // the double 5.
                        foreach (DataGridViewRow row in ModalDriver.Field<DataGridView>(form, "_dataGridView").Rows)
                            row.Cells["Value"].Value = "5";
                        ModalDriver.Click(ModalDriver.Field<Button>(form, "_button_save"));
                    }
                }, ModalDriver.Answer(DialogResult.Yes));
                Fact("filled", values());
            });
        }

        /// <summary>The name template dialog (058) saves through the object model's helper, which its initializer registers: a
        /// template kept only in this project, made with New and named in the Save template dialog, is read by a new dialog.</summary>
        private void NameTemplates(string file)
        {
            Project.Create(file);
            Project.Instance.Save();
            UiThread.Run(delegate
            {
                // Three steps in order: type the template and click New, name it Pumps kept only
                // in the project and confirm, then cancel the name-template form now on top; the
                // expected reread shows the template is stored by the save step even though the
                // form is cancelled.
                ModalDriver.Run(() => new NameTemplatesForm().ShowDialog(), ModalDriver.On<NameTemplatesForm>(form =>
                {
                    var control = ModalDriver.Field<NameTemplateControl>(form, "nameTemplateControl1");
                    ModalDriver.Field<TextBox>(control, "_tbxTemplate").Text = "Pump{1}";
                    ModalDriver.Click(ModalDriver.Field<Button>(control, "_btnNewTemplate"));
                }), ModalDriver.On<SaveTemplateDialog>(dialog =>
                {
                    ModalDriver.Field<TextBox>(dialog, "_tbxName").Text = "Pumps";
                    ModalDriver.Field<CheckBox>(dialog, "_chbxOnlyProject").Checked = true;
                    ModalDriver.Click(ModalDriver.Field<Button>(dialog, "_btnOk"));
                }), ModalDriver.OnTop("NameTemplatesForm", form => form.DialogResult = DialogResult.Cancel));
            });
            // The project is disposed and reopened, so the new dialog can only see the template
            // through what the project stored.
            Project.Instance.Dispose();
            Project.Open(file);
            UiThread.Run(delegate
            {
                ModalDriver.Run(() => new NameTemplatesForm().ShowDialog(), ModalDriver.On<NameTemplatesForm>(form =>
                {
                    var templates = ModalDriver.Field<ComboBox>(ModalDriver.Field<NameTemplateControl>(form, "nameTemplateControl1"), "_comboTemplates").Items.Cast<Template>();
                    // Only project-only templates are listed, as Name:TemplateString;
                    // Pumps:Pump{1} shows that name and text both survived.
                    Fact("reread", string.Join(",", templates.Where(template => template.VisibleOnlyProject).Select(template => template.Name + ":" + template.TemplateString)));
                    form.DialogResult = DialogResult.Cancel;
                }));
            });
        }

        /// <summary>058's sort/filter header cells in the project browser's list pane (019's collection view) of an object: a left click
        /// on the Name column's sort button orders its child objects; on its filter button it applies the name mask its filter holds.</summary>
        private void ListHeaders(string file)
        {
            Project.Create(file);
            LocalProjectItem item = AddItem("Item1", ProjectItemType.Normal);
            // Area is an object, not a folder, and holds C, A and B as child objects in that
            // insertion order.
            ObjectTreeNode area = Root(item, TaggedObjectPrimaryTree.TreeId).AddTaggedObject("Area", TaggedObject.Create());
            foreach (string name in new[] { "C", "A", "B" })
                area.AddTaggedObject(name, TaggedObject.Create());
            UiThread.Run(delegate
            {
                using (var form = new Form { Width = 900, Height = 600 })
                {
                    var browser = new Ralvatix.ObjectModel.Trees.Design.ProjectBrowserControl(Ralvatix.ObjectModel.Trees.Design.ProjectBrowserType.Editor) { Dock = DockStyle.Fill };
                    form.Controls.Add(browser);
                    form.Show();
                    // Selecting Area is what fills the list pane with its children.
                    browser.SelectedNode = area;
                    // The list pane's "objects" tab (its first tab lists presentations).
                    var tabs = (TabControl)ModalDriver.Find(browser, "TabControl");
                    // Picks the tab whose Tag is a TaggedObjectFilter; Single fails the scenario
                    // if none or several match.
                    tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(page => page.Tag is TaggedObjectFilter);
                    // Lets pending messages run so the grid is filled before it is read.
                    Application.DoEvents();
                    var grid = (Ralvatix.ObjectModel.Trees.Design.CollectionEditorDataGridView)ModalDriver.Find(browser, "CollectionEditorDataGridView");
                    // Reads the rows through the grid's view controllers on every call, so later
                    // calls see sorting, renaming and filtering.
                    Func<string> rows = () => string.Join(",", Enumerable.Range(0, grid.RowCount).Select(i => grid.GetViewController(i).Name));
                    Fact("listed", rows());
                    DataGridViewColumn column = grid.Columns["Name"];
                    // n = 3 is the sort button.
                    ClickHeaderButton(grid, column, 3);
                    Fact("sorted", rows());
                    // The Down key selects B's row; B renamed takes its place in the order once the grid refreshes.
                    grid.CurrentCell = grid[column.Index, 0];
                    // OnKeyDown is protected, so it is invoked by reflection.
                    typeof(Control).GetMethod("OnKeyDown", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                        .Invoke(grid, new object[] { new KeyEventArgs(Keys.Down) });
                    // The rename goes through the node; the grid updates on its own, and PumpUntil
                    // keeps processing messages until the new order shows.
                    area.Nodes["B"].Name = "D";
                    ModalDriver.PumpUntil(() => rows() == "A,C,D");
                    Fact("selectedRenamed", rows());
                    ((Ralvatix.ObjectModel.SortingFiltering.TextFilterAction)((Ralvatix.Tools.UIBlocks.DataGridViewExtension.DataGridViewSortFilterColumnHeaderCell)column.HeaderCell).Filter).Pattern = "D*";
                    ClickHeaderButton(grid, column, 2);
                    Fact("filtered", rows());
                }
            });
        }

        /// <summary>A left click on the header's n-th button from the right (1 selector, 2 filter, 3 sort), handed to the header cell as
        /// the .NET grid hands it on (Mono's grid gives a header click to OnColumnHeaderMouseClick only, never to the cell).</summary>
        private static void ClickHeaderButton(DataGridView grid, DataGridViewColumn column, int n)
        {
            // Steps n buttons of 16 pixels plus a 2-pixel margin in from the right edge, then 8
            // pixels in; with a header 100 pixels wide, n = 3 gives 100 - 50 + 8 = 58, n = 2 gives
            // 74 and n = 1 gives 90.
            int x = column.HeaderCell.Size.Width - (16 * n + 2) + 8;
            // OnMouseClick is protected on DataGridViewCell, so it is invoked by reflection, with
            // row index -1 for the header and the click at x and y = 8.
            typeof(DataGridViewCell).GetMethod("OnMouseClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(column.HeaderCell, new object[] { new DataGridViewCellMouseEventArgs(column.Index, -1, x, 8, new MouseEventArgs(MouseButtons.Left, 1, x, 8, 0)) });
        }

        /// <summary>
        /// A tag given a type that no library holds keeps that instance, and the librarian sorter
        /// compares two such tags as equal in both orders.
        /// </summary>
        private void OwnTypeAndTies(string file)
        {
            Project.Create(file);
            var type = new TagDescriptorType();
            type.AttributeDescriptors.Add(new AttributeDescriptor("Value", AttributeValue.TypeCode.Double));
            // A type in no library is stored in its tag, which owns it.
            TagDescriptor a = new TagDescriptor("A", type), b = new TagDescriptor("B", new TagDescriptorType());
            Fact("ownType", (a.TagDescriptorType == type) + ":" + string.Join(",", a.TagDescriptorType.AttributeDescriptors.Cast<AttributeDescriptor>().Select(attribute => attribute.Name)));
            // With Enable and IsLibrarian switched on and neither tag's type in a library, both
            // compares yield 0.
            var library = new Ralvatix.ObjectModel.SortingFiltering.LibrarySortingAction { Enable = true, IsLibrarian = true };
            Fact("libraryTies", library.Compare(a, b) + "," + library.Compare(b, a));
        }

        /// <summary>The attributes editor given a tag while it shows a tag type, and another given the type while it shows the tag:
        /// the source given last, no other, and the grid's row of the type's one attribute.</summary>
        private void AttributesEditor(string file)
        {
            Project.Create(file);
            LocalProjectItem library = AddItem("Lib", ProjectItemType.Library);
            LocalProjectItem item = AddItem("Item1", ProjectItemType.Normal);
            TagDescriptorType type = AnalogType(library);
            ObjectTreeNode node = Root(item, TaggedObjectPrimaryTree.TreeId).AddTaggedObject("A", TaggedObject.Create());
            var tag = new TagDescriptor("T", type);
            ((ITaggedObjectTreeNode)node).StoredObject.TagDescriptors.Add(tag);
            // Two rounds with a fresh editor each: first type then tag, then tag then type, so
            // each fact sees the effect of the later setter.
            foreach (bool tagLast in new[] { true, false })
            {
                using (var editor = new AttributeDescriptorCollectionEditorControl())
                {
                    // The editor's first DataGridView child holds the attribute rows.
                    DataGridView grid = editor.Controls.OfType<DataGridView>().First();
                    if (tagLast)
                    {
                        editor.TagDescriptorType = type;
                        editor.TagDescriptor = tag;
                    }
                    else
                    {
                        editor.TagDescriptor = tag;
                        editor.TagDescriptorType = type;
                    }
                    // The source given last, the other one cleared, and the attribute rows (the new-entry row aside).
                    Fact(tagLast ? "tagAfterType" : "typeAfterTag", (tagLast ? editor.TagDescriptor == tag : editor.TagDescriptorType == type) + ":"
                        + (tagLast ? editor.TagDescriptorType == null : editor.TagDescriptor == null) + ":" + (grid.RowCount - (grid.AllowUserToAddRows ? 1 : 0)));
                }
            }
        }

        /// <summary>Tags made from a type, copied and moved between objects by drag and drop, and bound.</summary>
        private void Tags(string file)
        {
            Project.Create(file);
            LocalProjectItem library = AddItem("Lib", ProjectItemType.Library);
            LocalProjectItem item = AddItem("Item1", ProjectItemType.Normal);
            TagDescriptorType type = AnalogType(library);
            ((ObjectTreeNode)type.Owner).Name = "Analog";
            ObjectTreeNode root = Root(item, TaggedObjectPrimaryTree.TreeId);
            ObjectTreeNode a = root.AddTaggedObject("A", TaggedObject.Create());
            ObjectTreeNode b = root.AddTaggedObject("B", TaggedObject.Create());
            ObjectTreeNode c = root.AddTaggedObject("C", TaggedObject.Create());
            // Dropping a type on an object makes a tag of that type, named after the type.
            Drop(a, type.Owner, DragDropEffects.Copy);
            // The new tag is named Analog after the renamed type node, and the indexer reads it by
            // that name.
            TagDescriptor tag = ((ITaggedObjectTreeNode)a).StoredObject.TagDescriptors["Analog"];
            Fact("tagAttributes", string.Join(",", tag.AttributeDescriptors.Cast<AttributeDescriptor>().Select(attribute => attribute.Name)));
            // Copy leaves A's tag and puts a copy on B; Move then takes the same tag from A to C.
            Drop(b, tag, DragDropEffects.Copy);
            Drop(c, tag, DragDropEffects.Move);
            Fact("copiedAndMoved", "A:" + Tags(a) + "|B:" + Tags(b) + "|C:" + Tags(c));

            // bTag is the drop target and cTag the dragged tag, so B's tag is the one bound to
            // C's.
            TagDescriptor bTag = ((ITaggedObjectTreeNode)b).StoredObject.TagDescriptors["Analog"];
            // Dropping one tag on another binds it (the tree's link action).
            TagDescriptor cTag = ((ITaggedObjectTreeNode)c).StoredObject.TagDescriptors["Analog"];
            Drop(bTag, cTag, DragDropEffects.Link);
            // The binder's locator resolves the binding from bTag; True when it yields C's tag
            // instance.
            Fact("boundToC", bTag.TagBinder.Locator.Find(bTag) == cTag);
        }
    }
}

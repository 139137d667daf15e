/*
 * Checks the new-object wizard and its name callback, and the save and reload of a level alarm
 * condition type, each in a fresh host in its own AppDomain. The runner starts a host with the
 * object model assemblies and runs one scenario, which appends name=value facts that the test
 * reads back by name. A finally block disposes the open project, if any. NewObjects checks names
 * on one item's tagged object root before and after the wizard adds an object, then adds a
 * templated batch. LevelCondition builds a tag type in a library, adds the level condition through
 * its wizard, then saves, closes and reopens the project. It reports the same facts from the
 * original and the reopened copy so the test can compare them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ConditionManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.NameTemplates;
using Xunit;

namespace Ralvatix.Tests.ObjectModel
{
    /// <summary>
    /// The "New object" verb's dialog callback and the wizards registered for its
    /// category, in a host of their own as in ProjectLifecycleTests.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class AddNewItemTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "om-new-" + Guid.NewGuid().ToString("N"));

        public AddNewItemTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void NewObjectWizardCreatesOneOrATemplatedBatch_CallbackRefusesTakenAndInvalidNames()
        {
            IDictionary<string, string> facts = HostRunner.InDomain<AddNewItemHostRunner>(runner => runner.Run(folder, "NewObjects"));

            Assert.Equal("True", facts["wizardRegistered"]);
            Assert.Equal("True", facts["freeNameValid"]);
            // Obj1 was added by the wizard just before this check, so the same name is refused.
            Assert.Equal("False", facts["takenNameValid"]);
            Assert.Equal("False", facts["invalidNameValid"]);
            // One object by name, then three more named by the template, none of them taking a used name.
            string[] children = facts["children"].Split(',');
            // Four distinct names: Obj1 plus the three templated ones, none of which repeats Obj1.
            Assert.Equal(4, children.Distinct().Count());
            Assert.Contains("Obj1", children);
            Assert.All(children, name => Assert.StartsWith("Obj", name));
            // A plain object in a normal item is not accepted as a library item.
            Assert.Equal("False", facts["plainNodeIsLibraryItem"]);
        }

        /// <summary>
        /// A level condition type made by its wizard on a library tag type is saved with the type and
        /// reads back with its four sub-conditions, their severities and categories.
        /// </summary>
        [Fact]
        public void LevelConditionTypeIsSavedWithItsTagTypeAndReadBack()
        {
            IDictionary<string, string> facts = HostRunner.InDomain<AddNewItemHostRunner>(runner => runner.Run(folder, "LevelCondition"));

            // The sub-conditions' names and descriptions must match before and after reopening.
            Assert.Equal(facts["subConditions"], facts["reopenedSubConditions"]);
            Assert.Equal("4", facts["reopenedCount"]);
            Assert.Equal(facts["categories"], facts["reopenedCategories"]);
            // This fact is the second sub-condition's severity after the reload.
            Assert.Equal("750", facts["reopenedHighSeverity"]);
            Assert.Equal("True", facts["reopenedHasScript"]);
        }
    }

    public class AddNewItemHostRunner : HostRunner
    {
        public string[] Run(string folder, string scenario)
        {
            // The host starts with the tools, database and object model assemblies, where the
            // wizards below are looked up.
            StartHost(folder, "ObjectModel", "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel");

            var facts = new List<string>();
            try
            {
                if (scenario == "NewObjects")
                    NewObjects(folder, facts);
                else
                    LevelCondition(folder, facts);
            }
            finally
            {
                // Runs even when a scenario throws, so a failing scenario does not leave an open
                // project in the domain.
                if (Project.Instance != null)
                    Project.Instance.Dispose();
            }
            return facts.ToArray();
        }

        private static void NewObjects(string folder, List<string> facts)
        {
            Project.Create(Path.Combine(folder, "P.krproj"));
            LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            ObjectTreeNode root = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;

            var callback = new AddNewTaggedObjectHelper(root);
            // Looks the wizard up by its category; wizardRegistered reports whether one was found.
            NewTaggedObjectWizard wizard = WizardBase.GetWizards(NewTaggedObjectWizard.WizardCategory).OfType<NewTaggedObjectWizard>().FirstOrDefault();
            facts.Add("wizardRegistered=" + (wizard != null));
            // Checked before any object exists, so Obj1 is still free.
            facts.Add("freeNameValid=" + callback.IsNameValid("Obj1"));
            wizard.Activate("Obj1", root);
            facts.Add("takenNameValid=" + callback.IsNameValid("Obj1"));
            // The test expects a name containing a dot to be refused.
            facts.Add("invalidNameValid=" + callback.IsNameValid("Obj.1"));
            // Adds three more objects named from the template. The test expects each name to start
            // with Obj and to differ from the names already taken.
            wizard.Activate("Obj", root, 3, new Template { TemplateString = "Obj{1}" });
            // Names are sorted so the fact does not depend on the order of the nodes.
            facts.Add("children=" + string.Join(",", root.Nodes.Cast<ObjectTreeNode>().Select(node => node.Name).OrderBy(name => name)));
            // The first root node is one of the plain objects added above.
            facts.Add("plainNodeIsLibraryItem=" + callback.IsLibraryItemValid(root.Nodes[0]));
        }

        private static void LevelCondition(string folder, List<string> facts)
        {
            string file = Path.Combine(folder, "P.krproj");
            Project.Create(file);
            LocalProjectItem library = LocalProjectItem.Create("Lib", ProjectItemType.Library);
            Project.Instance.ProjectItems.Add(library);
            // A type node named Analog under the library's tag type tree; the wizard adds the
            // condition to the type this node stores.
            var typeNode = new TagDescriptorTypeTreeNode("Analog", new TagDescriptorType());
            library.GetTreeByTreeId(TagDescriptorTypeTree.TreeId).RootNode.Nodes.Add(typeNode);
            // Picked by runtime type name among the alarm condition wizards; First throws if the
            // level wizard is not registered.
            NewAlarmConditionTypeWizard wizard = WizardBase.GetWizards(NewAlarmConditionTypeWizard.WizardCategory)
                .OfType<NewAlarmConditionTypeWizard>().First(w => w.GetType().Name == "NewLevelConditionTypeWizard");
            // Adds a condition named Level, which the helpers below look up by that name.
            wizard.AddItem("Level", typeNode.StoredObject);
            facts.Add("subConditions=" + SubConditionNames(typeNode.StoredObject));
            facts.Add("categories=" + Categories(typeNode.StoredObject));
            // The ids are kept because the objects are gone once the project is disposed; after
            // reopening, the same nodes are found by these ids.
            Guid libraryId = library.Id, nodeId = typeNode.Id;
            Project.Instance.Save();
            Project.Instance.Dispose();

            Project.Open(file);
            // The reopened type node is found through the tree's NodeMap by the id kept before
            // saving.
            var reopened = (TagDescriptorTypeTreeNode)Project.Instance.ProjectItems[libraryId].GetTreeByTreeId(TagDescriptorTypeTree.TreeId).NodeMap[nodeId];
            var condition = (AttributeAlarmConditionType)reopened.StoredObject.AlarmConditionTypes["Level"];
            facts.Add("reopenedSubConditions=" + SubConditionNames(reopened.StoredObject));
            facts.Add("reopenedCount=" + condition.SubConditions.Count);
            facts.Add("reopenedCategories=" + Categories(reopened.StoredObject));
            // ElementAt(1) takes the second sub-condition in the collection's order.
            facts.Add("reopenedHighSeverity=" + condition.SubConditions.Cast<AlarmSubConditionType>().ElementAt(1).Severity.Value);
            // Exactly one script handler must survive the round trip.
            facts.Add("reopenedHasScript=" + (condition.ScriptHandlers.Count == 1));
        }

        private static string SubConditionNames(TagDescriptorType type)
        {
            var condition = (AttributeAlarmConditionType)type.AlarmConditionTypes["Level"];
            // Each sub-condition as name:description, comma-joined, so the two copies compare as
            // plain strings.
            return string.Join(",", condition.SubConditions.Cast<AlarmSubConditionType>().Select(sub => sub.Name + ":" + sub.Description));
        }

        private static string Categories(TagDescriptorType type)
        {
            var condition = (AttributeAlarmConditionType)type.AlarmConditionTypes["Level"];
            // Event category names in sub-condition order, comma-joined.
            return string.Join(",", condition.SubConditions.Cast<AlarmSubConditionType>().Select(sub => sub.EventCategory.Name));
        }
    }
}

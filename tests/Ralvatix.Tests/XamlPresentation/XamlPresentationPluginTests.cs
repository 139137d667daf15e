/*
 * Tests the XAML presentation plug-in by running scenarios inside a host domain and checking the
 * string facts they report. Each test passes a scenario name that matches one of the runner's
 * private methods, which take the project file path. The runner starts the host with the XAML
 * plug-in and builds a project with one item and one tagged object as the owner. It then adds
 * presentations through the hidden wizard and checks their dirty tracking, cloning and provider
 * lookup. Facts are recorded under string keys that the tests read back from a dictionary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Server;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.ObjectModel.XamlPresentation;
using Ralvatix.ObjectModel.XamlPresentation.Server;
using Ralvatix.Tests.ObjectModel;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.NameTemplates;
using Xunit;

namespace Ralvatix.Tests.XamlPresentation
{
    /// <summary>
    /// The XAML presentation plug-in (043) loaded by the real ApplicationHost, which runs its
    /// initializer, on a project made through Project.Create(). WPF does not run under Mono, so
    /// these stop before the markup is parsed.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class XamlPresentationPluginTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own empty temporary
        /// folder.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "xaml-" + Guid.NewGuid().ToString("N"));

        public XamlPresentationPluginTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // Deletes recursively, removing whatever the scenario wrote into the folder.
            Directory.Delete(folder, true);
        }

        private IDictionary<string, string> Run(string scenario)
        {
            // The scenario runs inside the domain, and its results come back as a key-to-text
            // dictionary.
            return HostRunner.InDomain<XamlHostRunner>(runner => runner.Run(folder, scenario));
        }

        [Fact]
        public void HiddenWizardAddsPresentationsOneByOneAndFromATemplate()
        {
            IDictionary<string, string> facts = Run("Wizard");

            Assert.Equal("False", facts["wizardBeforeHidden"]);
            Assert.Equal("True", facts["wizard"]);
            // The value is the presentation's name as returned by the wizard.
            Assert.Equal("X1", facts["added"]);
            Assert.Equal("X1", facts["names"]);
            // One presentation added by name plus two from the template, 1 + 2 = 3.
            Assert.Equal("3", facts["countAfterTemplate"]);
        }

        [Fact]
        public void XamlViewStartsWithAGridAndTracksDirtyStateAndClones()
        {
            IDictionary<string, string> facts = Run("Model");

            Assert.Equal("True", facts["grid"]);
            Assert.Equal("False", facts["dirtyAfterClear"]);
            Assert.Equal("False", facts["dirtySameText"]);
            Assert.Equal("True", facts["dirtyNewText"]);
            Assert.Equal("True", facts["moduleDirty"]);
            Assert.Equal("False", facts["cleared"]);
            Assert.Equal("True", facts["cloneOwnView"]);
            Assert.Equal("True", facts["cloneMarkup"]);
        }

        [Fact]
        public void ProviderRefusesAnUnknownPresentation()
        {
            IDictionary<string, string> facts = Run("Provider");

            Assert.Equal("X1", facts["found"]);
            // The expected text is the exception type name, a colon and the message, as recorded
            // in the catch.
            Assert.Equal("ObjectModelServerException:Presentation Nope not found.", facts["unknown"]);
        }
    }

    public class XamlHostRunner : HostRunner
    {
        public string[] Run(string folder, string scenario)
        {
            StartHost(folder, "Xaml", "Ralvatix.Tools", "Ralvatix.ObjectModel", "Ralvatix.ObjectModel.XamlPresentation");
            return RunScenario(folder, scenario);
        }

        private static NewPresentationWizard FindWizard()
        {
            // Returns null while the wizard is not registered. It is matched by type name, not by
            // type.
            return WizardBase.GetWizards(NewPresentationWizard.WizardCategory).OfType<NewPresentationWizard>()
                .FirstOrDefault(w => w.GetType().Name == "NewXamlPresentationWizard");
        }

        private static ITaggedObject CreateOwner(string file, out LocalProjectItem item, out ObjectTreeNode node)
        {
            // Each owner needs a fresh project, so a scenario calls this only once.
            Project.Create(file);
            item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            ObjectTreeNode root = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;
            // Uses the first registered tagged-object wizard to make "Obj1" under the item's
            // primary-tree root.
            WizardBase.GetWizards(NewTaggedObjectWizard.WizardCategory).OfType<NewTaggedObjectWizard>().First().Activate("Obj1", root);
            // The root starts out empty here, so the node the wizard made is its first child.
            node = root.Nodes[0];
            return ((TaggedObjectHolderTreeNode)node).StoredObject;
        }

        private static IXamlPresentation AddXaml(string file, out LocalProjectItem item, out ObjectTreeNode node, out ITaggedObject owner)
        {
            owner = CreateOwner(file, out item, out node);
            // The wizard is hidden: the host registers it only when asked for its hidden features.
            ApplicationHost.InitializeHiddenFeatures();
            return (IXamlPresentation)FindWizard().AddItem("X1", owner);
        }

        private void Wizard(string file)
        {
            LocalProjectItem item;
            ObjectTreeNode node;
            ITaggedObject owner = CreateOwner(file, out item, out node);
            // Checked before the hidden features are initialized, so this must report false.
            Fact("wizardBeforeHidden", FindWizard() != null);
            ApplicationHost.InitializeHiddenFeatures();
            NewPresentationWizard wizard = FindWizard();
            Fact("wizard", wizard != null);
            Fact("added", ((IPresentation)wizard.AddItem("X1", owner)).Name);
            Fact("names", string.Join(",", wizard.GetOwnerItemsNames(owner)));
            // The name argument is unused here. A count of 2 with a template adds two more
            // presentations to the same owner.
            wizard.Activate("ignored", owner, 2, new Template());
            Fact("countAfterTemplate", owner.Presentations.OfType<IXamlPresentation>().Count());
        }

        private void Model(string file)
        {
            LocalProjectItem item;
            ObjectTreeNode node;
            ITaggedObject owner;
            IXamlPresentation xaml = AddXaml(file, out item, out node, out owner);
            XamlView view = xaml.XamlView;
            Fact("grid", view.Xaml.Contains("<Grid"));
            // Clears the flag left by creation, so the checks below see only changes made after
            // this point.
            view.IsDirty = false;
            Fact("dirtyAfterClear", view.IsDirty);
            // Assigning identical markup must not mark the view dirty.
            view.Xaml = view.Xaml;
            Fact("dirtySameText", view.IsDirty);
            view.Xaml = "<Grid><Button Name=\"b1\"/></Grid>";
            Fact("dirtyNewText", view.IsDirty);
            Fact("moduleDirty", view.ScriptModule.IsDirty);
            // Clearing the view's flag is expected to clear the script module's flag as well, so
            // both read false below.
            view.IsDirty = false;
            Fact("cleared", view.IsDirty || view.ScriptModule.IsDirty);
            // Checks that the clone has a separate view and script module but the same markup
            // text.
            var clone = (IXamlPresentation)((Presentation)xaml).Clone();
            Fact("cloneOwnView", clone.XamlView != null && !ReferenceEquals(clone.XamlView, view)
                && !ReferenceEquals(clone.XamlView.ScriptModule, view.ScriptModule));
            Fact("cloneMarkup", clone.XamlView.Xaml == view.Xaml);
        }

        private void Provider(string file)
        {
            LocalProjectItem item;
            ObjectTreeNode node;
            ITaggedObject owner;
            AddXaml(file, out item, out node, out owner);
            Guid treeId = TaggedObjectPrimaryTree.TreeId;
            // Looks up the presentation by project item id, tree id, node id and name.
            Fact("found", XamlProvider.GetXamlPresentation(item.Id, treeId, node.Id, "X1").Name);
            try
            {
                XamlProvider.GetXamlPresentation(item.Id, treeId, node.Id, "Nope");
                // Reached only if no exception is thrown, so "none" makes the test's assertion
                // fail.
                Fact("unknown", "none");
            }
            catch (ObjectModelServerException e)
            {
                Fact("unknown", e.GetType().Name + ":" + e.Message);
            }
        }
    }
}

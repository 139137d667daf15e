/*
 * Drives DevEnv's desktop editor through its UI. Each test runs a runner method on the UI thread
 * through HostRunner.InDomain, gets back named facts, and compares them, joined by
 * DevEnvTests.Describe, with one expected string. The runner methods open a project file through
 * DevEnvApplication's command line, add a project item holding a desktop, save, open the desktop
 * with its default verb, and work the editor through reflection on non-public members and through
 * ModalDriver for modal dialogs. AddRegion splits the region from its context menu and closes with
 * Yes. ChooseScheme picks a scheme in the chooser, then reopens the project in a second callback
 * to read the scheme back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.SCADA.Core.Desktops;
using Ralvatix.SCADA.Core.Desktops.Design;
using Ralvatix.SCADA.Devenv;
using Ralvatix.Tools.ViewControllers;
using Xunit;

namespace Ralvatix.Tests.Programs
{
    /// <summary>047's desktop editor as DevEnv opens it: the desktop's default verb.</summary>
    [Collection("Ralvatix.Tools.Host")]
    public class DesktopEditorTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives a folder name without hyphens, which is unique to this test
        /// instance; Dispose deletes it recursively.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "desktop-" + Guid.NewGuid().ToString("N"));

        public DesktopEditorTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void DesktopsDefaultVerbOpensItsEditor_TheRegionMenuAddsARegion_YesToTheCloseQuestionSavesIt()
        {
            IDictionary<string, string> facts = null;
            // The facts are assigned inside the UI-thread action and read only after UiThread.Run
            // returns.
            UiThread.Run(() => facts = HostRunner.InDomain<DesktopEditorRunner>(runner => runner.AddRegion(folder)));

            // The fresh desktop has 1 region and 2 after the split; the outline shows a splitter
            // with two regions; 1 is recorded for the close question; and the saved desktop has 2
            // leaf regions.
            Assert.Equal("regionsBefore=1 regionsAfter=2 outline=Desktop(Splitter(Region,Region)) boxes=1 saved=2", DevEnvTests.Describe(facts, "regionsBefore", "regionsAfter", "outline", "boxes", "saved"));
        }

        /// <summary>The region's link, the scheme picked in the chooser (its object in the tree, the scheme in the list), Ok; Yes on closing; a new start finds it.</summary>
        [Fact]
        public void SchemeChosenForARegionIsKeptSavedAndFoundOnReopening()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DesktopEditorRunner>(runner => runner.ChooseScheme(folder)));

            // S1 is picked, the show-name option is offered, the desktop keeps S1 with a Relative
            // path, and a new open of the file finds S1 again.
            Assert.Equal("chosen=S1 option=True kept=S1|Relative reopened=S1", DevEnvTests.Describe(facts, "chosen", "option", "kept", "reopened"));
        }
    }

    public class DesktopEditorRunner : DevEnvHostRunner
    {
        /// <summary>
        /// Counts leaf regions: a region without FirstRegion counts 1, otherwise its two children's
        /// counts are added; a root split once gives 1 + 1 = 2.
        /// </summary>
        private static int Leaves(DesktopRegion region) => region.FirstRegion == null ? 1 : Leaves(region.FirstRegion) + Leaves(region.SecondRegion);

        /// <summary>
        /// Writes each node's text with its children in parentheses and separates siblings with
        /// commas, e.g. "Desktop(Splitter(Region,Region))".
        /// </summary>
        private static string Outline(TreeNodeCollection nodes) =>
            string.Join(",", nodes.Cast<TreeNode>().Select(node => node.Text + (node.Nodes.Count == 0 ? "" : "(" + Outline(node.Nodes) + ")")));

        public string[] AddRegion(string folder)
        {
            // The callback's file is passed as DevEnv's command-line argument, the way the host
            // executable would receive it.
            return RunInMainFrame(folder, file =>
            {
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                var item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
                Project.Instance.ProjectItems.Add(item);
                var desktop = new Desktop("D1", Guid.NewGuid());
                ((DesktopManager)item.GetService(typeof(DesktopManager))).Desktops.Add(desktop);
                Project.Instance.Save();
                ViewController controller = ViewController.GetViewController(desktop);
                // Opens the desktop as its default verb does; the editor is then taken from the
                // open forms, and Single throws unless exactly one is open.
                controller.DoVerb(controller.DefaultVerb);
                var editor = Application.OpenForms.OfType<DesktopRegionEditorForm>().Single();
                // The lambda searches the editor's controls again on every call, so the counts
                // recorded before and after the split each reflect the controls at that moment.
                Func<Control[]> regions = () => AllControls(editor).Where(control => control.GetType().Name == "DesktopRegionEditorControl").ToArray();
                Fact("regionsBefore", regions().Length);
                // A right click on the region opens its menu (the shell's context menu); its "Split into left and right" entry is clicked.
                Control region = regions()[0];
                // OnMouseUp is protected on Control, so it is invoked through reflection with a
                // right-button event at (10, 10).
                typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(region, new object[] { new MouseEventArgs(MouseButtons.Right, 1, 10, 10, 0) });
                // The menu that the right click prepared is read from the region's private field
                // m_contextMenu.
                var menu = ModalDriver.Field<TD.SandBar.MenuBarItem>(region, "m_contextMenu");
                TD.SandBar.MenuButtonItem add = menu.Items.Cast<TD.SandBar.MenuButtonItem>().First(i => i.Text == "Split into left and right");
                ((ToolStripItem)typeof(TD.SandBar.ToolbarItemBase).GetProperty("HostItem", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(add)).PerformClick();
                Fact("regionsAfter", regions().Length);
                Form outline = Application.OpenForms.Cast<Form>().First(form => form.GetType().Name == "DesktopEditorOutlineForm");
                Fact("outline", Outline(AllControls(outline).OfType<TreeView>().Single().Nodes));
                // Closing the changed desktop asks whether to apply its regions: Yes writes them into the desktop.
                Fact("boxes", ModalDriver.Run(() => editor.Close(), ModalDriver.Answer(DialogResult.Yes)));
                // The leaves are counted on the desktop object itself after the editor has closed,
                // so 2 appears only if Yes wrote the split back.
                Fact("saved", Leaves(desktop.RootRegion));
                Project.Instance.Save();
            });
        }

        /// <summary>
        /// Resolves the root region's locator against the desktop's project item; gives "none" when
        /// there is no locator or the object found is not an IPresentation.
        /// </summary>
        private static string SchemeOf(Desktop desktop) =>
            desktop.RootRegion.Locator?.Find(desktop.ProjectItem) is Ralvatix.ObjectModel.PresentationManaging.IPresentation scheme ? scheme.Name : "none";

        public string[] ChooseScheme(string folder)
        {
            return RunInMainFrame(folder, file =>
            {
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                var item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
                Project.Instance.ProjectItems.Add(item);
                var owner = TaggedObject.Create();
                // Obj1 goes under the root of Item1's tagged object tree; the wizard found by its
                // type name NewMnemoschemeWizard then creates scheme S1 for it.
                item.GetTreeByTreeId(Ralvatix.ObjectModel.Trees.TaggedObjectPrimaryTree.TreeId).RootNode.AddTaggedObject("Obj1", owner);
                object scheme = Ralvatix.ObjectModel.Wizards.WizardBase.GetWizards(Ralvatix.ObjectModel.Wizards.NewPresentationWizard.WizardCategory)
                    .OfType<Ralvatix.ObjectModel.Wizards.NewPresentationWizard>().First(wizard => wizard.GetType().Name == "NewMnemoschemeWizard").AddItem("S1", owner);
                var desktop = new Desktop("D1", Guid.NewGuid());
                ((DesktopManager)item.GetService(typeof(DesktopManager))).Desktops.Add(desktop);
                Project.Instance.Save();
                ViewController controller = ViewController.GetViewController(desktop);
                controller.DoVerb(controller.DefaultVerb);
                var editor = Application.OpenForms.OfType<DesktopRegionEditorForm>().Single();
                Control region = AllControls(editor).Single(control => control.GetType().Name == "DesktopRegionEditorControl");
                // "Click here to select a presentation": in the chooser's project tree Objects > Obj1, its one view S1 in the list, Ok.
                ModalDriver.Run(() => region.GetType().GetMethod("OnSetPresentationLocatorLink", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(region, new object[] { null, new LinkLabelLinkClickedEventArgs(null, MouseButtons.Left) }),
                    ModalDriver.On<Ralvatix.ObjectModel.Trees.Design.PeekProjectElementForm>(form =>
                    {
                        // Runs when the chooser form shows, while its modal loop is active.
                        var browser = ModalDriver.Field<Ralvatix.ObjectModel.Trees.Design.ProjectBrowserControl>(form, "m_projectViewerControl");
                        TreeView tree = AllControls(browser).OfType<TreeView>().Single();
                        tree.ExpandAll();
                        tree.SelectedNode = AllNodes(tree.Nodes).First(node => node.Text == "Obj1");
                        var list = ModalDriver.Field<Control>(browser, "m_collectionEditor");
                        // The list's grid is reached through its Grid property; focusing it and
                        // setting CurrentCell to row 0, cell 0 selects S1, the list's only entry.
                        var grid = (DataGridView)list.GetType().GetProperty("Grid").GetValue(list);
                        grid.Focus();
                        grid.CurrentCell = grid.Rows[0].Cells[0];
                        ModalDriver.Field<Button>(form, "m_OKButton").PerformClick();
                    }));
                // After the chooser closes, the region's PresentationLocator is read by reflection
                // and resolved against Item1 to get the picked name.
                var chosen = (Ralvatix.ObjectModel.Binding.PresentationLocator)region.GetType().GetProperty("PresentationLocator").GetValue(region);
                Fact("chosen", chosen?.Find(item) is Ralvatix.ObjectModel.PresentationManaging.IPresentation found ? found.Name : "none");
                // In the property window the region's Presentation is cleared, then set again: its Show name option is offered with it.
                object properties = region.Tag;
                PropertyInfo locator = properties.GetType().GetProperty("PresentationLocator");
                // The locator is set to null and then back to the same value, so the properties
                // object goes through a clear and a set before IsActiveShowMnemo is read.
                locator.SetValue(properties, null);
                locator.SetValue(properties, chosen);
                Fact("option", properties.GetType().GetProperty("IsActiveShowMnemo").GetValue(properties));
                ModalDriver.Run(() => editor.Close(), ModalDriver.Answer(DialogResult.Yes));
                // Records the scheme name and the locator's PathType, expected as "S1|Relative".
                Fact("kept", SchemeOf(desktop) + "|" + desktop.RootRegion.Locator?.PathType);
                Project.Instance.Save();
            }, file =>
            {
                // The second callback opens the saved file afresh, so the scheme found here comes
                // only from what was written to disk.
                Project.Open(file);
                IProjectItem item = Project.Instance.ProjectItems.Cast<IProjectItem>().Single(i => i.Name == "Item1");
                Fact("reopened", SchemeOf(((DesktopManager)item.GetService(typeof(DesktopManager))).Desktops.ToArray().Single()));
                // Disposing the project closes it before the runner returns.
                Project.Instance.Dispose();
            });
        }
    }
}

/*
 * Drives the "Schedules" part of the project explorer inside a host domain: the view controllers'
 * verbs, the schedule editor, the binder editor, the schedule picker, the name-template wizard and
 * the drag-drop actions. ScheduleUiRunner extends ScheduleHostRunner, reusing its project fixture
 * and fact recording. Each scenario does its modal work inside UiThread.Run, where a WinForms
 * timer polls the open forms and Answer fills in and closes whichever dialog a verb has opened.
 * The fields edit, gridEdit and peekAnswer tell Answer what to do with the next editor or picker,
 * so a scenario sets them before it calls the verb. The handled set, the counters and the seen
 * list record what appeared, and the scenarios turn that into facts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.ObjectModel.ScheduleService;
using Ralvatix.ObjectModel.ScheduleService.Binding.Design;
using Ralvatix.ObjectModel.ScheduleServiceInterfaces.Binding;
using Ralvatix.ObjectModel.ScheduleService.Trees;
using Ralvatix.ObjectModel.ScheduleService.ViewControllers;
using Ralvatix.ObjectModel.ScheduleService.Wizards;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.Tools.NameTemplates;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.ScheduleManaging;
using Ralvatix.Tools.UIBlocks.ScheduleManaging;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.ViewControllers;
using Xunit;

namespace Ralvatix.Tests.ScheduleService
{
    /// <summary>
    /// The "Schedules" node as the project explorer works it (Xvfb): its view controllers' verbs with their
    /// dialogs answered by a timer on the window thread, the name-template wizard and the drag-drop actions.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class ScheduleTreeUiTests : IDisposable
    {
        /// <summary>
        /// A separate "schui-" folder for each test instance, created and removed as in the manager
        /// tests.
        /// </summary>
        private readonly string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "schui-" + Guid.NewGuid().ToString("N"));

        public ScheduleTreeUiTests()
        {
            System.IO.Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            System.IO.Directory.Delete(folder, true);
        }

        [Fact]
        public void TreeVerbsCreateFoldersAndSchedules_EditSetsTheSchedule_ActionsMoveAndCopy()
        {
            // Every UI scenario runs in a fresh domain through the runner, which starts the host
            // and then calls the method named by the scenario string.
            IDictionary<string, string> facts = HostRunner.InDomain<ScheduleUiRunner>(runner => runner.Run(folder, "TreeVerbs"));

            Assert.Equal("True", facts["init"]);
            // Create folder: the name of an existing schedule is refused with a message, then a new one is taken.
            Assert.Equal("2:1", facts["folderDialogs"]);
            Assert.Equal("Folder1", facts["folder"]);
            // Edit (the default verb) stores the edited schedule.
            Assert.Equal("True", facts["edited"]);
            // OK on an unchanged schedule adds no undo step; one undo gives the old schedule back.
            Assert.Equal("1:1:True", facts["editUndo"]);
            // 034's schedule picker for a Schedule property.
            Assert.Equal("True:True", facts["pickOk"]);
            Assert.Equal("True", facts["pickDelete"]);
            Assert.Equal("True", facts["pickCancel"]);
            // Create schedule: the add-new dialog's default wizard with the schedule editor.
            Assert.Equal("1", facts["created"]);
            // Three schedules from a name template, sharing one schedule; a template short of names adds nothing.
            Assert.Equal("S0,S1,S2:True", facts["templated"]);
            // The three are one undo step.
            Assert.Equal("0:3", facts["templateUndo"]);
            // The short template brings up a SimpleMessageDialog and adds no node.
            Assert.Equal("SimpleMessageDialog:0", facts["badTemplate"]);
            Assert.Equal("InvalidOperationException", facts["deleteRoot"]);
            // The fact records whether "Empty" is still under the root, so False means that
            // deleting the empty folder removed it.
            Assert.Equal("False", facts["folderDeleted"]);
            // The copy action refuses a folder but accepts a schedule.
            Assert.Equal("False:True", facts["copyFolder"]);
            // The copy gets the name "DailyCopy", and the original remains at the root.
            Assert.Equal("DailyCopy:True", facts["copy"]);
            // S0 moves from Folder1 to the root and keeps its name.
            Assert.Equal("S0:True:True", facts["moved"]);
            Assert.Equal("SchedulesFilter", facts["filter"]);
            Assert.Equal("True", facts["typeController"]);
            // Schedules and schedule types offer no project check.
            Assert.Equal("False,False,False,False", facts["verify"]);
            // A nested folder offers Create folder and Create schedule in design mode, as the root does.
            Assert.Equal("True:True", facts["folderCreates"]);
        }

        /// <summary>
        /// The first dialog creates a binder for Daily. Reopening it on that binder shows Daily
        /// selected with its hint path, and picking Weekly re-points the binder.
        /// </summary>
        [Fact]
        public void BinderEditorMakesAScheduleBinderForThePickedSchedule_EditShowsItsScheduleAndRepoints()
        {
            IDictionary<string, string> facts = HostRunner.InDomain<ScheduleUiRunner>(runner => runner.Run(folder, "BinderEditor"));

            Assert.Equal("True", facts["init"]);
            Assert.Equal("OK/ScheduleBinder/Daily", facts["created"]);
            Assert.Equal("Daily/Item1.Daily[Daily]", facts["shown"]);
            Assert.Equal("OK/ScheduleBinder/Weekly", facts["edited"]);
        }

        /// <summary>
        /// The row lists are in the grid's order, with category rows left out. "1:True" means the
        /// Once schedule ticked once and the daily one more than twice.
        /// </summary>
        [Fact]
        public void EditorOffersTheSettingsOfTheKindChosen_OnceAndDailySchedulesMadeThereRun()
        {
            IDictionary<string, string> facts = HostRunner.InDomain<ScheduleUiRunner>(runner => runner.Run(folder, "EditorKinds"));

            Assert.Equal("Date and time,Schedule type,Summary", facts["onceRows"]);
            Assert.Equal("Occurs,Schedule type,Summary,Every (days),Ending at,Every,Runs in a day,Set start time,Start from a set time,Starting at,Time unit,Limited period",
                facts["dailyRows"]);
            Assert.Equal("True", facts["summaryFits"]);
            Assert.Equal("1:True", facts["runs"]);
        }
    }

    public class ScheduleUiRunner : ScheduleHostRunner
    {
        /// <summary>
        /// Forms already dealt with, so that a later timer tick does not answer them again; each
        /// scenario disposes them at its end.
        /// </summary>
        private readonly HashSet<Form> handled = new HashSet<Form>();
        private readonly List<string> seen = new List<string>();
        /// <summary>
        /// nameDialogs counts name dialogs for the whole runner, and Answer types "Daily" only when
        /// the count is 1. Messages counts message boxes.
        /// </summary>
        private int nameDialogs, messages;
        private Action<ScheduleBuilder> edit;
        private Action<PropertyGrid> gridEdit;
        private string peekAnswer;
        /// <summary>
        /// The SelectedItem of the last picker form, read before it is answered, so the test can
        /// check which node was preselected.
        /// </summary>
        private object preselected;

        // Answers the dialogs the verbs open: message boxes are confirmed, the name dialog is given the name of
        // an existing schedule first, then a new one, the schedule editor applies the test's edit and OK.
        private void Answer()
        {
            // Looks only at visible forms that are not yet handled. A message box is answered
            // before anything else because it sits above the dialog that raised it. Setting
            // DialogResult closes a modal form.
            Form[] forms = Application.OpenForms.Cast<Form>().Where(f => f.Visible && !handled.Contains(f)).ToArray();
            Form box = forms.FirstOrDefault(f => f.GetType().Name == "MessageBoxForm" || f is Ralvatix.Tools.Logging.SimpleMessageDialog);
            if (box != null)
            {
                messages++;
                seen.Add(box.GetType().Name);
                handled.Add(box);
                box.DialogResult = DialogResult.Yes;
                return;
            }
            foreach (Form form in forms)
            {
                if (form is Ralvatix.Tools.UIBlocks.EnterNameDialog)
                {
                    nameDialogs++;
                    // The first name dialog gets the existing name "Daily" and is not added to
                    // handled, because after the refusal message it is still open and is answered
                    // again with "Folder1".
                    form.Controls.OfType<TextBox>().First().Text = nameDialogs == 1 ? "Daily" : "Folder1";
                    if (nameDialogs > 1)
                        handled.Add(form);
                    Click(form, "m_OKButton");
                    return;
                }
                if (form is ScheduleParamsEditor)
                {
                    handled.Add(form);
                    // The test's builder edit is applied before the grid edit, and OK then stores
                    // whatever the editor now holds.
                    edit?.Invoke(((ScheduleParamsEditor)form).ScheduleBuilder);
                    gridEdit?.Invoke(form.Controls.OfType<PropertyGrid>().Single());
                    form.DialogResult = DialogResult.OK;
                    return;
                }
                if (form is Ralvatix.ObjectModel.Trees.Design.PeekProjectElementForm)
                {
                    handled.Add(form);
                    preselected = ((Ralvatix.ObjectModel.Trees.Design.PeekProjectElementForm)form).SelectedItem;
                    // OK is reached by invoking the private OnOKButtonClick through reflection.
                    // BeginInvoke posts it, so it runs after this tick handler returns.
                    if (peekAnswer == "ok")
                        form.BeginInvoke(new Action(() => form.GetType().GetMethod("OnOKButtonClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                            .Invoke(form, new object[] { null, EventArgs.Empty })));
                    else
                        Click(form, peekAnswer == "delete" ? "m_deleteButton" : "m_cancelButton");
                    return;
                }
                if (form is AddNewItemDialog)
                {
                    // Accepting the add-new dialog with OK runs its default wizard, which opens
                    // the schedule editor on a later tick.
                    handled.Add(form);
                    Click(form, "m_OKButton");
                    return;
                }
            }
        }

        /// <summary>
        /// Supplies a normal undo policy keyed by one editor Guid, so that the undo steps are
        /// collected under that Guid and can be counted and undone through UndoManager.
        /// </summary>
        private class EditorUndo : IUndoPolicyProvider
        {
            public EditorUndo(Guid editor) { UndoPolicy = new UndoPolicyNormal(editor); }
            public UndoPolicy UndoPolicy { get; }
        }

        // The editor's rows as its grid lists them, and a value typed into a row.
        private static IEnumerable<GridItem> Rows(PropertyGrid grid)
        {
            // RootGridItem is not public, so it is read by reflection. The recursive lambda
            // flattens the grid depth-first, each item before its children, and keeps only
            // property rows, leaving out categories.
            var root = (GridItem)typeof(PropertyGrid).GetProperty("RootGridItem", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(grid);
            Func<GridItemCollection, IEnumerable<GridItem>> all = null;
            all = items => items.Cast<GridItem>().SelectMany(item => new[] { item }.Concat(all(item.GridItems)));
            return all(root.GridItems).Where(item => item.GridItemType == GridItemType.Property);
        }

        private static void Type(PropertyGrid grid, string label, string text)
        {
            GridItem row = Rows(grid).Single(item => item.Label == label);
            // Calls the grid item's SetValue(object, out string) overload, as if the text were
            // typed into the row, so that the row's converter parses it. The null fills the out
            // slot.
            row.GetType().GetMethod("SetValue", new[] { typeof(object), typeof(string).MakeByRefType() }).Invoke(row, new object[] { text, null });
        }

        // A "Once" schedule and a daily one (every second) made in the editor through its grid, then run.
        private void EditorKinds(string file)
        {
            ScheduleManager manager;
            CreateProjectWithSchedule(file, out manager);
            ScheduleTreeNode root = manager.ProjectTree.RootNodeAsScheduleTreeNode;
            ViewController rootController = ViewController.GetViewController(manager.ProjectTree);
            // Far enough ahead that the two editors are answered before Play starts, on a loaded machine too.
            DateTime once = DateTime.Now.AddSeconds(15);
            UiThread.Run(delegate
            {
                var timer = new Timer { Interval = 50 };
                timer.Tick += delegate { Answer(); };
                timer.Start();
                // The first editor lists its rows for a new schedule of the default kind and sets
                // only its date and time.
                gridEdit = grid =>
                {
                    Fact("onceRows", string.Join(",", Rows(grid).Select(row => row.Label)));
                    Type(grid, "Date and time", once.ToString());
                };
                rootController.DoVerb(ScheduleTreeNodeViewController.CreateScheduleVerbId);
                gridEdit = grid =>
                {
                    // The kind is switched first, because the daily rows the later Type calls need
                    // only appear once "Recurring" is set. The row list is read after all three
                    // settings.
                    Type(grid, "Schedule type", "Recurring");
                    Type(grid, "Runs in a day", "Repeatedly");
                    Type(grid, "Time unit", "Second");
                    Fact("dailyRows", string.Join(",", Rows(grid).Select(row => row.Label)));
                    // The summary is read whole in the value half of the grid.
                    string summary = (string)Rows(grid).Single(row => row.Label == "Summary").Value;
                    // The summary must fit in half the grid's client width less 16 pixels.
                    Fact("summaryFits", TextRenderer.MeasureText(summary, grid.Font).Width < grid.ClientSize.Width / 2 - 16);
                };
                rootController.DoVerb(ScheduleTreeNodeViewController.CreateScheduleVerbId);
                gridEdit = null;
                timer.Dispose();
                foreach (Form form in handled.Where(f => !f.IsDisposed))
                    form.Dispose();
            });
            // Everything except the fixture's "Daily" is what the two editors made. The fact reads
            // made[0] as the Once schedule and made[1] as the daily one, in the order root.Nodes
            // gives them.
            ScheduleTreeNode[] made = root.Nodes.Cast<ScheduleTreeNode>().Where(node => node.Name != "Daily").ToArray();
            int[] ticks = new int[made.Length];
            Ralvatix.ObjectModel.ProjectManaging.Project.Instance.IsDesignMode = false;
            for (int i = 0; i < made.Length; i++)
            {
                // Each handler captures its own copy of the index; the shared loop variable would
                // not do this.
                int index = i;
                manager.Advise(made[i].Id, (s, e) => System.Threading.Interlocked.Increment(ref ticks[index]));
            }
            // Waits at least 3 s, or until 2 s past the Once time if that is later, so the Once
            // schedule has fired and the daily one has had time for more than two ticks.
            System.Threading.Thread.Sleep(Math.Max(3000, (int)(once - DateTime.Now).TotalMilliseconds + 2000));
            Ralvatix.ObjectModel.ProjectManaging.Project.Instance.IsDesignMode = true;
            // If the editors did not make exactly two schedules, the fact records "made" and the
            // count, so the assert shows what happened.
            Fact("runs", made.Length == 2 ? ticks[0] + ":" + (ticks[1] > 2) : "made " + made.Length);
        }

        private static void Click(Form form, string buttonField)
        {
            // The private button field is read by its name. PerformClick is posted with
            // BeginInvoke, so it runs after the current timer handler returns, on the form's
            // thread.
            var button = (Button)form.GetType().GetField(buttonField, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form);
            form.BeginInvoke(new Action(button.PerformClick));
        }

        // 019's binder editor dialog with the "Schedules" page (033's ScheduleBindingEditorControl): the node picked in its
        // project browser gives the binder on OK.
        private void BinderEditor(string file)
        {
            ScheduleManager manager;
            ScheduleTreeNode daily = CreateProjectWithSchedule(file, out manager);
            // Weekly reuses Daily's schedule, so the binder checks differ only in the node picked.
            var weekly = new ScheduleTreeNode("Weekly", new ScheduleDescriptor(daily.StoredScheduleDescriptor.Schedule));
            manager.ProjectTree.RootNodeAsScheduleTreeNode.Nodes.Add(weekly);
            // The binder editor is given the root of the item's tagged-object primary tree as its
            // context.
            object context = ((Ralvatix.ObjectModel.ProjectManaging.LocalProjectItem)manager.ProjectItem)
                .GetTreeByTreeId(Ralvatix.ObjectModel.Trees.TaggedObjectPrimaryTree.TreeId).RootNode;
            UiThread.Run(delegate
            {
                // The first call passes no binder, so the dialog creates one; the second passes
                // that binder so it can be edited.
                ObjectBinder created = EditBinder(null, context, "created", page => Pick(page, daily));
                EditBinder(created, context, "edited", page =>
                {
                    var browser = (Ralvatix.ObjectModel.Trees.Design.ProjectBrowserControl)page.Controls.Find("m_projectBrowser", true).Single();
                    Fact("shown", ((ScheduleTreeNode)browser.SelectedNode).Name + "/" + page.HintPath);
                    Pick(page, weekly);
                });
            });
        }

        private static void Pick(ScheduleBindingEditorControl page, ScheduleTreeNode node)
        {
            ((Ralvatix.ObjectModel.Trees.Design.ProjectBrowserControl)page.Controls.Find("m_projectBrowser", true).Single()).SelectedNode = node;
        }

        /// <summary>
        /// Opens the binder editor modally, has its timer pick a node and press OK, then records
        /// the dialog result, the binder type and the name of the node it points to, or "none" when
        /// no ScheduleBinder came back.
        /// </summary>
        private ObjectBinder EditBinder(ObjectBinder binder, object context, string fact, Action<ScheduleBindingEditorControl> pick)
        {
            using (var dialog = new Ralvatix.ObjectModel.Binding.Design.ObjectBinderEditorForm())
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += delegate
                {
                    // The timer starts before ShowDialog, so ticks come before the dialog is shown
                    // and are skipped. Stopping on the first visible tick makes the pick happen
                    // only once.
                    if (!dialog.Visible)
                        return;
                    timer.Stop();
                    var page = (ScheduleBindingEditorControl)dialog.Controls.Find("ScheduleBindingEditorControl", true).Single();
                    ((TabControl)page.Parent.Parent).SelectedTab = (TabPage)page.Parent;
                    pick(page);
                    Click(dialog, "m_OKButton");
                };
                timer.Start();
                DialogResult result = dialog.ShowDialog(binder, context, false);
                var made = dialog.Binder as ScheduleBinder;
                Fact(fact, result + "/" + (made == null ? "none" : made.GetType().Name + "/" + ((ScheduleTreeNode)made.Locator.Find(null)).Name));
                return dialog.Binder;
            }
        }

        private void TreeVerbs(string file)
        {
            ScheduleManager manager;
            ScheduleTreeNode daily = CreateProjectWithSchedule(file, out manager);
            ScheduleTree tree = manager.ProjectTree;
            ScheduleTreeNode root = tree.RootNodeAsScheduleTreeNode;
            ViewController rootController = ViewController.GetViewController(tree);
            ScheduleTreeNode folderNode = null;
            UiThread.Run(delegate
            {
                var timer = new Timer { Interval = 50 };
                timer.Tick += delegate { Answer(); };
                timer.Start();

                // The first name typed is Daily, which already exists, so one message is shown.
                // That should leave the counters at 2:1 when the verb returns.
                rootController.DoVerb(ScheduleTreeNodeViewController.CreateFolderVerbId);
                Fact("folderDialogs", nameDialogs + ":" + messages);
                folderNode = (ScheduleTreeNode)root.Nodes.Cast<ScheduleTreeNode>().FirstOrDefault(n => n.IsFolder);
                Fact("folder", folderNode == null ? "none" : folderNode.Name);

                // A schedule built by the editor carries the current minute (ScheduleBuilder's one-time default,
                // which Schedule.Equals compares): the edits below are compared within one minute.
                while (DateTime.Now.Second > 30)
                    System.Threading.Thread.Sleep(500);
                ViewController scheduleController = ViewController.GetViewController(daily);
                edit = builder => builder.UnitsCountRepeatedDailyJob = 5;
                Schedule before = daily.StoredScheduleDescriptor.Schedule;
                scheduleController.DoVerb(scheduleController.DefaultVerb);
                // The expected schedule is the old one with only the repeat count changed, so
                // "edited" proves the stored schedule changed and matches exactly that.
                var expected = new ScheduleBuilder(before) { UnitsCountRepeatedDailyJob = 5 }.GetSchedule();
                Fact("edited", !before.Equals(daily.StoredScheduleDescriptor.Schedule) && expected.Equals(daily.StoredScheduleDescriptor.Schedule));
                edit = null;
                Guid editor = Guid.NewGuid();
                UndoPolicy.Provider = new EditorUndo(editor);
                edit = builder => builder.UnitsCountRepeatedDailyJob = 7;
                scheduleController.DoVerb(scheduleController.DefaultVerb);
                // Only the count-7 edit should be recorded. Reopening the editor with no edit must
                // not add a step, and the single undo must bring back the count-5 schedule.
                int steps = UndoManager.Instance.GetUndoNames(editor).Length;
                edit = null;
                scheduleController.DoVerb(scheduleController.DefaultVerb);
                int afterSame = UndoManager.Instance.GetUndoNames(editor).Length;
                UndoManager.Instance.Undo(editor);
                Fact("editUndo", steps + ":" + afterSame + ":" + expected.Equals(daily.StoredScheduleDescriptor.Schedule));

                // The Schedule property's picker: the current target preselected; OK, delete, cancel.
                var picker = new Ralvatix.ObjectModel.ScheduleServiceInterfaces.Design.ScheduleLocatorEditor();
                var locator = new Ralvatix.ObjectModel.ScheduleServiceInterfaces.Binding.ScheduleLocator(daily);
                peekAnswer = "ok";
                // "ok" must return a new locator equal to the old one. "delete" returns null and
                // "cancel" returns the locator that was passed in.
                object picked = picker.EditValue(null, null, locator);
                Fact("pickOk", (preselected == daily) + ":" + (picked != locator && locator.Equals(picked)));
                peekAnswer = "delete";
                Fact("pickDelete", picker.EditValue(null, null, locator) == null);
                peekAnswer = "cancel";
                Fact("pickCancel", picker.EditValue(null, null, locator) == locator);

                int count = root.Nodes.Count;
                rootController.DoVerb(ScheduleTreeNodeViewController.CreateScheduleVerbId);
                Fact("created", root.Nodes.Count - count);

                var wizard = (CreateScheduleFromScratchWizard)WizardBase.GetWizards(NewScheduleWizard.WizardCategory).First(w => w is CreateScheduleFromScratchWizard);
                // The add-new dialog above made the shell's editor manager the undo provider.
                UndoPolicy.Provider = new EditorUndo(editor);
                // Three schedules are asked for, named by "S{1}" under Folder1. One Undo removes
                // all three and one Redo restores them.
                wizard.Activate("S", folderNode, 3, new Template { TemplateString = "S{1}" });
                ScheduleTreeNode[] made = folderNode.Nodes.Cast<ScheduleTreeNode>().ToArray();
                Fact("templated", string.Join(",", made.Select(n => n.Name)) + ":"
                    + made.All(n => n.StoredScheduleDescriptor.Schedule == made[0].StoredScheduleDescriptor.Schedule));
                UndoManager.Instance.Undo(editor);
                int undone = folderNode.Nodes.Count;
                UndoManager.Instance.Redo(editor);
                Fact("templateUndo", undone + ":" + folderNode.Nodes.Count);
                // The provider is cleared so that the steps that follow are not recorded under the
                // editor's Guid.
                UndoPolicy.Provider = null;

                var shortTemplate = new Template { TemplateString = "T{1}" };
                ((NumberReplacement)shortTemplate.Replacements[0]).EndNumber = 3;
                seen.Clear();
                count = folderNode.Nodes.Count;
                wizard.Activate("T", folderNode, 5, shortTemplate);
                Fact("badTemplate", string.Join(",", seen) + ":" + (folderNode.Nodes.Count - count));

                try
                {
                    // Deleting the root is expected to throw, and the exception's type name is
                    // recorded.
                    rootController.DoVerb(ViewController.DeleteVerbId);
                    Fact("deleteRoot", "none");
                }
                catch (Exception e)
                {
                    Fact("deleteRoot", e.GetType().Name);
                }
                var emptyFolder = new ScheduleTreeNode("Empty");
                root.Nodes.Add(emptyFolder);
                // A folder with no children is deleted through its own controller's Delete verb.
                ViewController.GetViewController(emptyFolder).DoVerb(ViewController.DeleteVerbId);
                Fact("folderDeleted", root.Nodes["Empty"] != null);
                timer.Dispose();
                // The verbs leave their dialogs to the collector; they go with this window thread.
                foreach (Form form in handled.Where(f => !f.IsDisposed))
                    form.Dispose();
            });

            // The drag-drop actions run outside the window thread and are looked up by the target
            // tree type, the dragged node's type and the drop effect.
            CustomActionBase copy = DragDropActions.GetRegisteredDragDropAction(typeof(ScheduleTree), TypeProvider.GetType(daily), DragDropEffects.Copy);
            Fact("copyFolder", copy.CheckAction(tree, folderNode) + ":" + copy.CheckAction(tree, daily));
            // The copy is made under a new name at the root, so the original keeps its place.
            copy.DoAction(tree, daily, "DailyCopy");
            var clone = (ScheduleTreeNode)root.Nodes["DailyCopy"];
            Fact("copy", (clone == null ? "none" : clone.Name) + ":" + (root.Nodes["Daily"] == daily));
            // The first node in Folder1 is S0 from the template step. It is moved only if the
            // action accepts it, and it keeps its name.
            ScheduleTreeNode first = folderNode.Nodes.Cast<ScheduleTreeNode>().First();
            CustomActionBase move = DragDropActions.GetRegisteredDragDropAction(typeof(ScheduleTree), TypeProvider.GetType(first), DragDropEffects.Move);
            if (move.CheckAction(tree, first))
                move.DoAction(tree, first, first.Name);
            Fact("moved", first.Name + ":" + (root.Nodes[first.Name] == first) + ":" + (folderNode.Nodes[first.Name] == null));
            Fact("filter", Filter.GetFilter(typeof(ScheduleTreeNode)).GetType().Name);
            var typeNode = new ScheduleTypeTreeNode("Type1", new ScheduleDescriptorType());
            manager.LibraryTree.RootNode.Nodes.Add(typeNode);
            ViewController typeController = ViewController.GetViewController(typeNode);
            Fact("typeController", typeController != null);
            // The Verify verb must be disabled on the root, the folder, a schedule and a schedule
            // type alike.
            var verify = new Verb(ViewController.VerifyVerbId, "", "");
            Fact("verify", string.Join(",", new[] { rootController, ViewController.GetViewController(folderNode), ViewController.GetViewController(daily), typeController }
                .Select(controller => controller.IsVerbEnabled(verify))));
            ViewController folderController = ViewController.GetViewController(folderNode);
            Fact("folderCreates", folderController.IsVerbEnabled(new Verb(ScheduleTreeNodeViewController.CreateFolderVerbId, "", ""))
                + ":" + folderController.IsVerbEnabled(new Verb(ScheduleTreeNodeViewController.CreateScheduleVerbId, "", "")));
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.InterfaceProvider;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.SCADA.Devenv;
using Xunit;

namespace Ralvatix.Tests.Programs
{
    /// <summary>Editors that DevEnv opens on a project's items, as a user opens them.</summary>
    [Collection("Ralvatix.Tools.Host")]
    public class DevEnvEditorsTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "devenveditors-" + Guid.NewGuid().ToString("N"));

        public DevEnvEditorsTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void NewTagsBindingEditorOpensAtItsDesignedSize()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvEditorsRunner>(runner => runner.TagBinding(folder)));

            Assert.Equal("shown=True fits=True", DevEnvTests.Describe(facts, "shown", "fits"));
        }

        // Closing the editor after its Handlers page set the grid's RowCount again while Mono removed its rows; Mono adds the
        // condition grids' bound rows without RowsAdded, so their Number and Edit cells stayed empty and opened nothing. Mono raises
        // UserAddedRow as a grid's current cell enters its new-entry row, so showing the Attributes or Handlers page added an attribute
        // or a handler, and the name typed there was lost; the first save compiled the handlers' script assemblies after clearing their
        // changed flag, so Close still asked to save.
        [Fact]
        public void TagTypesEditorOpensTheConditionAndItsHandlersScriptFromTheirEditCellsAndClosesAfterAHandlerWasAdded()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvEditorsRunner>(runner => runner.TagTypeEditor(folder)));

            Assert.Equal("attributes=Value:HH:H:L:LL:Position:Flow shown=0 added=Handler:Open condition=Edit:AlarmConditionTypeEditorControl subConditions=1,2,3,4 scripts=1:ConditionScript:True:Edit " +
                "script=ConditionScriptTextEditorView typeClosed=True asked=0",
                DevEnvTests.Describe(facts, "attributes", "shown", "added", "condition", "subConditions", "scripts", "script", "typeClosed", "asked"));
        }
    }

    public class DevEnvEditorsRunner : DevEnvHostRunner
    {
        /// <summary>A new emulated tag T of Obj1; a double click on its binding cell (the tag list's TagBindingEditAction) opens
        /// its binding editor, whose layout section is then new.</summary>
        public string[] TagBinding(string folder)
        {
            return RunInMainFrame(folder, file =>
            {
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Lib", ProjectItemType.Library));
                var item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
                Project.Instance.ProjectItems.Add(item);
                var taggedObject = TaggedObject.Create();
                item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode.AddTaggedObject("Obj1", taggedObject);
                Ralvatix.ObjectModel.Wizards.WizardBase.GetWizards(Ralvatix.ObjectModel.Wizards.NewTagDescriptorWizard.WizardCategory)
                    .OfType<Ralvatix.ObjectModel.Wizards.NewTagDescriptorWizard>().First(w => w.GetType().Name == "NewTagDescriptorSawtoothWizard").AddItem("T", taggedObject);
                var tag = taggedObject.TagDescriptors[taggedObject.TagDescriptors.IndexByName("T")];
                ModalDriver.Run(() => new Ralvatix.ObjectModel.SortingFiltering.TagBindingEditAction().DoAction(tag, "TagBinder"),
                    ModalDriver.On<Ralvatix.ObjectModel.Binding.Design.TagBinderEditorForm>(form =>
                    {
                        Fact("shown", form.Visible);
                        Fact("fits", form.Width > 200 && form.Height > 200 && form.Width < 2000 && form.Height < 2000);
                        form.DialogResult = DialogResult.Cancel;
                    }));
                Project.Instance.Save();
            });
        }

        /// <summary>A library tag type Pump with a Level alarm condition, opened by its default verb as the library opens it: a name typed
        /// into the new-entry row of its Attributes page; the Handlers page's Add and a name typed into its new-entry row; the Alarm
        /// condition page's Edit cell clicked, and in the condition's editor the Sub conditions' numbers and the Script handlers tab's
        /// Edit; the type's editor closed; Save all, then File / Close.</summary>
        public string[] TagTypeEditor(string folder)
        {
            return RunInMainFrame(folder, file =>
            {
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                var library = LocalProjectItem.Create("Lib", ProjectItemType.Library);
                Project.Instance.ProjectItems.Add(library);
                var node = new TagDescriptorTypeTreeNode("Pump", new Ralvatix.ObjectModel.TagManaging.TagDescriptorType());
                library.GetTreeByTreeId(TagDescriptorTypeTree.TreeId).RootNode.Nodes.Add(node);
                Ralvatix.ObjectModel.Wizards.WizardBase.GetWizards(Ralvatix.ObjectModel.ConditionManaging.NewAlarmConditionTypeWizard.WizardCategory)
                    .OfType<Ralvatix.ObjectModel.ConditionManaging.NewAlarmConditionTypeWizard>().First(w => w.GetType().Name == "NewLevelConditionTypeWizard").AddItem("Level", node.StoredObject);
                var condition = (Ralvatix.ObjectModel.ConditionManaging.AttributeAlarmConditionType)node.StoredObject.AlarmConditionTypes["Level"];
                var controller = Ralvatix.Tools.ViewControllers.ViewController.GetViewController(node);
                controller.DoVerb(controller.DefaultVerb);
                var window = Shell.Instance.GetWnd(node.StoredObject);
                TypeIntoNewRow(AllControls(AllControls(window.Control).OfType<Ralvatix.ObjectModel.AttributeManaging.Design.AttributeDescriptorCollectionEditorControl>().First())
                    .OfType<DataGridView>().First(), "Flow");
                Fact("attributes", string.Join(":", node.StoredObject.AttributeDescriptors.Cast<Ralvatix.ObjectModel.AttributeManaging.AttributeDescriptor>().Select(attribute => attribute.Name)));
                var pages = AllControls(window.Control).OfType<TreeView>().First();
                pages.SelectedNode = pages.Nodes[1];
                Application.DoEvents();
                var handlersEditor = AllControls(window.Control).OfType<Ralvatix.ObjectModel.ScriptHandlers.Design.TagScriptHandlerCollectionEditorControl>().First();
                Fact("shown", node.StoredObject.TagScriptHandlers.Count);
                AllControls(handlersEditor).OfType<ToolStrip>().First().Items[0].PerformClick();
                TypeIntoNewRow(AllControls(handlersEditor).OfType<DataGridView>().First(), "Open");
                Fact("added", string.Join(":", node.StoredObject.TagScriptHandlers.Cast<Ralvatix.ObjectModel.ScriptHandlers.TagScriptHandler>().Select(handler => handler.Name)));
                pages.SelectedNode = pages.Nodes[2];
                Application.DoEvents();
                var grid = AllControls(AllControls(window.Control).OfType<Ralvatix.ObjectModel.ConditionManaging.Design.AlarmConditionTypeCollectionEditorControl>().First()).OfType<DataGridView>().First();
                ClickCell(grid, grid.ColumnCount - 1);
                var conditionWindow = Shell.Instance.GetWnd(condition);
                Fact("condition", grid[grid.ColumnCount - 1, 0].FormattedValue + ":" + (conditionWindow == null ? "none" : conditionWindow.Editor.GetType().Name));
                var tabs = AllControls(conditionWindow.Control).OfType<TabControl>().First();
                Fact("subConditions", string.Join(",", AllControls(tabs.TabPages[0]).OfType<DataGridView>().First().Rows.Cast<DataGridViewRow>().Select(row => row.Cells[0].FormattedValue)));
                tabs.SelectedIndex = 1;
                Application.DoEvents();
                var scripts = AllControls(tabs.TabPages[1]).OfType<DataGridView>().First();
                // Number, Name, Active and Edit of each row.
                Fact("scripts", string.Join(",", scripts.Rows.Cast<DataGridViewRow>().Select(row => string.Join(":", row.Cells.Cast<DataGridViewCell>().Select(cell => cell.FormattedValue)))));
                ClickCell(scripts, 3);
                var script = Shell.Instance.GetWnd(condition.ScriptHandlers[0]);
                Fact("script", script == null ? "none" : script.Editor.GetType().Name);
                script.Close(true);
                conditionWindow.Close(true);
                window.Close(true);
                Fact("typeClosed", Shell.Instance.GetWnd(node.StoredObject) == null);
                Shell.Instance.InvokeCommand(UICommandsRegistrator.FileSaveAllCommandId);
                Fact("asked", ModalDriver.Run(() => Shell.Instance.InvokeCommand(UICommandsRegistrator.FileCloseCommandId), ModalDriver.Answer(DialogResult.No)));
            });
        }

        /// <summary><paramref name="name"/> typed into the Name cell of <paramref name="grid"/>'s new-entry row, and the edit ended.</summary>
        private static void TypeIntoNewRow(DataGridView grid, string name)
        {
            grid.CurrentCell = grid[1, grid.RowCount - 1];
            grid.BeginEdit(true);
            grid.EditingControl.Text = name;
            grid.EndEdit();
        }

        /// <summary>The user's click on the first row's cell of <paramref name="column"/>, where its text stands.</summary>
        private static void ClickCell(DataGridView grid, int column)
        {
            var cell = grid.GetCellDisplayRectangle(column, 0, false);
            var click = new MouseEventArgs(MouseButtons.Left, 1, cell.X + 5, cell.Y + cell.Height / 2, 0);
            foreach (string handler in new[] { "OnMouseDown", "OnMouseUp", "OnMouseClick" })
                typeof(DataGridView).GetMethod(handler, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(grid, new object[] { click });
            Application.DoEvents();
        }
    }
}

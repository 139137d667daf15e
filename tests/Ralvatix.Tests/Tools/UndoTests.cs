/*
 * Checks undo history kept by the shared UndoManager.Instance, per editor Guid. Model stands in
 * for an object-model class, making its edits through transactions from its UndoPolicy. Each test
 * uses fresh Guids and removes their stacks in finally, so no entries reach other tests. Sheet is
 * a minimal dirty property sheet that lets PropertySheetsDialog be driven through OK by
 * ModalDriver.
 */
using System;
using System.Windows.Forms;
using Ralvatix.Tests.Programs;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.UndoServices;
using Xunit;

namespace Ralvatix.Tests.Tools
{
    // A model edit as the object model makes it — PropertyCommand.CreateTransaction around the change, then
    // Commit — undoes and redoes per editor; a transaction left without Commit is rolled back and leaves no entry.
    public class UndoTests
    {
        private sealed class Model
        {
            /// <summary>
            /// Passed to every transaction; its editor Guid picks the stack that receives the
            /// entry.
            /// </summary>
            private readonly UndoPolicy m_policy;
            public Model(UndoPolicy policy) { m_policy = policy; }
            private string m_name = "first";
            /// <summary>
            /// When set, the Name setter throws, which makes an undo of Name fail.
            /// </summary>
            public bool Locked;
            public string Name { get => m_name; set => m_name = Locked ? throw new InvalidOperationException("locked") : value; }

            public void Rename(string name, bool commit)
            {
                // The current Name is handed over as the old value before the change, so undo can
                // put it back.
                using (Transaction transaction = PropertyCommand<string>.CreateTransaction(m_policy, "Rename " + name, this, "Name", Name))
                {
                    Name = name;
                    if (commit && transaction != null)
                        transaction.Commit();
                }
            }
        }

        [Fact]
        public void CommittedPropertyChangeUndoesAndRedoesPerEditor_RolledBackOneLeavesNoEntry()
        {
            // Two editors, so entries can be seen staying on their own stacks.
            Guid editor = Guid.NewGuid(), other = Guid.NewGuid();
            var model = new Model(new UndoPolicyNormal(editor));
            var otherModel = new Model(new UndoPolicyNormal(other));
            try
            {
                model.Rename("second", true);
                otherModel.Rename("x", true);
                // Only this editor's entry is listed, though the other model was renamed too.
                Assert.Equal(new[] { "Rename second" }, UndoManager.Instance.GetUndoNames(editor));

                UndoManager.Instance.Undo(editor);
                Assert.Equal("first", model.Name);
                // Undo on one editor leaves the other model's value alone.
                Assert.Equal("x", otherModel.Name);
                Assert.False(UndoManager.Instance.CanUndo(editor));
                Assert.True(UndoManager.Instance.CanRedo(editor));

                UndoManager.Instance.Redo(editor);
                Assert.Equal("second", model.Name);
                Assert.True(UndoManager.Instance.CanUndo(editor));

                // Not committed: Dispose rolls the transaction back (the old value returns); no undo entry is added.
                model.Rename("third", false);
                Assert.Equal("second", model.Name);
                Assert.Equal(new[] { "Rename second" }, UndoManager.Instance.GetUndoNames(editor));
                Assert.Equal(new[] { "Rename x" }, UndoManager.Instance.GetUndoNames(other));
            }
            finally
            {
                // UndoManager.Instance is shared, so leftover stacks would carry into other tests.
                UndoManager.Instance.RemoveEditorStack(editor);
                UndoManager.Instance.RemoveEditorStack(other);
            }
        }

        private sealed class Sheet : UserControl, IPropertySheet
        {
            /// <summary>
            /// True so OK finds changed sheets to apply, which raises the question answered with No
            /// below.
            /// </summary>
            public bool IsDirty { get; set; } = true;
            public bool IsHelpAvailable => false;
            public void ShowHelp() { }
            public bool Validate(out string message) { message = null; return true; }
            public void ApplyChanges() { }
        }

        // The property sheets dialog turns its editor's undo off while open; OK on changed sheets, answered No
        // (apply nothing), must turn it on again.
        [Fact]
        public void SheetsDialogClosedWithOkAndNoLeavesUndoOn()
        {
            var policy = new UndoPolicyNormal(Guid.NewGuid());
            UiThread.Run(delegate
            {
                using (var dialog = new PropertySheetsDialog { UndoPolicy = policy })
                {
                    dialog.PropertySheetContainerControl.PropertySheets.Add(new Sheet(), "General", 0);
                    // BeginInvoke posts the OK until the dialog's modal loop runs, so DialogResult
                    // is not set before ShowDialog starts.
                    ModalDriver.Run(() => dialog.ShowDialog(),
                        ModalDriver.On<PropertySheetsDialog>(form => form.BeginInvoke((MethodInvoker)(() => form.DialogResult = DialogResult.OK))),
                        ModalDriver.Answer(DialogResult.No));
                }
            });
            // Checked after the UI thread has ended and the dialog is disposed.
            Assert.True(policy.CanUndo());
        }

        [Fact]
        public void UndoThatFailsStaysInTheHistory_CommitWhileUndoIsDisabledStillRecords()
        {
            Guid editor = Guid.NewGuid();
            var policy = new UndoPolicyNormal(editor);
            var model = new Model(policy);
            try
            {
                model.Rename("second", true);
                model.Locked = true;
                // The setter throws during undo; the entry must remain in the history.
                Assert.ThrowsAny<Exception>(() => UndoManager.Instance.Undo(editor));
                model.Locked = false;
                Assert.Equal(new[] { "Rename second" }, UndoManager.Instance.GetUndoNames(editor));

                // Undo disabled between the edit and its commit: the transaction is still closed and recorded.
                using (Transaction transaction = PropertyCommand<string>.CreateTransaction(policy, "Rename third", model, "Name", model.Name))
                {
                    model.Name = "third";
                    // Disabled between the change and the commit, and enabled again right after
                    // it.
                    policy.DisableUndo();
                    transaction.Commit();
                    policy.EnableUndo();
                }
                // Newest entry first.
                Assert.Equal(new[] { "Rename third", "Rename second" }, UndoManager.Instance.GetUndoNames(editor));
            }
            finally
            {
                UndoManager.Instance.RemoveEditorStack(editor);
            }
        }
    }
}

using System;
using Ralvatix.Tools.UndoServices;
using Xunit;

namespace Ralvatix.Tests.Tools
{
    // Job 16: a model edit as the object model makes it — PropertyCommand.CreateTransaction around the change, then
    // Commit — undoes and redoes per editor; a transaction left without Commit is rolled back and leaves no entry.
    public class UndoTests
    {
        private sealed class Model
        {
            private readonly UndoPolicy m_policy;
            public Model(UndoPolicy policy) { m_policy = policy; }
            public string Name { get; set; } = "first";

            public void Rename(string name, bool commit)
            {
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
            Guid editor = Guid.NewGuid(), other = Guid.NewGuid();
            var model = new Model(new UndoPolicyNormal(editor));
            var otherModel = new Model(new UndoPolicyNormal(other));
            try
            {
                model.Rename("second", true);
                otherModel.Rename("x", true);
                Assert.Equal(new[] { "Rename second" }, UndoManager.Instance.GetUndoNames(editor));

                UndoManager.Instance.Undo(editor);
                Assert.Equal("first", model.Name);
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
                UndoManager.Instance.RemoveEditorStack(editor);
                UndoManager.Instance.RemoveEditorStack(other);
            }
        }
    }
}

/*
 * Brackets table cell edits in an undo transaction and a layout edit. BeginEdit opens both, and
 * Commit or Rollback must follow to end the layout edit and settle the transaction.
 */
using Ralvatix.GraphicEngine.Primitives.Resources;
using Ralvatix.GraphicEngine.Primitives.PrimitiveTableWizard;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.GraphicEngine.Primitives.PrimitiveTable {
    public sealed class TableCellsEditingWrapper {
        private readonly Table owner;

        public TableCellsEditingWrapper(Table owner) {
            Constraints.ParameterNotNull(owner, "owner");
            this.owner =  owner;
        }

        public Table Table => owner;

        #region Support for TableItem editing
        #region Undo
        /// <summary>
        /// Null when undo was disabled or unavailable at BeginEdit; Commit and Rollback then leave
        /// undo alone.
        /// </summary>
        private object m_undoID;
        #endregion

        public void BeginEdit()
        {
            if (Table.UndoEnabled && Table.CanUndo())
            {
                m_undoID = Table.UndoPolicy.BeginTransactionSequence(Ralvatix.GraphicEngine.Primitives.Resources.Strings.TableCellsChanged);
            }
            else
            {
                m_undoID = null;
            }

            Table.BeginTableLayoutEdit();
        }

        public void Commit()
        {
            Table.EndTableLayoutEdit();
            // The undo conditions are checked again; if they no longer hold, the sequence is
            // neither committed nor cleared here.
            if ((m_undoID != null) && Table.UndoEnabled && Table.CanUndo())
            {
                Table.UndoPolicy.CommitTransactionSequence(m_undoID);
                m_undoID = null;
            }
            // Only a commit marks the table dirty; Rollback does not.
            Table.MarkDirty();
        }

        public void Rollback()
        {
            Table.EndTableLayoutEdit();
            if ((m_undoID != null) && Table.UndoEnabled && Table.CanUndo())
            {
                Table.UndoPolicy.RollbackTransactionSequence(m_undoID);
                m_undoID = null;
            }
        }
        #endregion

        public override string ToString()
        {
            return Strings.EditCells;
        }
    }

}

/*
 * Makes a text cell behave like a link by showing a hand cursor while the pointer is over its
 * content. The grid's user-set cursor is saved on first entry and restored when the pointer leaves
 * the content or the cell.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks
{
    public class DataGridViewTextBoxLikeLinkCell : DataGridViewTextBoxCell
    {
        private Cursor m_dataGridViewCursor;

        protected override void OnMouseMove(DataGridViewCellMouseEventArgs e)
        {
            // A cell not yet attached to a grid has no cursor to change.
            if (DataGridView == null)
            {
                return;
            }

            if (GetContentBounds(e.RowIndex).Contains(e.X, e.Y))
            {
                // Saved only once, so later moves never overwrite it with the hand cursor.
                if (m_dataGridViewCursor == null)
                {
                    m_dataGridViewCursor = DataGridView.UserSetCursor;
                }

                if (DataGridView.Cursor != Cursors.Hand)
                {
                    DataGridView.Cursor = Cursors.Hand;
                }
            }
            else if (m_dataGridViewCursor != null)
            {
                // The saved cursor is kept here, so re-entering the content does not save it
                // again.
                DataGridView.Cursor = m_dataGridViewCursor;
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseLeave(int rowIndex)
        {
            if (DataGridView == null)
            {
                return;
            }

            if (m_dataGridViewCursor != null)
            {
                DataGridView.Cursor = m_dataGridViewCursor;
                // Clearing lets the next entry capture the grid's cursor afresh.
                m_dataGridViewCursor = null;
            }
            base.OnMouseLeave(rowIndex);
        }
    }

}

/*
 * Sorts ListView rows by the text of one sub-item column; choosing the same column again flips
 * between ascending and descending order.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
namespace Ralvatix.GraphicEngine.Design
{
    class ListViewItemItemComparer : IComparer
    {
        private int columnIndex;
        /// <summary>
        /// Setting the current column toggles the direction, while setting a different column
        /// resets the direction to ascending.
        /// </summary>
        public int ColumnIndex { set { if (columnIndex == value) sortAscending = !sortAscending; else { columnIndex = value; sortAscending = true; } } }
        private bool sortAscending = true;
        public int Compare(object x, object y)
        {
            string xString = ((ListViewItem)x).SubItems[columnIndex].Text; string yString = ((ListViewItem)y).SubItems[columnIndex].Text;
            // Multiplying by -1 reverses the string comparison for descending order.
            return string.Compare(xString, yString) * (sortAscending ? 1 : -1);
        }
    }
}

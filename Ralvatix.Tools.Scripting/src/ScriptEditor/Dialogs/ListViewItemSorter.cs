/*
 * Orders ListView rows by the text of a single column, for use as a ListView's item sorter. The
 * constructor fixes the column and direction, and Compare reads each row's subitem at that column
 * and compares the two texts, reversing the result for descending order.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace Ralvatix.Tools.Scripting.ScriptEditor.Dialogs
{
    /// <summary>
    /// Compares listview rows in an instance of the listview.
    /// </summary>
    class ListViewItemSorter : IComparer
    {
        #region Member variables
        private readonly int _columnIndex;
        private readonly SortOrder _sortOrder;
        #endregion // Member variables

        /// <summary>
        /// Constructor for listview sorter.
        /// </summary>
        public ListViewItemSorter(Int32 columnIndex, SortOrder sortOrder)
        {
            // A negative index is clamped to 0, so the rows sort by the first column.
            if (columnIndex < 0)
            {
                columnIndex = 0;
            }

            _columnIndex = columnIndex;
            _sortOrder = sortOrder;
        }


        #region Public properties
        /// <summary>
        /// Gets ColumnIndex.
        /// </summary>
        public Int32 ColumnIndex { get { return _columnIndex; } }

        /// <summary>
        /// Gets SortOrder.
        /// </summary>
        public SortOrder SortOrder { get { return _sortOrder; } }
        #endregion // Public properties

        #region IComparer Members
        /// <summary>
        /// Compare two rows in the listview
        /// </summary>
        public Int32 Compare(Object x, Object y)
        {
            // With no sort order, every pair of rows compares as equal.
            if (_sortOrder == SortOrder.None)
            {
                return 0;
            }

            ListViewItem item1 = (ListViewItem)x;
            ListViewItem item2 = (ListViewItem)y;

            // If either row lacks this column, the pair compares as equal instead of throwing.
            if ((_columnIndex < item1.SubItems.Count) && (_columnIndex < item2.SubItems.Count))
            {
                // An ordinal comparison orders by character code, so "B" sorts before "a" and "10"
                // sorts before "9".
                Int32 result = String.CompareOrdinal(item1.SubItems[_columnIndex].Text, item2.SubItems[_columnIndex].Text);
                // Any order other than Ascending negates the result and reverses the rows.
                if (_sortOrder != SortOrder.Ascending)
                {
                    return (-result);
                }

                return (result);
            }

            return 0;
        }
        #endregion IComparer Members
    }
}

/*
 * A column whose header cells are DataGridViewSortFilterColumnHeaderCell, with plain text box
 * cells unless another template is given.
 */
using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks.DataGridViewExtension
{
    public class DataGridViewSortFilterColumn : DataGridViewColumn
    {
        public DataGridViewSortFilterColumn()
        {
            DefaultHeaderCellType = typeof(DataGridViewSortFilterColumnHeaderCell);
            CellTemplate = new DataGridViewTextBoxCell();
        }        

        /// <summary>
        /// Keeps the given template and still gives the column the sort and filter header cell
        /// type.
        /// </summary>
        public DataGridViewSortFilterColumn(DataGridViewCell cellTemplate) : base(cellTemplate)
        {
            this.DefaultHeaderCellType = typeof (DataGridViewSortFilterColumnHeaderCell);
        }        

        /// <summary>
        /// Есть ли у данной колонки возможность быть сортируемой и фильтруемой
        /// </summary>
        public bool EnabledSortingFiltering { get; set; }
    }
}

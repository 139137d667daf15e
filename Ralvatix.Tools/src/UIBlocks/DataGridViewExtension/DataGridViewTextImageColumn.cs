using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks.DataGridViewExtension
{
    /// <summary>
    /// Sortable/filterable column whose cells show a <see cref="DataGridViewTextImageCellInfo"/>: an
    /// image followed by text (<see cref="DataGridViewImageTextCell"/>).
    /// </summary>
    public class DataGridViewTextImageColumn : DataGridViewSortFilterColumn
    {
        public DataGridViewTextImageColumn()
            : base(new DataGridViewImageTextCell())
        {
        }
    }
}

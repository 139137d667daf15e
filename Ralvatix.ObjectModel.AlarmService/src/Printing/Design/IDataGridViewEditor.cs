/*
 * Contract for an editor that exposes a DataGridView, adds columns to it and updates it.
 */
using System.Windows.Forms;

namespace Ralvatix.ObjectModel.AlarmService.Printing.Design
{
    public interface IDataGridViewEditor
    {
        DataGridView DataGridView { get; }
        void UpdateDataGrid();
        void AddRange(DataGridViewColumn[] columns);
    }
}

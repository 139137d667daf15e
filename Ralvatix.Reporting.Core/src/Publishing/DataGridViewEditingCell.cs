/*
 * Grid cell that shows the localized Edit text on every data row and stays blank on the grid's
 * new-row placeholder.
 */
namespace Ralvatix.Reporting.Core.Publishing {
    using Ralvatix.Tools.UIBlocks;
    using Ralvatix.Reporting.Core.Resources;
    internal class DataGridViewEditingCell : DataGridViewTextBoxLikeLinkCell {
        protected override object GetValue(int rowIndex) {
            if (rowIndex == this.DataGridView.NewRowIndex)
                return string.Empty;
            return Strings.Edit;
        }
    }
}

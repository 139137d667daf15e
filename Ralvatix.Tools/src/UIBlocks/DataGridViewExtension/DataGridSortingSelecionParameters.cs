/*
 * Two get/set contracts for a grid: a string filtering value and a boolean ascending sort status.
 */
using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks.DataGridViewExtension
{
    public interface IFilteringSelecionParametersAction
    {
        string GetFilteringValue();
        void SetFilteringValue(string filteringValue);
    }

    public interface IAccendingStatusSortingAction
    {
        bool GetAccendingStatus();

        void SetAccendingStatus(bool status);
    }
}

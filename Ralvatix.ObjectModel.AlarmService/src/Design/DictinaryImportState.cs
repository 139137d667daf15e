using System.Windows.Forms;

namespace Ralvatix.ObjectModel.AlarmService.Design
{
    /// <summary>
    /// State of the dictionary import dialog: the current, the imported and the resulting
    /// dictionary, and the ways of joining them.
    /// </summary>
    abstract class DictinaryImportState
    {
        /// <summary>
        /// Which of the three dictionaries a grid shows.
        /// </summary>
        public enum Dictionary
        {
            Current,
            Import,
            Result
        }

        public abstract void ShowInGrid(DataGridView grid, Dictionary dict);

        public abstract void ReplaceAll();

        public abstract void MergeWithReplace();

        public abstract void MergeWithoutReplace();

        public abstract void MergeAll();

        public abstract bool SaveChanges();
    }
}

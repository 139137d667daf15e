using System;
using System.Windows.Forms;
using Ralvatix.ObjectModel.HistoricalService.Resources;

namespace Ralvatix.ObjectModel.HistoricalService.Export
{
    /// <summary>
    /// Shows an export error and asks whether the export step is tried again.
    /// </summary>
    internal static class ExportAskToRetryForm
    {
        /// <summary>
        /// True when the user chooses to retry.
        /// </summary>
        public static bool AskRetry(Exception e)
        {
            return MessageBox.Show(string.Format(Strings.ExportAskToRetry, e.Message), Strings.ExportError,
                MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning) == DialogResult.Retry;
        }
    }
}

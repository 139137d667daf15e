/*
 * Extension methods that run an operation under a modal OperationProgressDialog and turn its
 * outcome into a result. An exception stored by the dialog is rethrown to the caller, a user
 * cancel shows a warning box and returns false, and completion returns true.
 */
using System;
using System.Windows.Forms;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.CancelableOperations
{
    public static class WaitOperationUtilities
    {
        public static bool WaitAsyncOperationWithDialog(this Action<OperationProgress> operation)
        {
            return WaitAsyncOperationWithDialog(operation, string.Empty, null);
        }

        public static bool WaitAsyncOperationWithDialog(this Action<OperationProgress> operation, string caption, IWin32Window parent)
        {
            using (OperationProgressDialog dlg = new OperationProgressDialog(operation, caption))
            {
                dlg.ShowDialog(parent);

                if (dlg.Error != null)
                {
                    // Throwing the stored exception object resets its stack trace to this point.
                    throw dlg.Error;
                }

                if (dlg.Cancel)
                {
                    // Error is checked before Cancel, so a failed operation throws even if Cancel
                    // is set. The message names the caption when one is given and uses a generic
                    // text otherwise.
                    MessageBox.Show((!StringUtilities.IsEmpty(caption)) ?
                        StringUtilities.FormatString(Strings.OperationCanceledByUser, caption) : Strings.OperationWithoutCaptionCanceledByUser,
                        HostConfiguration.Instance.Name,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Exclamation);

                    return false;
                }
            }

            return true;
        }
    }
}

/*
 * Opens the pen binding wizard on the pen's owner and that owner's owner, and writes the edited
 * binding back into the caller's source only when the wizard reports a change, returning that
 * result.
 */
using Ralvatix.Tools.Utilities;
using System.Windows.Forms;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding;

namespace Ralvatix.ObjectModel.HistoricalService.Export
{
    internal static class ExportPenBindingWizard
    {
        public static bool ChangeBinding(ExporterPenInfo pen, ref PenSourceInfo source)
        {
            var binding = source.Binding;

            if (PenBindingWizardHelper.ChangeBinding(
                pen.Owner.Owner,
                pen.Owner,
                ref binding))
            {
                source.Binding = binding;

                return true;
            }

            return false;
        }
    }
}

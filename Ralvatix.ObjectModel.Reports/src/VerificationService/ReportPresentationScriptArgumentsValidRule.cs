/*
 * Checks the argument bindings of a report presentation's script module through the base rule and
 * turns each error found into a ReportPresentationScriptArgumentNotValidTrouble. Targets that are
 * not report presentations are skipped.
 */
using Ralvatix.ObjectModel.Reports.Resources;
using Ralvatix.Tools.Scripting.VerificationServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.ObjectModel.Reports.VerificationService
{
    public class ReportPresentationScriptArgumentsValidRule : ScriptModuleArgumentsValidRule
    {
        protected override void Check(object target, TroubleGroup group)
        {
            Constraints.CheckNotNull(target, "target");
            Constraints.CheckNotNull(group, "group");
            ReportPresentation presentation = target as ReportPresentation;
            if (presentation == null)
            {
                return;
            }

            // A null result means no errors; otherwise each error adds one trouble carrying its
            // details and argument, so three errors yield three troubles.
            var errors = base.Check(presentation.ScriptModule);
            if (errors == null)
            {
                return;
            }

            foreach (var error in errors)
            {
                group.Troubles.Add(new ReportPresentationScriptArgumentNotValidTrouble(TroubleArgumentReference, TroubleArgumentReferenceDesc, error.Details, presentation, error.Argument));
            }
        }
    }
}

/*
 * Compile checks for a report presentation's script module in two steps. Check hands the module
 * and its id to the base rule, and ParseErrors reads the errors recorded for that module id from
 * ScriptVerifyManager and adds one ReportPresentationScriptNoCompileTrouble per error. Targets
 * that are not report presentations are skipped in both.
 */
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Reports.Resources;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.VerificationServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.ObjectModel.Reports.VerificationService
{
    public class ReportPresentationScriptMustCompileRule : ScriptModuleMustCompileRule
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

            ScriptModule scriptModule = presentation.ScriptModule;

            // A null ScriptModule throws here when Id is read.
            base.Check(scriptModule, scriptModule.Id, group);
        }

        public override void ParseErrors(object target, TroubleGroup group)
        {
            Constraints.CheckNotNull(target, "target");
            Constraints.CheckNotNull(group, "group");
            ReportPresentation presentation = target as ReportPresentation;
            if (presentation == null)
            {
                return;
            }
            ScriptModule scriptModule = presentation.ScriptModule;
            // Tag example: project P, item Reports and full name Sales gives P.Reports.Sales,
            // which prefixes each error in the details.
            var tag = Project.Instance.Name + "." + presentation.ProjectItem.Name + "." + presentation.FullName;
            // Null means nothing is recorded for this module id, and no trouble is added.
            var errorInfos = ScriptVerifyManager.Instance.GetErrorsByModuleId(scriptModule.Id);
            if (errorInfos == null)
            {
                return;
            }
            for (var i = 0; i < errorInfos.Length; i++)
            {
                var description = tag + ": " + errorInfos[i].LDescription;
                // The plain error text becomes the trouble's description and the tagged text its
                // details, which the trouble's Fix passes on to focus the script.
                group.Troubles.Add(new ReportPresentationScriptNoCompileTrouble(Strings.ScriptError, errorInfos[i].LDescription, description, presentation));
            }
        }
    }
}

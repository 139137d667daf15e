/*
 * Checks that the presentation's planned-run script declares the expected entry function: the name
 * from the ScriptFunctionName resource, no arguments, and a Boolean result. A trouble reported by
 * the script's VerifyName is returned; if there is none, the base rule decides.
 */
using System;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.Tools.Scripting;

namespace Ralvatix.ObjectModel.Reports.VerificationService
{
    public class ReportPresentationScriptArgumentsValidRule : Rule
    {
        #region Overrides
        public override VerificationStatus Validate(object valueToValidate)
        {
            if (!(valueToValidate is ReportPresentation))
            {
                throw new InvalidArgumentVerificationException(typeof(ReportPresentation), valueToValidate.GetType());
            }

            ReportPresentation reportPresentation = (ReportPresentation)valueToValidate;

            // The expected result is described as a Boolean argument named by the scripting
            // library's return-name resource.
            FunctionArgument resultfArgument = new FunctionArgument(Ralvatix.Tools.Scripting.Properties.Resources.ReturnNameText,
                                                                    Ralvatix.Tools.Scripting.Properties.Resources.ReturnTypeDescriptionText, typeof(System.Boolean));

            ScriptTrouble tmpScriptTrouble = reportPresentation.PlannedRunScript.VerifyName(Ralvatix.ObjectModel.Reports.Properties.Resources.ScriptFunctionName,
                new Ralvatix.Tools.Scripting.FunctionArgument[0], resultfArgument);
            
            if (tmpScriptTrouble != null)
            {
                return new VerificationStatus(tmpScriptTrouble);
            }

            return base.Validate(valueToValidate);
        }
        #endregion
    }
}

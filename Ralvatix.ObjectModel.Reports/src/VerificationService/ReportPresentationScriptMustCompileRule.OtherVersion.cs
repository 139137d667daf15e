/*
 * Compiles the presentation's planned-run script and turns any exception from compilation into a
 * verification trouble. A successful compile leaves the decision to the base rule.
 */
using System;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.ObjectModel.Reports.VerificationService
{
    public class ReportPresentationScriptMustCompileRule : Rule
    {
        #region Overrides
        public override VerificationStatus Validate(object valueToValidate)
        {
            if (!(valueToValidate is ReportPresentation))
            {
                throw new InvalidArgumentVerificationException(typeof(ReportPresentation), valueToValidate.GetType());
            }

            ReportPresentation reportPresentation = (ReportPresentation)valueToValidate;

            try
            {
                reportPresentation.PlannedRunScript.Compile();
            }
            catch (Exception ex)
            {
                // Every exception type is caught, so any failure inside Compile is reported as a
                // trouble. The full exception text follows the info text in the message.
                return new VerificationStatus(new SimpleTrouble(Properties.Resources.CompilationFailedTrioubleText,
                                              Properties.Resources.CompilationFailedTroubleInfo,
                                              Properties.Resources.CompilationFailedTroubleInfo + ex.ToString()));
            }

            return base.Validate(valueToValidate);
        }
        #endregion
    }
}

/*
 * Extends the verification visitor for report presentations. It passes the current visitor into
 * each of the presentation's variables and then into its schedule locator, so those objects are
 * verified as part of the presentation.
 */
using Ralvatix.Tools.VerificationServices;
using Ralvatix.ObjectModel.Reports;

namespace Ralvatix.ObjectModel.Reports.VerificationService
{
    public class ReportPresentationVerificationVisitorExtention : IVerificationVisitorExtention
    {
        #region IVerificationVisitorExtention Members
        public void Visit(object obj)
        {
            if (!(obj is ReportPresentation))
            {
                throw new InvalidArgumentVerificationException(typeof(ReportPresentation), obj.GetType());
            }

            ReportPresentation reportPresentation = (ReportPresentation)obj;
            foreach (VariableBase parameter in reportPresentation.Variables)
            {
                parameter.Accept(VerificationVisitor.Current);
            }
            reportPresentation.ScheduleLocator.Accept(VerificationVisitor.Current);
        }
        #endregion
    }
}

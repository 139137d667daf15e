/*
 * Checks that a report presentation with active e-mail settings points at a valid schedule in its
 * project. When the e-mail status is not Indeterminate, it fetches the project's schedule
 * container from the shell and reports a trouble if there is none. Otherwise it asks the container
 * whether the presentation's schedule locator is valid, and an exception from that check is also
 * reported. In all other cases the base rule decides.
 */
using System;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.Tools.ScheduleServices;
using Ralvatix.ObjectModel.Reports;
using Ralvatix.InterfaceProvider;

namespace Ralvatix.ObjectModel.Reports.VerificationService
{
    public class ScheduleLocatorShouldBeValidRule : Rule
    {
        #region Overrides
        public override VerificationStatus Validate(object valueToValidate)
        {
            if (!(valueToValidate is ReportPresentation))
            {
                throw new InvalidArgumentVerificationException(typeof(ReportPresentation), valueToValidate.GetType());
            }

            ReportPresentation reportPresentation = (ReportPresentation)valueToValidate;

            // This is the same gate as in the e-mail parameters rule: with an Indeterminate status
            // the schedule is not checked at all.
            if (reportPresentation.EmailComponent.Status != PresentationEmailComponentStatus.Indeterminate)
            {
                IScheduleContainer scheduleContainer = Shell.Instance.GetScheduleContainer(reportPresentation.ProjectName);

                if (scheduleContainer == null)
                {
                    return new VerificationStatus(new SimpleTrouble(Properties.Resources.ProjectScheduleIsMissingTextTrouble,
                                                  Properties.Resources.ProjectScheduleIsMissingInfoTrouble, 
                                                  Properties.Resources.ProjectScheduleIsMissingErrorMessageTrouble));
                }

                try
                {
                    // A false result and an exception share the title and info texts. Only the
                    // exception path uses the invalid-schedule message, with the exception text
                    // appended.
                    if (!scheduleContainer.IsValidLocator(reportPresentation.ScheduleLocator))
                    {
                        return new VerificationStatus(new SimpleTrouble(Properties.Resources.ReportPresentationShceduleIsMissingTextTrouble,
                                                      Properties.Resources.ReportPresentationShceduleIsMissingInfoTrouble, 
                                                      Properties.Resources.ReportPresentationShceduleIsMissingErrorMessageTrouble));
                    }
                }
                catch (Exception ex)
                {
                    return new VerificationStatus(new SimpleTrouble(Properties.Resources.ReportPresentationShceduleIsMissingTextTrouble,
                                                  Properties.Resources.ReportPresentationShceduleIsMissingInfoTrouble, 
                                                  Properties.Resources.ReportPresentationShceduleIsInvalidErrorMessageTrouble + ex.ToString()));
                }
            }

            return base.Validate(valueToValidate);
        }
        #endregion
    }
}

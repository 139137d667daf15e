/*
 * Flags a report presentation whose schedule locator is set but cannot be found; presentations
 * with no schedule pass.
 */
using Ralvatix.ObjectModel.Reports.Resources;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.ObjectModel.Reports.VerificationService
{
    public class ScheduleLocatorShouldBeValidRule : Rule
    {
        protected override void Check(object target, TroubleGroup group)
        {
            var presentation = (ReportPresentation) target;
            if (presentation.Schedule == null)
            {
                return;
            }
            // Find(null) returning null counts as not found; the message is formatted with the
            // saved hint path and the presentation's full name.
            if (presentation.Schedule.Find(null) == null)
            {
                group.Troubles.Add(new ScheduleLocatorNotFoundTrouble(StringUtilities.Format(Strings.ScheduleNotFound, presentation.Schedule.SavedHintPath, presentation.FullName),
                    Strings.ReportPresentationScheduleNotFoundTroubleDescription, presentation));
            }
        }
    }
}

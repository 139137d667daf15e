/*
 * A trouble for a report presentation whose schedule cannot be found; its fix opens a
 * ScheduleLocatorEditor on the current schedule and stores the locator the editor returns back
 * into the presentation.
 */
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.ScheduleServiceInterfaces.Design;
using Ralvatix.ObjectModel.VerificationServices;

namespace Ralvatix.ObjectModel.Reports.VerificationService
{
    internal class ScheduleLocatorNotFoundTrouble : ProjectItemBoundObjectTrouble
    {
        public ScheduleLocatorNotFoundTrouble(string name, string description, IProjectItemBoundObject tag) : base(name, description, tag)
        {
        }

        public override bool IsHasFix
        {
            get { return true; }
        }

        public override void Fix()
        {
            // The owner must be a ReportPresentation; the cast throws otherwise.
            var presentation = (ReportPresentation) this.TroubleOwner;
            var editor = new ScheduleLocatorEditor();
            // EditValue gets null for both context and provider, with only the current schedule as
            // the value to edit.
            presentation.Schedule = (ScheduleServiceInterfaces.Binding.ScheduleLocator)editor.EditValue(null, null, presentation.Schedule);
        }
    }
}

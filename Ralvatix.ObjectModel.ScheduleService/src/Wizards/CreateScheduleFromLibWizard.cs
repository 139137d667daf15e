/*
 * A NewScheduleWizard subclass that adds only an empty help topic and inherits everything else.
 */
using Ralvatix.ObjectModel.ScheduleService.CustomActions;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.NameTemplates;

namespace Ralvatix.ObjectModel.ScheduleService.Wizards
{
    public class CreateScheduleFromLibWizard : NewScheduleWizard
    {
        public override string HelpTopic
        {
            get { return string.Empty; }
        }
    }
}

/*
 * Defines the Schedules filter entry, passing the same localized string for both text arguments
 * and an icon from resources. It starts in the Unsupported state given to the base class.
 */
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.ScheduleService.Resources;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.ScheduleService.ViewControllers
{
    /// <summary>
    /// Offered only for local projects.
    /// </summary>
    [SupportedProject(ProjectTypes.Primary)]
    public class SchedulesFilter : Filter
    {
        public SchedulesFilter()
            : base(FilterState.Unsupported, Strings.Schedules, Strings.Schedules,
                   LR.GetIcon("CalendarScheduleIcon.ico"))
        {
        }
    }
}

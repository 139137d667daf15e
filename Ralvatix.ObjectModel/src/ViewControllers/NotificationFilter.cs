using System.Drawing;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.ViewControllers
{
    /// <summary>
    /// A filter for notifications and alarm notifications.
    /// </summary>
    [ToolBarOrder(11)]
    [SupportedProject(ProjectTypes.All)]
    public class NotificationFilter : Filter
    {
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="NotificationFilter"/> class.
        /// </summary>
        public NotificationFilter() : base(FilterState.Closed, 
            Strings.Notifications, 
            Strings.NotificationFilterTooltipText, 
            LR.GetIcon("bellfilter.ico"))
        {
        }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="NotificationFilter"/> class.
        /// </summary>
        /// <param name="filterState">Initial filter state.</param>
        /// <param name="name">Filter name.</param>
        /// <param name="toolTipText">Filter tooltip text.</param>
        /// <param name="icon">Filter icon.</param>
        public NotificationFilter(FilterState filterState, string name, string toolTipText, Icon icon)
            : base(filterState, name, toolTipText, icon)
        {
        }
    }
}

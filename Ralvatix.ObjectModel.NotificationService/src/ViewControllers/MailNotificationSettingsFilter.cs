/*
 * Closed tree filter that groups the e-mail notification settings under the notification manager,
 * with its label and icon taken from resources.
 */
using System.Drawing;
using Ralvatix.ObjectModel.NotificationService.Resources;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.NotificationService.ViewControllers
{
    /// <summary>
    /// Its toolbar order is 2, after the SMS filter's 1.
    /// </summary>
    [ToolBarOrder(2)]
    [SupportedProject(ProjectTypes.Primary)]
    internal sealed class MailNotificationSettingsFilter : Filter
    {
        public MailNotificationSettingsFilter() : base(FilterState.Closed, Strings.MailNotificationFilterName, Strings.MailNotificationFilterName, new Icon(LR.GetIcon("Mail2.ico"), 16, 16))
        {
        }
    }
}

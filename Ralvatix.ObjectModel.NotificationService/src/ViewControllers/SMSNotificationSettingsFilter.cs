/*
 * Closed tree filter for a notification manager's SMS notification settings; its name and caption
 * use the same resource string, and its toolbar order 1 comes before the e-mail filter's 2.
 */
using System.Drawing;
using Ralvatix.ObjectModel.NotificationService.Resources;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.NotificationService.ViewControllers
{
    [ToolBarOrder(1)]
    [SupportedProject(ProjectTypes.Primary)]
    internal sealed class SMSNotificationSettingsFilter : Filter
    {
        public SMSNotificationSettingsFilter()
            : base(FilterState.Closed, Strings.SMSNotificationSettings, Strings.SMSNotificationSettings, new Icon(LR.GetIcon("sms.ico"), new Size(16, 16)))
        {
        }
    }
}

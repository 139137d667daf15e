/*
 * Filter that groups a manager's common behaviors under a node that starts opened, offered only
 * for primary projects, with toolbar order 2.
 */
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.ObjectModel.WebServices.Resources;

namespace Ralvatix.ObjectModel.WebServices.ViewControllers
{
	[ToolBarOrderAttribute(2)]
	[SupportedProjectAttribute(ProjectTypes.Primary)]
	public class WebSvcBehaviorFilter : Filter
	{
		public WebSvcBehaviorFilter()
			: base(FilterState.Opened, Strings.WebConfigurationBehaviors, Strings.WebConfigurationBehaviors, LR.GetIcon("WebBehaviors.ico"))
		{
		}
	}
}

/*
 * Filter that groups a manager's common bindings under a node that starts opened, offered only for
 * primary projects, with toolbar order 1.
 */
using Ralvatix.Tools.ViewControllers;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.WebServices.Resources;

namespace Ralvatix.ObjectModel.WebServices.ViewControllers
{
	[ToolBarOrderAttribute(1)]
	[SupportedProjectAttribute(ProjectTypes.Primary)]
	public class WebSvcBindingFilter: Filter
	{
		public WebSvcBindingFilter()
			: base(FilterState.Opened, Strings.WebConfigurationBindings, Strings.WebConfigurationBindings, LR.GetIcon("WebBindings.ico"))
		{
		}
	}
}

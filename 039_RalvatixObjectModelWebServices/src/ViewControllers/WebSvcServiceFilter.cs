using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.ObjectModel.WebServices.Resources;


namespace Ralvatix.ObjectModel.WebServices.ViewControllers
{
	[ToolBarOrderAttribute(0)]
	[SupportedProjectAttribute(ProjectTypes.WebProject)]
	public class WebSvcServiceFilter : Filter
	{
		public WebSvcServiceFilter()
			: base(FilterState.Visible, Strings.WebServices, Strings.WebServices, LR.GetIcon("WebServices.ico"))
		{
		}
	}
}

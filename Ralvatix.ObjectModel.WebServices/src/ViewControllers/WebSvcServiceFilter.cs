/*
 * Defines the toolbar filter for web services, which starts opened and is declared for primary
 * projects, like the binding and behaviour filters.
 */
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.ObjectModel.WebServices.Resources;


namespace Ralvatix.ObjectModel.WebServices.ViewControllers
{
	/// <summary>
	/// Order 0 places this filter first, ahead of bindings (1) and behaviours (2).
	/// </summary>
	[ToolBarOrderAttribute(0)]
	[SupportedProjectAttribute(ProjectTypes.Primary)]
	public class WebSvcServiceFilter : Filter
	{
		public WebSvcServiceFilter()
			: base(FilterState.Opened, Strings.WebServices, Strings.WebServices, LR.GetIcon("WebServices.ico"))
		{
		}
	}
}

/*
 * Registers the mnemoscheme presentation filter for every project type with toolbar order 10,
 * starting opened and using the presentation filter icon.
 */
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.SCADA.Core.Resources;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.SCADA.Core.ViewControllers
{
	[SupportedProject(ProjectTypes.All), ToolBarOrder(10)]
	public class MnemoSchemePresentationFilter : PresentationFilter
	{
		public MnemoSchemePresentationFilter() : base(FilterState.Opened, Strings.MnemoSchemePresentations, Strings.MnemoSchemePresentationFilterTooltipText, LR.GetIcon("PresentationFilter.ico"))
		{
		}
	}
}

/*
 * Registers a toolbar filter for desktops that starts opened, applies only to primary projects and
 * has toolbar order 1.
 */
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.SCADA.Core.Resources;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.SCADA.Core.ViewControllers
{
	[SupportedProject(ProjectTypes.Primary), ToolBarOrder(1)]
	internal class DesktopManagerFilter : Filter
	{
		public DesktopManagerFilter() : base(FilterState.Opened, Strings.Desktops, Strings.DesktopsFilterTooltipText, LR.GetIcon("DesktopManagerFilter.ico"))
		{
		}
	}
}

/*
 * Declares the toolbar filter for tag types: eighth in order, offered only in library projects,
 * starting closed, with a localized caption, a tooltip and the tag filter icon.
 */
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.ViewControllers
{
	[ToolBarOrder(8), SupportedProject(ProjectTypes.Library)]
	public class TagDescriptorTypeFilter : Filter
	{
		public TagDescriptorTypeFilter()
			: base(
                Tools.ViewControllers.FilterState.Closed, 
                Strings.TagTypes, 
                Strings.TagTypesFilterTooltipText, 
                LR.GetIcon("TagFilter.ico"))
		{
		}
	}
}

/*
 * Declares the toolbar filter for tags: seventh in order, offered in all project types, starting
 * closed, with a localized caption, a tooltip and the tag filter icon.
 */
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.ViewControllers
{
	[ToolBarOrder(7), SupportedProject(ProjectTypes.All)]
	public class TagDescriptorFilter : Filter
	{
		public TagDescriptorFilter()
			: base(
                Tools.ViewControllers.FilterState.Closed, 
                Strings.Tags, 
                Strings.TagsFilterTooltipText, 
                LR.GetIcon("TagFilter.ico"))
		{
		}
	}
}

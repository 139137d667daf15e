/*
 * Declares a tree filter for script types with toolbar order 9, offered only for library projects;
 * it starts closed and supplies a caption, tooltip and icon to Filter.
 */
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.HostFramework;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.ProjectManaging;

namespace Ralvatix.ObjectModel.ViewControllers
{
    [ToolBarOrder(9)]
    [SupportedProject(ProjectTypes.Library)]
    public class ScriptDescriptorTypeFilter : Filter
    {
        public ScriptDescriptorTypeFilter()
            : base(FilterState.Closed, Strings.ScriptTypes,
                    Strings.ScriptTypesFilterTooltipText, LR.GetIcon("ScriptTypeFilter.ico"))
        { 
        }
    }
}

/*
 * Filter that groups the pens (history sources) in the tree of primary projects, in third place on
 * the toolbar, and starts closed.
 */
using Ralvatix.Tools;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.ObjectModel.ProjectManaging;

using Ralvatix.ObjectModel.HistoricalService.Resources;

namespace Ralvatix.ObjectModel.HistoricalService.ViewControllers
{
    [SupportedProject(ProjectTypes.Primary)]
    [ToolBarOrder(3)]	
    public class HistorySourceFilter : Filter
    {
        public HistorySourceFilter() 
            : base(FilterState.Closed, Strings.Pens, Strings.Pens, 
            LR.GetIcon("Pen.ico"))
        {
        }
    }
}

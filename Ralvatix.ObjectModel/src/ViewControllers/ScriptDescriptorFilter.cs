using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.ViewControllers
{
    /// <summary>
    /// Custom filter for filtering the script type nodes in the model tree based 
    /// on the script type.
    /// </summary>
    [ToolBarOrder(12)]
    [SupportedProject(ProjectTypes.Primary)]
    public class ScriptDescriptorFilter : Filter
    {
        /// <summary>
        /// Class constructor.  Constructs this view controller with
        /// default arguments.
        /// </summary>
        public ScriptDescriptorFilter()
            : base(FilterState.Closed, Strings.ScriptTypes, 
            Strings.ScriptTypesFilterTooltipText, 
            LR.GetIcon("ScriptTypeFilter.ico"))
        {
        }
    }
}

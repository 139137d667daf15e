using System.Drawing;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Resources;


namespace Ralvatix.ObjectModel.ViewControllers
{
    /// <summary>
    /// A filter filtering the presentation nodes in the model tree view.
    /// </summary>
    [ToolBarOrder(6)]
    [SupportedProject(ProjectTypes.All)]
    public class PresentationFilter : Filter
    {
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="PresentationFilter"/> class.
        /// </summary>
        public PresentationFilter() : base(FilterState.Closed,
            Strings.Views,
            Strings.ViewFilterTooltipText,
            LR.GetIcon("PresentationFilter.ico"))
        {
        }
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="PresentationFilter"/> class.
        /// </summary>
        /// <param name="filterState">Initial filter state.</param>
        /// <param name="name">Filter name.</param>
        /// <param name="toolTipText">Filter tooltip text.</param>
        /// <param name="icon">Filter icon.</param>
        public PresentationFilter(FilterState filterState,
            string name, string toolTipText, Icon icon)
            : base(filterState, name, toolTipText, icon)
        {
        }
    }
}

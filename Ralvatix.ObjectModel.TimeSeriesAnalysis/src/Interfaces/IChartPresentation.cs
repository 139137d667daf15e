using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.Tools;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.TreeWalking;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Interfaces
{
    /// <summary>
    /// Describes ChartPresentation behaviour
    /// </summary>
    public interface IChartPresentation : IPresentation, IProjectItemBoundObject, IVisitable, INamed, IDataSourcesAndParametersDescriptorsProvider, ISecurityObject, IReadOnlyState, IDirtyState, IServiceProvider
    {
        /// <summary>
        /// Gets a value that indicates the presentation status: Library or not
        /// </summary>
        bool IsLibrary { get; }

        /// <summary>
        /// Gets the Chart description
        /// </summary>
        AnalyticChart Chart { get; }

        /// <summary>
        /// Contains Groups of Bindings
        /// </summary>
        List<BindingGroup> BindingGroups { get; }
    }
}

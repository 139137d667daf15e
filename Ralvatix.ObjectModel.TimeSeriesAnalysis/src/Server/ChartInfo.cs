using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Interfaces;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Server
{
    /// <summary>
    /// What a remote client receives of an analytical chart presentation: the chart and the pen
    /// binding groups, serialized by value.
    /// </summary>
    [Serializable]
    public sealed class ChartInfo
    {
        public ChartInfo(IChartPresentation presentation)
        {
            Constraints.ParameterNotNull(presentation, "presentation");
            Chart = presentation.Chart;
            BindingGroups = presentation.BindingGroups;
            IsLibrary = presentation.IsLibrary;
        }

        public AnalyticChart Chart { get; private set; }

        public List<BindingGroup> BindingGroups { get; private set; }

        public bool IsLibrary { get; private set; }
    }
}

/*
 * Binding provider that climbs from a Pen to its owning trend, then to that trend's OwnerObject
 * taken as an IChartPresentation, then two further Owner steps, and returns the last object
 * reached.
 */
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Interfaces;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Binding
{
    /// <summary>
    /// Return pattern for object binding
    /// </summary>
    sealed class FindValidContexFromPenToObjectTreeNodeStrategy : IObjectProvider
    {
        public object GetObject(object locatorOwner)
        {
            var pen = locatorOwner as Pen;
            if (pen == null)
                return null;
            var trend = pen.Owner;
            if (trend == null)
                return null;
            // If the trend's OwnerObject is not a chart presentation, the result is null, the same
            // as for a missing link.
            var trendPresentation = trend.OwnerObject as IChartPresentation;
            if (trendPresentation == null)
                return null;
            var owner = trendPresentation.Owner;
            return owner == null ? null : owner.Owner;
        }
    }
}

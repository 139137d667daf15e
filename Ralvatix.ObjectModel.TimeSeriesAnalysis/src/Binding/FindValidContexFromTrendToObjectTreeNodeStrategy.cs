/*
 * Binding provider that climbs five ownership levels from a Trend: its settings owner, the
 * analytic chart, the presentation, the presentation's owner and finally that owner's Owner, which
 * it returns.
 */
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Interfaces;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Binding
{
    /// <summary>
    /// Return pattern for object binding
    /// </summary>
    public sealed class FindValidContexFromTrendToObjectTreeNodeStrategy : IObjectProvider
    {
        public object GetObject(object locatorOwner)
        {
            // Null or non-Trend input gives null, and each later null check also returns null, so
            // a partial chain ends the walk without a NullReferenceException.
            var trend = locatorOwner as Trend;

            if (trend == null)
                return null;

            var settings = trend.Owner;
            if (settings == null)
                return null;

            var analyticChart = settings.Owner;

            if (analyticChart == null)
                return null;

            var presentation = analyticChart.Owner;

            if (presentation == null)
                return null;

            var ownerElement = presentation.Owner;

            return ownerElement == null ? null : ownerElement.Owner;
        }
    }
}

/*
 * Binding provider that walks up the ownership chain from an AnalyticChart through its Owner, that
 * owner's Owner and one more Owner, and returns the last object reached.
 */
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Binding
{
    /// <summary>
    /// Return pattern for object binding
    /// </summary>
    public class FindValidContexFromAnalyticChartToObjectTreeNodeStrategy : IObjectProvider
    {
        #region IObjectProvider Members

        public object GetObject(object locatorOwner)
        {
            // Using 'as' means any input that is not an AnalyticChart, null included, yields null
            // instead of throwing.
            var chart = locatorOwner as AnalyticChart;

            if (chart == null)
                return null;

            var presentation = chart.Owner;

            if (presentation == null)
                return null;

            var owner = presentation.Owner;

            // Any missing link along the chain ends the walk with null.
            return owner == null ? null : owner.Owner;
        }
        #endregion
    }
}

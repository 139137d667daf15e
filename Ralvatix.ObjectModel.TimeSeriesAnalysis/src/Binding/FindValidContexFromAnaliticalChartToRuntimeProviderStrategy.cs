/*
 * Binding provider that takes a chart presentation and returns its Chart object, or null when
 * given null.
 */
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Interfaces;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Binding
{
    /// <summary>
    /// Return pattern for object binding
    /// </summary>
    sealed class FindValidContexFromAnaliticalChartToRuntimeProviderStrategy : IObjectProvider
    {
        public object GetObject(object locatorOwner)
        {
            // The direct cast throws InvalidCastException for a non-null object of another type,
            // so only a null input reaches the null return.
            var element = (IChartPresentation)locatorOwner;
            if (element == null)
                return null;
            return element.Chart;
        }
    }
}

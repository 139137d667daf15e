/*
 * Internal contract that shows settings for a pen, a single trend or a whole trend collection,
 * with the overload chosen by argument type.
 */
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Interfaces
{
    interface ITrendPropertiesService
    {
        void ShowSettings(Pen pen);
        void ShowSettings(Trend trend);
        void ShowSettings(TrendCollection trendCollection);
    }
}

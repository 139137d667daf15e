/*
 * Pairs a chart series with its pen data and computes the value range once at construction,
 * exposing it as Max and Min.
 */
using Dundas.Charting.WinControl;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.TrendDataSource;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.DundasChartManagement
{
    public sealed class TrendSeriesInfo : SeriesInfo
    {
        /// <summary>
        /// The local named max collects the smallest value and min the largest; with no values both
        /// become 0. When the two are equal, Max is set one above Min. Examples: values 3 and 7
        /// give Min 3 and Max 7; a single 5 gives Min 5 and Max 6; no values give Min 0 and Max 1.
        /// </summary>
        public TrendSeriesInfo(Series series, PenDataRange penDataRange)
            : base(series, penDataRange)
        {
            double max = double.MaxValue;
            double min = double.MinValue;
            foreach (var value in penDataRange.Values)
            {
                if (max > value.AsDouble)
                    max = value.AsDouble;
                if (min < value.AsDouble)
                    min = value.AsDouble;
            }
            if (min == double.MinValue)
                min = 0;
            if (max == double.MaxValue)
                max = 0;

            if (max >= min)
                min = max + 1;

            Max = new AttributeValue(min);
            Min = new AttributeValue(max);
        }


        public AttributeValue Max
        {
            get; 
            private set;
        }
        
        public AttributeValue Min
        {
            get; 
            private set;
        }
    }
}

/*
 * Immutable event data naming a chart series together with an integer order index. Both are fixed
 * at construction and exposed only through read-only properties.
 */
using System;

namespace Ralvatix.Reporting.Core.DesignerModel.Chart
{
    public class ChartSeriesEventArgs: EventArgs
    {
        private readonly ChartSeries _chartSeries;

        private readonly int _orderIdx;

        public ChartSeriesEventArgs(ChartSeries chartSeries, int orderIdx)
        {
            _chartSeries = chartSeries;
            _orderIdx = orderIdx;
        }

        public ChartSeries ChartSeries
        {
            get { return _chartSeries; }
        }

        public int OrderIdx
        {
            get { return _orderIdx; }
        }
    }
}

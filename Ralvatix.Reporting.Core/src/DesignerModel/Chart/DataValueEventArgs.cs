/*
 * Immutable event data that locates a single data value by three indexes (series, data point and
 * value position) and carries the value itself. All four are set once in the constructor and
 * exposed read-only. Nothing here checks the indexes against any collection.
 */
using System;

namespace Ralvatix.Reporting.Core.DesignerModel.Chart
{
    public class DataValueEventArgs: EventArgs
    {
        private readonly int _chartSeriesIndex;

        private readonly int _dataPointIndex;

        private readonly int _dataValueIndex;

        private readonly DataValue _dataValue;

        public DataValueEventArgs(int chartSeriesIndex, int dataPointIndex, int dataValueIndex, DataValue dataValue)
        {
            _chartSeriesIndex = chartSeriesIndex;
            _dataPointIndex = dataPointIndex;
            _dataValueIndex = dataValueIndex;
            _dataValue = dataValue;
        }

        public int ChartSeriesIndex
        {
            get { return _chartSeriesIndex; }
        }

        public int DataPointIndex
        {
            get { return _dataPointIndex; }
        }

        public int DataValueIndex
        {
            get { return _dataValueIndex; }
        }

        public DataValue DataValue
        {
            get { return _dataValue; }
        }
    }
}

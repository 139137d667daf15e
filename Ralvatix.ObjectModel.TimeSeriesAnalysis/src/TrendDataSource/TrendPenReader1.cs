/*
 * Wraps an AsyncPenReader for one pen, checking the manager, owner and pen source before creating
 * it. Open must run first: IsOpen, ReadRaw and Dispose all go through the inner reader.
 */
using System;

using Ralvatix.Tools;

using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Binding;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.TrendDataSource
{
    sealed class TrendPenReader1 : IDisposable
    {
        private AsyncPenReader _reader;

        public bool IsOpen
        {
            get { return _reader.IsOpen; }
        }

        /// <summary>
        /// Invalid arguments throw before any inner reader is created; the returned flag comes
        /// straight from the inner reader's Open.
        /// </summary>
        public bool Open(IHistoricalManager manager, object owner, PenSourceInfo penSource)
        {
            if (manager == null)
            {
                throw new ArgumentNullException("manager");
            }

            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }

            if (penSource == null)
            {
                throw new ArgumentNullException("penSource");
            }

            if (!penSource.IsBinding)
            {
                throw new ArgumentException(Resources.Strings.TrendPenNotBound);
            }

            _reader = new AsyncPenReader();
            return _reader.Open(manager, owner, penSource);
        }

        /// <summary>
        /// Passes the window, count and bounds flag through unchanged.
        /// </summary>
        public AttributeValue[] ReadRaw(DateTime startTime, DateTime endTime, int count, bool includeBounds)
        {
            return _reader.ReadRaw(startTime, endTime, count, includeBounds);
        }

        public void Dispose()
        {
            _reader.Dispose();
        }
    }
}

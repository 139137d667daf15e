/*
 * Forwards IHistoryAsyncReader1Ex calls to a wrapped IHistoryAsyncReader1. Raw reads go straight
 * to the source, while interpolated reads go through InterpolatedHistoryDataHelper with the source
 * passed in. Dispose only drops the reference and does not dispose the source.
 */
using System;
using System.Collections.Generic;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.HistoricalServiceInterfaces.HistoryReaders
{
    internal sealed class HistoryAsyncReaderWrapper : IHistoryAsyncReader1Ex, IHistoryAsyncReader1, IDisposable
    {
        private IHistoryAsyncReader1 m_source;

        public HistoryAsyncReaderWrapper(IHistoryAsyncReader1 source)
        {
            // The source is stored as given, with no null check.
            m_source = source;
        }

        public void Dispose()
        {
            m_source = null;
        }

        public IAsyncResult BeginReadRaw(DateTime startTime, DateTime endTime, int count, bool includeBounds, AsyncCallback callback, object state)
        {
            return m_source.BeginReadRaw(startTime, endTime, count, includeBounds, callback, state);
        }

        public IList<AttributeValue> EndReadRaw(IAsyncResult result)
        {
            return m_source.EndReadRaw(result);
        }

        public IAsyncResult BeginReadInterpolated(DateTime startTime, DateTime endTime, int count, bool includeBounds, int intervalsCount, IntervalSplitMode splitMode, AsyncCallback callback, object state)
        {
            // The helper receives the wrapped source itself, not this wrapper.
            return InterpolatedHistoryDataHelper.BeginReadInterpolated(m_source, startTime, endTime, count, includeBounds, intervalsCount, splitMode, callback, state);
        }

        public IList<AttributeValue> EndReadInterpolated(IAsyncResult result)
        {
            return InterpolatedHistoryDataHelper.EndReadInterpolated(m_source, result);
        }
    }
}

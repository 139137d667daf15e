/*
 * Wraps an IHistorySyncReader as an IHistorySyncReaderEx. Raw reads are forwarded to the source,
 * interpolated reads go through InterpolatedHistoryDataHelper with the source, and disposal is
 * tracked by a local flag.
 */
using System;
using System.Collections.Generic;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.HistoricalServiceInterfaces.HistoryReaders
{
    public sealed class HistorySyncReaderWrapper : IHistorySyncReaderEx, IHistorySyncReader, IDisposable
    {
        private bool m_disposed;
        private readonly IHistorySyncReader m_source;

        public bool IsDisposed
        {
            // Reports disposed when either this wrapper or its source has been disposed.
            get { return m_disposed || m_source.IsDisposed; }
        }

        public HistorySyncReaderWrapper(IHistorySyncReader source)
        {
            m_source = source;
        }

        public void ReadRaw(DateTime startTime, DateTime endTime, bool isReturnBounds, out AttributeValue[] attributes)
        {
            // The overload without a count forwards to the counted overload with a count of 0.
            ReadRaw(startTime, endTime, 0, isReturnBounds, out attributes);
        }

        public void ReadRaw(DateTime startTime, DateTime endTime, int count, bool isReturnBounds, out AttributeValue[] attributes)
        {
            m_source.ReadRaw(startTime, endTime, count, isReturnBounds, out attributes);
        }

        public IList<AttributeValue> ReadInterpolated(DateTime startTime, DateTime endTime, int count, bool isReturnBounds, int intervalsCount, IntervalSplitMode splitMode)
        {
            return InterpolatedHistoryDataHelper.ReadInterpolated(m_source, startTime, endTime, count, isReturnBounds, intervalsCount, splitMode);
        }

        public void Dispose()
        {
            // Only this wrapper is marked disposed; the source is not disposed, and reads keep
            // forwarding to it.
            m_disposed = true;
        }
    }
}

/*
 * Adapts a reader that only offers raw asynchronous reads to the extended interface. Raw reads go
 * straight to the source, while interpolated reads are built by InterpolatedHistoryDataHelper from
 * that same source. Each Begin call is ended by passing its IAsyncResult to the matching End
 * method, and both calls reach the source through m_source.
 */
using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;

namespace Ralvatix.ObjectModel.HistoricalService.SyncReaders
{
	/// <summary>
	/// Forwards reads to the wrapped reader; Dispose only drops the reference and never disposes
	/// the source.
	/// </summary>
	class HistoryAsyncReaderWrapper : IHistoryAsyncReader1Ex
	{
		/// <summary>
		/// The source is stored as given; a null value only shows up when a read is attempted.
		/// </summary>
		public HistoryAsyncReaderWrapper(IHistoryAsyncReader1 source)
		{
			m_source = source;
		}
		#region IHistoryAsyncReader1 Members
		public IAsyncResult BeginReadRaw(DateTime startTime, DateTime endTime, int count, bool includeBounds, AsyncCallback callback, object state)
		{
			return m_source.BeginReadRaw(startTime, endTime, count, includeBounds, callback, state);
		}
		public IList<Ralvatix.Tools.AttributeValue> EndReadRaw(IAsyncResult result)
		{
			return m_source.EndReadRaw(result);
		}
		#endregion
		#region IHistoryAsyncReader1Ex Members
		/// <summary>
		/// The interval count and split mode are handled entirely by the helper, which issues its
		/// reads against the wrapped source; the wrapper keeps no state of its own.
		/// </summary>
		public IAsyncResult BeginReadInterpolated(DateTime startTime, DateTime endTime, int count, bool includeBounds, int intervalsCount, IntervalSplitMode splitMode, AsyncCallback callback, object state)
		{
			return InterpolatedHistoryDataHelper.BeginReadInterpolated(m_source, startTime, endTime, count, includeBounds, intervalsCount, splitMode, callback, state);
		}
		public IList<Ralvatix.Tools.AttributeValue> EndReadInterpolated(IAsyncResult result)
		{
			return InterpolatedHistoryDataHelper.EndReadInterpolated(m_source, result);
		}
		#endregion
		#region IDisposable Members
		public void Dispose()
		{
			// After disposal further reads throw NullReferenceException because the source is
			// gone.
			m_source = null;
		}
		#endregion
		#region Private implementation
		private IHistoryAsyncReader1 m_source;
		#endregion
	}
}

/*
 * Forwards reads to another history reader but keeps its own disposed flag, so disposing the
 * wrapper marks it disposed without disposing the wrapped reader.
 */
using System;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.Tools;



namespace Ralvatix.ObjectModel.HistoricalService
{
	class HistorySyncReaderWrapper : IHistorySyncReader
	{
		public HistorySyncReaderWrapper(IHistorySyncReader source)
		{
			m_source = source;
		}

		public bool IsDisposed
		{
			// Reports disposed if either this wrapper or the wrapped reader has been disposed.
			get { return m_disposed || m_source.IsDisposed; }
		}

		public void ReadRaw(DateTime startTime, DateTime endTime, bool isReturnBounds, out AttributeValue[] attributes)
		{
			m_source.ReadRaw(startTime, endTime, isReturnBounds, out attributes);
		}

		public void Dispose()
		{
			m_disposed = true;
		}

		private bool m_disposed;
		private IHistorySyncReader m_source;
	}
}
